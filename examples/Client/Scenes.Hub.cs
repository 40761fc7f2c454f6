// The hub's own parts: the tutorial's overlay (kept from the boot on), its battle scene "Tutorials" and monsters,
// the localization with its languages, the shortcut bar of the shared UI, and the main scene's settings (sound,
// shake, language) and quit panels.
using System.IO;
using UnityEngine;

public static partial class Scenes
{
	// The tutorial's monster: the body TutorialsGameController puts where a target stands (its MonsterController is
	// the dungeon's and is swapped for the tutorial's), and the figure the tutorial's script hangs in it, with its
	// hit and idle clips.
	static void TutorialPrefabs()
	{
		// Its one child, the point it stands on, is what a dungeon's monster has before its figure comes; it is on the
		// monsters' layer (17), which a bullet's blast reaches, and falls where the ground is gone.
		var monster = Script<MonsterController>(null, "Monster", m => m.midTransform = Obj("Mid", m.transform).transform);
		monster.gameObject.layer = 17;
		monster.gameObject.AddComponent<Rigidbody>().useGravity = false;
		monster.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		UnityHost.AddResource("Monster", monster.gameObject);
		var figure = Obj("Ani_Mst_01_Prefab", null).AddComponent<SmoothMoves.BoneAnimation>();
		figure.clips = new[] { new AnimationClip { name = "Mst_01_H", length = 0.5f }, new AnimationClip { name = "Mst_01_I", length = 1 } };
		figure.loopedClips = new[] { "Mst_01_I" };
		UnityHost.AddResource("Monster/Ani_Mst_01_Prefab", figure.gameObject);
	}

	// The tutorial's overlay (pointer, bubble, the four dark pieces round the control it points at, the skip
	// button): beside MainThread, so it lives on through the tutorial's battle, which drops the shared UI.
	static void TutorialOverlay(Transform keep)
	{
		Script<TutorialsController>(keep, "Tutorials", t => t.JumpGO = Button(t.transform, "Jump"));
	}

	// The game's texts in each language: the source's own (Chinese) and English, a "text = translation" line a text
	// (Languages/English.txt in the data folder).
	static void Localization()
	{
		var chinese = new TextAsset { name = "Chinese" };
		var english = new TextAsset { name = "English", text = File.ReadAllText(Path.Combine(Host.DataFolder(), "Languages", "English.txt")) };
		Script<MLocalization>(null, "MLocalization", m => m.languages = new[] { chinese, english });
	}

	// The shortcut menu of the shared UI: the arrow slides in the buttons to the treasure hunt, the dungeons, the
	// hall, a quick game, the ranks and the smithy.
	static void ShortCuts(Transform ui)
	{
		Script<ShortCutController>(ui, "ShortCut", s =>
		{
			s.gameObject.AddComponent<UIPanel>();
			s.menu = Obj("Menu", s.transform);
			s.btn_Arrow = Button(s.transform, "Arrow");
			s.blackBackground = Button(s.transform, "BlackBackground");
			s.btn_Draw = Button(s.menu.transform, "Draw");
			s.btn_FB = Button(s.menu.transform, "FB");
			s.btn_Lobby = Button(s.menu.transform, "Lobby");
			s.btn_QuickGame = Button(s.menu.transform, "QuickGame");
			s.btn_Rank = Button(s.menu.transform, "Rank");
			s.btn_Smithy = Button(s.menu.transform, "Smithy");
		});
	}

	// The main scene's settings panel (sound on or off, shake on or off, the language list) and the quit panel,
	// both out of sight until shown.
	static void HubPanels(Transform ui)
	{
		Script<PanelSettingController>(ui, "PanelSetting", p =>
		{
			p.gameObject.AddComponent<UIPanel>().enabled = false;
			p.gameObject.AddComponent<BoxCollider>();
			p.transform.localPosition = new Vector3(0, 1000, 0);
			UICheckbox Box(string group, string name)
			{
				var box = Obj(name, p.transform.Find(group) ?? Obj(group, p.transform).transform);
				box.AddComponent<BoxCollider>();
				var checkbox = box.AddComponent<UICheckbox>();
				checkbox.radioButtonRoot = box.transform.parent;
				checkbox.startsChecked = name == "On";
				return checkbox;
			}
			p.soundOn = Box("Sound", "On");
			p.soundOff = Box("Sound", "Off");
			p.shakeOn = Box("Shake", "On");
			p.shakeOff = Box("Shake", "Off");
			p.go_Ok = Button(p.transform, "OK");
			Obj("Language", p.transform).AddComponent<BoxCollider>().gameObject.AddComponent<MLanguageSelection>();
		});
		Script<UCQuitPanelController>(ui, "QuitPanel", q =>
		{
			q.panel = q.gameObject.AddComponent<UIPanel>();
			q.ok = Button(q.transform, "OK");
			q.cancel = Button(q.transform, "Cancel");
			q.transform.localPosition = new Vector3(0, -1000, 0);
		});
	}

	// The tutorial's battle: the player alone in his private room, on the map MapController lays (map 1, the
	// tutorial's place is its fourth point, left of the middle), with the battle's HUD and the tutorial's script
	// under the UI camera: its messages, pointer and highlight, the skip button. The shared UI is dropped here and
	// the script makes it anew on the way out.
	static void Tutorials()
	{
		Obj("DontDestroyUIController", null).AddComponent<DontDestroyUIController>().inOrDe = false;
		Script<MapController>(null, "MapController", m =>
		{
			m.maps_Ahead.Add(UnityHost.Prefab(BattleMap()));
			m.maps_Back.Add(UnityHost.Prefab(Obj("MapBack", null)));
			for (int i = 0; i < 8; i++)
			{
				var point = Obj("Point" + i, m.transform).transform;
				point.position = new Vector3(2 * i - 7, 0.45f, 0);
				m.transforms_map1_PVP.Add(point);
			}
		});
		Obj("EnterGameScene", null).AddComponent<EnterGameScene>();
		Battle(ui =>
		{
			var t = Obj("Tutorials", ui).AddComponent<TutorialsGameController>();
			t.gameObject.AddComponent<BoxCollider>();
			t.dontDestroyUI = dontDestroyUI;
			t.FireGo = ui.Find("BottomAnchor/ForceButton").gameObject;
			t.JiupGO = Button(t.transform, "Jump");
			t.Message = Obj("Message", t.transform);
			t.MessageLabel = Part<UILabel>(t.Message.transform, "Label");
			t.Bubble = Obj("Bubble", t.transform);
			Part<UILabel>(t.Bubble.transform, "Label");
			Part<UISprite>(t.Bubble.transform, "Sprite");
			t.Click = Part<UISprite>(t.transform, "Click").gameObject;
			t.copyBAPointer = UnityHost.Prefab(Part<UISprite>(null, "BAPointer").gameObject);
			t.Finish = Part<UISprite>(t.transform, "Finish").gameObject;
			t.UIImg = Part<UIFilledSprite>(t.transform, "Tip");
			t.UISelect = Part<UISlicedSprite>(t.transform, "Select");
			t.UIPoint = Part<UISlicedSprite>(t.transform, "Point");
		});
	}
}
