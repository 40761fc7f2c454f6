/*
 * Moves this object to local y 800 when clicking is allowed and y 0 when it is not; the static
 * CanBeClick does nothing until Awake has set the instance.
 */
using UnityEngine;

public class CantClickController : MonoBehaviour
{
    public static CantClickController mInstance;
    void Awake()
    {
        mInstance = this;
    }
    public static void CanBeClick(bool _can)
    {
        if (mInstance != null)
            mInstance.CanIBeClick(_can);
    }
    void CanIBeClick(bool _can)
    {
        if (_can)
            transform.localPosition = new Vector3(0, 800, -50);
        else
            transform.localPosition = new Vector3(0, 0, -50);
    }
}
