/*
 * Runs the persistent top bar of buttons, which routes between scenes and toggles the chat,
 * contact and task side panels. Start wires the click and hover handlers and sets the panels'
 * initial states. Each frame, Update watches the loaded scene name: it closes panels when the
 * scene changes, gates the back button and background, maps the Android back key, and syncs the
 * pulse tweens on the task and mail buttons. Panels slide with iTween; on opening their UIPanel is
 * enabled at once, and on closing it is disabled only after the slide, through short coroutines.
 * Opening one panel closes the others, and most scene-changing buttons first reset any Photon
 * room.
 */
using UnityEngine;
using System.Collections;

public class UpButtonsController : MonoBehaviour {

    #region Field

    public GameObject d_BackButton;
    public GameObject d_BagButton;
    public GameObject d_ChatButton;
    public GameObject d_MailButton;
    public GameObject d_PayButton;
    public GameObject d_TaskButton;
    public GameObject d_ShopButton;
    public GameObject d_SocialButton;

    public GameObject chatPanel;
    public GameObject contactPanel;
    /// <summary>
    /// These toggle flags hold what the last click requested. They are forced false whenever
    /// another panel opens or the scene changes.
    /// </summary>
    public bool isChatPanel;
    public bool isContactPanel;
    public bool isTask;//任务面板是否显示

    /// <summary>
    /// Set in Awake so other components can reach this bar from their own Start, as
    /// BigRoomController does.
    /// </summary>
    public static UpButtonsController mInstance;

    /// <summary>
    /// Update reads this each frame to start or stop the mail button pulse.
    /// </summary>
    public static bool hasNewEmail;

    /// <summary>
    /// Static copy of chatPanel taken in Start; the chat show and hide path tweens this copy and
    /// enables or disables it.
    /// </summary>
    private static GameObject copy_ChatPanel;

    /// <summary>
    /// Reset to 0 every frame while the loaded scene is not EmailScene.
    /// </summary>
    private int updateEmailCount = 0;
    /// <summary>
    /// Lets Update reset the mail button's scale to 1 only once after the pulse stops, rather than
    /// on every frame.
    /// </summary>
    private bool mailButtonScaleEnabled = true;

    /// <summary>
    /// The last scene name seen by Update. A mismatch closes the chat and contact panels once, and
    /// then the new name is stored.
    /// </summary>
    private string loadedLevelName = string.Empty;

    /// <summary>
    /// Hidden only in LoginScene and shown in every other scene, as Update sets it each frame.
    /// </summary>
    public GameObject backgroundSprite;
    #endregion


    void Awake()
    {
        // Registered in Awake rather than Start, so mInstance exists before other components'
        // Start methods run.
        mInstance = this;
    }
    void Start()
    {
        copy_ChatPanel = chatPanel;
        // Uses += so these handlers are added to any already on the listeners. The mail click
        // handler is public and is not wired here.
        UIEventListener.Get ( this.d_BackButton ).onClick += this.BackButtonClick;
        UIEventListener.Get ( this.d_BagButton ).onClick += this.BagButtonClick;
        UIEventListener.Get ( this.d_ChatButton ).onClick += this.ChatButtonClick;
        UIEventListener.Get ( this.d_PayButton ).onClick += this.PayButtonClick;
        UIEventListener.Get ( this.d_TaskButton ).onClick += this.TaskButtonClick;
        UIEventListener.Get ( this.d_ShopButton ).onClick += this.ShopButtonClick;
        UIEventListener.Get ( this.d_SocialButton ).onClick += this.SocialButtonClick;

        // Hovering grows the button to 1.1 over 0.2 seconds, and leaving shrinks it back to 1.
        UIEventListener.Get(d_MailButton).onHover += delegate(GameObject go, bool b)
        {
            if ( b )
            {
                iTween.ScaleTo(d_MailButton, iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));
            }
            else
            {
                iTween.ScaleTo(d_MailButton, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.2f, "eastype", iTween.EaseType.linear, "islocal", true));
            }
        };
        UIEventListener.Get(d_TaskButton).onHover += delegate(GameObject go, bool b)
        {
            if (b)
            {
                iTween.ScaleTo(d_TaskButton, iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));
            }
            else
            {
                iTween.ScaleTo(d_TaskButton, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.2f, "eastype", iTween.EaseType.linear, "islocal", true));
            }
        };
        // Starts the task button pulse only when the task manager wants its tip shown. Otherwise
        // the scale is set to 1 so that a stopped pulse does not leave the button enlarged.
        if (Manager.TaskManager.IsTipsShow)
        {
            d_TaskButton.GetComponent<TweenScale>().enabled = true;
        }
        else
        {
            d_TaskButton.GetComponent<TweenScale>().enabled = false;
            d_TaskButton.transform.localScale = new Vector3(1f,1f,1f);
        }
        
        // At startup, the contact panel's UIPanel is disabled after 0.5 seconds, so the panel
        // stays hidden until it is opened.
        StartCoroutine(ContactPanelController(false, 0.5f));

    }

    void Update()
    {
        // On Android, the hardware back key (Escape) acts as the back button except in the login
        // and role creation scenes. In MainScene it opens the quit dialog, or closes the dialog if
        // it is already shown.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape) 
                && Application.loadedLevelName != "LoginScene" 
                && Application.loadedLevelName != "CreateNewRoleScene")
            { 
                if (Application.loadedLevelName != "MainScene")
                {                     
                    BackButtonClick(d_BackButton);
                }
                else if (!UCQuitPanelController.mInstance.IsShow)
                {
                    MainSceneController.mInstance.QuitClick(MainSceneController.mInstance.button_Quit);
                }
                else
                { 
                    UCQuitPanelController.mInstance.Hide();
                }
            }
        }
        if (Application.loadedLevelName == "MainScene")
        {
            // Disabling the collider blocks back-button clicks in MainScene; the Android key path
            // above does not depend on this collider.
            d_BackButton.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            d_BackButton.GetComponent<BoxCollider>().enabled = true;
        }
        // Scene changes are found by comparing against the stored name, so the panels are closed
        // once per change rather than every frame.
        if (loadedLevelName != Application.loadedLevelName)
        {
            ShowChatPanel(false);
            isChatPanel = false;
            ShowContactPanel(false);
            isContactPanel = false;
            Manager.MassageBox.HideModel();
            loadedLevelName = Application.loadedLevelName;
        }

        if (Application.loadedLevelName != "EmailScene")
        {
            updateEmailCount = 0;
        }
        if (Application.loadedLevelName == "LoginScene")
        {
            backgroundSprite.SetActive(false);
        }
        else
        {
            backgroundSprite.SetActive(true); 
        }
        // Update only switches the task pulse on here and never switches it off.
        if (Manager.TaskManager.IsTipsShow == true && d_TaskButton.GetComponent<TweenScale>().enabled == false)
        {
            d_TaskButton.GetComponent<TweenScale>().enabled = true;
        }
        // The mail pulse is driven only while a main scene controller exists. While hasNewEmail is
        // true the pulse ping-pongs; on the first frame after it turns false, the scale is set
        // back to 1.
        if ( MainSceneController.mInstance != null )
        {
            if ( hasNewEmail )
            {
                TweenScale ts = MainSceneController.mInstance.buttonMail.GetComponent<TweenScale>();
                ts.enabled = true;
                ts.style = UITweener.Style.PingPong;
                mailButtonScaleEnabled = true;
            }
            else
            {
                MainSceneController.mInstance.buttonMail.GetComponent<TweenScale>().enabled = false;
                if ( mailButtonScaleEnabled )
                {
                    MainSceneController.mInstance.buttonMail.transform.localScale = new Vector3(1f, 1f, 1f);
                    mailButtonScaleEnabled = false;
                }
            }
        }
    }

    #region EventFuc

    /// <summary>
    /// 返回键的触发事件
    /// </summary>
    /// <param name="go"></param>
    private void BackButtonClick(GameObject go)
    {
        // What Back does depends on the scene. In LobbyScene inside a room, it leaves to the lobby
        // and hides the room chat; elsewhere in LobbyScene it leaves any room and loads MainScene.
        // In SociatyScene it steps from the own-guild view back to the rank view, and loads
        // MainScene only from the rank view. Every other scene loads MainScene.
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        if ( PlayerShow.mInstance != null )
        {
            PlayerShow.mInstance.PlayerShowClick ( this.gameObject );
        }
        if (Application.loadedLevelName == "LobbyScene")
        {                                                  
            if (LobbyController.mInstance != null)
            {
                if ( LobbyController.sceneStatus == SceneStatus.room )
                {
                    if ( KickPlayerController.mInstance != null )
                    {
                        KickPlayerController.mInstance.Hide();
                    }
                    if ( LittleRoomController.mInstance != null )
                    {
                        LittleRoomController.mInstance.LeaveRoomToLobby();
                        if ( PhotonNetwork.room != null && ChatRoomController.my != null )
                        {
                            ChatRoomController.my.MyShowChatPanel(false);
                            isChatPanel = false;
                        }
                    }
                }
                else
                {
                    // Any open Photon room is left before the scene load, so room state is reset
                    // first.
                    if (PhotonNetwork.room != null )
                    {
                        LittleRoomController.LeaveRoomReset();
                    }
                    Application.LoadLevel ( "MainScene" );
                }
            }
        }
        else if (Application.loadedLevelName == "FBScene")
        { 
            if (PhotonNetwork.room != null )
            {
                LittleRoomController.LeaveRoomReset();
            }
            Application.LoadLevel("MainScene");
        }
        else if (Application.loadedLevelName == "SociatyScene")
        {
            // If neither guild panel is showing, the click does nothing.
            if (SociatyScene.mIns.mySociaty.IsShow)
            {
                SociatyScene.mIns.mySociaty.Hide(Vector3.zero);
                SociatyScene.mIns.sociatyRank.Show(new Vector3(0,0,0));
            }
            else if(SociatyScene.mIns.sociatyRank.IsShow)
            {
                Application.LoadLevel("MainScene");
            }
            
        }
        else
        {
            Application.LoadLevel("MainScene");
        }
    }

    private void BagButtonClick(GameObject go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        // Clicking while already in BackPack does nothing; otherwise any room is left before the
        // scene loads. The mail and shop buttons follow the same pattern.
        if (Application.loadedLevelName != "BackPack")
        {
            if (PhotonNetwork.room != null )
            {
                LittleRoomController.LeaveRoomReset();
            }
            Application.LoadLevel("BackPack");
        }
    }

    private void ChatButtonClick(GameObject go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        if (isChatPanel)
        {
            isChatPanel = false;
        }
        else
        {
            isChatPanel = true;
        }
        ShowChatPanel(isChatPanel);
    }

    public static void ShowChatPanel ( bool isShow )
    {
        // This static entry forwards to the instance registered in Awake, so it works only after
        // Awake has run.
        mInstance.MyShowChatPanel(isShow);
    }
    public void MyShowChatPanel(bool isShow)
    {
        
        if (isShow)
        {
            // Inside a Photon room that has a room chat controller, the room's own chat panel is
            // toggled instead of the shared one.
            if ( PhotonNetwork.room != null && ChatRoomController.my != null )
            {
                ChatRoomController.my.MyShowChatPanel(true);
            }
            else
            {
                ShowContactPanel(false);
                isContactPanel = false;
                // Opening enables the UIPanel immediately (a 0 s delay) and then slides it to y 0.
                // Closing slides it to y 800 first and disables the panel 0.5 s later, matching
                // the tween time, so the slide stays visible.
                StartCoroutine(ChatPanelController(true, 0f));
                iTween.MoveTo(copy_ChatPanel, iTween.Hash("y", 0f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutBack, "islocal", true));
            }
            
        }
        else
        {
            if (PhotonNetwork.room != null && ChatRoomController.my != null)
            {
                ChatRoomController.my.MyShowChatPanel(false);
            }
            else
            {
                StartCoroutine(ChatPanelController(false, 0.5f));
                iTween.MoveTo(copy_ChatPanel, iTween.Hash("y", 800f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutBack, "islocal", true));
                // Closing the shared chat also resets the chat controller's data.
                ChatController.my.ResetData(); 
            }  
        }

    }
    IEnumerator ChatPanelController(bool flag, float time)
    {
        yield return new WaitForSeconds(time);
        copy_ChatPanel.GetComponent<UIPanel>().enabled = flag;
    }
    public void ShowContactPanel(bool isShow)
    {
        // Opening contacts closes chat, enables the message box model overlay and slides the panel
        // to x 0 in 0.2 s. Closing slides it back to x 800 and disables the panel after the slide.
        // The overlay is not removed here; Update hides it on a scene change.
        if (isShow)
        {
            ContactController.My.Show();
            ShowChatPanel(false);
            isChatPanel = false;
            StartCoroutine(ContactPanelController(true, 0f));
            Manager.MassageBox.Model();
            iTween.MoveTo(contactPanel, iTween.Hash("x", 0f, "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));
        }
        else
        {
            StartCoroutine(ContactPanelController(false, 0.2f));
            iTween.MoveTo(contactPanel, iTween.Hash("x", 800f, "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));
        }
    }
    IEnumerator ContactPanelController(bool flag, float time)
    {
        yield return new WaitForSeconds(time);
        contactPanel.GetComponent<UIPanel>().enabled = flag;
    }
    public void MailButtonClick(GameObject go)
    {
        // Uses EmailScene as the target, in the same pattern as the bag and shop buttons.
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        if (Application.loadedLevelName != "EmailScene")
        {
            if (PhotonNetwork.room != null )
            {
                LittleRoomController.LeaveRoomReset();
            }
            Application.LoadLevel("EmailScene");
        }
    }

    private void PayButtonClick(GameObject go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        // Opens the pay panel in place, without leaving a room or the scene.
        PayPanelController.mInstance.Show();
    }

    private void TaskButtonClick(GameObject go)
    {
        //显示任务详情面板
        if (isTask)
        {
            // Unlike the other buttons, the task toggle plays no click sound.
            isTask = false;
        }
        else
        {
            isTask = true;
        }
        ShowTaskPanel(isTask);
    }

    public void  ShowTaskPanel(bool isShow)
    {
        if (isShow)
        {
            // Before the panel slides in from x 800, its z is set by scene: -200 in LobbyScene and
            // FBScene, and -100 elsewhere.
            if (Application.loadedLevelName == "LobbyScene")
            {
                taskPanel.transform.localPosition = new Vector3(800f, 30f, -200f);
            }
            else if (Application.loadedLevelName == "FBScene")
            {
                taskPanel.transform.localPosition = new Vector3(800f, 30f, -200f);
            }
            else
            {
                taskPanel.transform.localPosition = new Vector3(800f, 30f, -100f);
            }
            
            if (contactPanel.GetComponent<UIPanel>().enabled)
            {
                ShowContactPanel(false);
            }
            // Chat and contacts are closed and their flags cleared, so only the task panel is left
            // open.
            ShowChatPanel(false);
            isChatPanel = false;
            ShowContactPanel(false);
            isContactPanel = false;
            iTween.MoveTo(taskPanel, iTween.Hash("x", 0f, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
        }
        else
        {
            iTween.MoveTo(taskPanel, iTween.Hash("x", 800f, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
        }
    }

    IEnumerator TaskPanelController(bool flag, float time)
    {
        yield return new WaitForSeconds(time);
        taskPanel.GetComponent<UIPanel>().enabled = flag;
    }

    public GameObject taskPanel;
    private void ShopButtonClick(GameObject go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        if (Application.loadedLevelName != "StoreScene")
        {
            if (PhotonNetwork.room != null )
            {
                LittleRoomController.LeaveRoomReset();
            }
            Application.LoadLevel("StoreScene");
        }
    }

    private void SocialButtonClick(GameObject go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        bool flag = false;
        // The contact panel counts as closed whenever its local x is not exactly 0, including
        // mid-slide, so a click during a slide opens it.
        if(contactPanel.transform.localPosition.x != 0)
        {
            flag = true;
        }
        else
        {
            flag = false;
        }
        ShowContactPanel(flag);
    }

    #endregion

    public void Show()
    {
        // Show and Hide move the bar between local y 25 and y -60 at a fixed x and z; nothing is
        // tweened or disabled.
        this.transform.localPosition = new Vector3(120f,25f,-30f);
    }

    public void Hide()
    {
        this.transform.localPosition = new Vector3(120f, -60f, -30f);
    }
}
