// The client's boot scenes as the editor holds them: "LoginScene" (the first scene of the build), "CreateNewRoleScene"
// and "MainScene", the DontDestroyUI prefab with the shared UI, the avatar prefabs Resources.Load finds, and blank
// placeholder art. Each script's scene references point at children named after the field unless set here.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Scenes
{
	// Widget and engine component types a reference field can be filled with.
	static readonly Type[] parts = { typeof(UIWidget), typeof(UIInput), typeof(UISlider), typeof(UIGrid), typeof(UIPanel), typeof(UITweener), typeof(UIButtonSound), typeof(Collider) };

	public static GameObject dontDestroyUI, serverItem;

	public static void Register()
	{
		UnityHost.Build(Prefabs);
		UnityHost.RegisterScene("LoginScene", LoginScene);
		UnityHost.RegisterScene("CreateNewRoleScene", CreateNewRoleScene);
		UnityHost.RegisterScene("MainScene", MainScene);
		UnityHost.RegisterScene("LobbyScene", LobbyScene);
		UnityHost.RegisterScene("BigRoomScene", BigRoomScene);
		UnityHost.RegisterScene("GameLoading", GameLoading);
		UnityHost.RegisterScene("TestPixel", TestPixel);
		UnityHost.RegisterScene("FBScene", FBScene);
		UnityHost.RegisterScene("StoreScene", StoreScene);
		UnityHost.RegisterScene("VIPScene", VIPScene);
		UnityHost.RegisterScene("SmithyScene", SmithyScene);
		UnityHost.RegisterScene("SociatyScene", GuildScene);
		UnityHost.RegisterScene("Tutorials", Tutorials);
		UnityHost.RegisterScene("EmailScene", EmailScene);
		UnityHost.RegisterScene("MarryScene", MarryScene);
		UnityHost.RegisterScene("BackPack", BackPack);
		UnityHost.RegisterScene("TreasureHuntScene", TreasureHuntScene);
		UnityHost.RegisterScene("RankScene", RankScene);
	}

	// ---- building blocks ----

	static GameObject Obj(string name, Transform parent)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	static T Part<T>(Transform parent, string name) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	static GameObject Button(Transform parent, string name)
	{
		var go = Obj(name, parent);
		go.AddComponent<BoxCollider>();
		Part<UISprite>(go.transform, "Background");
		return go;
	}

	// A count's slider, whose thumb a finger drags along its bar, 200 pixels long.
	static UISlider Slider(Transform parent, string name)
	{
		var slider = Part<UISlider>(parent, name);
		slider.thumb = Button(slider.transform, "Thumb").transform;
		slider.fullSize = new Vector2(200, 0);
		return slider;
	}

	// A script on a new object under parent. Its public (and serialized) GameObject fields still unset point at a
	// child named after the field; widget and engine component fields at a child holding that component.
	static T Script<T>(Transform parent, string name, Action<T> set = null) where T : MonoBehaviour
	{
		var script = Obj(name, parent).AddComponent<T>();
		if (set != null) set(script);
		for (Type t = typeof(T); t != typeof(MonoBehaviour) && t != typeof(Photon.MonoBehaviour); t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				if (f.GetValue(script) as Object != null) continue;
				if (f.FieldType == typeof(GameObject)) f.SetValue(script, Obj(f.Name, script.transform));
				else if (Array.Exists(parts, p => p.IsAssignableFrom(f.FieldType)))
					f.SetValue(script, Obj(f.Name, script.transform).AddComponent(f.FieldType));
			}
		return script;
	}

	// ---- prefabs and resources ----

	static void Prefabs()
	{
		serverItem = Obj("ServerItem", null);
		serverItem.AddComponent<BoxCollider>();
		var row = serverItem.AddComponent<ServerController>();
		row.labelgo = Part<UILabel>(serverItem.transform, "Label").gameObject;
		Part<UISlicedSprite>(serverItem.transform, "Ico");
		UnityHost.Prefab(serverItem);

		dontDestroyUI = SharedUI();
		UnityHost.Prefab(dontDestroyUI);

		foreach (var body in new[] { "BaseMale", "BaseFemale" })
		{
			var go = Obj(body, null);
			var style = go.AddComponent<PlayerStyleController>();
			style.playerstyle = go.AddComponent<SmoothMoves.BoneAnimation>();
			// The atlas of the body's own textures, which gear swaps for its own (gender 1 male, 0 female).
			style.defaultAtlas = new SmoothMoves.TextureAtlas { name = "Char" };
			style.gender = body == "BaseMale" ? 1 : 0;
			UnityHost.AddResource(body, go);
		}
		LobbyPrefabs();
		BattlePrefabs();
		PvpPrefabs();
		TutorialPrefabs();
		FbPrefabs();
	}

	// The shared UI every scene keeps: message box, tip, spinner, progress, top bar, chat, contacts, tasks, the
	// other player's profile, the holders of the player's bag and timers and of the robots a room takes into its
	// battle, and the shortcut bar.
	static GameObject SharedUI()
	{
		var root = Obj("DontDestroyUI", null);
		root.AddComponent<DontDestroyObject>();
		var ui = root.transform;

		Script<MassageController>(ui, "MassageBox", m =>
		{
			m.gameObject.AddComponent<UIPanel>();
			// Renew's day chooser: a drop-down of the days the fee is worked out for, showing the day chosen.
			var days = Part<UIPopupList>(m.transform, "pop_Renew");
			days.items = new List<string> { "1", "3", "7" };
			days.textLabel = Part<UILabel>(days.transform, "Label");
			days.selection = "3";
			m.pop_Renew = days.gameObject;
			m.LabelGO = Part<UILabel>(m.transform, "Label").gameObject;
			m.SLabelGO = Part<UILabel>(m.transform, "SLabel").gameObject;
			m.OKLabelGO = Part<UILabel>(m.transform, "OKLabel").gameObject;
			m.CancelLabelGO = Part<UILabel>(m.transform, "CancelLabel").gameObject;
			m.UILabel2 = Part<UILabel>(m.transform, "Label2");
			m.OKGO = Button(m.transform, "OK");
			m.CancelGO = Button(m.transform, "Cancel");
		});
		var tip = Script<TextTip>(ui, "TextTip");
		tip.label.gameObject.name = "Label";
		var wait = Obj("WaitPanel", ui);
		wait.AddComponent<BoxCollider>();
		Script<WaitRota>(wait.transform, "WaitRota");
		Script<ProgressInfo>(ui, "ProgressInfo");
		Script<TipChatMessage>(ui, "TipChat");
		Script<CannotClickCollider>(ui, "CannotClick");
		Script<RotaSelfInte>(ui, "RotaSelfInte");
		Script<RotaSelf>(ui, "RotaSelf");

		var chat = Script<ChatController>(ui, "Chat", c =>
		{
			c.gameObject.AddComponent<UIPanel>();
			var input = Obj("InputGO", c.transform);
			input.AddComponent<UIInput>().label = Part<UILabel>(input.transform, "Label");
			Part<UISprite>(input.transform, "Background");
			c.InputGO = input;
			c.Friendsbut = Button(c.transform, "Friendsbut");
			Part<UILabel>(c.Friendsbut.transform, "Label");
			c.SendGO = Button(c.transform, "SendGO");
			c.SendGO.AddComponent<UIButtonSound>();
			// The channels' tabs: all, world, guild or room, system, private.
			c.ComprehensiveGO = Tab(c.transform, "ComprehensiveGO");
			c.WroldGO = Tab(c.transform, "WroldGO");
			c.SociatyGO = Tab(c.transform, "SociatyGO");
			c.SystemGO = Tab(c.transform, "SystemGO");
			c.PrivateGO = Tab(c.transform, "PrivateGO");
			var panel = Obj("Messages", c.transform);
			panel.AddComponent<UIPanel>();
			c.MessageGO = Part<UILabel>(panel.transform, "MessageGO").gameObject;
			c.MessageGO.AddComponent<BoxCollider>();
			c.MessageGO.AddComponent<UIDragPanelContents>();
			// The private channel's friend picker.
			c.FriendsPanel = Obj("FriendsPanel", c.transform);
			c.FriendsGrid = Part<UIGrid>(c.FriendsPanel.transform, "FriendsGrid").gameObject;
			c.CopyFriend = Row(c.transform, "CopyFriend");
		});
		var contacts = Script<ContactController>(ui, "Contacts", c =>
		{
			c.gameObject.AddComponent<UIPanel>();
			c.ChatGO = chat.gameObject;
			c.MyFriendsGO = Tab(c.transform, "MyFriendsGO");
			c.MyBacksGO = Tab(c.transform, "MyBacksGO");
			c.MySociatyGO = Tab(c.transform, "MySociatyGO");
			// The three pages: friends (the friend list, which opens with a tween, and the recent contacts), blacklist
			// and guild.
			c.MyFriendsMainGO = Obj("MyFriendsMainGO", c.transform);
			var friends = Obj("Friends", c.MyFriendsMainGO.transform);
			friends.AddComponent<TweenScale>();
			c.FriendsGridGO = Part<UIGrid>(friends.transform, "FriendsGridGO").gameObject;
			c.NowFriendsGridGO = Part<UIGrid>(c.MyFriendsMainGO.transform, "NowFriendsGridGO").gameObject;
			c.MyBacksMainGO = Obj("MyBacksMainGO", c.transform);
			c.MyBacksMainDragGO = Part<UIDraggablePanel>(c.MyBacksMainGO.transform, "MyBacksMainDragGO").gameObject;
			c.MyBacksMainGridGO = Part<UIGrid>(c.MyBacksMainDragGO.transform, "MyBacksMainGridGO").gameObject;
			c.MySociatyMainGO = Obj("MySociatyMainGO", c.transform);
			c.MySociatyMainGridGO = Part<UIGrid>(c.MySociatyMainGO.transform, "MySociatyMainGridGO").gameObject;
			c.CopyGO = Row(c.transform, "CopyGO");
			c.CopyGO.AddComponent<UIDragPanelContents>();
			c.FriendDialogGO = Script<FriendDialogController>(c.transform, "FriendDialog", d =>
			{
				d.Contactgo = c.gameObject;
				d.ChatPanel = chat.gameObject;
				d.chat = chat;
			}).gameObject;
		});
		// The task detail panel starts before the task list, which opens a task in it as it starts.
		Script<TaskRightController>(ui, "TaskRight", t =>
		{
			t.LabelGO1 = Part<UILabel>(t.transform, "LabelGO1").gameObject;
			t.LabelGO2 = Part<UILabel>(t.transform, "LabelGO2").gameObject;
			t.LabelGO3 = Part<UILabel>(t.transform, "LabelGO3").gameObject;
			t.LabelGO4 = Part<UILabel>(t.transform, "LabelGO4").gameObject;
			t.LabelGO5 = Part<UILabel>(t.transform, "LabelGO5").gameObject;
			t.LabelGO6 = Part<UILabel>(t.transform, "LabelGO6").gameObject;
			t.RewardGO = Part<UILabel>(t.transform, "RewardGO").gameObject;
			t.OKGO = Button(t.transform, "OK");
			t.OKGO.AddComponent<UIButtonSound>();
			t.CloseGO = Button(t.transform, "Close");
			TaskRewards(t);
		});
		var tasks = Script<TaskLeftController>(ui, "TaskLeft", t =>
		{
			t.gameObject.AddComponent<UIPanel>();
			// Each category: a section, its opening tween, its grid.
			t.GO1 = Obj("GO1", Obj("Section1", t.transform).transform);
			t.GO3 = Obj("GO3", Obj("Section3", t.transform).transform);
			t.GO4 = Obj("GO4", Obj("Section4", t.transform).transform);
			t.GOGrid1 = Part<UIGrid>(t.GO1.transform, "GOGrid1").gameObject;
			t.GOGrid3 = Part<UIGrid>(t.GO3.transform, "GOGrid3").gameObject;
			t.GOGrid4 = Part<UIGrid>(t.GO4.transform, "GOGrid4").gameObject;
			t.GO1.AddComponent<TweenScale>();
			t.GO3.AddComponent<TweenScale>();
			t.GO4.AddComponent<TweenScale>();
			t.NameGO = TaskRow();
		});
		Script<UpButtonsController>(ui, "UpButtons", u =>
		{
			u.d_BackButton = Button(u.transform, "Back");
			u.d_BagButton = Button(u.transform, "Bag");
			u.d_ChatButton = Button(u.transform, "Chat");
			u.d_MailButton = Button(u.transform, "Mail");
			var mail = u.d_MailButton.AddComponent<UIButtonMessage>();
			mail.target = u.gameObject;
			mail.functionName = "MailButtonClick";
			u.d_PayButton = Button(u.transform, "Pay");
			u.d_TaskButton = Button(u.transform, "Task");
			// The task button pulses while a finished task waits.
			var pulse = u.d_TaskButton.AddComponent<TweenScale>();
			pulse.style = UITweener.Style.PingPong;
			pulse.to = new Vector3(1.2f, 1.2f, 1);
			u.d_ShopButton = Button(u.transform, "Shop");
			u.d_SocialButton = Button(u.transform, "Social");
			u.chatPanel = chat.gameObject;
			u.contactPanel = contacts.gameObject;
			u.taskPanel = tasks.gameObject;
		});

		var show = Script<PlayerShow>(ui, "PlayerShow", p =>
		{
			p.gameObject.AddComponent<UIPanel>();
			p.gameObject.AddComponent<BoxCollider>();
			p.storage_Wear = WearGrid(p.transform);
		});
		Script<GetPlayerInfos>(ui, "PlayerInfos", g =>
		{
			// The name colours by level: below 10, then 10 to 49 in steps of ten, 50 to 54, and 55 up.
			foreach (var c in new[] { Color.white, Color.green, Color.cyan, Color.blue, Color.magenta, Color.yellow, Color.red })
				g.colorList.Add(c);
		});
		Script<ItemsInfo>(ui, "ItemsInfo");
		Script<GameTimer>(ui, "GameTimer");
		Script<AvartarController>(ui, "Avartar");
		Script<RobotManager>(ui, "RobotManager");
		ShortCuts(ui);
		PayPanel(ui);
		ItemTips(ui);
		return root;
	}

	// A list row: a button with a label.
	static GameObject Row(Transform parent, string name)
	{
		var go = Button(parent, name);
		Part<UILabel>(go.transform, "Label");
		return go;
	}

	static GameObject Tab(Transform parent, string name)
	{
		var go = Obj(name, parent);
		go.AddComponent<BoxCollider>();
		Part<UISlicedSprite>(go.transform, "Background");
		return go;
	}

	static Transform UIRoot()
	{
		var root = Obj("UI Root", null);
		root.AddComponent<UIRoot>();
		Obj("Camera", root.transform).AddComponent<Camera>();
		return root.transform;
	}

	// ---- scenes ----

	// The boot scene: the persistent objects, the loading screen, the channel's sign-in callback and the server list.
	static void LoginScene()
	{
		var keep = Obj("DontDestoryGameObject", null);
		keep.AddComponent<MainThread>();
		keep.AddComponent<DontDestroyObject>();
		TutorialOverlay(keep.transform);
		Localization();
		Obj("DontDestroyUIController", null).AddComponent<DontDestroyUIController>().dontDestroyUI = dontDestroyUI;
		var background = Obj("Background", null);
		background.AddComponent<BackgroundController>().background = Obj("Sprite", background.transform);
		Obj("DLCallbackMessage", null).AddComponent<DLCallbackMessage>();

		var ui = UIRoot();
		var loading = Obj("Loading", ui);
		loading.AddComponent<UIPanel>();
		loading.AddComponent<LoadingController>();

		var list = Script<ServerListController>(ui, "ServerList", s =>
		{
			s.CopyGo = serverItem;
			s.GridGo = Part<UIGrid>(s.transform, "Grid").gameObject;
			s.MyServerGo = Obj("MyServer", s.transform);
			s.MyServerGo.AddComponent<BoxCollider>();
			s.MyServerGo.AddComponent<ServerController>().labelgo = Part<UILabel>(s.MyServerGo.transform, "Label").gameObject;
			Part<UISlicedSprite>(s.MyServerGo.transform, "Ico");
		});
		list.transform.localPosition = new Vector3(0, 800, 0);
		Script<LoginContriller>(ui, "Login", l =>
		{
			l.ServerList = list.gameObject;
			l.NameInput = Obj("NameInput", l.transform);
			l.NameInput.AddComponent<UIInput>();
			l.PwdInput = Obj("PwdInput", l.transform);
			l.PwdInput.AddComponent<UIInput>();
			l.FastLogin = Button(l.transform, "FastLogin");
		});
	}

	static void CreateNewRoleScene()
	{
		var ui = UIRoot();
		Script<CreateNewRoleController>(ui, "CreateNewRole", c =>
		{
			c.male = Obj("Male", c.transform);
			Part<UISprite>(c.male.transform, "Sprite");
			c.female = Obj("Female", c.transform);
			Part<UISprite>(c.female.transform, "Sprite");
			c.male.AddComponent<BoxCollider>();
			c.female.AddComponent<BoxCollider>();
			var name = Obj("NameInput", c.transform);
			name.AddComponent<BoxCollider>();
			c.input = name.AddComponent<UIInput>();
			c.input.label = Part<UILabel>(name.transform, "Label");
			c.submit = Button(c.transform, "Submit");
			c.submit.AddComponent<UIButtonSound>();
			c.btn_RandomName = Button(c.transform, "RandomName").AddComponent<UIButtonSound>();
			c.collider = Obj("Blocker", c.transform);
			c.collider.AddComponent<BoxCollider>();
			c.collider.SetActive(false);
		});
	}

	static void MainScene()
	{
		var ui = UIRoot();
		Script<MainSceneController>(ui, "MainScene", m =>
		{
			foreach (var f in typeof(MainSceneController).GetFields())
				if (f.FieldType == typeof(GameObject) && f.Name.StartsWith("button"))
					f.SetValue(m, Button(m.transform, f.Name));
			m.buttonMail.AddComponent<TweenScale>();
		});
		Script<NoticePanel>(ui, "NoticePanel", n => n.panel = n.gameObject.AddComponent<UIPanel>());
		HubPanels(ui);
	}
}
