/*
 * While this renderer is seen by any camera, it sets a limit flag on AdvancedPinchRotationSample:
 * direction 1 sets isRightLimite, 3 sets isLeftLimite, and other values change nothing.
 */
using UnityEngine;

public class LeftRightLimit : MonoBehaviour
{
    public int direction;

    void OnBecameVisible()
    {
        if (direction == 1)
        {
            AdvancedPinchRotationSample.isRightLimite = true;
        }
        else if (direction == 3)
        {
            AdvancedPinchRotationSample.isLeftLimite = true;
        }
    }

    void OnBecameInvisible()
    {
        if (direction == 1)
        {
            AdvancedPinchRotationSample.isRightLimite = false;
        }
        else if (direction == 3)
        {
            AdvancedPinchRotationSample.isLeftLimite = false;
        }
    }
}
