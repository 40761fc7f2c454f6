/*
 * Runs the lobby screen. Awake calls MainSceneController.ConnectPhoton, fills the buff icons,
 * stores itself in mInstance and attaches NGUI click and select handlers to the lobby buttons and
 * checkboxes. One pool of row objects, roomList, serves two views, rooms or online players, and
 * the static isRoomList flag picks between them. Each refresh first grows or shrinks the pool to
 * match the item count, then writes each row's labels in the order set by listNumber. Photon
 * callbacks for room lists, joins, failures and player status rebuild the rows or open the little
 * room. The static helpers destroy the persistent objects and return to the login scene.
 */
using Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Scene singleton: Awake overwrites mInstance, so the static reference always points at the most
/// recently awakened instance.
/// </summary>
public class LobbyController : Photon.MonoBehaviour
{
    /// <summary>
    /// Backs the static sceneStatus property. OnPlayersStatus ignores broadcasts unless this equals
    /// lobby.
    /// </summary>
    private static SceneStatus _sceneStatus;
    public GameObject roomPrefeb;
    public Transform uiGridTransform;
    private UIGrid uiGrid;
    private int currentCount;
    private GameObject creatRoomButton;
    private GameObject findRoomButton;
    public GameObject randomRoomButton;
    public GameObject findRoomObj;

    public static GameObject checkboxOnlinePlayer;
    public static GameObject checkboxRoom;
    public GameObject roomState;
    public GameObject randomBattle;
    public GameObject propertyBattle;

    public UILabel findRoomIDLabel;
    public UISprite cantFindRoomSprit;

    /// <summary>
    /// Pool of row GameObjects made from roomPrefeb under uiGridTransform, stored as object and
    /// cast back on use. The room view and the player view share it, so its size is whatever the
    /// last refresh of either view set.
    /// </summary>
    private List<object> roomList = new List<object>();
    public List<PhotonPlayer> playerList = new List<PhotonPlayer>();
    public Hashtable properties = new Hashtable();
    public Hashtable roomProperties = new Hashtable();
    public string playerPrefabName = "RoomShow";
    /// <summary>
    /// Static view selector: true shows room rows, false shows player rows. The Photon room-list
    /// callbacks rebuild rows only while it is true.
    /// </summary>
    public static bool isRoomList = true;

    public GameObject playerShowParent;
    public UILabel label_Name;
    public UILabel label_Level;
    public UILabel label_Sociaty;
    public UISprite sprite_VIP;
    public UISprite sprite_EXP;
    public UISprite sprite_Food;

    //manager
    public static LobbyController mInstance;

    bool roomListUp = true;
    /// <summary>
    /// Sort mode. RoomStateSelect sets 0, RandomBattleSelect sets 1, and PropertyBattleSelect sets
    /// 2 (player view only). For rooms, 0 applies RoomListUp ordering and any other value keeps
    /// Photon's order. For players, 0 puts Gender "0" first, 1 sorts by level and 2 sorts by
    /// fighting capacity.
    /// </summary>
    byte listNumber = 0;
    //model
    private GameObject lobbyShowAvartar;
    
    public UIScrollBar uIScrollBar;
    public UIDraggablePanel uIDraggablePanel;
    public UIPanel uIPanel;
    /// <summary>
    /// SettleDisconnect sets this to Kicked and Restart sets it to SwitchAccount, just before
    /// returning to the login scene. Being static, the value outlives that scene load.
    /// </summary>
    public static DisconnectStatus disconnectCode = DisconnectStatus.None;

    /// <summary>
    /// The setter's switch changes nothing for the five listed states and prints any other value.
    /// Every value is stored.
    /// </summary>
    public static SceneStatus sceneStatus
    {
        get
        {
            return _sceneStatus;
        }
        set
        {
            switch (value)
            {
                case SceneStatus.main:
                    
                    break;
                case SceneStatus.lobby:

                    break;
                case SceneStatus.room:
                    

                    break;
                case SceneStatus.shop:

                    break;
                case SceneStatus.smithy:
                    
                    break;
                default:
                    print(value);
                    break;
            }
            _sceneStatus = value;
        }
    }
    /// <summary>
    /// Most controls are found by scene object name or come from inspector fields. Each lookup is
    /// null-checked, so a missing object just leaves its handler unregistered instead of throwing.
    /// </summary>
    private void Awake()
    {
        MainSceneController.ConnectPhoton();
        SetIcon();
        mInstance = this;
        sceneStatus = SceneStatus.lobby;
        if (WaitRota.mInstance != null)
        {
            WaitRota.mInstance.Hide();
        }
        if (uiGridTransform)
        {
            uiGrid = uiGridTransform.GetComponent<UIGrid>();
        }
        // Found by name in the loaded scene. If the object is renamed, the create-room handler is
        // never attached, and CreatRoomButtonClick also does nothing because it tests this field.
        creatRoomButton = GameObject.Find("CreatRoomButton");
        if (creatRoomButton)
        {
            UIEventListener.Get(creatRoomButton).onClick += CreatRoomButtonClick;
        }
        findRoomButton = GameObject.Find("SerchRoomButton");
        if (findRoomButton)
        {
            UIEventListener.Get(findRoomButton).onClick += FindRoomButtonClick;
        }

        if (randomRoomButton)
        {
            UIEventListener.Get(randomRoomButton).onClick += RandomRoomButtonClick;
        }

        // Kept in static fields, so other code can reach these checkboxes through the class
        // without an instance.
        checkboxOnlinePlayer = GameObject.Find("CheckboxOnlinePlayer");
        if (checkboxOnlinePlayer)
        {
            UIEventListener.Get(checkboxOnlinePlayer).onSelect += CheckboxOnlinePlayerSelect;
        }
        checkboxRoom = GameObject.Find("CheckboxRoom");
        if (checkboxRoom)
        {
            UIEventListener.Get(checkboxRoom).onSelect += CheckboxRoomSelect;
        }

        if (roomState)
        {
            UIEventListener.Get(roomState).onSelect += RoomStateSelect;
        }

        if (randomBattle)
        {
            UIEventListener.Get(randomBattle).onSelect += RandomBattleSelect;
        }

        if (propertyBattle)
        {
            UIEventListener.Get(propertyBattle).onSelect += PropertyBattleSelect;
        }
    }
    public StatusIconController statusIconController;
    /// <summary>
    /// Runs after the Awake calls of objects present at load. It depends on the TextTip,
    /// UpButtonsController, LittleRoomController and StatusIconController objects already being set
    /// up.
    /// </summary>
    private void Start()
    {
        statusIconController.Show(Manager.Player.SociatySkillPlus.MobilityPlus,
            Manager.Player.SociatySkillPlus.SmithyPlus,
            Manager.Player.SociatySkillPlus.ExpPlus,
            Manager.Player.SociatySkillPlus.GoldPlus,
            Manager.Player.SociatyLevel,
            Manager.Player.Sociaty);
        
        //显示背景
        BackgroundController.ShowBackground();
       

        //提示信息
        if (PlayerPrefs.GetInt("clientInit" + Manager.Player.ID, 0) == 0)
        {
            // A per-player PlayerPrefs key moves 0 to 1 to 2. The first visit shows the first tip.
            // The first later visit at level 15 or higher shows the second tip. Once the key
            // reaches 2, neither branch fires again.
            PlayerPrefs.SetInt("clientInit" + Manager.Player.ID, 1);
            TextTip.mInstance.Show("15级前玩家攻击时附带引导效果!", new Vector3(0f, 0f, -300f), 4f, new Color32(0, 148, 255, 255));
        }
        else if (PlayerPrefs.GetInt("clientInit" + Manager.Player.ID, 0) == 1 && BaseAttributes.UserLevel >= 15)
        {

            PlayerPrefs.SetInt("clientInit" + Manager.Player.ID, 2);
            TextTip.mInstance.Show("15级后玩家攻击时的引导辅助将取消，若需要引导请开始前携带引导技能!", new Vector3(0f, 0f, -300f), 4f, new Color32(0, 148, 255, 255));
        }
        BackgroundController.ShowBackground();
        // When PlayerInfo.isBackLittleRoom is set, the lobby avatar and rows are skipped and the
        // little room opens instead. The flag is cleared so the next lobby load takes the normal
        // path.
        if (PlayerInfo.isBackLittleRoom)
        {
            PlayerInfo.isBackLittleRoom = false;
            MainPanelController.ShowLittleRoom();
            StartCoroutine(LittleRoomController.mInstance.EnterRoom());
            sceneStatus = SceneStatus.room;
        }
        else
        {
            // The player list is refreshed before AddLobbyAvartar, which also builds the room
            // rows.
            PhotonNetwork.PlayerListRefresh();
            AddLobbyAvartar();
        }

        UpButtonsController.mInstance.Show();
        
        // After each drag, OnDragFinished snaps the scroll panel back horizontally.
        uIDraggablePanel.onDragFinished += OnDragFinished;

        // Two or more recorded losses reset the counter and queue the smithy tip through ShowTips.
        if (Manager.Player.LoseNumber >= 2)
        {
            Manager.Player.LoseNumber = 0;
            StartCoroutine(ShowTips());
        }

      
    }

    /// <summary>
    /// Coroutine that waits one second of scaled game time before showing the tip.
    /// </summary>
    IEnumerator ShowTips()
    {
        yield return new WaitForSeconds(1f);
        TextTip.mInstance.Show("铁匠铺里强化、镶嵌、合成、熔炼都可增加战斗力!");
    }
    /// <summary>
    /// Does nothing once an avatar exists. If AvartarController.mInstance is null, the avatar stays
    /// null, so a later call runs this block again, including the room refresh and label update.
    /// </summary>
    public void AddLobbyAvartar()
    {

        if (lobbyShowAvartar == null)
        {
            if (AvartarController.mInstance != null)
            {
                lobbyShowAvartar = AvartarController.mInstance.Instantiate(Manager.Player.Gender, ItemsInfo.items_Wear);
                lobbyShowAvartar.transform.parent = playerShowParent.transform;
                lobbyShowAvartar.transform.localPosition = new Vector3(3, -85, 0);
                lobbyShowAvartar.transform.localScale = new Vector3(150, 150, 150);

                string partical_string = AvartarController.GetParticalString(ItemsInfo.items_Wear);
                // An empty name means the worn items carry no effect. Otherwise the prefab at
                // Resources path FX/Gen/<name> is spawned and the name is kept in
                // PlayerInfo.partical_string.
                if (partical_string != string.Empty)
                {
                    PlayerInfo.partical_string = partical_string;
                    GameObject particalObj = (GameObject)Instantiate(Resources.Load("FX/Gen/" + partical_string, typeof(GameObject)));
                    // Position and scale are set before parenting. Assigning transform.parent
                    // keeps world position, rotation and scale, so the -1 z offset and 0.3 scale
                    // hold in world space.
                    particalObj.transform.position = lobbyShowAvartar.transform.position + new Vector3(0, 0, -1f);
                    particalObj.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                    particalObj.transform.parent = playerShowParent.transform;
                }
            }
            // Builds the room rows. All three name labels then share one colour, derived from the
            // player's level.
            RefreshRoomInfo();

            Color32 color = GetPlayerInfos.GetLabelColor(BaseAttributes.UserLevel);
            label_Name.text = Manager.Player.NeckName;
            label_Level.text = BaseAttributes.UserLevel.ToString();
            label_Sociaty.text = Manager.Player.Sociaty;

            label_Name.color = color;
            label_Level.color = color;
            label_Sociaty.color = color;
        }
    }
    /// <summary>
    /// Each of the three buff sprites either shows the icon named in BaseAttributes or is disabled
    /// when that name is null or empty. Only the VIP sprite is resized to its sprite's pixel size.
    /// </summary>
    private void SetIcon()
    {
        if (!string.IsNullOrEmpty(BaseAttributes.VIPIconName))
        {
            sprite_VIP.spriteName = BaseAttributes.VIPIconName;
            sprite_VIP.MakePixelPerfect();
        }
        else
        {
            sprite_VIP.enabled = false;
        }
        if (!string.IsNullOrEmpty(BaseAttributes.DoubleExpIconName))
        {
            sprite_EXP.spriteName = BaseAttributes.DoubleExpIconName;
        }
        else
        {
            sprite_EXP.enabled = false;
        }
        if (!string.IsNullOrEmpty(BaseAttributes.ExtraMobilityIconName))
        {
            sprite_Food.spriteName = BaseAttributes.ExtraMobilityIconName;
        }
        else
        {
            sprite_Food.enabled = false;
        }
    }
    /// <summary>
    /// Sets the flag before RefreshPlayerInfo, because that method does nothing while isRoomList is
    /// true. Then the scroll bar resets to 0.
    /// </summary>
    private void CheckboxOnlinePlayerSelect(GameObject go, bool isSelect)
    {
        if (isSelect)
        {
            isRoomList = false;
            RefreshPlayerInfo();
            uIScrollBar.scrollValue = 0;
        }
    }
    /// <summary>
    /// Room-view counterpart. RefreshRoomInfo sets isRoomList itself as well.
    /// </summary>
    private void CheckboxRoomSelect(GameObject go, bool isSelect)
    {
        if (isSelect)
        {
            isRoomList = true;
            RefreshRoomInfo();
            uIScrollBar.scrollValue = 0;
        }
    }
    /// <summary>
    /// Resets the panel's x to 230 and the clip range's x offset to 0 after each drag, keeping the
    /// other coordinates.
    /// </summary>
    private void OnDragFinished()
    {
        uIPanel.transform.localPosition = new Vector3(230, uIPanel.transform.localPosition.y, uIPanel.transform.localPosition.z);
        uIPanel.clipRange = new Vector4(0, uIPanel.clipRange.y, uIPanel.clipRange.z, uIPanel.clipRange.w);
    }
    /// <summary>
    /// Runs bubble-style passes over Photon's room list. Any non-friend room (no FBID key) that has
    /// started, or whose players plus robots total exactly 4, is swapped one slot later, so such
    /// rooms drift to the end. Friend rooms are never moved by their own check but can be swapped
    /// with a busy neighbour. Example: [busyA, openB, openC] becomes [openB, openC, busyA] in the
    /// first pass. The casts require isGameBegin as bool and robotCount as int.
    /// </summary>
    static private RoomInfo[] RoomListUp()
    {
        RoomInfo[] _ra = PhotonNetwork.GetRoomList(); 
        for (int i = 0; i < _ra.Length - 1; i++)
        {
            for (int j = 0; j < _ra.Length - i - 1; j++)
            {
                if (!_ra[j].customProperties.ContainsKey("FBID"))//判断是否是好友房
                {
                    if (((bool)_ra[j].customProperties["isGameBegin"] == true) || (_ra[j].playerCount + (int)_ra[j].customProperties["robotCount"] == 4))
                    {
                        RoomInfo _rt = _ra[j];
                        _ra[j] = _ra[j + 1];
                        _ra[j + 1] = _rt;
                    }
                    else continue;
                }
            }
        }
        return _ra;
    }
    /// <summary>
    /// Mirror of RoomListUp, applied to every room including friend rooms. Rooms that have not
    /// started and do not hold 4 occupants are swapped one slot later, so busy rooms end up first.
    /// Example: [openA, busyB] becomes [busyB, openA].
    /// </summary>
    static private RoomInfo[] RoomListDown()
    {
        RoomInfo[] _ra = PhotonNetwork.GetRoomList();
        for (int i = 0; i < _ra.Length - 1; i++)
        {
            for (int j = 0; j < _ra.Length - i - 1; j++)
            {
                if (((bool)_ra[j].customProperties["isGameBegin"] == true) || (_ra[j].playerCount + (int)_ra[j].customProperties["robotCount"] == 4))
                {
                    continue;
                }
                else
                {
                    RoomInfo _rt = _ra[j];
                    _ra[j] = _ra[j + 1];
                    _ra[j + 1] = _rt;
                }
            }
        }
        return _ra;
    }
    /// <summary>
    /// Mode 0. In the room view it reorders the existing rows with RoomListUp; in the player view
    /// it puts Gender "0" first. The pool is not resized here.
    /// </summary>
    private void RoomStateSelect(GameObject go, bool isSelect)
    {
        if (isSelect)
        {
            listNumber = 0;
            if (isRoomList)
            {
                RoomListRefresh(RoomListUp());
            }
            else
            {
                RankPlayerList();
            }
        }
    }
    
    /// <summary>
    /// Mode 1 re-sorts at once only in the player view (by level). In the room view it takes effect
    /// at the next RefreshRoomInfo, which then keeps Photon's order.
    /// </summary>
    private void RandomBattleSelect(GameObject go, bool isSelect)
    {
        if (isSelect)
        {
            listNumber = 1;
            if (!isRoomList)
            {
                RankPlayerList();
            }
        }
    }
    
    /// <summary>
    /// In the room view it only shows a tip and leaves listNumber unchanged. In the player view it
    /// switches to capacity ordering.
    /// </summary>
    private void PropertyBattleSelect(GameObject go, bool isSelect)
    {
        if (isSelect)
        {
            if (isRoomList)
            {
                TextTip.mInstance.Show("该功能尚未开放，敬请期待！");
            }
            else
            {
                listNumber = 2;
                RankPlayerList();
            }
        }
    }

    //创建房间
    public void CreatRoomButtonClick(GameObject go)
    {
        
        // Acts only if CreatRoomButton was found in Awake; RandomRoomButtonClick's fallback goes
        // through here too. It shows the wait spinner, then creates a room named after the player
        // ID with no robots, an empty password, 30-second turns, battle type 0 and not started.
        // The key array passed with the table omits roomID but names every property this class
        // reads from RoomInfo.customProperties.
        if (creatRoomButton)
        {
            StartCoroutine(WaitRota.mInstance.ShowHide());
            
            Hashtable robotTable = new Hashtable();
            robotTable.Add("robotCount", 0);
            robotTable.Add("roomName", "巅峰对决,差的就是你！");
            robotTable.Add("password", string.Empty);
            robotTable.Add("turnTime", 30);
            robotTable.Add("battleType", (byte)0);
            robotTable.Add("isGameBegin", false);
            robotTable.Add("roomID", string.Empty + Manager.Player.ID);
            // Stored as a string; RandomRoomButtonClick converts it back with int.Parse.
            robotTable.Add("averageLevel", string.Empty + BaseAttributes.UserLevel);
            string[] filerter = { "robotCount", "roomName", "password", "turnTime", "battleType", "isGameBegin", "averageLevel" };
            PhotonNetwork.CreateRoom(string.Empty + Manager.Player.ID, true, true, PlayerInfo.maxPlayerCount, robotTable, filerter);
        }
    }
    /// <summary>
    /// Retries with the name set to player ID plus a random offset. Random.Range's int maximum is
    /// exclusive, so the offset runs from 100000 to 199999; ID 5021 gives a name between 105021 and
    /// 205020. roomID still holds the plain ID.
    /// </summary>
    void OnPhotonCreateRoomFailed()
    {
        string id = (Manager.Player.ID + UnityEngine.Random.Range(100000, 200000)) + string.Empty;
        Hashtable robotTable = new Hashtable();
        robotTable.Add("robotCount", 0);
        robotTable.Add("roomName", "巅峰对决,差的就是你！");
        robotTable.Add("password", string.Empty);
        robotTable.Add("turnTime", 30);
        robotTable.Add("battleType", (byte)0);
        robotTable.Add("isGameBegin", false);
        robotTable.Add("roomID", string.Empty + Manager.Player.ID);
        robotTable.Add("averageLevel", string.Empty + BaseAttributes.UserLevel);
        string[] filerter = { "robotCount", "roomName", "password", "turnTime", "battleType", "isGameBegin", "averageLevel" };
        PhotonNetwork.CreateRoom(id, true, true, PlayerInfo.maxPlayerCount, robotTable, filerter);
    }
    private void FindRoomButtonClick(GameObject go)
    {
        FindAndPasswordController.mInstance.Show(true);
    }
    
    /// <summary>
    /// Counts non-friend rooms, resizes the row pool to that count and then fills the rows.
    /// Example: 5 pooled rows and 3 rooms give a delta of -2, so the two oldest rows are removed
    /// from the front. Destroy takes effect at frame end, but the list entries are removed
    /// immediately, so indexes stay consistent.
    /// </summary>
    void RefreshRoomInfo()
    {

        int _currentCount = 0;
        foreach (RoomInfo i in PhotonNetwork.GetRoomList())
        {
            if (!i.customProperties.ContainsKey("FBID")) _currentCount++;
        }
        isRoomList = true;
        int _deltaCount = _currentCount - roomList.Count;
        if (_deltaCount > 0)
        {
            for (int i = 0; i < _deltaCount; i++)
            {
                GameObject nb = Instantiate(roomPrefeb) as GameObject;
                nb.transform.parent = uiGridTransform;
                nb.transform.localScale = new Vector3(1, 1, 1);
                nb.transform.localPosition = new Vector3(0, 0, 0);
                roomList.Add(nb);
            }
            // Tells the UIGrid to re-lay out its children.
            uiGrid.repositionNow = true;
        }
        else if (_deltaCount < 0)
        {
            for (int i = 0; i < -_deltaCount; i++)
            {
                GameObject nb = (GameObject)roomList[0];
                Destroy(nb);
                roomList.RemoveAt(0);
            }
            uiGrid.repositionNow = true;
        }
        // listNumber 0 applies RoomListUp ordering; 1 or 2 keep Photon's order.
        if (listNumber == 0)
        {
            RoomListRefresh(RoomListUp());
        }
        else
        {
            RoomListRefresh(PhotonNetwork.GetRoomList());
        }

    }

    /// <summary>
    /// Writes one pooled row per non-friend room, in array order. index advances only for rows
    /// written, so the pool must hold at least as many rows as there are non-friend rooms.
    /// </summary>
    void RoomListRefresh(RoomInfo[] _ra)
    {
        int index = 0;
        foreach (RoomInfo i in _ra)
        {
            if (!i.customProperties.ContainsKey("FBID"))
            {
                GameObject nb = (GameObject)roomList[index];
                RoomInfos temp = nb.GetComponent<RoomInfos>();
                // Only z is reset to 0; x and y stay where UIGrid placed them.
                temp.transform.localPosition = new Vector3(temp.transform.localPosition.x, temp.transform.localPosition.y, 0f);
                temp.roomInfo = i;
                // ShowPlayerList passes false for the same pooled rows.
                temp.SetListPosition(true);
                
                temp.l_RoomName.text = MLocalization.instance.LocalizeByValue("房号 : ") + i.name;
                temp.l_RoomDescription.text = (string)i.customProperties["roomName"];
                temp.s_RoomStatus_Capability.spriteName = "GUI_Font_Waitting";
                // Started rooms show Busy. Occupancy is players plus robots: if double that
                // exceeds 6 (4 or more occupants), the label reads maxPlayerCount/maxPlayerCount,
                // otherwise occupants/occupants. Example: 2 players plus 1 robot makes 3, and 6 is
                // not above 6, so the label reads 3/3.
                if ((bool)(i.customProperties["isGameBegin"]) == true)//isGameBegin=true 游戏正忙
                {
                    temp.s_RoomStatus_Capability.spriteName = "GUI_Font_Busy";
                    if (((i.playerCount + (int)i.customProperties["robotCount"])) * 2 > 6)
                    {
                        temp.l_PlayerNum_Labour.text = MLocalization.instance.LocalizeByValue("现有人数") + PlayerInfo.maxPlayerCount + "/" + PlayerInfo.maxPlayerCount;
                    }
                    else
                    {
                        temp.l_PlayerNum_Labour.text = MLocalization.instance.LocalizeByValue("现有人数") + (i.playerCount + (int)i.customProperties["robotCount"]) + "/" + (i.playerCount + (int)i.customProperties["robotCount"]);
                    }
                }
                else//isGameBegin=false游戏没有开始
                {
                    // For rooms not yet started, a full or closed room shows Busy with
                    // occupants/occupants. Any other room shows Waiting with
                    // occupants/maxPlayerCount, so 1 player plus 1 robot with a maximum of 4 reads
                    // 2/4.
                    if (((i.playerCount + (int)i.customProperties["robotCount"]) == PlayerInfo.maxPlayerCount) || !i.open)
                    {
                        temp.s_RoomStatus_Capability.spriteName = "GUI_Font_Busy";
                        temp.l_PlayerNum_Labour.text = MLocalization.instance.LocalizeByValue("现有人数") + (i.playerCount + (int)i.customProperties["robotCount"]) + "/" + (i.playerCount + (int)i.customProperties["robotCount"]);
                    }
                    else
                    {
                        temp.s_RoomStatus_Capability.spriteName = "GUI_Font_Waitting";
                        temp.l_PlayerNum_Labour.text = MLocalization.instance.LocalizeByValue("现有人数") + (i.playerCount + (int)i.customProperties["robotCount"]) + "/" + PlayerInfo.maxPlayerCount;
                    }
                }

                temp.s_RoomStatus_Capability.MakePixelPerfect();
                index++;
            }
        }

    }

    /// <summary>
    /// Does nothing in the room view. Otherwise it resizes the pool to the PhotonNetwork.PlayerList
    /// count, as RefreshRoomInfo does; new rows get unit scale and the grid places them. It then
    /// sorts and shows the players.
    /// </summary>
    void RefreshPlayerInfo()
    {
        if (!isRoomList)
        {
            int _deltaCount = PhotonNetwork.PlayerList.Count - roomList.Count;
            if (_deltaCount > 0)
            {
                for (int i = 0; i < _deltaCount; i++)
                {
                    GameObject nb = Instantiate(roomPrefeb) as GameObject;
                    nb.transform.parent = uiGridTransform;
                    nb.transform.localScale = new Vector3(1, 1, 1);
                    roomList.Add(nb);
                }
                uiGrid.repositionNow = true;
            }
            else if (_deltaCount < 0)
            {
                for (int i = 0; i < -_deltaCount; i++)
                {
                    GameObject nb = (GameObject)roomList[0];
                    Destroy(nb);
                    roomList.RemoveAt(0);
                }
                uiGrid.repositionNow = true;
            }
            RankPlayerList();

        }
        
    }
    /// <summary>
    /// Copies the player dictionary into an array and sorts it in place by listNumber: 0 puts
    /// Gender "0" first, 1 orders by level descending, 2 by fighting capacity descending. The sort
    /// helpers reorder that same array, so their return values are not needed.
    /// </summary>
    private void RankPlayerList()
    {
        Player[] _pa = null;
        _pa = GetPlayerArray(PhotonNetwork.PlayerList);
        if (listNumber == 0)
        {
            PlayerFemaleAhead(_pa);
        }
        else if (listNumber == 1)
        {
            PlayerLevelDown(_pa);
        }
        else if (listNumber == 2)
        {
            PlayerAblityDown(_pa);
        }
        ShowPlayerList(_pa);
    }
  
    /// <summary>
    /// Fills rows in array order, so roomList must hold at least as many rows as players. A Gender
    /// of "0" picks the female icon and any other value the male icon. The row's ID and Name copy
    /// the player's.
    /// </summary>
    private void ShowPlayerList(Player[] _pa)
    {
        int index = 0;
        foreach (Player p in _pa)
        {
            GameObject nb = (GameObject)roomList[index];
            RoomInfos temp = nb.GetComponent<RoomInfos>();
            temp.transform.localPosition = new Vector3(temp.transform.localPosition.x, temp.transform.localPosition.y, 0f);
            temp.SetListPosition(false);

            Color32 color = GetPlayerInfos.GetLabelColor(p.UserLevel);
            temp.l_PlayerLevel.text = MLocalization.instance.LocalizeByValue("等级:")+ p.UserLevel;
            temp.l_PlayerLevel.color = color;
            temp.l_PlayerName.text = MLocalization.instance.LocalizeByValue("名字:")+ p.NeckName;
            temp.l_PlayerName.color = color;
            temp.l_RoomStatus_Capability.text = p.FightingCapacity;
            if (p.Gender == "0")
            {
                temp.s_Type_Sex.spriteName = "GUI_Icon_Female";
            }
            else
            {
                temp.s_Type_Sex.spriteName = "GUI_Icon_Male";
            }
            temp.MakePixelPerfect();
            temp.ID = p.ID;
            temp.Name = p.NeckName;
            index++;
        }
    }
    /// <summary>
    /// Copies the dictionary values in enumeration order, which the sort helpers then rearrange.
    /// </summary>
    private Player[] GetPlayerArray(Dictionary<int,Player> _playerList)
    {
        Player[] _pa = new Player[_playerList.Count];
        int i = 0;
        foreach(Player p in _playerList.Values)
        {
            _pa[i] = p;
            i++;
        }
        return _pa;
    }
    /// <summary>
    /// Bubble-style passes in which any player whose Gender is not "0" is swapped one slot later,
    /// so those players drift to the end. Example: [M, F, F] becomes [F, M, F] and then [F, F, M]
    /// in the first pass.
    /// </summary>
    private Player[] PlayerFemaleAhead(Player[] _pa)
    {
        for (int i = 0; i < _pa.Length - 1; i++)
        {
            for (int j = 0; j < _pa.Length - i - 1; j++)
            {
                if (_pa[j].Gender == "0")
                {
                    continue;
                }
                else
                {
                    Player _rt = _pa[j];
                    _pa[j] = _pa[j + 1];
                    _pa[j + 1] = _rt;
                }
            }
        }
        return _pa;
    }
    /// <summary>
    /// Bubble sort, descending by UserLevel. Equal levels are never swapped, so their order is
    /// kept. Example: [3, 7, 5] becomes [7, 3, 5] and then [7, 5, 3].
    /// </summary>
    private Player[] PlayerLevelDown(Player[] _pa)
    {
        for (int i = 0; i < _pa.Length - 1; i++)
        {
            for (int j = 0; j < _pa.Length - i - 1; j++)
            {
                if (_pa[j].UserLevel < _pa[j + 1].UserLevel)
                {
                    Player _rt = _pa[j];
                    _pa[j] = _pa[j + 1];
                    _pa[j + 1] = _rt;
                }
            }
        }
        return _pa;
    }
    /// <summary>
    /// The same descending bubble sort on FightingCapacity, parsed on every comparison. float.Parse
    /// uses the current culture and throws FormatException on text that is not a number.
    /// </summary>
    private Player[] PlayerAblityDown(Player[] _pa)
    {
        for (int i = 0; i < _pa.Length - 1; i++)
        {
            for (int j = 0; j < _pa.Length - i - 1; j++)
            {
                if (float.Parse(_pa[j].FightingCapacity) < float.Parse(_pa[j + 1].FightingCapacity))
                {
                    Player _rt = _pa[j];
                    _pa[j] = _pa[j + 1];
                    _pa[j + 1] = _rt;
                }
            }
        }
        return _pa;
    }
    /// <summary>
    /// In the player view nothing is rebuilt. CheckboxRoomSelect picks up the current list when the
    /// room view is chosen again.
    /// </summary>
    void OnReceivedRoomList()
    {
        if (isRoomList)
        {
            RefreshRoomInfo();
        }
    }

    void OnReceivedRoomListUpdate()
    {
        if (isRoomList)
        {
            RefreshRoomInfo();
        }
    }
    /// <summary>
    /// Invite joins load BigRoomScene. Other joins clear IsFB and open the little room in this
    /// scene, and setting sceneStatus to room makes OnPlayersStatus ignore lobby broadcasts. The
    /// spinner is hidden on both paths.
    /// </summary>
    void OnJoinedRoom()
    {
        if (PhotonNetwork.SourceRoom == SourceRoom.InviteJoint)
        {
            Application.LoadLevel("BigRoomScene");
        }
        else
        {
            Manager.Player.IsFB = false;
            StartCoroutine(LittleRoomController.mInstance.EnterRoom());
            MainPanelController.ShowRoom();
            sceneStatus = SceneStatus.room;
        }
        WaitRota.mInstance.Hide();
    }
    /// <summary>
    /// Handles presence broadcasts only in the lobby. Type is parsed first, so a missing Type
    /// throws. Messages with no, null, empty or zero ID are dropped. Type 1 adds or overwrites the
    /// player built from Name, Gander, UserLevel, Sociaty and FightingCapacity. Type 0 removes the
    /// ID if present. The friend and contact panels are then told the ID and type, and the player
    /// rows are rebuilt, which does nothing in the room view.
    /// </summary>
    void OnPlayersStatus(Hashtable table)
    {
        if (sceneStatus == SceneStatus.lobby)
        {
            int _type = int.Parse(table["Type"].ToString());
            if (!table.Contains("ID") || (table["ID"] == null) || (table["ID"].ToString() == string.Empty) || (int.Parse(table["ID"].ToString()) == 0)) return;
            int _id = int.Parse(table["ID"].ToString());
            if (_type == 1)//进入大厅
            {
                // Locks on the shared dictionary so any other code locking the same object cannot
                // interleave with this add-or-update.
                lock (PhotonNetwork.PlayerList)
                {
                    Player _value = new Player();
                    _value.ID = _id;
                    _value.NeckName = table["Name"].ToString();
                    _value.Gender = table["Gander"].ToString();
                    _value.UserLevel = int.Parse(table["UserLevel"].ToString());
                    _value.Sociaty = table["Sociaty"].ToString();
                    _value.FightingCapacity = table["FightingCapacity"].ToString();
                    if (!PhotonNetwork.PlayerList.ContainsKey(_id))
                    {
                        PhotonNetwork.PlayerList.Add(_id, _value);
                    }
                    else
                    {
                        PhotonNetwork.PlayerList[_id] = _value;
                    }
                }
            }
            else if(_type == 0)//离开大厅
            {
                lock (PhotonNetwork.PlayerList)
                {
                    if (PhotonNetwork.PlayerList.ContainsKey(_id))
                    {
                        PhotonNetwork.PlayerList.Remove(_id);
                    }
                }
            }
            DialogFriendsPanel.mInstance.OnLine(_id,_type);
            ContactController.My.OnLine(_id, _type);
            RefreshPlayerInfo();
        }
    }
    /// <summary>
    /// Joins the first non-friend room whose averageLevel is in the player's bracket per
    /// CanBeJoinPVP, with an empty password and not started. index counts every room examined,
    /// friend rooms included, and stops at the break. It equals the room count only when no room
    /// matched, and then a new room is created. Example: 3 rooms with a match at position 1 leave
    /// index at 1, so no room is created.
    /// </summary>
    private void RandomRoomButtonClick(GameObject _go)
    {
        int index = 0;
        foreach (RoomInfo i in PhotonNetwork.GetRoomList())
        {
            if (!i.customProperties.ContainsKey("FBID"))
            {
                print(i.name);
                print(i.customProperties["averageLevel"].ToString());
                print(string.IsNullOrEmpty((string)i.customProperties["password"]));
                print((bool)i.customProperties["isGameBegin"]);
                if (CanBeJoinPVP(BaseAttributes.UserLevel, int.Parse(i.customProperties["averageLevel"].ToString())) && string.IsNullOrEmpty((string)i.customProperties["password"]) && !(bool)i.customProperties["isGameBegin"])
                {
                    PhotonNetwork.SourceRoom = SourceRoom.MyJoint;
                    PhotonNetwork.JoinRoom(i.name);
                    break;
                }
            }
            index++;
        }
        if (index == PhotonNetwork.GetRoomList().Length)
        {
            CreatRoomButtonClick(gameObject);
        }

    }
    /// <summary>
    /// Hides the spinner and shows a room-full-or-busy tip instead of leaving the lobby.
    /// </summary>
    void OnPhotonJoinRoomFailed()
    {
        WaitRota.mInstance.Hide();
        TextTip.mInstance.Show("房间已满或房间正忙,请稍候再试！");
    }
    /// <summary>
    /// Reconnects on each disconnect callback.
    /// </summary>
    void OnDisconnectedFromPhoton()
    {
        MainSceneController.ConnectPhoton();
    }
    /// <summary>
    /// Destroys the persistent root objects found by name; DestroyImmediate removes them at once
    /// rather than at frame end, and any that are not found are skipped. It then clears the owned
    /// weapon and equipment lists, disconnects both Photon connections and loads LoginScene.
    /// </summary>
    static private void BackToLoginScene()
    {
        GameObject _donDestory_GO = GameObject.Find("DontDestoryGameObject");
        if (_donDestory_GO)
        {
            DestroyImmediate(_donDestory_GO);
        }
        GameObject _mainCamera_GO = GameObject.Find("Main Camera");
        if (_mainCamera_GO)
        {
            DestroyImmediate(_mainCamera_GO);
        }
        GameObject _donDestoryUI_GO = GameObject.Find("DontDestroyUI");
        if (_donDestoryUI_GO)
        {
            DestroyImmediate(_donDestoryUI_GO);
        }
        PlayerInfo.weaponHas.Clear();
        PlayerInfo.equipmentHas.Clear();
        PhotonNetwork.Disconnect();
        PhotonChatNetwork.Disconnect();
        Application.LoadLevel("LoginScene");
    }
    /// <summary>
    /// Records Kicked in the static disconnectCode, which outlives the scene change, before tearing
    /// down.
    /// </summary>
    public static void SettleDisconnect()
    {
        disconnectCode = DisconnectStatus.Kicked;
        Debug.Log("SettleDisconnect");
        BackToLoginScene();
    }
    /// <summary>
    /// Same teardown, recording SwitchAccount instead.
    /// </summary>
    public static void Restart()
    {
        disconnectCode = DisconnectStatus.SwitchAccount;
        BackToLoginScene();
    }
    /// <summary>
    /// True only when both levels fall in the same bracket: 9 or below, 10 to 29, or 30 to 60.
    /// Levels above 60 never match. Example: 12 and 29 gives true, 9 and 10 gives false, 61 and 61
    /// gives false.
    /// </summary>
    public static bool CanBeJoinPVP(int myLevel,int otherLevel)
    {
        if (myLevel <= 9 && otherLevel <= 9)
        {
            return true;
        }
        if (myLevel >= 10 && myLevel <= 29 && otherLevel >= 10 && otherLevel <= 29)
        {
            return true;
        }
        if (myLevel >= 30 && myLevel <= 60 && otherLevel >= 30 && otherLevel <= 60)
        {
            return true;
        }
        return false;
    }
}
