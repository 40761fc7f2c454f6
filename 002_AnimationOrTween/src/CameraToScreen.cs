/*
 * Keeps this UI object over its target each frame by mapping the target position plus (-0.5, 2.5,
 * 0) to the screen through the main camera, then back through UICamera.
 */
using UnityEngine;

public class CameraToScreen : MonoBehaviour {
	
	public GameObject target;
	public Camera UICamera;
	
	Vector3 screenPos;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(target){
			
			screenPos = Camera.mainCamera.WorldToScreenPoint(target.transform.position + 
					new Vector3(-0.5f, 2.5f, 0));
			screenPos = new Vector3(screenPos.x, screenPos.y, 0);
 			this.transform.position = 
				UICamera.ScreenToWorldPoint(screenPos);
		}
		
	}
}
