/*
 * Copies AutoScale's stored height into Y scale in Start, after AutoScale's Awake.
 */
using UnityEngine;

public class BackGroundAutoScale : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        transform.localScale = new Vector3(transform.localScale.x, AutoScale.currentAutoScaleHeigt, transform.localScale.z);
	}
}
