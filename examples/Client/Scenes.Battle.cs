// The battle's pieces as the battle scenes hold them: the map (TerrainHole on a texture that is ground below y 0),
// the fighter prefab "Charprefab" and the bullet prefabs that Resources.Load names, and the battle's cameras,
// GameManager and HUD. The scenes that fight are built from these.
using UnityEngine;

public static partial class Scenes
{
	// The map: 40 x 10 units (x -20 to 20, y -5 to 5) at z 1 on layer 14, where the fighters' rays along +z meet
	// it; its texture has 10 pixels a unit, solid (alpha 1) below y 0 and empty above.
	public static GameObject BattleMap()
	{
		var texture = new Texture2D(400, 100);
		var pixels = texture.GetPixels();
		for (int i = 400 * 50; i < pixels.Length; i++) pixels[i].a = 0;
		texture.SetPixels(pixels);
		var map = Obj("Map", null);
		map.layer = 14;
		map.transform.position = new Vector3(0, 0, 1);
		map.transform.localScale = new Vector3(40, 10, 0.1f);
		map.AddComponent<MeshCollider>();
		map.AddComponent<MeshRenderer>().material = new Material { mainTexture = texture };
		map.AddComponent<TerrainHole>();
		return map;
	}

	// The prefabs a battle loads by name: the fighter, the bullets of the weapon kinds 1 (axe) and 3 (cane), the
	// minimap marks.
	static void BattlePrefabs()
	{
		var fighter = Obj("Charprefab", null);
		fighter.layer = 15;
		fighter.AddComponent<BoxCollider>();
		fighter.AddComponent<Rigidbody>().useGravity = false;
		fighter.AddComponent<PhotonView>();
		var pc = fighter.AddComponent<PlayerController>();
		Transform Point(string name, float x, float y)
		{
			var t = Obj(name, fighter.transform).transform;
			t.localPosition = new Vector3(x, y, 0);
			return t;
		}
		pc.midTransform = Point("Mid", 0, -0.5f);
		pc.leftTransform = Point("Left", -0.3f, -0.4f);
		pc.rightTransform = Point("Right", 0.3f, -0.4f);
		pc.leftShootPosition = Point("LeftShoot", -0.6f, 0.3f);
		pc.rightShootPosition = Point("RightShoot", 0.6f, 0.3f);
		pc.midShootPosition = Point("MidShoot", 0, 0);
		fighter.AddComponent<Synchronization>();
		UnityHost.AddResource("Charprefab", fighter);

		foreach (var weapon in new[] { "WeaponAxe", "WeaponCane" }) UnityHost.AddResource(weapon, Bullet(weapon));
		UnityHost.AddResource("Sprite (GUI_MiniMap_Ally)", Part<UISprite>(null, "Ally").gameObject);
		UnityHost.AddResource("Sprite (GUI_MiniMap_Enemy)", Part<UISprite>(null, "Enemy").gameObject);
	}

	// A bullet: layer 2, a trigger sphere, a rigidbody under gravity with a constant force (the wind), the spinning
	// sprite of the weapon's atlas.
	static GameObject Bullet(string name)
	{
		var go = Obj(name, null);
		go.layer = 2;
		go.AddComponent<Rigidbody>();
		go.AddComponent<ConstantForce>();
		var sphere = go.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = 0.1f;
		var bullet = go.AddComponent<BulletScript>();
		bullet.sprite = Part<SmoothMoves.Sprite>(go.transform, "Sprite").gameObject;
		bullet.atlas = new SmoothMoves.TextureAtlas();
		bullet.hole = 5;
		return go;
	}

	// The battle's cameras, GameManager (scene view 1), the map's corners and the HUD under the UI camera: blood
	// numbers, head bars and icons, skills, rage, wind, the minimap, mobility, force, the move, fire and force
	// buttons, the aim circle, the turn's time and the tip, and the scene's own parts (hud). The UI camera stands
	// at z -100 once all is under it, out of the fighters' way.
	public static void Battle(System.Action<Transform> hud = null)
	{
		var main = Part<Camera>(null, "Main Camera");
		main.tag = "MainCamera";
		main.transform.position = new Vector3(0, 0, -10);
		main.gameObject.AddComponent<TBDragOrbit>();
		var gameManager = Obj("GameManager", null);
		gameManager.AddComponent<PhotonView>().viewID = 1;
		gameManager.AddComponent<GameManager>();
		Obj("MapLeftBottom", null).transform.position = new Vector3(-20, -5, 0);
		Obj("MapRightTop", null).transform.position = new Vector3(20, 5, 0);
		Obj("TopLeftPanel", null);
		Script<GetPlayerInfos>(null, "GetPlayerInfos", g => { for (int i = 0; i < 7; i++) g.colorList.Add(Color.white); });
		Script<AvartarController>(null, "AvartarController");

		var camera = Part<Camera>(null, "UICamera");
		camera.orthographic = true;
		camera.orthographicSize = 1;
		var ui = camera.transform;
		Script<BloodLabelController>(ui, "BloodLabelController", b =>
		{
			b.uiCamera = camera;
			b.labelPrefab = UnityHost.Prefab(Obj("BloodLabel", null)).AddComponent<UILabel>();
		});
		Script<SkillLittleShowController>(ui, "SkillLittleShowController", s =>
		{
			s.gameObject.AddComponent<UIGrid>();
			s.uiCamera = camera;
			s.name_L = s.name_G = new string[22];
			s.skillLittle = UnityHost.Prefab(Script<SkillLittle>(null, "SkillLittle").gameObject).GetComponent<SkillLittle>();
		});
		Script<PlayerHeadShowController>(ui, "PlayerHeadShowController", p =>
			p.playerHeadShowPrefebs = UnityHost.Prefab(Script<PlayerHeadShow>(null, "PlayerHeadShow").gameObject).GetComponent<PlayerHeadShow>());
		Script<PlayerHeadIconShowController>(ui, "PlayerHeadIconShowController", p =>
			p.playerHeadIconShowPrebs = UnityHost.Prefab(Script<PlayerHeadIconShow>(null, "PlayerHeadIconShow").gameObject).GetComponent<PlayerHeadIconShow>());
		Script<MiniMapManager>(ui, "MiniMapManager");
		Script<SkillController>(ui, "SkillController");
		Script<StrokeController>(ui, "StrokeController", s =>
		{
			s.gameObject.AddComponent<BoxCollider>();
			s.gameObject.AddComponent<TweenScale>();
		});
		Script<WindController>(ui, "WindController");
		Part<UILabel>(ui, "Label_InGameMobility");
		Part<UIFilledSprite>(ui, "Sprite_InGameMobility");
		Part<UISlider>(ui, "CurrentForceSlider");
		Part<UISlider>(ui, "LastForceSlider");
		Script<LeftMoveController>(ui, "LeftMove");
		Script<RightMoveController>(ui, "RightMove");
		Button(ui, "ScreenLeftButton");
		Button(ui, "ScreenRightButton");
		var bottom = Obj("BottomAnchor", ui).transform;
		Script<ControllPanelController>(bottom, "ControllPanelController").transform.localPosition = new Vector3(0, -200, 0);
		Script<FireButtonController>(bottom, "FireButton").transform.localPosition = new Vector3(0, -200, 0);
		Button(bottom, "ForceButton");
		Script<DragInCircle>(Obj("Aim", ui).transform, "DragInCircle").gameObject.AddComponent<BoxCollider>();
		Script<TimeAndPassController>(ui, "TimeAndPass");
		Script<CountDown>(ui, "Countdown");
		Script<TextTip>(ui, "TextTip");
		if (hud != null) hud(ui);
		ui.position = new Vector3(0, 0, -100);
	}
}
