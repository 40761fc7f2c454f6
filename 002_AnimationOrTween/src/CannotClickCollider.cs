/*
 * Full-screen blocker collider that can be moved on screen and activated. Clicking it closes the
 * pay panel, and on the CMN version also closes the CMN pay info panel. Hide waits the given delay
 * in a coroutine, then moves the object off screen and deactivates the collider.
 */
using UnityEngine;
using System.Collections;

public class CannotClickCollider : MonoBehaviour
{ 
    public static CannotClickCollider mInstance; 

    public GameObject collider;

	private void Awake ()
    {
        // Last instance to wake becomes the static reference.
        mInstance = this;	
	}

    private void Start()
    {
        collider.SetActive(false);
        // The click handler is registered only if the pay panel already exists when Start runs.
        if (PayPanelController.mInstance != null)
        {
            UIEventListener.Get(collider).onClick += (obj) =>
            { 

                PayPanelController.mInstance.Hide(0.3f,true);
                if(Manager.Player.Version==PlayerVersion.VersionCMN)
                {
                    CMNPayInfoPanel.mInstance.Hide(new Vector3(0,1000,-400));
                }
            };

        }
    }

    public void Show()
    {
        gameObject.transform.localPosition = new Vector3(0f, 0f, -40);
        collider.SetActive(true);
    }

    public void Hide(float delay)
    {
        StartCoroutine(HideCollider(delay));
    }

    /// <summary>
    /// After the delay, the object is parked at y 800 and the collider is turned off, undoing Show.
    /// </summary>
    private IEnumerator HideCollider(float delay)
    {
        yield return new WaitForSeconds(delay);
        gameObject.transform.localPosition = new Vector3(0f, 800f, -40);
        collider.SetActive(false);
    }
}
