/*
 * Keeps a clickable list of Photon rooms that carry an "FBID" property and joins the room the
 * player picks. Start and both Photon room-list callbacks call RefreshRoomInfo. It grows or
 * shrinks a pool of row objects to match the filtered rooms, fills each row's labels and status
 * sprite, and writes the room's state into the row's name. A row's click handler reads that name
 * back, runs energy and level gates, asks the web server for fresh energy, and only then joins.
 * fbroomlock rejects further clicks until a gate fails or until 1.5 s after OnJoinedRoom. While
 * the player's IsFB flag is set, online and offline events are also applied to
 * PhotonNetwork.PlayerList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DB.Model;

public class FBRoomsController : Photon.MonoBehaviour {

    /// <summary>
    /// Pooled row objects, one per listed room, matched to rooms by index, so row i always shows
    /// the i-th filtered room of the latest refresh.
    /// </summary>
    private List<GameObject> roomList = new List<GameObject>();
    public GameObject copyItem;
    public UIGrid grid;
    /// <summary>
    /// Set by the first accepted click and cleared on every early return, on a failed server energy
    /// check, or by UnlockRoom after a join; while it is true, row clicks do nothing.
    /// </summary>
    public bool fbroomlock;

    /// <summary>
    /// Static handle to the last instance that ran Awake, for other code to reach this panel.
    /// </summary>
    public static FBRoomsController mIns = null;
    private void Awake()
    {
        mIns = this;
    }

    private void Start()
    {
        RefreshRoomInfo();
    }

    /// <summary>
    /// Slides only the local y of this object with iTween, to 21 when flag is true or 800 when
    /// false, over 0.6 s with an easeInOutBack curve.
    /// </summary>
    public void isShow(bool flag) {
        if (flag)
            iTween.MoveTo(this.gameObject, iTween.Hash("y", 21, "time", 0.6f, "easetype", "easeInOutBack", "islocal", true));
        else
            iTween.MoveTo(this.gameObject, iTween.Hash("y", 800, "time", 0.6f, "easetype", "easeInOutBack", "islocal", true));
    }

    /// <summary>
    /// Runs repeatedly against rows that already exist, so it reuses the pool rather than
    /// rebuilding it from scratch.
    /// </summary>
    private void RefreshRoomInfo()
    {
        List<RoomInfo> rilist = new List<RoomInfo>();
        RoomInfo[] roomInfoList = PhotonNetwork.GetRoomList();
        foreach (RoomInfo ri in roomInfoList)
        {
            // Only rooms with custom properties and a non-null "FBID" entry are listed; all other
            // rooms are skipped.
            if (ri.customProperties != null)
            {
               if (ri.customProperties["FBID"] != null)
                {
                        rilist.Add(ri);
                }
            }
        }
        // Wanted minus existing rows: 5 rooms and 3 rows gives 2, so two rows are cloned from
        // copyItem; 2 rooms and 5 rows gives -3, so the first three rows in the pool are
        // destroyed.
        int count = rilist.Count - roomList.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                GameObject room = Manager.CreateGameObject(copyItem, grid.gameObject);
                // New rows start at local (0, 0, -6), and the grid lays out x and y once
                // repositionNow is set.
                room.transform.localPosition = new Vector3(0f, 0f, -6f);
                roomList.Add(room);
            }
            grid.repositionNow = true;
        }
        else if (count < 0)
        {
            for (int i = 0; i < -count; i++)
            {
                print(i + "+" + roomList.Count);
                // Stops removing once the pool is empty.
                if (roomList.Count > 0)
                {
                    GameObject go = roomList[0];
                    Destroy(go);
                    roomList.RemoveAt(0);
                }
            }
            grid.repositionNow = true;
        }

        int count2 = 0;
        // count2 moves through the rows in step with the filtered rooms, so each room writes into
        // the row at its own index.
        foreach (RoomInfo ri in rilist)
        {
            if (ri.customProperties.ContainsKey("FBID"))
            {
                GameObject room = roomList[count2];
                // The FBID property is parsed as an int and looked up in
                // GetInfosFromWebServer.fbDetail; that ID must exist there for fbdetail to be
                // usable below.
                FBDetail fbdetail = GetInfosFromWebServer.fbDetail.Find(n => n.ID == int.Parse(ri.customProperties["FBID"].ToString()));
                room.transform.FindChild("Label1").GetComponent<UILabel>().text = ri.name;
                // SceneName must contain '(' with a '-' before it: "X-Y(z)" becomes "X-Y", splits
                // into "X" and "Y", and each part is localized and rejoined with '-'.
                string sceneName = fbdetail.SceneName.Substring(0, fbdetail.SceneName.IndexOf('('));
                string[] Locals = sceneName.Split(new char[] { '-' });
                UILabel mUL = room.transform.FindChild("Label2").GetComponent<UILabel>();
                mUL.justSetText = true;
                mUL.text = MLocalization.instance.LocalizeByValue(Locals[0]) + "-" + MLocalization.instance.LocalizeByValue(Locals[1]);
                // Shows occupancy as players over capacity, for example "3/4".
                room.transform.FindChild("Label4").GetComponent<UILabel>().text = ri.playerCount + "/" + ri.maxPlayers;
                // States are checked in order: a started game wins over full, and full wins over
                // waiting. The row name records the state for the click handler: the room name
                // plus "K" for started, plus "M" for full, or plus "," and the FBID when the room
                // can be joined.
                if (ri.customProperties["isGameBegin"] != null && (bool)ri.customProperties["isGameBegin"])
                {
                    room.name = ri.name + "K";
                    room.transform.FindChild("Status").GetComponent<UIFilledSprite>().spriteName = "GUI_Font_Busy";
                    room.transform.FindChild("Status").GetComponent<UIFilledSprite>().MakePixelPerfect();
                }
                else if (ri.playerCount == ri.maxPlayers)
                {
                    room.name = ri.name + "M";
                    room.transform.FindChild("Status").GetComponent<UIFilledSprite>().spriteName = "GUI_Font_Full";
                    room.transform.FindChild("Status").GetComponent<UIFilledSprite>().MakePixelPerfect();
                }
                else
                {
                    // Room "abc" with FBID 20 gives the row name "abc,20", which the click handler
                    // splits back into "abc" and "20".
                    room.name = ri.name + "," + fbdetail.ID;
                    room.transform.FindChild("Status").GetComponent<UIFilledSprite>().spriteName = "GUI_Font_Waitting";
                    room.transform.FindChild("Status").GetComponent<UIFilledSprite>().MakePixelPerfect();
                }

                // Assigning onClick replaces the earlier handler, so each refresh binds the row to
                // this refresh's ri. room.name is still read when the click happens.
                UIEventListener.Get(room).onClick = (o) =>
                {

                    print ("before return");
                    // Rejects clicks while an earlier attempt is still in progress.
                    if (fbroomlock) return;
                    fbroomlock = true;
                    print("after return");
                    // The first energy check uses the cached GameTimer energy and the room's
                    // "difficulty" property, before any server round trip.
                    if (!GameTimer.mInstance.CheckCanFB((int)ri.customProperties["difficulty"]))
                    {
                        TextTip.mInstance.Show("活力不够开启副本!");
                        fbroomlock = false;
                        return;
                    }
                    // Looks for the "K" or "M" suffix written by the refresh to refuse a started
                    // or full room, and turns the row's collider back on.
                    if (room.name.IndexOf('K') >= 0)
                    {
                        TextTip.mInstance.Show("游戏已经开始,不能加入房间");
                        room.GetComponent<BoxCollider>().enabled = true;
                        fbroomlock = false;
                        return;
                    }
                    if (room.name.IndexOf('M') >= 0)
                    {
                        TextTip.mInstance.Show("房间已经满员,不能加入房间");
                        room.GetComponent<BoxCollider>().enabled = true;
                        fbroomlock = false;
                        return;
                    }
                    // Outside a room the player joins directly; the else branch below first leaves
                    // the current room.
                    if (PhotonNetwork.room == null)
                    {
                        print(room.name);
                        // roomname[0] is the Photon room name passed to JoinRoom, and roomname[1]
                        // is the FBID used by every level gate.
                        string[] roomname = room.name.Split(new char[]{','},System.StringSplitOptions.RemoveEmptyEntries);
                        print(int.Parse(roomname[1]));
                        print(int.Parse(roomname[1]) % FBController.mapCount);
                        // Level gates run in order, and the first one that fails shows a tip and
                        // returns. IDs 19–21 need level 50, 23/25/27 need 55 and 22/24/26 need 60.
                        // An ID that passes here still meets the modulo gates below: ID 20 at
                        // level 52 passes this gate, then faces the gate for 20 % mapCount.
                        if (int.Parse(roomname[1]) == 19 || int.Parse(roomname[1]) == 20 || int.Parse(roomname[1]) == 21)
                        {
                            if (BaseAttributes.UserLevel < 50)
                            {
                                TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "50!");
                                fbroomlock = false;
                                return;
                            }
                        }
                        if (int.Parse(roomname[1]) == 23 || int.Parse(roomname[1]) == 25 || int.Parse(roomname[1]) == 27)
                        {
                            if (BaseAttributes.UserLevel < 55)
                            {
                                TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "55!");
                                fbroomlock = false;
                                return;
                            }
                        }
                        if (int.Parse(roomname[1]) == 22 || int.Parse(roomname[1]) == 24 || int.Parse(roomname[1]) == 26)
                        {
                            if (BaseAttributes.UserLevel < 60)
                            {
                                TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "60!");
                                fbroomlock = false;
                                return;
                            }
                        }
                        // These gates use the FBID modulo FBController.mapCount: remainder 3 needs
                        // level 5, 2 needs 10, 5 needs 15, 0 needs 20, 7 needs 25, 4 needs 30, 8
                        // needs 35 and 6 needs 40. Other remainders have no gate.
                        if (int.Parse(roomname[1]) % FBController.mapCount == 3 && BaseAttributes.UserLevel < 5)
                        {
                            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "5!");
                            fbroomlock = false;
                            return;
                        }
                        if (int.Parse(roomname[1]) % FBController.mapCount == 2 && BaseAttributes.UserLevel < 10)
                        {
                            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "10!");
                            fbroomlock = false;
                            return;
                        }
                        if (int.Parse(roomname[1]) % FBController.mapCount == 5 && BaseAttributes.UserLevel < 15)
                        {
                            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "15!");
                            fbroomlock = false;
                            return;
                        }
                        if (int.Parse(roomname[1]) % FBController.mapCount == 0 && BaseAttributes.UserLevel < 20)
                        {
                            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "20!");
                            fbroomlock = false;
                            return;
                        }
                        if (int.Parse(roomname[1]) % FBController.mapCount == 7 && BaseAttributes.UserLevel < 25)
                        {
                            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "25!");
                            fbroomlock = false;
                            return;
                        }
                        if (int.Parse(roomname[1]) % FBController.mapCount == 4 && BaseAttributes.UserLevel < 30)
                        {
                            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "30!");
                            fbroomlock = false;
                            return;
                        }
                        if (int.Parse(roomname[1]) % FBController.mapCount == 8 && BaseAttributes.UserLevel < 35)
                        {
                            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "35!");
                            fbroomlock = false;
                            return;
                        }

                        if (int.Parse(roomname[1]) % FBController.mapCount == 6 && BaseAttributes.UserLevel < 40)
                        {
                            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "40!");
                            fbroomlock = false;
                            return;
                        }
                        // Requests the player's current energy, keyed by player ID under "PI". The
                        // reply must be an integer string, which is stored in GameTimer before the
                        // second check.
                        Hashtable hts = new Hashtable();
                        hts.Add("PI", Manager.Player.ID);
                        Manager.WebServer.LoadDBCode("Energy", "CheckEnergy", hts, delegate(string val) {
                            print(val + "*************************************");
                            GameTimer.mInstance.currentEnergy = int.Parse(val);
                            // Checks again with the server's energy value. On success fbroomlock
                            // stays set until OnJoinedRoom's UnlockRoom clears it.
                            if (!GameTimer.mInstance.CheckCanFB((int)ri.customProperties["difficulty"]))
                            {
                                TextTip.mInstance.Show("活力不够开启副本!");
                                fbroomlock = false;
                            }
                            else PhotonNetwork.JoinRoom(roomname[0]);

                        
                        });
                    }
                    else
                    {
                        // Runs the same checks as above, then leaves the current room before
                        // joining the selected one.
                        string[] roomname = room.name.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                        if (int.Parse(roomname[1]) == 19 || int.Parse(roomname[1]) == 20 || int.Parse(roomname[1]) == 21)
                        {
                            if (BaseAttributes.UserLevel < 50)
                            {
                                TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "50!");
                                fbroomlock = false;
                                return;
                            }
                        }
                        if (int.Parse(roomname[1]) == 23 || int.Parse(roomname[1]) == 25 || int.Parse(roomname[1]) == 27)
                        {
                            if (BaseAttributes.UserLevel < 55)
                            {
                                TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "55!");
                                fbroomlock = false;
                                return;
                            }
                        }
                        if (int.Parse(roomname[1]) == 22 || int.Parse(roomname[1]) == 24 || int.Parse(roomname[1]) == 26)
                        {
                            if (BaseAttributes.UserLevel < 60)
                            {
                                TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "60!");
                                fbroomlock = false;
                                return;
                            }
                        }
                        if (int.Parse(roomname[1]) % FBController.mapCount == 3 && BaseAttributes.UserLevel < 5)
                        {
                            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "5!");
                            fbroomlock = false;
                            return;
                        }
                        if (int.Parse(roomname[1]) % FBController.mapCount == 2 && BaseAttributes.UserLevel < 10)
                        {
                            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "10!");
                            fbroomlock = false;
                            return;
                        }
                        if (int.Parse(roomname[1]) % FBController.mapCount == 5 && BaseAttributes.UserLevel < 15)
                        {
                            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "15!");
                            fbroomlock = false;
                            return;
                        }
                        if (int.Parse(roomname[1]) % FBController.mapCount == 0 && BaseAttributes.UserLevel < 20)
                        {
                            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "20!");
                            fbroomlock = false;
                            return;
                        }
                        if (int.Parse(roomname[1]) % FBController.mapCount == 7 && BaseAttributes.UserLevel < 25)
                        {
                            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "25!");
                            fbroomlock = false;
                            return;
                        }
                        if (int.Parse(roomname[1]) % FBController.mapCount == 4 && BaseAttributes.UserLevel < 30)
                        {
                            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "30!");
                            fbroomlock = false;
                            return;
                        }
                        if (int.Parse(roomname[1]) % FBController.mapCount == 8 && BaseAttributes.UserLevel < 35)
                        {
                            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "35!");
                            fbroomlock = false;
                            return;
                        }

                        if (int.Parse(roomname[1]) % FBController.mapCount == 6 && BaseAttributes.UserLevel < 40)
                        {
                            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "40!");
                            fbroomlock = false;
                            return;
                        }
                        // Leaves the current room before the energy request, so the player is
                        // already out of it even if the server check then fails.
                        PhotonNetwork.LeaveRoom();
                        Hashtable hts = new Hashtable();
                        hts.Add("PI", Manager.Player.ID);
                        Manager.WebServer.LoadDBCode("Energy", "CheckEnergy", hts, delegate(string val) {
                            print(val + "*************************************");
                            GameTimer.mInstance.currentEnergy = int.Parse(val);


                            // Same second check as the direct-join branch, made after the energy
                            // value from the server has been stored.
                            if (!GameTimer.mInstance.CheckCanFB((int)ri.customProperties["difficulty"]))
                            {
                                TextTip.mInstance.Show("活力不够开启副本!");
                                fbroomlock = false;
                            }
                            else PhotonNetwork.JoinRoom(roomname[0]);


                        });
                    }
                };
                count2++;
            }
        }
    }

    /// <summary>
    /// Clears fbroomlock after delay seconds; OnJoinedRoom starts it with 1.5 s, so clicks stay
    /// blocked briefly after a join.
    /// </summary>
    private IEnumerator UnlockRoom(float delay) {
        yield return new WaitForSeconds(delay);
        fbroomlock = false;
    }
    /// <summary>
    /// Photon callback after a successful join: it flags the player with IsFB, hides this list and
    /// the FBController panel, and shows the room view. It also sets the difficulty from the joined
    /// room's "difficulty" property, which must be present and parse as an int.
    /// </summary>
    private void OnJoinedRoom()
    {
        
        Manager.Player.IsFB = true;
        isShow(false);
        WaitRota.mInstance.Hide();
        FBController.mySelf.SetMap();
        FBController.mySelf.Hide();
        MainPanelController.mInstance.ShowRoom(true, 1f);
        StartCoroutine(LittleRoomController.mInstance.EnterRoom());
        
        // EnergyController may be absent, so it is hidden only when its instance exists.
        if (EnergyController.mInstance)EnergyController.mInstance.Hide();
        FBController.mySelf.SetDifficulty(int.Parse(PhotonNetwork.room.customProperties["difficulty"].ToString()));
        StartCoroutine(UnlockRoom(1.5f));
    }

    /// <summary>
    /// Photon callbacks for the first room list and for later changes; both rebuild the rows from
    /// the current list.
    /// </summary>
    private void OnReceivedRoomList()
    {
        RefreshRoomInfo();
    }
    private void OnReceivedRoomListUpdate()
    {
        RefreshRoomInfo();
    }

    /// <summary>
    /// Does nothing unless Manager.Player.IsFB is true. "Type" is parsed before the ID guard, so it
    /// must be present; events with a missing, empty or zero "ID" are dropped.
    /// </summary>
    void OnPlayersStatus(Hashtable table)
    {
         
        if (Manager.Player.IsFB)
        {
            int type = int.Parse(table["Type"].ToString());
            if (!table.Contains("ID") || table["ID"] == null || table["ID"].ToString() == string.Empty || int.Parse(table["ID"].ToString()) == 0) return;
            int playerID = int.Parse(table["ID"].ToString());
            // Type 1 builds a Player from the table fields, which must all be present, then adds
            // or overwrites the entry, so repeated online events for one ID leave a single entry.
            if (type == 1)//上线
            {
                // Locking the dictionary keeps this update apart from other code that locks the
                // same object.
                lock (PhotonNetwork.PlayerList)
                {
                        Player p = new Player();
                        p.ID = playerID;
                        p.NeckName = table["Name"].ToString();
                        p.Gender = table["Gander"].ToString();
                        p.UserLevel = int.Parse(table["UserLevel"].ToString());
                        p.Sociaty = table["Sociaty"].ToString();
                        p.FightingCapacity = table["FightingCapacity"].ToString();
                        if (!PhotonNetwork.PlayerList.ContainsKey(playerID))
                        {
                            PhotonNetwork.PlayerList.Add(playerID, p);  
                        }
                        else
                        {
                            PhotonNetwork.PlayerList[playerID] = p;
                        }

                }
            }
            else if (type == 0)//下线
            {
                // Type 0 removes the entry only if it is present. Other types leave the list
                // unchanged but still reach the two notifications below.
                lock (PhotonNetwork.PlayerList)
                {
                    if (PhotonNetwork.PlayerList.ContainsKey(playerID))
                    {
                        PhotonNetwork.PlayerList.Remove(playerID);
                    }

                }
            }
            // Both friend views are told about the change, including for types other than 0 and 1.
            DialogFriendsPanel.mInstance.OnLine(playerID, type);
            ContactController.My.OnLine(playerID, type);
        }
    }

    
}
