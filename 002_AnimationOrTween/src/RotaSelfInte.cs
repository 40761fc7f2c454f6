/*
 *    Des:equipinte的旋转
 */


using UnityEngine;
using System.Collections;
/// <summary>
/// While shown, each physics step starts a coroutine on Manager.MainThread that turns this
/// transform once about the negative Z axis.
/// </summary>
public class RotaSelfInte : MonoBehaviour
{
    public static RotaSelfInte mInstance;
    bool isShow=true;
    void Awake()
    {
        mInstance = this;
    }
    public void Show()
    {
        if (transform != null)
        {
            transform.localPosition = new Vector3(0,0, 0);
            isShow = true;
        }
    }

    public void Hide()
    {
        // Hiding moves the object 1000 units below its parent instead of deactivating it.
        transform.localPosition = new Vector3(0, -1000,0);
        isShow = false;
    }

    IEnumerator Rota()
    {
        transform.Rotate(-Vector3.forward * Time.deltaTime * 1200);
        yield return null;
    }
    void StartRota()
    {
        Manager.MainThread.StartCoroutine(Rota());
    }
    void FixedUpdate()
    {
        if (isShow)
            StartRota();
    }
}
