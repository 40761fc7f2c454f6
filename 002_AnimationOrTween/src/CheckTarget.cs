using UnityEngine;

public class CheckTarget : MonoBehaviour {

	public Transform target;

	// Update is called once per frame
	void Update () {
		// Unity's null check is also true for a destroyed target, so this object is removed with
		// it.
		if (target == null) {
			Destroy(gameObject);
		}
	}
}
