/*
 * Handles the tier choice of the treasure hunt. The Primary, Intermediate and Advanced buttons
 * each own a TweenScale highlight, and CutTS tracks the active one. A switch sends the tier to
 * TreasureHuntRightController as SendType 1, 2 or 3 plus a TreasureHuntType. Start caches the
 * components and wires the clicks, so it must run before Show.
 */
using UnityEngine;

public class TreasureHuntLeftController : MonoBehaviour
{
    public GameObject TreasureHuntRightGO;
    private TreasureHuntRightController TreasureHuntRight;

    public GameObject PrimaryGO;
    public GameObject IntermediateGO;
    public GameObject AdvancedGO;    
            
    public GameObject TSPrimaryGO;
    public GameObject TSIntermediateGO;
    public GameObject TSAdvancedGO;

    private TweenScale TSPrimary;
    private TweenScale TSIntermediate;
    private TweenScale TSAdvanced;
    /// <summary>
    /// The highlight of the selected tier; a click on that same tier does nothing.
    /// </summary>
    private TweenScale CutTS;
    

    /// <summary>
    /// Show resets to Primary, including CutTS and SendType.
    /// </summary>
    public void Show()
    {        
        // Hides the other highlights directly, with no reverse tween; the Primary highlight is
        // left as it is.
        TSIntermediateGO.SetActive(false);
        TSAdvancedGO.SetActive(false);
        CutTS = TSPrimary;
        TreasureHuntRight.SendType = 1;
        TreasureHuntRight.SetTreasureHuntType(TreasureHuntType.Primary);
    }
   
	// Use this for initialization
	void Start ()
    {        
        
        TreasureHuntRight = TreasureHuntRightGO.GetComponent<TreasureHuntRightController>();

        TSPrimary = TSPrimaryGO.GetComponent<TweenScale>();
        TSIntermediate = TSIntermediateGO.GetComponent<TweenScale>();
        TSAdvanced = TSAdvancedGO.GetComponent<TweenScale>();
        CutTS = TSPrimary;
        UIEventListener.Get(PrimaryGO).onClick = delegate(GameObject go)
        {
            if (CutTS != TSPrimary)
            {
                // Skips the reverse tween when the current highlight is inactive.
                if (CutTS.gameObject.activeSelf)
                {
                    CutTS.Play(false);
                }
                CutTS = TSPrimary;                
                // Disables the right panel's OkBox before the new tier is sent.
                TreasureHuntRight.OkBox.enabled = false;
                TSPrimary.Play(true);
                TreasureHuntRight.SendType = 1;
                TreasureHuntRight.SetTreasureHuntType(TreasureHuntType.Primary);
            }
        };
        UIEventListener.Get(IntermediateGO).onClick = delegate(GameObject go)
        {
            if (CutTS != TSIntermediate)
            {
                if (CutTS.gameObject.activeSelf)
                {
                    CutTS.Play(false);
                }
                CutTS = TSIntermediate;                
                TreasureHuntRight.OkBox.enabled = false;
                // The Intermediate and Advanced highlights are deactivated in Start and Show, so
                // each is activated before its tween plays; Primary's is never deactivated here.
                TSIntermediateGO.SetActive(true);
                TSIntermediate.Play(true);
                TreasureHuntRight.SendType = 2;
                TreasureHuntRight.SetTreasureHuntType(TreasureHuntType.Intermediate);
            }
        };
        UIEventListener.Get(AdvancedGO).onClick = delegate(GameObject go)
        {
            if (CutTS != TSAdvanced)
            {
                if (CutTS.gameObject.activeSelf)
                {
                    CutTS.Play(false);
                }
                CutTS = TSAdvanced;
                TreasureHuntRight.OkBox.enabled = false;
                TSAdvancedGO.SetActive(true);
                TSAdvanced.Play(true);
                TreasureHuntRight.SendType = 3;
                TreasureHuntRight.SetTreasureHuntType(TreasureHuntType.Advanced);
            }
        };
        // Runs after the handlers are wired, leaving only the Primary highlight active at start.
        TSIntermediateGO.SetActive(false);
        TSAdvancedGO.SetActive(false);
	}

    public void BoxCollider(bool flag)
    {
        // Turns clicks on all three tier buttons on or off together; each button needs a
        // BoxCollider.
        PrimaryGO.GetComponent<BoxCollider>().enabled = flag;
        IntermediateGO.GetComponent<BoxCollider>().enabled = flag;
        AdvancedGO.GetComponent<BoxCollider>().enabled = flag;
    }
}
