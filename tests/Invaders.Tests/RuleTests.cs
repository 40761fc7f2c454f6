/*
 * Checks three rules the game tests lean on: a bunker hole lets a second missile through, a missed
 * bomb bursts on the ground and another follows, and Pause does nothing once the game is over.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Rules the jobs rest on, where a slip in the game or the scene would show.
public class RuleTests
{
	[Fact]
	public void SecondMissileGoesOnThroughTheHoleTheFirstMade()
	{
		Game.Play();
		// x 25 is one of the bunker centres, so the first missile hits the bunker and the second
		// passes through its hole higher.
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
		// Waits up to 900 frames for a bomb more than 3.3 from every bunker centre; the base at x
		// 70 is out of its way.
		Assert.True(UnityHost.RunUntil(() => (bomb = Game.One("bomb(Clone)")) && new[] { 10, 25, 40, 55 }.All(c => Mathf.Abs(bomb.transform.position.x - c) > 3.3f), 900));
		float x = bomb.transform.position.x;
		Assert.True(UnityHost.RunUntil(() => !bomb, 300));
		var burst = Game.Named("bombExplosion(Clone)").Last().transform.position;
		// The burst is at the bomb's own x and at ground height y -9.
		Assert.Equal(new Vector2(x, -9), new Vector2(burst.x, burst.y));
		Assert.True(UnityHost.RunUntil(() => Game.One("bomb(Clone)"), 60));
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
}
