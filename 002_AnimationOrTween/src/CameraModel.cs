/*
 * Keeps a UI element pinned over a world-space target. Each frame it maps the target's position
 * through the main camera's viewport into the UI camera's space. IsShow(false) clears the target
 * and parks the element far off screen.
 */
using UnityEngine;

public class CameraModel : MonoBehaviour
{
    public Transform target;
    public static bool isShow;
    public Camera uiCamera;

    public static CameraModel mySelf = null;

    // Use this for initialization

    private void Start( )
    {
        mySelf = this;
        // Falls back to the skill controller's UI camera when none was assigned.
        if(!uiCamera && SkillLittleShowController.mInstance)
        {
            uiCamera = SkillLittleShowController.mInstance.uiCamera;
        }
    }

    public void IsShow(bool Flag)
    {
        if ( Flag )
        {
            this.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        else
        {
            SetTarget(null);
            this.gameObject.transform.localPosition = new Vector3(-10000f, 0f, 0f);
        }
    }


    public void SetTarget(Transform _transform)
    {
        this.target = _transform;
    }

    private void Update( )
    {
        if ( this.target != null && uiCamera )
        {
            Vector3 playerScreenPos = Camera.mainCamera.WorldToViewportPoint(this.target.position + new Vector3(0, 0, 1));
            transform.position = uiCamera.ViewportToWorldPoint(playerScreenPos);
            Vector3 pos = transform.localPosition;
            // Rounds local x and y to whole units and zeroes z, so the element sits in the UI
            // plane on whole-unit steps.
            pos.x = (Mathf.RoundToInt(pos.x));
            pos.y = (Mathf.RoundToInt(pos.y));
            pos.z = 0;
            transform.localPosition = pos;
        }
    }
}
