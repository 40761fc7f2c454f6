using UnityEngine;

/// <summary>
/// Keeps this object alive across scene loads from its first Start on.
/// </summary>
public class DontDestroyObject : MonoBehaviour {

	// Use this for initialization
	void Start () {
        DontDestroyOnLoad(gameObject);
	}
}
