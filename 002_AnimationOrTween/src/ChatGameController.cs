/*
 * Shows in-game chat: a toggle button slides the chat panel in or out, and each incoming message
 * updates a three-line label, a per-player speech bubble and the ChatController history.
 * ReceiveMessage splits "name^text^playerid" strings, colours the line by whether the sender is
 * the local player, and restarts a 10-second fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ChatGameController : MonoBehaviour
{
    public GameObject chatBottom;
    public GameObject ChatPanel;
    public GameObject Bubble;
    public GameObject Bubbles;

    public static ChatGameController mySelf;
    bool isOpen = false;
    ChatController chatController;
    UILabel Label;
    List<string> chatlist = new List<string>();
    public Dictionary<string, ChatBubbleController> BubbleList = new Dictionary<string, ChatBubbleController>();
    private readonly object _queueMethodLock = new object();

    void Start()
    {
        mySelf = this;
        this.Label = this.gameObject.GetComponent<UILabel>();
        chatController = ChatPanel.GetComponent<ChatController>();
        // Opening selects the guild tab and enables the panel at once before sliding it to y 0;
        // closing slides it to y 800, disables it after the 0.5 s move and reports spent world
        // counts through ResetData.
        UIEventListener.Get(chatBottom).onClick = delegate(GameObject go)
        {
            if (isOpen)
            {
                isOpen = false;
                StartCoroutine(ChatPanelController(false, 0.5f));
                iTween.MoveTo(ChatPanel, iTween.Hash("y", 800f, "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
                ChatController.my.ResetData();
            }
            else
            {
                chatController.SetSociaty();
                StartCoroutine(ChatPanelController(true, 0.0f));
                iTween.MoveTo(ChatPanel, iTween.Hash("y", 0f, "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
                isOpen = true;
            }
        };
    }
    /// <summary>
    /// The delay keeps a closing panel drawn until its slide has finished.
    /// </summary>
    IEnumerator ChatPanelController(bool flag, float time)
    {
        yield return new WaitForSeconds(time);
        ChatPanel.GetComponent<UIPanel>().enabled = flag;
    }
    /// <summary>
    /// Creates a bubble under Bubbles and records it in BubbleList by player id.
    /// </summary>
    private void newBubble(string playerid, string message)
    {
        GameObject go = Instantiate(Bubble) as GameObject;
        go.transform.parent = Bubbles.transform;
        ChatBubbleController chatBubble = go.GetComponent<ChatBubbleController>();
        chatBubble.palyerid = playerid;
        chatBubble.message = message;
        BubbleList.Add(playerid, chatBubble);
    }

    // Counts the Hide calls, so that only the latest message's fades the lines out.
    private int hideCount;
    IEnumerator Hide()
    {
        int mine = ++hideCount;
        yield return new WaitForSeconds(10f);
        // An older call finds a larger hideCount and does nothing: messages at 0 s and 4 s fade
        // only at 14 s.
        if (mine == hideCount)
            TweenAlpha.Begin(this.gameObject, 1f, 0f);
    }

    public void ReceiveMessage(string message)
    {
        // Brings the label back to full opacity, undoing a fade in progress.
        TweenAlpha.Begin(this.gameObject, 0.2f, 1f);
        // Expects name^text^playerid; fewer than three parts throw IndexOutOfRangeException below.
        string[] arruumes = message.Split('^');
        string colorMessage = string.Empty;
        if (arruumes[0] == Manager.Player.NeckName)
        {
            colorMessage = "[0099FF](" + MLocalization.instance.LocalizeByValue("当前") + ")" + arruumes[0] + ":" + arruumes[1] + "[-]";
        }
        else
        {
            colorMessage = "[FFFFFF](" + MLocalization.instance.LocalizeByValue("当前") + ")" + arruumes[0] + ":" + arruumes[1] + "[-]";
        }
        lock (_queueMethodLock)
        {
            // At most three lines are kept: the oldest is dropped before adding, then the label is
            // rebuilt from the list.
            if (chatlist.Count >= 3)
            {
                chatlist.Remove(chatlist[0]);
            }

            chatlist.Add(colorMessage);
            this.Label.text = string.Empty;
            foreach (string temp in chatlist)
            {
                this.Label.text += temp + "\n";
            }

        }
        
        // A player's existing live bubble is reused; otherwise a new one is created.
        if (BubbleList.ContainsKey(arruumes[2]))
        {
            if (BubbleList[arruumes[2]] != null)
            {
                BubbleList[arruumes[2]].SetMessage(arruumes[1]);
            }
            else
            {
                newBubble(arruumes[2], arruumes[1]);
            }
        }
        else
        {
            newBubble(arruumes[2], arruumes[1]);
        }

        // The coloured line is also stored in the ChatController history as a guild message.
        chatController.ReceiveGameChat(colorMessage);
        StartCoroutine(Hide());
    }
}
