/*
 * Drives an NGUI chat window with tab buttons that filter one shared message list by
 * ChatMessageType, and a send button whose action depends on the active tab. Start caches
 * components, wires every click handler and renders the list. Each tab handler, SetSociaty and
 * CreatePrivate highlight a button through SetCurrent, move the input box, set CurChatMessageType
 * and rebuild the text with ShowMessage. Incoming messages arrive through OnChat, which reads
 * PhotonNetwork's static chat fields, stores and appends the message, and refits the scroll
 * collider in ChangeMessagesBox. World sends spend one item found by SetChatCount, and the spent
 * amount kept in WoldCount is reported to the web server by ResetData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChatController : MonoBehaviour
{
    public int ChatFriendID;
    public GameObject InputGO;
    public GameObject SendGO;
    public GameObject MessageGO;
    public GameObject FriendsPanel;
    public GameObject FriendsGrid;
    public GameObject Friendsbut;
    public GameObject CopyFriend;
    UIGrid UIFriendsGrid;
    UILabel FriendsbutLabel;
    public GameObject ComprehensiveGO;
    public GameObject WroldGO;
    public GameObject SociatyGO;
    public GameObject SystemGO;
    public GameObject PrivateGO;

    public UILabel UIMessage_Down;
    private UILabel UIMessage;
    private UIInput UIInput;
    private BoxCollider UICollider;
    private UIDragPanelContents UIDrag;
    private UIPanel UIpanel;
    private GameObject InputBackgroundGO;
    private List<ChatMessage> Messages;
    private GameObject CurGO;
    private ChatMessageType CurChatMessageType;
    private bool FriendsPanelisShow;
    /// <summary>
    /// Static handle set in Start, so other scripts such as ChatGameController reach the most
    /// recently started instance.
    /// </summary>
    public static ChatController my;
    /// <summary>
    /// Only ever decremented on a world send and set back to 0 by ResetData, so it is zero or
    /// negative; it is mirrored into PlayerPrefs under a key built from the player ID.
    /// </summary>
    public int WoldCount = 0;
    /// <summary>
    /// Set after the first friend-list load so ContactController.Friends is copied into the grid at
    /// most once.
    /// </summary>
    private bool isFriend = false;
    /// <summary>
    /// IDs already turned into grid rows by AddFriend, used to skip duplicates.
    /// </summary>
    private List<int> friendIds = new List<int>();

    void Start()
    {
        my = this;
        // The panel starts hidden; ChatGameController enables this UIPanel when the chat is
        // opened.
        gameObject.GetComponent<UIPanel>().enabled = false;
        CurGO = WroldGO;
        InputBackgroundGO = InputGO.transform.FindChild("Background").gameObject;
        FriendsbutLabel = Friendsbut.transform.FindChild("Label").GetComponent<UILabel>();
        CurChatMessageType = ChatMessageType.Wrold;
        // Assigns the player's list itself, so messages added in OnChat stay on Manager.Player and
        // persist across tab switches.
        Messages = Manager.Player.Messages;
        UIFriendsGrid = FriendsGrid.GetComponent<UIGrid>();
        UIMessage = MessageGO.GetComponent<UILabel>();
        UIInput = InputGO.GetComponent<UIInput>();
        UICollider = MessageGO.GetComponent<BoxCollider>();
        UIpanel = MessageGO.transform.parent.GetComponent<UIPanel>();
        UIDrag = MessageGO.GetComponent<UIDragPanelContents>();
        // Dragging starts off; ChangeMessagesBox turns it on once the text is taller than 10
        // units.
        UIDrag.enabled = false;
        // Empty input is ignored and other text is filtered before sending; the input box is
        // cleared after every non-empty attempt, including world sends refused for lack of items.
        UIEventListener.Get(SendGO).onClick = delegate(GameObject go)
        {
            string _text = UIInput.text;
            if (_text == string.Empty)
            { return; }
            _text = Manager.FilterManager.FilterString(_text);

            switch (CurChatMessageType)
            {
                case ChatMessageType.Comprehensive:
                    //世界
                    int a =this.SetChatCount(-1);
                    if (a > 0)
                    {
                        WoldCount--;
                        PhotonChatNetwork.ChatSend(2, _text, "0");
                        PlayerPrefs.SetInt("Laba" + Manager.Player.ID, WoldCount);
                        Manager.TaskManager.Trigger(0, "45", 9);
                    }
                    else
                    {
                        TextTip.mInstance.Show("小喇叭不够,不能发送世界聊天");
                    }
                    break;
                case ChatMessageType.Private:
                    //私聊
                    if (ChatFriendID != 0)
                        PhotonChatNetwork.ChatSend(5, _text, ChatFriendID.ToString());
                    break;
                case ChatMessageType.Sociaty:
                    //公会
                    if (Application.loadedLevelName == "GameLoading")
                    {
                        GameManager.mInstance.SendChat(Manager.Player.ID.ToString(), Manager.Player.NeckName, _text);
                    }
                    else if (Application.loadedLevelName == "LobbyScene" || Application.loadedLevelName == "FBScene")
                    {
                        LittleRoomController.mInstance.SendChat(Manager.Player.ID.ToString(), Manager.Player.NeckName, _text);
                    }
                    break;
                case ChatMessageType.System:
                    // AdminID 1 sends with code 4; anyone else sends with code 2, the same code
                    // the world tabs use.
                    if (Manager.Player.AdminID == 1)    //管理员自己发消息
                    {
                        PhotonChatNetwork.ChatSend(4, _text, "0");
                    }
                    else   //系统
                    {
                        PhotonChatNetwork.ChatSend(2, _text, "0");
                    }
                    break;
                case ChatMessageType.Wrold:
                    //世界
                    int b = this.SetChatCount(-1);
                    if (b > 0)
                    {
                        WoldCount--;
                        PhotonChatNetwork.ChatSend(2, _text, "0");
                        PlayerPrefs.SetInt("Laba" + Manager.Player.ID, WoldCount);
                        Manager.TaskManager.Trigger(0, "45", 9);
                    }
                    else {
                        TextTip.mInstance.Show("小喇叭不够,不能发送世界聊天");
                    }
                    break;
            }
            UIInput.text = string.Empty;
        };

        // Every tab handler follows the same order: highlight, place and size the input, show or
        // hide the friend button, set the type, then call ShowMessage last because it filters by
        // CurChatMessageType.
        UIEventListener.Get(ComprehensiveGO).onClick = delegate(GameObject go)
        {
            GameButton.Enable(SendGO.GetComponent<UIButtonSound>());
            SetCurrent(go);
            InputGO.transform.localPosition = new Vector3(-72, 166, 0f);
            InputBackgroundGO.transform.localScale = new Vector3(565, 42f, 1);
            Friendsbut.SetActive(false);
            CurChatMessageType = ChatMessageType.Comprehensive;
            ShowMessage();
        };
        UIEventListener.Get(WroldGO).onClick = delegate(GameObject go)
        {
            GameButton.Enable(SendGO.GetComponent<UIButtonSound>());

            SetCurrent(go);
            InputGO.transform.localPosition = new Vector3(-72, 166, 0f);
            InputBackgroundGO.transform.localScale = new Vector3(565, 42f, 1);
            Friendsbut.SetActive(false);
            CurChatMessageType = ChatMessageType.Wrold;
            ShowMessage();
        };

        UIEventListener.Get(SociatyGO).onClick = delegate(GameObject go)
        {
            GameButton.Enable(SendGO.GetComponent<UIButtonSound>());

            SetCurrent(go);
            InputGO.transform.localPosition = new Vector3(-72, 166, 0f);
            InputBackgroundGO.transform.localScale = new Vector3(565, 42f, 1);
            Friendsbut.SetActive(false);
            CurChatMessageType = ChatMessageType.Sociaty;
            ShowMessage();
        };

        UIEventListener.Get(SystemGO).onClick = delegate(GameObject go)
        {
            // The System tab is the only one that calls GameButton.Disable on the send button's
            // UIButtonSound; every other tab calls Enable.
            GameButton.Disable(SendGO.GetComponent<UIButtonSound>());

            SetCurrent(go);
            InputGO.transform.localPosition = new Vector3(-72, 166, 0f);
            InputBackgroundGO.transform.localScale = new Vector3(565, 42f, 1);
            Friendsbut.SetActive(false);
            CurChatMessageType = ChatMessageType.System;
            ShowMessage();
        };
        UIEventListener.Get(PrivateGO).onClick = delegate(GameObject go)
        {
            GameButton.Enable(SendGO.GetComponent<UIButtonSound>());

            SetCurrent(go);
            // The private tab moves the input right and narrows its background from 565 to 478 so
            // the friend button fits beside it.
            InputGO.transform.localPosition = new Vector3(10, 166, 0f);
            InputBackgroundGO.transform.localScale = new Vector3(478, 42f, 1);
            Friendsbut.SetActive(true);
            CurChatMessageType = ChatMessageType.Private;
            ShowMessage();
        };
        UIEventListener.Get(Friendsbut).onClick = delegate(GameObject go)
        {
            GameButton.Enable(SendGO.GetComponent<UIButtonSound>());
            // Friends are copied from ContactController only on the first click and only in the
            // GameLoading scene; in other scenes the list stays as AddFriend or nothing left it.
            if (!isFriend && Application.loadedLevelName == "GameLoading")
            {
                isFriend = true;
                List<Dictionary<string, object>> list = ContactController.Friends;
                for (int i = 0; i < list.Count; i++)
                {
                    string _ID = list[i]["ID"].ToString();
                    string _FUI = list[i]["FUI"].ToString();
                    string _FT = list[i]["FT"].ToString();
                    string _NN = list[i]["NN"].ToString();
                    string _UG = list[i]["UG"].ToString();
                    string _UL = list[i]["UL"].ToString();
                    // UL goes in as the level, UG as the sex argument and FUI as the friend ID.
                    AddFriend(_NN, _UL, _UG, _FUI);
                }
            }
            if (FriendsPanelisShow)
            {
                FriendsPanel.SetActive(false);
                FriendsPanelisShow = false;
            }
            else
            {
                FriendsPanel.SetActive(true);
                FriendsPanelisShow = true;
            }
        };

        // Start ends with the friend list and friend button hidden and the world tab's messages
        // shown, matching CurGO set earlier.
        FriendsPanel.SetActive(false);
        Friendsbut.SetActive(false);
        ShowMessage();
    }

    /// <summary>
    /// 设置小喇叭的值
    /// </summary>
    public int SetChatCount(int _c)
    {
        //物品里面发送世界聊天数量处理
        int initalCount = -1;
        StorageItem item = null;
        // Takes the first non-null entry with ID_type 19 and type FunctionalProps; if none exists,
        // -1 is returned and nothing changes.
        for (int i = 0; i < ItemsInfo.items_Stone.Count; i++)
        {
            if (ItemsInfo.items_Stone[i] != null && ItemsInfo.items_Stone[i].ID_type == 19 && ItemsInfo.items_Stone[i].type == ItemType.FunctionalProps)
            {
                initalCount = ItemsInfo.items_Stone[i].count;
                item = ItemsInfo.items_Stone[i];
                break;
            }
        }

        // The count changes only when it was positive: a count of 1 with _c = -1 becomes 0 and the
        // method returns 1.
        if (initalCount > 0)
        {
            // When the item sits in a slot, that slot redraws so the new count is visible.
            if (item.CurrentSlot != null)
            {
                item.count = item.count + _c;
                item.CurrentSlot.RenewUI();
            }
            else
            {
                item.count = item.count + _c;
                if (item.count <= 0)
                    item = null;
            }
        }
       // Callers get the count from before the change, so a positive result means the spend went
       // through.
       return initalCount;
    }

    public void ResetData()
    {
        // Only a nonzero count is sent; WoldCount and its PlayerPrefs copy are zeroed inside the
        // server callback, after the reply arrives.
        if (WoldCount != 0)
        {
            Hashtable ht = new Hashtable();
            ht.Add("PI", Manager.Player.ID);
            ht.Add("CT", WoldCount);
            Manager.WebServer.LoadDBCode("Player", "UpdateHorn", ht, delegate(string val)
            {
                print("Chat" + val);
                WoldCount = 0;
                PlayerPrefs.SetInt("Laba" + Manager.Player.ID, 0);
            });
        }
    }

    /// <summary>
    /// Switches to the guild tab exactly as the SociatyGO click does; ChatGameController calls it
    /// each time the chat opens.
    /// </summary>
    public void SetSociaty()
    {
        SetCurrent(SociatyGO);
        InputGO.transform.localPosition = new Vector3(-72, 166, 0f);
        InputBackgroundGO.transform.localScale = new Vector3(565, 42f, 1);
        Friendsbut.SetActive(false);
        CurChatMessageType = ChatMessageType.Sociaty;
        ShowMessage();
    }
    public void CreatePrivate(int id, string name, string level)
    {
        // The target ID is set before switching tabs, so the next private send goes to id; the
        // friend button then shows name, and the chat panel is brought up after hiding the model
        // message box.
        ChatFriendID = id;
        SetCurrent(PrivateGO);
        InputGO.transform.localPosition = new Vector3(10, 166, 0f);
        InputBackgroundGO.transform.localScale = new Vector3(478, 42f, 1);
        Friendsbut.SetActive(true);
        CurChatMessageType = ChatMessageType.Private;
        ShowMessage();
        FriendsbutLabel.text = name;
        Manager.MassageBox.HideModel();
        UpButtonsController.ShowChatPanel(true);
    }
    public void AddFriend(string name, string level, string sex, string friendid)
    {
        // int.Parse throws FormatException on a non-numeric friendid, and a known ID returns with
        // no new row.
        if (friendIds.Contains(int.Parse(friendid)))
        {
            return;
        }

        friendIds.Add(int.Parse(friendid));
        GameObject go = Manager.CreateGameObject(CopyFriend, FriendsGrid);
        go.transform.localPosition = new Vector3(0f, 0f, 0f);
        go.transform.localScale = new Vector3(1f, 1f, 1f);
        UILabel label = go.transform.FindChild("Label").GetComponent<UILabel>();
        // The name is cut to six characters: level "12" with name "Abcdefgh" shows as "LV:12
        // Abcdef".
        label.text = "LV:" + level + "  " + name.Substring(0, name.Length >= 6 ? 6 : name.Length);
        // Asks the UIGrid to lay out the rows again so the new one takes its place.
        UIFriendsGrid.repositionNow = true;
        // Clicking a row selects that friend for private sends, shows the name on the friend
        // button and closes the list.
        UIEventListener.Get(go).onClick = delegate(GameObject butgo) {            
            FriendsbutLabel.text = name;
            ChatFriendID = int.Parse(friendid);
            FriendsPanel.SetActive(false);
            FriendsPanelisShow = false;
        };
    }

    //调节聊天框的底板
    private void ChangeMessagesBox()
    {
        // The collider's height and y centre follow the measured text bounds, while its x centre,
        // z centre, width and depth are fixed values.
        int num = NGUITools.CalculateNextDepth(MessageGO);
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(MessageGO.transform);
        UICollider.isTrigger = true;
        Vector3 center = bounds.center + Vector3.back * (float)(num * 0.25f);
        UICollider.center = new Vector3(9f, center.y, -11f);
        UICollider.size = new Vector3(18f, bounds.size.y, 0f);
        // The clipping panel is put back at a fixed position with a 650 by 320 clip region on
        // every call.
        MessageGO.transform.parent.transform.localPosition = new Vector3(49.6f, -35.7f, -2f);
        UIpanel.clipRange = new Vector4(0, 0, 650, 320);
        // Dragging is allowed only when the text is taller than 10 units, so short logs cannot be
        // scrolled.
        if (bounds.size.y > 10f)
        {
            UIDrag.enabled = true;
        }
        else
        {
            UIDrag.enabled = false;
        }
    }

    private void ShowMessage()
    {
        // Rebuilds the label from scratch: the Comprehensive tab lists every message, other tabs
        // only those of their own type, one per line in list order.
        UIMessage.text = string.Empty;
        switch (CurChatMessageType)
        {
            case ChatMessageType.Comprehensive:
                //综合
                foreach (ChatMessage temp in Messages)
                {
                    UIMessage.text += temp.Message + "\n";
                }
                break;
            default:
                foreach (ChatMessage temp in Messages)
                {
                    if (temp.ChatType == CurChatMessageType)
                    {
                        UIMessage.text += temp.Message + "\n";
                    }
                }
                break;
        }

        ChangeMessagesBox();
    }

    private void SetCurrent(GameObject go)
    {
        // Moves the highlight by switching off the old button's Background sprite and switching on
        // the new one's; CurGO must already be a tab button, which Start ensures by setting it to
        // WroldGO.
        CurGO.transform.FindChild("Background").GetComponent<UISlicedSprite>().enabled = false;
        go.transform.FindChild("Background").GetComponent<UISlicedSprite>().enabled = true;
        CurGO = go;
    }

    public void ReceiveGameChat(string message)
    {
        // Routes a guild line through the network path by writing PhotonNetwork's static ChatType
        // and ChatMessage before calling OnChat, which reads them.
        PhotonNetwork.ChatType = ChatMessageType.Sociaty;
        PhotonNetwork.ChatMessage = message;
        OnChat();
    }
    void OnChat()
    {
        // The message is built from PhotonNetwork's static fields, so they must be set before this
        // runs.
        ChatMessage message = new ChatMessage();
        message.ChatType = PhotonNetwork.ChatType;
        message.Message = PhotonNetwork.ChatMessage;

        // A tip pops up for every message except one whose text equals the name of
        // ChatMessageType.Private.
        if (message.Message != ChatMessageType.Private.ToString())
        {
            TipChatMessage.my.Show(message.Message);
        }

        // The count taken before adding shows afterwards whether this message was stored.
        int storedCount = Messages.Count;
        // Inside a room, the object named ChatRoomPanel keeps only guild messages; any other case
        // keeps every message.
        if (PhotonNetwork.room != null && gameObject.name == "ChatRoomPanel")
        {
            if (message.ChatType == ChatMessageType.Sociaty)
            {
                Messages.Add(message);
            }
        }
        else
        {
            Messages.Add(message);
        }

        // Appends the line only if it was stored and belongs on the active tab, avoiding a full
        // ShowMessage rebuild.
        if (Messages.Count > storedCount && (CurChatMessageType == ChatMessageType.Comprehensive || message.ChatType == CurChatMessageType))
            UIMessage.text += PhotonNetwork.ChatMessage + "\n";
        // The UIMessage_Down label is looked up by name when not assigned, and the whole chat text
        // is copied into it when found.
        if (UIMessage_Down == null)
        {
            GameObject go = GameObject.Find("UIMessage_Down");
            if (go)
            {
                UIMessage_Down = go.GetComponent<UILabel>();
            }
        }
        print(PhotonNetwork.ChatMessage);
        if (UIMessage_Down)
        {
            UIMessage_Down.text = UIMessage.text;
        }
        ChangeMessagesBox();
    }
}
