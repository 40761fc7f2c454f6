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
		PhotonNetwork.player.customProperties.Clear();
		PhotonNetwork.SourceRoom = SourceRoom.MyJoint;
		// The game tables and the items the boot reads into lists of these two classes, and the sign-in's rank lists.
		foreach (var type in new[] { typeof(GetInfosFromWebServer), typeof(ItemsInfo) })
			foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
				if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
					((System.Collections.IList)field.GetValue(null)).Clear();
				else if (field.FieldType.IsArray)
					field.SetValue(null, null);
		GetInfosFromWebServer.loaded = false;
	}

	public void Dispose() { Servers.Dispose(); }

	public static MassageController Box { get { return (MassageController)Manager.MassageBox; } }

	public static void Until(Func<bool> condition, int frames = 600) { Assert.True(UnityHost.RunUntil(condition, frames)); }

	public static void Click(string path) { GameObject.Find(path).SendMessage("OnClick"); }

	// Two taps a frame apart, and a second for what they start.
	public static void DoubleClick(GameObject go)
	{
		go.SendMessage("OnClick");
		UnityHost.Step();
		go.SendMessage("OnClick");
		UnityHost.Run(1);
	}

	// Taps a button that loads a scene, and lets the scene start.
	public static void Open(string button, string level)
	{
		Click(button);
		Until(() => Application.loadedLevelName == level);
		UnityHost.Frames(2);
	}

	public static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

	// The tip shows that text.
	public static bool Tip(string text) { return TextTip.mInstance.label.gameObject.activeSelf && TextTip.mInstance.label.text == text; }

	public static void Type(string path, string text)
	{
		var input = GameObject.Find(path);
		input.SendMessage("OnSelect", true);
		input.SendMessage("OnInput", text);
	}

	public void Boot() { Device = Host.Boot(Web.Url); }

	// Boots, signs in with the account and taps the server of the list a second after it shows, as a user does (the
	// task list, built at the sign-in, is built again from the role's profile only half a second later).
	public void ChooseServer(string id, string name)
	{
		Boot();
		Device.SignIn(id, name);
		Until(() => GameObject.Find("UI Root/ServerList/Grid/ServerItem(Clone)") != null);
		UnityHost.Run(1);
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
