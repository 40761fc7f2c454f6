using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LocalServers;
using UnityEngine;
using Xunit;

// The game's chat connection (PhotonChatNetwork), its small room (seats, settings, maps, matching), the loading
// screen's sign-in call and the avatar store, against the in-process Photon server; another player is a raw
// connection of the test.
public class ChatAndRoomTests : IDisposable
{
	readonly PhotonServer server = new PhotonServer();

	// A player signed in on the D channel: MainThread makes his Player and the WebServer, as in the first scene.
	public ChatAndRoomTests()
	{
		UnityHost.Reset();
		UnityHost.Build(() => new GameObject("DontDestoryGameObject").AddComponent<MainThread>());
		server.Clock = () => 0;
		server.Listen("photon.test", 5055);
		server.Listen("photon.test", 5056);
		PhotonNetwork.PhotonServerSettings.ServerAddress = "photon.test";
		PhotonNetwork.PhotonServerSettings.ServerPortM = 5055;
		PhotonNetwork.PhotonServerSettings.ServerPortC = 5056;
		PhotonNetwork.PhotonServerSettings.AppID = "42";
		Manager.Player.ID = 42;
		Manager.Player.NeckName = "甲";
		Manager.Player.Gender = "M";
		Manager.Player.SociatyId = 3;
	}

	public void Dispose() { server.Stop(); }

	// The web API as the room sees it: a loopback listener that keeps "page/method?form" of each post and answers 404.
	sealed class WebCalls : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly List<string> calls = new List<string>();
		public readonly string Url;

		public WebCalls()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Url = "http://127.0.0.1:" + port + "/Api";
			listener.BeginGetContext(Answer, null);
		}

		void Answer(IAsyncResult r)
		{
			HttpListenerContext c;
			try { c = listener.EndGetContext(r); } catch (Exception) { return; }
			string form = new StreamReader(c.Request.InputStream).ReadToEnd();
			lock (calls) calls.Add(c.Request.Url.AbsolutePath.Substring("/Api/".Length) + "?" + form);
			c.Response.StatusCode = 404;
			c.Response.Close();
			listener.BeginGetContext(Answer, null);
		}

		// Steps frames until a post of that page/method came, for at most five seconds.
		public string WaitFor(string pageMethod)
		{
			for (int i = 0; i < 500; i++)
			{
				lock (calls)
				{
					string found = calls.Find(x => x.StartsWith(pageMethod + "?"));
					if (found != null) return found;
				}
				UnityHost.Step();
				Thread.Sleep(10);
			}
			return null;
		}

		public void Dispose() { listener.Close(); }
	}

	static List<PhotonEvent> Received(PhotonPeer peer)
	{
		var all = new List<PhotonEvent>();
		PhotonEvent e;
		while (peer.TryReceive(out e)) all.Add(e);
		return all;
	}

	static Hashtable Profile(string name)
	{
		return new Hashtable { { "Name", name }, { "Gander", "0" }, { "UserLevel", 7 }, { "Sociaty", "" }, { "FightingCapacity", "300" } };
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static void Click(GameObject go) { go.SendMessage("OnClick"); UnityHost.Step(); }

	// The small room of the lobby scene: the controller on view 1, four seats, the buttons, the map and settings panels.
	LittleRoomController BuildRoomScene()
	{
		LittleRoomController room = null;
		UnityHost.Build(() =>
		{
			var go = new GameObject("LittleRoom");
			go.AddComponent<PhotonView>().viewID = 1;
			room = go.AddComponent<LittleRoomController>();
			room.sprite_position3Deny = Child(go, "Deny");
			room.label_Begin = Child(go, "BeginLabel").AddComponent<UILabel>();
			room.sprite_beginback = Child(go, "BeginBack").AddComponent<UISprite>();
			room.mapSelected = Child(go, "Map").AddComponent<UISprite>();
			room.button_Begin = Child(go, "Begin");
			room.button_Setting = Child(go, "Setting");
			room.button_Maps = Child(go, "Maps");
			var seats = new LittleRoomShow[4];
			for (int i = 0; i < 4; i++)
			{
				var seatGo = Child(go, "Seat" + i);
				seats[i] = seatGo.AddComponent<LittleRoomShow>();
				seats[i].label_Name = Child(seatGo, "Name").AddComponent<UILabel>();
				seats[i].sprite_Ready = Child(seatGo, "Ready");
				seats[i].sprite_Master = Child(seatGo, "Master");
			}
			room.roomShow0 = seats[0]; room.roomShow1 = seats[1]; room.roomShow2 = seats[2]; room.roomShow3 = seats[3];
			for (int i = 0; i < 3; i++) room.name_sprite.Add("Map" + i);

			room.panel_Maps = new GameObject("MapsPanel");
			room.panel_Maps.AddComponent<UIPanel>();
			var maps = room.panel_Maps.AddComponent<LittleRoomMapSelect>();
			for (int i = 0; i < 3; i++) maps.maps.Add(Child(room.panel_Maps, "MapButton" + i));

			var settingsGo = new GameObject("SettingPanel");
			settingsGo.AddComponent<UIPanel>();
			var settings = settingsGo.AddComponent<LittleRoomSettingController>();
			settings.input_RoomName = Child(settingsGo, "RoomName").AddComponent<UIInput>();
			settings.input_Password = Child(settingsGo, "Password").AddComponent<UIInput>();
			settings.popup_TurnTime = Child(settingsGo, "TurnTime").AddComponent<UIPopupList>();
			settings.popup_TurnTime.items.AddRange(new[] { "20", "30", "40" });
			settings.button_OK = Child(settingsGo, "OK");
			settings.button_Cancel = Child(settingsGo, "Cancel");

			new GameObject("RobotManager").AddComponent<RobotManager>();
		});
		UnityHost.Step();
		return room;
	}

	// The player's own room "42" as the lobby creates it, with the chat connection up too.
	void EnterOwnRoom()
	{
		PhotonChatNetwork.ConnectUsingSettings("v1.0");
		PhotonNetwork.ConnectUsingSettings("v1.0");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.insideLobby && PhotonChatNetwork.connected, 10));
		var props = new Hashtable { { "robotCount", 0 }, { "roomName", "巅峰对决,差的就是你！" }, { "password", "" }, { "turnTime", 30 }, { "roomID", "42" } };
		PhotonNetwork.CreateRoom("42", true, true, 3, props, new[] { "robotCount", "roomName", "password", "turnTime" });
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room != null, 10));
	}

	[Fact]
	public void ChatConnectionAnnouncesThePlayerAndItsWorldChatReachesTheOthers()
	{
		var other = PhotonServer.Connect("photon.test", 5056, "7", Profile("乙"));
		PhotonChatNetwork.ConnectUsingSettings("v1.0");
		Assert.True(UnityHost.RunUntil(() => PhotonChatNetwork.connected, 10));

		PhotonChatNetwork.ChatSend(2, "你好", "0");
		var events = Received(other);
		var online = events.Find(e => e.Code == "PlayersStatus").Data;
		Assert.Equal(42, online["ID"]);
		Assert.Equal("甲", online["Name"]);
		Assert.Equal("1", online["Gander"]);
		var chat = events.Find(e => e.Code == "Chat").Data;
		Assert.Equal(2, chat["Channel"]);
		Assert.Equal("你好", chat["Text"]);
		Assert.Equal("甲", ((Hashtable)chat["Profile"])["Name"]);
	}

	[Fact]
	public void InvitationToARoomReachesTheMessageBoxAndTheClientJoinsThatRoom()
	{
		UnityHost.Build(() =>
		{
			var go = new GameObject("MassageBox");
			go.AddComponent<UIPanel>();
			var box = go.AddComponent<MassageController>();
			box.LabelGO = Child(go, "Label"); box.LabelGO.AddComponent<UILabel>();
			box.OKLabelGO = Child(go, "OKLabel"); box.OKLabelGO.AddComponent<UILabel>();
			box.CancelLabelGO = Child(go, "CancelLabel"); box.CancelLabelGO.AddComponent<UILabel>();
			box.SLabelGO = Child(go, "SLabel"); box.SLabelGO.AddComponent<UILabel>();
			box.OKGO = Child(go, "OK");
			box.CancelGO = Child(go, "Cancel");
			box.SChatGO = Child(go, "SChat");
			box.SFriendGO = Child(go, "SFriend");
			box.SChallengeGO = Child(go, "SChallenge");
			box.SCancelGO = Child(go, "SCancel");
			box.IntenLinkGO = Child(go, "IntenLink");
			box.ModelSSGO = Child(go, "ModelSS");
			Child(go, "RotaSelfInte").AddComponent<RotaSelfInte>();
		});
		var host = PhotonServer.Connect("photon.test", 5055, "7", null);
		host.CreateRoom("7", true, true, 3, null, null, null);
		var hostChat = PhotonServer.Connect("photon.test", 5056, "7", Profile("乙"));
		PhotonChatNetwork.ConnectUsingSettings("v1.0");
		PhotonNetwork.ConnectUsingSettings("v1.0");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.insideLobby && PhotonChatNetwork.connected, 10));

		hostChat.Message(32, "7", "7", "42");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room != null, 10));
		Assert.Equal("7", PhotonNetwork.room.name);
		Assert.Equal(SourceRoom.InviteJoint, PhotonNetwork.SourceRoom);
	}

	[Fact]
	public void MatchingWithNoOtherWaitingRoomAnswersZeroAndTheRoomAsksForRobots()
	{
		server.MatchWaitSeconds = 0;
		using var web = new WebCalls();
		Manager.WebServer.GSAddressDBUrl = web.Url;
		var room = BuildRoomScene();
		EnterOwnRoom();
		PhotonNetwork.player.SetCustomProperties(new Hashtable { { "userlever", 10 } });
		room.SetIsReady(0, true, true);

		Click(room.button_Begin);
		Assert.Equal("Object/GetRobots?PI=42", web.WaitFor("Object/GetRobots"));
		Assert.Equal(1, PlayerInfo.totalPlayerCount);
		Assert.Equal(true, PhotonNetwork.room.customProperties["isGameBegin"]);
	}

	[Fact]
	public void SeatShowsItsPlayerAndReadinessAndEmptiesWhenThePlayersObjectGoes()
	{
		var room = BuildRoomScene();
		EnterOwnRoom();
		var avatar = new GameObject("RoomShow(Clone)");
		var info = new object[17];
		info[4] = "乙";
		info[7] = 7;
		room.SetRoomShow(1, info, avatar);
		room.SetIsReady(1, true, false);
		Assert.Equal("乙", room.roomShow1.label_Name.text);
		Assert.True(room.roomShow1.sprite_Ready.activeSelf);
		Assert.False(room.roomShow1.sprite_Master.activeSelf);

		UnityEngine.Object.Destroy(avatar);
		UnityHost.Frames(2);
		Assert.False(room.roomShow1.isReady);
		Assert.Equal(0, room.roomShow1.ID);
		Assert.Equal("", room.roomShow1.label_Name.text);
	}

	[Fact]
	public void MasterSetsAPasswordAndTheLobbyListsIt()
	{
		var room = BuildRoomScene();
		EnterOwnRoom();
		var lobby = PhotonServer.Connect("photon.test", 5055, "7", null);
		lobby.JoinLobby();
		var settings = LittleRoomSettingController.mInstance;

		Click(room.button_Setting);
		Assert.True(settings.GetComponent<UIPanel>().enabled);
		Assert.Equal("30", settings.popup_TurnTime.selection);
		settings.input_Password.text = "123";
		settings.popup_TurnTime.selection = "20";
		Click(settings.button_OK);

		Assert.False(settings.GetComponent<UIPanel>().enabled);
		Assert.Equal(20, PhotonNetwork.room.customProperties["turnTime"]);
		var list = Received(lobby).FindLast(e => e.Code == "RoomList");
		var listed = (Hashtable)((Hashtable)((object[])list.Data["Rooms"])[0])["Props"];
		Assert.Equal("123", listed["password"]);
	}

	[Fact]
	public void NewMasterPicksAMapAndEveryClientShowsIt()
	{
		var room = BuildRoomScene();
		EnterOwnRoom();
		room.gameObject.SendMessage("OnMasterClientSwitched", PhotonNetwork.player);
		Click(room.button_Maps);
		Assert.True(room.panel_Maps.GetComponent<UIPanel>().enabled);

		Click(LittleRoomMapSelect.mInstance.maps[2]);
		Assert.Equal("Map2", room.mapSelected.spriteName);
		Assert.False(room.panel_Maps.GetComponent<UIPanel>().enabled);
		Assert.Equal(2, PhotonNetwork.room.customProperties["MapNum"]);
		Assert.Equal(false, PhotonNetwork.room.customProperties["IsRandom"]);
	}

	[Fact]
	public void GuildKickPushedFromAnotherClientClearsThePlayersGuild()
	{
		PhotonChatNetwork.ConnectUsingSettings("v1.0");
		Assert.True(UnityHost.RunUntil(() => PhotonChatNetwork.connected, 10));
		var admin = PhotonServer.Connect("photon.test", 5055, "7", null);

		admin.Push(42, ChatType.SyncSociatyId.ToString(), new Hashtable { { "SociatyId", 0 }, { "PlayerID", 42 }, { "Message", "" } });
		UnityHost.Step();
		Assert.Equal(0, Manager.Player.SociatyId);
	}

	[Fact]
	public void LoadingScreenWaitsForTheTablesThenCallsTheChannelsSignIn()
	{
		LoadingController loading = null;
		UnityHost.Build(() =>
		{
			var go = new GameObject("Loading");
			go.AddComponent<UIPanel>();
			loading = go.AddComponent<LoadingController>();
		});
		GetInfosFromWebServer.loaded = false;

		LoadingController.my.LoadingStart();
		UnityHost.Frames(3);
		Assert.True(loading.GetComponent<UIPanel>().enabled);
		Assert.Empty(UnityHost.AndroidCalls.FindAll(c => c.Member == "login_D"));

		GetInfosFromWebServer.loaded = true;
		UnityHost.Step();
		Assert.False(loading.GetComponent<UIPanel>().enabled);
		var signIn = UnityHost.AndroidCalls.Find(c => c.Member == "login_D");
		Assert.Equal("com.unity3d.player.UnityPlayer.currentActivity", signIn.Target);
	}

	[Fact]
	public void BattleAvatarsOutliveTheLoadingScreenAndLineUpOnTheResultScreen()
	{
		PlayerAvartarStore store = null;
		GameObject loadingRoot = null, mine = null, theirs = null;
		UnityHost.Build(() =>
		{
			store = new GameObject("PlayerAvartarStore").AddComponent<PlayerAvartarStore>();
			loadingRoot = new GameObject("Root");
			mine = Child(loadingRoot, "Female(Clone)");
			theirs = Child(loadingRoot, "Male(Clone)");
		});
		PlayerAvartarStore.mInstance.avartars_Group0.Add(mine);
		PlayerAvartarStore.mInstance.avartars_Group1.Add(theirs);

		PlayerAvartarStore.mInstance.Hide();
		UnityEngine.Object.Destroy(loadingRoot);
		UnityHost.Step();
		Assert.True(mine != null && theirs != null);
		Assert.False(mine.activeSelf);

		var winners = new GameObject("GroupWinPos").transform;
		var losers = new GameObject("GroupLosePos").transform;
		PlayerAvartarStore.mInstance.Show(winners, losers);
		Assert.Same(winners, mine.transform.parent);
		Assert.Same(losers, theirs.transform.parent);
		Assert.True(mine.activeSelf && theirs.activeSelf);
	}
}
