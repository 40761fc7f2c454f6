// One player of the example against the server stand-ins: the D channel's build booted through the example's scenes
// and device, signed in, the server chosen and, with a role, the main scene reached. The tests' common steps.
using System;
using System.Reflection;
using LocalServers;
using UnityEngine;
using Xunit;

public sealed class Session : IDisposable
{
	public readonly Servers Servers = new Servers();
	public Device Device;

	public WebApiServer Web { get { return Servers.Web; } }

	// A player's run starts the game's statics afresh, as a new process does.
	public Session()
	{
		PlayerInfo.isTutorials = false;
		TutorialsController.isUpdate = false;
		GameManager.playerBattleAbility.Clear();
		GameManager.currentPlayerNum = 0;
		LobbyController.disconnectCode = DisconnectStatus.None;
		typeof(NoticePanel).GetField("NoticeTxt", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		ContactController.FriendList = null;
		PhotonNetwork.PlayerList.Clear();
	}

	public void Dispose() { Servers.Dispose(); }

	public static MassageController Box { get { return (MassageController)Manager.MassageBox; } }

	public static void Until(Func<bool> condition, int frames = 600) { Assert.True(UnityHost.RunUntil(condition, frames)); }

	public static void Click(string path) { GameObject.Find(path).SendMessage("OnClick"); }

	public static void Type(string path, string text)
	{
		var input = GameObject.Find(path);
		input.SendMessage("OnSelect", true);
		input.SendMessage("OnInput", text);
	}

	public void Boot() { Device = Host.Boot(Web.Url); }

	// Boots, signs in with the account and taps the server of the list.
	public void ChooseServer(string id, string name)
	{
		Boot();
		Device.SignIn(id, name);
		Until(() => GameObject.Find("UI Root/ServerList/Grid/ServerItem(Clone)") != null);
		UnityHost.Step();
		Click("UI Root/ServerList/Grid/ServerItem(Clone)");
	}

	// A new account's role, made on the server with the tutorial done and set as the test needs, signed in and in
	// the main scene.
	public Role EnterMainScene(string name, Action<Role> set = null)
	{
		string account = (1000 + Web.Accounts.Count + 1).ToString();
		var role = Web.AddRole(Web.AddAccount("AD", account), name, 1);
		role.Course = "30";
		if (set != null) set(role);
		ChooseServer(account, name);
		Until(() => Application.loadedLevelName == "MainScene");
		UnityHost.Step();
		return role;
	}
}
