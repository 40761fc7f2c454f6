/*
 * Runs the contact panel. Start looks up the grids and the friend dialog, wires the header, tab
 * and close buttons, and calls LoadDB when Manager.Player.ID is non-zero. LoadDB asks the web
 * server for the player's friend records once. It fills the static Friends list and the FriendList
 * map, builds a row per record in the friends or blacklist grid, and clones rows into the
 * recent-contacts grid for IDs saved in PlayerPrefs. Show, OnLine and OnPlayersStatus later
 * recolour mapped rows by whether the friend ID is a key in PhotonNetwork.PlayerList. A null
 * FriendList is the signal that a load is still needed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DB.Model;
using System;


public class ContactController : Photon.MonoBehaviour
{
	#region 聊天框
	public GameObject ChatGO;
	private ChatController chat;
	#endregion

	#region 好友
	public GameObject FriendsGO;	//好友按钮
	public GameObject FriendsICOGO;	//好友按钮IOC
	public GameObject FriendsBGGO;	//好友按钮BG
	public GameObject FriendsGridGO;//好友目录

	public GameObject NowFriendsGO;	//好友按钮
	public GameObject NowFriendsICOGO;	//好友按钮IOC
	public GameObject NowFriendsGridGO;//好友目录

	public GameObject MyFriendsGO;	//我的好友按钮
	public GameObject MyBacksGO;	//我的黑名单按钮
	public GameObject MySociatyGO;	//我的家族按钮
	public GameObject MyCloseGO;		//关闭按钮

	public GameObject MyFriendsMainGO; 	//我的好友按钮
	public GameObject MyBacksMainGO;  	//我的黑名单按钮
	public GameObject MySociatyMainGO;	//我的家族按钮

	public GameObject MyBacksMainGridGO;  		//我的黑名单按钮
	public GameObject MySociatyMainGridGO;		//我的家族按钮

	public GameObject MyBacksMainDragGO;  		//我的黑名单按钮
	public GameObject MySociatyMainDragGO;		//我的家族按钮

	/// <summary>
	/// Tab button whose Background sprite is lit. Each tab click turns this one's sprite off before
	/// lighting its own, so it must always hold a real tab; Start sets it to MyFriendsGO.
	/// </summary>
	GameObject MySelectGO = null; 	//被选中的

	public GameObject CopyGO;		//复制体
	public GameObject FriendDialogGO;		//好友对话框
	FriendDialogController FriendDialog; 	//好友对话框脚本

	/// <summary>
	/// Defaults to false, so the first header click takes the else branch, sets the zero rotation
	/// and flips the flag to true.
	/// </summary>
	bool FriendsISClose;		//好友是否关闭
	UIGrid UIFriendsGrid;

	UIGrid UIBacksGrid;

	UIGrid UISociatyGrid;

	UIGrid UINowFriendsGrid;


    /// <summary>
    /// Set in Start; being static, it points at the most recently started panel.
    /// </summary>
    public static ContactController My;
    public TweenScale tweenscale;

	#endregion

	#region 存储所有好友数据
	/// <summary>
	/// Raw records from the last load. Start replaces it with an empty list, and
	/// DialogFriendsPanel.Bind reads it as well.
	/// </summary>
	public static List<Dictionary<string, object>> Friends = null;  //服务器返回数据
	static UIEventListener.VoidDelegate tl;
	#endregion


	#region 存储所有好友数据
	/// <summary>
	/// Starts true, unlike FriendsISClose, so the first click on the recent header takes the 180
	/// branch.
	/// </summary>
	bool NowFriendsISClose = true;
	#endregion

	/// <summary>
	/// Maps a friend record ID (also the row's name) to its row, level and friend user ID, for
	/// friend and blacklist rows alike. Null means not loaded, which LoadDB checks.
	/// </summary>
	public static Dictionary<int,FriendItem> FriendList = null;  //服务器返回数据

	void Start()
	{
		My = this;
        MySelectGO = MyFriendsGO;
		chat = ChatGO.GetComponent<ChatController>();
		FriendDialog = FriendDialogGO.GetComponent<FriendDialogController>();
		UIFriendsGrid  = FriendsGridGO.GetComponent<UIGrid>();
		UIBacksGrid = MyBacksMainGridGO.GetComponent<UIGrid>();
		UISociatyGrid = MySociatyMainGridGO.GetComponent<UIGrid>();
		UINowFriendsGrid = NowFriendsGridGO.GetComponent<UIGrid>();

		Friends = new List<Dictionary<string, object>>();
		// Header toggle: hides the friend dialog, then flips the flag and swaps the icon between
		// the two rotation values.
		UIEventListener.Get(FriendsGO).onClick = delegate(GameObject go)
		{
			FriendDialogGO.SetActiveRecursively(false);
			if(FriendsISClose == true){
				FriendsICOGO.transform.localRotation = new Quaternion(0, 0, 180, 0);
				FriendsISClose = false;
			}else{
				FriendsICOGO.transform.localRotation = new Quaternion(0, 0, 0, 0);
				FriendsISClose = true;
			}
			Debug.Log("FriendsISClose"+FriendsISClose);
		};

		UIEventListener.Get(NowFriendsGO).onClick = delegate(GameObject go)
		{
			FriendDialogGO.SetActiveRecursively(false);
			if(NowFriendsISClose == true){
				NowFriendsICOGO.transform.localRotation = new Quaternion(0, 0, 180, 0);
				NowFriendsISClose = false;
			}else{
				NowFriendsICOGO.transform.localRotation = new Quaternion(0, 0, 0, 0);
				NowFriendsISClose = true;
			}
		};

		// Tab click: unlights the previous tab, lights the clicked one, remembers it, shows only
		// its main panel and closes the dialog. The three tab handlers differ only in which panel
		// stays active.
		UIEventListener.Get(MyFriendsGO).onClick = delegate(GameObject go)
		{
			((UISlicedSprite)MySelectGO.transform.FindChild("Background").GetComponent<UISlicedSprite>()).enabled = false;
            ((UISlicedSprite)go.transform.FindChild("Background").GetComponent<UISlicedSprite>()).enabled=true;
			MySelectGO = go;
			MyFriendsMainGO.SetActive(true);
			MySociatyMainGO.SetActive(false);
			MyBacksMainGO.SetActive(false);
			FriendDialogGO.SetActiveRecursively(false);
		};

		UIEventListener.Get(MyBacksGO).onClick = delegate(GameObject go)
		{
			((UISlicedSprite)MySelectGO.transform.FindChild("Background").GetComponent<UISlicedSprite>()).enabled = false;
			((UISlicedSprite)go.transform.FindChild("Background").GetComponent<UISlicedSprite>()).enabled = true;
			MySelectGO = go;
			MyFriendsMainGO.SetActive(false);
			MySociatyMainGO.SetActive(false);
			MyBacksMainGO.SetActive(true);
			FriendDialogGO.SetActiveRecursively(false);
		};

		UIEventListener.Get(MySociatyGO).onClick = delegate(GameObject go)
		{
			((UISlicedSprite)MySelectGO.transform.FindChild("Background").GetComponent<UISlicedSprite>()).enabled = false;
			((UISlicedSprite)go.transform.FindChild("Background").GetComponent<UISlicedSprite>()).enabled = true;
			MySelectGO = go;
			MyFriendsMainGO.SetActive(false);
			MySociatyMainGO.SetActive(true);
			MyBacksMainGO.SetActive(false);
			FriendDialogGO.SetActiveRecursively(false);
		};

		UIEventListener.Get(MyCloseGO).onClick = delegate(GameObject go)
		{
			UpButtonsController.mInstance.ShowContactPanel(false);
			UpButtonsController.mInstance.isContactPanel = false;
            Manager.MassageBox.HideModel();
            
		};
		FriendDialogGO.SetActiveRecursively(false);
		MyBacksMainGO.SetActive(false);
		MySociatyMainGO.SetActive(false);
        // The rows of an earlier panel went with it; nulling the dictionary lets LoadDB request the
        // list again, now or at the next sign-in.
        FriendList = null;
        //好友加载
        if (Manager.Player.ID != 0)
        {
            LoadDB();
        }
	}

    /// <summary>
    /// Destroys every row object first (the map's, the recent contacts' and the blocked list's), then
    /// nulls the map so LoadDB runs a fresh request.
    /// </summary>
    public void Reset()
    {
        if (FriendList != null)
        {
            foreach (FriendItem item in FriendList.Values)
            {
                Destroy(item.Go);
            }
        }
        // Recent-contact clones are not in the map, so their grid is cleared directly.
        UINowFriendsGrid.DestoryAllItems();
        UIBacksGrid.DestoryAllItems();
        FriendList = null;
        LoadDB();
    }

    /// <summary>
    /// Loads at most once: while the map exists it returns at once, so Reset or a null map is
    /// needed to reload. The map is only set inside the asynchronous callback, so a second call
    /// before the reply sends another request.
    /// </summary>
    public void LoadDB()
    {
        if (FriendList != null)
        {
            print("enter return");
            return;
        }
        // Comma-separated record IDs of recent contacts. The default "0" is one character and
        // fails the length test below, so it makes no clones.
        string contactFriend = PlayerPrefs.GetString("ContactFriends", "0");
        string[] contactFriends = contactFriend.Split(',');

        Hashtable ht = new Hashtable();
        ht.Add("PI", Manager.Player.ID);
        // The progress bar is shown only on the login scene, though the callback bumps it in every
        // scene.
        if (Application.loadedLevelName == "LoginScene")
        {
            ProgressInfo.mInstance.Show("正在加载好友列表…");
        }
        Manager.WebServer.LoadDBCode("Player", "Friends", ht, delegate(string val)
        {
            string a = null;
            
            // A reply of "0" skips all parsing but still bumps progress; the catch below returns
            // before that bump.
            if (val != "0")
            {
                try
                {
                a =JSONH.unpack(val);
                
                Dictionary<string, object> diction = AnalysisJson.GetData(a);
                // Friends is refreshed only when the reply has a Friends key; otherwise the
                // previous records are built into rows again.
                if (diction.ContainsKey("Friends"))
                {
                    Friends.Clear();
                    Dictionary<string, object>[] T = diction["Friends"] as Dictionary<string, object>[];
                    for (int i = 0; i < T.Length; i++)
                    {
                        Friends.Add(T[i]);
                    }
                }
                // Created before any row, so once this line has run LoadDB's early return applies,
                // even if a later step throws.
                FriendList = new Dictionary<int,FriendItem>();
                List<Dictionary<string, object>> a1 = Friends;
                for (int i = 0; i < a1.Count; i++)
                {
                    string ID = a1[i]["ID"].ToString();
                    string FriendID = a1[i]["FUI"].ToString();
                    string FriendType = a1[i]["FT"].ToString();
                    string NickName = a1[i]["NN"].ToString();
                    string Grade = a1[i]["UG"].ToString();
                    string Level = a1[i]["UL"].ToString();
                    
                    // FT "0" marks a friend; any other value goes to the blacklist grid.
                    if (FriendType == "0") 
                    {

                        GameObject friend = Manager.CreateGameObject(CopyGO, FriendsGridGO);
                        friend.transform.localPosition = new Vector3(0, 0, -5);
                        friend.transform.localScale = new Vector3(1, 1, 1);
                        friend.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = "LV:" + Level + " " + NickName + " ";
                        // Online means the friend user ID is a PlayerList key; the colour then
                        // comes from the level, otherwise grey. A non-numeric ID makes int.Parse
                        // throw, which the catch reports.
                        if (PhotonNetwork.PlayerList.ContainsKey(int.Parse(FriendID)))
                        {
                            friend.transform.FindChild("Label").gameObject.GetComponent<UILabel>().color = GetPlayerInfos.GetLabelColor(int.Parse(Level));
                        }
                        else
                        {
                            friend.transform.FindChild("Label").gameObject.GetComponent<UILabel>().color = Color.grey;
                        }
                        // The row is named by record ID, the same key used in FriendList and in
                        // the saved recent-contact list.
                        friend.name = ID;
                        UIEventListener.Get(friend).onClick = delegate(GameObject go)
                        {
                            FriendDialog.ID = int.Parse(ID);
                            FriendDialog.ChatFriendID = int.Parse(FriendID);
                            FriendDialog.ChatFriendName = NickName;
                            FriendDialog.FriendGO = friend;
                            // Scales the -182 and 325 offsets from an 800×480 layout. At 1600×960
                            // with the mouse at y=500 the dialog lands at (-364, -150). The other
                            // grids' handlers use the fixed offsets.
                            FriendDialogGO.transform.localPosition = new Vector3(Screen.width / 800f * -182, Input.mousePosition.y - Screen.height / 480f * 325, -2);
                            FriendDialogGO.SetActiveRecursively(true);
                        };
                        chat.AddFriend(NickName, Level, Grade, FriendID);
                        // Each saved ID equal to this record's ID adds one clone, so a repeated
                        // saved ID gives repeated clones.
                        if (contactFriend.Length > 2)
                        {
                            for (int j = 0; j < contactFriends.Length; j++)
                            {
                                if (contactFriends[j] == ID)
                                {
                                    // The clone is not stored in FriendList, so Show and OnLine
                                    // never recolour it.
                                    GameObject nowfriend = Manager.CreateGameObject(friend, NowFriendsGridGO);
                                    nowfriend.transform.localPosition = new Vector3(0, 0, 0);
                                    nowfriend.transform.localScale = new Vector3(1, 1, 1);
                                    nowfriend.name = ID;
                                    UIEventListener.Get(nowfriend).onClick = delegate(GameObject go)
                                    {
                                        FriendDialog.ID = int.Parse(ID);
                                        FriendDialog.ChatFriendID = int.Parse(FriendID);
                                        FriendDialog.ChatFriendName = NickName;
                                        FriendDialog.FriendGO = nowfriend;
                                        FriendDialogGO.transform.localPosition = new Vector3(-182, Input.mousePosition.y - 305, -5);
                                        FriendDialogGO.SetActiveRecursively(true);
                                    };
                                }
                            }
                        }

						FriendItem fi = new FriendItem();
						fi.Level = int.Parse(Level);
						fi.Go = friend;
						fi.FriendID = int.Parse(FriendID);
						// For a repeated friend record ID, the row is still built but only the
						// first enters the map. The blacklist branch uses Add without this test,
						// so a repeat there throws into the catch.
						if(!FriendList.ContainsKey(int.Parse(ID)))
						{
							FriendList.Add(int.Parse(ID), fi);
						}
                    }
                    else  //黑名单
                    {
                        GameObject friend = Manager.CreateGameObject(CopyGO, MyBacksMainGridGO);
                        friend.transform.localPosition = new Vector3(0, 0, 0);
                        friend.transform.localScale = new Vector3(1, 1, 1);
                        friend.name = ID;
                        friend.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Level + " " + NickName + " " + Grade;
                        // Hooks the row to the blacklist's draggable panel so that dragging on a
                        // row scrolls that list.
                        UIDragPanelContents pc = friend.GetComponent<UIDragPanelContents>();
                        pc.draggablePanel = MyBacksMainDragGO.GetComponent<UIDraggablePanel>();

                        UIEventListener.Get(friend).onClick = delegate(GameObject go)
                        {
                            FriendDialog.ID = int.Parse(ID);
                            FriendDialog.ChatFriendID = int.Parse(FriendID);
                            FriendDialog.ChatFriendName = NickName;
                            FriendDialog.FriendGO = friend;

                            FriendDialogGO.transform.localPosition = new Vector3(-182, Input.mousePosition.y - 305, -5);
                            FriendDialogGO.SetActiveRecursively(true);
                        };
						FriendItem fi = new FriendItem();
						fi.Level = int.Parse(Level);
						fi.Go = friend;
						fi.FriendID = int.Parse(FriendID);
                        FriendList.Add(int.Parse(ID), fi);
                    }
					
                }
				
                // Rows were only parented above; each grid lays them out once it sees
                // repositionNow.
                UIFriendsGrid.repositionNow = true;
				UINowFriendsGrid.repositionNow = true;
                UISociatyGrid.repositionNow = true;
                UIBacksGrid.repositionNow = true;
                MyBacksMainGO.SetActive(false);
                MySociatyMainGO.SetActive(false);

				// Plays the parent's TweenScale forward, then starts a 0.5 s scale to (1,1,1) to
				// open the friends list.
				FriendsGridGO.transform.parent.gameObject.GetComponent<TweenScale>().Play(true);
				
				TweenScale.Begin(FriendsGridGO.transform.parent.gameObject, 0.5f, new Vector3(1,1,1));
                }
                catch (Exception)
                {
                    TextTip.mInstance.Show("数据解析出错!");
                    return;
                }
                

            }
            ProgressInfo.mInstance.AddProgressValue();
        });
    }

    /// <summary>
    /// Recolours every mapped row from the current PlayerList, skipping rows whose object is gone.
    /// Blacklist rows are mapped too, so they are recoloured as well.
    /// </summary>
    public void Show()
    {
        if (FriendList != null) 
        {
            foreach (FriendItem item in FriendList.Values)
            {
                if (PhotonNetwork.PlayerList.ContainsKey(item.FriendID))
                {
                    if (item.Go != null)
                    {
                        item.Go.transform.FindChild("Label").gameObject.GetComponent<UILabel>().color = GetPlayerInfos.GetLabelColor(item.Level);
					}				
                }
                else if (item.Go != null)//不在列表中证明是离线的
                {
                    item.Go.transform.FindChild("Label").gameObject.GetComponent<UILabel>().color = Color.grey;
                }
            }
        }
    }
    /// <summary>
    /// Coroutine: after one second, flattens the friends list by scaling its parent to zero height
    /// over 0.5 s.
    /// </summary>
    IEnumerator SetScale()
	{
        yield return new WaitForSeconds(1);
        TweenScale.Begin(FriendsGridGO.transform.parent.gameObject, 0.5f, new Vector3(1, 0, 1));
	}
	/// <summary>
	/// Recolours the first mapped row whose friend user ID matches: type 0 grey, type 1 level
	/// colour, any other type no change. It stops there, so a second record with the same friend ID
	/// keeps its colour.
	/// </summary>
	public void OnLine(int id, int type)
	{
        if (FriendList != null)
        {
            foreach (FriendItem item in FriendList.Values)
            {
                if (item.FriendID == id)
                {
                    if (type == 0)
                    {
                        item.Go.transform.FindChild("Label").gameObject.GetComponent<UILabel>().color = Color.grey;
                    }
                    else if (type == 1)
                    {
                        item.Go.transform.FindChild("Label").gameObject.GetComponent<UILabel>().color = GetPlayerInfos.GetLabelColor(item.Level);
                    }
                    return;
                }
            }
        }
	}

	/// <summary>
	/// Takes a record ID, not a friend user ID. It moves that mapped row into the blacklist grid
	/// and drops it from the map, so Show and OnLine stop recolouring it. The map must already be
	/// loaded.
	/// </summary>
	public void UpdateBack(int id)
	{
		if(FriendList.ContainsKey(id))
		{
			Debug.Log(id+"id");
			// The blacklist panel is switched on only around the move, then hidden again.
			MyBacksMainGO.SetActive(true);
			GameObject backfriend = FriendList[id].Go;
			backfriend.transform.parent = MyBacksMainGridGO.transform;
			backfriend.transform.localPosition = new Vector3(0, 0, 0);
			backfriend.transform.localScale = new Vector3(1, 1, 1);
			UIBacksGrid.repositionNow = true;
			UIFriendsGrid.repositionNow = true;
			MyBacksMainGO.SetActive(false);
			FriendList.Remove(id);
		}
	}	

	/// <summary>
	/// Clones the mapped row for this record ID into the recent-contacts grid, wired to the dialog
	/// as in LoadDB; needs a loaded map. Nothing looks for an existing clone, so each call adds one
	/// more.
	/// </summary>
	public void AddNowFriend(int ID, string FriendID, string NickName)
	{
		if (ContactController.FriendList.ContainsKey(ID))
		{
			GameObject friend = ContactController.FriendList[ ID ].Go;
			GameObject nowfriend = Manager.CreateGameObject(friend, NowFriendsGridGO);
			nowfriend.transform.localPosition = new Vector3(0, 0, 0);
			nowfriend.transform.localScale = new Vector3(1, 1, 1);
			nowfriend.name = ID.ToString();
			UIEventListener.Get(nowfriend).onClick = delegate(GameObject go)
			{
				FriendDialog.ID = ID;
				FriendDialog.ChatFriendID = int.Parse(FriendID);
				FriendDialog.ChatFriendName = NickName;
				FriendDialog.FriendGO = nowfriend;
				FriendDialogGO.transform.localPosition = new Vector3(-182, Input.mousePosition.y - 305, -5);
				FriendDialogGO.SetActiveRecursively(true);
			};
		}
	}

	/// <summary>
	/// Flags the blacklist, friends and recent grids for layout; the family grid is not flagged.
	/// </summary>
	public void RefreshGrid()
	{
		UIBacksGrid.repositionNow = true;
		UIFriendsGrid.repositionNow = true;
		UIBacksGrid.repositionNow = true;
		UINowFriendsGrid.repositionNow = true;
	}
	
	#region message发过来的消息
    /// <summary>
    /// Keeps PhotonNetwork.PlayerList in step with status messages, then recolours the matching row
    /// through OnLine. It does nothing in LobbyScene and FBScene. Type 1 adds or replaces the
    /// player, type 0 removes it, and other types change nothing, which OnLine also ignores.
    /// </summary>
    private void OnPlayersStatus(Hashtable table)
    {
        if (Application.loadedLevelName == "LobbyScene" || Application.loadedLevelName == "FBScene")
        {
            return;
        }
        int type = int.Parse(table["Type"].ToString());
        // An ID that is missing, null, empty or zero is dropped before any list change.
        if (!table.Contains("ID") || table["ID"] == null || table["ID"].ToString() == string.Empty || int.Parse(table["ID"].ToString()) == 0)
        {
            return;
        }
        int id = int.Parse(table["ID"].ToString());
        #region 类型=1:有玩家上线了
        if (type == 1)
        {
            lock (PhotonNetwork.PlayerList)
            {
                Player p = new Player();
                p.ID = id;
                p.NeckName = table["Name"].ToString();
                p.Gender = table["Gander"].ToString();
                p.UserLevel = int.Parse(table["UserLevel"].ToString());
                p.Sociaty = table["Sociaty"].ToString();
                p.FightingCapacity = table["FightingCapacity"].ToString();
                // Replacing rather than adding keeps a repeated online message from throwing.
                if (!PhotonNetwork.PlayerList.ContainsKey(id))
                {
                    PhotonNetwork.PlayerList.Add(id, p);
                }
                else
                {
                    PhotonNetwork.PlayerList[id] = p;
                }
            }
        }
        #endregion
        #region 类型=0:玩家下线了
        else if (type == 0)
        {
            lock (PhotonNetwork.PlayerList)
            {
                if (PhotonNetwork.PlayerList.ContainsKey(id))
                {
                    PhotonNetwork.PlayerList.Remove(id);
                }
            }
        }
        #endregion

        OnLine(id, type);
    }
	#endregion
}
