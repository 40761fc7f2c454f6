// The bag, item use, the timers and another player's card, through the example's scenes from the main scene: the top
// bar's bag button, the bag's grids and tips, Player/EquipAndUnsnatch, Store/Sale and Renew, Player/OpenBox,
// OpenSpecialProps and AddDoubleExp, GameTimer, and PlayerShow from the friends list.
using System;
using System.Linq;
using LocalServers;
using UnityEngine;
using Xunit;
using static Session;

public class BackPackTests : IDisposable
{
	readonly Session session = new Session();

	// The bag's controller lets go of the timers' events as its scene goes, when the player leaves it.
	public void Dispose()
	{
		if (Application.loadedLevelName == "BackPack") Application.LoadLevel("MainScene");
		UnityHost.Step();
		session.Dispose();
	}

	static int lastItem = 900;

	// An item of the tables in the role's bag on the server.
	internal static BagItem Give(Role role, string kind, int type, int count = 1, int days = 30)
	{
		var item = new BagItem { ID = ++lastItem, Kind = kind, Type = type, Count = count, DaysLeft = days };
		role.Bag.Add(item);
		return item;
	}

	// The bag through the top bar's button.
	static void OpenBag() { Open("DontDestroyUI/UpButtons/Bag", "BackPack"); }

	static GameObject BagSlot(int n) { return GameObject.Find("UI Root/Backpack/Bag/Grid").transform.GetChild(n).gameObject; }

	static StorageItem Worn(string slot) { return GameObject.Find("UI Root/Backpack/Wear/" + slot).GetComponent<StorageSlot>().myItem; }

	static string Stat(string name) { return Text("UI Root/Backpack/label_" + name); }

	// A click on the item, then on a button of its tips, then on OK in the dialog that asks.
	static void TipsButton(GameObject slot, string button, string ok, Action choose = null)
	{
		slot.SendMessage("OnClick");
		UnityHost.Run(0.5f);
		Click("DontDestroyUI/Tips/Main8/" + button);
		UnityHost.Step();
		choose?.Invoke();
		Click(ok);
	}

	// Renew's day chooser: a finger on a day of its drop-down list, which takes the selection from the chooser.
	static void RenewFor(string days)
	{
		Click("DontDestroyUI/MassageBox/pop_Renew");
		UnityHost.Step();
		var day = GameObject.Find("DontDestroyUI/MassageBox/pop_Renew/Drop-down List/" + days);
		day.SendMessage("OnPress", true);
		GameObject.Find("DontDestroyUI/MassageBox/pop_Renew").SendMessage("OnSelect", false);
		day.SendMessage("OnClick");
	}

	static void StoneTab()
	{
		Click("UI Root/Backpack/Tabs/Stone");
		UnityHost.Step();
	}

	[Fact]
	public void GearInTheBagIsWornAndTakenOffAndTheStatsAndTheAvatarsWeaponFollow()
	{
		var role = session.EnterMainScene("Wearer", r => { Give(r, "WI", 2); Give(r, "WI", 3); });
		OpenBag();
		Assert.Equal("I_W_2", BagSlot(0).GetComponent<StorageSlot>().aheadIcon.spriteName);
		Assert.Equal("10", Stat("Damage"));

		DoubleClick(BagSlot(0));
		Until(() => role.Bag[0].Equipped);
		Assert.Equal("猎弓", Worn("Weapon").name);
		Assert.Equal("29", Stat("Damage"));
		Assert.Equal("7", Stat("Dexterity"));
		Assert.Equal("2", PlayerInfo._weaponType);

		DoubleClick(GameObject.Find("UI Root/Backpack/Wear/Weapon"));
		Until(() => !role.Bag[0].Equipped);
		Assert.Null(Worn("Weapon"));
		Assert.Equal("猎弓", BagSlot(0).GetComponent<StorageSlot>().myItem.name);
		Assert.Equal("10", Stat("Damage"));
		Assert.Equal("1", PlayerInfo._weaponType);

		// The oak staff's tips show its attack, though it adds no strength.
		BagSlot(1).SendMessage("OnClick");
		UnityHost.Run(0.5f);
		var attack = GameObject.Find("DontDestroyUI/Tips/Main1/Main1ATK").GetComponent<UILabel>();
		Assert.True(attack.enabled);
		Assert.Equal("攻击:22", attack.text);
	}

	[Fact]
	public void RingsTakeBothRingSlotsAndGearAboveTheLevelOrRunOutIsRefusedTillRenewed()
	{
		var role = session.EnterMainScene("Ringer", r =>
		{
			r.Gold = 60;
			Give(r, "WI", 1, days: 0);
			for (int i = 0; i < 3; i++) Give(r, "EI", 5);
			Give(r, "EI", 10);
		});
		OpenBag();
		var rings = role.Bag.Where(i => i.Type == 5).ToList();

		DoubleClick(BagSlot(4));
		Until(() => Tip("您还未达到该装备使用等级！"));
		DoubleClick(BagSlot(0));
		Until(() => Tip("装备已过期,请续费！"));
		Assert.Null(Worn("Weapon"));

		DoubleClick(BagSlot(1));
		DoubleClick(BagSlot(2));
		DoubleClick(BagSlot(3));
		Until(() => rings[2].Equipped);
		Assert.Equal(new[] { true, false, true }, rings.Select(i => i.Equipped));
		var wear = GameObject.Find("UI Root/Backpack/Wear").GetComponent<Storage>();
		Assert.Equal(new[] { rings[2].ID, rings[0].ID }, new[] { wear.items[2].ID, wear.items[3].ID });
		Assert.Equal("铜戒指", BagSlot(3).GetComponent<StorageSlot>().myItem.name);

		// One day of the axe, picked from the chooser, costs a fifth of its 100 gold fee for seven.
		TipsButton(BagSlot(0), "ButtomX", "DontDestroyUI/MassageBox/OK", () => RenewFor("1"));
		Until(() => Tip("续费成功！"));
		Assert.Equal("40", Text("UI Root/Backpack/GoldLabel"));
		Assert.Equal((40, 1), (role.Gold, role.Bag[0].DaysLeft));
		DoubleClick(BagSlot(0));
		Until(() => role.Bag[0].Equipped);
		Assert.Equal("新手之斧", Worn("Weapon").name);

		// Three days of the ring cost half its fee, 50.
		TipsButton(BagSlot(4), "ButtomX", "DontDestroyUI/MassageBox/OK", () => RenewFor("3"));
		Until(() => Tip("金币不足!"));
		Assert.Equal((40, 30), (role.Gold, role.Bag[4].DaysLeft));
	}

	[Fact]
	public void SoldGearAndPartOfAStackPayATenthOfTheirPriceInGold()
	{
		var role = session.EnterMainScene("Seller", r =>
		{
			Give(r, "WI", 1);
			Give(r, "PUSI", 1, 5);
		});
		OpenBag();
		TipsButton(BagSlot(0), "ButtomS", "DontDestroyUI/MassageBox/OK");
		Until(() => role.Gold == 20);
		Assert.Equal("20", Text("UI Root/Backpack/GoldLabel"));
		Assert.Null(BagSlot(0).GetComponent<StorageSlot>().myItem);

		StoneTab();
		TipsButton(BagSlot(0), "ButtomS", "DontDestroyUI/MessageCountPanel/MessageCount/Cancel");
		// The count's thumb dragged 120 of the bar's 200 pixels: three of the five.
		GameObject.Find("DontDestroyUI/MessageCountPanel/MessageCount/uiSlider/Thumb").SendMessage("OnDrag", new Vector2(120, 0));
		Click("DontDestroyUI/MessageCountPanel/MessageCount/OK");
		Until(() => role.Gold == 170);
		Assert.Equal(("PUSI", 2), role.Bag.Select(i => (i.Kind, i.Count)).Single());
		Assert.Equal("2", BagSlot(0).GetComponent<StorageSlot>().countLabel.text);
		Assert.Equal(170, BaseAttributes.Gold);
	}

	[Fact]
	public void BoxesThePotionAndTheExtraMobilityCardAreUsedUp()
	{
		var role = session.EnterMainScene("Opener", r =>
		{
			r.Gold = 0;
			r.Level = 5;
			r.Energy = 40;
			Give(r, "SPI", 2, 2);
			Give(r, "FPI", 5);
			Give(r, "FPI", 3);
			Give(r, "FPI", 4);
		});
		OpenBag();
		StoneTab();
		DoubleClick(BagSlot(1));
		Until(() => Tip("获得金币1000"));
		Assert.Equal("1000", Text("UI Root/Backpack/GoldLabel"));
		DoubleClick(BagSlot(2));
		Until(() => Tip("获得活力成功,当前活力:70"));
		Assert.Equal("70/100", Text("UI Root/Timers/Energy/label_Num"));
		Assert.Equal((1000, 70), (role.Gold, role.Energy));

		// The gem box gives two strength gems and a power-up stone.
		DoubleClick(BagSlot(3));
		Until(() => role.Bag.Any(i => i.Kind == "GSI"));
		UnityHost.Step();
		Assert.Equal(new[] { ("力量宝石", 2), ("1级强化石", 1) }, ItemsInfo.items_Stone.Where(i => i != null && i.count > 0).Skip(1).Select(i => (i.name, i.count)));
		Assert.Equal(new[] { ("SPI", 2, 2), ("GSI", 1, 2), ("PUSI", 1, 1) }, role.Bag.Select(i => (i.Kind, i.Type, i.Count)));

		DoubleClick(BagSlot(0));
		Until(() => BaseAttributes.ExtraMobility == 20);
		Assert.Equal("125", Stat("InGameMobility"));
		UnityHost.Run(1);
		Assert.StartsWith("+20体力：00:59:", Text("UI Root/Timers/ExtraMobility/lb_ExtraMobilityRemain"));
		DoubleClick(BagSlot(0));
		Until(() => Tip("当前已获得额外体力状态!"));
		Assert.Equal(1, role.Bag[0].Count);
	}

	[Fact]
	public void ADoubleExpCardBoughtIsReadAtOnceAndItsHourRuns()
	{
		var role = session.EnterMainScene("Reader", r => r.Diamonds = 10);
		Open("UI Root/MainScene/button_Shop", "StoreScene");
		Click("UI Root/Menus/Prop");
		UnityHost.Step();
		GameObject.Find("UI Root/Products/PropPanel/PropGrid").GetComponentsInChildren<ProductController>().First(p => p.Name == "双倍经验卡").Button.SendMessage("OnClick");
		Click("UI Root/CartDialog/OK");
		Click("UI Root/Cart/Buy");
		Until(() => GameTimer.mInstance.IsDoubleExpTimerRun);
		Assert.InRange(GameTimer.mInstance.DoubleExpTimeRemain, TimeSpan.FromMinutes(59), TimeSpan.FromHours(1));
		Assert.Empty(role.Bag);
		Assert.InRange(role.DoubleExpEnd - DateTime.Now, TimeSpan.FromMinutes(59), TimeSpan.FromHours(1));

		OpenBag();
		Assert.True(GameObject.Find("UI Root/Backpack/StatusIcons/Icon_DoubleExp").activeSelf);
		UnityHost.Run(1);
		Assert.StartsWith("双倍经验：00:59:", Text("UI Root/Timers/DoubleExp/lb_TimeRemain"));
	}

	[Fact]
	public void EnergyComesBackAPointAtEachFiveMinutesOfTheClock()
	{
		// Energy was last counted at a minute before a five-minute mark, 40 s in: the next point comes 20 s on. It is
		// the first such time from a minute ago, so the server has no five minutes to count a point for.
		var now = DateTime.Now;
		var counted = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 40).AddMinutes(-1);
		while (counted.Minute % 5 != 4) counted = counted.AddMinutes(1);
		session.EnterMainScene("Tired", r => { r.Energy = 50; r.EnergyTime = counted; });
		OpenBag();
		Assert.Equal("50/100", Text("UI Root/Timers/Energy/label_Num"));
		UnityHost.Run(15);
		Assert.Equal(50, GameTimer.mInstance.currentEnergy);
		Until(() => GameTimer.mInstance.currentEnergy == 51);
		Assert.Equal("51/100", Text("UI Root/Timers/Energy/label_Num"));
		Assert.StartsWith("00:0", Text("UI Root/Timers/Energy/label_TimeRemain"));
	}

	[Fact]
	public void TheDoubleExpAndTheExtraMobilityRunOutAndTheirSignsGo()
	{
		session.EnterMainScene("Boosted", r =>
		{
			r.DoubleExpEnd = DateTime.Now.AddSeconds(4);
			r.ExtraMobility = 20;
			r.ExtraMobilityItem = 2;
			r.ExtraMobilityEnd = DateTime.Now.AddSeconds(4);
		});
		OpenBag();
		var icon = GameObject.Find("UI Root/Backpack/StatusIcons/Icon_DoubleExp");
		var food = GameObject.Find("UI Root/Backpack/sprite_Food").GetComponent<UISprite>();
		Assert.True(icon.activeSelf);
		Assert.True(food.enabled);
		Assert.Equal("123", Stat("InGameMobility"));

		Until(() => !GameTimer.mInstance.IsDoubleExpTimerRun && !GameTimer.mInstance.IsExtraMoblityTimeRemainRun);
		Assert.False(icon.activeSelf);
		Assert.False(food.enabled);
		Assert.Equal("103", Stat("InGameMobility"));
		Assert.Null(GameObject.Find("UI Root/Timers/DoubleExp/lb_TimeRemain"));
		Assert.Null(GameObject.Find("UI Root/Timers/ExtraMobility/lb_ExtraMobilityRemain"));
	}

	[Fact]
	public void AFriendsCardShowsHisNameLevelAndTheWeaponHeWears()
	{
		var friend = session.Web.AddRole(session.Web.AddAccount("AD", "2001"), "Archer", 0);
		friend.Level = 7;
		Give(friend, "WI", 2).Equipped = true;
		// The host leads the rank, so the main scene's figure of the first is his own.
		session.EnterMainScene("Host", r => { r.Damage = 100; r.Friends.Add(new Friend { ID = 1, Role = friend }); });

		Click("DontDestroyUI/Contacts/MyFriendsMainGO/Friends/FriendsGridGO/1");
		UnityHost.Step();
		Click("DontDestroyUI/Contacts/FriendDialog/ProfileGO");
		Until(() => Text("DontDestroyUI/PlayerShow/label_NeckName") == "Archer");
		Assert.Equal("7", Text("DontDestroyUI/PlayerShow/label_Level"));
		Assert.Equal("猎弓", PlayerShow.items_Wear[8].name);
		// The bow's 18 damage: (10 + 18) * (1 + (5 + 7 * 2 + 0) / 100).
		Assert.Equal("33", Text("DontDestroyUI/PlayerShow/label_Damage"));
		Assert.Equal("F", PlayerShow.mInstance.gender);
	}
}
