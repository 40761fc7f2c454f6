using System.Linq;
using UnityEngine;
using Xunit;

// Rules the jobs rest on, where a slip in the game or the scene would show.
public class RuleTests
{
	[Fact]
	public void MissileThatMissesEverythingBurstsOnTheCeilingAndFreesTheGun()
	{
		Game.Play();
		Game.One("base").transform.position = new Vector3(70, -8.3f, 0);
		UnityHost.Press("Fire1");
		Assert.True(UnityHost.RunUntil(() => !PlayerMove.missileInFlight, 8 * 60));
		Assert.True(Game.One("smallSparks(Clone)").transform.position.y > 50);
		UnityHost.Press("Fire1");
		Assert.NotNull(Game.One("missile(Clone)"));
	}

	[Fact]
	public void SecondMissileGoesOnThroughTheHoleTheFirstMade()
	{
		Game.Play();
		Game.MoveBaseTo(25);
		UnityHost.Press("Fire1");
		Assert.True(UnityHost.RunUntil(() => !PlayerMove.missileInFlight, 60));
		float first = Game.One("smallSparks(Clone)").transform.position.y;
		UnityHost.Press("Fire1");
		Assert.True(UnityHost.RunUntil(() => !PlayerMove.missileInFlight, 60));
		Assert.True(Game.Named("smallSparks(Clone)").Max(s => s.transform.position.y) > first + 0.5f);
	}

	[Fact]
	public void BombThatMissesBurstsOnTheGroundAndTheNextOneFollows()
	{
		Game.Play();
		Game.One("base").transform.position = new Vector3(70, -8.3f, -10);
		GameObject bomb = null;
		Assert.True(UnityHost.RunUntil(() => (bomb = Game.One("bomb(Clone)")) && new[] { 10, 25, 40, 55 }.All(c => Mathf.Abs(bomb.transform.position.x - c) > 3.3f), 900));
		float x = bomb.transform.position.x;
		Assert.True(UnityHost.RunUntil(() => !bomb, 300));
		var burst = Game.Named("bombExplosion(Clone)").Last().transform.position;
		Assert.Equal(new Vector2(x, -9), new Vector2(burst.x, burst.y));
		Assert.True(UnityHost.RunUntil(() => Game.One("bomb(Clone)"), 60));
	}

	[Fact]
	public void FormationTurnsAtTheLeftWallTooAndStepsDownAgain()
	{
		var ic = Game.Play();
		Game.One("base").transform.position = new Vector3(70, -8.3f, -10);
		var formation = Game.Get<GameObject[]>(ic, "invaderDummy")[0].transform;
		float y = formation.position.y;
		Assert.True(UnityHost.RunUntil(() => InvaderControl.iDirection == -1, 20 * 60));
		Assert.True(UnityHost.RunUntil(() => InvaderControl.iDirection == 1, 20 * 60));
		Assert.True(UnityHost.RunUntil(() => !Game.Get<bool>(ic, "movingDown"), 120));
		Assert.Equal(y - 6, formation.position.y, 3);
		Assert.True(Game.Invaders().Min(g => g.transform.position.x) > 0);
	}

	[Fact]
	public void UfoFliesOverTheWallsWithoutTurningTheFormationAndLeaves()
	{
		Game.Start("MainGame");
		var ic = Object.FindObjectOfType<InvaderControl>();
		ic.iSpeed = 0;
		Assert.True(UnityHost.RunUntil(() => InvaderControl.playerCanMove, 400));
		Game.Set(ic, "ufoTimer", 0.1f);
		Assert.True(UnityHost.RunUntil(() => Game.One("ufo(Clone)"), 30));
		var ufo = Game.One("ufo(Clone)");
		Assert.True(UnityHost.RunUntil(() => !ufo, 13 * 60));
		Assert.Equal(1, InvaderControl.iDirection);
		Assert.InRange(Game.Get<float>(ic, "ufoTimer"), 20 - 13, 29 - 11);
	}

	[Fact]
	public void PauseIsIgnoredOnceTheGameIsOver()
	{
		var ic = Game.Play();
		ic.extraLives = 0;
		Game.BombOn(Game.One("base"));
		Assert.True(UnityHost.RunUntil(() => Game.Get<bool>(ic, "gameOver"), 300));
		UnityHost.Press("Pause");
		Assert.Equal(1, Time.timeScale);
		Assert.Null(Game.One("Paused"));
	}

	[Fact]
	public void CoinInTheAirCannotBeCaught()
	{
		Game.Start("Title");
		UnityHost.Step();
		var coin = Game.One("Coin");
		coin.rigidbody.velocity = new Vector3(0, 8, 0);
		Assert.True(UnityHost.RunUntil(() => coin.transform.position.y > 1.5f, 60));
		Game.Mouse(new Vector3(coin.transform.position.x, 0, coin.transform.position.z));
		Game.Button(true);
		Assert.False(coin.rigidbody.isKinematic);
		Assert.False(Game.One("RaycastArea"));
	}
}
