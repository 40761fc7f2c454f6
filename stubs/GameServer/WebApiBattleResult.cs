// Stand-in for the game's web API server (not rebuilt): a room battle's result. The role gets the gold, shells, exp
// and item of the card it flipped, worked out as the result screen shows them from the game table PlayerLevelGrowth
// (the per-round income and exp of the other side's average level); guild bonuses are not held.
using System;
using System.Collections.Specialized;
using System.Globalization;

namespace LocalServers
{
	public sealed partial class WebApiServer
	{
		// The share of the per-round income that each gold card (R 1 to 5) gives.
		static readonly double[] cardGold = { 0, 0.05, 0.10, 0.15, 0.20, 0.25 };

		// PI = role ID, W = 1 won or 0 lost, AL = the other side's average level, R = the card (1-5 gold, 6 and 7 a
		// power-up stone of level 1 and 2, 8 a shell), PC = the players of the battle, MAG = the exp multiplier.
		// The role gets the card's gold and the round's (all of it for a win, a fifth for a loss; at least 1), the
		// card's shell or stone, and the round's exp (a fifth for a loss) times MAG, rising in level as the exp
		// reaches each level's total. "0": no such role or level; else the new stone's bag item ID, or "1".
		string PVPBalance(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			int.TryParse(form["AL"], out int level);
			var growth = TableRow("PLG", level);
			if (role == null || growth == null) return "0";
			bool won = form["W"] == "1";
			int.TryParse(form["R"], out int card);
			int.TryParse(form["PC"], out int players);
			double.TryParse(form["MAG"], NumberStyles.Float, CultureInfo.InvariantCulture, out double mag);
			double scale = Math.Pow(1.5, players / 2 - 1);
			int income = Number(growth, "PRI");
			int additionGold = Convert.ToInt32(income * scale);
			int gold = card >= 1 && card <= 5 ? Math.Max(1, Convert.ToInt32(income * cardGold[card])) : 0;
			gold += won ? additionGold : (int)(additionGold * 0.2f);
			role.Gold += Math.Max(gold, 1);
			if (card == 8) role.Shells++;
			role.Exp += (int)(mag * Convert.ToInt32((won ? 1 : 0.2f) * Number(growth, "PRE") * scale));
			for (var row = TableRow("PLG", role.Level); row != null && role.Level < 60 && role.Exp >= Number(row, "TE"); row = TableRow("PLG", role.Level))
				role.Level++;
			return card == 6 || card == 7 ? PutInBag(role, "PUSI", card - 5, 1, -5).ID.ToString() : "1";
		}
	}
}
