// The PvP hall and its small room through the example's scenes: the lobby's lists, rooms made, found and joined, and
// the small room's seats, readiness, maps, kicks, robots, invitations and chat. The other players are connections of
// the test to the Photon stand-in that do what their clients would.
using System;
using System.Collections;
using System.Linq;
using System.Threading;
using LocalServers;
using UnityEngine;
using Xunit;

public class LobbyTests : IDisposable
{
	/// <summary>
	/// Each fact has its own Session, and Dispose ends it.
	/// </summary>
	readonly Session session = new Session();

	public void Dispose() { session.Dispose(); }

	/// <summary>
	/// The room properties every room exposes to the lobby. Host passes them as the lobby-visible
	/// keys, so MapNum, IsRandom and PositionInfo are seen only inside the room.
	/// </summary>
	static readonly string[] listed = { "robotCount", "roomName", "password", "turnTime", "battleType", "isGameBegin", "averageLevel" };

	// Another player online: his game connection (or chat connection) with his profile.
	PhotonPeer Other(int id, string name, string gender = "0", bool chat = false)
	{
		// The profile is what the hall shows of this player. The default gender "0" shows the
		// female icon, as the online-list test checks for Ann.
		var profile = new Hashtable { { "Name", name }, { "Gander", gender }, { "UserLevel", 3 }, { "Sociaty", "" }, { "FightingCapacity", "300" } };
		// The host is taken from the web API URL's authority. The chat flag picks the chat port
		// instead of the game port, and the id becomes the connection's user id as a string.
		return PhotonServer.Connect(new Uri(session.Web.Url).Authority, chat ? session.Web.PhotonPortC : session.Web.PhotonPortM, id.ToString(), profile);
	}

	// A room as the lobby makes it, with the small room's own properties.
	static void Host(PhotonPeer host, string name, string password = "", int level = 1, int maxPlayers = 3)
	{
		// Carries the same keys the client's own rooms carry. averageLevel is written as a string,
		// the form the lobby compares against.
		var props = new Hashtable { { "robotCount", 0 }, { "roomName", "来战" }, { "password", password }, { "turnTime", 30 }, { "battleType", (byte)0 },
			{ "isGameBegin", false }, { "averageLevel", level.ToString() }, { "MapNum", 2 }, { "IsRandom", true }, { "PositionInfo", "1&0&0&1" } };
		// The host's own player properties give him the room's number as ID, seat 0 and group 0,
		// so he sits as master.
		host.CreateRoom(name, true, true, maxPlayers, props, listed, new Hashtable { { "ID", int.Parse(name) }, { "position", 0 }, { "group", 0 } });
	}

	// Steps frames until the other player has received an event that fits.
	static PhotonEvent Await(PhotonPeer other, Predicate<PhotonEvent> fits)
	{
		// The 600 rounds bound the wait. On a miss null is returned, so the caller's cast or
		// assert fails. Events that don't fit are consumed and lost to any later Await.
		for (int i = 0; i < 600; i++)
		{
			while (other.TryReceive(out var e)) if (fits(e)) return e;
			// One client frame between drains lets the client send what is awaited.
			UnityHost.Step();
		}
		return null;
	}

	static PhotonEvent AwaitRpc(PhotonPeer other, string method)
	{
		// RPC events carry the method name under "Method" and its arguments under "Args".
		return Await(other, e => e.Code == "Rpc" && (string)e.Data["Method"] == method);
	}

	static void Rpc(PhotonPeer from, string method, Receivers to, params object[] args)
	{
		// Sent with Caching.None, so a player joining later never receives these RPCs. The
		// receivers pick the master alone or every other player.
		from.RaiseEvent("Rpc", new Hashtable { { "View", 1 }, { "Method", method }, { "Args", args } }, to, Caching.None);
	}

	// Waits for what the web API answers, in real time.
	static void UntilAnswered(Func<bool> condition, int frames = 600) { Session.Until(() => { Thread.Sleep(2); return condition(); }, frames); }

	static LittleRoomController Room { get { return LittleRoomController.mInstance; } }

	static string Tip { get { return TextTip.mInstance.label.text; } }

	/// <summary>
	/// Finds the lobby row whose room-name label matches, e.g. "房号 : 7" for room "7". Returns null
	/// while no such row is listed.
	/// </summary>
	static RoomInfos Row(string text)
	{
		foreach (Transform row in GameObject.Find("UI Root/Lobby/List/Grid").transform)
		{
			var info = row.GetComponent<RoomInfos>();
			if (info.l_RoomName.text == text) return info;
		}
		return null;
	}

	/// <summary>
	/// Sends OnClick straight to the object and steps a frame, so the handler's effects are visible
	/// to the next assert.
	/// </summary>
	static void Click(Component c) { c.gameObject.SendMessage("OnClick"); UnityHost.Step(); }

	/// <summary>
	/// Session.Click followed by one more frame.
	/// </summary>
	static void Click(string path) { Session.Click(path); UnityHost.Step(); }

	Role EnterLobby(string name, Action<Role> set = null)
	{
		var role = session.EnterMainScene(name, set);
		Session.Click("UI Root/MainScene/button_Lobby");
		// The scene and Photon's lobby must both be in before any rows can be listed.
		Session.Until(() => Application.loadedLevelName == "LobbyScene" && PhotonNetwork.insideLobby);
		UnityHost.Step();
		return role;
	}

	Role EnterOwnRoom(string name)
	{
		var role = EnterLobby(name);
		// The created room is named after the role's ID, and its creator takes seat 0.
		Click("UI Root/Lobby/CreatRoomButton");
		Session.Until(() => Room.roomShow0.label_Name.text == name);
		return role;
	}

	// The other player joins the room as his client does: his figure over Photon, then his seat asked of the master.
	static int Joins(PhotonPeer other, string room, int id, string name)
	{
		// The joiner's player property ID is his role ID, here also the room's number in these
		// tests.
		other.JoinRoom(room, new Hashtable { { "ID", id } });
		int actor = (int)Await(other, e => e.Code == "JoinedRoom").Data["Actor"];
		// The instantiation data the client sends for its RoomShow figure. The name is at index 4
		// and the role ID at index 7, and the rest are fixed values.
		var figure = new object[] { "F", "1", new Hashtable(), new Hashtable(), name, 3, "", id, "", "", "", "", 0f, 0f, 0f, 0f, 0 };
		// View ids follow actor * 1000 + 1, e.g. actor 2 gives 2001. The event is added to the
		// room cache, so clients arriving later still build the figure.
		other.RaiseEvent("Instantiate", new Hashtable { { "Prefab", "RoomShow" }, { "Position", new CustomValue('V', 0f, 0f, 0f) },
			{ "Rotation", new CustomValue('Q', 0f, 0f, 0f, 1f) }, { "Group", 1 }, { "Data", figure }, { "Views", new[] { actor * 1000 + 1 } }, { "Id", actor * 1000 + 1 } },
			Receivers.Others, Caching.AddToRoomCache);
		// Only the master is asked, with the joiner's actor number in a 'P' value. The master
		// answers by setting the joiner's position player property.
		Rpc(other, "SetPosition", Receivers.MasterClient, new CustomValue('P', actor));
		return actor;
	}

	[Fact]
	public void TheLobbyListsTheOtherPlayersRoomAndTheOnlinePlayersWomenFirst()
	{
		var bo = Other(8, "Bo", "1");
		var ann = Other(7, "Ann");
		Host(ann, "7");
		EnterLobby("Hero");

		// Ann's room has one of its three places taken and has not begun, which the row shows as
		// the waiting sprite and "1/3".
		Session.Until(() => Row("房号 : 7") != null);
		var row = Row("房号 : 7");
		Assert.Equal("GUI_Font_Waitting", row.s_RoomStatus_Capability.spriteName);
		Assert.Equal("现有人数1/3", row.l_PlayerNum_Labour.text);
		Assert.Equal("来战", row.l_RoomDescription.text);

		// Selecting the online-player list lists every connected player. Ann, gender "0", comes
		// first and Bo, gender "1", comes last.
		GameObject.Find("UI Root/Lobby/CheckboxOnlinePlayer").SendMessage("OnSelect", true);
		var rows = GameObject.Find("UI Root/Lobby/List/Grid").transform;
		Assert.Equal(3, rows.childCount);
		Assert.Equal(new[] { "名字:Ann", "名字:Hero", "名字:Bo" }, new[] { 0, 1, 2 }.Select(i => rows.GetChild(i).GetComponent<RoomInfos>().l_PlayerName.text));
		Assert.Equal("GUI_Icon_Female", rows.GetChild(0).GetComponent<RoomInfos>().s_Type_Sex.spriteName);
	}

	[Fact]
	public void ACreatedRoomSeatsItsMasterAndTheLobbyListsItThenItsPassword()
	{
		var lobby = Other(7, "Ann");
		// Ann sits in the lobby so she receives RoomList events.
		lobby.JoinLobby();
		var role = EnterOwnRoom("Hero");

		Assert.Equal(role.ID.ToString(), PhotonNetwork.room.name);
		Assert.Equal("开始", Room.label_Begin.text);
		Assert.True(Room.roomShow0.sprite_Master.activeSelf);
		// Hero's new room is listed with an empty password and level "1". roomID is not among the
		// listed keys.
		var props = (Hashtable)((Hashtable)((object[])Await(lobby, e => e.Code == "RoomList" && ((object[])e.Data["Rooms"]).Length == 1).Data["Rooms"])[0])["Props"];
		Assert.Equal("", props["password"]);
		Assert.Equal("1", props["averageLevel"]);
		Assert.False(props.ContainsKey("roomID"));

		// Setting a password changes a listed property, so the lobby gets a new room list carrying
		// "123".
		Click("UI Root/Room/button_Setting");
		Session.Type("UI Root/RoomSetting/Password", "123");
		Click("UI Root/RoomSetting/button_OK");
		var list = Await(lobby, e => e.Code == "RoomList" && (string)((Hashtable)((Hashtable)((object[])e.Data["Rooms"])[0])["Props"])["password"] == "123");
		Assert.NotNull(list);
	}

	// Joins Ann's room "7" by its row; Ann's client gives the seat.
	void JoinByRow(PhotonPeer ann)
	{
		Session.Until(() => Row("房号 : 7") != null);
		Click(Row("房号 : 7"));
		Session.Until(() => PhotonNetwork.room != null);
		var ask = AwaitRpc(ann, "SetPosition");
		// The actor number is the first part of the 'P' value the joiner sent.
		int actor = (int)((CustomValue)((object[])ask.Data["Args"])[0]).Parts[0];
		// Ann answers as a master's client would: seat 1 and group 0. The client sits where this
		// says.
		ann.SetPlayerProperties(actor, new Hashtable { { "position", 1 }, { "group", 0 }, { "userlever", 1 } });
		Session.Until(() => Room.roomShow1.label_Name.text == "Hero");
	}

	[Fact]
	public void JoiningByARowAsksTheMasterForASeatAndSitsWhereHeSays()
	{
		var ann = Other(7, "Ann");
		Host(ann, "7");
		EnterLobby("Hero");

		JoinByRow(ann);
		Assert.Equal("7", PhotonNetwork.room.name);
		Assert.Equal("准备", Room.label_Begin.text);
		Assert.Equal(1, Room.myPosition);
		// The map comes from the room's MapNum, set to 2 by Host.
		Assert.Equal(2, PlayerInfo.mapNum);

		// The master picks a random map: the seated player takes the one the room's properties now hold.
		ann.SetRoomProperties(new Hashtable { { "MapNum", 6 }, { "IsRandom", true } });
		// Argument 0 is the random choice, as Map0 sends further down. The seated player therefore
		// reads MapNum 6 from the room and not from the argument.
		Rpc(ann, "ChangeMap", Receivers.Others, 0);
		Session.Until(() => PlayerInfo.mapNum == 6);
	}

	[Fact]
	public void AJoinerTheMasterHasNoSeatForIsSentBackToTheLobby()
	{
		var ann = Other(7, "Ann");
		Host(ann, "7");
		EnterLobby("Hero");
		Session.Until(() => Row("房号 : 7") != null);
		Click(Row("房号 : 7"));
		AwaitRpc(ann, "SetPosition");

		// JoinRoomFail from the master makes the joiner leave the room and show the tip.
		Rpc(ann, "JoinRoomFail", Receivers.Others);
		Session.Until(() => PhotonNetwork.room == null);
		Assert.Equal("加入房间失败,返回大厅!", Tip);
	}

	[Fact]
	public void AKickedPlayerIsBackInTheLobbyAndHisSeatIsFreedAtTheMaster()
	{
		var ann = Other(7, "Ann");
		Host(ann, "7");
		var role = EnterLobby("Hero");
		JoinByRow(ann);

		// KickOut carries the kicked role's ID and his seat. Before leaving, the client tells the
		// master to free seat 1 with NMSetPosition.
		Rpc(ann, "KickOut", Receivers.Others, role.ID, 1);
		Assert.Equal(new object[] { 1 }, (object[])AwaitRpc(ann, "NMSetPosition").Data["Args"]);
		Session.Until(() => PhotonNetwork.room == null);
		Assert.Equal("你已被房主移除出房间", Tip);
		Assert.Equal(SceneStatus.lobby, LobbyController.sceneStatus);
	}

	[Fact]
	public void WhenTheMasterLeavesThePlayerLeftTakesTheRoomOverAndPicksTheMap()
	{
		var ann = Other(7, "Ann");
		Host(ann, "7");
		EnterLobby("Hero");
		JoinByRow(ann);

		// With Ann gone, Photon makes Hero, the only player left, master. His seat 1 gets the
		// master sprite, and the button reads "开始".
		ann.LeaveRoom();
		Session.Until(() => Room.label_Begin.text == "开始");
		Assert.True(PhotonNetwork.isMasterClient);
		Assert.True(Room.roomShow1.sprite_Master.activeSelf);
		Click("UI Root/Room/button_Maps");
		Click("UI Root/Room/Maps/Map4");
		Assert.Equal("地图4", Room.label_MapName.text);
		// As master he can now write MapNum into the room's properties.
		Assert.Equal(4, PhotonNetwork.room.customProperties["MapNum"]);
	}

	[Fact]
	public void AFoundRoomWithAPasswordIsJoinedOnlyWithTheRightOne()
	{
		var ann = Other(7, "Ann");
		Host(ann, "7", "123");
		EnterLobby("Hero");

		Click("UI Root/Lobby/SerchRoomButton");
		// No room "8" exists. Room "7" has password "123", so the same input then asks for the
		// password.
		Session.Type("UI Root/FindRoom/Input", "8");
		Click("UI Root/FindRoom/button_ok");
		Assert.Equal("抱歉,没有找到", GameObject.Find("UI Root/FindRoom/label_descript").GetComponent<UILabel>().text);
		Click("UI Root/Lobby/SerchRoomButton");
		Session.Type("UI Root/FindRoom/Input", "7");
		Click("UI Root/FindRoom/button_ok");
		Assert.Equal("请输入房间密码", GameObject.Find("UI Root/FindRoom/label_descript").GetComponent<UILabel>().text);
		Session.Type("UI Root/FindRoom/Input", "999");
		Click("UI Root/FindRoom/button_ok");
		Assert.Equal("用户名或密码错误！", Tip);
		UnityHost.Run(1);
		// A wrong password shows a tip and joins nothing, even after the host runs on.
		Assert.Null(PhotonNetwork.room);

		// Clicking the row of a password room opens the same password prompt. The right password
		// joins.
		Click(Row("房号 : 7"));
		Session.Type("UI Root/FindRoom/Input", "123");
		Click("UI Root/FindRoom/button_ok");
		Session.Until(() => PhotonNetwork.room != null);
		Assert.Equal("7", PhotonNetwork.room.name);
	}

	[Fact]
	public void RoomsOutOfTheLevelBandOrFullAreRefusedAndARandomJoinWithNoneLeftMakesARoom()
	{
		var veteran = Other(7, "Ann");
		// Ann's room has averageLevel "35", and both the row and the search refuse it with the
		// same tip.
		Host(veteran, "7", level: 35);
		var full = Other(8, "Bo", "1");
		// One place only, so Bo alone fills room "8".
		Host(full, "8", maxPlayers: 1);
		var role = EnterLobby("Hero");
		Session.Until(() => Row("房号 : 7") != null && Row("房号 : 8") != null);

		Click(Row("房号 : 7"));
		Assert.Equal("等级不匹配!", Tip);
		Click("UI Root/Lobby/SerchRoomButton");
		Session.Type("UI Root/FindRoom/Input", "7");
		Click("UI Root/FindRoom/button_ok");
		Assert.Equal("等级不匹配!", Tip);
		// The random join takes the full room of the player's band.
		Click("UI Root/Lobby/randomRoomButton");
		Session.Until(() => Tip == "房间已满或房间正忙,请稍候再试！");
		Assert.Null(PhotonNetwork.room);

		// Once Bo leaves, his room and its row go. The next random join finds nothing and makes a
		// room named after Hero's ID.
		full.LeaveRoom();
		Session.Until(() => Row("房号 : 8") == null);
		Click("UI Root/Lobby/randomRoomButton");
		Session.Until(() => PhotonNetwork.room != null);
		Assert.Equal(role.ID.ToString(), PhotonNetwork.room.name);
	}

	[Fact]
	public void InTheSmallRoomTheOtherSitsAndReadiesTheMasterPicksAMapChatsAndKicksHim()
	{
		var role = EnterOwnRoom("Hero");
		var ann = Other(7, "Ann");
		// Hero, as master, answers Ann's seat request by seating her in seat 1.
		int actor = Joins(ann, PhotonNetwork.room.name, 7, "Ann");

		Session.Until(() => Room.roomShow1.label_Name.text == "Ann");
		Assert.Equal(1, Array.Find(PhotonNetwork.playerList, p => p.ID == actor).customProperties["position"]);
		// Ann declares seat 1 ready to the others.
		Rpc(ann, "ShowIsReady", Receivers.Others, 1, true, false);
		Session.Until(() => Room.roomShow1.isReady);
		Assert.True(Room.roomShow1.sprite_Ready.activeSelf);

		Click("UI Root/Room/button_Maps");
		Assert.True(Room.panel_Maps.GetComponent<UIPanel>().enabled);
		Click("UI Root/Room/Maps/Map3");
		// Choosing map 3 sends ChangeMap 3 to the others, stores MapNum 3 with IsRandom false, and
		// closes the map panel.
		Assert.Equal(new object[] { 3 }, (object[])AwaitRpc(ann, "ChangeMap").Data["Args"]);
		Assert.Equal("地图3", Room.label_MapName.text);
		Assert.Equal(3, PhotonNetwork.room.customProperties["MapNum"]);
		Assert.Equal(false, PhotonNetwork.room.customProperties["IsRandom"]);
		Assert.False(Room.panel_Maps.GetComponent<UIPanel>().enabled);
		// Back to a random map: the room holds the map drawn for it.
		Click("UI Root/Room/button_Maps");
		Click("UI Root/Room/Maps/Map0");
		Assert.Equal(new object[] { 0 }, (object[])AwaitRpc(ann, "ChangeMap").Data["Args"]);
		Assert.Equal(true, PhotonNetwork.room.customProperties["IsRandom"]);
		// Map0 stores the map drawn for the room in MapNum, the same one the client holds in
		// mapNum.
		Assert.Equal(PlayerInfo.mapNum, PhotonNetwork.room.customProperties["MapNum"]);

		Click("DontDestroyUI/Chat/SociatyGO");
		Session.Type("DontDestroyUI/Chat/InputGO", "hi");
		Click("DontDestroyUI/Chat/SendGO");
		// The chat goes to the others as one "name^text^roleID" string. Locally it shows with the
		// "(当前)" prefix.
		Assert.Equal(new object[] { "Hero^hi^" + role.ID }, (object[])AwaitRpc(ann, "ReceiveChat").Data["Args"]);
		Assert.Contains("(当前)Hero:hi", GameObject.Find("DontDestroyUI/Chat/Messages/MessageGO").GetComponent<UILabel>().text);

		// The master clicking an occupied seat opens the kick panel. Kicking sends Ann's ID 7 and
		// seat 1, then clears the seat and its readiness locally.
		Click("UI Root/Room/position1");
		Assert.True(GameObject.Find("UI Root/KickPlayer").GetComponent<UIPanel>().enabled);
		Click("UI Root/KickPlayer/button_kick");
		Assert.Equal(new object[] { 7, 1 }, (object[])AwaitRpc(ann, "KickOut").Data["Args"]);
		Assert.Equal("", Room.roomShow1.label_Name.text);
		Assert.False(Room.roomShow1.isReady);
	}

	[Fact]
	public void AloneInHisRoomTheMasterGetsARobotThatIsAnotherRoleOfTheServer()
	{
		var web = session.Web;
		// Another role of the same server that nobody has signed in with. The robot is drawn from
		// such roles.
		var ann = web.AddRole(web.AddAccount("AD", "900"), "Annie", 0);
		EnterOwnRoom("Hero");

		// The robot comes from a web API answer, so the wait runs in real time for up to 1800
		// frames.
		UntilAnswered(() => Room.roomShow1.ID != 0, 60 * 30);
		// The robot's ID is the negated role ID. It is shown under a five-character name other
		// than the role's own.
		Assert.Equal(-ann.ID, Room.roomShow1.ID);
		Assert.Equal(5, Room.roomShow1.label_Name.text.Length);
		Assert.NotEqual("Annie", Room.roomShow1.label_Name.text);
		Assert.Equal(1, PhotonNetwork.room.customProperties["robotCount"]);
		// The room's properties now count one robot and hold the new seat layout.
		Assert.Equal("1&1&0&1", PhotonNetwork.room.customProperties["PositionInfo"]);
		// The robot readies itself within 360 frames.
		Session.Until(() => Room.roomShow1.isReady, 60 * 6);
	}

	[Fact]
	public void AnOnlineFriendIsInvitedToTheRoom()
	{
		var web = session.Web;
		var friend = web.AddRole(web.AddAccount("AD", "900"), "Ann", 0);
		// Ann's game and chat connections are both open, so she counts as online and appears in
		// the invite list.
		Other(friend.ID, "Ann");
		var ann = Other(friend.ID, "Ann", chat: true);
		EnterLobby("Hero", r => r.Friends.Add(new Friend { ID = 1, Role = friend, Type = 0 }));
		Click("UI Root/Lobby/CreatRoomButton");
		Session.Until(() => PhotonNetwork.room != null);

		Click("UI Root/Room/button_invite");
		var row = GameObject.Find("UI Root/FriendsPanel/grid").transform.GetChild(0);
		Assert.Equal("LV1   Ann", row.GetComponent<UILabel>().text);
		Click(row);
		// The invitation arrives on Ann's chat connection as a type 3 message whose ID is
		// "playerID,roomName,pvp".
		var invite = Await(ann, e => e.Code == "Message");
		Assert.Equal(3, invite.Data["Type"]);
		Assert.Equal(Manager.Player.ID + "," + PhotonNetwork.room.name + ",pvp", invite.Data["ID"]);
		Assert.Equal("邀请已经发出!", Tip);
	}

	[Fact]
	public void AnInvitationIsRefusedWithItsAnswerOrAcceptedIntoTheRoom()
	{
		var ann = Other(7, "Ann");
		var annChat = Other(7, "Ann", chat: true);
		Host(ann, "7");
		var role = session.EnterMainScene("Hero");

		// A type 3 invitation to Hero, in the same format, for room "7".
		annChat.Message(3, "7,7,pvp", "Ann", role.ID.ToString());
		Session.Until(() => Session.Box.GetComponent<UIPanel>().enabled);
		Assert.Equal("Ann邀请你参加游戏！", Session.Box.UILabel2.text);
		Click("DontDestroyUI/MassageBox/Cancel");
		// Cancel answers with type 31 and Hero's role ID.
		var refusal = Await(annChat, e => e.Code == "Message");
		Assert.Equal(31, refusal.Data["Type"]);
		Assert.Equal(role.ID.ToString(), refusal.Data["ID"]);

		annChat.Message(3, "7,7,pvp", "Ann", role.ID.ToString());
		Session.Until(() => Session.Box.GetComponent<UIPanel>().enabled);
		Click("DontDestroyUI/MassageBox/OK");
		// OK loads the lobby and joins room "7" as a non-master, so the button reads "准备".
		Session.Until(() => Application.loadedLevelName == "LobbyScene" && Room != null && Room.label_Begin.text == "准备");
		Assert.Equal("7", PhotonNetwork.room.name);
	}

	[Fact]
	public void ADungeonInvitationAcceptedInTheHallWithTooLittleEnergyJoinsNoRoom()
	{
		var ann = Other(7, "Ann");
		var annChat = Other(7, "Ann", chat: true);
		Host(ann, "7");
		var role = EnterLobby("Hero", r => r.Energy = 5);

		// A "pve" invitation. Accepting it with only 5 energy shows the tip and joins no room,
		// even after the host runs on.
		annChat.Message(3, "7,7,pve,1", "Ann", role.ID.ToString());
		Session.Until(() => Session.Box.GetComponent<UIPanel>().enabled);
		Click("DontDestroyUI/MassageBox/OK");
		Session.Until(() => Tip == "活力不够开启副本!");
		UnityHost.Run(2);
		Assert.Null(PhotonNetwork.room);
	}

	[Fact]
	public void AJoinByInvitationLeadsToTheBigRoom()
	{
		var ann = Other(7, "Ann");
		var annChat = Other(7, "Ann", chat: true);
		Host(ann, "7");
		var role = EnterLobby("Hero");

		// A type 32 message names room "7". Hero joins it straight into the big room scene, and
		// SourceRoom records the invitation as the source.
		annChat.Message(32, "7", "7", role.ID.ToString());
		Session.Until(() => Application.loadedLevelName == "BigRoomScene");
		Assert.Equal("7", PhotonNetwork.room.name);
		Assert.Equal(SourceRoom.InviteJoint, PhotonNetwork.SourceRoom);
	}
}
