// The treasure hunt (TreasureHuntScene): the tiers' tables from the web API stand-in, a draw over Photon from the same
// table, its price and its prize in the role's purse and bag.
using System;
using System.Linq;
using LocalServers;
using UnityEngine;
using Xunit;

public class TreasureHuntTests : IDisposable
{
	readonly Session session = new Session();

	public void Dispose() { session.Dispose(); }

	// Rolls the given numbers in turn, then the last again: of the first tier's weights (30, 10, 15, 20, 15, 10), 45
	// is its third row's and 95 its last's.
	sealed class Roll : System.Random
	{
		readonly int[] numbers;
		int next;
		public Roll(params int[] numbers) { this.numbers = numbers; }
		public override int Next(int maxValue) { return numbers[Math.Min(next++, numbers.Length - 1)]; }
	}

	static TreasureHuntRightController Panel { get { return TreasureHuntRightController.mInstance; } }

	// The main scene's treasure button, until the first tier's cards are dealt and the draw button is free again.
	static void Open()
	{
		Session.Click("UI Root/MainScene/button_Choujiang");
		Session.Until(() => Application.loadedLevelName == "TreasureHuntScene");
		var first = GameObject.Find("UI Root/Right/Items/Item1").GetComponent<TreasureHuntItemController>();
		Session.Until(() => first.data != null);
		UnityHost.Run(1);
	}

	[Fact]
	public void ADrawTakesItsGoldAndItsPrizeReachesTheBag()
	{
		session.Servers.Photon.Random = new Roll(45, 95);
		var role = session.EnterMainScene("Hero", r => r.Gold = 1000);
		Open();
		Assert.Equal("1000", GameObject.Find("UI Root/Right/Gold").GetComponent<UILabel>().text);

		Session.Click("UI Root/Right/OK");
		Assert.Equal(500, BaseAttributes.Gold);
		Session.Until(() => PhotonNetwork.TreasureHuntID == 3);
		UnityHost.Run(1);
		Session.Click("UI Root/Right/Items/Item6");
		Session.Until(() => TextTip.mInstance.label.gameObject.activeSelf);
		Assert.Equal("恭喜您获得了:力量宝石 *1", TextTip.mInstance.label.text);
		UnityHost.Run(1);
		Assert.Equal("I_GS_STR", GameObject.Find("UI Root/Right/Items/Item6/ICO").GetComponent<UIFilledSprite>().spriteName);

		Assert.Equal(500, role.Gold);
		var gem = role.Bag.Single();
		Assert.Equal(("GSI", 1, 1), (gem.Kind, gem.Type, gem.Count));
		var held = ItemsInfo.items_Stone.Single(i => i != null);
		Assert.Equal((gem.ID, "力量宝石", 1), (held.ID, held.name, held.count));

		// The last row of the tier: five horns.
		Session.Click("UI Root/Right/OK");
		Session.Until(() => role.Bag.Count == 2);
		var horns = role.Bag.Last();
		Assert.Equal(("FPI", 19, 5), (horns.Kind, horns.Type, horns.Count));
		Session.Until(() => ItemsInfo.items_Stone.Any(i => i != null && i.ID == horns.ID));
		Assert.Equal(0, role.Gold);
		Assert.Empty(UnityHost.Errors);
	}

	// Of the second tier's weights (30, 10, 15, 15, 15, 15), 90 is the last row's: the double-exp card, read at once.
	[Fact]
	public void ADoubleExpCardPrizeStartsTheDoubleExp()
	{
		session.Servers.Photon.Random = new Roll(90);
		var role = session.EnterMainScene("Hero", r => r.Gold = 5000);
		Open();
		Session.Click("UI Root/Left/Intermediate");
		UnityHost.Run(1);
		Session.Click("UI Root/Right/OK");
		Session.Until(() => PhotonNetwork.TreasureHuntID == 12);
		Session.Until(() => GameTimer.mInstance.IsDoubleExpTimerRun);
		Assert.True(role.DoubleExpEnd > DateTime.Now.AddMinutes(59));
		Assert.Empty(UnityHost.Errors);
	}

	[Fact]
	public void TooLittleGoldForTheTierDrawsNothing()
	{
		var role = session.EnterMainScene("Hero", r => r.Gold = 4999);
		Open();
		Session.Click("UI Root/Left/Intermediate");
		UnityHost.Run(1);
		Session.Click("UI Root/Right/OK");

		Assert.Equal("金币不足!", TextTip.mInstance.label.text);
		Assert.Equal(1, Panel.RunIndex);
		UnityHost.Run(1);
		Assert.Equal(4999, role.Gold);
		Assert.Equal(4999, BaseAttributes.Gold);
	}
}
