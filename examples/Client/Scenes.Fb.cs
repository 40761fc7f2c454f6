// The dungeons as the editor holds them: "FBScene" (FBController: each difficulty's dungeons on the left, the chosen
// one's picture, texts and twelve rewards, the open and team buttons; FBRoomsController's list of dungeon rooms; the
// energy; the small room its players wait in, as the hall's), and what a dungeon adds to the battle map TestPixel:
// each dungeon map's birth points ("points/BirthPoints<n>"), the monsters' figures and the archers' bullet, FBManager,
// the lines before the fight (FBDescribe) and the result with its cards (PVEResultController). Blank placeholder art.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static GameObject fbLeft, fbRoom;

	static void FbPrefabs()
	{
		fbLeft = Obj("FBLeft", null);
		fbLeft.AddComponent<BoxCollider>();
		Part<UIFilledSprite>(fbLeft.transform, "Ico");
		Part<UILabel>(fbLeft.transform, "Label");
		UnityHost.Prefab(fbLeft);
		fbRoom = Obj("FBRoom", null);
		fbRoom.AddComponent<BoxCollider>();
		foreach (var label in new[] { "Label1", "Label2", "Label4" }) Part<UILabel>(fbRoom.transform, label);
		Part<UIFilledSprite>(fbRoom.transform, "Status");
		UnityHost.Prefab(fbRoom);

		// The monsters' birth points of each map: seven on the ground right of the players' spawn points, as the
		// waves take them in turn and FBManager starts again from the first after the seventh.
		for (int n = 1; n <= 9; n++)
		{
			var points = Obj("BirthPoints" + n, null).AddComponent<BirthPointsController>();
			points.transforms = new Transform[7];
			for (int i = 0; i < 7; i++)
			{
				points.transforms[i] = Obj("Point" + i, points.transform).transform;
				points.transforms[i].position = new Vector3(8 + 1.5f * i, 0.45f, 0);
			}
			UnityHost.AddResource("points/BirthPoints" + n, points.gameObject);
		}
		// The forest's goblin, archer and chief with their attack, hit, idle and walk clips (the goblin's replaces the
		// tutorial's, which has the hit and idle clips only).
		foreach (var figure in new[] { "01", "02_01", "03" })
		{
			var bones = Obj("Ani_Mst_" + figure + "_Prefab", null).AddComponent<SmoothMoves.BoneAnimation>();
			bones.clips = new[] { "A", "H", "I", "W" }.Select(c => new AnimationClip { name = "Mst_" + figure + "_" + c, length = c == "H" ? 0.5f : 1 }).ToArray();
			bones.loopedClips = new[] { "Mst_" + figure + "_I", "Mst_" + figure + "_W" };
			UnityHost.AddResource("Monster/" + bones.name, bones.gameObject);
		}
		UnityHost.AddResource("WeaponChopper", Bullet("WeaponChopper"));
		foreach (var effect in new[] { "Monster_Cast", "Monster_Hit", "U_HIT_S04", "U_HIT_S05" }) UnityHost.AddResource("FX/Particals/" + effect, Obj(effect, null));
	}

	static void FBScene()
	{
		var ui = UIRoot();
		Script<LevelUpAni>(ui, "LevelUpAni");
		SmallRoom(ui, null);
		var rooms = Script<FBRoomsController>(ui, "FBRooms", r => r.copyItem = fbRoom);
		rooms.transform.localPosition = new Vector3(0, 800, 0);
		Script<FBController>(ui, "FB", f =>
		{
			f.copyLeftGO = fbLeft;
			f.fbRooms = rooms;
			f.Items = new FBItem[12];
			for (int i = 0; i < f.Items.Length; i++) f.Items[i] = Script<FBItem>(f.transform, "Item" + i, item => item.gameObject.AddComponent<BoxCollider>());
			// The difficulties are a radio group, normal checked.
			var difficulty = Obj("Difficulty", f.transform).transform;
			UICheckbox Box(string name)
			{
				var box = Tab(difficulty, name).AddComponent<UICheckbox>();
				box.radioButtonRoot = difficulty;
				box.startsChecked = name == "Normal";
				return box;
			}
			f.checkboxNormal = Box("Normal");
			f.checkboxHard = Box("Hard");
			f.checkboxNightmare = Box("Nightmare");
		});
		Script<EnergyController>(ui, "Energy");
	}

	// A dungeon's own parts of the battle: FBManager (scene view 3), the lines before the fight, the result screen.
	static void FbBattle(Transform ui)
	{
		Script<FBManager>(null, "FBManager").gameObject.AddComponent<PhotonView>().viewID = 3;
		Script<FBDescribe>(ui, "FBDescribe", d => d.player = Obj("Figure", d.transform).transform);
		var r = Script<PVEResultController>(ui, "PVEResult");
		r.panel.AddComponent<UIPanel>();
		r.btn_face = ui.Find("Face/faceBottom").gameObject;
		r.btn_Chat = ui.Find("ChatGame/chatBottom").gameObject;
		r.btn_Quit = ui.Find("Quit").gameObject;
		r.blackBack.AddComponent<BoxCollider>();
		for (int i = 1; i <= 4; i++)
		{
			var exp = Obj("Player" + i, r.exp_Group.transform).AddComponent<ExpSlider>();
			exp.exp = Part<UISlider>(exp.transform, "Exp");
			Part<UILabel>(exp.transform, "Nickname");
			Part<UILabel>(exp.transform, "Level");
			var up = Obj("LevelUp", exp.transform).AddComponent<LevelUpFadeOut>();
			up.levelUp = up.gameObject.AddComponent<UISlicedSprite>();
		}
		for (int i = 1; i <= 8; i++)
		{
			var card = Tab(r.brands.transform, "Brand" + i);
			card.AddComponent<BrandItem>().brandNumber = i;
			Part<UISprite>(card.transform, "Front");
			Part<UILabel>(card.transform, "Label").gameObject.SetActive(false);
		}
		r.countDown = UnityHost.Prefab(Script<CountDown>(null, "ResultCountdown").gameObject);
		r.uiatlas = r.gameObject.AddComponent<UIAtlas>();
	}
}
