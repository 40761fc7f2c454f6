using System;
using System.Collections;
using System.Collections.Generic;
using LocalServers;
using UnityEngine;
using Xunit;

// The game's Photon side against the in-process Photon server; the other player is a raw connection of the test.
public class PhotonTests : IDisposable
{
	readonly PhotonServer server = new PhotonServer();

	public PhotonTests()
	{
		UnityHost.Reset();
		server.Listen("photon.test", 5055);
		PhotonNetwork.PhotonServerSettings.ServerAddress = "photon.test";
		PhotonNetwork.PhotonServerSettings.ServerPortM = 5055;
		PhotonNetwork.PhotonServerSettings.AppID = "42";
	}

	public void Dispose() { server.Stop(); }

	// A behaviour holding one RPC of the battle's kind, on a view the scene numbers 1.
	class Wind : Photon.MonoBehaviour
	{
		public int wind;
		[RPC] void SetWind(int _wind) { wind = _wind; }
	}

	void EnterRoom(string name, Hashtable props, string[] lobbyProps)
	{
		PhotonNetwork.ConnectUsingSettings("v1.0");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.insideLobby, 10));
		PhotonNetwork.CreateRoom(name, true, true, 3, props, lobbyProps);
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room != null, 10));
	}

	static List<PhotonEvent> Received(PhotonPeer peer)
	{
		var all = new List<PhotonEvent>();
		PhotonEvent e;
		while (peer.TryReceive(out e)) all.Add(e);
		return all;
	}

	[Fact]
	public void RoomCreatedByTheClientShowsInTheLobbyWithOnlyItsListedProperties()
	{
		UILabel label = null;
		UnityHost.Build(() => { var go = new GameObject("RoomNumber"); label = go.AddComponent<UILabel>(); go.AddComponent<RoomNumberShow>(); });
		var other = PhotonServer.Connect("photon.test", 5055, "7", null);
		other.JoinLobby();

		var props = new Hashtable { { "robotCount", 0 }, { "password", "" }, { "roomID", "42" }, { "averageLevel", "12" } };
		EnterRoom("42", props, new[] { "robotCount", "password", "averageLevel" });
		Assert.Equal("42", label.text);

		var list = Received(other).FindLast(e => e.Code == "RoomList");
		var room = (Hashtable)Array.Find((object[])list.Data["Rooms"], r => (string)((Hashtable)r)["Name"] == "42");
		Assert.Equal(1, room["PlayerCount"]);
		var listed = (Hashtable)room["Props"];
		Assert.Equal("12", listed["averageLevel"]);
		Assert.False(listed.ContainsKey("roomID"));
	}

	[Fact]
	public void RpcToAllRunsOnTheSenderAndReachesTheOtherPlayersView()
	{
		Wind wind = null;
		UnityHost.Build(() => { var go = new GameObject("GameManager"); go.AddComponent<PhotonView>().viewID = 1; wind = go.AddComponent<Wind>(); });
		EnterRoom("42", null, null);
		var other = PhotonServer.Connect("photon.test", 5055, "7", null);
		other.JoinRoom("42", null);
		Received(other);

		wind.photonView.RPC("SetWind", PhotonTargets.All, 3);
		Assert.Equal(3, wind.wind);
		var rpc = Received(other).Find(e => e.Code == "Rpc");
		Assert.Equal("SetWind", rpc.Data["Method"]);
		Assert.Equal(new object[] { 3 }, (object[])rpc.Data["Args"]);

		other.RaiseEvent("Rpc", new Hashtable { { "View", 1 }, { "Method", "SetWind" }, { "Args", new object[] { -2 } } }, Receivers.All, Caching.None);
		UnityHost.Step();
		Assert.Equal(-2, wind.wind);
		Assert.Empty(UnityHost.Errors);
	}
}
