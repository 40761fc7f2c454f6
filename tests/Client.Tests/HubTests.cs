// The hub's own jobs through the example's scenes: the tutorial (its battle played to the end, its pointer's walk
// after it, the skip, a lost connection), the main scene's buttons, the notice board, settings and language, the top
// bar and the shortcut menu, quitting and the restart to the login.
using System;
using System.Linq;
using LocalServers;
using UnityEngine;
using Xunit;
using static Session;

public class HubTests : IDisposable
{
	readonly Session session = new Session();

	public void Dispose() { session.Dispose(); }

	static string Level { get { return Application.loadedLevelName; } }

	static string Tip { get { return TextTip.mInstance.label.gameObject.activeSelf ? TextTip.mInstance.label.text : null; } }

	static void Press(string path, bool down)
	{
		GameObject.Find(path).SendMessage("OnPress", down);
		UnityHost.Step();
	}

	// A new account's role, made on the role page: at step 0 it is taken into the tutorial's battle, where its turn
	// begins.
	Role NewRole(string name)
	{
		session.ChooseServer("1001", name);
		Until(() => Level == "CreateNewRoleScene");
		UnityHost.Step();
		Type("UI Root/CreateNewRole/NameInput", name);
		Click("UI Root/CreateNewRole/Submit");
		Until(() => Level == "Tutorials");
		Role role = session.Web.Roles.Single();
		Until(() => GameObject.Find("Player_" + role.ID) != null);
		UnityHost.Run(5);
		return role;
	}

	// The message's click starts the next lesson, whose monster comes and whose controls show.
	static void Next()
	{
		Click("UICamera/Tutorials");
		UnityHost.Run(3);
	}

	// The force button held for so many frames, at the aim's 45 degrees with the wind still (the test's calm day);
	// then the bullet flies and the turn comes back.
	static void Shoot(int frames)
	{
		WindController.mInstance.current_wind = 0;
		Press("UICamera/BottomAnchor/ForceButton", true);
		UnityHost.Frames(frames);
		Press("UICamera/BottomAnchor/ForceButton", false);
		UnityHost.Run(6);
	}

	[Fact]
	public void ANewRolePlaysTheTutorialsBattleToItsEndAndComesBackToTheMainSceneAtStepOne()
	{
		Role role = NewRole("Hero");
		var lesson = TutorialsGameController.mySelf;
		Next();
		Press("UICamera/ScreenRightButton", true);
		UnityHost.Run(1);
		Press("UICamera/ScreenRightButton", false);
		Assert.Equal(1, lesson.Index);
		Assert.Equal("前方出现维京强盗，尝试用Fire攻击它!", lesson.MessageLabel.text);

		// Fire at the bandit at 7.5, then farther at 13.1, again at 7.5, the two at 11.5 and 12, and the chief at
		// 13 with the rage's big shot; each hit ends its lesson.
		Next();
		Shoot(36);
		Assert.Equal(2, lesson.Index);
		Next();
		Shoot(51);
		Next();
		Shoot(36);
		Assert.Equal(4, lesson.Index);
		Next();
		Shoot(50);
		Shoot(46);
		Assert.Equal(6, lesson.Index);
		Next();
		Click("UICamera/StrokeController");
		Shoot(51);
		Assert.Equal("任务完成,赶快去领取奖励吧!", lesson.MessageLabel.text);

		Click("UICamera/Tutorials");
		Until(() => Level == "MainScene");
		UnityHost.Run(2);
		Assert.Equal("1", role.Course);
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialsIndex"));
		Assert.Single(UnityHost.SceneObjects(), go => go.name == "DontDestroyUI");
		Assert.Equal("立即[ff0000]点击[-],领取奖励!", GameObject.Find("DontDestoryGameObject/Tutorials/BubbleLabel").GetComponent<UILabel>().text);
		// Before step 2 the hub's buttons are not yet theirs.
		GameObject.Find("UI Root/MainScene/button_Shop").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		UnityHost.Run(1);
		Assert.Equal("MainScene", Level);
		Assert.True(UnityHost.Errors.Count == 0, string.Join("\n", UnityHost.Errors));
	}

	[Fact]
	public void SkippingTheTutorialEndsItOnTheServerAndOpensTheShopAndTheGuild()
	{
		Role role = NewRole("Skipper");
		Click("UICamera/Tutorials/Jump");
		Until(() => Level == "MainScene");
		Assert.Equal("恭喜你,已经顺利完成了所有新手教学.", Tip);
		Assert.Equal(new object[] { "30", 4, 90, 4500, 20 }, new object[] { role.Course, role.Level, role.Exp, role.Gold, role.Shells });
		Assert.Equal(30, PlayerPrefs.GetInt("TutorialsIndex"));
		Assert.Equal(4500, BaseAttributes.Gold);
		Assert.False(PlayerInfo.isTutorials);
		Open("DontDestroyUI/UpButtons/Bag", "BackPack");
		Assert.Equal("0%", Text("UI Root/Backpack/Exp/label_EXP"));
		Open("DontDestroyUI/UpButtons/Back", "MainScene");

		UnityHost.Run(1);
		Click("UI Root/MainScene/button_Sociaty");
		Until(() => Level == "SociatyScene");
		Assert.True(UnityHost.Errors.Count == 0, string.Join("\n", UnityHost.Errors));
	}

	static string Bubble { get { return Text("DontDestoryGameObject/Tutorials/BubbleLabel"); } }

	// The step after a tap or double tap on the object, and the second its pointer takes to come.
	static int Tap(string path, bool twice = false) { return Tap(GameObject.Find(path), twice); }

	static int Tap(GameObject go, bool twice = false)
	{
		if (twice) DoubleClick(go); else go.SendMessage("OnClick");
		UnityHost.Run(1.5f);
		return PlayerPrefs.GetInt("TutorialsIndex");
	}

	static GameObject Slot(string grid, int n) { return GameObject.Find(grid).GetComponent<Storage>().solts[n].gameObject; }

	// Where the battle leaves a new role (step 1, its task done), the pointer leads it through the rewards of the
	// tutorial's tasks, the bag (the axe worn and taken off), the smithy (intensify, a smelt of four axes, a gem
	// inlaid), the bag again and to the dungeons; from the hall's room on, the tutorial ends.
	[Fact]
	public void AfterItsBattleTheTutorialsPointerLeadsThroughTheBagAndTheSmithyToTheDungeonsAndEndsInTheHall()
	{
		Role role = session.EnterMainScene("Pupil", r => { r.Course = "1"; r.Tasks = "1"; r.TaskSubsets = "1:1"; r.CurrentTasks = "1,0,0"; });
		UnityHost.Run(1);
		const string ok = "DontDestroyUI/TaskRight/OK", bag = "UI Root/Backpack/Bag", gear = "UI Root/Smithy/EquipmentGrid", stones = "UI Root/Smithy/StoneGrid";
		Assert.Equal(2, Tap(ok));
		Open("DontDestroyUI/UpButtons/Bag", "BackPack");
		Assert.Equal("训练之斧", GameObject.Find(bag).GetComponent<Storage>().items[0].name);
		Assert.Equal(3, Tap(Slot(bag, 0), true));
		Assert.Equal(4, Tap(ok));
		Assert.Equal("请取下武器进行强化!", Bubble);
		Assert.Equal(5, Tap("UI Root/Backpack/Wear/Weapon", true));
		Open("DontDestroyUI/UpButtons/Back", "MainScene");
		Open("UI Root/MainScene/button_Smity", "SmithyScene");
		Assert.Equal(6, Tap(Slot(gear, 0), true));
		Assert.Equal(7, Tap(Slot(stones, 0), true));
		Click("UI Root/CountPanel/OK");
		Assert.Equal(8, Tap("UI Root/Smithy/IntensifyPanel/Button"));
		Assert.Equal(9, Tap(ok));
		Assert.Equal(10, Tap("UI Root/Smithy/Smelt"));
		for (int i = 0; i < 4; i++) Tap(Slot(gear, i), true);
		Click("UI Root/Smithy/SmeltPanel/Button");
		Assert.Equal(15, Tap("UI Root/CountPanel/OK"));
		Assert.Single(role.Bag, i => i.Kind == "WI");
		Assert.Equal(16, Tap(ok));
		Assert.Equal(17, Tap("UI Root/Smithy/Inlay"));
		Tap(Slot(gear, 0), true);
		Assert.Equal(19, Tap(Slot(stones, 0), true));
		Assert.Equal(20, Tap("UI Root/Smithy/InlayPanel/Button"));
		UnityHost.Run(3);
		Assert.Equal(21, Tap(ok));
		Open("DontDestroyUI/UpButtons/Bag", "BackPack");
		Assert.Equal(22, Tap(Slot(bag, 0), true));
		Open("DontDestroyUI/UpButtons/Back", "MainScene");
		Open("UI Root/MainScene/button_PVE", "FBScene");
		UnityHost.Run(1);
		Assert.Equal("进入挑战副本!", Bubble);
		Assert.Equal(("22", "1,2,3,4,5", "1&0&0&0&0&0"), (role.Course, role.TaskHistory, role.Bag.Single(i => i.Kind == "WI").Gems));

		// Past the dungeon and its reward, the gear worn, the hall's room and its start end the tutorial.
		PlayerPrefs.SetInt("TutorialsIndex", 28);
		Open("DontDestroyUI/UpButtons/Back", "MainScene");
		Open("UI Root/MainScene/button_Lobby", "LobbyScene");
		Assert.Equal(29, Tap("UI Root/Lobby/CreatRoomButton"));
		Tap("UI Root/Room/button_Begin");
		Until(() => role.Course == "30");
		Assert.False(PlayerInfo.isTutorials);
		Assert.True(UnityHost.Errors.Count == 0, string.Join("\n", UnityHost.Errors));
	}

	// A role that left at step 3 (the axe worn, task 2 done) starts again at the bag's step 2, which the bag puts back
	// to 3; from there the pointer goes on to the smithy, where the step stays 5.
	[Fact]
	public void TheTutorialTakenUpAtTheBagsStepGoesOnToTheSmithy()
	{
		session.EnterMainScene("Pupil", r =>
		{
			(r.Course, r.Tasks, r.TaskSubsets, r.CurrentTasks, r.TaskHistory) = ("3", "2", "2:1", "2,0,0", "1");
			BackPackTests.Give(r, "WI", 29).Equipped = true;
		});
		Assert.Equal(2, PlayerPrefs.GetInt("TutorialsIndex"));
		Open("DontDestroyUI/UpButtons/Bag", "BackPack");
		Assert.Equal(3, PlayerPrefs.GetInt("TutorialsIndex"));
		Assert.Equal(4, Tap("DontDestroyUI/TaskRight/OK"));
		Assert.Equal(5, Tap("UI Root/Backpack/Wear/Weapon", true));
		Open("DontDestroyUI/UpButtons/Back", "MainScene");
		Open("UI Root/MainScene/button_Smity", "SmithyScene");
		UnityHost.Run(1);
		Assert.Equal(5, PlayerPrefs.GetInt("TutorialsIndex"));
	}

	[Fact]
	public void ALostConnectionInTheTutorialsBattleSaysSo()
	{
		NewRole("Hero");
		session.Servers.Photon.Stop();
		Until(() => Tip != null);
		Assert.Equal("您已从服务器断开连接!请重启游戏!", Tip);
	}

	[Fact]
	public void TheHubsButtonsLoadTheirScenesOrSayTheFeatureIsNotOpenYet()
	{
		session.EnterMainScene("Hub");
		foreach (var button in new[] { "button_SignIn", "button_Achievement", "button_Mine" })
		{
			Click("UI Root/MainScene/" + button);
			Assert.Equal("该功能尚未开放，敬请期待！", Tip);
		}
		Click("UI Root/MainScene/button_Ranking");
		Until(() => Level == "RankScene");
		UnityHost.Step();
		Click("DontDestroyUI/UpButtons/Back");
		Until(() => Level == "MainScene");
		UnityHost.Step();
		Click("UI Root/MainScene/button_Shop");
		Until(() => Level == "StoreScene");
	}

	[Fact]
	public void TheNoticeBoardShowsTheServersNoticeOnTheFirstVisitAndOnTheInfoButton()
	{
		session.Web.Notice = "今晚维护";
		session.EnterMainScene("Reader");
		var notice = GameObject.Find("UI Root/NoticePanel");
		Until(() => notice.transform.localScale == Vector3.one);
		Assert.Equal("今晚维护", notice.GetComponent<NoticePanel>().Label.text);
		Click("UI Root/NoticePanel");
		UnityHost.Run(1);
		Assert.Equal(Vector3.zero, notice.transform.localScale);
		Click("UI Root/MainScene/button_InfoCenter");
		UnityHost.Run(1);
		Assert.Equal(Vector3.one, notice.transform.localScale);
	}

	[Fact]
	public void TheSettingsKeepSoundAndShakeAndTheLanguageChangesTheTips()
	{
		session.EnterMainScene("Tuner");
		Click("UI Root/MainScene/button_Setting");
		UnityHost.Run(1);
		Assert.True(GameObject.Find("UI Root/PanelSetting").GetComponent<UIPanel>().enabled);
		Click("UI Root/PanelSetting/Sound/Off");
		Click("UI Root/PanelSetting/Shake/Off");
		Click("UI Root/PanelSetting/OK");
		Assert.Equal("False", PlayerPrefs.GetString("IsSoundOn"));
		Assert.Equal("False", PlayerPrefs.GetString("IsShake"));
		Assert.False(GameObject.Find("UI Root/PanelSetting/Sound/On").GetComponent<UICheckbox>().isChecked);

		Click("UI Root/PanelSetting/Language");
		Click("UI Root/PanelSetting/Language/Drop-down List/English");
		Assert.Equal("English", PlayerPrefs.GetString("Language"));
		Click("UI Root/MainScene/button_SignIn");
		Assert.Equal("This feature is not open yet, stay tuned!", Tip);
	}

	[Fact]
	public void TheTopBarAndTheShortcutMenuOpenTheirPanelsAndScenes()
	{
		session.EnterMainScene("Walker");
		UnityHost.Run(1);
		Click("DontDestroyUI/UpButtons/Chat");
		UnityHost.Run(1);
		Assert.True(GameObject.Find("DontDestroyUI/Chat").GetComponent<UIPanel>().enabled);
		Click("DontDestroyUI/UpButtons/Social");
		UnityHost.Run(1);
		Assert.Equal(0f, GameObject.Find("DontDestroyUI/Contacts").transform.localPosition.x);
		Click("DontDestroyUI/UpButtons/Task");
		UnityHost.Run(1);
		Assert.Equal(0f, GameObject.Find("DontDestroyUI/TaskLeft").transform.localPosition.x);
		Click("DontDestroyUI/UpButtons/Mail");
		Until(() => Level == "EmailScene");
		UnityHost.Step();
		Click("DontDestroyUI/UpButtons/Bag");
		Until(() => Level == "BackPack");
		UnityHost.Step();
		Click("DontDestroyUI/ShortCut/Arrow");
		UnityHost.Run(1);
		Click("DontDestroyUI/ShortCut/Menu/Smithy");
		Until(() => Level == "SmithyScene");
		Assert.True(UnityHost.Errors.Count == 0, string.Join("\n", UnityHost.Errors));
	}

	[Fact]
	public void TheQuitPanelsExitClosesTheAppOnThePhone()
	{
		session.EnterMainScene("Leaver");
		Click("UI Root/MainScene/button_Quit");
		UnityHost.Run(1);
		Assert.Equal(0f, GameObject.Find("UI Root/QuitPanel").transform.localPosition.y);
		Assert.False(session.Device.Closed);
		Click("UI Root/QuitPanel/OK");
		Assert.True(session.Device.Closed);
	}

	[Fact]
	public void RestartGoesBackToTheLoginSceneWithItsKeptObjectsMadeAnew()
	{
		session.EnterMainScene("Switcher");
		LobbyController.Restart();
		Until(() => Level == "LoginScene");
		UnityHost.Step();
		Assert.False(PhotonNetwork.connected);
		Assert.Single(UnityHost.SceneObjects(), go => go.name == "DontDestroyUI");
		Assert.Single(UnityHost.SceneObjects(), go => go.name == "DontDestoryGameObject");
	}

	[Fact]
	public void AfterARestartTheNextSignInListsTheFriendsAgain()
	{
		var friend = session.Web.AddRole(session.Web.AddAccount("AD", "2001"), "Archer", 0);
		session.EnterMainScene("Switcher", r => r.Friends.Add(new Friend { ID = 1, Role = friend }));
		const string row = "DontDestroyUI/Contacts/MyFriendsMainGO/Friends/FriendsGridGO/1";
		Until(() => GameObject.Find(row) != null);
		LobbyController.Restart();
		Until(() => Level == "LoginScene");

		session.Device.SignIn(session.Web.Accounts.Last().Name, "Switcher");
		Until(() => GameObject.Find("UI Root/ServerList/Grid/ServerItem(Clone)") != null);
		UnityHost.Run(1);
		Click("UI Root/ServerList/Grid/ServerItem(Clone)");
		Until(() => Level == "MainScene");
		Until(() => GameObject.Find(row) != null);
	}
}
