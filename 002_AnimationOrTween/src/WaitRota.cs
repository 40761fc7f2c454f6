/*
 * Shows a spinning wait indicator by moving its parent into view and enabling the parent's
 * collider. It hides the indicator by moving the parent to y -1000 and disabling that collider.
 * While shown, each FixedUpdate starts a coroutine that applies one rotation step of 1200 degrees
 * per second about -z.
 */
using System.Collections;
using UnityEngine;

public class WaitRota : MonoBehaviour
{
    public static WaitRota mInstance;
    private bool isShow = true;

    // Use this for initialization
    void Start()
    {
        mInstance = this;
    }

    public void Show( )
    {
        if ( this.transform.parent != null )
        {
            this.transform.parent.localPosition = new Vector3(0, 0, 0);
            this.isShow = true;
            this.transform.parent.collider.enabled = true;
        }
    }

    public IEnumerator ShowHide( )
    {
        this.transform.parent.localPosition = new Vector3(0, 0, 0);
        this.isShow = true;
        this.transform.parent.collider.enabled = true;
        // ShowHide must be run with StartCoroutine; it hides the indicator after 6.8 seconds.
        yield return new WaitForSeconds(06.8F);
        this.Hide();
    }

    public void Hide( )
    {
        if ( this.transform.parent != null )
        {
            this.transform.parent.localPosition = new Vector3(0, -1000, 0);
            this.isShow = false;
            this.transform.parent.collider.enabled = false;
        }
    }

    private IEnumerator Rota( )
    {
        // Each coroutine rotates once, immediately on start, and then ends after one frame.
        transform.Rotate(-Vector3.forward * Time.deltaTime * 1200);
        yield return null;
    }

    private void Rota1( )
    {
        while ( true )
        {
            transform.Rotate(-Vector3.forward * Time.deltaTime * 1200);
        }
    }

    private void StartRota( )
    {
        StartCoroutine(Rota());
    }

    private void FixedUpdate( )
    {
        if ( isShow == true )
        {
            StartRota();
        }
    }
}
