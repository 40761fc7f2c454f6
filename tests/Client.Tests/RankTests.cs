// The rank lists (RankScene) of the roles the web API stand-in holds: the top three rows and the rest of the list, the
// kind and period tabs, and a row that opens its player's card.
using System;
using UnityEngine;
using Xunit;

public class RankTests : IDisposable
{
	readonly Session session = new Session();

	public void Dispose() { session.Dispose(); }

	const string list = "Camera/Panel/Anchor/Panel-ClipView/Grid/";

	static string Row(int n, string part) { return GameObject.Find(list + "Button" + n + "/" + part).GetComponent<UILabel>().text; }

	[Fact]
	public void TheListsRankTheRolesAndARowOpensItsPlayersCard()
	{
		var names = new[] { "Ann", "Bea", "Cid", "Dan" };
		for (int i = 0; i < names.Length; i++)
		{
			var role = session.Web.AddRole(session.Web.AddAccount("AD", "20" + i), names[i], 1);
			role.Power = 10 * (i + 1);
			role.Gold = 1000 - 100 * i;
		}
		session.EnterMainScene("Hero", r => { r.Power = 25; r.Gold = 50; });
		Session.Click("UI Root/MainScene/button_Ranking");
		Session.Until(() => GameObject.Find(list + "Button5") != null);
		UnityHost.Step();

		// Fighting capacity, from the top: three special rows, then Button4 and the rows copied from it.
		Assert.Equal(new[] { "Dan", "Cid", "Hero", "Bea", "Ann" }, Array.ConvertAll(new[] { 1, 2, 3, 4, 5 }, n => Row(n, "Name")));
		Assert.Equal("40", Row(1, "Value"));
		Assert.Equal("5th", Row(5, "No"));

		Session.Click("Camera/Panel/Anchor/Rank/singleG");
		Session.Click("Camera/Panel/Anchor/Rank/weekRank");
		Assert.Equal(new[] { "Ann", "Bea", "Cid", "Dan", "Hero" }, Array.ConvertAll(new[] { 1, 2, 3, 4, 5 }, n => Row(n, "Name")));
		Assert.Equal("50", Row(5, "Value"));

		Session.Click(list + "Button2");
		Session.Click("Camera/Panel/Anchor/Tips/Profile");
		var card = GameObject.Find("DontDestroyUI/PlayerShow/label_NeckName").GetComponent<UILabel>();
		Session.Until(() => card.text == "Bea");
		Assert.Empty(UnityHost.Errors);
	}
}
