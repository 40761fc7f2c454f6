// The client's start on the D channel's Android build, through the example's scenes, device and server stand-ins:
// the version check, the channel's sign-in, the server list, role creation and the way into the main scene.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests : IDisposable
{
	readonly Servers servers = new Servers();
	Device device;

	public BootTests()
	{
		servers.Web.NewRoleCourse = "30";
	}

	public void Dispose() { servers.Dispose(); }

	static MassageController Box { get { return (MassageController)Manager.MassageBox; } }

	static void Until(Func<bool> condition) { Assert.True(UnityHost.RunUntil(condition, 600)); }

	static void Click(string path) { GameObject.Find(path).SendMessage("OnClick"); }

	static void Type(string path, string text)
	{
		var input = GameObject.Find(path);
		input.SendMessage("OnSelect", true);
		input.SendMessage("OnInput", text);
	}

	static bool SignInOpened() { return UnityHost.AndroidCalls.Exists(c => c.Member == "login_D"); }

	// Boots, signs in with the account and taps the server of the list.
	void ChooseServer(string id, string name)
	{
		device = Host.Boot(servers.Web.Url);
		device.SignIn(id, name);
		Until(() => GameObject.Find("UI Root/ServerList/Grid/ServerItem(Clone)") != null);
		UnityHost.Step();
		Click("UI Root/ServerList/Grid/ServerItem(Clone)");
	}

	[Fact]
	public void AMatchingVersionLoadsTheTablesAndOpensTheChannelsSignIn()
	{
		GetInfosFromWebServer.loaded = false;
		device = Host.Boot(servers.Web.Url);

		Until(() => GetInfosFromWebServer.loaded && SignInOpened());
		Assert.False(Box.GetComponent<UIPanel>().enabled);
	}

	[Fact]
	public void MaintenanceShowsTheBoxAndGoesNoFurther()
	{
		servers.Web.ServiceFlag = 1;
		device = Host.Boot(servers.Web.Url);

		Until(() => Box != null && Box.GetComponent<UIPanel>().enabled);
		UnityHost.Run(2);
		Assert.Equal("服务器维护中,请稍后再试哟!~", Box.UILabel2.text);
		Assert.False(SignInOpened());
	}

	[Fact]
	public void AnotherClientVersionShowsTheUpdatePromptWhoseOkCallsTheActivitysUpdate()
	{
		servers.Web.ClientVersion = "1.1.3";
		device = Host.Boot(servers.Web.Url);

		Until(() => Box != null && Box.GetComponent<UIPanel>().enabled);
		Assert.Equal("当前版本过低,请去当乐官网下载最新版本！", Box.UILabel2.text);
		Click("DontDestroyUI/MassageBox/OK");
		Assert.Contains(UnityHost.AndroidCalls, c => c.Member == "update");
		Assert.False(SignInOpened());
	}

	[Fact]
	public void SigningInOnTheChannelListsTheServers()
	{
		device = Host.Boot(servers.Web.Url);
		device.SignIn("1001", "Alice");

		Until(() => GameObject.Find("UI Root/ServerList/Grid/ServerItem(Clone)/Label") != null);
		UnityHost.Step();
		Assert.Equal("Server 1", GameObject.Find("UI Root/ServerList/Grid/ServerItem(Clone)/Label").GetComponent<UILabel>().text);
		Assert.Equal("1001", Manager.Player.AccountOfDL);
		Assert.Equal("Alice", servers.Web.Accounts.Single().NickName);
	}

	[Fact]
	public void ATakenNameIsRefusedAndAFreeOneEntersTheMainScene()
	{
		servers.Web.AddRole(servers.Web.AddAccount("AD", "2002"), "Taken", 1);
		ChooseServer("1001", "Alice");
		Until(() => Application.loadedLevelName == "CreateNewRoleScene");
		UnityHost.Step();

		Type("UI Root/CreateNewRole/NameInput", "Taken");
		Click("UI Root/CreateNewRole/Submit");
		Until(() => TextTip.mInstance.label.gameObject.activeSelf);
		Assert.Equal("用户名已经存在", TextTip.mInstance.label.text);

		Type("UI Root/CreateNewRole/NameInput", "\b\b\b\b\bHero");
		Click("UI Root/CreateNewRole/Submit");
		Until(() => Application.loadedLevelName == "MainScene");
		Assert.Equal("Hero", Manager.Player.NeckName);
		Assert.Equal("Hero", servers.Web.Accounts.Single(a => a.Name == "1001").Role.Name);
		Assert.Empty(UnityHost.Errors);
	}

	[Fact]
	public void AServerWithARoleEntersTheMainSceneWithTheProfile()
	{
		var role = servers.Web.AddRole(servers.Web.AddAccount("AD", "2002"), "Veteran", 0);
		role.Gold = 1234;
		role.Diamonds = 56;
		ChooseServer("2002", "Bob");

		Until(() => Application.loadedLevelName == "MainScene");
		UnityHost.Step();
		Assert.Equal("Veteran", Manager.Player.NeckName);
		Assert.Equal(1234, BaseAttributes.Gold);
		Assert.Equal(56, BaseAttributes.Diamond);
		Assert.Equal("1 Veteran", GameObject.Find("UI Root/MainScene/label_no1Name").GetComponent<UILabel>().text);
		Assert.Empty(UnityHost.Errors);
	}
}
