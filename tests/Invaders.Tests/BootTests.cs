/*
 * Drives the boot scene's GameManager on each platform the host can mimic. Each test passes prefs
 * and platform in the setup callback, which runs after Game.Start resets the statics and registers
 * the scenes but before the first scene starts.
 */
using UnityEngine;
using Xunit;

// J1: the boot scene's GameManager, standalone and in the web player.
public class BootTests
{
	[Fact]
	public void BootTakesTheHighScoreFromPlayerPrefsAndLoadsTheTitle()
	{
		// The saved score must be in PlayerPrefs before Boot starts, because it is read during the
		// first frame.
		Game.Start("Boot", setup: () => PlayerPrefs.SetInt("High Score", 4321));
		Assert.Equal("Boot", Application.loadedLevelName);
		UnityHost.Step();
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.Equal(4321, GameManager.highscore);
		// The static instance and the one GameManager found in the loaded Title scene must be the
		// same object.
		Assert.Same(GameManager.instance, Object.FindObjectOfType<GameManager>());
		Assert.NotNull(Game.One("Coin"));
	}

	[Fact]
	public void WebPlayerOnAnotherSiteOpensTheHomePageAndLoadsNothing()
	{
		Game.Start("Boot", setup: () =>
		{
			PlayerPrefs.SetInt("High Score", 99);
			UnityHost.SetPlatform(RuntimePlatform.WindowsWebPlayer, "invaders.unity3d", "http://elsewhere.example/invaders.unity3d");
		});
		UnityHost.Run(10);
		Assert.Equal(new[] { "http://www.arcade-games.example" }, UnityHost.OpenedURLs);
		Assert.Equal("Boot", Application.loadedLevelName);
		// Zero, not the saved 99: on a foreign host the high score is never read.
		Assert.Equal(0, GameManager.highscore);
	}

	[Fact]
	public void WebPlayerAtHomeShowsTheLoadingBarThenLoadsTheTitle()
	{
		// The page address differs from the home one only in letter case, and Title still loads.
		Game.Start("Boot", setup: () => UnityHost.SetPlatform(RuntimePlatform.OSXWebPlayer, "invaders.unity3d", "HTTP://WWW.Arcade-Games.example/invaders.unity3d"));
		Assert.True(Game.One("Stars").active);
		// While the loading bar shows, time runs 99 times fast; once Title loads it is back at
		// 1.5.
		Assert.Equal(99, Time.timeScale);
		Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "Title", 30));
		Assert.Empty(UnityHost.OpenedURLs);
		Assert.Equal(1.5f, Time.timeScale);
	}
}
