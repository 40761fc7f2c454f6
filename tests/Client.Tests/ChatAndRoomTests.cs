using System;
using System.Collections;
using System.Collections.Generic;
using LocalServers;
using UnityEngine;
using Xunit;

// The game's chat connection (PhotonChatNetwork) and the loading screen's sign-in call, against the in-process Photon
// server; another player is a raw connection of the test. The small room is in LobbyTests, the battle in PvpTests.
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
}
