// Stand-in for the game's web API server (not rebuilt): the smithy's calls (an urber stone composed onto gear and taken
// off, gems inlaid and taken out, four like items smelted into one), at the chances and prices the client shows, from
// the game tables (the stones' melting rates, the gems' prices, the Formulas). The role's items and gold change as the
// client reads each reply; a roll of Random decides a compose or a smelt.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace LocalServers
{
	public sealed partial class WebApiServer
	{
		// What decides a compose or a smelt: it succeeds when NextDouble falls under its chance.
		public Random Random = new Random();
		// The stats by which a stone's row of the next level is the same kind of stone.
		static readonly string[] statKeys = { "STR", "DEX", "VIT", "LUC", "CRP", "CDP", "DRA", "AD", "DEF", "DAM" };

		// PlayerID, ItemID the gear's bag ID, FunctionalPropsID the combine water's and UrberStoneID the urber stone's table
		// IDs. A water is used up; when the roll falls under the chance the client shows (formula 7 of the stone's melting
		// rate, a * rate + b, and the VIP melting rate), the stone goes onto the gear. "1" done; "0" failed, or the role
		// lacks the gear, the water or the stone and nothing is taken.
		string Combining(NameValueCollection form)
		{
			var role = RoleOf(form["PlayerID"]);
			var gear = GearOf(role, form["ItemID"]);
			var water = gear == null ? null : role.Bag.Find(i => i.Kind == "FPI" && i.Type.ToString() == form["FunctionalPropsID"]);
			var stone = gear == null ? null : role.Bag.Find(i => i.Kind == "USI" && i.Type.ToString() == form["UrberStoneID"]);
			if (water == null || stone == null) return "0";
			float[] f = Formula(7);
			Take(role, water, 1);
			if (Random.NextDouble() >= MeltingRate("US", stone.Type) * f[0] + f[1] + role.VipMeltingRate) return "0";
			Take(role, stone, 1);
			gear.Rune = stone.Type.ToString();
			return "1";
		}

		// PlayerID, U_ItemID the gear's bag ID, T_UrberStoneID the stone on it. The fee, formula 9 of the stone's melting
		// rate in floats as the client counts it, is paid in gold and the stone goes back into the bag. The reply is the
		// fee; "-1" too little gold or no such stone on the gear, and nothing is taken.
		string RemoveUrberStone(NameValueCollection form)
		{
			var role = RoleOf(form["PlayerID"]);
			var gear = GearOf(role, form["U_ItemID"]);
			if (gear == null || gear.Rune == "0" || gear.Rune != form["T_UrberStoneID"]) return "-1";
			float rate = MeltingRate("US", int.Parse(gear.Rune));
			float[] f = Formula(9);
			int fee = Convert.ToInt32(f[0] * f[1] * (float)Math.Pow(f[2] + rate * f[3], f[4] / (rate + f[5])));
			if (!Pay(role, fee, 0, 0)) return "-1";
			PutInBag(role, "USI", int.Parse(gear.Rune), 1, -5);
			gear.Rune = "0";
			return fee.ToString();
		}

		// PlayerID, ItemID the gear's bag ID, GemStone1Id to GemStone6Id the gems (table IDs, "0" none) for its six
		// sockets. A gem of each leaves the bag for its socket. "1"; "0" when the role lacks the gear or the gems, or a
		// socket is taken or past the holes of the gear's colour, and nothing changes.
		string InlayGemStone(NameValueCollection form)
		{
			var role = RoleOf(form["PlayerID"]);
			var gear = GearOf(role, form["ItemID"]);
			if (gear == null) return "0";
			string[] gems = gear.Gems.Split('&');
			int holes = Number(TableRow("AIC", Number(GearRow(gear), "CI")), "GH");
			var wanted = new List<(int Socket, int Type)>();
			for (int socket = 0; socket < gems.Length; socket++)
			{
				string id = form["GemStone" + (socket + 1) + "Id"];
				int type;
				if (id == null || id == "0") continue;
				if (socket >= holes || gems[socket] != "0" || !int.TryParse(id, out type)) return "0";
				wanted.Add((socket, type));
			}
			if (wanted.Count == 0 || wanted.GroupBy(w => w.Type).Any(g => (Gem(role, g.Key)?.Count ?? 0) < g.Count())) return "0";
			foreach (var (socket, type) in wanted)
			{
				Take(role, Gem(role, type), 1);
				gems[socket] = type.ToString();
			}
			gear.Gems = string.Join("&", gems);
			return "1";
		}

		// PlayerID, ItemID the gear's bag ID, GemStonePos the socket (0 to 5). The fee, by formula 26 a&b&c the gem's gold
		// price × a^colour × (level + 1) / b^(colour - c) as the client counts it, is paid in gold and the gem goes back into
		// the bag. The reply is the fee; "0" too little gold or no gem there, and nothing is taken.
		string RemoveGemStone(NameValueCollection form)
		{
			var role = RoleOf(form["PlayerID"]);
			var gear = GearOf(role, form["ItemID"]);
			int socket;
			string[] gems = gear == null ? null : gear.Gems.Split('&');
			if (gems == null || !int.TryParse(form["GemStonePos"], out socket) || socket < 0 || socket >= gems.Length || gems[socket] == "0") return "0";
			float[] f = Formula(26);
			int color = Number(GearRow(gear), "CI");
			int fee = Convert.ToInt32(Number(TableRow("GS", int.Parse(gems[socket])), "GP") * Math.Pow(f[0], color) * (gear.Level + 1) / Math.Pow(f[1], color - f[2]));
			if (!Pay(role, fee, 0, 0)) return "0";
			PutInBag(role, "GSI", int.Parse(gems[socket]), 1, -5);
			gems[socket] = "0";
			gear.Gems = string.Join("&", gems);
			return fee.ToString();
		}

		// PI, I1I to I4I the bag IDs of four like meltable weapons, equipment, power-up stones, gems or urber stones (a
		// stack's ID once for each piece of it). The fee the client shows is paid in gold. Gear: chance by formula 3 of
		// the levels, the first piece's colour and level needed, with the VIP melting rate; fee by formula 5 of that
		// chance and the income of its level in PlayerLevelGrowth. Stones: chance the four melting rates; fee by formula 6.
		// When a roll falls under the chance and the VIP melting rate (which the client adds to what it shows), or the
		// client marks the smelt a tutorial's (MS 1), the four are used up and one comes back a level up: gear the same
		// piece at the highest level of the four + 1 (at most its colour's), a stone the row of the next level of its
		// kind. The reply is {W|E|PUS|GS|US: [{P chance, M fee, ID, TID, IL, ETR}]}; "0,<chance>" when the roll fails or
		// the tables hold no next level, and the four stay; "0" without the items, unlike ones or too little gold, and
		// nothing is taken.
		string Smelting(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			if (role == null) return "0";
			var items = new[] { "I1I", "I2I", "I3I", "I4I" }.Select(key => ItemOf(role, form[key])).ToList();
			if (items.Any(i => i == null) || items.Select(i => (i.Kind, i.Type)).Distinct().Count() != 1
				|| items.GroupBy(i => i).Any(g => g.Key.Count < g.Count())) return "0";
			var first = items[0];
			if (!new[] { "WI", "EI", "PUSI", "GSI", "USI" }.Contains(first.Kind)) return "0";
			string table = goods.First(g => g.Kind == first.Kind).Table;
			var row = TableRow(table, first.Type);
			if (Number(row, "M") != 1) return "0";
			bool gear = first.Kind == "WI" || first.Kind == "EI";
			float rate, cost;
			if (gear)
			{
				float[] r = Formula(3), c = Formula(5);
				int color = Number(row, "CI"), unlock = Number(row, "UL");
				rate = r[0] * (float)Math.Pow(r[1], items.Sum(i => i.Level)) * (float)Math.Pow(r[2], color) * (float)Math.Pow(r[3], (unlock + (color - r[4]) * r[5]) / r[6]) + role.VipMeltingRate;
				cost = Number(TableRow("PLG", unlock + color - 1), "TI") * (float)Math.Pow(c[0], unlock + color - c[1]) * c[2] * c[3] * rate / (float)Math.Pow(c[4], c[5] - color) / c[6] + (unlock + color - c[7]) * c[8];
			}
			else
			{
				float[] c = Formula(6);
				float melting = MeltingRate(table, first.Type);
				rate = melting + melting + melting + melting;
				cost = c[0] * c[1] * (float)Math.Pow(c[2], c[3] / melting);
			}
			int fee = (int)cost;
			if (!Pay(role, fee, 0, 0)) return "0";
			string chance = rate.ToString(CultureInfo.InvariantCulture);
			var next = gear ? row : NextLevel(table, row);
			if (next == null || form["MS"] != "1" && Random.NextDouble() >= rate + role.VipMeltingRate) return "0," + chance;
			foreach (var item in items) Take(role, item, 1);
			var made = gear ? PutInBag(role, first.Kind, first.Type, 1, Number(row, "ET")) : PutInBag(role, first.Kind, Number(next, "ID"), 1, -5);
			var reply = new Dictionary<string, object> { { "P", chance }, { "M", fee }, { "ID", made.ID }, { "TID", made.Type } };
			if (gear)
			{
				made.Level = Math.Min(items.Max(i => i.Level) + 1, Number(TableRow("AIC", Number(row, "CI")), "ML"));
				reply["IL"] = made.Level;
				reply["ETR"] = made.DaysLeft;
			}
			return Json(new Dictionary<string, object> { { first.Kind == "WI" ? "W" : first.Kind == "EI" ? "E" : table, new[] { reply } } });
		}

		// The row of the next level (PUSL, GSL, USL) of a stone's table with the same stats; null when the tables hold none.
		Dictionary<string, JsonElement> NextLevel(string table, Dictionary<string, JsonElement> row)
		{
			string level = table + "L";
			return Rows(table).Find(r => Number(r, level) == Number(row, level) + 1
				&& statKeys.Where(row.ContainsKey).All(k => (r[k].GetDouble() != 0) == (row[k].GetDouble() != 0)));
		}

		// The role's weapon or piece of equipment of that bag ID, or null.
		static BagItem GearOf(Role role, string id)
		{
			var item = role == null ? null : ItemOf(role, id);
			return item != null && (item.Kind == "WI" || item.Kind == "EI") ? item : null;
		}

		Dictionary<string, JsonElement> GearRow(BagItem gear)
		{
			return TableRow(gear.Kind == "WI" ? "W" : "EQ", gear.Type);
		}

		static BagItem Gem(Role role, int type)
		{
			return role.Bag.Find(i => i.Kind == "GSI" && i.Type == type);
		}

		// A stone's melting rate (MR), as the client holds it.
		float MeltingRate(string table, int type)
		{
			return (float)TableRow(table, type)["MR"].GetDouble();
		}

		// The coefficients of a formula of the Formulas table, "a&b&...".
		float[] Formula(int id)
		{
			return TableRow("F", id)["FKW"].GetString().Split('&').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
		}
	}
}
