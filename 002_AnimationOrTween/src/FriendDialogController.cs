/*
 * Drives a friend action popup whose buttons act on the friend held in the public fields ID,
 * ChatFriendID and ChatFriendName, which must be filled before a click. Profile, Email and Private
 * act locally, while Back and Delete send a Player request and only hide the popup when the server
 * answers "1". Private also opens a private chat, slides the contact list away and records ID in
 * the PlayerPrefs key ContactFriends.
 */
using UnityEngine;
using System.Collections;

public class FriendDialogController : MonoBehaviour {

    public GameObject FriendGO, ChatPanel;
    ContactController contact;
    public ChatController chat;
    /// <summary>
    /// Friend record ID sent to the server and stored in ContactFriends; ChatFriendID is the player
    /// ID used for the profile and chat.
    /// </summary>
    public int ID;
    public int ChatFriendID;
    public string ChatFriendName = string.Empty;
    public GameObject BackGO;
    public GameObject EmailGO;
    public GameObject PrivateGO;
    public GameObject DelectGO;
    public GameObject ProfileGO;
    public GameObject Contactgo;
    public static FriendDialogController my;
    void Start()
    {
        my = this;
        contact = Contactgo.GetComponent<ContactController>();
         chat= ChatPanel.GetComponent<ChatController>();
         UIEventListener.Get(ProfileGO).onClick = delegate(GameObject go)
         {
             PlayerShow.mInstance.Initial(ChatFriendID, null);
             PlayerShow.mInstance.gameObject.transform.localPosition = new Vector3(-75, 0, -10);
             PlayerShow.mInstance.gameObject.GetComponent<BoxCollider>().center = new Vector3(0, 0, -200);
             gameObject.SetActiveRecursively(false);
         };
         UIEventListener.Get(EmailGO).onClick = delegate(GameObject go)
         {
             // Loads the email scene only when it is not already the loaded level.
             if (Application.loadedLevelName != "EmailScene")
             {
                 Application.LoadLevelAsync("EmailScene");
             }
             gameObject.SetActiveRecursively(false);
         };
        UIEventListener.Get(BackGO).onClick = delegate(GameObject go)
        {
          
            Hashtable table = new Hashtable();
            table.Add("backID",ID);
          
            Manager.WebServer.LoadDBCode("Player", "UpdateBackFriend", table, (string val) =>
            {
                Debug.Log(val);
                // Any other reply is only logged and leaves the popup open.
                if (val == "1")
                {
                    contact.UpdateBack(ID);
                    gameObject.SetActiveRecursively(false);
                }
            });
        };
        UIEventListener.Get(DelectGO).onClick = delegate(GameObject go)
        {
            Hashtable table = new Hashtable();
            table.Add("deleteID", ID);

            Manager.WebServer.LoadDBCode("Player", "DeleteFriend", table, (string val) =>
            {
                Debug.Log(val);
                if (val == "1")
                {
                    contact.Reset();
                    gameObject.SetActiveRecursively(false);
                }
            });
        };
        UIEventListener.Get(PrivateGO).onClick = delegate(GameObject go)
        {
            chat.CreatePrivate(ChatFriendID,ChatFriendName,"1");
            gameObject.SetActiveRecursively(false);
            iTween.MoveTo(Contactgo, iTween.Hash("x", 500, "time", 1f, "easetype", "easeInOutBack", "islocal", true));
            // When the chat panel's local x is above 10, it is shown through UpButtonsController.
            if (ChatPanel.transform.localPosition.x > 10f)
            {
                UpButtonsController.ShowChatPanel(true);
                UpButtonsController.mInstance.isChatPanel = true;
            }
            string str = PlayerPrefs.GetString("ContactFriends", "0");
            // Commas on both sides match whole entries only: with str "0,5" and ID 5, ",0,5,"
            // contains ",5," and the friend is not added again.
            if (("," + str + ",").IndexOf("," + ID + ",") > 0)
            {
                return;
            }
            // Appends ID so later clicks find it; the default "0" stays as the first entry.
            PlayerPrefs.SetString("ContactFriends", str + "," + ID);
            contact.AddNowFriend(ID, ChatFriendID.ToString(), ChatFriendName);
            contact.RefreshGrid();
        };
    }

    // Update is called once per frame
	void Update () {
	
	}
}
