/*
 * Drives a match loading screen shared by the clients in a networked room. Start shows a random
 * tip and hides the eight slot sliders, then either spawns this player at group offset 0 (the
 * master client also spawns robots) or leaves the room so that OnLeftRoom and OnJoinedRoom rejoin
 * the stored match room as group 1. Avatars are spawned on every client through the buffered
 * InsShow RPC. StartLoadScene loads TestPixel additively, FixedUpdate broadcasts load progress
 * through GameLoading, and once the averaged main slider reaches 1, GameStart hands over to
 * EnterGameScene and destroys the loading UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using JsonFx.Json;

public class GameLoadController : Photon.MonoBehaviour {
	/// <summary>
	/// Set by LoadScene; FixedUpdate reads its progress only once it is non-null, so nothing is
	/// sent before StartLoadScene runs.
	/// </summary>
	AsyncOperation async;
	public GameObject Root;
	public GameObject Player1;
	public GameObject Player2;
	public GameObject Player3;
	public GameObject Player4;
	public GameObject Player5;
	public GameObject Player6;
	public GameObject Player7;
	public GameObject Player8;
	public GameObject Sliser1;
	public GameObject Sliser2;
	public GameObject Sliser3;
	public GameObject Sliser4;
	public GameObject Sliser5;
	public GameObject Sliser6;
	public GameObject Sliser7;
	public GameObject Sliser8;
	public GameObject MainSliser;
	UISlider UIMainSlider;
	UISlider UISlider1;
	UISlider UISlider2;
	UISlider UISlider3;
	UISlider UISlider4;
	UISlider UISlider5;
	UISlider UISlider6;
	UISlider UISlider7;
	UISlider UISlider8;
	/// <summary>
	/// These hold the last progress reported for each of the eight slots by GameLoading; their sum
	/// drives the main slider.
	/// </summary>
	float progress1;
	float progress2;
	float progress3;
	float progress4;
	float progress5;
	float progress6;
	float progress7;
	float progress8;
	public UILabel LabelTxt;
	public GameObject Label;
	UILabel UIlabel;
	public UIFilledSprite FB;
	/// <summary>
	/// Cleared the first time the main slider reads 1, so GameStart is started only once.
	/// </summary>
	bool isOpen = true;
	float Seelp = 2.0f;
	
	public bool isSend  =true;
	
	private readonly object _rpcLock = new object();

	private void Awake()
	{
		PhotonNetwork.isMessageQueueRunning =true;//避免消息没有执行完，以防数据丢失
	}

	
	
	IEnumerator Start () {

		RandomTipShow();
		FB.enabled = false;
		UISlider1 = Sliser1.GetComponent<UISlider>();
		UISlider2 = Sliser2.GetComponent<UISlider>();
		UISlider3 = Sliser3.GetComponent<UISlider>();
		UISlider4 = Sliser4.GetComponent<UISlider>();
		UISlider5 = Sliser5.GetComponent<UISlider>();
		UISlider6 = Sliser6.GetComponent<UISlider>();
		UISlider7 = Sliser7.GetComponent<UISlider>();
		UISlider8 = Sliser8.GetComponent<UISlider>();
		Hide();
		UIMainSlider = MainSliser.GetComponent<UISlider>();
		UIlabel = Label.GetComponent<UILabel>();
		// In four-slot mode the parents of sliders 5 to 8 are scaled to zero, and the room's FBICO
		// property selects the sprite shown.
		if(Manager.Player.IsFB)
		{
			UISlider5.transform.parent.localScale = Vector3.zero;
			UISlider6.transform.parent.localScale = Vector3.zero;
			UISlider7.transform.parent.localScale = Vector3.zero;
			UISlider8.transform.parent.localScale = Vector3.zero;
			FB.enabled = true;
			int fbid = int.Parse(PhotonNetwork.room.customProperties["FBID"].ToString());
			FB.spriteName = PhotonNetwork.room.customProperties["FBICO"].ToString();
			FB.MakePixelPerfect();
		}
		print(PlayerPrefs.GetInt("IsMainRoom")+"=IsMainRoom");
		// Players in the master room spawn at offset 0, and only the master client spawns robots,
		// waiting 0.35 s and then 0.1 s before each one. Any other client leaves the room, and
		// OnLeftRoom takes over.
		if(PlayerInfo.isMasterRoom)
		{
			StartLoadScene();
			InstantiatePlayer(0);
			if(PhotonNetwork.isMasterClient)
			{
				yield return new WaitForSeconds(0.35f);
				foreach(Robot _r in RobotManager.mInstance.robot_list)
				{
					yield return new WaitForSeconds(0.1f);
					InstantiateRobot(_r);
				}
			}
		}
		else
		{
			PhotonNetwork.LeaveRoom();
		}

		// Started on every path, so after 35 seconds the client leaves the room and returns to the
		// lobby.
		StartCoroutine(ReBackLobby());

	}

	void Hide()
	{
		UISlider1.transform.localScale = Vector3.zero;
		UISlider2.transform.localScale = Vector3.zero;
		UISlider3.transform.localScale = Vector3.zero;
		UISlider4.transform.localScale = Vector3.zero;
		UISlider5.transform.localScale = Vector3.zero;
		UISlider6.transform.localScale = Vector3.zero;
		UISlider7.transform.localScale = Vector3.zero;
		UISlider8.transform.localScale = Vector3.zero;

	}

	IEnumerator ReBackLobby()
	{
		yield return new WaitForSeconds(35);
		PhotonNetwork.LeaveRoom();
		GameManager.ReturnLobby();
	}
	void RandomTipShow()
	{
		System.Random r = new System.Random ();
		string s = RandomTips.Tips[r.Next (0, RandomTips.Tips.Count)];
		print (s + "************************************************----------------");
		LabelTxt.text = s;
	}
	void InstantiatePlayer(int _group)
	{
		// The slot is the player's position property plus four per group, e.g. position 2 in group
		// 1 gives slot 6. AllBuffered lets clients that join later receive the spawn too.
		photonView.RPC ("InsShow",PhotonTargets.AllBuffered,Manager.Player.Gender,PlayerInfo.weaponHas,PlayerInfo.equipmentHas,(int)PhotonNetwork.player.customProperties["position"]+_group*4,PlayerInfo._weaponType,false,PlayerInfo.partical_string);
	}

	void InstantiateRobot(Robot _r)
	{
		// Robot data is read by index and passed in InsShow's parameter order: 0 gender, 2 and 3
		// the two hashtables, 8 position plus 17 group times four, 1 weapon type, 19 particle
		// name.
		photonView.RPC("InsShow",PhotonTargets.AllBuffered,(string)_r.objs[0],(Hashtable)_r.objs[2],(Hashtable)_r.objs[3],(int)_r.objs[8]+(int)_r.objs[17]*4,(string)_r.objs[1],true,(string)(_r.objs[19]));
	}

	[RPC]
	void InsShow(string _gender, Hashtable _wHas, Hashtable _eHas,int _position,string _weaponType, bool _isRobot, string _particalstring)
	{
		AddAvartar (_gender, _wHas, _eHas,_position,_weaponType, _isRobot,_particalstring);
	}



	/// <summary>
	/// Slots 0-3 are added to PlayerAvartarStore's group 0 list and slots 4-7 to group 1, but only
	/// when the store exists. Avatars in group 1 are also turned 180 degrees about Y.
	/// </summary>
	void AddAvartar(string _gender, Hashtable _wHas, Hashtable _eHas,int _position,string _weaponType, bool _isRobot, string _particalstring)
	{
		GameObject _go = AvartarController.mInstance.InsByHas (_gender, _wHas, _eHas);
		if(PlayerAvartarStore.mInstance != null)
		{
			if(_position<4)
			{
				PlayerAvartarStore.mInstance.avartars_Group0.Add(_go);
			}
			else
			{
				PlayerAvartarStore.mInstance.avartars_Group1.Add(_go);
			}
		}
		SmoothMoves.BoneAnimation _bon = _go.GetComponent<SmoothMoves.BoneAnimation> ();
		_go.transform.parent = GetParent(_position,_isRobot);
		_go.transform.localPosition = new Vector3 (20, 20, -1);
		_go.transform.localScale = new Vector3 (130, 130, 130);
		if(_position >=4)
		{
			_go.transform.localEulerAngles = new Vector3(0,180,0);
		}
		// The clip name is built as gender_weaponType_I, e.g. M and Sword give M_Sword_I, and
		// PlayAnimation plays it 0.1 s later.
		StartCoroutine (PlayAnimation(_gender + "_" + _weaponType+"_I", _bon));
		ShowPartical (_particalstring, _go.transform.position,_go.transform.parent);
	}

	void ShowPartical(string _s, Vector3 _position, Transform _parent)
	{

		// An empty name shows no effect. Otherwise the prefab under Resources FX/Gen is placed one
		// unit lower in z than the avatar, at quarter scale, under the same parent.
		if(_s!=string.Empty)
		{
			GameObject _go = Instantiate(Resources.Load("FX/Gen/" + _s, typeof(GameObject))) as GameObject;
			_go.transform.position =_position+new Vector3(0,0,-1);
			_go.transform.localScale = new Vector3(0.25f,0.25f,0.25f);
			_go.transform.parent = _parent;
		}
	}

	IEnumerator PlayAnimation(string _a, SmoothMoves.BoneAnimation _bon)
	{
		yield return new WaitForSeconds (0.1f);
		_bon.Play (_a);
	}

	/// <summary>
	/// Maps slots 0 to 7 onto Player1 to Player8 and returns null for any other value. For robots
	/// it also shows that slot's slider as already full, because only real players send GameLoading
	/// reports; the progress fields are left untouched.
	/// </summary>
	Transform GetParent(int _position, bool _isRobot)
	{
		Transform _tr = null;
		if (_position == 0) {
			_tr = Player1.transform;
			if(_isRobot)
			{
				UISlider1.sliderValue = 1;
				UISlider1.transform.localScale = new Vector3(1,1,1);
			}
		} else if (_position == 1) {
			_tr = Player2.transform;
			if(_isRobot)
			{
				UISlider2.sliderValue = 1;
				UISlider2.transform.localScale = new Vector3(1,1,1);
			}
		} else if (_position == 2) {
			_tr = Player3.transform;
			if(_isRobot)
			{
				UISlider3.sliderValue = 1;
				UISlider3.transform.localScale = new Vector3(1,1,1);
			}
		} else if (_position == 3) {
			_tr = Player4.transform;
			if(_isRobot)
			{
				UISlider4.sliderValue = 1;
				UISlider4.transform.localScale = new Vector3(1,1,1);
			}
		} else if (_position == 4) {
			_tr = Player5.transform;
			if(_isRobot)
			{
				UISlider5.sliderValue = 1;
				UISlider5.transform.localScale = new Vector3(1,1,1);
			}
		} else if (_position == 5) {
			_tr = Player6.transform;
			if(_isRobot)
			{
				UISlider6.sliderValue = 1;
				UISlider6.transform.localScale = new Vector3(1,1,1);
			}
		} else if (_position == 6) {
			_tr = Player7.transform;
			if(_isRobot)
			{
				UISlider7.sliderValue = 1;
				UISlider7.transform.localScale = new Vector3(1,1,1);
			}
		} else if (_position == 7) {
			_tr = Player8.transform;
			if(_isRobot)
			{
				UISlider8.sliderValue = 1;
				UISlider8.transform.localScale = new Vector3(1,1,1);
			}
		} 
		return _tr;
	}

	void OnLeftRoom()
	{
		StartCoroutine(ReJoinRoom());
	}

	/// <summary>
	/// Waits frame by frame until the client is back in the lobby, then joins the room whose name
	/// is stored under MatchSceneName.
	/// </summary>
	IEnumerator ReJoinRoom()
	{
		while(!PhotonNetwork.insideLobby)
		{
			yield return 1;
		}
		PhotonNetwork.JoinRoom(PlayerPrefs.GetString("MatchSceneName"));
	}

	void OnPhotonJoinRoomFailed()
	{
		// A failed join is retried at once with the same stored room name.
		PhotonNetwork.JoinRoom(PlayerPrefs.GetString("MatchSceneName"));
	}

	void OnJoinedRoom()
	{
		// The rejoining client spawns in group 1 and stores group 1 in its player properties,
		// which FixedUpdate sends with each progress report.
		InstantiatePlayer(1);
		PlayerInfo.mapNum = (int)PhotonNetwork.room.customProperties["MapNum"];
		Hashtable _h = new Hashtable ();
		_h.Add ("group", 1);
		_h.Add ("userlever", BaseAttributes.UserLevel);
		PhotonNetwork.player.SetCustomProperties (_h);
		StartLoadScene();
		// Only the room leader forwards its robots to the master client.
		if((bool)PhotonNetwork.player.customProperties["isRoomLeader"])
		{
			SendRobotToMaster();
		}
	}

	void SendRobotToMaster()
	{
		if(RobotManager.mInstance.robot_list.Count>0)
		{
			Hashtable _ht = new Hashtable ();
			for(int i=0;i<RobotManager.mInstance.robot_list.Count;i++)
			{
				// The keys are the list indices as strings, and each value is a robot's whole
				// object array.
				_ht.Add(string.Empty+i, RobotManager.mInstance.robot_list[i].objs);
			}
			photonView.RPC("AddRobot",PhotonTargets.MasterClient,_ht);
		}
	}

	[RPC]
	void AddRobot(Hashtable _ht)
	{
		foreach(object ob in _ht.Keys)
		{
			object[] _objs = _ht[ob] as object[];
			// Entries that are not valid robot arrays are skipped. The group is not checked here
			// because the next lines overwrite it with 1, which moves these robots to slots 4-7.
			if(!IsRobotData(_objs, false))
			{
				continue;
			}
			Robot _r = new Robot();
			_r.objs = _objs;
			_r.objs[17] = 1;
			InstantiateRobot(_r);
			RobotManager.mInstance.robot_list.Add(_r);
		}
		// The master then sends its whole robot list, its own robots and the received ones, to
		// every other client so that all lists match.
		Hashtable _h = new Hashtable ();
		for(int i=0;i<RobotManager.mInstance.robot_list.Count;i++)
		{
			_h.Add(string.Empty+i, RobotManager.mInstance.robot_list[i].objs);
		}
		photonView.RPC ("NoticeRenewRobot", PhotonTargets.Others, _h);
	}

	[RPC]
	void NoticeRenewRobot(Hashtable _ht)
	{
		List<Robot> _rl = new List<Robot> ();
		// Replaces the local robot list with the valid received entries. A Hashtable keeps no
		// order, so the new list can be ordered differently from the master's.
		foreach(object ob in _ht.Keys)
		{
			object[] _objs = _ht[ob] as object[];
			if(!IsRobotData(_objs, true))
			{
				continue;
			}
			Robot _r = new Robot();
			_r.objs = _objs;
			_rl.Add(_r);
		}
		RobotManager.mInstance.robot_list = _rl;
	}

	private static bool IsRobotData(object[] _objs, bool _checkGroup)
	{
		// Requires at least 20 elements. Indexes 0, 1 and 19 must be strings or null, 2 and 3 must
		// be Hashtables or null, 8 must be an int, and 17 must be an int when _checkGroup is set.
		return _objs != null && _objs.Length > 19
			&& (_objs[0] == null || _objs[0] is string)
			&& (_objs[1] == null || _objs[1] is string)
			&& (_objs[19] == null || _objs[19] is string)
			&& (_objs[2] == null || _objs[2] is Hashtable)
			&& (_objs[3] == null || _objs[3] is Hashtable)
			&& _objs[8] is int
			&& (!_checkGroup || _objs[17] is int);
	}
	
	public void StartLoadScene()
	{
		StartCoroutine (LoadScene ());
	}
	
	IEnumerator LoadScene()
	{	print("async++++"+async);
		// The additive load keeps this loading scene alive while TestPixel loads alongside it.
		async = Application.LoadLevelAdditiveAsync("TestPixel");
		yield return async;
		print("async++++"+async);
		
		
	}
	
	void Colse()
	{
		if(PlayerAvartarStore.mInstance != null)
		{
			PlayerAvartarStore.mInstance.Hide();
		}
		Destroy(Root);
	}
	



	[RPC]
	void GameLoading(object[] objs)
	{
		lock(_rpcLock)
		{
			// objs holds group, position and progress. Group 0 fills sliders 1-4 by position, with
			// any position above 2 landing on slider 4; other groups fill sliders 5-8 and are
			// ignored in four-slot mode.
			if(int.Parse(objs[0].ToString()) == 0)
			{
				if(int.Parse(objs[1].ToString()) == 0)
				{
					UISlider1.transform.localScale = new Vector3(1,1,1);
					progress1 = float.Parse(objs[2].ToString());
					UISlider1.sliderValue = progress1;
				}
				else if(int.Parse(objs[1].ToString()) == 1)
				{
					UISlider2.transform.localScale = new Vector3(1,1,1);
					progress2 = float.Parse(objs[2].ToString());
					UISlider2.sliderValue = progress2;
				}
				else if(int.Parse(objs[1].ToString()) == 2)
				{
					UISlider3.transform.localScale = new Vector3(1,1,1);
					progress3 = float.Parse(objs[2].ToString());
					UISlider3.sliderValue = progress3;
				}
				else
				{
					UISlider4.transform.localScale = new Vector3(1,1,1);
					progress4 = float.Parse(objs[2].ToString());
					UISlider4.sliderValue = progress4;
				}
			}
			else if (!Manager.Player.IsFB){
				if(int.Parse(objs[1].ToString()) == 0)
				{
					UISlider5.transform.localScale = new Vector3(1,1,1);
					progress5 = float.Parse(objs[2].ToString());
					UISlider5.sliderValue = progress5;
				}
				else if(int.Parse(objs[1].ToString()) == 1)
				{
					UISlider6.transform.localScale = new Vector3(1,1,1);
					progress6 = float.Parse(objs[2].ToString());
					UISlider6.sliderValue = progress6;
				}
				else if(int.Parse(objs[1].ToString()) == 2)
				{
					UISlider7.transform.localScale = new Vector3(1,1,1);
					progress7 = float.Parse(objs[2].ToString());
					UISlider7.sliderValue = progress7;
				}
				else
				{
					UISlider8.transform.localScale = new Vector3(1,1,1);
					progress8 = float.Parse(objs[2].ToString());
					UISlider8.sliderValue = progress8;
				}
			}
			
			// The main slider shows the average progress, e.g. four players reporting 1, 1, 0.5
			// and 0.5 against a count of 4 give 0.75, which the label shows as 75.00%.
			float _progress = progress1+progress2+progress3+progress4+progress5+progress6+progress7+progress8;
			if(Manager.Player.IsFB)
			{
				_progress/=PhotonNetwork.room.playerCount;
			}
			else
			{
				_progress/=PlayerInfo.totalPlayerCount;
			}
			
			UIMainSlider.sliderValue = _progress;
			UIlabel.text = (_progress*100).ToString("00.00") + "%";
		}
	}
	
	IEnumerator GameStart()
	{
		// Only the master client writes the PosString room property, a random list for 4 or 8
		// slots on the current map.
		if(PhotonNetwork.isMasterClient) {

			Hashtable _ht = new Hashtable();
			
			if(Manager.Player.IsFB)
			{
				_ht.Add("PosString",MapController.mInstance.GetRandomList(PlayerInfo.mapNum,4));
			}
			else
			{
				_ht.Add("PosString",MapController.mInstance.GetRandomList(PlayerInfo.mapNum,8));
			}
			PhotonNetwork.room.SetCustomProperties(_ht);
		}
		yield return new WaitForSeconds(1.25f);
		// After 1.25 s it polls each frame until EnterGameScene.mInstance exists, then starts the
		// game and closes the loading UI.
		while(EnterGameScene.mInstance == null){
			yield return 1;
		}
		EnterGameScene.mInstance.StartGame();
		Colse();
	}
	
	void FixedUpdate(){
		if (async != null) {
			float p = async.progress;
			// Progress is broadcast, buffered, on each fixed step while 0 < p <= 1, and sending
			// stops after the report of 1.
			if (photonView != null && p > 0 && p <= 1 && isSend) {
				object[] objs = new object[3];
				objs [0] = PhotonNetwork.player.customProperties ["group"];
				objs [1] = PhotonNetwork.player.customProperties ["position"];
				objs [2] = p;
				photonView.RPC ("GameLoading", PhotonTargets.AllBuffered, objs);
				if (p == 1)
				{
					print("progress == 1");
					isSend = false;
				}
			}
			// This check runs on every client, so each client starts GameStart itself when its own
			// averaged slider reaches 1.
			if (UIMainSlider.sliderValue == 1 && isOpen) {
				isOpen = false;
				StartCoroutine(GameStart());
			}
		}
	}
}
