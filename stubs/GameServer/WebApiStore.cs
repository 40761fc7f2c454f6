// Stand-in for the game's web API server (not rebuilt): the store, the VIP packages and the balance a payment
// refreshes. Prices and the VIP growth come from the game tables the client reads too (InitInfo.json); the role's
// money and bag change as the client reads each reply.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace LocalServers
{
	public sealed partial class WebApiServer
	{
		// The game tables, InitInfo.json.
		public string TablesFile;

		// Each item group Store/Buy names: its table, its bag group (as GetBaggage names it) and the item type the
		// client adds it as.
		static readonly (string Group, string Table, string Kind, int ItemType)[] goods =
		{
			("Weapon", "W", "WI", 0), ("Equipment", "EQ", "EI", 1), ("PowerUpStone", "PUS", "PUSI", 3), ("GemStone", "GS", "GSI", 4),
			("UrberStone", "US", "USI", 6), ("LuckCharm", "LC", "LCI", 7), ("SpecialProps", "SP", "SPI", 11), ("FunctionalProps", "FP", "FPI", 14),
		};
		// The price key of each buy type: 1 gold, 2 diamonds, 3 shells.
		static readonly string[] priceKeys = { null, "GP", "DP", "SP" };
		// The VIP packages 1 to 3: their price in diamonds and the VIP days they add, as the VIP scene sells them.
		static readonly int[] vipPrices = { 98, 278, 498 }, vipDays = { 7, 21, 42 };

		// Each table, JSONH packed ([key count, keys..., each row's values]), as rows of key and value; read at first use.
		Dictionary<string, List<Dictionary<string, JsonElement>>> tables;

		// PI = role ID; one key per item group ("Weapon", "Equipment", ...) = "id&count&buyType,...". "0": no such role
		// or item, or too little money, and nothing is taken; else the money is taken, the items are put in the bag and
		// the reply is [{B: "itemType&itemId&typeId&count,..."}], one entry a weapon or piece of equipment.
		string Buy(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			if (role == null) return "0";
			var lines = new List<(int Good, Dictionary<string, JsonElement> Row, int Count)>();
			var cost = new int[4];
			for (int g = 0; g < goods.Length; g++)
			{
				if (string.IsNullOrEmpty(form[goods[g].Group])) continue;
				foreach (string entry in form[goods[g].Group].Split(','))
				{
					int[] n = entry.Split('&').Select(s => int.TryParse(s, out int v) ? v : -1).ToArray();
					var row = n.Length == 3 ? TableRow(goods[g].Table, n[0]) : null;
					if (row == null || n[1] < 1 || n[2] < 1 || n[2] > 3) return "0";
					cost[n[2]] += Number(row, priceKeys[n[2]]) * n[1];
					lines.Add((g, row, n[1]));
				}
			}
			if (lines.Count == 0 || !Pay(role, cost[1], cost[2], cost[3])) return "0";
			var bought = new List<string>();
			foreach (var (g, row, count) in lines)
			{
				var good = goods[g];
				int type = Number(row, "ID");
				int itemType = ItemType(good.Kind, type);
				if (good.Kind == "WI" || good.Kind == "EI")
					for (int i = 0; i < count; i++)
						bought.Add(itemType + "&" + PutInBag(role, good.Kind, type, 1, Number(row, "ET")).ID + "&" + type + "&1");
				else
					bought.Add(itemType + "&" + PutInBag(role, good.Kind, type, count, -5).ID + "&" + type + "&" + count);
			}
			return Json(new[] { new Dictionary<string, object> { { "B", string.Join(",", bought) } } });
		}

		// PI = role ID, BN = the package (1 to 3), paid with diamonds. "itemId,meltingRate": itemId is the package's gift
		// box for the role's VIP level (FunctionalProps 20 to 28), put in the bag, and the VIP days are added; 0 when the
		// role has no VIP level yet, too few diamonds or there is no such package, and nothing is taken.
		string BuyVIP(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			if (role == null) return "0,0";
			string rate = "," + role.VipMeltingRate.ToString(CultureInfo.InvariantCulture);
			int bag;
			if (!int.TryParse(form["BN"], out bag) || bag < 1 || bag > 3 || role.VipLevel < 1 || role.VipLevel > 3) return "0" + rate;
			int gift = 20 + (bag - 1) * 3 + role.VipLevel - 1;
			if (TableRow("FP", gift) == null || !Pay(role, 0, vipPrices[bag - 1], 0)) return "0" + rate;
			role.VipTimeLeft += vipDays[bag - 1];
			return PutInBag(role, "FPI", gift, 1, -5).ID + rate;
		}

		// PI = role ID. The role's money and exp as the server holds them, [{G, D, S, EXP}] (the client cuts off the
		// brackets); a payment adds diamonds only once its channel reports it paid.
		string GetUCOrder(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			if (role == null) return "0";
			return Json(new[] { new Dictionary<string, object> { { "G", role.Gold }, { "D", role.Diamonds }, { "S", role.Shells }, { "EXP", role.Exp } } });
		}

		// The item type the client adds an item of that bag group and table ID as. The bag's reader takes functional
		// props 1 and 2 as an explosion stone and a combine water.
		static int ItemType(string kind, int type)
		{
			if (kind == "FPI" && (type == 1 || type == 2)) return type == 1 ? 5 : 2;
			return goods.First(g => g.Kind == kind).ItemType;
		}

		// Puts an item of the tables into the role's bag: group kind ("WI", "EI", "LCI", ... as GetBaggage names them),
		// table ID type. A weapon or piece of equipment is an item of its own that lasts days (-5: for ever); the other
		// groups stack, count more on the role's stack of that item. The item it went into.
		BagItem PutInBag(Role role, string kind, int type, int count, int days)
		{
			var item = kind == "WI" || kind == "EI" ? null : role.Bag.Find(i => i.Kind == kind && i.Type == type);
			if (item == null)
			{
				item = new BagItem { ID = ++lastId, Kind = kind, Type = type, Count = 0, DaysLeft = days };
				role.Bag.Add(item);
			}
			item.Count += count;
			return item;
		}

		// Takes the money if the role holds all of it; false, and nothing taken, if not. Diamonds spent raise the VIP exp,
		// and the VIP level goes up while the exp reaches the VIPGrowth row of the level and a row above it is there.
		bool Pay(Role role, int gold, int diamonds, int shells)
		{
			if (gold > role.Gold || diamonds > role.Diamonds || shells > role.Shells) return false;
			role.Gold -= gold;
			role.Diamonds -= diamonds;
			role.Shells -= shells;
			role.VipExp += diamonds;
			while (TableRow("VG", role.VipLevel + 1) != null && Number(TableRow("VG", role.VipLevel), "TE") <= role.VipExp) role.VipLevel++;
			return true;
		}

		// The table's row of that ID, or null.
		Dictionary<string, JsonElement> TableRow(string table, int id)
		{
			return Rows(table).Find(row => Number(row, "ID") == id);
		}

		// Every row of a game table (none for a table the file doesn't hold).
		List<Dictionary<string, JsonElement>> Rows(string table)
		{
			if (tables == null)
			{
				tables = new Dictionary<string, List<Dictionary<string, JsonElement>>>();
				foreach (var t in JsonDocument.Parse(File.ReadAllText(TablesFile)).RootElement.EnumerateObject())
				{
					var v = t.Value.EnumerateArray().ToList();
					int n = v[0].GetInt32();
					var rows = new List<Dictionary<string, JsonElement>>();
					for (int r = 1 + n; r + n <= v.Count; r += n)
						rows.Add(Enumerable.Range(0, n).ToDictionary(k => v[1 + k].GetString(), k => v[r + k]));
					tables[t.Name] = rows;
				}
			}
			return tables.TryGetValue(table, out var list) ? list : new List<Dictionary<string, JsonElement>>();
		}

		static int Number(Dictionary<string, JsonElement> row, string key)
		{
			return (int)row[key].GetDouble();
		}
	}
}
