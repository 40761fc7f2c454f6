// The store, the smithy's quick buy, the VIP packages and a recharge, through the example's scenes from the main
// scene: the products of the game tables, the cart, Store/Buy, Player/BuyVIP and the D channel's payment.
using System;
using System.Linq;
using LocalServers;
using UnityEngine;
using Xunit;
using static Session;

/// <summary>
/// Each test gets a fresh Session, and Dispose stops its servers.
/// </summary>
public class StoreTests : IDisposable
{
	readonly Session session = new Session();

	public void Dispose() { session.Dispose(); }

	// The product of that name on the tab, after a click on the tab (the tables grow a copy at each start of the client).
	static ProductController Product(string tab, string name)
	{
		Click("UI Root/Menus/" + tab);
		UnityHost.Step();
		// First throws if the tab has no product of that name.
		return GameObject.Find("UI Root/Products/" + tab + "Panel/" + tab + "Grid").GetComponentsInChildren<ProductController>().First(p => p.Name == name);
	}

	// Into the cart with the count dialog.
	static void AddToCart(ProductController product, int count)
	{
		product.Button.SendMessage("OnClick");
		// The dialog's slider is set to count / 100, so 5 gives 0.05.
		GameObject.Find("UI Root/CartDialog/Slider").GetComponent<UISlider>().sliderValue = count / 100f;
		Click("UI Root/CartDialog/OK");
	}

	[Fact]
	public void ACartOfAWeaponAndCharmsIsPaidAndTheNextLoadHasThemInTheBag()
	{
		var role = session.EnterMainScene("Buyer", r => { r.Gold = 1000; r.Diamonds = 300; });
		Open("UI Root/MainScene/button_Shop", "StoreScene");
		Assert.Equal("1000", Text("UI Root/Store/Gold"));

		// The recommended product is the weapon checked after the reload.
		Click("UI Root/Products/RecommendPanel/RecommendGrid/Product(Clone)/Button");
		AddToCart(Product("Prop", "高级幸运符"), 5);
		Assert.Equal("200", Text("UI Root/Cart/Gold"));
		// The two currencies are summed separately: 200 gold and 100 diamonds.
		Assert.Equal("100", Text("UI Root/Cart/Diamond"));
		Click("UI Root/Cart/Buy");
		Until(() => Tip("购买成功"));
		// 1000 − 200 = 800 gold and 300 − 100 = 200 diamonds.
		Assert.Equal("800", Text("UI Root/Store/Gold"));
		Assert.Equal("200", Text("UI Root/Store/Diamond"));
		Assert.Equal(1, BaseAttributes.VIPLevel);

		// Signing in again reloads the bag and the money from the server, and the wait lasts until
		// a stone item has loaded.
		session.ChooseServer(role.Account.Name, "Buyer");
		Until(() => Application.loadedLevelName == "MainScene" && ItemsInfo.items_Stone.Any(i => i != null));
		var axe = ItemsInfo.items_Equipment.Single(i => i != null);
		Assert.Equal("新手之斧", axe.name);
		Assert.Equal(30, axe.EffectiveTime);
		var charms = ItemsInfo.items_Stone.Single(i => i != null);
		Assert.Equal("高级幸运符", charms.name);
		Assert.Equal(5, charms.count);
		Assert.Equal(800, BaseAttributes.Gold);
		Assert.Equal(200, BaseAttributes.Diamond);
		Assert.Equal(1, BaseAttributes.VIPLevel);
	}

	[Fact]
	public void TheCartTotalsEachCurrencyAndATotalBeyondTheMoneyIsRefused()
	{
		var role = session.EnterMainScene("Window", r => { r.Gold = 1000; r.Diamonds = 300; });
		Open("UI Root/MainScene/button_Shop", "StoreScene");

		Click("UI Root/Products/RecommendPanel/RecommendGrid/Product(Clone)/Button");
		AddToCart(Product("Prop", "幸运符"), 2);
		AddToCart(Product("Convert", "1级强化石"), 1);
		Assert.Equal("200", Text("UI Root/Cart/Gold"));
		Assert.Equal("20", Text("UI Root/Cart/Diamond"));
		// The role is given no shells, so the 5-shell total is enough for the whole cart to be
		// refused.
		Assert.Equal("5", Text("UI Root/Cart/Shell"));
		Click("UI Root/Cart/Buy");
		Until(() => Tip("你的货币不足!"));
		UnityHost.Run(1);
		// Nothing is charged and nothing reaches the bag, either on the server or on the client.
		Assert.Equal(1000, role.Gold);
		Assert.Empty(role.Bag);
		Assert.Equal(1000, BaseAttributes.Gold);
	}

	[Fact]
	public void TheComposeTabsQuickBuyPaysDiamondsForACombineWater()
	{
		var role = session.EnterMainScene("Smith", r => r.Diamonds = 50);
		Open("UI Root/MainScene/button_Smity", "SmithyScene");
		Click("UI Root/Smithy/Compose");
		// Two frames let the compose panel start before its quick buy is pressed.
		UnityHost.Frames(2);

		Click("UI Root/Smithy/ComposePanel/QuickBuy");
		Assert.Equal("10", Text("UI Root/FastCart/Money"));
		Click("UI Root/FastCart/OK");
		Until(() => Tip("购买成功"));
		// 50 diamonds less the water's price of 10.
		Assert.Equal("40", Text("UI Root/SmithyPanel/Money/Diamond"));
		// With no gear to compose, the compose slot hands it on to the bag's stone grid.
		var water = ItemsInfo.items_Stone.Single(i => i != null);
		Assert.Equal(ItemType.CombinWater, water.type);
		Assert.Equal("粘合剂", water.name);
		Assert.Equal(40, role.Diamonds);
		// On the server the purchase is one item of kind FPI, type 2.
		Assert.Equal(("FPI", 2, 1), role.Bag.Select(i => (i.Kind, i.Type, i.Count)).Single());
	}

	[Fact]
	public void AQuickBuyBeyondTheDiamondsIsRefusedByTheServer()
	{
		// 5 diamonds are fewer than the water's 10.
		var role = session.EnterMainScene("Poor", r => r.Diamonds = 5);
		Open("UI Root/MainScene/button_Smity", "SmithyScene");
		Click("UI Root/Smithy/Compose");
		UnityHost.Frames(2);

		Click("UI Root/Smithy/ComposePanel/QuickBuy");
		Click("UI Root/FastCart/OK");
		UnityHost.Run(1);
		// After a second there is no success tip, and neither side's diamonds or bag have changed.
		Assert.False(Tip("购买成功"));
		Assert.Equal(5, BaseAttributes.Diamond);
		Assert.Equal(5, role.Diamonds);
		Assert.Empty(role.Bag);
	}

	[Fact]
	public void AVipPackageIsPaidWithDiamondsAndAddsItsDaysAndTheGiftOfTheLevel()
	{
		// The role starts at VIP level 1 with 100 VIP exp.
		var role = session.EnterMainScene("Noble", r => { r.Diamonds = 200; r.VipLevel = 1; r.VipExp = 100; });
		Open("UI Root/MainScene/button_Prize", "VIPScene");
		Assert.Equal("1", Text("UI Root/VIP/lb_VIPLevel"));

		Click("UI Root/VIP/bagV1");
		Click("UI Root/VIP/Exchange");
		Until(() => Tip("兑换成功"));
		Assert.Equal("7", Text("UI Root/VIP/lb_VIPTimeRemain"));
		Assert.Equal(102, BaseAttributes.Diamond);
		Assert.Equal(198, BaseAttributes.VIPExp);
		// The package takes 98 diamonds (200 → 102) and adds the same 98 to the VIP exp (100 →
		// 198), plus 7 days.
		Assert.Equal((102, 198, 7), (role.Diamonds, role.VipExp, role.VipTimeLeft));
		Assert.Equal(("FPI", 20), role.Bag.Select(i => (i.Kind, i.Type)).Single());
	}

	[Fact]
	public void AVipPackageIsRefusedToARoleWithoutVip()
	{
		var newcomer = session.EnterMainScene("Newcomer", r => r.Diamonds = 300);
		Open("UI Root/MainScene/button_Prize", "VIPScene");
		Click("UI Root/VIP/bagV1");
		Click("UI Root/VIP/Exchange");
		Until(() => Tip("兑换出现问题,请联系客服人员!"));
		// At VIP level 0 the server refuses, and diamonds, days and bag stay as they were.
		Assert.Equal((300, 0, 0), (newcomer.Diamonds, newcomer.VipTimeLeft, newcomer.VipLevel));
		Assert.Empty(newcomer.Bag);
	}

	[Fact]
	public void ARechargeOnTheDChannelIsNeverPaidAndAddsNoDiamonds()
	{
		var role = session.EnterMainScene("Payer", r => r.Diamonds = 50);
		Click("DontDestroyUI/UpButtons/Pay");
		Click("DontDestroyUI/PayPanel/Pay");
		var pay = UnityHost.AndroidCalls.Single(c => c.Member == "pay_D");
		// The payment goes to the Android side's pay_D with the price 6 and the package's label.
		Assert.Equal(new object[] { 6f, "60钻石" }, pay.Args.Take(2));
		// PostTime is 1 while the recharge waits for an answer.
		Assert.Equal(1, PayPanelController.PostTime);

		// Five seconds and a scene change later, PostTime is back to 0 and the 50 diamonds are
		// unchanged.
		UnityHost.Run(5);
		Open("UI Root/MainScene/button_Prize", "VIPScene");
		Until(() => PayPanelController.PostTime == 0);
		Assert.Equal(50, BaseAttributes.Diamond);
		Assert.Equal(50, role.Diamonds);
	}
}
