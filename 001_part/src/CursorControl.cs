/*
 * Draws a hand cursor in viewport coordinates, clamped inside the coin camera's horizontal span.
 * It shares cursor motion and a ground-level hand position through static fields that CoinControl
 * reads. Start hides the system cursor and corrects the texture width for the screen's aspect.
 * While the left button is held, Update raycasts from the coin camera to update handPos.
 */
using UnityEngine;

[System.Serializable]
public class CursorControl : MonoBehaviour {
	public float nativeRatio = 1.3333334f;
	public Texture2D openHand;
	public Texture2D closedHand;
	[System.NonSerialized]
	public static Vector3 handPos;
	public Camera coinCam;
	private float leftBorder = 0.5f; 
	private float rightBorder = 0.9f;
	private float zDistance = 2.5f;
	public LayerMask mask = -1;

	[System.NonSerialized]
	public static float diffX;
	[System.NonSerialized]
	public static float diffY;
	private float oldMoveX;
	private float oldMoveY;
	
	public void Start () {
		var aspectRatio = ((0f + Screen.width)/Screen.height);
		Vector3 scale = transform.localScale;
		// Width is scaled by nativeRatio divided by the screen aspect so the texture keeps its
		// shape. On a 16:9 screen it becomes 0.75 of its 4:3 width.
		scale.x = transform.localScale.x * (nativeRatio/aspectRatio);
		transform.localScale = scale;
		Screen.showCursor = false;
		guiTexture.texture = openHand;
		// The cursor is kept 0.025 inside the coin camera's left and right edges.
		leftBorder = coinCam.rect.xMin + 0.025f;
		rightBorder = coinCam.rect.xMax - 0.025f;
	}
	
	public void Update () {
		var moveX = Input.mousePosition.x/Screen.width;
		moveX = Mathf.Clamp(moveX,leftBorder,rightBorder);
		var moveY = Input.mousePosition.y/Screen.height;
		moveY = Mathf.Clamp(moveY,0.1f,.9f);
		Vector3 cursorPos = transform.position;
		cursorPos.x = moveX;
		cursorPos.y = moveY;
		transform.position = cursorPos;
		
		if (Input.GetKeyDown("k")){
			// Since 1.5 minus 1.5 is 0 and 1.5 minus 0 is 1.5, K toggles between a pause and the
			// normal 1.5 speed.
			Time.timeScale = 1.5f - Time.timeScale;
		}
		
		// Per-frame cursor movement in viewport units, which CoinControl.OnMouseUp uses as throw
		// strength.
		diffX = moveX - oldMoveX;
		diffY = moveY - oldMoveY;
		oldMoveX = moveX;
		oldMoveY = moveY;

		if (Input.GetMouseButton(0)){
			guiTexture.texture = closedHand;
			//Cast a Ray to find handPos, using cursor-to-viewport
			RaycastHit hit;
			// The clamped viewport position is turned back into pixels, so the ray follows the
			// drawn cursor. The ray reaches at most 5 units on the mask layers, and y is dropped
			// from the hit point.
			Ray ray = coinCam.ScreenPointToRay(new Vector3(moveX * Screen.width,moveY * Screen.height,0));
			Physics.Raycast(ray.origin,ray.direction,out hit,5,mask.value);
			handPos = new Vector3(hit.point.x,0,hit.point.z);
		}
		if (Input.GetMouseButtonUp(0)) guiTexture.texture = openHand;
	}
}
