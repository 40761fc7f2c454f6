// The client's start on the D channel's Android build, through the example's scenes, device and server stand-ins:
// the version check, the channel's sign-in, the server list, role creation and the way into the main scene.
using System;
using System.Linq;
using LocalServers;
using UnityEngine;
using Xunit;
using static Session;

public class BootTests : IDisposable
{
	/// <summary>
	/// Each fact gets its own Session, and Dispose ends it. Accounts, roles and web answers set in
	/// one test therefore never reach another.
	/// </summary>
	readonly Session session = new Session();
	readonly WebApiServer web;

	public BootTests()
	{
		web = session.Web;
		// Set for every test before anything boots. What the value governs is decided by
		// WebApiServer.
		web.NewRoleCourse = "30";
	}

	public void Dispose() { session.Dispose(); }

	/// <summary>
	/// The channel's sign-in counts as opened once the client has made an Android call to member
	/// "login_D". The refusal tests check it stays false to prove that boot stopped earlier.
	/// </summary>
	static bool SignInOpened() { return UnityHost.AndroidCalls.Exists(c => c.Member == "login_D"); }

	[Fact]
	public void AMatchingVersionLoadsTheTablesAndOpensTheChannelsSignIn()
	{
		// loaded is static, so it is cleared before Boot. A true value left by an earlier test in
		// the same process would otherwise end the wait at once.
		GetInfosFromWebServer.loaded = false;
		session.Boot();

		Until(() => GetInfosFromWebServer.loaded && SignInOpened());
		// With a matching version the message box exists, but its panel stays disabled.
		Assert.False(Box.GetComponent<UIPanel>().enabled);
	}

	[Fact]
	public void MaintenanceShowsTheBoxAndGoesNoFurther()
	{
		// A ServiceFlag of 1 makes the web API report maintenance.
		web.ServiceFlag = 1;
		session.Boot();

		Until(() => Box != null && Box.GetComponent<UIPanel>().enabled);
		// Keeps the host running after the box appears. Had boot gone on, the sign-in call would
		// have been made before it is checked below.
		UnityHost.Run(2);
		Assert.Equal("服务器维护中,请稍后再试哟!~", Box.UILabel2.text);
		Assert.False(SignInOpened());
	}

	[Fact]
	public void AnotherClientVersionShowsTheUpdatePromptWhoseOkCallsTheActivitysUpdate()
	{
		// The web API reports a client version other than the build's. Its OK button leads to the
		// activity's "update" call instead of the sign-in.
		web.ClientVersion = "1.1.3";
		session.Boot();

		Until(() => Box != null && Box.GetComponent<UIPanel>().enabled);
		Assert.Equal("当前版本过低,请去当乐官网下载最新版本！", Box.UILabel2.text);
		Click("DontDestroyUI/MassageBox/OK");
		Assert.Contains(UnityHost.AndroidCalls, c => c.Member == "update");
		Assert.False(SignInOpened());
	}

	[Fact]
	public void SigningInOnTheChannelListsTheServers()
	{
		session.Boot();
		session.Device.SignIn("1001", "Alice");

		Until(() => GameObject.Find("UI Root/ServerList/Grid/ServerItem(Clone)/Label") != null);
		// The row's label exists a frame before its text is set, so one more frame is stepped
		// before reading it.
		UnityHost.Step();
		Assert.Equal("Server 1", GameObject.Find("UI Root/ServerList/Grid/ServerItem(Clone)/Label").GetComponent<UILabel>().text);
		Assert.Equal("1001", Manager.Player.AccountOfDL);
		Assert.Equal("Alice", web.Accounts.Single().NickName);
	}

	[Fact]
	public void ATakenNameIsRefusedAndAFreeOneEntersTheMainScene()
	{
		// "Taken" belongs to another account, "2002", so the name check fails on the server and
		// not on the client.
		web.AddRole(web.AddAccount("AD", "2002"), "Taken", 1);
		// This account has no role yet, so choosing the server leads into role creation.
		session.ChooseServer("1001", "Alice");
		Until(() => Application.loadedLevelName == "CreateNewRoleScene");
		UnityHost.Step();

		Type("UI Root/CreateNewRole/NameInput", "Taken");
		Click("UI Root/CreateNewRole/Submit");
		Until(() => TextTip.mInstance.label.gameObject.activeSelf);
		Assert.Equal("用户名已经存在", TextTip.mInstance.label.text);

		// Five backspaces erase the five letters of "Taken" before "Hero" is typed.
		Type("UI Root/CreateNewRole/NameInput", "\b\b\b\b\bHero");
		Click("UI Root/CreateNewRole/Submit");
		Until(() => Application.loadedLevelName == "MainScene");
		Assert.Equal("Hero", Manager.Player.NeckName);
		// The new role is stored under "1001", the account that signed in.
		Assert.Equal("Hero", web.Accounts.Single(a => a.Name == "1001").Role.Name);
		Assert.Empty(UnityHost.Errors);
	}

	[Fact]
	public void ARoleSignedInElsewhereIsRefusedAndTheServerListTakesTapsAgain()
	{
		// The signed-in account already has a role marked Online, so the server refuses the entry.
		web.AddRole(web.AddAccount("AD", "1001"), "Hero", 1).Online = true;
		session.ChooseServer("1001", "Alice");

		Until(() => Tip("已经登录了该服务器,请先退出该角色!"));
		UnityHost.Step();
		// After the refusal the row's collider is enabled again and the blocking collider is
		// hidden, so the list takes taps again.
		Assert.True(GameObject.Find("UI Root/ServerList/Grid/ServerItem(Clone)").GetComponent<BoxCollider>().enabled);
		Assert.False(CannotClickCollider.mInstance.collider.activeSelf);
	}

	[Fact]
	public void AServerWithARoleEntersTheMainSceneWithTheProfile()
	{
		// The callback sets the role's profile before the whole start runs into the main scene.
		// The asserts below check that gold and diamonds reach BaseAttributes unchanged.
		session.EnterMainScene("Veteran", r => { r.Gender = 0; r.Gold = 1234; r.Diamonds = 56; });
		Assert.Equal("Veteran", Manager.Player.NeckName);
		Assert.Equal(1234, BaseAttributes.Gold);
		Assert.Equal(56, BaseAttributes.Diamond);
		Assert.Equal("1 Veteran", GameObject.Find("UI Root/MainScene/label_no1Name").GetComponent<UILabel>().text);
		Assert.Empty(UnityHost.Errors);
	}
}
