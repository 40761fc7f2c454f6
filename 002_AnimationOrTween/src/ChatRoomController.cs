/*
 * Slides a chat panel in and out with iTween, and enables its UIPanel at once when showing but
 * only after the 0.5-second slide when hiding. The static field my holds the instance set in
 * Start. Showing also closes the contact panel, and hiding resets chat data.
 */
using UnityEngine;
using System.Collections;

public class ChatRoomController : MonoBehaviour {

    public static ChatRoomController my;
    bool IsShow = false;
    void Start()
    {
        my = this; 
    }
    public void MyShowChatPanel(bool flag)
    {
        if (flag)
        {
            UpButtonsController.mInstance.ShowContactPanel(false);
            StartCoroutine(ChatPanelController(true, 0.0f));
            IsShow = true;
            iTween.MoveTo(this.gameObject, iTween.Hash("y", 0f, "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
        }
        else
        {
            // The delay matches the 0.5 s tween, so the panel keeps drawing until it has slid out
            // to local y 800.
            StartCoroutine(ChatPanelController(false, 0.5f));
            IsShow = false;
            iTween.MoveTo(this.gameObject, iTween.Hash("y", 800f, "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
            ChatController.my.ResetData();
        }
    }
    IEnumerator ChatPanelController(bool flag, float time)
    {
        yield return new WaitForSeconds(time);
        this.gameObject.GetComponent<UIPanel>().enabled = flag;
    }

    private void Update()
    {
    }
}
