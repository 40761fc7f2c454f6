/*
 * Plays MainGame frame by frame on the engine host and checks InvaderControl's board, base,
 * missiles, bombs, scoring, lives, level change, pause and reset, along with the scene's decor.
 * Game.Play starts the scene and steps until playerCanMove, so most tests begin on a built board.
 * Many checks read or set InvaderControl's private fields by reflection through Game.Get and
 * Game.Set, so renaming those fields breaks these tests at run time rather than at compile time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J10-J30: a game in MainGame, played through InvaderControl and the prefabs' scripts.
public class GameTests
{
	[Fact]
	public void GameSetsUpTheBoardAndShowsTheBase()
	{
		Game.Start("MainGame", setup: () => GameManager.highscore = 250);
		// After one frame the labels already show, but the base stays hidden until the board is
		// built and playerCanMove turns true.
		UnityHost.Step();
		Assert.Equal("Score   0", Game.Text("Score"));
		Assert.Equal("High   250", Game.Text("HighScore"));
		Assert.False(Game.One("base").renderer.enabled);
		Assert.True(UnityHost.RunUntil(() => InvaderControl.playerCanMove, 200));
		var invaders = Game.Invaders();
		// Invaders are named by their point value: 22 + 22 + 11 = 55, the count numberLeft starts
		// from.
		Assert.Equal(new[] { 22, 22, 11 }, new[] { "10", "20", "30" }.Select(n => invaders.Count(g => g.name == n)));
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("bunker").Length);
		var b = Game.One("base");
		Assert.Equal(new Vector3(4, -8.3f, 0), b.transform.position);
		Assert.True(b.renderer.enabled);
		// Three life icons; with two extra lives only the first two show, and the third waits for
		// the 1500-point bonus.
		Assert.Equal(new[] { true, true, false }, Game.Named("life(Clone)").Select(l => l.renderer.enabled));
	}

	[Fact]
	public void BaseMovesWithHorizontalWithinTheField()
	{
		Game.Play();
		var b = Game.One("base");
		UnityHost.SetAxis("Horizontal", 1);
		UnityHost.Run(1);
		// From x 4, a full axis for one second reaches about 17 (roughly 13 units a second). Six
		// more seconds would pass 70, so 70 is the right limit; seven seconds back would pass 5,
		// the left limit, even though the base started at 4.
		Assert.Equal(17, b.transform.position.x, 1);
		UnityHost.Run(6);
		Assert.Equal(70, b.transform.position.x);
		UnityHost.SetAxis("Horizontal", -1);
		UnityHost.Run(7);
		Assert.Equal(5, b.transform.position.x);
	}

	[Fact]
	public void Fire1FiresOneMissileAtATime()
	{
		Game.Play();
		Game.MoveBaseTo(17);
		UnityHost.Press("Fire1");
		var m = Game.One("missile(Clone)");
		Assert.Equal(10, m.rigidbody.velocity.y);
		// The missile appears 3.5 above the base, rising at 10.
		Assert.Equal(Game.One("base").transform.position + new Vector3(0, 3.5f, 0), m.transform.position);
		Assert.True(PlayerMove.missileInFlight);
		UnityHost.Step();
		UnityHost.Press("Fire1");
		// While missileInFlight is set, a second Fire1 adds no missile.
		Assert.Single(Game.Named("missile(Clone)"));
	}

	[Fact]
	public void MissileKillsTheInvaderAboveAndScores()
	{
		var ic = Game.Play();
		Game.MoveBaseTo(17);
		UnityHost.Press("Fire1");
		// At x 17 the missile passes between bunkers and hits the lowest invader of its column,
		// worth 10. The hit clears missileInFlight.
		Assert.True(UnityHost.RunUntil(() => !PlayerMove.missileInFlight, 400));
		Assert.Equal("Score   10", Game.Text("Score"));
		Assert.Equal(54, Game.Get<int>(ic, "numberLeft"));
		Assert.Equal(54, Game.Invaders().Count);
		Assert.False(PlayerMove.missileInFlight);
		Assert.Null(Game.One("missile(Clone)"));
	}

	[Fact]
	public void InvadersMarchAnimateAndStepDownAtTheWall()
	{
		var ic = Game.Play();
		// The first invaderDummy's transform is followed as the formation's position.
		var formation = Game.Get<GameObject[]>(ic, "invaderDummy")[0].transform;
		float x = formation.position.x, y = formation.position.y;
		var offsets = new System.Collections.Generic.HashSet<float>();
		// Collects the texture offset on every frame until the march turns left, allowing up to 20
		// seconds at 60 frames.
		Assert.True(UnityHost.RunUntil(() =>
		{
			offsets.Add(Game.Get<Material[]>(ic, "invaderMaterial")[0].mainTextureOffset.x);
			return InvaderControl.iDirection == -1;
		}, 20 * 60));
		Assert.True(formation.position.x > x + 15);
		// The animation has two frames: offset 0 and offset 0.5.
		Assert.Equal(new[] { 0f, 0.5f }, offsets.OrderBy(o => o));
		Assert.True(UnityHost.RunUntil(() => !Game.Get<bool>(ic, "movingDown"), 120));
		// The step down is 3 units, and it finishes before the next sideways move.
		Assert.Equal(y - 3, formation.position.y, 3);
		float right = formation.position.x;
		UnityHost.Run(1);
		Assert.True(formation.position.x < right);
	}

	[Fact]
	public void KillingInvadersSpeedsTheRestUpAndDoublesTheBombs()
	{
		var ic = Game.Play();
		// After 21 kills, there is still one bomb at a time and speed 1.5. The 22nd kill
		// (numberLeft 33) sets two bombs, multiplies iSpeed by 1.6, sets animateInterval to 0.95 ×
		// 0.66 and moves speedupNumber to 19.
		foreach (var iv in Game.Invaders().Take(21)) Game.Shoot(iv);
		Assert.False(Game.Get<bool>(ic, "twoBombs"));
		Assert.Equal(1.5f, ic.iSpeed);
		Game.Shoot(Game.Invaders()[0]);
		Assert.Equal(33, Game.Get<int>(ic, "numberLeft"));
		Assert.True(Game.Get<bool>(ic, "twoBombs"));
		Assert.Equal(1.5f * 1.6f, ic.iSpeed, 4);
		Assert.Equal(0.95f * 0.66f, Game.Get<float>(ic, "animateInterval"), 4);
		Assert.Equal(19, Game.Get<int>(ic, "speedupNumber"));
	}

	[Fact]
	public void BombsDropFromTheLowestInvaderOfAColumn()
	{
		Game.Play();
		Assert.True(UnityHost.RunUntil(() => Game.One("bomb(Clone)"), 300));
		var bomb = Game.One("bomb(Clone)");
		Assert.Equal(-10, bomb.rigidbody.velocity.y);
		var p = bomb.transform.position;
		// A column is the invaders whose x + 0.2 lies within 0.3 of the bomb; a full column has
		// five. The bomb starts about 3.8 below the lowest of them.
		var above = Game.Invaders().Where(g => Mathf.Abs(g.transform.position.x + 0.2f - p.x) < 0.3f).ToList();
		Assert.Equal(5, above.Count);
		Assert.Equal(above.Min(g => g.transform.position.y) - 3.8f, p.y, 0);
		// When the bomb dies it leaves a bombExplosion.
		Assert.True(UnityHost.RunUntil(() => !bomb, 300));
		Assert.NotNull(Game.One("bombExplosion(Clone)"));
	}

	[Fact]
	public void MissileAndBombDestroyEachOther()
	{
		Game.Play();
		Assert.True(UnityHost.RunUntil(() => Game.One("bomb(Clone)"), 300));
		var bomb = Game.One("bomb(Clone)");
		// The missile starts 1.6 below the bomb and rises at 10 while the bomb falls at 10, so
		// they meet within a few frames.
		var m = Game.MissileUnder(bomb);
		Assert.True(UnityHost.RunUntil(() => !m, 30));
		UnityHost.Step();
		Assert.False(bomb);
		Assert.False(PlayerMove.missileInFlight);
		Assert.NotNull(Game.One("smallSparks(Clone)"));
		// A meeting in the air gives small sparks and no ground burst.
		Assert.Null(Game.One("bombExplosion(Clone)"));
	}

	[Fact]
	public void MissileEatsAHoleInTheBunker()
	{
		Game.Play();
		// The leftmost bunker; its texture is the one the missile cuts into.
		var bunker = GameObject.FindGameObjectsWithTag("bunker").OrderBy(g => g.transform.position.x).First();
		var texture = (Texture2D)bunker.renderer.material.mainTexture;
		Game.MoveBaseTo(10);
		UnityHost.Press("Fire1");
		Assert.True(UnityHost.RunUntil(() => !PlayerMove.missileInFlight, 60));
		var sparks = Game.One("smallSparks(Clone)");
		// Sparks below y 0 show the missile stopped at the bunker. At least one pixel turns
		// transparent, the texture is applied once, and no points are scored.
		Assert.True(sparks.transform.position.y < 0);
		Assert.Contains(texture.GetPixels(), c => c.a == 0);
		Assert.Equal(1, texture.appliedCount);
		Assert.Equal("Score   0", Game.Text("Score"));
	}

	[Fact]
	public void HitUfoScoresBonusPointsAndGoesAway()
	{
		var ic = Game.Play();
		// Setting the private timer to 0.1 brings the UFO out within 30 frames.
		Game.Set(ic, "ufoTimer", 0.1f);
		Assert.True(UnityHost.RunUntil(() => Game.One("ufo(Clone)"), 30));
		UnityHost.Run(1);
		var ufo = Game.One("ufo(Clone)");
		Game.Shoot(ufo);
		var points = Game.One("ufoPoints(Clone)").guiText.text;
		// The score was 0, so it now equals the UFO's points, which are one of four values.
		Assert.Contains(points, new[] { "50", "100", "150", "300" });
		Assert.Equal("Score   " + points, Game.Text("Score"));
		Assert.False(ufo.renderer.enabled);
		// The hit UFO hides at once. Its sound's pitch then climbs to at least 2 and its volume
		// drops before the object goes, and the points text lasts up to 60 frames longer.
		Assert.True(UnityHost.RunUntil(() => ufo.audio.pitch >= 2, 120));
		Assert.True(ufo.audio.volume < 1);
		Assert.True(UnityHost.RunUntil(() => !ufo, 60));
		var text = Game.One("ufoPoints(Clone)");
		Assert.True(UnityHost.RunUntil(() => !text.guiText, 60));
	}

	[Fact]
	public void HighScoreFollowsTheScoreAndIsSavedAtQuit()
	{
		// The game is started through Boot and Title, so the high score comes from PlayerPrefs as
		// it would in play.
		Game.Start("Boot", setup: () => PlayerPrefs.SetInt("High Score", 15));
		UnityHost.Step();
		UnityHost.Press("Fire1");
		Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "MainGame", 400));
		Assert.True(UnityHost.RunUntil(() => InvaderControl.playerCanMove, 400));
		var row = Game.Invaders().Where(g => g.name == "10").ToList();
		Game.Shoot(row[0]);
		Assert.Equal("High   15", Game.Text("HighScore"));
		// Two 10-point kills: 10 stays below the saved 15, and 20 passes it. PlayerPrefs keeps 15
		// until quit writes 20.
		Game.Shoot(row[1]);
		Assert.Equal("High   20", Game.Text("HighScore"));
		Assert.Equal(15, PlayerPrefs.GetInt("High Score"));
		UnityHost.Quit();
		Assert.Equal(20, PlayerPrefs.GetInt("High Score"));
	}

	[Fact]
	public void ScoreOf1500GivesOneExtraLife()
	{
		var ic = Game.Play();
		// 1490 plus any invader's points passes 1500, which adds the third life, lights its icon
		// and shows a flare. The second kill, above 1500, adds no further life.
		Game.Set(ic, "score", 1490);
		Game.Shoot(Game.Invaders()[0]);
		Assert.Equal(3, ic.extraLives);
		Assert.True(Game.Named("life(Clone)")[2].renderer.enabled);
		Assert.NotNull(Game.One("lifeFlare(Clone)"));
		Assert.True(UnityHost.RunUntil(() => !Game.One("lifeFlare(Clone)"), 150));
		Game.Shoot(Game.Invaders()[0]);
		Assert.Equal(3, ic.extraLives);
	}

	[Fact]
	public void BombOnTheBaseCostsALifeAndTheBaseComesBack()
	{
		var ic = Game.Play();
		var b = Game.One("base");
		var cam = Game.One("Main Camera").transform;
		Game.BombOn(b);
		// A bomb dropped 1.6 above the base hides it within 10 frames and takes lives from 2 to 1.
		Assert.True(UnityHost.RunUntil(() => !b.renderer.enabled, 10));
		Assert.Equal(1, ic.extraLives);
		Assert.Equal(new[] { true, false, false }, Game.Named("life(Clone)").Select(l => l.renderer.enabled));
		Assert.NotNull(Game.One("explosion(Clone)"));
		UnityHost.Step();
		// The camera is off x 37.5 right after the blast and is back at 37.5 once the base
		// reappears.
		Assert.NotEqual(37.5f, cam.position.x);
		float x = b.transform.position.x;
		UnityHost.SetAxis("Horizontal", 1);
		UnityHost.Run(1);
		// While the base is down, Horizontal does not move it. It comes back with playerCanMove
		// set and moves again at z 0.
		Assert.Equal(x, b.transform.position.x);
		Assert.True(UnityHost.RunUntil(() => b.renderer.enabled, 200));
		Assert.True(InvaderControl.playerCanMove);
		Assert.Equal(37.5f, cam.position.x);
		UnityHost.Run(0.5f);
		Assert.True(b.transform.position.x > 5);
		Assert.Equal(0, b.transform.position.z);
	}

	[Fact]
	public void ClearingTheBoardFliesToTheNextLevelOneRowLower()
	{
		var ic = Game.Play();
		var oldBunkers = GameObject.FindGameObjectsWithTag("bunker");
		while (Game.Get<int>(ic, "numberLeft") > 0) Game.Shoot(Game.Invaders()[0]);
		Assert.Equal("Score   990", Game.Text("Score"));
		Assert.True(UnityHost.RunUntil(() => InvaderControl.levelEnded, 300));
		// The wrecks are parked 1000 up, where they lie still even on top of one another.
		Assert.All(UnityHost.SceneObjects().FindAll(g => g.name.StartsWith("wreck")), w => Assert.True(w.transform.position.y < 1500));
		// After the level ends, Fire1 makes no missile.
		UnityHost.Press("Fire1");
		Assert.Null(Game.One("missile(Clone)"));
		var cam = Game.One("Main Camera");
		Assert.True(UnityHost.RunUntil(() => Game.Get<int>(ic, "level") == 2, 600));
		Assert.True(UnityHost.RunUntil(() => cam.rigidbody.velocity.z == 0 && cam.constantForce.force.z == 0, 600));
		// The camera comes to rest with no velocity or force at z -60, and then level 2 has 55
		// invaders at z 0, the lowest of them at y 19.
		Assert.Equal(-60, cam.transform.position.z, 0);
		var invaders = Game.Invaders();
		Assert.Equal(55, invaders.Count);
		Assert.Equal(19, invaders.Min(g => g.transform.position.y));
		Assert.All(invaders, g => Assert.Equal(0, g.transform.position.z));
		var bunkers = GameObject.FindGameObjectsWithTag("bunker");
		Assert.Equal(4, bunkers.Length);
		// Each old bunker is destroyed, and four new ones stand.
		Assert.All(oldBunkers, g => Assert.False(g));
		Assert.True(UnityHost.RunUntil(() => InvaderControl.playerCanMove, 300));
		Assert.Empty(UnityHost.Errors);
	}

	[Fact]
	public void InvadersThatLandEndTheGame()
	{
		Game.Start("MainGame");
		var ic = Object.FindObjectOfType<InvaderControl>();
		// Setting startHeight before the board is built starts the invaders low enough to land
		// within two minutes.
		ic.startHeight = 3;
		Assert.True(UnityHost.RunUntil(() => InvaderControl.playerCanMove, 400));
		var b = Game.One("base");
		b.transform.position = new Vector3(5, -8.3f, -10);
		Assert.True(UnityHost.RunUntil(() => Game.Get<bool>(ic, "gameOver"), 120 * 60));
		Assert.Same(ic.invaderLand, ic.audio.clip);
		Assert.Equal(0.7f, ic.audio.pitch);
		Assert.True(Game.Invaders().Min(g => g.transform.position.y) <= -7);
		// A landing ends the game without taking a life: extraLives stays 2, and the landing clip
		// plays at pitch 0.7.
		Assert.Equal(2, ic.extraLives);
	}

	[Fact]
	public void LastLifeLostTypesGameOverAndReturnsToTheTitle()
	{
		Game.Start("MainGame", setup: () => PlayerPrefs.SetInt("High Score", 7));
		// Zero extra lives are set before the board is ready, so one bomb on the base ends the
		// game.
		Object.FindObjectOfType<InvaderControl>().extraLives = 0;
		Assert.True(UnityHost.RunUntil(() => InvaderControl.playerCanMove, 400));
		Game.Shoot(Game.Invaders()[0]);
		Game.BombOn(Game.One("base"));
		Assert.True(UnityHost.RunUntil(() => Game.One("GameOver"), 300));
		// The letters are typed out with spaces between them; the scene stays MainGame until the
		// text is complete, then Title loads.
		Assert.True(UnityHost.RunUntil(() => Game.Text("GameOver") == "G a m e   O v e r ", 120));
		Assert.Equal("MainGame", Application.loadedLevelName);
		Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "Title", 200));
		// The kill scored more than 7, yet PlayerPrefs still holds 7 after the return to Title.
		Assert.Equal(7, PlayerPrefs.GetInt("High Score"));
	}

	[Fact]
	public void PauseFreezesTheGameAndShowsPaused()
	{
		var ic = Game.Play();
		var formation = Game.Get<GameObject[]>(ic, "invaderDummy")[0].transform;
		UnityHost.Press("Pause");
		Assert.Equal(0, Time.timeScale);
		Assert.True(Game.One("Paused"));
		float x = formation.position.x;
		UnityHost.Run(2);
		// At timeScale 0 the formation does not move for two seconds. A second press restores 1
		// and hides the Paused text.
		Assert.Equal(x, formation.position.x);
		UnityHost.Press("Pause");
		Assert.Equal(1, Time.timeScale);
		Assert.Null(Game.One("Paused"));
		UnityHost.Run(0.5f);
		Assert.True(formation.position.x > x);
	}

	[Fact]
	public void ResetStartsAFreshGameEvenWhenPaused()
	{
		var ic = Game.Play();
		Game.Shoot(Game.Invaders()[0]);
		UnityHost.Press("Pause");
		UnityHost.Step();
		UnityHost.Press("Reset");
		// Reset destroys the InvaderControl within the same frame, even while paused. The next
		// frame has timeScale 1, a zero score and a board that fills back to 55.
		Assert.False(ic);
		UnityHost.Step();
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("Score   0", Game.Text("Score"));
		Assert.True(UnityHost.RunUntil(() => InvaderControl.playerCanMove, 400));
		Assert.Equal(55, Game.Invaders().Count);
	}

	[Fact]
	public void AsteroidsDriftThroughTheBeltAndVanishWhenTheyLeaveIt()
	{
		Game.Play();
		Assert.True(UnityHost.RunUntil(() => Game.One("asteroid(Clone)"), 30 * 60));
		UnityHost.Step();
		var a = Game.One("asteroid(Clone)");
		var p = a.transform.position;
		// An asteroid either starts at x -1100 moving right, or between -890 and -870 moving left,
		// with y and z inside the belt and a speed of 2 to 10.
		Assert.True(p.x == -1100 && a.rigidbody.velocity.x > 0 || p.x < -870 && p.x > -890 && a.rigidbody.velocity.x < 0);
		Assert.InRange(p.y, 15, 45);
		Assert.InRange(p.z, 110, 160);
		Assert.InRange(Mathf.Abs(a.rigidbody.velocity.x), 2, 10);
		// Placing it at x -1200, outside the belt, removes it within two frames.
		a.transform.position = new Vector3(-1200, p.y, p.z);
		UnityHost.Step();
		UnityHost.Step();
		Assert.False(a);
	}

	[Fact]
	public void HitInvaderLeavesAWreckThatBurstsOnTheGround()
	{
		Game.Play();
		GameObject wreck = null;
		while (wreck == null)
		{
			// Shoots the lowest invader over and over until some kill leaves a wreck.
			Game.Shoot(Game.Invaders().OrderBy(g => g.transform.position.y).First());
			wreck = UnityHost.SceneObjects().FirstOrDefault(g => g.name.StartsWith("wreck"));
		}
		// The wreck starts near z 3. It ends parked above y 500, asleep, with its emitter off.
		Assert.Equal(3, wreck.transform.position.z, 1);
		Assert.True(UnityHost.RunUntil(() => wreck.transform.position.y > 500, 300));
		Assert.True(wreck.rigidbody.IsSleeping());
		Assert.False(wreck.particleEmitter.emit);
	}

	[Fact]
	public void DecorTurnsScrollsFadesAndClearsTheFog()
	{
		Game.Play();
		var planet = Game.One("Planet").transform;
		var stars = Game.One("Starfield").renderer;
		Game.Shoot(Game.Invaders()[0]);
		var light = Game.One("smallSparks(Clone)").light;
		UnityHost.Step();
		float turn = planet.eulerAngles.y, scroll = stars.material.mainTextureOffset.y;
		// The sparks' light starts at red 2, is near 1 after one second and reaches 0 after 2.1
		// seconds.
		Assert.Equal(2, light.color.r);
		// With fog switched off, it is back on within one second. Over that second the planet
		// turns 15 degrees and the star texture scrolls 0.05.
		RenderSettings.fog = false;
		UnityHost.Run(1);
		Assert.Equal(turn + 15, planet.eulerAngles.y, 0);
		Assert.Equal(scroll + 0.05f, stars.material.mainTextureOffset.y, 2);
		Assert.InRange(light.color.r, 0.9f, 1.1f);
		Assert.True(RenderSettings.fog);
		UnityHost.Run(1.1f);
		Assert.Equal(0, light.color.r);
	}
}
