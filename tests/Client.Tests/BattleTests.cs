// The battle through the game's own classes, on the example's battle pieces (Scenes.Battle.cs): the map with its
// TerrainHole, the fighters ("Charprefab": PlayerController and Synchronization, instantiated over Photon in a room
// of the in-process Photon server, the player's by its owner and a robot's as a scene object of the master client),
// their bullets and the battle HUD.
using System;
using System.Collections;
using System.Collections.Generic;
using LocalServers;
using UnityEngine;
using Xunit;

public class BattleTests : IDisposable
{
	readonly PhotonServer server = new PhotonServer();
	static Texture2D map;

	public BattleTests()
	{
		UnityHost.Reset();
		Scenes.Register();
		PlayerInfo.isTutorials = false;
		GameManager.playerBattleAbility.Clear();
		GameManager.currentPlayerNum = 0;
		server.Listen("photon.test", 5055);
		PhotonNetwork.PhotonServerSettings.ServerAddress = "photon.test";
		PhotonNetwork.PhotonServerSettings.ServerPortM = 5055;
		PhotonNetwork.PhotonServerSettings.AppID = "42";
	}

	public void Dispose() { server.Stop(); }

	// The battle of the example's pieces: the map, the cameras, GameManager and HUD, the persistent MainThread.
	static void BuildBattle()
	{
		new GameObject("DontDestoryGameObject").AddComponent<MainThread>();
		map = (Texture2D)Scenes.BattleMap().renderer.material.mainTexture;
		Scenes.Battle();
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

	// A kind 3 weapon's bullet (the "WeaponCane" prefab) flying straight, out of gravity.
	static GameObject Bullet(Vector3 position)
	{
		var bullet = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("WeaponCane"), position, Quaternion.identity);
		bullet.rigidbody.useGravity = false;
		return bullet;
	}

	[Fact]
	public void ABulletBurstingOnAFighterCutsAHoleInTheMapUnderIt()
	{
		GameObject bullet = null;
		UnityHost.Build(() =>
		{
			BuildBattle();
			var target = new GameObject("Player_2");
			target.layer = 15;
			target.AddComponent<BoxCollider>();
			bullet = Bullet(new Vector3(-3, 0, 0));
		});
		bullet.GetComponent<BulletScript>().SetBullet("3", "", new Effects(), false, 1, 1f);
		bullet.rigidbody.velocity = new Vector3(10, 0, 0);

		Assert.True(UnityHost.RunUntil(() => bullet == null, 60));
		// The hole is centred 0.4 below the fighter: (0, -0.4) is pixel (200, 46) of the 400 x 100 map.
		Assert.Equal(0f, map.GetPixel(200, 46).a);
		Assert.Equal(0f, map.GetPixel(200, 41).a);
		Assert.Equal(1f, map.GetPixel(200, 40).a);
		Assert.Equal(1f, map.GetPixel(206, 46).a);
		Assert.True(UnityHost.Errors.Count == 0, string.Join("\n", UnityHost.Errors));
	}

	// A bullet of player 42 (the sprite of a kind 3 weapon) meets the fighter standing at the origin.
	static void Burst()
	{
		GameObject bullet = null;
		UnityHost.Build(() => bullet = Bullet(Vector3.zero));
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
		Burst();
		PlayerController pc = robot.GetComponent<PlayerController>();
		Assert.Equal(30, pc.playerBattleAbility.HitPoint);
		Assert.Equal(30, pc.playerHeadShow.currentHP);
		Assert.Equal("-50", GameObject.Find("BloodLabel(Clone)").GetComponent<UILabel>().text);
		Assert.Empty(deaths);

		Burst();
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
