// Stand-in for the game's web API server (not rebuilt): the dungeons' calls. A role's energy opens a dungeon, a
// won dungeon spends it and gives its exp (the game table FBReward), and each card flipped at its end gives the
// card's reward of that table, the second and third flips paid in diamonds.
using System;
using System.Collections.Specialized;
using System.Linq;

namespace LocalServers
{
	public sealed partial class WebApiServer
	{
		// PI = role ID. The role's energy; "0" for no such role.
		string CheckEnergy(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			return role == null ? "0" : role.Energy.ToString();
		}

		// PI = the players' role IDs, comma separated, FBI = the dungeon, NE = the energy it costs. Each role spends
		// the energy (down to 0) and gets the dungeon's exp shared among the players (as the client counts it). "1", or
		// "0" for no such dungeon.
		string PVEBalance(NameValueCollection form)
		{
			int.TryParse(form["FBI"], out int dungeon);
			int.TryParse(form["NE"], out int energy);
			var reward = Rows("FBR").Find(r => Number(r, "FBI") == dungeon);
			if (reward == null) return "0";
			var roles = (form["PI"] ?? "").Split(',').Select(RoleOf).Where(r => r != null).ToList();
			foreach (var role in roles)
			{
				role.Energy = Math.Max(0, role.Energy - energy);
				role.Exp += ExpEarned(role, Number(reward, "ER") / roles.Count);
			}
			return "1";
		}

		// PI = role ID, FBI = the dungeon, BI = the card (an entry of the dungeon's reward list, "Gold:amount" or
		// "Type:table ID"), DM = the diamonds a second or third flip costs. "-1": too few diamonds, nothing taken;
		// else "bagItemId,itemType,typeId" of the item put in the bag, or "0,12,amount" for gold.
		string PVETakeBrand(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			int.TryParse(form["FBI"], out int dungeon);
			int.TryParse(form["BI"], out int card);
			int.TryParse(form["DM"], out int price);
			var reward = Rows("FBR").Find(r => Number(r, "FBI") == dungeon);
			string[] entries = reward == null ? new string[0] : reward["R"].GetString().Split(';');
			if (role == null || card < 0 || card >= entries.Length) return "-1";
			if (!Pay(role, 0, price, 0)) return "-1";
			string[] entry = entries[card].Split(':');
			int id = int.Parse(entry[1]);
			if (entry[0] == "Gold")
			{
				role.Gold += id;
				return "0,12," + id;
			}
			// The reward list names equipment "Equip" and gems "Gemstone"; the store's goods say "Equipment", "GemStone".
			var good = goods.First(g => g.Group.Equals(entry[0] == "Equip" ? "Equipment" : entry[0], StringComparison.OrdinalIgnoreCase));
			var row = TableRow(good.Table, id);
			int days = good.Kind == "WI" || good.Kind == "EI" ? Number(row, "ET") : -5;
			return PutInBag(role, good.Kind, id, 1, days).ID + "," + good.ItemType + "," + id;
		}
	}
}
