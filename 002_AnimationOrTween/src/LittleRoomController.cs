/*
 * Runs the four-seat waiting room before a match, using the room's and each player's Photon custom
 * properties as shared state and RPCs on this view to keep clients in step. The master client
 * seeds the room with "MapNum", "IsRandom" and "PositionInfo", an '&'-joined string of four 0/1
 * seat flags. Every other client waits for "MapNum" and then asks the master for a free seat.
 * Ready states are broadcast with ShowIsReady, and the master keeps adding robots in the
 * background until the game begins. Its Begin button either loads the game directly or sends a
 * matching request, whose reply in OnRoomMatching decides which scene every client loads.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DB.Model;
using Object = UnityEngine.Object;
public class LittleRoomController : Photon.MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the static LeaveRoomReset reaches the master's seat bookkeeping through it.
	/// </summary>
	public static LittleRoomController mInstance;
	public GameObject position0;
	public GameObject position1;
	public GameObject position2;
	public GameObject position3;
	public GameObject button_Begin;
	public GameObject button_Setting;
	public GameObject button_Maps;
	public GameObject panel_Maps;
	public GameObject button_invite;
	public UISprite mapSelected;
	public LittleRoomShow roomShow0;
	public LittleRoomShow roomShow1;
	public LittleRoomShow roomShow2;
	public LittleRoomShow roomShow3;
	public UILabel label_MapName;
	/// <summary>
	/// Seat index 0-3, sent as the slot number in ready broadcasts; -1 means no seat is known yet.
	/// </summary>
	public int myPosition=-1;
	/// <summary>
	/// Indexed by map number, with index 0 shown when the map is random; ChangeMap ignores any
	/// number outside this list.
	/// </summary>
	public List<string> name_sprite=new List<string>();
	public List<string> name_map=new List<string>();
	/// <summary>
	/// Room name from the last matching reply: "0" means no match, this room's name means this room
	/// hosts, and any other name is the room to join.
	/// </summary>
	private string roomName_Second;
	/// <summary>
	/// Covers seat 3, which non-FB rooms start as taken ("1&amp;0&amp;0&amp;1"), so it is shown
	/// only outside FB mode.
	/// </summary>
	public GameObject sprite_position3Deny;
	public UISprite sprite_beginback;
	public UILabel label_Begin;
	/// <summary>
	/// Ready toggle of a non-master client only; the master is always shown as ready.
	/// </summary>
	private bool isReady;
	/// <summary>
	/// True from CountBegin until RoomReWait; while set, CheckAdd stops and a newly promoted master
	/// adds no robots.
	/// </summary>
	public bool isGemeBegin;
	/// <summary>
	/// Set when CheckAdd requests a robot; while true the CheckAdd loop exits.
	/// </summary>
	public bool isRequestRobot;
	readonly object _rpcLock = new object ();
	readonly object _positionLock = new object ();
	private void Awake ()
	{
		mInstance = this;
	}

	private void Start ()
	{
		// Resumes network message dispatch, which the scene-switching RPCs in this class pause
		// before loading a level.
		PhotonNetwork.isMessageQueueRunning = true;
		if (button_Begin) {
			UIEventListener.Get (button_Begin).onClick += ButtonBeginClick;
		}
		if (button_Setting) {
			UIEventListener.Get (button_Setting).onClick += ButtonSettingClick;
		}
		if (button_Maps) {
			UIEventListener.Get (button_Maps).onClick += ButtonMapslClick;
		}
		if (button_invite) {
			UIEventListener.Get (button_invite).onClick += InvitelClick;
		}
		if (position0) {
			UIEventListener.Get (position0).onClick += Position0Click;
		}
		if (position1) {
			UIEventListener.Get (position1).onClick += Position1Click;
		}
		if (position2) {
			UIEventListener.Get (position2).onClick += Position2Click;
		}
		if (position3) {
			UIEventListener.Get (position3).onClick += Position3Click;
		}
		if (UpButtonsController.mInstance) {
			UpButtonsController.mInstance.Show ();
		}
		AudioController.PlayMusic ("S_Room_01");

		// Matches the seat string written in EnterRoom: FB rooms leave seat 3 open, other rooms
		// block it.
		if (Manager.Player.IsFB) {
			sprite_position3Deny.SetActive (false);
		} else {
			sprite_position3Deny.SetActive (true);
		}
		
	}

	/// <summary>
	/// Must run after the room is joined: it spawns this client's RoomShow object and then either
	/// seeds the room state (master) or waits for it and asks the master for a seat (others).
	/// </summary>
	public IEnumerator EnterRoom ()
	{
		LevelUpAni.mIns.EnterGame ();
		WaitRota.mInstance.Hide ();
		// Instantiation data for RoomShow; index 7 carries the player ID, and robot data arrays
		// are matched on the same index in KickOut.
		object[] objs = new object[17];
		objs [0] = Manager.Player.Gender;
		objs [1] = PlayerInfo._weaponType;
		objs [2] = PlayerInfo.weaponHas;
		objs [3] = PlayerInfo.equipmentHas;
		objs [4] = Manager.Player.NeckName;
		objs [5] = BaseAttributes.UserLevel;
		objs [6] = Manager.Player.Sociaty;
		objs [7] = Manager.Player.ID;
		objs [8] = PlayerInfo.partical_string;
		objs [9] = BaseAttributes.VIPIconName;
		objs [10] = BaseAttributes.ExtraMobilityIconName;
		objs [11] = BaseAttributes.DoubleExpIconName;
		objs [12] = Manager.Player.SociatySkillPlus.MobilityPlus;
		objs [13] = Manager.Player.SociatySkillPlus.SmithyPlus;
		objs [14] = Manager.Player.SociatySkillPlus.ExpPlus;
		objs [15] = Manager.Player.SociatySkillPlus.GoldPlus;
		objs [16] = Manager.Player.SociatyLevel;
		// Only the room's creator runs this branch, so the robot list from any earlier room is
		// cleared before new robots can be added.
		if (PhotonNetwork.isMasterClient) {
			RobotManager.mInstance.robot_list.Clear ();
			PhotonNetwork.Instantiate ("RoomShow", transform.position, Quaternion.identity, 0, objs);
			//random
			PlayerInfo.mapNum = UnityEngine.Random.Range (1, 10);
			Hashtable _ht = new Hashtable ();
			_ht.Add ("MapNum", PlayerInfo.mapNum);
			_ht.Add ("IsRandom", true);
			// Seat 0 is the master's own seat; in non-FB rooms seat 3 is also marked taken so that
			// only three seats can be handed out.
			if (Manager.Player.IsFB) {
				_ht.Add ("PositionInfo", "1&0&0&0");
			} else {
				_ht.Add ("PositionInfo", "1&0&0&1");
			}
			
			PhotonNetwork.room.SetCustomProperties (_ht);

			label_Begin.text = "开始";
			// The master marks seat 0 ready as the room leader, so the count in ButtonBeginClick
			// includes it.
			SetIsReady (0, true, true);
			if (!Manager.Player.IsFB) {
				AutoAddRobot ();
			} 
			if (panel_Maps) {
				panel_Maps.GetComponent<LittleRoomMapSelect> ().onMapSelect += OnMapSelct;
			}
		} else {
			PhotonNetwork.Instantiate ("RoomShow", transform.position, Quaternion.identity, 1, objs);
			// Yields one frame at a time until the master's room properties arrive; if "MapNum"
			// never appears, this loop never ends.
			while (!PhotonNetwork.room.customProperties.ContainsKey("MapNum")) {
				yield return 1;
			}
			PlayerInfo.mapNum = (int)PhotonNetwork.room.customProperties ["MapNum"];
			// For a random map the default display stays, since ChangeMap is only called for a
			// chosen map.
			if (!(bool)PhotonNetwork.room.customProperties ["IsRandom"]) {
				ChangeMap (PlayerInfo.mapNum);
			}
			isReady = false;
			sprite_beginback.spriteName = "GUI_Botton_Orange";
			label_Begin.text = "准备";
			// Asks the master to re-broadcast the ready marks already set, so this client's seat
			// panels catch up.
			photonView.RPC ("GetReadyPlayerFromMaster", PhotonTargets.MasterClient);	
		}

		// The master writes its own seat data directly; other clients only publish ID and leader
		// flag and get "position", "group" and "userlever" written by the master in SetPosition.
		if (PhotonNetwork.isMasterClient) {
			Hashtable _ht = new Hashtable ();
			_ht.Add ("group", 0);
			_ht.Add ("position", 0);
			_ht.Add ("userlever", BaseAttributes.UserLevel);
			_ht.Add ("ID", Manager.Player.ID);
			_ht.Add ("isRoomLeader", true);
			PhotonNetwork.player.SetCustomProperties (_ht);
			myPosition = 0;
		} else {
			Hashtable _info =new Hashtable ();
			_info.Add("ID",Manager.Player.ID);
			_info.Add("isRoomLeader",false);
			PhotonNetwork.player.SetCustomProperties (_info);
			GetPositionFromMaster ();	
		}
	}

	/// <summary>
	/// Runs on a non-master client; the master answers through SetPosition with a seat or with
	/// JoinRoomFail.
	/// </summary>
	void GetPositionFromMaster ()
	{
		photonView.RPC ("SetPosition", PhotonTargets.MasterClient, PhotonNetwork.player);

	}

	/// <summary>
	/// Runs on the master: takes the first free seat and writes it into the requester's properties,
	/// or tells the requester to leave when all four flags are set.
	/// </summary>
	[RPC]
	private void SetPosition (PhotonPlayer requestPlayer)
	{
		lock (_rpcLock) {
			Hashtable _ht = new Hashtable ();
			myPosition = RequestPosition ();
			print (myPosition);
			if (myPosition == -1) {
				photonView.RPC ("JoinRoomFail", requestPlayer);
			} else {
				_ht.Add ("position", myPosition);
				_ht.Add ("group", 0);
				_ht.Add ("userlever", BaseAttributes.UserLevel);
				requestPlayer.SetCustomProperties (_ht);
			}
		}
	}
	
	/// <summary>
	/// Sent only to the player who found no free seat: shows a tip, returns to the lobby or FB
	/// scene, and clears the FB room lock flag.
	/// </summary>
	[RPC]
	void JoinRoomFail ()
	{
		TextTip.mInstance.Show ("加入房间失败,返回大厅!");
		LeaveRoomToLobby ();
		if (FBRoomsController.mIns != null) {
			FBRoomsController.mIns.fbroomlock = false;
		}
	}

	/// <summary>
	/// Claims the first "0" flag and writes the string back. Example: "1&amp;0&amp;0&amp;1" returns
	/// 1 and stores "1&amp;1&amp;0&amp;1"; the next call returns 2 and stores
	/// "1&amp;1&amp;1&amp;1"; after that it returns -1 and writes nothing. A room without
	/// "PositionInfo" also gives -1.
	/// </summary>
	public int RequestPosition ()
	{
		lock (_positionLock) {
			int count = -1;
			if (PhotonNetwork.room != null) {
				print ("POS----" + PhotonNetwork.room.customProperties ["PositionInfo"]);
				if (!PhotonNetwork.room.customProperties.ContainsKey ("PositionInfo")) {
					return count;
				}
				string[] positionsInfo = ((string)PhotonNetwork.room.customProperties ["PositionInfo"]).Split ('&');
				for (int i=0; i<positionsInfo.Length; i++) {
					if (positionsInfo [i] == "0") {
						count = i;
						positionsInfo [i] = "1";
						break;
					}
				}
				if (count != -1) {
					// The string is rebuilt from exactly four entries, so "PositionInfo" must
					// always hold four flags.
					string positions = positionsInfo [0] + "&" + positionsInfo [1] + "&" + positionsInfo [2] + "&" + positionsInfo [3];
					Hashtable _ht = new Hashtable ();
					_ht.Add ("PositionInfo", positions);
					PhotonNetwork.room.SetCustomProperties (_ht);
					print ("POS------" + PhotonNetwork.room.customProperties ["PositionInfo"].ToString ());
				}
			} 
			return count;
		}
	}
	
	/// <summary>
	/// For the master this starts the match once every occupied seat is ready; for anyone else it
	/// toggles their own ready mark.
	/// </summary>
	void ButtonBeginClick (GameObject go)
	{
		if (PlayerInfo.isTutorials) {
			Manager.Tutorials.SerPrefs ();
		}
		if (PhotonNetwork.isMasterClient) {
			// Ready marks are counted across the four seat panels and must equal humans plus
			// robots. Example: 2 players and 1 robot need 3 ready panels, and the master's own
			// panel is always one of them.
			if (CheckReadyNum () == PhotonNetwork.room.playerCount + RobotManager.mInstance.robot_list.Count) {
				// FB mode skips matching: the room is marked begun and closed, and every client
				// loads the game at once.
				if (Manager.Player.IsFB) {
					Hashtable _ht = new Hashtable ();
					_ht.Add ("isGameBegin", true);
					PhotonNetwork.room.SetCustomProperties (_ht);
					BeginLoadApplication ("GameLoading", PlayerInfo.totalPlayerCount);
					photonView.RPC ("BeginLoadApplication", PhotonTargets.Others, "GameLoading", PlayerInfo.totalPlayerCount);
					PhotonNetwork.room.open = false;
					if (EventController.mInstance != null) {
						EventController.mInstance.Battle ("PVE");	
					}
				} else {
					Hashtable _ht = new Hashtable ();
					int _level = 0;
					// Keys are the Photon player IDs with empty values, sent together with the
					// counts in the matching request.
					foreach (PhotonPlayer player in PhotonNetwork.playerList) {
						_ht.Add (player.ID, "");
						_level += (int)player.customProperties ["userlever"];
					}
					_ht.Add ("PlayerCount", PhotonNetwork.room.playerCount);
					_ht.Add ("RobotCount", RobotManager.mInstance.robot_list.Count);
					// Integer average of the players' "userlever" values, e.g. levels 10 and 13
					// give 23 / 2 = 11.
					_level = _level / PhotonNetwork.playerList.Length;
					PhotonChatNetwork.RoomMatching (PhotonNetwork.room.name, 1, 0, _ht, _level);
					// Starts the 30-second countdown here and on every other client while the
					// matching request is pending.
					CountBegin ();
					photonView.RPC ("CountBegin", PhotonTargets.Others);
					Hashtable ht =new Hashtable();
					ht.Add("isGameBegin",true);
					PhotonNetwork.room.SetCustomProperties (ht);
					PhotonNetwork.room.open = false;
					// A previously stored room is cleared before the four entries are added again.
					if (PlayerInfo.lastRoomInfo.ContainsKey ("roomID")) {
						PlayerInfo.lastRoomInfo.Clear ();
					}
					PlayerInfo.lastRoomInfo.Add ("roomName", PhotonNetwork.room.customProperties ["roomName"]);
					PlayerInfo.lastRoomInfo.Add ("password", PhotonNetwork.room.customProperties ["password"]);
					PlayerInfo.lastRoomInfo.Add ("turnTime", PhotonNetwork.room.customProperties ["turnTime"]);
					PlayerInfo.lastRoomInfo.Add ("roomID", PhotonNetwork.room.customProperties ["roomID"]);
					if (EventController.mInstance != null) {
						EventController.mInstance.Battle ("PVP");	
					}
				}
			} else {
				print (CheckReadyNum ());
				print (PhotonNetwork.room.playerCount);
				print (RobotManager.mInstance.robot_list.Count);
				TextTip.mInstance.Show ("有没准备好的玩家！");
			}
		} else {
			// Flips the local flag, swaps the button look and broadcasts the new mark for this
			// client's seat.
			if (isReady) {
				isReady = false;
				sprite_beginback.spriteName = "GUI_Botton_Orange";
				label_Begin.text = "准备";
				
				SetIsReady (myPosition, isReady, false);
			} else {
				isReady = true;
				sprite_beginback.spriteName = "GUI_Botton_Pupple";
				label_Begin.text = "取消";
				
				SetIsReady (myPosition, isReady, false);
			}
		}
		
	}
	
	/// <summary>
	/// Locks input and shows the countdown; every client running it also starts a 30-second timer
	/// that resets the room through RoomReWait if no match arrives first.
	/// </summary>
	[RPC]
	void CountBegin ()
	{
		isGemeBegin = true;
		StartCoroutine (CheckReWait (30));
		CantClickController.CanBeClick (false);
		if (CountDown.mInstance) {
			CountDown.mInstance.Show (true, 1);
		}
	}
	
	/// <summary>
	/// Broadcasts to all clients, including this one, once the wait has passed.
	/// </summary>
	IEnumerator CheckReWait (float _time)
	{
		yield return new WaitForSeconds (_time);
		photonView.RPC ("RoomReWait", PhotonTargets.All);
	}
	
	/// <summary>
	/// Undoes CountBegin; the master also reopens the room, clears "isGameBegin" and restarts robot
	/// filling.
	/// </summary>
	[RPC]
	void RoomReWait ()
	{
		CantClickController.CanBeClick (true);
		if (CountDown.mInstance) {
			CountDown.mInstance.Stop ();
		}
		isGemeBegin = false;
		if (PhotonNetwork.isMasterClient) {
			Hashtable _ht = new Hashtable ();
			_ht.Add ("isGameBegin", false);
			PhotonNetwork.room.SetCustomProperties (_ht);
			PhotonNetwork.room.open = true;
			AutoAddRobot ();
		}
		
	}
	
	/// <summary>
	/// Handles the matching reply, whose "RoomName" decides where this room's players go.
	/// "PlayerCount" and "RobotCount" in the reply are the other room's counts.
	/// </summary>
	void OnRoomMatching (Hashtable t)
	{
		roomName_Second = t ["RoomName"].ToString ();
		// No match: the total is this room's own players, and robots are requested to fill up to
		// it.
		if (roomName_Second == "0") {
			
			PlayerInfo.totalPlayerCount = PhotonNetwork.room.playerCount;
			RobotManager.AddRobot (1, PhotonNetwork.room.playerCount + RobotManager.mInstance.robot_list.Count);
		} else if (roomName_Second == PhotonNetwork.room.name) {//this two one begin Game
			
			// This room hosts the merged game: the master widens maxPlayers to both rooms'
			// players, records the combined robot count, clears spawned objects and buffered RPCs,
			// and reopens the room so the other room's players can join.
			if (PhotonNetwork.isMasterClient) {
				
				// Example: 2 players here and "PlayerCount" 1 in the reply give a total and
				// maxPlayers of 3.
				PlayerInfo.totalPlayerCount = PhotonNetwork.room.playerCount + int.Parse (t ["PlayerCount"].ToString ());
				print (PlayerInfo.totalPlayerCount + "+PlayerInfo.totalPlayerCount" + int.Parse (t ["RobotCount"].ToString ()));
				PhotonNetwork.room.maxPlayers = PlayerInfo.totalPlayerCount;
				Hashtable _ht = new Hashtable ();
				_ht.Add ("robotCount", RobotManager.mInstance.robot_list.Count + int.Parse (t ["RobotCount"].ToString ()));
				PhotonNetwork.room.SetCustomProperties (_ht);
				PhotonNetwork.RemoveAllInstantiatedObjects ();
				PhotonNetwork.RemoveAllBufferedMessages ();
				PhotonNetwork.room.open = true;
			}
			BeginLoadApplication ("GameLoading", PlayerInfo.totalPlayerCount);
			photonView.RPC ("BeginLoadApplication", PhotonTargets.Others, "GameLoading", PlayerInfo.totalPlayerCount);
		} else {
			// The other room hosts: every client here stores its name and loads the game scene
			// with the combined player total.
			PlayerInfo.totalPlayerCount = PhotonNetwork.room.playerCount + int.Parse (t ["PlayerCount"].ToString ());
			SetJoinOtherGameObject (roomName_Second, PlayerInfo.totalPlayerCount);
			photonView.RPC ("SetJoinOtherGameObject", PhotonTargets.Others, roomName_Second, PlayerInfo.totalPlayerCount);
		}
	}

	/// <summary>
	/// Public entry point that sends every client into the game scene with the current total player
	/// count.
	/// </summary>
	public void RobotLoadOver ()
	{
		BeginLoadApplication ("GameLoading", PlayerInfo.totalPlayerCount);
		photonView.RPC ("BeginLoadApplication", PhotonTargets.Others, "GameLoading", PlayerInfo.totalPlayerCount);
	}
	/// <summary>
	/// Marks this client as staying in this room's match and pauses message dispatch so that no RPC
	/// is handled while the level loads.
	/// </summary>
	[RPC]
	void BeginLoadApplication (string _name, int _totalPlayerCount)
	{
		PlayerInfo.isMasterRoom = true;
		PhotonNetwork.isMessageQueueRunning = false;
		PlayerInfo.totalPlayerCount = _totalPlayerCount;
		
		Application.LoadLevel (_name);
	}
	
	/// <summary>
	/// Stores the room to join under "MatchSceneName" for the loading scene and marks this client
	/// as not staying in its own room.
	/// </summary>
	[RPC]
	void SetJoinOtherGameObject (string name, int _totalPlayerCount)
	{
		PlayerInfo.isMasterRoom = false;
		PlayerPrefs.SetString ("MatchSceneName", name);
		Application.LoadLevel ("GameLoading");
		PhotonNetwork.isMessageQueueRunning = false;
		PlayerInfo.totalPlayerCount = _totalPlayerCount;
	}

	void ButtonSettingClick (GameObject go)
	{
		// Only a non-FB master may open the room settings.
		if (!Manager.Player.IsFB && PhotonNetwork.isMasterClient)
			LittleRoomSettingController.mInstance.SettingShow (true);
	}
	
	public void SetRoomProperty (Hashtable _ht)
	{
		PhotonNetwork.room.SetCustomProperties (_ht);
	}

	void ButtonMapslClick (GameObject go)
	{
		if (PhotonNetwork.isMasterClient)
			LittleRoomMapSelect.mInstance.Show ();
	}
	
	void InvitelClick (GameObject go)
	{
		if (DialogFriendsPanel.mInstance != null) {
			DialogFriendsPanel.mInstance.Show ();
		}
	}
	
	/// <summary>
	/// Map 0 stands for random; a real map number is written as given, and random rolls 1 to 9 into
	/// "MapNum".
	/// </summary>
	void OnMapSelct (int _num)
	{
		if (_num != 0) {
			Hashtable _ht = new Hashtable ();
			_ht.Add ("MapNum", _num);
			_ht.Add ("IsRandom", false);
			PhotonNetwork.room.SetCustomProperties (_ht);
		} else {
			Hashtable _ht = new Hashtable ();
			_ht.Add ("MapNum", UnityEngine.Random.Range (1, 10));
			_ht.Add ("IsRandom", true);
			PhotonNetwork.room.SetCustomProperties (_ht);
		}
		// The properties go first, so that every player's ChangeMap finds the random map in them.
		photonView.RPC ("ChangeMap", PhotonTargets.All, _num);
	}
	
	/// <summary>
	/// Hides the map picker and shows the map's sprite and name; for 0 the actual map number is
	/// read back from "MapNum".
	/// </summary>
	[RPC]
	void ChangeMap (int _num)
	{
		if (_num < 0 || _num >= name_sprite.Count) {
			return;
		}
		mapSelected.spriteName = name_sprite [_num];
		LittleRoomMapSelect.mInstance.Hide ();
		if (label_MapName && _num < name_map.Count) {
			label_MapName.text = name_map [_num];
		}
		if (_num != 0) {
			PlayerInfo.mapNum = _num;
		} else {
			PlayerInfo.mapNum = (int)PhotonNetwork.room.customProperties ["MapNum"];
		}
	}
	
	/// <summary>
	/// Routes a RoomShow's spawn data to the panel of seat num; numbers outside 0-3 are ignored.
	/// </summary>
	public void SetRoomShow (int num, object[] info, GameObject go)
	{
		if (num == 0) {
			roomShow0.SetShow (info, go);
		} else if (num == 1) {
			roomShow1.SetShow (info, go);
		} else if (num == 2) {
			roomShow2.SetShow (info, go);
		} else if (num == 3) {
			roomShow3.SetShow (info, go);
		}
	}
	
	/// <summary>
	/// Broadcasts to all clients, this one included, so the local panel updates through the same
	/// RPC.
	/// </summary>
	public void SetIsReady (int num, bool _isReady, bool _isMastClient)
	{
		photonView.RPC ("ShowIsReady", PhotonTargets.All, num, _isReady, _isMastClient);
	}

	[RPC]
	void ShowIsReady (int num, bool _isReady, bool _isMastClient)
	{
		if (num == 0) {
			roomShow0.IsReady (_isReady, _isMastClient);
		} else if (num == 1) {
			roomShow1.IsReady (_isReady, _isMastClient);
		} else if (num == 2) {
			roomShow2.IsReady (_isReady, _isMastClient);
		} else if (num == 3) {
			roomShow3.IsReady (_isReady, _isMastClient);
		}
	}
	
	/// <summary>
	/// Hides the panel of the given seat; other numbers do nothing.
	/// </summary>
	public void HideRoomShow (int num)
	{
		if (num == 0) {
			roomShow0.HideShow ();
		}
		if (num == 1) {
			roomShow1.HideShow ();
		}
		if (num == 2) {
			roomShow2.HideShow ();
		}
		if (num == 3) {
			roomShow3.HideShow ();
		}
	}

	#region RoomShow Click
	/// <summary>
	/// Clicking an occupied seat opens the player card for one's own seat, or the kick/info menu
	/// for someone else's with the master flag passed on; an empty seat does nothing. Positions 1-3
	/// repeat this pattern.
	/// </summary>
	public void Position0Click (GameObject go)
	{
		if (roomShow0.player != null && PhotonNetwork.isMasterClient) {
			if (Manager.Player.ID == roomShow0.ID) {//means myself
				PlayerShow.mInstance.Initial (Mathf.Abs (roomShow0.ID), roomShow0.player, roomShow0.label_Name.text);
				PlayerShow.mInstance.gameObject.transform.localPosition = new Vector3 (0, 0, -200);
			} else {//means others
				KickPlayerController.mInstance.Show (roomShow0.transform.localPosition, 0, PhotonNetwork.isMasterClient, roomShow0.ID);
			}
		} else if (roomShow0.player != null && !PhotonNetwork.isMasterClient) {
			
			if (roomShow0.ID == Manager.Player.ID) {
				PlayerShow.mInstance.Initial (Mathf.Abs (roomShow0.ID), roomShow0.player, roomShow0.label_Name.text);
				PlayerShow.mInstance.gameObject.transform.localPosition = new Vector3 (0, 0, -200);
			} else {
				KickPlayerController.mInstance.Show (roomShow0.transform.localPosition, 0, PhotonNetwork.isMasterClient, roomShow0.ID);
			}
		}
	}
	
	public void Position1Click (GameObject go)
	{
		if (roomShow1.player != null && PhotonNetwork.isMasterClient) {
			if (Manager.Player.ID == roomShow1.ID) {//means myself
				PlayerShow.mInstance.Initial (Mathf.Abs (roomShow1.ID), roomShow1.player, roomShow1.label_Name.text);
				PlayerShow.mInstance.gameObject.transform.localPosition = new Vector3 (0, 0, -200);
			} else {
				KickPlayerController.mInstance.Show (roomShow1.transform.localPosition, 1, PhotonNetwork.isMasterClient, roomShow1.ID);
			}
		} else if (roomShow1.player != null && !PhotonNetwork.isMasterClient) {
			if (roomShow1.ID == Manager.Player.ID) {
				PlayerShow.mInstance.Initial (Mathf.Abs (roomShow1.ID), roomShow1.player, roomShow1.label_Name.text);
				PlayerShow.mInstance.gameObject.transform.localPosition = new Vector3 (0, 0, -200);
			} else {
				KickPlayerController.mInstance.Show (roomShow1.transform.localPosition, 1, PhotonNetwork.isMasterClient, roomShow1.ID);
			}
		}
	}
	
	public void Position2Click (GameObject go)
	{
		if (roomShow2.player != null && PhotonNetwork.isMasterClient) {
			if (Manager.Player.ID == roomShow2.ID) {//means myself
				PlayerShow.mInstance.Initial (Mathf.Abs (roomShow2.ID), roomShow2.player, roomShow2.label_Name.text);
				PlayerShow.mInstance.gameObject.transform.localPosition = new Vector3 (0, 0, -200);
			} else {
				KickPlayerController.mInstance.Show (roomShow2.transform.localPosition, 2, PhotonNetwork.isMasterClient, roomShow2.ID);
			}
		} else if (roomShow2.player != null && !PhotonNetwork.isMasterClient) {
			
			if (roomShow2.ID == Manager.Player.ID) {
				PlayerShow.mInstance.Initial (Mathf.Abs (roomShow2.ID), roomShow2.player, roomShow2.label_Name.text);
				PlayerShow.mInstance.gameObject.transform.localPosition = new Vector3 (0, 0, -200);
			} else {
				KickPlayerController.mInstance.Show (roomShow2.transform.localPosition, 2, PhotonNetwork.isMasterClient, roomShow2.ID);
			}
		}
	}

	public void Position3Click (GameObject go)
	{
		if (roomShow3.player != null && PhotonNetwork.isMasterClient) {
			if (Manager.Player.ID == roomShow3.ID) {//means myself
				PlayerShow.mInstance.Initial (Mathf.Abs (roomShow3.ID), roomShow3.player, roomShow3.label_Name.text);
				PlayerShow.mInstance.gameObject.transform.localPosition = new Vector3 (0, 0, -200);
			} else {
				KickPlayerController.mInstance.Show (roomShow3.transform.localPosition, 3, PhotonNetwork.isMasterClient, roomShow3.ID);
			}
		} else if (roomShow3.player != null && !PhotonNetwork.isMasterClient) {
			
			if (roomShow3.ID == Manager.Player.ID) {
				PlayerShow.mInstance.Initial (Mathf.Abs (roomShow3.ID), roomShow3.player, roomShow3.label_Name.text);
				PlayerShow.mInstance.gameObject.transform.localPosition = new Vector3 (0, 0, -200);
			} else {
				KickPlayerController.mInstance.Show (roomShow3.transform.localPosition, 3, PhotonNetwork.isMasterClient, roomShow3.ID);
			}
		}
	}
	
	/// <summary>
	/// Opens the player card for the seat index given; the ID is shown as its absolute value
	/// because robot IDs are negative.
	/// </summary>
	public void GetPlayerInfo (int _id)
	{
		if (_id == 0) {
			PlayerShow.mInstance.Initial (Mathf.Abs (roomShow0.ID), roomShow0.player, roomShow0.label_Name.text);
			PlayerShow.mInstance.gameObject.transform.localPosition = new Vector3 (0, 0, -200);
		} else if (_id == 1) {
			PlayerShow.mInstance.Initial (Mathf.Abs (roomShow1.ID), roomShow1.player, roomShow1.label_Name.text);
			PlayerShow.mInstance.gameObject.transform.localPosition = new Vector3 (0, 0, -200);
		} else if (_id == 2) {
			PlayerShow.mInstance.Initial (Mathf.Abs (roomShow2.ID), roomShow2.player, roomShow2.label_Name.text);
			PlayerShow.mInstance.gameObject.transform.localPosition = new Vector3 (0, 0, -200);
		} else if (_id == 3) {
			PlayerShow.mInstance.Initial (Mathf.Abs (roomShow3.ID), roomShow3.player, roomShow3.label_Name.text);
			PlayerShow.mInstance.gameObject.transform.localPosition = new Vector3 (0, 0, -200);
		}
	}
	
	/// <summary>
	/// Looks up the ID on the seat, which stays 0 when the seat is empty, and broadcasts the kick.
	/// </summary>
	public void KickPlayerOut (int _positionID)
	{
		int _ID = 0;
		if (_positionID == 0 && roomShow0.player != null) {
			_ID = roomShow0.ID;
		} else if (_positionID == 1 && roomShow1.player != null) {
			_ID = roomShow1.ID;
		} else if (_positionID == 2 && roomShow2.player != null) {
			_ID = roomShow2.ID;
		} else if (_positionID == 3 && roomShow3.player != null) {
			_ID = roomShow3.ID;
		}

		// A negative ID is a robot; since CheckAdd lowers maxPlayers for each robot, kicking one
		// gives the human slot back.
		if(_ID<0){
			PhotonNetwork.room.maxPlayers++;
		}
		
		KickPlayerOut (_ID, _positionID);
	}


	/// <summary>
	/// Appends one robot on every other client through the object[] overload of AddRobot.
	/// </summary>
	public void NoticeAddRobot (object[] _objs)
	{
		photonView.RPC ("AddRobot", PhotonTargets.Others, _objs);
	}
	/// <summary>
	/// Appends a single robot built from its data array to this client's list.
	/// </summary>
	[RPC]
	void AddRobot (object[] _objs)
	{
		Robot robot = new Robot ();
		robot.objs = _objs;
		RobotManager.mInstance.robot_list.Add (robot);
		
	}

	/// <summary>
	/// Broadcasts the kick, so every client removes the robot and empties the panel itself.
	/// </summary>
	public void KickPlayerOut (int _ID, int _positionID)
	{
		photonView.RPC ("KickOut", PhotonTargets.All, _ID, _positionID);
	}
	
	/// <summary>
	/// Negative IDs are robots, found by the ID at index 7 of their data; the "robotCount" property
	/// is updated from the list after removal.
	/// </summary>
	[RPC]
	public void KickOut (int _ID, int _positionID)
	{
		if (_ID < 0) {
			Robot temp = null;
			foreach (Robot r in RobotManager.mInstance.robot_list) {
				if ((int)r.objs [7] == _ID) {
					temp = r;
					break;
				}
			}
			if (temp != null) {
				RobotManager.mInstance.robot_list.Remove (temp);
				Hashtable _ht = new Hashtable ();
				_ht.Add ("robotCount", RobotManager.mInstance.robot_list.Count);
				PhotonNetwork.room.SetCustomProperties (_ht);
			} else {
				print ("no this id of r");
			}
			// Only the master frees the robot's seat flag; a seat number outside the split string
			// is left unchanged.
			if (PhotonNetwork.isMasterClient) {
				string[] positionsInfo = ((string)PhotonNetwork.room.customProperties ["PositionInfo"]).Split ('&');
				if (_positionID >= 0 && _positionID < positionsInfo.Length) {
					positionsInfo [_positionID] = "0";
				}
				string positions = positionsInfo [0] + "&" + positionsInfo [1] + "&" + positionsInfo [2] + "&" + positionsInfo [3];
				Hashtable _ht = new Hashtable ();
				_ht.Add ("PositionInfo", positions);
				PhotonNetwork.room.SetCustomProperties (_ht);
			}
			
		}
		
		// The seat panel is kicked for humans and robots alike.
		if (_positionID == 0) {
			roomShow0.KickPlayer ();
		} else if (_positionID == 1) {
			roomShow1.KickPlayer ();
		} else if (_positionID == 2) {
			roomShow2.KickPlayer ();
		} else if (_positionID == 3) {
			roomShow3.KickPlayer ();
		}
		
	}
	
	/// <summary>
	/// Counts the seat panels showing ready, 0 to 4.
	/// </summary>
	int CheckReadyNum ()
	{
		int _num = 0;
		if (roomShow0.isReady) {
			_num++;
		}
		if (roomShow1.isReady) {
			_num++;
		}
		if (roomShow2.isReady) {
			_num++;
		}
		if (roomShow3.isReady) {
			_num++;
		}
		return _num;
	}
	
	/// <summary>
	/// Re-broadcasts the ready seats, flagging as master the seat whose ID equals this client's own
	/// "ID" property; it is called on the master, or on a client just promoted to master.
	/// </summary>
	void CheckReadyPlayer ()
	{
		if (roomShow0.isReady) {
			if (roomShow0.ID != (int)PhotonNetwork.player.customProperties ["ID"]) {
				photonView.RPC ("ShowIsReady", PhotonTargets.All, 0, true, false);
			} else {
				photonView.RPC ("ShowIsReady", PhotonTargets.All, 0, true, true);
			}
		}
		if (roomShow1.isReady) {
			if (roomShow1.ID != (int)PhotonNetwork.player.customProperties ["ID"]) {
				photonView.RPC ("ShowIsReady", PhotonTargets.All, 1, true, false);
			} else {
				photonView.RPC ("ShowIsReady", PhotonTargets.All, 1, true, true);
			}
		}
		if (roomShow2.isReady) {
			if (roomShow2.ID != (int)PhotonNetwork.player.customProperties ["ID"]) {
				photonView.RPC ("ShowIsReady", PhotonTargets.All, 2, true, false);
			} else {
				photonView.RPC ("ShowIsReady", PhotonTargets.All, 2, true, true);
			}
		}
		if (roomShow3.isReady) {
			if (roomShow3.ID != (int)PhotonNetwork.player.customProperties ["ID"]) {
				photonView.RPC ("ShowIsReady", PhotonTargets.All, 3, true, false);
			} else {
				photonView.RPC ("ShowIsReady", PhotonTargets.All, 3, true, true);
			}
		}
	}
	
	/// <summary>
	/// Requested by a newly entered client in EnterRoom.
	/// </summary>
	[RPC]
	void GetReadyPlayerFromMaster ()
	{
		CheckReadyPlayer ();
	}
	
	/// <summary>
	/// On the newly promoted master it takes over the leader's work: ready marks, robot filling
	/// unless the game has begun, and map selection events.
	/// </summary>
	void OnMasterClientSwitched (PhotonPlayer newMasterClient)
	{
		if (PhotonNetwork.isMasterClient) {
			StartCoroutine (MasterClientSwitched ());
			if (!isGemeBegin) {
				AutoAddRobot ();
			}
			if (panel_Maps) {
				panel_Maps.GetComponent<LittleRoomMapSelect> ().onMapSelect += OnMapSelct;
			}
		}
	}
	
	/// <summary>
	/// After a short delay it marks its own seat ready as leader, turns the button into the start
	/// button and re-sends every ready mark.
	/// </summary>
	IEnumerator MasterClientSwitched ()
	{
		print ("MasterClientSwitched");
		yield return new WaitForSeconds (0.2f);
		SetIsReady (myPosition, true, true);
		label_Begin.text = "开始";
		sprite_beginback.spriteName = "GUI_Botton_Orange";
		label_Begin.MakePixelPerfect ();
		CheckReadyPlayer ();
	}
	
	/// <summary>
	/// FB mode just leaves and loads the FB scene; otherwise it shows the lobby, drops the robots,
	/// unhooks the map events and leaves through LeaveRoomReset.
	/// </summary>
	public void LeaveRoomToLobby ()
	{
		if (Manager.Player.IsFB) {
			//FBScene
			PhotonNetwork.LeaveRoom ();
			Application.LoadLevelAsync ("FBScene");
		} else {
			
			MainPanelController.ShowLobby ();
			LobbyController.sceneStatus = SceneStatus.lobby;
			LobbyController.mInstance.AddLobbyAvartar ();
			RobotManager.mInstance.robot_list.Clear ();
			if (panel_Maps) {
				panel_Maps.GetComponent<LittleRoomMapSelect> ().onMapSelect -= OnMapSelct;
			}
			LeaveRoomReset ();
		}
	}

	/// <summary>
	/// Tells the master to free this client's seat while still in the room, clears this player's
	/// room properties and then leaves.
	/// </summary>
	public static void LeaveRoomReset ()
	{
		print ("LeaveRoomReset********0***");
		// The seat is freed only when an instance exists, a room is joined and "position" holds an
		// int.
		if(mInstance != null&&PhotonNetwork.room!=null&&PhotonNetwork.player.customProperties ["position"] is int){
			print ("LeaveRoomReset********0***"+(int)PhotonNetwork.player.customProperties ["position"]);
			mInstance.NoticeMasterSetPosition((int)PhotonNetwork.player.customProperties ["position"]);
		}


		Hashtable _ht = new Hashtable ();
		// Writing null for each key removes it from the player's custom properties.
		_ht.Add ("position", null);
		_ht.Add ("group", null);
		_ht.Add ("userlever", null);
		_ht.Add ("ID", null);
		_ht.Add ("isRoomLeader", null);
		PhotonNetwork.player.SetCustomProperties (_ht);
		// A leaving master also removes its buffered RPCs and the objects it spawned.
		if (PhotonNetwork.isMasterClient) {
			
			PhotonNetwork.RemoveRPCs (PhotonNetwork.player);
			PhotonNetwork.DestroyPlayerObjects (PhotonNetwork.player);	
		}
		PhotonNetwork.LeaveRoom ();
	}

	/// <summary>
	/// Starts a background loop that tries to add robots at random intervals.
	/// </summary>
	void AutoAddRobot ()
	{
		print ("AutoAddRobot");
		StartCoroutine (CheckAdd ());
	}

	IEnumerator CheckAdd ()
	{
		yield return new WaitForSeconds (UnityEngine.Random.Range (2f, 5f));

		// The loop runs only in an open, password-free room in the room scene with fewer than two
		// robots and no robot request pending; the casts assume "password" and "robotCount" are
		// already set on the room.
		while (!isGemeBegin && LobbyController.sceneStatus == SceneStatus.room && (string)PhotonNetwork.room.customProperties ["password"] == string.Empty && (int)PhotonNetwork.room.customProperties ["robotCount"] < 2&& !isRequestRobot) {
			// There must be room left below maxPlayerCount - 1, and the chance falls as robots are
			// added: with 0 robots the roll must beat 0.5 (50%), with 1 robot 0.75 (25%), and with
			// 2 robots 1.0 (never).
			if (PhotonNetwork.room.playerCount + RobotManager.mInstance.robot_list.Count < PlayerInfo.maxPlayerCount - 1 && UnityEngine.Random.Range (0f, 1f) > 0.5f * (1f+RobotManager.mInstance.robot_list.Count/2f)) {
				isRequestRobot=true;
				RobotManager.AddRobot (0, 1);
				// Each robot takes away a human slot, e.g. maxPlayerCount 4 with an empty list
				// gives maxPlayers 3.
				PhotonNetwork.room.maxPlayers = PlayerInfo.maxPlayerCount - RobotManager.mInstance.robot_list.Count - 1;
				Hashtable _ht = new Hashtable ();
				_ht.Add ("robotCount", RobotManager.mInstance.robot_list.Count + 1);
				PhotonNetwork.room.SetCustomProperties (_ht);
			}
			// Waits 4 to 8 seconds between attempts.
			yield return new WaitForSeconds (UnityEngine.Random.Range (4f, 8f));
		}
	}

	/// <summary>
	/// The master sends its full robot list to a joining player, keyed "0", "1" and so on.
	/// </summary>
	void OnPhotonPlayerConnected (PhotonPlayer _newPlayer)
	{
		print ("PhotonPlayerConnected");
		if (PhotonNetwork.isMasterClient && RobotManager.mInstance.robot_list.Count > 0) {
			Hashtable _ht = new Hashtable ();
			for (int i=0; i<RobotManager.mInstance.robot_list.Count; i++) {
				_ht.Add (string.Empty + i, RobotManager.mInstance.robot_list [i].objs);
			}
			// The Hashtable argument selects the AddRobot overload that replaces the whole list
			// instead of appending one robot.
			photonView.RPC ("AddRobot", _newPlayer, _ht);
		}
	}

	/// <summary>
	/// The master frees the leaving player's seat flag. Example: "1&amp;1&amp;0&amp;1" with a
	/// leaver at position 1 becomes "1&amp;0&amp;0&amp;1".
	/// </summary>
	void OnPhotonPlayerDisconnected (PhotonPlayer player)
	{
		if (PhotonNetwork.room != null) {
			if (PhotonNetwork.isMasterClient) {
				if (player.customProperties.ContainsKey ("position")) {
					string positions = PhotonNetwork.room.customProperties ["PositionInfo"].ToString ();
					string[] position = positions.Split ('&');
					int _disIndex = int.Parse (player.customProperties ["position"].ToString ());
					StringBuilder _stb = new StringBuilder ();
					for (int i=0; i<position.Length; i++) {
						if (i == _disIndex) {
							_stb.Append ("0");
							_stb.Append ("&");
						} else {
							_stb.Append (position [i]);
							_stb.Append ("&");
						}
					}
					// Drops the trailing '&' added after the last flag.
					_stb = _stb.Remove (_stb.Length - 1, 1);
					Hashtable _ht = new Hashtable ();
					_ht.Add ("PositionInfo", _stb.ToString ());
					PhotonNetwork.room.SetCustomProperties (_ht);
				}
			}
		}
	}
	
	/// <summary>
	/// Asks the master to clear the flag of a seat this client is giving up.
	/// </summary>
	void NoticeMasterSetPosition (int _position)
	{
		photonView.RPC ("NMSetPosition", PhotonTargets.MasterClient, _position);
	}

	/// <summary>
	/// Runs on the master only; negative or out-of-range seats are ignored.
	/// </summary>
	[RPC]
	void NMSetPosition (int _position)
	{
		if (PhotonNetwork.isMasterClient && _position >= 0) {
			string[] positions = ((string)PhotonNetwork.room.customProperties ["PositionInfo"]).Split ('&');
			if (_position >= positions.Length) {
				return;
			}
			positions [_position] = "0";
			string position = positions [0] + "&" + positions [1] + "&" + positions [2] + "&" + positions [3];
			Hashtable _ht = new Hashtable ();
			_ht.Add ("PositionInfo", position);
			PhotonNetwork.room.SetCustomProperties (_ht);
		}
	}
	
	/// <summary>
	/// Replaces the local robot list with the one received from the master.
	/// </summary>
	[RPC]
	void AddRobot (Hashtable _ht)
	{
		List<Robot> _NewList = new List<Robot> ();
		foreach (object _key in _ht.Keys) {
			Robot _robot = new Robot ();
			_robot.objs = (object[])_ht [_key];
			_NewList.Add (_robot);
		}
		RobotManager.mInstance.robot_list = _NewList;
	}
	
	/// <summary>
	/// Packs the text as name^message^id for every client, so a name or message containing '^'
	/// shifts the fields.
	/// </summary>
	public void SendChat (string playerid, string playername, string message)
	{
		photonView.RPC ("ReceiveChat", PhotonTargets.All, playername + "^" + message + "^" + playerid);
	}

	[RPC]
	void ReceiveChat (string message)
	{
		// The line gets one color tag when the sender's name equals this player's own nickname and
		// another tag otherwise.
		string[] sArray = message.Split ('^');
		string s = string.Empty;
		if (sArray [0] == Manager.Player.NeckName) {
			s = "[0099FF](" + MLocalization.instance.LocalizeByValue ("当前") + ")" + sArray [0] + ":" + sArray [1] + "[-]";
		} else {
			s = "[FFFFFF](" + MLocalization.instance.LocalizeByValue ("当前") + ")" + sArray [0] + ":" + sArray [1] + "[-]";
		}
		ChatController.my.ReceiveGameChat (s);
	}

	/// <summary>
	/// The "k" key prints the current seat string.
	/// </summary>
	void Update ()
	{
		if (Input.GetKeyDown ("k")) {
			print (PhotonNetwork.room.customProperties ["PositionInfo"] + "***************///////////////////////------------------------------");
		}
	}
	#endregion
}
