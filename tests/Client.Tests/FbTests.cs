// The dungeons through the example's scenes: the choice with its energy, level and difficulty gates, a dungeon room
// of the list, the fight with the monsters of the FBMonsterDetail table, its end either way, and the result's cards.
using System;
using System.Collections;
using System.Linq;
using LocalServers;
using UnityEngine;
using Xunit;
using static PvpTests;

public class FbTests : IDisposable
{
	readonly Session session = new Session();

	public void Dispose() { session.Dispose(); }

	static string Tip { get { return TextTip.mInstance.label.text; } }

	Role EnterFB(string name, Action<Role> set = null)
	{
		var role = session.EnterMainScene(name, set);
		Session.Click("UI Root/MainScene/button_PVE");
		Session.Until(() => Application.loadedLevelName == "FBScene");
		UnityHost.Run(0.5f);
		return role;
	}

	// Opens the chosen dungeon alone and begins: its monsters come and the first turn is given.
	Role Dungeon(string name, Action<Role> set)
	{
		var role = EnterFB(name, set);
		Click("UI Root/FB/Button1GO");
		Until(() => PhotonNetwork.room != null && LittleRoomController.mInstance.roomShow0.label_Name.text == name, 60 * 10);
		Click("UI Root/Room/button_Begin");
		Until(() => GameManager.currentPlayerNum == role.ID, 60 * 20);
		return role;
	}

	// In each of his turns the player fires at the monsters left till the dungeon is won.
	static void FightToTheEnd(Role role)
	{
		for (int i = 0; i < 30 && !PVEResultController.mInstance.isShow; i++)
		{
			Until(() => GameManager.currentPlayerNum == role.ID || PVEResultController.mInstance.isShow, 60 * 30);
			if (PVEResultController.mInstance.isShow) break;
			FireAtTheMonsters(role);
			Until(() => GameManager.currentPlayerNum != role.ID, 60 * 15);
		}
		Assert.True(PVEResultController.mInstance.isShow);
	}

	// The player fires straight ahead at the monsters left, gathered just in front of him.
	static void FireAtTheMonsters(Role role)
	{
		var me = Fighter(role.ID)._transform.position;
		float dy = 0;
		foreach (var m in GameManager.playerBattleAbility.Where(p => p.PlayerID <= 0 && p.HitPoint > 0 && p._transform))
		{
			m._transform.position = new Vector3(me.x + 1.2f, Mathf.Min(me.y, m._transform.position.y), 0);
			dy = m._transform.position.y - me.y;
		}
		var aim = GameObject.Find("UICamera/Aim/DragInCircle");
		float a = DragInCircle.mInstance.AngleDegrees * Mathf.Deg2Rad, b = Mathf.Atan2(dy, 1.2f);
		aim.SendMessage("OnPress", true);
		aim.SendMessage("OnDrag", new Vector2(Mathf.Cos(b) * 60 - Mathf.Cos(a) * 60, Mathf.Sin(b) * 60 - Mathf.Sin(a) * 60));
		GameObject.Find("UICamera/BottomAnchor/ForceButton").SendMessage("OnPress", true);
		UnityHost.Run(0.6f);
		GameObject.Find("UICamera/BottomAnchor/ForceButton").SendMessage("OnPress", false);
	}

	// Another player (a Photon client of his own, role id) waits in his room of that dungeon and difficulty.
	PhotonPeer HostDungeon(int id, int fbid, int difficulty)
	{
		var host = PhotonServer.Connect(new Uri(session.Web.Url).Authority, session.Web.PhotonPortM, id.ToString(), null);
		host.CreateRoom(id.ToString(), true, true, 4, new Hashtable { { "FBID", fbid }, { "FBICO", "FB_Map_1" }, { "isGameBegin", false }, { "difficulty", difficulty }, { "PositionInfo", "1&0&0&0" } },
			new[] { "FBID", "isGameBegin", "difficulty" }, new Hashtable { { "ID", id }, { "position", 0 } });
		return host;
	}

	// The one row of the dungeon rooms' list, opened from FBScene.
	static GameObject RoomRow()
	{
		Click("UI Root/FB/Button2GO");
		Session.Until(() => GameObject.Find("UI Root/FBRooms/grid").transform.childCount == 1);
		return GameObject.Find("UI Root/FBRooms/grid").transform.GetChild(0).gameObject;
	}

	// A card's name shows once it has turned over.
	static string Card(int n) { return GameObject.Find("UICamera/PVEResult/brands/Brand" + n).transform.Find("Label").GetComponent<UILabel>().text; }

	[Fact]
	public void ARoleWithEnergyClearsTheDungeonOfItsMonstersAndTheCardHeFlipsIsHis()
	{
		var role = Dungeon("Hero", r => { r.Damage = 5000; r.HitPoint = 100000; });
		Assert.Equal(new[] { 100, 100, 200, 300 }, GameManager.playerBattleAbility.Where(p => p.PlayerID <= 0).Select(p => p.HitPoint));
		FightToTheEnd(role);
		Assert.Equal("GUI_Icon_GOWin", GameObject.Find("UICamera/GameOverShow").GetComponent<GameOverShowController>().sprite.spriteName);
		Assert.Equal("本局获得奖励：100 EXP", GameObject.Find("UICamera/PVEResult/fixedReward").GetComponent<UILabel>().text);

		Click("UICamera/PVEResult/brands/Brand2");
		Until(() => Card(2) != "");
		Until(() => role.Gold != 0 || role.Bag.Count != 0);
		Assert.Equal(90, role.Energy);
		Assert.Equal(100, role.Exp);
		if (Card(2).EndsWith("金币")) Assert.Equal(Card(2), role.Gold + "金币");
		else Assert.Single(role.Bag);
		Until(() => Application.loadedLevelName == "FBScene", 60 * 40);
	}

	// The blow that kills the monsters shows its damage over each of them on the master client, as on the others.
	[Fact]
	public void TheBlowThatKillsTheMonstersShowsItsDamageOverThem()
	{
		var role = Dungeon("Hero", r => r.Damage = 5000);
		FireAtTheMonsters(role);
		Session.Until(() => GameObject.Find("BloodLabel(Clone)") != null, 60 * 5);
		Assert.DoesNotContain(GameManager.playerBattleAbility, p => p.PlayerID <= 0);
		Assert.Equal(4, UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Count(l => l.name == "BloodLabel(Clone)"));
	}

	[Fact]
	public void TheSecondAndThirdFlipsCostFiveAndTenDiamondsAndWantThem()
	{
		var role = Dungeon("Hero", r => { r.Damage = 5000; r.HitPoint = 100000; r.Diamonds = 12; });
		FightToTheEnd(role);
		Click("UICamera/PVEResult/brands/Brand1");
		Session.Until(() => Tip == "开始第二次翻牌" && Card(1) != "", 60 * 15);
		Click("UICamera/PVEResult/brands/Brand2");
		Until(() => role.Diamonds == 7);
		Session.Until(() => Tip == "开始第三次翻牌" && Card(2) != "", 60 * 15);
		Click("UICamera/PVEResult/brands/Brand3");
		Until(() => Tip == "钻石不足,请去充值!");
		Assert.Equal(7, role.Diamonds);
		Assert.Equal(7, BaseAttributes.Diamond);
	}

	[Fact]
	public void APlayerKilledByTheMonstersEndsTheDungeonWithoutSpendingEnergy()
	{
		var role = Dungeon("Hero", r => r.HitPoint = 1);
		Until(() => Application.loadedLevelName == "FBScene", 60 * 60);
		Assert.Equal(100, role.Energy);
		Assert.Equal(0, role.Exp);
	}

	[Fact]
	public void TooLittleEnergyOrTooLowALevelKeepsTheDungeonShut()
	{
		var role = EnterFB("Hero", r => r.Energy = 15);
		Click("UI Root/FB/Difficulty/Nightmare");
		Click("UI Root/FB/Button1GO");
		Assert.Equal("活力不够开启副本!", Tip);
		Click("UI Root/FB/Difficulty/Hard");
		Assert.Equal("第一章-迷雾森林(困难)", GameObject.Find("UI Root/FB/Label1").GetComponent<UILabel>().text);
		Click("UI Root/FB/Button1GO");
		Until(() => PhotonNetwork.room != null);
		Assert.Equal(10, PhotonNetwork.room.customProperties["FBID"]);
		Assert.Equal(2, PhotonNetwork.room.customProperties["difficulty"]);

		PhotonNetwork.LeaveRoom();
		role.Energy = 100;
		GameTimer.mInstance.currentEnergy = 100;
		Until(() => PhotonNetwork.insideLobby);
		Click("UI Root/FB/Difficulty/Nightmare");
		Click("UI Root/FB/Button1GO");
		Assert.Equal("等级不够,开启此副本最底等级:50!", Tip);

		// A row of a nightmare dungeon, clicked from his own room, leaves him in it.
		HostDungeon(7, 19, 3);
		var row = RoomRow();
		Click("UI Root/FB/Difficulty/Hard");
		Click("UI Root/FB/Button1GO");
		Until(() => PhotonNetwork.room != null);
		row.SendMessage("OnClick");
		UnityHost.Run(1);
		Assert.Equal(role.ID.ToString(), PhotonNetwork.room?.name);
	}

	// In another player's dungeon the master client decides the waves and the win: when it tells of the monsters'
	// deaths, this client asks for neither a new wave nor the game's end.
	[Fact]
	public void InAnotherPlayersDungeonTheMonstersDeathsAreLeftToTheMasterClient()
	{
		var hera = session.Web.AddRole(session.Web.AddAccount("AD", "900"), "Hera", 0);
		var host = HostDungeon(hera.ID, 1, 1);
		EnterFB("Hero");
		RoomRow().SendMessage("OnClick");
		Until(() => PhotonNetwork.room != null && PhotonNetwork.room.name == hera.ID.ToString());
		UnityHost.Run(1);
		void Rpc(int view, string method, params object[] args) { host.RaiseEvent("Rpc", new Hashtable { { "View", view }, { "Method", method }, { "Args", args } }, Receivers.Others, Caching.None); }
		Rpc(1, "BeginLoadApplication", "GameLoading", 2);
		host.SetPlayerProperties(host.ActorId, new Hashtable { { "MonsterTransforms", "0,1,2,3" } });
		Until(() => GameManager.playerBattleAbility.Count(p => p.PlayerID <= 0) == 4, 60 * 20);

		for (int mid = 0; mid < 4; mid++) Rpc(3, "WhoDeath", mid + ",0");
		Until(() => !GameManager.playerBattleAbility.Any(p => p.PlayerID <= 0));
		UnityHost.Run(2);
		while (host.TryReceive(out var e)) Assert.False(e.Code == "Rpc" && new[] { "InitMonster", "GameOverRPC" }.Contains((string)e.Data["Method"]), (string)e.Data["Method"]);
	}

	[Fact]
	public void ADungeonRoomOfTheListIsJoinedWithTheEnergyItsDifficultyAsks()
	{
		HostDungeon(7, 10, 2);
		var role = EnterFB("Hero", r => r.Energy = 12);
		var row = RoomRow();
		Assert.Equal("第一章-迷雾森林", row.transform.Find("Label2").GetComponent<UILabel>().text);
		Assert.Equal("1/4", row.transform.Find("Label4").GetComponent<UILabel>().text);

		row.SendMessage("OnClick");
		Assert.Equal("活力不够开启副本!", Tip);
		role.Energy = 100;
		GameTimer.mInstance.currentEnergy = 100;
		row.SendMessage("OnClick");
		Until(() => PhotonNetwork.room != null && PhotonNetwork.room.name == "7");
		Assert.True(Manager.Player.IsFB);
	}
}
