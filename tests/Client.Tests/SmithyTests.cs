// The smithy through the example's scenes from the main scene's smithy button: the intensify tab and its count panel,
// compose (Equipment/Combining, RemoveUrberStone), inlay (Equipment/InlayGemStone, RemoveGemStone) and smelt
// (Equipment/Smelting), with the web API stand-in's rolls set by the test.
using System;
using System.Linq;
using LocalServers;
using UnityEngine;
using Xunit;
using static Session;

/// <summary>
/// Each test makes its own Session. Its constructor clears the game's statics, and Dispose stops
/// the servers, so no role, bag or random roll is carried from one test into the next.
/// </summary>
public class SmithyTests : IDisposable
{
	readonly Session session = new Session();

	public void Dispose() { session.Dispose(); }

	// A roll of the server that always comes out at the value given.
	sealed class Roll : System.Random
	{
		readonly double value;
		public Roll(double value) { this.value = value; }
		/// <summary>
		/// NextDouble returns Sample(), so every roll on the server comes out at the fixed value.
		/// In these tests 0.1 and 0.3 give a success and 0.5 a failure.
		/// </summary>
		protected override double Sample() { return value; }
	}

	/// <summary>
	/// It is only called inside EnterMainScene's set callback, so the items are on the server
	/// before the client signs in and loads the bag.
	/// </summary>
	static BagItem Give(Role role, string kind, int type, int count = 1) { return BackPackTests.Give(role, kind, type, count); }

	// The smithy through the main scene's button, on the tab.
	Role Open(string tab, Action<Role> set)
	{
		// EnterMainScene makes a fresh account and role, applies set to it and returns once
		// MainScene has loaded.
		var role = session.EnterMainScene("Smith", set);
		Session.Open("UI Root/MainScene/button_Smity", "SmithyScene");
		Click("UI Root/Smithy/" + tab);
		// The tab's click gets one frame before the test reads the chosen panel.
		UnityHost.Step();
		return role;
	}

	/// <summary>
	/// n counts the grid's children in transform order, so 0 is whichever slot comes first.
	/// </summary>
	static GameObject Bag(string grid, int n) { return GameObject.Find("UI Root/Smithy/" + grid + "/Grid").transform.GetChild(n).gameObject; }

	/// <summary>
	/// Every panel names its work slots Intensify_ButtonN. The meaning of N depends on the panel,
	/// as the asserts show: 6 takes the gear on intensify, 3 the gear and 2 the stone on compose, 7
	/// the result on inlay, and 5 the result on smelt.
	/// </summary>
	static StorageSlot Work(string panel, int n) { return GameObject.Find("UI Root/Smithy/" + panel + "/Intensify_Button" + n).GetComponent<StorageSlot>(); }

	/// <summary>
	/// Find returns null for an inactive object, so this is true only while that tip shows.
	/// </summary>
	static bool Shown(string tip) { return GameObject.Find("UI Root/SmithyTips/" + tip) != null; }

	[Fact]
	public void TheSmithyOpensOnIntensifyWhereGearGoesAndAStackOfStonesAsksHowManyUpToTen()
	{
		Open("Intensify", r => { Give(r, "WI", 1); Give(r, "PUSI", 1, 12); });
		Assert.Equal(SmithyFunctionType.Intensify, SmithyController.currentFunction);
		DoubleClick(Bag("EquipmentGrid", 0));
		Assert.Equal("新手之斧", Work("IntensifyPanel", 6).myItem.name);

		DoubleClick(Bag("StoneGrid", 0));
		// The stack holds 12 stones, but the count panel offers at most 10.
		Assert.Equal(10, CountPanelController.mInstance.maxCount);
		GameObject.Find("UI Root/CountPanel/slider").GetComponent<UISlider>().sliderValue = 0.3f;
		Click("UI Root/CountPanel/OK");
		UnityHost.Run(1);
		Assert.Equal(3, Work("IntensifyPanel", 1).myItem.count);
		// 0.3 of the 10 moves 3 stones into slot 1 and leaves 12 − 3 = 9 in the bag.
		Assert.Equal(9, Bag("StoneGrid", 0).GetComponent<StorageSlot>().myItem.count);
	}

	[Fact]
	public void AComposedUrberStoneGoesOntoTheGearWhichTheBagGetsBack()
	{
		var role = Open("Compose", r => { Give(r, "WI", 1); Give(r, "FPI", 2); Give(r, "USI", 1); });
		// The roll is set after the smithy opens; only the compose request reads it.
		session.Web.Random = new Roll(0.1);
		DoubleClick(Bag("EquipmentGrid", 0));
		DoubleClick(Bag("StoneGrid", 0));
		DoubleClick(Bag("StoneGrid", 1));
		Click("UI Root/Smithy/ComposePanel/Button");
		Until(() => Shown("success"));
		// After the success the server's bag holds only the weapon, with Rune "1": both the water
		// and the stone were used.
		Assert.Equal(("WI", "1"), role.Bag.Select(i => (i.Kind, i.Rune)).Single());
		Assert.Equal("暴击合成石", Work("ComposePanel", 2).myItem.name);

		// Double-clicking the gear slot returns the weapon to the bag with the stone on it.
		DoubleClick(Work("ComposePanel", 3).gameObject);
		var axe = Bag("EquipmentGrid", 0).GetComponent<StorageSlot>().myItem;
		Assert.Equal("1", axe.urberStoneAttached);
		Assert.Equal(0.05f, axe.CriticalRatePlus);
	}

	[Fact]
	public void AFailedComposeUsesUpTheWaterAndTheStoneComesOffForItsFeeWhenTheGoldIsThere()
	{
		var role = Open("Compose", r => { r.Gold = 150; Give(r, "WI", 1); Give(r, "FPI", 2, 3); Give(r, "USI", 1); });
		// Index 1 is the stack of 3 waters given second.
		var water = role.Bag[1];
		// The stone goes on, then the stone's slot is picked and the button asks for its removal.
		void ComposeAndAskToTakeTheStoneOff()
		{
			// The button puts the stone on; the wait is for the server's Rune, and the second of
			// frames is for the panel. Slot 3 is then picked, and after half a second the button
			// opens the count panel with the removal fee.
			Click("UI Root/Smithy/ComposePanel/Button");
			Until(() => role.Bag[0].Rune == "1");
			UnityHost.Run(1);
			Work("ComposePanel", 3).gameObject.SendMessage("OnClick");
			UnityHost.Run(0.5f);
			Click("UI Root/Smithy/ComposePanel/Button");
		}
		session.Web.Random = new Roll(0.5);
		DoubleClick(Bag("EquipmentGrid", 0));
		DoubleClick(Bag("StoneGrid", 0));
		DoubleClick(Bag("StoneGrid", 1));
		Click("UI Root/Smithy/ComposePanel/Button");
		Until(() => Shown("fail"));
		// The failed roll still takes one water (3 → 2), and the weapon's Rune stays "0".
		Assert.Equal((2, "0"), (water.Count, role.Bag[0].Rune));
		// Slot 1 loses the used water, while the stone stays in slot 2 for a retry.
		Assert.Null(Work("ComposePanel", 1).myItem);
		Assert.Equal("暴击合成石", Work("ComposePanel", 2).myItem.name);

		// A second water, a good roll, and the stone off again for 100 gold (formula 9 of its 0.1 melting rate).
		session.Web.Random = new Roll(0.1);
		DoubleClick(Bag("StoneGrid", 0));
		ComposeAndAskToTakeTheStoneOff();
		Assert.Equal("100", Text("UI Root/CountPanel/label_count2"));
		Click("UI Root/CountPanel/OK");
		// 150 gold less the 100 fee leaves 50, and the stone that came off is back in the bag.
		Until(() => Text("UI Root/SmithyPanel/Money/Gold") == "50");
		Assert.Equal(50, role.Gold);
		Assert.Equal(("USI", 1), role.Bag.Where(i => i.Kind == "USI").Select(i => (i.Kind, i.Count)).Single());

		// Once more on, and 50 gold is too little to take it off.
		UnityHost.Run(1);
		DoubleClick(Bag("StoneGrid", 0));
		DoubleClick(Bag("StoneGrid", 1));
		ComposeAndAskToTakeTheStoneOff();
		Click("UI Root/CountPanel/OK");
		Until(() => Tip("金币不足!"));
		// 50 gold is below the 100 fee, so both the gold and the stone on the weapon stay
		// unchanged.
		Assert.Equal((50, "1"), (role.Gold, role.Bag[0].Rune));
	}

	[Fact]
	public void AGemIsInlaidIntoTheOpenSocketAndTakenOutForItsFee()
	{
		// A weapon of type 3 and one stack of 2 gems of type 1.
		var role = Open("Inlay", r => { r.Gold = 2000; Give(r, "WI", 3); Give(r, "GSI", 1, 2); });
		DoubleClick(Bag("EquipmentGrid", 0));
		// This weapon opens only the first socket.
		Assert.True(Work("InlayPanel", 1).isActive);
		Assert.False(Work("InlayPanel", 2).isActive);
		DoubleClick(Bag("StoneGrid", 0));
		Click("UI Root/Smithy/InlayPanel/Button");
		// Gems holds six '&'-separated fields, one per socket, and the inlaid gem's type goes in
		// the first.
		Until(() => role.Bag[0].Gems == "1&0&0&0&0&0");
		UnityHost.Step();
		// The stack drops from 2 to 1.
		Assert.Equal(("GSI", 1), role.Bag.Where(i => i.Kind == "GSI").Select(i => (i.Kind, i.Count)).Single());
		Assert.Equal(3, Work("InlayPanel", 7).myItem.StrengthAdd);

		// The staff's one socket is taken: the other gem stays in the bag.
		DoubleClick(Bag("StoneGrid", 0));
		Assert.Equal("力量宝石", Bag("StoneGrid", 0).GetComponent<StorageSlot>().myItem.name);

		// Its 800 gold price × 2² × (level 0 + 1) / 2^(2 - 1) by formula 26.
		Click("UI Root/Smithy/InlayPanel/Intensify_Button1");
		UnityHost.Run(0.5f);
		Click("UI Root/Smithy/InlayPanel/Button");
		// 800 × 4 × 1 / 2 = 1600.
		Assert.Equal("1600", Text("UI Root/CountPanel/label_count2"));
		Click("UI Root/CountPanel/OK");
		// 2000 − 1600 leaves 400 gold.
		Until(() => Text("UI Root/SmithyPanel/Money/Gold") == "400");
		Assert.Equal(400, role.Gold);
		Assert.Equal("0&0&0&0&0&0", role.Bag[0].Gems);
		Assert.Equal(2, role.Bag.Single(i => i.Kind == "GSI").Count);
	}

	[Fact]
	public void TakingOutAGemWithTooLittleGoldLeavesItIn()
	{
		// 1599 gold is one short of the 1600 fee.
		var role = Open("Inlay", r => { r.Gold = 1599; Give(r, "WI", 3); Give(r, "GSI", 1); });
		DoubleClick(Bag("EquipmentGrid", 0));
		DoubleClick(Bag("StoneGrid", 0));
		Click("UI Root/Smithy/InlayPanel/Button");
		Until(() => role.Bag[0].Gems == "1&0&0&0&0&0");
		UnityHost.Run(1);
		Click("UI Root/Smithy/InlayPanel/Intensify_Button1");
		UnityHost.Run(0.5f);
		Click("UI Root/Smithy/InlayPanel/Button");
		Click("UI Root/CountPanel/OK");
		Until(() => Tip("金币不足!"));
		// The refused removal changes neither the gold nor the socket.
		Assert.Equal((1599, "1&0&0&0&0&0"), (role.Gold, role.Bag[0].Gems));
		Assert.Equal("力量宝石", Work("InlayPanel", 1).myItem.name);
	}

	[Fact]
	public void FourStonesSmeltIntoOneOfTheNextLevel()
	{
		// The 100 gold is exactly the smelting fee.
		var role = Open("Smelt", r => { r.Gold = 100; Give(r, "PUSI", 1, 4); });
		session.Web.Random = new Roll(0.3);
		for (int i = 0; i < 4; i++) DoubleClick(Bag("StoneGrid", 0));
		Assert.Equal("40%+0%=40%", Text("UI Root/Smithy/SmeltPanel/label_Rate"));
		Click("UI Root/Smithy/SmeltPanel/Button");
		Assert.Equal("100", Text("UI Root/CountPanel/label_count2"));
		Click("UI Root/CountPanel/OK");
		Until(() => Tip("熔炼成功"));
		// Four type-1 stones become one of type 2, and the gold drops 100 → 0.
		Assert.Equal(("PUSI", 2, 1), role.Bag.Select(i => (i.Kind, i.Type, i.Count)).Single());
		Assert.Equal(0, role.Gold);
		Assert.Equal("2级强化石", Work("SmeltPanel", 5).myItem.name);
		// The inputs' first slot is emptied.
		Assert.Null(Work("SmeltPanel", 1).myItem);
	}

	[Fact]
	public void AFailedSmeltCostsTheGoldAndUnlikeItemsOrTooLittleGoldGoNoFurther()
	{
		var role = Open("Smelt", r => { r.Gold = 150; Give(r, "PUSI", 1, 4); Give(r, "GSI", 1); });
		session.Web.Random = new Roll(0.5);
		DoubleClick(Bag("StoneGrid", 1));
		DoubleClick(Bag("StoneGrid", 0));
		// The second pick is a different kind of stone from the first, so it is refused and slot 2
		// stays empty.
		Until(() => Tip("类型不一样"));
		Assert.Null(Work("SmeltPanel", 2).myItem);
		for (int i = 0; i < 3; i++) DoubleClick(Bag("StoneGrid", 1));
		Click("UI Root/Smithy/SmeltPanel/Button");
		Click("UI Root/CountPanel/OK");
		// The failure still costs the 100 fee, so 150 becomes 50.
		Until(() => role.Gold == 50);
		UnityHost.Run(1);
		Assert.Equal("50", Text("UI Root/SmithyPanel/Money/Gold"));
		// After a failure the server still has all 4 stones in the stack.
		Assert.Equal(4, role.Bag.Single(i => i.Kind == "PUSI").Count);
		Assert.Equal("1级强化石", Work("SmeltPanel", 4).myItem.name);

		Click("UI Root/Smithy/SmeltPanel/Button");
		// A second attempt with 50 gold, below the 100 fee, is refused and charges nothing.
		Until(() => Tip("金币不足!"));
		Assert.Equal(50, role.Gold);
	}
}
