// The profanity list, read from the data file shipped under 002_AnimationOrTween through the game's WebServer.
using UnityEngine;
using Xunit;

public class GameDataTests
{
	// A fresh player with the kept objects the first scene holds: MainThread (which makes the WebServer),
	// the wait spinner and the inventory.
	static void StartClient()
	{
		UnityHost.Reset();
		UnityHost.Build(() =>
		{
			new GameObject("DontDestoryGameObject").AddComponent<MainThread>();
			new GameObject("WaitRota").AddComponent<WaitRota>();
			new GameObject("ItemsInfo").AddComponent<ItemsInfo>();
		});
		WebServer.LocalhostUrl = Host.DataFolder();
		UnityHost.Step();
	}

	[Fact]
	public void FilterManagerStarsOutAListedWord()
	{
		StartClient();
		Manager.LoadAssetAtlas();

		Assert.True(UnityHost.RunUntil(() => Manager.FilterManager.ContainIllegalString("你这个笨蛋"), 10));
		Assert.Equal("你这个[F7199E]**[-]!", Manager.FilterManager.FilterString("你这个笨蛋!"));
		Assert.False(Manager.FilterManager.ContainIllegalString("你好"));
	}
}
