/*
 * Calls WaitRota.mInstance.Hide once when this object starts.
 */
using UnityEngine;

public class HideRotate : MonoBehaviour {

    void Start()
    {
        WaitRota.mInstance.Hide();
    }
}
