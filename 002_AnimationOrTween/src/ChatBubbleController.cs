/*
 * Shows a chat message in a bubble that follows one player. Start finds the GameObject named
 * "Player_" plus palyerid and sets the text; SetMessage resizes the bubble and fades it in, and a
 * coroutine fades it out five seconds later. Update keeps the bubble over the player each frame.
 */
using UnityEngine;
using System.Collections;


public class ChatBubbleController : MonoBehaviour
{
    public UILabel BubbleLabel;
    public UISlicedSprite BubbleSS;
    public Camera uiCamera;
    public string palyerid;
    public string message;
    public GameObject target;
    TweenAlpha ta;
    TweenAlpha tal;

    void Start()
    {
        transform.localScale = new Vector3(1, 1, 1);
        BubbleLabel = transform.FindChild("Label").GetComponent<UILabel>();
        BubbleSS = transform.FindChild("Sprite").GetComponent<UISlicedSprite>();
        target = GameObject.Find("Player_" + palyerid);
        BubbleLabel.text = message;
        SetMessage(message);
    }

    public void SetMessage(string mes)
    {
        if (ta != null ||tal!=null)
        {
            ta.StopAllCoroutines();
            tal.StopAllCoroutines();
        }
        // Stopping earlier coroutines cancels a pending fade-out, so a new message gets its full
        // five seconds.
        StopAllCoroutines();
        BubbleLabel.text = mes;
        // Bubble height is the label's rendered height plus 28 units of padding, with a fixed
        // width of 140; for example, relativeSize.y 2 at scale 20 gives 68.
        float bg_heiht = (BubbleLabel.relativeSize * BubbleLabel.cachedTransform.localScale.y).y + 28;
        BubbleSS.transform.localScale = new Vector3(140f, bg_heiht, 1);
        TweenAlpha.Begin(BubbleLabel.gameObject, 0.2f, 1);
        TweenAlpha.Begin(BubbleSS.gameObject, 0.2f, 1);
        StartCoroutine(Hide());
    }
    IEnumerator Hide()
    {
        yield return new WaitForSeconds(5f);
        ta = TweenAlpha.Begin(BubbleLabel.gameObject, 1, 0);
        tal = TweenAlpha.Begin(BubbleSS.gameObject, 1, 0);
        yield return new WaitForSeconds(1f);
    }

    void Update()
    {
        if (palyerid == null || message == null || target == null)
        {
            return;
        }
        // Maps a point beside the player from the main camera's viewport into the UI camera's
        // world space, then rounds local x and y to whole units and sets z to 0.
        Vector3 pos = Camera.mainCamera.WorldToViewportPoint(target.transform.position + new Vector3(-2f, 1f, 1f));
        this.transform.position = uiCamera.ViewportToWorldPoint(pos);
        pos = transform.localPosition; 
        pos.x = Mathf.RoundToInt(pos.x);
        pos.y = Mathf.RoundToInt(pos.y);
        pos.z = 0f; 
        transform.localPosition= pos;
    }
}
