/*
 * Slides this panel up to local y=800 over one second when either the Input or the ForPwd object
 * is clicked; both handlers make the same move.
 */
using UnityEngine;

public class ErrorLoginContriller : MonoBehaviour {

    public GameObject Input;

    public GameObject ForPwd;
	// Use this for initialization
	void Start () {

        UIEventListener.Get(Input).onClick = delegate(GameObject go)
        {
            iTween.MoveTo(gameObject, iTween.Hash("y", 800, "time", 1f, "easetype", "easeInOutBack", "islocal", true));
        };

        UIEventListener.Get(ForPwd).onClick = delegate(GameObject go)
        {
            iTween.MoveTo(gameObject, iTween.Hash("y", 800, "time", 1f, "easetype", "easeInOutBack", "islocal", true));
        };
	}
	
	// Update is called once per frame
	void Update () {
	}
}
