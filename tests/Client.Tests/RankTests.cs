// The rank lists (RankScene) of the roles the web API stand-in holds: the top three rows and the rest of the list, the
// kind and period tabs, a row that opens its player's card, and a fresh server's empty lists.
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
			role.Level = 10 * (i + 1);
			role.Gold = 1000 - 100 * i;
		}
		session.EnterMainScene("Hero", r => { r.Damage = 400; r.Gold = 50; });
		Session.Click("UI Root/MainScene/button_Ranking");
		Session.Until(() => GameObject.Find(list + "Button5") != null);
		UnityHost.Step();

		// Fighting capacity, from the top: three special rows, then Button4 and the rows copied from it.
		Assert.Equal(new[] { "Hero", "Dan", "Cid", "Bea", "Ann" }, Array.ConvertAll(new[] { 1, 2, 3, 4, 5 }, n => Row(n, "Name")));
		// The bag's total: 4 x (5 + level) of the base figures x the damage / 100 (formula 18). Hero's 400 base damage
		// is 428 at level 1, Dan's 10 is 18 at level 40 (formula 14).
		Assert.Equal(new[] { "102", "32" }, new[] { Row(1, "Value"), Row(2, "Value") });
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

	// A fresh server has no role at the first player's sign-in: its answer "0" leaves no lists and no number one.
	[Fact]
	public void TheFirstPlayersRankSceneOpensWithEmptyLists()
	{
		session.Web.NewRoleCourse = "30";
		session.ChooseServer("1001", "Alice");
		Session.Until(() => Application.loadedLevelName == "CreateNewRoleScene");
		UnityHost.Step();
		Session.Type("UI Root/CreateNewRole/NameInput", "Hero");
		Session.Click("UI Root/CreateNewRole/Submit");
		Session.Until(() => Application.loadedLevelName == "MainScene");
		UnityHost.Step();
		Assert.Equal("", Session.Text("UI Root/MainScene/label_no1Name"));

		Session.Click("UI Root/MainScene/button_Ranking");
		Session.Until(() => Application.loadedLevelName == "RankScene");
		UnityHost.Step();
		Assert.Null(GameObject.Find(list + "Button1"));
		Assert.True(UnityHost.Errors.Count == 0, string.Join("\n", UnityHost.Errors));
	}
}
