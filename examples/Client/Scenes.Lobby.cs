// The PvP hall as the editor holds it: "LobbyScene" (the room and online-player list, the player's own figure, the
// find and password box, and the small room with its four seats, map and settings panels, the seat menu and the
// friends to invite), the "RoomShow" figure a seat holds, instantiated over Photon, and
// "BigRoomScene", where an invitation to another's room leads. Blank placeholder art.
using UnityEngine;

public static partial class Scenes
{
	// The maps of the small room: 0 picks one at random, 1 to 9 are the battle's maps.
	const int mapCount = 10;

	static GameObject roomItem;

	static void LobbyPrefabs()
	{
		roomItem = Script<RoomInfos>(null, "RoomItem").gameObject;
		roomItem.AddComponent<BoxCollider>();
		UnityHost.Prefab(roomItem);

		var show = Obj("RoomShow", null);
		show.AddComponent<PhotonView>();
		show.AddComponent<PlayerInTheRoom>();
		UnityHost.AddResource("RoomShow", show);
	}

	static void LobbyScene()
	{
		var ui = UIRoot();
		Script<LevelUpAni>(ui, "LevelUpAni");
		var lobby = Script<LobbyController>(ui, "Lobby", l =>
		{
			l.roomPrefeb = roomItem;
			var list = Obj("List", l.transform);
			l.uIPanel = list.AddComponent<UIPanel>();
			l.uIDraggablePanel = list.AddComponent<UIDraggablePanel>();
			l.uiGridTransform = Part<UIGrid>(list.transform, "Grid").transform;
			l.uIScrollBar = Part<UIScrollBar>(l.transform, "ScrollBar");
			l.statusIconController = Script<StatusIconController>(l.transform, "StatusIcon");
			foreach (var name in new[] { "CreatRoomButton", "SerchRoomButton" }) Button(l.transform, name);
			foreach (var name in new[] { "CheckboxRoom", "CheckboxOnlinePlayer" }) Tab(l.transform, name);
		});
		SmallRoom(ui, lobby.gameObject);
		Script<FindAndPasswordController>(ui, "FindRoom", f =>
		{
			f.gameObject.AddComponent<UIPanel>().enabled = false;
			f.label_input = TextInput(f.transform, "Input").label;
		}).transform.localPosition = new Vector3(-1500, 0, 0);
	}

	// The small room a room's players wait in, in the hall and in the dungeons' scene: its four seats, the begin button,
	// the map and settings panels, the match's countdown and click cover, the panels that slide the lobby (lobby, or
	// none) out and the room in, the seat menu and the friends to invite.
	static LittleRoomController SmallRoom(Transform ui, GameObject lobby)
	{
		var room = Script<LittleRoomController>(ui, "Room", r =>
		{
			r.gameObject.AddComponent<PhotonView>().viewID = 1;
			var seats = new LittleRoomShow[4];
			for (int i = 0; i < 4; i++)
			{
				// A seat shows its player's name and a ready or master sign; it holds no player yet.
				var seat = Button(r.transform, "position" + i);
				seats[i] = Obj("Show", seat.transform).AddComponent<LittleRoomShow>();
				seats[i].label_Name = Part<UILabel>(seats[i].transform, "Name");
				seats[i].sprite_Ready = Obj("Ready", seats[i].transform);
				seats[i].sprite_Master = Obj("Master", seats[i].transform);
				seats[i].sprite_Ready.SetActive(false);
				seats[i].sprite_Master.SetActive(false);
			}
			r.position0 = seats[0].transform.parent.gameObject; r.position1 = seats[1].transform.parent.gameObject;
			r.position2 = seats[2].transform.parent.gameObject; r.position3 = seats[3].transform.parent.gameObject;
			r.roomShow0 = seats[0]; r.roomShow1 = seats[1]; r.roomShow2 = seats[2]; r.roomShow3 = seats[3];
			r.button_Begin = Button(r.transform, "button_Begin");
			r.label_Begin = Part<UILabel>(r.button_Begin.transform, "Label");
			r.sprite_beginback = r.button_Begin.transform.Find("Background").GetComponent<UISprite>();
			var maps = Script<LittleRoomMapSelect>(r.transform, "Maps", m =>
			{
				m.gameObject.AddComponent<UIPanel>().enabled = false;
				for (int i = 0; i < mapCount; i++) m.maps.Add(Button(m.transform, "Map" + i));
			});
			r.panel_Maps = maps.gameObject;
			for (int i = 0; i < mapCount; i++)
			{
				r.name_sprite.Add("GUI_Map_" + i);
				r.name_map.Add(i == 0 ? "随机地图" : "地图" + i);
			}
		});
		room.transform.localPosition = new Vector3(0, 800, 0);
		// While the match is looked for: the countdown and the cover that takes every click.
		Script<CountDown>(ui, "Countdown");
		Script<CantClickController>(ui, "CantClick").gameObject.AddComponent<BoxCollider>();
		Script<LittleRoomSettingController>(ui, "RoomSetting", s =>
		{
			s.gameObject.AddComponent<UIPanel>().enabled = false;
			s.input_RoomName = TextInput(s.transform, "RoomName");
			s.input_Password = TextInput(s.transform, "Password");
			s.popup_TurnTime = Part<UIPopupList>(s.transform, "TurnTime");
			s.popup_TurnTime.items.AddRange(new[] { "20", "30", "40" });
		});
		Script<MainPanelController>(ui, "MainPanel", m =>
		{
			m.lobby_RightPanel = lobby;
			m.lobby_LeftTopPanel = Obj("LobbyTop", m.transform);
			m.room_MiddlePanel = room.gameObject;
			m.room_LeftPanel = Obj("RoomLeft", m.transform);
			m.room_RightPanel = Obj("RoomRight", m.transform);
			m.room_LeftPanel.transform.localPosition = new Vector3(0, 800, 0);
			m.room_RightPanel.transform.localPosition = new Vector3(800, 0, 0);
		});
		var menu = Script<KickPlayerController>(ui, "KickPlayer", k => k.gameObject.AddComponent<UIPanel>().enabled = false);
		menu.transform.localPosition = new Vector3(0, 800, 0);
		Script<DialogFriendsPanel>(ui, "FriendsPanel", d =>
		{
			var copy = Part<UILabel>(null, "Friend");
			copy.gameObject.AddComponent<BoxCollider>();
			d.copy = UnityHost.Prefab(copy.gameObject);
		}).transform.localPosition = new Vector3(1000, 0, -40);
		return room;
	}

	// The hall's room after an invitation: its menu buttons, eight seats and the chat.
	static void BigRoomScene()
	{
		Script<BigRoomController>(UIRoot(), "BigRoom");
	}
}
