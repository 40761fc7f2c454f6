/*
 * Shows a hidden error panel, spawns an optional persistent UI copy, then reloads MainScene after
 * three seconds; Start hides the panel and publishes it as mySelf.
 */
using UnityEngine;
using System.Collections;

public class NetworkError : MonoBehaviour {
	
	public static NetworkError mySelf;
	
	public GameObject dontDestroyUI;
	
	// Use this for initialization
	void Start () {
		gameObject.transform.localScale = new Vector3 (0, 0, 0);
		mySelf = this;
	}
	
	public IEnumerator Error(){
		gameObject.transform.localScale = new Vector3 (1, 1, 1);
		if (dontDestroyUI != null) {
			var dontDestroygo = (GameObject)Instantiate (dontDestroyUI);
			dontDestroygo.name = "DontDestroyUI";
		}
		yield return new WaitForSeconds (3.0f);
		Application.LoadLevel ("MainScene");
	}

}
