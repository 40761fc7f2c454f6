/*
 * Keeps one background object alive across scene loads and lets any code move it on or off screen
 * through static methods. The static go field holds the last instance woken, so an instance must
 * exist first.
 */
using UnityEngine;

public class BackgroundController : MonoBehaviour {
    public GameObject background;

    static GameObject go;
	// Use this for initialization
    void Awake()
    {
        go = gameObject;
    }

	// Use this for initialization
	void Start () {
        go = gameObject;
        background.SetActiveRecursively(true);
        DontDestroyOnLoad(gameObject);
	}
    public static void HideBackground()
    {
        go.SetActiveRecursively(true);
        // Hiding moves the object 1000 units along x instead of deactivating it.
        go.transform.localPosition = new Vector3(1000, -0.5f, 50);
    }

    public static void ShowBackground()
    {
        go.SetActiveRecursively(true);
        go.transform.localPosition = new Vector3(0, -0.5f, 50);
    }



}
