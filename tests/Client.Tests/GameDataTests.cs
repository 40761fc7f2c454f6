// The static game tables and the profanity list, read from the data files shipped under 002_AnimationOrTween
// through the game's WebServer.
using DB.Model;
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
	public void GetInfoFillsTheTablesFromInitInfo()
	{
		StartClient();
		GetInfosFromWebServer.loaded = false;
		GetInfosFromWebServer.weapon.Clear();
		GetInfosFromWebServer.equipment.Clear();
		GetInfosFromWebServer.fbMonsterDetail.Clear();
		GetInfosFromWebServer.marryReward.Clear();
		ItemsInfo.items_Marry1.Clear();
		ItemsInfo.items_Marry4.Clear();

		new GetInfosFromWebServer().GetInfo();

		Assert.True(UnityHost.RunUntil(() => GetInfosFromWebServer.loaded, 10));
		Assert.Empty(UnityHost.Errors);
		Assert.Equal(5, GetInfosFromWebServer.weapon.Count);
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, GetInfosFromWebServer.equipment.ConvertAll(e => e.EquipmentType.Value));
		Equipment ring = GetInfosFromWebServer.equipment.Find(e => e.EquipmentType == (int)EquipmentType.WeddingRing);
		Assert.Equal(-5, ring.EffectiveTime);
		Assert.Equal(1.5f, GetInfosFromWebServer.fbMonsterDetail.Find(m => m.ID == 1).Speed);
		// An empty WR column leaves the first marriage tier without a weapon: only the ring is registered.
		Assert.Null(GetInfosFromWebServer.marryReward.Find(r => r.ID == 1).WeaponReward);
		Assert.Equal(new[] { ring.ID }, ItemsInfo.items_Marry1.ConvertAll(i => i.ID_type));
		Assert.Equal(3, ItemsInfo.items_Marry4.Count);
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
