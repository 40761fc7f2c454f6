/*
 * Entry component of the treasure-hunt screen: Start plays hall music, shows the background and
 * caches the left controller that Show forwards to.
 */
using UnityEngine;

public class TreasureHuntController : MonoBehaviour
{
    public GameObject LeftGO;
    private TreasureHuntLeftController TrHuLeft;
    private bool isShow = false;
	
    // Use this for initialization
	void Start ()
	{
	    AudioController.PlayMusic("S_Hall01");
        BackgroundController.ShowBackground();
        TrHuLeft = LeftGO.GetComponent<TreasureHuntLeftController>();
	}
	
    public void Show()
    {
        TrHuLeft.Show();
    }
}
