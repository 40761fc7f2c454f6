/*
 * Drives one shared popup panel, registered as Manager.MassageBox in Start, and handles Photon
 * message callbacks for friend requests, game invites and refusals. Each Show, ShowModel, Send and
 * InteShow call enables the UIPanel, lays out labels and buttons, and stores a callback in
 * Handler, ReNewHandler or IHandler. It then tweens MessageGO, SendGO or IntenGO to local y 0. The
 * click listeners wired in Start tween the panel back to y 800, disable the UIPanel and invoke the
 * stored callback. Only one callback of each kind is held, so a later Show replaces any prompt
 * still waiting for an answer.
 */
using UnityEngine;
using System;
using System.Collections;

public class MassageController : Photon.MonoBehaviour, IMassageManager
{
    public GameObject pop_Renew;
	public GameObject IntenGO;
    public GameObject IntenLinkGO;
	public GameObject SendGO;
	public GameObject SLabelGO;
	public GameObject SChatGO;
	public GameObject SFriendGO;
	public GameObject SChallengeGO;
	public GameObject SCancelGO;
	
	public GameObject MessageGO;
	public GameObject ModelGO;
	public GameObject ModelSSGO;
	public GameObject ModelBGGO;
	public GameObject OKGO;
	public GameObject CancelGO;
	public GameObject LabelGO;
	public GameObject OKLabelGO;
	public GameObject CancelLabelGO;
	
	/// <summary>
	/// Cached in Start from LabelGO, SLabelGO, OKLabelGO and CancelLabelGO, so every Show call
	/// depends on Start having run first.
	/// </summary>
	UILabel UISLabel;
	UILabel UILabel;
	public UILabel UILabel2;
    public UILabel labelDescript2;
	UILabel UIOKLabel;
	UILabel UICancelLabel;
	
	public UIFilledSprite money;

    /// <summary>
    /// Renewal period chosen in the renewal prompt. Values 1, 3 and 7 pick the price shown, and the
    /// current value is passed to ReNewHandler on OK or Cancel.
    /// </summary>
    private int day = 3;
	
	/// <summary>
	/// Handler gets the OK/Cancel answer, ReNewHandler also gets day, and IHandler gets the code of
	/// the button pressed in the SendGO panel.
	/// </summary>
	Action<bool> Handler;
	Action<bool,int> ReNewHandler;
	Action<int>  IHandler;

    void Start()
    {
        // Registers this instance globally, so other code calls Manager.MassageBox only after this
        // Start has run.
        Manager.MassageBox = this;
        this.UILabel = this.LabelGO.GetComponent<UILabel>();
        UIOKLabel = this.OKLabelGO.GetComponent<UILabel>();
        UICancelLabel = this.CancelLabelGO.GetComponent<UILabel>();
		UISLabel = SLabelGO.GetComponent<UILabel>();
        // The panel starts disabled and stays hidden until one of the Show methods enables it.
        this.gameObject.GetComponent<UIPanel>().enabled = false;
        // OK and Cancel share one shape: hide, slide MessageGO out, then call each pending
        // callback once and null it. A second click therefore does nothing until a new Show stores
        // another callback.
        UIEventListener.Get(OKGO).onClick = (GameObject go) =>
        {
            this.gameObject.GetComponent<UIPanel>().enabled = false;
			iTween.MoveTo(MessageGO, iTween.Hash("y", 800, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
			
            if (Handler != null)
            {
                Handler(true);
                Handler = null;
            }
			
			
			if(ReNewHandler != null)
			{
				ReNewHandler(true,day);
				ReNewHandler = null;
			}
        };

        UIEventListener.Get(CancelGO).onClick = (GameObject go) =>
        {
            this.gameObject.GetComponent<UIPanel>().enabled = false;
			iTween.MoveTo(MessageGO, iTween.Hash("y", 800, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
			
            if (Handler != null)
            {
                Handler(false);
                Handler = null;
            }
			
			if(ReNewHandler != null)
			{
				ReNewHandler(false,day);
				ReNewHandler = null;
			}
        };
		
		// The SendGO buttons report SChatGO as 1, SFriendGO as 2, SChallengeGO as 3 and SCancelGO
		// as 4. IHandler is not cleared here, so it stays set until Send or InteShow replaces it.
		UIEventListener.Get(SChatGO).onClick = (GameObject go) =>
        {
            this.gameObject.GetComponent<UIPanel>().enabled = false;
			iTween.MoveTo(SendGO, iTween.Hash("y", 800, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
			
            if (IHandler != null)
            {
                IHandler(1);
            }
        };
		
        UIEventListener.Get(SFriendGO).onClick = (GameObject go) =>
        {
            this.gameObject.GetComponent<UIPanel>().enabled = false;
			iTween.MoveTo(SendGO, iTween.Hash("y", 800, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
			
            if (IHandler != null)
            {
                IHandler(2);
            }
        };
		
		UIEventListener.Get(SChallengeGO).onClick = (GameObject go) =>
        {
            this.gameObject.GetComponent<UIPanel>().enabled = false;
			iTween.MoveTo(SendGO, iTween.Hash("y", 800, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
			
            if (IHandler != null)
            {
                IHandler(3);
            }
        };
		
		UIEventListener.Get(SCancelGO).onClick = (GameObject go) =>
        {
            this.gameObject.GetComponent<UIPanel>().enabled = false;
			iTween.MoveTo(SendGO, iTween.Hash("y", 800, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
			
            if (IHandler != null)
            {
                IHandler(4);
            }
        };
		
		// Calls the stored Handler with true and leaves it set, so repeated clicks call it again.
		UIEventListener.Get(IntenLinkGO).onClick = (GameObject go) =>
        {
			Handler(true);
        };
		
        HideModel();

        this.gameObject.transform.localPosition = new Vector3(0, 0, -190);

        // Starts the RotaSelfInte element hidden. InteShow shows it and InteHide hides it again.
        RotaSelfInte.mInstance.Hide();

        // Runs only when UpButtonsController exists and its isContactPanel flag is false. It then
        // closes the contact panel and any open FriendDialogController, and deactivates the
        // ModelGO overlay.
        UIEventListener.Get(this.ModelSSGO).onClick = (GameObject go) =>
        {
            if (UpButtonsController.mInstance != null
                && !UpButtonsController.mInstance.isContactPanel)
            {
                UpButtonsController.mInstance.ShowContactPanel(false);
                UpButtonsController.mInstance.isContactPanel = false;
                if (FriendDialogController.my != null)
                    FriendDialogController.my.gameObject.SetActive(false);
                Manager.MassageBox.HideModel();
            }
        };
    }
	
	/// <summary>
	/// Two-button prompt whose text goes in UILabel2. It clears the price row (UILabel,
	/// labelDescript2, money), hides the renewal picker and slides ModelGO out of view. The OK and
	/// Cancel captions are written only by ShowModel.
	/// </summary>
	public void Show(string Message, string OkLabel,string CancelLabel, Action<bool> handler)
	{
        pop_Renew.SetActive(false);
        this.gameObject.GetComponent<UIPanel>().enabled = true;
       
		
		iTween.MoveTo(this.ModelGO, iTween.Hash("y", 800, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
		
        OKGO.transform.localPosition = new Vector3(-106,-43,0);
        CancelGO.transform.localPosition = new Vector3(104,-43,0);
		
		Handler = null;
        this.UILabel.text = string.Empty;
        UILabel2.text = Message;
        UILabel2.transform.localPosition = new Vector3(80, 11,-5);
        labelDescript2.text = string.Empty;
        money.enabled = false;
		
		Handler = handler;
		
        iTween.MoveTo(MessageGO, iTween.Hash("y", 0, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
	}

    /// <summary>
    /// Same layout as the four-argument Show, except UILabel2 is placed at the caller's v3 and
    /// pop_Renew is left in whatever state it had.
    /// </summary>
    public void Show(string Message, string OkLabel, string CancelLabel, Vector3 v3, Action<bool> handler)
    {
        this.gameObject.GetComponent<UIPanel>().enabled = true;


        iTween.MoveTo(this.ModelGO, iTween.Hash("y", 800, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));

        OKGO.transform.localPosition = new Vector3(-106, -43, 0);
        CancelGO.transform.localPosition = new Vector3(104, -43, 0);

        Handler = null;
        this.UILabel.text = string.Empty;
        UILabel2.text = Message;
        UILabel2.gameObject.transform.localPosition = v3;
        labelDescript2.text = string.Empty;
        money.enabled = false;
        Handler = handler;
        iTween.MoveTo(MessageGO, iTween.Hash("y", 0, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
    }

    /// <summary>
    /// Renewal prompt. Message must be a whole number string, or int.Parse throws. For Message
    /// "100", day 1 shows 20, day 3 shows 50 and day 7 shows 100. Division truncates, so "99" with
    /// day 3 shows 49. Any other day value leaves UILabel unchanged.
    /// </summary>
    public void Show(string Message, string Message2, string Message3, string OkLabel, string CancelLabel,bool isPopShow, Action<bool,int> handler)
    {
        // When isPopShow is false, pop_Renew is not deactivated, so it keeps the state a previous
        // call left.
        if (isPopShow)
        {
            pop_Renew.SetActive(true);
        }
        
        switch (day)
        { 
            case 1:
                UILabel.text = (int.Parse(Message)/5).ToString();
                break;
            case 3:
                UILabel.text = (int.Parse(Message) / 2).ToString();
                break;
            case 7:
                UILabel.text = Message;
                break;
        }
        // The listener is replaced on every call and captures this call's Message. When pop_Renew
        // loses selection, it reads the day count from its first child UILabel and updates both
        // the price and day. The next OK or Cancel then passes that day to ReNewHandler.
        UIEventListener.Get(pop_Renew).onSelect = delegate(GameObject obj, bool selected)
        {
            if (!selected)
            {
                int d = int.Parse(obj.GetComponentInChildren<UILabel>().text);
                switch (d)   
                { 
                    case 1:
                        UILabel.text = (int.Parse(Message) / 5).ToString();
                        break;
                    case 3:
                        UILabel.text = (int.Parse(Message) / 2).ToString();
                        break;
                    case 7:
                        UILabel.text = Message;
                        break;
                }
                day = d;
            }
        };

        this.gameObject.GetComponent<UIPanel>().enabled = true;


        iTween.MoveTo(this.ModelGO, iTween.Hash("y", 800, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));

        // Buttons sit lower here (y -90 instead of -43) to leave room for the price row with the
        // money icon.
        OKGO.transform.localPosition = new Vector3(-106, -90, 0);
        CancelGO.transform.localPosition = new Vector3(104, -90, 0);

        Handler = null;
        // Both callbacks are cleared so that only ReNewHandler answers this prompt.
        ReNewHandler = null;

        UILabel2.text = Message2;
        labelDescript2.text = Message3;
       UILabel2.gameObject.transform.localPosition = new Vector3(-74, 12, -5);

        labelDescript2.gameObject.transform.localPosition = new Vector3(-38, 12, -5);

        money.enabled = true;
        money.gameObject.transform.localPosition = new Vector3(22, -32, 0);
        this.LabelGO.gameObject.transform.localPosition = new Vector3(41, -35, 0);

        ReNewHandler = handler;

        iTween.MoveTo(MessageGO, iTween.Hash("y", 0, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
    }

	/// <summary>
	/// Price variant: Message goes into UILabel beside the money icon at y 13, and Message2 into
	/// UILabel2.
	/// </summary>
	public void Show(string Message, string Message2, string OkLabel, string CancelLabel, Action<bool> handler)
	{
        this.pop_Renew.SetActive(false);
        this.gameObject.GetComponent<UIPanel>().enabled = true;
       
		
		iTween.MoveTo(this.ModelGO, iTween.Hash("y", 800, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
		
        OKGO.transform.localPosition = new Vector3(-106, -43,0);
        CancelGO.transform.localPosition = new Vector3(104,-43, 0);
		
		Handler = null;
        this.UILabel.text = Message;
        UILabel2.text = Message2;
        labelDescript2.text = string.Empty;

        UILabel2.gameObject.transform.localPosition = new Vector3(5, 12,-5);
        money.enabled = true;
        money.gameObject.transform.localPosition = new Vector3(22, 13, 0);
        this.LabelGO.gameObject.transform.localPosition = new Vector3(41, 13.5f, 0);
		
		Handler = handler;
		
        iTween.MoveTo(MessageGO, iTween.Hash("y", 0, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
	}

    /// <summary>
    /// Unlike the Show overloads, this activates the ModelGO overlay instead of sliding it away. It
    /// is the only prompt that writes the button captions, and it slides in more slowly (0.8 s).
    /// </summary>
    public void ShowModel(string Message, string OkLabel, string CancelLabel, Action<bool> handler)
    {
        this.gameObject.GetComponent<UIPanel>().enabled = true;

        Model();

        OKGO.transform.localPosition = new Vector3(-106, -43, 0);
        CancelGO.transform.localPosition = new Vector3(104, -43, 0);

        Handler = null;
        UILabel2.text = Message;
        labelDescript2.text = string.Empty;
        this.UILabel.text = string.Empty;

        UIOKLabel.text = OkLabel;
        UICancelLabel.text = CancelLabel;

        Handler = handler;

        iTween.MoveTo(MessageGO, iTween.Hash("y", 0, "time", 0.8f, "easetype", "easeInOutBack", "islocal", true));
    }

    public void HideModel()
    {
        if (this.ModelGO != null)
        {
            ModelGO.SetActive(false);
        }
    }

    public void Model()
    { 
        if(this.ModelGO!=null)
        {
            ModelGO.SetActive(true);
        }
    }
	
	/// <summary>
	/// Single-button notice: OK is centred at x 0 and Cancel is parked at x -500. Text goes into
	/// UILabel rather than UILabel2.
	/// </summary>
	public void Show(string Message, string OkLabel, Action<bool> handler)
	{
        this.gameObject.GetComponent<UIPanel>().enabled = true;
		   
		iTween.MoveTo(this.ModelGO, iTween.Hash("y", 800, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
		
        OKGO.transform.localPosition = new Vector3(0,-43, 0);
        CancelGO.transform.localPosition = new Vector3(-500,-43, 0);
		
		Handler = null;
        this.UILabel.text = Message;
        labelDescript2.text = string.Empty;
		
		Handler = handler;
		
        iTween.MoveTo(MessageGO, iTween.Hash("y", 0, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
	}

    /// <summary>
    /// Shows the SendGO chooser. Its buttons call handler with 1 to 4 and then slide SendGO back
    /// out.
    /// </summary>
    public void Send(string Message, Action<int> handler)
    {
        this.gameObject.GetComponent<UIPanel>().enabled = true;
		UISLabel.text = Message;
		IHandler = null;
		IHandler = handler;
        iTween.MoveTo(SendGO, iTween.Hash("y", 0, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
	}
	
	/// <summary>
	/// true puts IntenLinkGO at a fixed spot. false adds 800 to x on every call, so two false calls
	/// in a row move it 1600 from where it was.
	/// </summary>
	public void TryOn(bool flag)
	{
        if (IntenLinkGO != null)
        {
            if (flag)
            {
                IntenLinkGO.transform.localPosition = new Vector3(0, -84, 0);
            }
            else
            {
                IntenLinkGO.transform.localPosition += new Vector3(800f, 0, 0);
            }
        }
	}

    /// <summary>
    /// Shows the IntenGO popup over the overlay with RotaSelfInte visible and IntenLinkGO moved
    /// aside. The stored Handler is called only through IntenLinkGO's click.
    /// </summary>
    public void InteShow(string Message, Action<bool> handler)
    {
        this.gameObject.GetComponent<UIPanel>().enabled = true;
        Model();
        if (RotaSelfInte.mInstance != null)
        {
            RotaSelfInte.mInstance.Show();
        }
        TryOn(false);
        IHandler = null;
        Handler = handler;
        if (IntenGO != null)
        {
            // iTween calls InteHideYield by name on this GameObject when the slide ends, so
            // renaming that method breaks the auto-hide.
            iTween.MoveTo(IntenGO, iTween.Hash("y", 0, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "islocal", true, "oncomplete", "InteHideYield", "oncompletetarget", this.gameObject));
        }
    }

    public void InteHideYield()
    {
        // Starts the countdown so the popup closes itself 5 seconds after it has finished sliding
        // in.
        StartCoroutine(InteYield(5));    
    }

    IEnumerator InteYield(float second)
    {
        yield return new WaitForSeconds(second);
        InteHide();
    }
	
	/// <summary>
	/// Closes the IntenGO popup without calling Handler. RotaSelfInte.mInstance must exist at this
	/// point.
	/// </summary>
	public void InteHide()
	{
        this.gameObject.GetComponent<UIPanel>().enabled = false;
        RotaSelfInte.mInstance.Hide();
        HideModel();
        iTween.MoveTo(IntenGO, iTween.Hash("y", 800, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
	}

    #region Photon消息系统回调

    /// <summary>
    /// table["ID"] is a comma-separated list of sender id, room name, dtype and difficulty. For
    /// example "42,R7,pve,2" gives id "42", mesage "R7", dtype "pve" and difficulty 2. Missing
    /// trailing fields stay empty or 0. A non-numeric difficulty or Type throws.
    /// </summary>
    void OnMessagesReceive(Hashtable table)
    {
        print(table["ID"].ToString()+"*******************************");
        string id = table["ID"].ToString().Split(',')[0];
        string mesage = string.Empty;
        string dtype = string.Empty;
        int difficulty = 0;
        if (table["ID"].ToString().Split(',').Length > 1)
        {
            mesage = table["ID"].ToString().Split(',')[1];
        }
        if (table["ID"].ToString().Split(',').Length > 2)
        {
            dtype = table["ID"].ToString().Split(',')[2];
        }
        if (table["ID"].ToString().Split(',').Length > 3)
        {
            difficulty = int.Parse(table["ID"].ToString().Split(',')[3]);
        }
        string name = table["Name"].ToString();
        int type = int.Parse(table["Type"].ToString());
        // Type 2: on accept it calls the web AddFriend with PI and FPI, and in its reply callback
        // also adds the friend over PhotonChatNetwork and resets the contact list. On refuse it
        // sends type 21 back to the sender id.
        if (type == 2)
        {
            string strMessage = "加你为好友";

            Manager.MassageBox.Show(name + " " + MLocalization.instance.LocalizeByValue(strMessage), "接受", "拒绝", (bool val) =>
            {
                if (val)
                {
                    Hashtable table1 = new Hashtable();
                    table1.Add("PI", Manager.Player.ID);
                    table1.Add("FPI", id);
                    Manager.WebServer.LoadDBCode("Player", "AddFriend", table1, (string ret) =>
                        {
							Debug.Log(ret);
                            PhotonChatNetwork.AddFriend(int.Parse(id), Manager.Player.ID);
                            ContactController.My.Reset();
                        });
                }
                else
                {
                    PhotonNetwork.MessageSend(21, Manager.Player.ID.ToString(), Manager.Player.NeckName, id);

                }
            });
        }
        else if (type == 21)
        {

        }
        else if (type == 22)
        {
            // Type 22 only refreshes the contact list.
            ContactController.My.Reset();
        }
        else if (type == 3)
        {
            // Invites (type 3) are shown only while not in a room; otherwise they are dropped
            // without reply.
            if (PhotonNetwork.room == null)
            {
                string strMessage = "邀请你参加游戏！";
                Manager.MassageBox.Show(name + MLocalization.instance.LocalizeByValue(strMessage), "接受", "拒绝", (bool val) =>
                {
                    if (val)
                    {
                        bool isEnough = false;
                        // Thresholds are strict: difficulty 1 needs more than 10 energy, 2 more
                        // than 15 and 3 more than 20. Exactly 10 at difficulty 1 is not enough,
                        // and difficulty 0 or any unlisted value is never enough.
                        if ((difficulty == 1 && GameTimer.mInstance.currentEnergy > 10)
                            || (difficulty == 2 && GameTimer.mInstance.currentEnergy > 15)
                            || (difficulty == 3 && GameTimer.mInstance.currentEnergy > 20))
                            isEnough = true;

                        if (dtype == "pvp")
                        {
                            // The scene load is asynchronous, and JoinRoom below runs in the same
                            // call without waiting for it.
                            Application.LoadLevelAsync("LobbyScene");//邀请进入
                        }
                        else if (dtype == "pve")
                        {
                            if (isEnough)
                            {
                                Application.LoadLevelAsync("FBScene");
                            }
                            else
                            {
                                TextTip.mInstance.Show("活力不够开启副本!");
                            }
                        }

                        // Net effect: any dtype other than "pve" always joins mesage, whichever
                        // scene is loaded, while "pve" joins only when isEnough.
                        if (Application.loadedLevelName == "LobbyScene" && dtype != "pve")
                        {
                            PhotonNetwork.JoinRoom(mesage);
                        }
                        else if (dtype == "pve")
                        {
                            if (isEnough)
                            {
                                PhotonNetwork.JoinRoom(mesage);
                            }
                        }
                        else
                        {
                            PhotonNetwork.JoinRoom(mesage);
                        }
                    }
                    else
                    {
                        // Declining a game invite answers the sender with type 31, which the
                        // sender handles below.
                        PhotonNetwork.MessageSend(31, Manager.Player.ID.ToString(), Manager.Player.NeckName, id);
                    }
                });
            }
        }
        else if (type == 31)
        {
            string strMessage = "拒绝了你的挑战！";
            // The handler is null, so OK just closes the notice; the OK listener checks for null
            // before calling it.
            Manager.MassageBox.Show(name + MLocalization.instance.LocalizeByValue(strMessage), "确定", null);
        }
        else if (type == 32)
        {
            // Type 32 uses the Name field as the room name and sets SourceRoom before joining.
            PhotonNetwork.SourceRoom = SourceRoom.InviteJoint;
            PhotonNetwork.JoinRoom(name);
        }
    }

    /// <summary>
    /// Photon callback after any room join. Outside the listed scenes, and only once the tutorial
    /// is done (isTutorials false and TutorialsIndex at least 28, default 1 when unset), it sends
    /// the player to LobbyScene.
    /// </summary>
    void OnJoinedRoom()
    {
        if (Application.loadedLevelName != "LobbyScene"
            && Application.loadedLevelName != "GameLoading"
            && Application.loadedLevelName != "TestPixel"
            && Application.loadedLevelName != "FBScene"//过虑
            && !PlayerInfo.isTutorials
            && PlayerPrefs.GetInt("TutorialsIndex", 1) >= 28)
        {
            //离开铁匠铺
            if (SmithyController.mInstance != null)
            {
                SmithyController.mInstance.Clear();
            }

            // Pauses dispatch of incoming Photon messages so none are handled while the lobby
            // scene is still loading.
            PhotonNetwork.isMessageQueueRunning = false;

            // Flag set just before the asynchronous load of LobbyScene.
            PlayerInfo.isBackLittleRoom = true;

            Application.LoadLevelAsync("LobbyScene");
        }
    }

    #endregion
}
