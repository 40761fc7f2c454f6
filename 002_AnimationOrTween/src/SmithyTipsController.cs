/*
 * Shows a success or failure tip object, then tips the object over and hides both tips after a
 * fixed wait.
 */
using UnityEngine;
using System.Collections;

public class SmithyTipsController : MonoBehaviour {

    public GameObject success;
    public GameObject fail;

    public static SmithyTipsController mInstance;
    void Awake()
    {
        mInstance = this;
    }

	// Use this for initialization
	void Start () {
        success.SetActiveRecursively(false);
        fail.SetActiveRecursively(false);
	}
	
    public void Show(bool isSuccess)
    {
        if (isSuccess)
        {
            success.SetActiveRecursively(true);
        }
        else
        {
            fail.SetActiveRecursively(true);
        }

        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        // The 2.5 s delay plus the 0.5 s turn ends at 3 s, so the 4 s wait lets the rotation
        // finish before it is overwritten and both tips are hidden. Each Show call starts its own
        // timer.
        iTween.RotateTo(gameObject, iTween.Hash("x", 90, "time", 0.5f, "easetype", iTween.EaseType.easeOutCubic,"delay",2.5f, "islocal", true));

        yield return new WaitForSeconds( 4 );
        gameObject.transform.localRotation = new Quaternion(0, 0, 0, 0);

        success.SetActiveRecursively(false);
        fail.SetActiveRecursively(false);
    }
}
