/*
 * Keeps one scene-wide pointer marker, reached through a static instance that Awake sets. The
 * marker is created lazily from the prefab on first use and then reused. ShowPointer reparents it
 * over a target, and HidePointer deactivates it.
 */
using UnityEngine;

public class PlayerPointerController : Photon.MonoBehaviour {
	
    public GameObject pointerPrefebs;
    public GameObject pointer;

    public static PlayerPointerController mInstance;

    void Awake()
    {
        mInstance = this;
    }

    public void ShowPointer(Transform _transorm)
    {
        if (pointer == null)
        {
            pointer = Instantiate(pointerPrefebs) as GameObject;
        }

        pointer.SetActiveRecursively(true);

        pointer.transform.parent = _transorm;
        pointer.transform.localPosition = new Vector3(-0.1f, 0.55f, 0);
        pointer.transform.localEulerAngles = new Vector3(0, 90, 0);
    }

    /// <summary>
    /// Hiding also creates the pointer if needed, so the later ShowPointer call always has an
    /// instance to reuse.
    /// </summary>
    public void HidePointer()
    {
        if (pointer == null)
        {
            pointer = Instantiate(pointerPrefebs) as GameObject;
        }

        pointer.SetActiveRecursively(false);
    }
}
