// Stand-in for the FingerGestures input plug-in (with the game's changes to TBDragOrbit and the pinch sample):
// FingerGestures turns the mouse (finger 0) into OnFingerUp events; the camera scripts keep the game's static state.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
	public static event FingerUpEventHandler OnFingerUp;
	float downTime;

	void Update()
	{
		if (Input.GetMouseButtonDown(0)) downTime = Time.time;
		if (Input.GetMouseButtonUp(0) && OnFingerUp != null)
			OnFingerUp(0, new Vector2(Input.mousePosition.x, Input.mousePosition.y), Time.time - downTime);
	}
}

// The orbiting camera; the game added the followed fighter and shot, a shake and the drag flag.
public class TBDragOrbit : MonoBehaviour
{
	public static TBDragOrbit MySelf;
	public static GameObject Player;
	public static GameObject Weapon;
	// True while the player drags the camera.
	public static bool isCamera;

	void Awake() { MySelf = this; }
	public void Shake(int strength) { }
}

// The pinch-rotate camera sample; the game added the flags that stop it at the map's left and right edges.
public class AdvancedPinchRotationSample : MonoBehaviour
{
	public static bool isLeftLimite;
	public static bool isRightLimite;
}
