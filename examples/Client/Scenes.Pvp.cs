// The room's battle as the editor holds it: "GameLoading" (the loading screen: eight avatar slots with their load
// bars, the overall bar and a tip, and the store that keeps the avatars for the result screen) and the battle map
// "TestPixel" it loads additively (EnterGameScene, MapController with the maps and their spawn points, the battle's
// pieces of Scenes.Battle.cs, the chosen skills, emotes, the battle's chat, the game-over banner, the result screen
// with its eight cards, and the quit panel). Blank placeholder art.
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Scenes
{
	// The bullets of the bow and the thrown weapons besides Scenes.Battle.cs' axe and cane, the weapons' effects as the
	// weapon table names them (charge, release, cast and hit, plain and strong, of each weapon kind), the effects of the
	// freeze and swap skills' hits, and the figures' material in a battle.
	static void PvpPrefabs()
	{
		foreach (var weapon in new[] { "WeaponArrow", "WeaponThrown" }) UnityHost.AddResource(weapon, Bullet(weapon));
		foreach (var effect in new[] { "WCGEU", "WCREU", "WCEU", "WHEU", "WUCGEU", "WUCREU", "WUCEU", "WUHEU" })
			for (int kind = 1; kind <= 4; kind++) UnityHost.AddResource("FX/Particals/" + effect + "_" + kind, Obj(effect + "_" + kind, null));
		foreach (var effect in new[] { "Ski_Hit_Freeze", "Ski_Convey" }) UnityHost.AddResource("FX/Gen/" + effect, Obj(effect, null));
		var material = Part<UITexture>(null, "Tex_Char_M_S");
		material.material = new Material();
		UnityHost.AddResource("Tex_Char_M_S", material.gameObject);
	}

	static void GameLoading()
	{
		Script<PlayerAvartarStore>(null, "PlayerAvartarStore");
		var ui = UIRoot();
		Script<GameLoadController>(ui, "GameLoad", g =>
		{
			// The loading screen goes as a whole once the battle starts.
			g.gameObject.AddComponent<PhotonView>().viewID = 2;
			g.Root = ui.gameObject;
			// Each slot of a group's seat holds its player's avatar and load bar.
			for (int i = 1; i <= 8; i++)
			{
				var slot = Obj("Player" + i, g.transform);
				typeof(GameLoadController).GetField("Player" + i).SetValue(g, slot);
				var bar = Part<UISlider>(slot.transform, "Sliser");
				bar.sliderValue = 0;
				typeof(GameLoadController).GetField("Sliser" + i).SetValue(g, bar.gameObject);
			}
			var all = Part<UISlider>(g.transform, "MainSliser");
			all.sliderValue = 0;
			g.MainSliser = all.gameObject;
			g.Label = Part<UILabel>(g.transform, "Label").gameObject;
			g.LabelTxt = Part<UILabel>(g.transform, "LabelTxt");
			g.FB = Part<UIFilledSprite>(g.transform, "FB");
		});
	}

	// The map of each number and its spawn points: eight spread over the ground for a room's battle, four for a
	// dungeon's, left of its monsters (x 1 to 7; the monsters' birth points start at 8). The maps are built afresh
	// with each battle, so the holes of the last one are gone.
	static void TestPixel()
	{
		Script<EnterGameScene>(null, "EnterGameScene");
		Script<ParticalController>(null, "ParticalController");
		Script<MapController>(null, "MapController", m =>
		{
			var map = UnityHost.Prefab(BattleMap());
			var back = UnityHost.Prefab(Obj("MapBack", null));
			var points = Obj("SpawnPoints", m.transform).transform;
			var pvp = new System.Collections.Generic.List<Transform>();
			var pve = new System.Collections.Generic.List<Transform>();
			for (int i = 0; i < 8; i++)
			{
				var point = Obj("Point" + i, points).transform;
				point.position = new Vector3((i % 2 == 0 ? -1 : 1) * (3 + 4 * (i / 2)), 0.45f, 0);
				pvp.Add(point);
				if (i < 4)
				{
					var dungeon = Obj("Dungeon" + i, points).transform;
					dungeon.position = new Vector3(1 + 2 * i, 0.45f, 0);
					pve.Add(dungeon);
				}
			}
			for (int n = 1; n <= 9; n++)
			{
				m.maps_Ahead.Add(map);
				m.maps_Back.Add(back);
				typeof(MapController).GetField("transforms_map" + n + "_PVP").SetValue(m, pvp);
				typeof(MapController).GetField("transforms_map" + n + "_PVE").SetValue(m, pve);
			}
		});
		// The map's edges: a fighter that falls out at the bottom dies, one that flies out at a side is put back.
		foreach (var edge in new[] { EdgeType.left, EdgeType.right, EdgeType.dowm })
		{
			var trigger = Obj("Edge_" + edge, null);
			trigger.transform.position = edge == EdgeType.left ? new Vector3(-21, 0, 0) : edge == EdgeType.right ? new Vector3(21, 0, 0) : new Vector3(0, -6, 0);
			trigger.transform.localScale = edge == EdgeType.dowm ? new Vector3(44, 2, 2) : new Vector3(2, 20, 2);
			trigger.AddComponent<BoxCollider>().isTrigger = true;
			trigger.AddComponent<DeathTrigger>().edgeType = edge;
		}
		Battle(PvpHud);
		// The battle's pieces hold their own tip, player infos and avatar maker for the tutorial, which drops the
		// shared UI; a room's battle has the shared UI's.
		if (GameObject.Find("DontDestroyUI") != null)
			foreach (var own in new[] { "GetPlayerInfos", "AvartarController", "UICamera/TextTip" }) Object.DestroyImmediate(GameObject.Find(own));
	}

	// The room's battle's own HUD under the UI camera: the turn panel's pass button, the skills, the emotes, the
	// battle's chat, the game-over banner, the result screen, the quit panel and the lost connection's screen; and a
	// dungeon's parts.
	static void PvpHud(Transform ui)
	{
		// The screen a lost connection shows before the main scene is loaded again.
		Script<NetworkError>(ui, "NetworkError");
		Button(ui.Find("TimeAndPass"), "Button_Pass");
		// The skills of every fighter (three shots, a harder blow, one shot more, a quicker turn), the three the
		// player chose and his weapon's special.
		var skills = ui.Find("SkillController").GetComponent<SkillController>();
		foreach (int id in new[] { 1, 2, 4, 7 }) skills.skills.Add(SkillButton(ui, "Button_Skill_" + id, id));
		var chosen = Script<SelectSkillShow>(ui, "SelectSkill", s =>
		{
			s.button_0 = SkillButton(s.transform, "Chosen0", 0).gameObject;
			s.button_1 = SkillButton(s.transform, "Chosen1", 0).gameObject;
			s.button_2 = SkillButton(s.transform, "Chosen2", 0).gameObject;
			s.sprite_property0 = s.button_0.GetComponent<SkillShow>().sprite;
			s.sprite_property1 = s.button_1.GetComponent<SkillShow>().sprite;
			s.sprite_property2 = s.button_2.GetComponent<SkillShow>().sprite;
		});
		foreach (Transform b in chosen.transform) skills.skills.Add(b.GetComponent<SkillShow>());
		var special = SkillButton(ui, "Button_Dander", 0);
		special.isDander = special.setSelf = true;
		skills.skills.Add(special);

		Script<FaceController>(ui, "Face", f =>
		{
			f.faceBottom = Tab(f.transform, "faceBottom");
			f.Copy = UnityHost.Prefab(Tab(null, "Face"));
			f.Grid = Part<UIGrid>(f.transform, "Grid");
			for (int i = 0; i < f.Ani.Length; i++)
			{
				f.Ani[i] = Obj("FaceAni" + i, f.transform).AddComponent<FaceAnimationController>();
				f.Ani[i].style = f.Ani[i].gameObject.AddComponent<SmoothMoves.BoneAnimation>();
				f.Ani[i].defaultAtlas = new SmoothMoves.TextureAtlas { name = "Exp" };
			}
		});
		// The battle's chat shows the last lines and a bubble over the speaker, a copy of the template bubble that
		// keeps its place on the UI camera; the chat's panel is the shared chat's.
		Script<ChatGameController>(ui, "ChatGame", c =>
		{
			c.gameObject.AddComponent<UILabel>();
			c.chatBottom = Button(c.transform, "chatBottom");
			c.ChatPanel = GameObject.Find("DontDestroyUI/Chat");
			var bubble = Obj("Bubble", c.transform).AddComponent<ChatBubbleController>();
			bubble.uiCamera = ui.GetComponent<Camera>();
			Part<UILabel>(bubble.transform, "Label");
			Part<UISlicedSprite>(bubble.transform, "Sprite");
			c.Bubble = bubble.gameObject;
		});
		Script<GameOverShowController>(ui, "GameOverShow", g => g.animation = g.gameObject.AddComponent<Animation>())
			.transform.localPosition = new Vector3(0, 1000, 0);
		Script<TextureTipController>(ui, "TextureTip");
		PvpResult(ui);
		Script<QuitPanelController>(ui, "QuitPanel", q =>
		{
			q.gameObject.AddComponent<UIPanel>().enabled = false;
			q.quit_button = Button(ui, "Quit");
		}).transform.localPosition = new Vector3(0, 1000, 0);
		FbBattle(ui);
	}

	// A skill's button: its icon, the press effects, and the skill of that number (0: none yet).
	static SkillShow SkillButton(Transform parent, string name, int id)
	{
		var go = Button(parent, name);
		go.AddComponent<UIButtonScale>();
		go.AddComponent<UIButtonOffset>();
		var skill = go.AddComponent<SkillShow>();
		skill.sprite = go.GetComponentInChildren<UISprite>();
		skill.myNum = id;
		skill.setSelf = id != 0;
		return skill;
	}

	// The result screen: the players of each side with their exp bars, the eight cards to flip and the label under
	// each, the fixed reward, the countdown and the places the avatars line up in.
	static void PvpResult(Transform ui)
	{
		Script<PVPResultController>(ui, "PVPResult", r =>
		{
			r.panel = Obj("Panel", r.transform);
			r.panel.AddComponent<UIPanel>();
			r.anchorTopLeft = Obj("TopLeft", r.transform).AddComponent<UIPanel>();
			r.fixedReward = Part<UILabel>(r.anchorTopLeft.transform, "Reward");
			foreach (var side in new[] { "exp_WinGroup", "exp_LoseGroup" })
			{
				var group = Obj(side, r.panel.transform);
				typeof(PVPResultController).GetField(side).SetValue(r, group);
				for (int i = 1; i <= 4; i++)
				{
					var exp = Obj("Player" + i, group.transform).AddComponent<ExpSlider>();
					exp.exp = Part<UISlider>(exp.transform, "Exp");
					Part<UILabel>(exp.transform, "Nickname");
					Part<UILabel>(exp.transform, "Level");
					var up = Obj("LevelUp", exp.transform).AddComponent<LevelUpFadeOut>();
					up.levelUp = up.gameObject.AddComponent<UISlicedSprite>();
				}
			}
			r.brands = Obj("Brands", r.panel.transform);
			r.labelGroup = Obj("Labels", r.panel.transform);
			for (int i = 0; i <= 8; i++)
			{
				Part<UILabel>(r.labelGroup.transform, "Label" + i).gameObject.SetActive(false);
				if (i == 0) continue;
				var card = Tab(r.brands.transform, "Brand" + i);
				card.AddComponent<BrandItem>().brandNumber = i;
				Part<UISprite>(card.transform, "Front");
			}
			r.countDown = UnityHost.Prefab(Script<CountDown>(null, "ResultCountdown").gameObject);
			r.blackBack = Obj("BlackBack", r.transform);
			r.blackBack.AddComponent<BoxCollider>();
			r.uiatlas = r.gameObject.AddComponent<UIAtlas>();
		});
	}
}
