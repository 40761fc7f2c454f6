/*
 * A spinning indicator that Show moves to the local origin and Hide moves 1000 units down. While
 * it is shown, each FixedUpdate starts a coroutine that rotates it once.
 */
using UnityEngine;
using System.Collections;

public class RotaSelf : MonoBehaviour {

    public static RotaSelf mInstance;
    private bool isShow = true;

	// Use this for initialization
	void Start () 
    {
        mInstance = this;
	}
	
    public void Show()
    {
        transform.localPosition = new Vector3(0f, 0f, 0f);
        isShow = true;
    }

    public void Hide()
    {
        transform.localPosition = new Vector3(0f, -1000f, 0f);
        isShow = false;
    }
    IEnumerator Rota()
    {
        // This turns at 1200 degrees per second about -z, so with 0.02 s fixed steps that is 24
        // degrees per step.
        this.transform.Rotate(-Vector3.forward * Time.deltaTime * 1200);
        yield return null;
    }

    void Rota1()
    {

        while (true)
        {
            transform.Rotate(-Vector3.forward * Time.deltaTime * 1200);
        }
    }

	void StartRota () 
    {
        StartCoroutine(Rota());
	}

    void FixedUpdate()
    {
        if (isShow)
        {
           StartRota();
        }
    }

}
