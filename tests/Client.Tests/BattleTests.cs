// The battle through the game's own classes: the map with its TerrainHole, the fighters ("Charprefab": PlayerController
// and Synchronization, instantiated over Photon in a room of the in-process Photon server, the player's by its
// owner and a robot's as a scene object of the master client), their bullets and the battle HUD.
using System;
using System.Collections;
using System.Collections.Generic;
using LocalServers;
using UnityEngine;
using Xunit;

public class BattleTests : IDisposable
{
	readonly PhotonServer server = new PhotonServer();
	Texture2D map;

	public BattleTests()
	{
		UnityHost.Reset();
		GameManager.playerBattleAbility.Clear();
		GameManager.currentPlayerNum = 0;
		server.Listen("photon.test", 5055);
		PhotonNetwork.PhotonServerSettings.ServerAddress = "photon.test";
		PhotonNetwork.PhotonServerSettings.ServerPortM = 5055;
		PhotonNetwork.PhotonServerSettings.AppID = "42";
	}

	public void Dispose() { server.Stop(); }

	// An object at its parent's place: the HUD hangs under the UI camera, away from the map.
	static Transform Node(string name, Transform parent)
	{
		var t = new GameObject(name).transform;
		if (parent != null)
		{
			t.parent = parent;
			t.localPosition = Vector3.zero;
		}
		return t;
	}

	static T Add<T>(string name, Transform parent) where T : Component { return Node(name, parent).gameObject.AddComponent<T>(); }

	// The map of TestPixel: 20 x 10 units at z 1 on layer 14, its texture solid (alpha 1) below y 0 and empty above.
	void BuildMap()
	{
		map = new Texture2D(200, 100);
		var pixels = map.GetPixels();
		for (int i = 200 * 50; i < pixels.Length; i++) pixels[i].a = 0;
		map.SetPixels(pixels);
		var go = new GameObject("Map");
		go.layer = 14;
		go.transform.position = new Vector3(0, 0, 1);
		go.transform.localScale = new Vector3(20, 10, 0.1f);
		go.AddComponent<MeshCollider>();
		go.AddComponent<MeshRenderer>().material = new Material { mainTexture = map };
		go.AddComponent<TerrainHole>();
	}

	// A bullet as the weapon prefabs hold it: layer 2, a trigger sphere, a rigidbody with a constant force, the sprite.
	static GameObject Bullet(string name, bool gravity)
	{
		var go = new GameObject(name);
		go.layer = 2;
		go.AddComponent<Rigidbody>().useGravity = gravity;
		go.AddComponent<ConstantForce>();
		var sphere = go.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = 0.1f;
		var bullet = go.AddComponent<BulletScript>();
		bullet.sprite = new GameObject("Sprite");
		bullet.sprite.transform.parent = go.transform;
		bullet.hole = 5;
		return go;
	}

	static UISprite Sprite(string name, Transform parent) { return Add<UISprite>(name, parent); }

	// The HUD of the battle scene, the objects the fighters' scripts look for, and the fighter prefab.
	void BuildBattle()
	{
		BuildMap();
		new GameObject("DontDestoryGameObject").AddComponent<MainThread>();
		var gameManager = new GameObject("GameManager");
		gameManager.AddComponent<PhotonView>().viewID = 1;
		gameManager.AddComponent<GameManager>();
		new GameObject("Camera").AddComponent<TBDragOrbit>();
		var main = Add<Camera>("Main Camera", null);
		main.tag = "MainCamera";
		main.transform.position = new Vector3(0, 0, -10);
		var ui = Add<Camera>("UICamera", null);
		ui.orthographic = true;
		ui.orthographicSize = 1;
		ui.transform.position = new Vector3(0, 0, -100);

		var infos = Add<GetPlayerInfos>("GetPlayerInfos", null);
		for (int i = 0; i < 7; i++) infos.colorList.Add(new Color32(255, 255, 255, 255));
		Add<AvartarController>("AvartarController", null);
		var body = new GameObject("BaseMale");
		body.AddComponent<PlayerStyleController>().playerstyle = body.AddComponent<SmoothMoves.BoneAnimation>();
		UnityHost.AddResource("BaseMale", body);

		var blood = Add<BloodLabelController>("BloodLabelController", ui.transform);
		blood.uiCamera = ui;
		blood.labelPrefab = new GameObject("BloodLabel").AddComponent<UILabel>();
		UnityHost.Prefab(blood.labelPrefab.gameObject);

		var skills = Add<SkillLittleShowController>("SkillLittleShowController", ui.transform);
		skills.gameObject.AddComponent<UIGrid>();
		skills.uiCamera = ui;
		skills.name_L = skills.name_G = new string[22];
		skills.skillLittle = new GameObject("SkillLittle").AddComponent<SkillLittle>();
		skills.skillLittle.uiSprite = Sprite("Icon", skills.skillLittle.transform);
		UnityHost.Prefab(skills.skillLittle.gameObject);

		var heads = Add<PlayerHeadShowController>("PlayerHeadShowController", ui.transform);
		var head = new GameObject("PlayerHeadShow").AddComponent<PlayerHeadShow>();
		Transform h = head.transform;
		head.uiLabel_name = Add<UILabel>("Name", h);
		head.uiLabel_level = Add<UILabel>("Level", h);
		head.slider_Blood = Add<UISlider>("Blood", h);
		head.sprite_1 = Sprite("1", h); head.sprite_2 = Sprite("2", h); head.sprite_3 = Sprite("3", h);
		head.VIPFoodExp = new GameObject("VIPFoodExp");
		head.VIPFoodExp.transform.parent = h;
		head.Sociaty = new GameObject("Sociaty");
		head.Sociaty.transform.parent = h;
		head.sprite_VIP = Sprite("VIP", h); head.sprite_Food = Sprite("Food", h); head.sprite_Exp = Sprite("Exp", h);
		head.spriteMobility = Sprite("Mobility", h); head.spriteEXP = Sprite("EXP", h); head.spriteSmithy = Sprite("Smithy", h);
		head.spriteGold = Sprite("Gold", h); head.spriteSocityLevel = Sprite("SociatyLevel", h);
		head.labelSociatyName = Add<UILabel>("SociatyName", h);
		heads.playerHeadShowPrefebs = head;
		UnityHost.Prefab(head.gameObject);

		var icons = Add<PlayerHeadIconShowController>("PlayerHeadIconShowController", ui.transform);
		icons.uigrid_left = Add<UIGrid>("Left", icons.transform);
		icons.uigrid_right = Add<UIGrid>("Right", icons.transform);
		icons.VSgo = new GameObject("VS");
		var icon = new GameObject("PlayerHeadIconShow").AddComponent<PlayerHeadIconShow>();
		icon.sprite_icon = Sprite("Icon", icon.transform);
		icon.slider_Blood = Add<UISlider>("Blood", icon.transform);
		icon.sprite_before = Sprite("Before", icon.transform);
		icon.sprite_back = Sprite("Back", icon.transform);
		icons.playerHeadIconShowPrebs = icon;
		UnityHost.Prefab(icon.gameObject);

		new GameObject("MapLeftBottom").transform.position = new Vector3(-10, -5, 0);
		new GameObject("MapRightTop").transform.position = new Vector3(10, 5, 0);
		new GameObject("TopLeftPanel");
		Add<MiniMapManager>("MiniMapManager", ui.transform).miniMap = Sprite("MiniMap", ui.transform);
		UnityHost.AddResource("Sprite (GUI_MiniMap_Ally)", Sprite("Ally", null).gameObject);
		UnityHost.AddResource("Sprite (GUI_MiniMap_Enemy)", Sprite("Enemy", null).gameObject);

		Add<UILabel>("Label_InGameMobility", ui.transform);
		Add<UIFilledSprite>("Sprite_InGameMobility", ui.transform);
		Add<UISlider>("CurrentForceSlider", ui.transform);
		Add<UISlider>("LastForceSlider", ui.transform);
		Add<BoxCollider>("ScreenLeftButton", ui.transform);
		Add<BoxCollider>("ScreenRightButton", ui.transform);
		var bottom = Node("BottomAnchor", ui.transform);
		Add<ControllPanelController>("ControllPanelController", bottom).transform.localPosition = new Vector3(0, -200, 0);
		Add<FireButtonController>("FireButton", bottom).transform.localPosition = new Vector3(0, -200, 0);
		Add<BoxCollider>("ForceButton", bottom);
		var aim = Node("Aim", ui.transform);
		Add<DragInCircle>("DragInCircle", aim).gameObject.AddComponent<BoxCollider>();
		Add<TimeAndPassController>("TimeAndPass", ui.transform);
		var countDown = Add<CountDown>("Countdown", ui.transform);
		countDown.sprite_0 = Sprite("0", countDown.transform);
		countDown.sprite_1 = Sprite("1", countDown.transform);
		UnityHost.AddResource("WeaponCane", Bullet("WeaponCane", true));

		var fighter = new GameObject("Charprefab");
		fighter.layer = 15;
		fighter.AddComponent<BoxCollider>();
		fighter.AddComponent<Rigidbody>().useGravity = false;
		fighter.AddComponent<PhotonView>();
		var pc = fighter.AddComponent<PlayerController>();
		pc.midTransform = new GameObject("Mid").transform;
		pc.leftTransform = new GameObject("Left").transform;
		pc.rightTransform = new GameObject("Right").transform;
		pc.leftShootPosition = new GameObject("LeftShoot").transform;
		pc.rightShootPosition = new GameObject("RightShoot").transform;
		pc.midShootPosition = new GameObject("MidShoot").transform;
		foreach (var t in new[] { pc.midTransform, pc.leftTransform, pc.rightTransform, pc.leftShootPosition, pc.rightShootPosition, pc.midShootPosition }) t.parent = fighter.transform;
		pc.midTransform.localPosition = new Vector3(0, -0.5f, 0);
		pc.leftTransform.localPosition = new Vector3(-0.3f, -0.4f, 0);
		pc.rightTransform.localPosition = new Vector3(0.3f, -0.4f, 0);
		pc.leftShootPosition.localPosition = new Vector3(-0.6f, 0.3f, 0);
		pc.rightShootPosition.localPosition = new Vector3(0.6f, 0.3f, 0);
		fighter.AddComponent<Synchronization>();
		UnityHost.AddResource("Charprefab", fighter);
	}

	// The local player joins the battle room as the master client, with the seat properties the room gave him.
	void EnterRoom()
	{
		PhotonNetwork.player.SetCustomProperties(new Hashtable { { "ID", 42 }, { "group", 0 } });
		PhotonNetwork.ConnectUsingSettings("v1.0");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.insideLobby, 10));
		PhotonNetwork.CreateRoom("42", true, true, 8, new Hashtable { { "turnTime", 30 } }, null);
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room != null, 10));
	}

	static PlayerBattleAbility Ability(int id, int group, int hp, float damage)
	{
		var pba = new PlayerBattleAbility { PlayerID = id, Group = group, HitPoint = hp, MaxHitPoint = hp, Damage = damage, AbsorbsDamage = 0.5f, InGameMobility = 100, MaxInGameMobility = 100 };
		GameManager.playerBattleAbility.Add(pba);
		return pba;
	}

	// A robot's instantiation data (EnterGameScene.InstantiateRobote): seat 1 of group 1, so id -5; 80 blood,
	// absorbs damage 0.5.
	static object[] Robot()
	{
		return new object[] { "M", "3", new Hashtable(), new Hashtable(), "Tex_Weapon_Axe01_D", 0, "Robot", 5, "Tex_Char_Armor01_Head_01_M", -5,
			100, 10, 0f, 80, 30f, 0.5f, 1, "" };
	}

	// The player's own instantiation data (EnterGameScene.InstatiatePlayer): a kind 3 weapon, level 12, no guild.
	static object[] Hero()
	{
		return new object[] { "M", "3", new Hashtable(), new Hashtable(), "Tex_Weapon_Axe01_D", 0, "Hero", 12, "Tex_Char_Armor01_Head_01_M", "",
			100, false, "", "", "", 0, 0f, 0f, 0f, 0, "" };
	}

	static void Press(string name, bool pressed) { GameObject.Find(name).SendMessage("OnPress", pressed); }

	[Fact]
	public void ABulletBurstingOnAFighterCutsAHoleInTheMapUnderIt()
	{
		GameObject bullet = null;
		UnityHost.Build(() =>
		{
			new GameObject("DontDestoryGameObject").AddComponent<MainThread>();
			new GameObject("Camera").AddComponent<TBDragOrbit>();
			BuildMap();
			var target = new GameObject("Player_2");
			target.layer = 15;
			target.AddComponent<BoxCollider>();
			bullet = Bullet("Bullet", false);
			bullet.transform.position = new Vector3(-3, 0, 0);
		});
		bullet.GetComponent<BulletScript>().SetBullet("3", "", new Effects(), false, 1, 1f);
		bullet.rigidbody.velocity = new Vector3(10, 0, 0);

		Assert.True(UnityHost.RunUntil(() => bullet == null, 60));
		// The hole is centred 0.4 below the fighter: (0, -0.4) is pixel (100, 46) of the 200 x 100 map.
		Assert.Equal(0f, map.GetPixel(100, 46).a);
		Assert.Equal(0f, map.GetPixel(100, 41).a);
		Assert.Equal(1f, map.GetPixel(100, 40).a);
		Assert.Equal(1f, map.GetPixel(106, 46).a);
		Assert.True(UnityHost.Errors.Count == 0, string.Join("\n", UnityHost.Errors));
	}

	// A bullet of player 42 (the sprite of a kind 3 weapon) meets the fighter standing at the origin.
	static void Burst(string name)
	{
		GameObject bullet = null;
		UnityHost.Build(() => bullet = Bullet(name, false));
		bullet.GetComponent<BulletScript>().SetBullet("3", "", new Effects(), false, 42, 1f);
		Assert.True(UnityHost.RunUntil(() => bullet == null, 10));
		UnityHost.Step();
	}

	[Fact]
	public void BlastsLowerARobotsBloodAndItsDeathIsReportedWithTheKiller()
	{
		UnityHost.Build(BuildBattle);
		EnterRoom();
		Ability(42, 0, 500, 100f);
		var deaths = new List<string>();
		GameManager.mInstance.onPlayerDeath += (attacker, defencer) => deaths.Add(attacker + ">" + defencer);
		GameObject robot = PhotonNetwork.InstantiateSceneObject("Charprefab", Vector3.zero, Quaternion.identity, 0, Robot());
		UnityHost.Frames(2);
		Assert.Equal("Player_-5", robot.name);

		// The player's bullet bursts on the robot: 100 damage x 0.5 absorbs damage x distance rate 1.
		Burst("Bullet");
		PlayerController pc = robot.GetComponent<PlayerController>();
		Assert.Equal(30, pc.playerBattleAbility.HitPoint);
		Assert.Equal(30, pc.playerHeadShow.currentHP);
		Assert.Equal("-50", GameObject.Find("BloodLabel(Clone)").GetComponent<UILabel>().text);
		Assert.Empty(deaths);

		Burst("Bullet2");
		Assert.Equal(0, pc.playerBattleAbility.HitPoint);
		Assert.Equal(new[] { "42>-5" }, deaths);
		Assert.False(robot.collider.enabled);
		Assert.True(UnityHost.Errors.Count == 0, string.Join("\n", UnityHost.Errors));
	}

	[Fact]
	public void InItsTurnThePlayerAimsLeftChargesAndFiresAlongTheAim()
	{
		UnityHost.Build(BuildBattle);
		EnterRoom();
		PlayerBattleAbility hero = Ability(42, 0, 500, 100f);
		GameObject player = PhotonNetwork.Instantiate("Charprefab", new Vector3(0, 0.45f, 0), Quaternion.identity, 0, Hero());
		UnityHost.Frames(2);
		PlayerController pc = player.GetComponent<PlayerController>();

		GameManager.mInstance.SetAttackPlayer(42, false);
		UnityHost.Run(1f);
		Assert.Equal(0f, GameObject.Find("ControllPanelController").transform.localPosition.y);
		Assert.Equal(0f, GameObject.Find("FireButton").transform.localPosition.y);
		Assert.Equal("100/100", GameObject.Find("Label_InGameMobility").GetComponent<UILabel>().text);

		// The left button turns the fighter and mirrors the aim (45 degrees) to the left.
		Press("ScreenLeftButton", true);
		UnityHost.Step();
		Press("ScreenLeftButton", false);
		Assert.Equal(135f, DragInCircle.mInstance.AngleDegrees, 3);
		Assert.Equal(180f, pc.GetComponent<Synchronization>().playerAvartar.transform.localEulerAngles.y, 3);

		Press("ForceButton", true);
		UnityHost.Run(2f);
		Assert.InRange(pc.currentForce, 0.3f, 0.7f);
		Press("ForceButton", false);
		Rigidbody bullet = TBDragOrbit.Weapon.rigidbody;
		Assert.Equal("WeaponCane(Clone)", bullet.name);
		Assert.Equal(135f, Mathf.Atan2(bullet.velocity.y, bullet.velocity.x) * Mathf.Rad2Deg, 3);
		Assert.Equal(40f * pc.currentForce, bullet.velocity.magnitude, 3);
		Assert.Equal(135f, DragInCircle.mInstance.angle_last, 3);
		// The shot's delay (15 without skills) is added to the fighter's.
		Assert.Equal(15, hero.Delay);
		UnityHost.Step();
		Assert.Equal(-200f, GameObject.Find("ControllPanelController").transform.localPosition.y);
		Assert.Equal(-200f, GameObject.Find("FireButton").transform.localPosition.y);
		Assert.True(UnityHost.Errors.Count == 0, string.Join("\n", UnityHost.Errors));
	}

	[Fact]
	public void TheHealSkillGivesBloodBackUpToTheMost()
	{
		UnityHost.Build(BuildBattle);
		EnterRoom();
		GameObject robot = PhotonNetwork.InstantiateSceneObject("Charprefab", Vector3.zero, Quaternion.identity, 0, Robot());
		UnityHost.Frames(2);
		PlayerController pc = robot.GetComponent<PlayerController>();
		pc.playerBattleAbility.HitPoint = 10;
		var heal = new DB.Model.Skill { ID = 9, SkillType = 4, Recover = 50, InGameMobilityCost = 20 };

		pc.SkillClick(heal);
		UnityHost.Step();
		Assert.Equal(60, pc.playerBattleAbility.HitPoint);
		Assert.Equal(60, pc.playerHeadShow.currentHP);
		Assert.Equal("+50", GameObject.Find("BloodLabel(Clone)").GetComponent<UILabel>().text);
		Assert.Equal(80f, pc.inGameMobility);

		pc.SkillClick(heal);
		UnityHost.Step();
		Assert.Equal(80, pc.playerBattleAbility.HitPoint);
		// Only the 20 that was missing is shown.
		var shown = new List<string>();
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel))) if (label.name == "BloodLabel(Clone)") shown.Add(label.text);
		shown.Sort();
		Assert.Equal(new[] { "+20", "+50" }, shown);
		Assert.True(UnityHost.Errors.Count == 0, string.Join("\n", UnityHost.Errors));
	}
}
