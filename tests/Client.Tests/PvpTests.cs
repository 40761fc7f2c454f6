// The room's battle through the example's scenes: matching, the loading screen, the battle map with its turns,
// wind, moves, shots, skills, emotes and chat, the game over and the result's card flip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LocalServers;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the room battle through the client's scenes against robots, or against a room held open by
/// a raw Photon client. The constructor sets the match wait to zero, so Battle's room finds no
/// other room and gets a robot. Battle goes through EnterOwnRoom from the main scene to the lobby
/// and into a room of the player's own, then presses Begin and waits until the battle has a current
/// player. WinBattle builds on Battle and ends the battle with one shot. Click and Until here wrap
/// Session's versions: Click steps a frame after clicking, and Until sleeps between checks so that
/// the servers' real-time answers can arrive.
/// </summary>
public class PvpTests : IDisposable
{
	readonly Session session = new Session();

	// No other room is waited for.
	public PvpTests() { session.Servers.Photon.MatchWaitSeconds = 0; }

	public void Dispose() { session.Dispose(); }

	// Waits for what the web API answers, in real time.
	internal static void Until(Func<bool> condition, int frames = 600) { Session.Until(() => { Thread.Sleep(1); return condition(); }, frames); }

	/// <summary>
	/// One frame lets the UI react before the next step reads it.
	/// </summary>
	internal static void Click(string path) { Session.Click(path); UnityHost.Step(); }

	/// <summary>
	/// Sends NGUI's OnPress message to hold a button down with true or release it with false.
	/// </summary>
	static void Press(string path, bool pressed) { GameObject.Find(path).SendMessage("OnPress", pressed); }

	/// <summary>
	/// Returns null when no fighter has that ID.
	/// </summary>
	internal static PlayerBattleAbility Fighter(int id) { return GameManager.playerBattleAbility.Find(p => p.PlayerID == id); }

	/// <summary>
	/// Robots have negative player IDs, and this takes the first one, or null before any exists.
	/// </summary>
	static PlayerBattleAbility Robot { get { return GameManager.playerBattleAbility.Find(p => p.PlayerID < 0); } }

	Role EnterOwnRoom(string name, Action<Role> set)
	{
		var role = session.EnterMainScene(name, set);
		// Session's own Click is used here, and the wait then covers both the scene load and
		// joining the lobby.
		Session.Click("UI Root/MainScene/button_Lobby");
		Session.Until(() => Application.loadedLevelName == "LobbyScene" && PhotonNetwork.insideLobby);
		UnityHost.Step();
		Click("UI Root/Lobby/CreatRoomButton");
		// The first seat showing the player's name means the new room is ready.
		Session.Until(() => LittleRoomController.mInstance.roomShow0.label_Name.text == name);
		return role;
	}

	// Alone in his room, the player begins: no other room waits, robots come, the battle loads and its first turn
	// is given.
	Role Battle(string name, Action<Role> set = null)
	{
		var role = EnterOwnRoom(name, set);
		Click("UI Root/Room/button_Begin");
		// A current player number of zero means no turn has been given yet, so this waits up to
		// 1200 frames for the first turn.
		Until(() => GameManager.mInstance != null && GameManager.currentPlayerNum != 0, 60 * 20);
		return role;
	}

	// The player aims straight ahead and fires with the force of the press.
	static void Fire(float seconds)
	{
		var aim = GameObject.Find("UICamera/Aim/DragInCircle");
		aim.SendMessage("OnPress", true);
		// A drag of (0, -42.43) from the circle's press aims straight ahead.
		aim.SendMessage("OnDrag", new Vector2(0, -42.43f));
		Press("UICamera/BottomAnchor/ForceButton", true);
		// The force grows while the button is held, so seconds sets the shot's strength.
		UnityHost.Run(seconds);
		Press("UICamera/BottomAnchor/ForceButton", false);
	}

	// The nimbler player fires first at the robot, put 2 to his right with 5 blood left.
	Role WinBattle()
	{
		// Dexterity 9 makes the player nimbler than the robot, so he takes the first turn.
		var role = Battle("Hero", r => r.Dexterity = 9);
		Assert.Equal(role.ID, GameManager.currentPlayerNum);
		Robot._transform.position = Fighter(role.ID)._transform.position + new Vector3(2, 0, 0);
		Robot.HitPoint = 5;
		Fire(0.6f);
		Until(() => GameManager.mInstance.isGameOver, 60 * 5);
		return role;
	}

	[Fact]
	public void AloneThePlayerMeetsARobotMovesUsesASkillAndFiresItDeadForTheWinBanner()
	{
		var web = session.Web;
		// The robot borrows the figures of this level 20 role.
		web.AddRole(web.AddAccount("AD", "900"), "Annie", 0).Level = 20;
		var role = Battle("Hero", r => r.Dexterity = 9);

		Assert.Equal(2, GameManager.playerBattleAbility.Count);
		Assert.Equal(1, Robot.Group);
		// The robot fights with the figures of the role it borrows: 100 blood and 5 a level.
		Assert.Equal(200, Robot.HitPoint);
		Assert.NotNull(GameObject.Find("Map(Clone)"));
		var me = Fighter(role.ID)._transform;
		// Three units to the right puts the robot within reach of a 0.6 second shot, and 5 blood
		// lets a single hit kill it.
		Robot._transform.position = me.position + new Vector3(3, 0, 0);
		Robot.HitPoint = 5;
		float x = me.position.x;
		Press("UICamera/ScreenRightButton", true);
		UnityHost.Run(1);
		Press("UICamera/ScreenRightButton", false);
		// Holding the right button for a second moves the player between 0.5 and 1.5 units.
		Assert.InRange(me.position.x - x, 0.5f, 1.5f);
		var mobility = GameObject.Find("UICamera/Label_InGameMobility").GetComponent<UILabel>();
		// The label reads "left/100", and walking has used up some of the points.
		int left = int.Parse(mobility.text.Split('/')[0]);
		Assert.InRange(left, 80, 99);
		Click("UICamera/Button_Skill_2");
		// Skill 2 costs 22 points, so 90 left would read "68/100".
		Assert.Equal(left - 22 + "/100", mobility.text);

		Fire(0.6f);
		Until(() => GameManager.mInstance.isGameOver, 60 * 5);
		Assert.Equal(0, Robot.HitPoint);
		Assert.Equal("GUI_Icon_GOWin", GameObject.Find("UICamera/GameOverShow").GetComponent<GameOverShowController>().sprite.spriteName);
	}

	// A role that signs in halfway through the tutorial and begins a battle in the hall meets his robot there too.
	[Fact]
	public void SignedInHalfwayThroughTheTutorialThePlayerStillMeetsARobotInTheHallsBattle()
	{
		Battle("Hero", r => r.Course = "24");
		Assert.True(PlayerInfo.isTutorials);
		Until(() => Robot != null && Robot._transform, 60 * 5);
	}

	[Fact]
	public void AFlippedCardsRewardReachesTheRoleAndTheRoomComesBack()
	{
		var role = WinBattle();
		// After the game over, 5.5 seconds pass before the result panel shows.
		UnityHost.Run(5.5f);
		Assert.True(GameObject.Find("UICamera/PVPResult/Panel").GetComponent<UIPanel>().enabled);
		// The winning side's first avatar stands at the winners' position.
		Assert.Equal(GameObject.Find("UICamera/PVPResult/go_GroupWinPos").transform, PlayerAvartarStore.mInstance.avartars_Group0[0].transform.parent);
		int gold = role.Gold;

		Click("UICamera/PVPResult/Panel/Brands/Brand3");
		UnityHost.Run(0.5f);
		var shown = GameObject.Find("UICamera/PVPResult/Panel/Labels/Label3").GetComponent<UILabel>().text;
		// The flip's reward reaches the server in real time, so this waits for the gold to change.
		Until(() => role.Gold != gold);
		Assert.Equal(BaseAttributes.Gold, role.Gold);
		Assert.Equal(BaseAttributes.Exp, role.Exp);
		Assert.NotEmpty(shown);
		Until(() => Application.loadedLevelName == "LobbyScene" && LittleRoomController.mInstance != null && LittleRoomController.mInstance.label_Begin.text == "开始", 60 * 15);
		// The room the player returns to is named after his role's ID.
		Assert.Equal(role.ID.ToString(), PhotonNetwork.room.name);
	}

	[Fact]
	public void TheNimblerGoesFirstAndInTheNextRoundTheLeastDelayed()
	{
		var web = session.Web;
		// The robot borrows Annie's dexterity of 9, so it takes the first turn.
		web.AddRole(web.AddAccount("AD", "900"), "Annie", 0).Dexterity = 9;
		var role = Battle("Hero");
		int robot = Robot.PlayerID;
		var turns = new List<int> { GameManager.currentPlayerNum };
		// Each change of turn records the new current player, and the list starts with the first
		// turn.
		GameManager.mInstance.OnNumberChange += leave => turns.Add(GameManager.currentPlayerNum);

		Until(() => GameManager.currentPlayerNum == role.ID, 60 * 30);
		// The robot's move has left it a delay, so after the player passes he is still the least
		// delayed and takes the turn again.
		Assert.True(Robot.Delay > 0);
		Click("UICamera/TimeAndPass/Button_Pass");
		Until(() => turns.Count == 3, 60 * 10);
		Assert.Equal(new[] { robot, role.ID, role.ID }, turns);
	}

	[Fact]
	public void TheWindPushesThePlayersBulletsButNotTheRobots()
	{
		var role = Battle("Hero", r => r.Dexterity = 9);
		// The label shows the wind's size as 4 for a wind of -4.
		GameManager.mInstance.NoticeWind(-4);
		Assert.Equal("4", GameObject.Find("UICamera/WindController/label_wind").GetComponent<UILabel>().text);
		Robot._transform.position = Fighter(role.ID)._transform.position + new Vector3(2, 0, 0);

		Fire(0.6f);
		var bullet = TBDragOrbit.Weapon.rigidbody;
		float vx = bullet.velocity.x;
		// A wind of -4 becomes a constant sideways force of -1.2 on the player's bullet.
		Assert.Equal(-1.2f, bullet.GetComponent<ConstantForce>().force.x, 3);
		UnityHost.Run(0.2f);
		Assert.True(bullet.velocity.x < vx);
		// Waits for the robot's own bullet: a new weapon on layer 2, fired during the robot's
		// turn.
		Until(() => GameManager.currentPlayerNum == Robot.PlayerID && TBDragOrbit.Weapon != null && TBDragOrbit.Weapon != bullet.gameObject && TBDragOrbit.Weapon.layer == 2, 60 * 20);
		// The robot's bullet feels only the downward force of 18, with no wind.
		Assert.Equal(new Vector3(0, -18, 0), TBDragOrbit.Weapon.GetComponent<ConstantForce>().force);
	}

	[Fact]
	public void APlayerFallingOffTheMapDiesAndHisSideLoses()
	{
		var role = Battle("Hero", r => r.Dexterity = 9);
		int lost = Manager.Player.LoseNumber;

		// A height of -7 puts the player below the map.
		Fighter(role.ID)._transform.position = new Vector3(0, -7, 0);
		Until(() => GameManager.mInstance.isGameOver, 60 * 5);
		Assert.Equal(0, Fighter(role.ID).HitPoint);
		Assert.Equal("GUI_Icon_GOLose", GameObject.Find("UICamera/GameOverShow").GetComponent<GameOverShowController>().sprite.spriteName);
		Assert.Equal(lost + 1, Manager.Player.LoseNumber);
	}

	[Fact]
	public void ALostConnectionInTheBattleShowsTheErrorScreenAndBringsBackTheMainScene()
	{
		Battle("Hero");
		session.Servers.Photon.Stop();
		// A local scale of one means the error screen is shown.
		Until(() => NetworkError.mySelf.transform.localScale == Vector3.one, 60 * 7);
		Until(() => Application.loadedLevelName == "MainScene", 60 * 5);
	}

	[Fact]
	public void InTheBattleThePlayersEmoteShowsOverHimAndHisChatInTheBattlesChatAndABubbleOverHim()
	{
		var role = Battle("Hero", r => r.Dexterity = 9);

		Click("UICamera/Face/faceBottom");
		Click("UICamera/Face/Grid/07");
		var face = FaceController.mySelf.Ani[0];
		Assert.Equal("Player_" + role.ID, face.transform.parent.name);
		Assert.Equal("07", face.key);

		Click("UICamera/ChatGame/chatBottom");
		Session.Type("DontDestroyUI/Chat/InputGO", "hi");
		Click("DontDestroyUI/Chat/SendGO");
		Assert.Contains("(当前)Hero:hi", GameObject.Find("UICamera/ChatGame").GetComponent<UILabel>().text);
		// The line's bubble follows the speaker's figure on the UI camera.
		UnityHost.Run(1);
		Assert.Equal("Player_" + role.ID, ChatGameController.mySelf.BubbleList[role.ID.ToString()].target.name);
		Assert.DoesNotContain(UnityHost.Errors, e => e.Contains("ChatBubbleController"));
	}

	[Fact]
	public void WithAnotherRoomWaitingTheTwoRoomsPlayEachOtherInTheRoomThatWaited()
	{
		// A wait of 60 seconds keeps the player's room matching long enough to be paired with the
		// room that is already waiting.
		session.Servers.Photon.MatchWaitSeconds = 60;
		var authority = new Uri(session.Web.Url).Authority;
		// This raw client on the battle port creates room "7" for up to 3 players, with map 2, and
		// places its own player in group 0.
		var host = PhotonServer.Connect(authority, session.Web.PhotonPortM, "7", null);
		host.CreateRoom("7", true, true, 3, new Hashtable { { "MapNum", 2 }, { "turnTime", 30 } }, null, new Hashtable { { "ID", 7 }, { "group", 0 }, { "position", 0 } });
		var hostChat = PhotonServer.Connect(authority, session.Web.PhotonPortC, "7", null);
		// On the chat port, the host's client puts room "7" up for matching with one player and no
		// robot.
		hostChat.RoomMatching("7", 1, 0, new Hashtable { { "PlayerCount", 1 }, { "RobotCount", 0 } }, 1);
		var role = EnterOwnRoom("Hero", null);

		Click("UI Root/Room/button_Begin");
		Until(() => Application.loadedLevelName == "GameLoading" && PhotonNetwork.room != null && PhotonNetwork.room.name == "7", 60 * 10);
		// The joining player is placed in group 1, opposite the host.
		Session.Until(() => PhotonNetwork.player.customProperties["group"] is int g && g == 1);
		Assert.Equal(2, PlayerInfo.totalPlayerCount);
		// Leaving its own room on the way was no lost connection.
		Assert.DoesNotContain(UnityHost.Errors, e => e.Contains("MainThread"));
		// The map comes from the waiting room's MapNum property.
		Assert.Equal(2, PlayerInfo.mapNum);
		for (int i = 0; i < 600; i++)
		{
			// Reads one event from the host for each frame, over up to 600 frames, until the
			// player's InsShow RPC arrives.
			if (host.TryReceive(out var e) && e.Code == "Rpc" && (string)e.Data["Method"] == "InsShow")
			{
				Assert.Equal(4, ((object[])e.Data["Args"])[3]);
				return;
			}
			UnityHost.Step();
		}
		Assert.Fail("the host saw no avatar");
	}
}
