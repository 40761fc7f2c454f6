// Stand-in for the game's web API server (not rebuilt): the bag's calls (gear put on and taken off, items sold and
// renewed, boxes, the energy potion, the special props and the double-exp book used) and the role's energy and timed
// boosts that the profile reports. Prices, boosts and box contents come from the game tables (InitInfo.json); the
// role's bag, money, energy and boosts change as the client reads each reply.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace LocalServers
{
	public sealed partial class Role
	{
		public DateTime EnergyTime = DateTime.Now;  // LD: when the energy was last counted
		public DateTime DoubleExpEnd;                // DETR is the time left till then
		public int ExtraMobility;                    // EM, while ExtraMobilityEnd is ahead
		public int ExtraMobilityItem;                // EMII: the special prop (table ID) that gave it
		public DateTime ExtraMobilityEnd;            // EMTR is the time left till then
	}

	public sealed partial class WebApiServer
	{
		// The gold a gold box (a functional prop of detail "1") holds and the energy a potion (detail "2") gives.
		public int GoldBoxGold = 1000, PotionEnergy = 30;
		// Energy below this comes back by itself, a point each 5 minutes.
		const int fullEnergy = 100;
		// The bag group of each kind a box's contents name.
		static readonly Dictionary<string, string> boxKinds = new Dictionary<string, string>
		{
			{ "Equip", "EI" }, { "Weapon", "WI" }, { "GenStone", "GSI" }, { "PowerUpStone", "PUSI" }, { "FunctionalProps", "FPI" },
			{ "SpecialProps", "SPI" }, { "UrberStone", "USI" }, { "LuckCharm", "LCI" },
		};

		// PI = role ID; II the items put on, UII those taken off (comma lists of bag IDs; IT, UIT their types, 0 weapon,
		// 1 equipment). The role's weapons and equipment of those IDs are worn or not. "1"; "0" for no such role.
		string EquipAndUnsnatch(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			if (role == null) return "0";
			foreach (var (ids, worn) in new[] { (form["UII"], false), (form["II"], true) })
				foreach (string id in (ids ?? "").Split(','))
				{
					var item = ItemOf(role, id);
					if (item != null && (item.Kind == "WI" || item.Kind == "EI")) item.Equipped = worn;
				}
			return "1";
		}

		// PI, II the item's bag ID, M how many. They leave the bag and the role gets, for each, a tenth of its price in
		// gold (the first of its gold, shell and diamond prices that is set), as the client counts it. "1"; "0" when the
		// role holds no such item.
		string Sale(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			var item = role == null ? null : ItemOf(role, form["II"]);
			int count;
			if (item == null || !int.TryParse(form["M"], out count) || count < 1) return "0";
			count = Math.Min(count, item.Count);
			var row = TableRow(goods.First(g => g.Kind == item.Kind).Table, item.Type);
			role.Gold += new[] { "GP", "SP", "DP" }.Select(key => Number(row, key)).FirstOrDefault(price => price != 0) / 10 * count;
			Take(role, item, count);
			return "1";
		}

		// PI, II the gear's bag ID, D days: 7 cost its renewal fee (RNFG) in gold, 3 half of it, 1 a fifth, others
		// nothing, as the client counts it; the gear lasts D days more. "1"; "0" when the role holds no such weapon or
		// equipment or too little gold.
		string Renew(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			var item = role == null ? null : ItemOf(role, form["II"]);
			int days;
			if (item == null || item.Kind != "WI" && item.Kind != "EI" || !int.TryParse(form["D"], out days)) return "0";
			int fee = Number(GearRow(item), "RNFG");
			if (!Pay(role, days == 7 ? fee : days == 3 ? fee / 2 : days == 1 ? fee / 5 : 0, 0, 0)) return "0";
			item.DaysLeft += days;
			return "1";
		}

		// PI, II the box's bag ID; one box is used up. By the functional prop's detail (FPTD): "1" a gold box, the reply
		// is the gold it gave; "2" an energy potion, the reply is the role's energy after it; else the detail lists the
		// contents, "Kind:typeId*count;...", which go into the bag, and the reply is [{"0": ..., "1": ...}], for each
		// entry in turn what it gave as "bagId-typeId" ("&" between pieces of gear; the client cuts off the brackets).
		// "0" when the role holds no such box.
		string OpenBox(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			var box = role == null ? null : ItemOf(role, form["II"]);
			var row = box == null || box.Kind != "FPI" ? null : TableRow("FP", box.Type);
			if (row == null) return "0";
			string detail = row["FPTD"].GetString();
			string reply;
			if (detail == "1")
			{
				role.Gold += GoldBoxGold;
				reply = GoldBoxGold.ToString();
			}
			else if (detail == "2")
			{
				CountEnergy(role);
				role.Energy += PotionEnergy;
				reply = role.Energy.ToString();
			}
			else if (detail.Contains(':'))
			{
				var gave = new Dictionary<string, string>();
				foreach (string entry in detail.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] kind = entry.Split(':'), n = kind[1].Split('*');
					int type = int.Parse(n[0]), count = int.Parse(n[1]);
					var pieces = new List<string>();
					if (kind[0] == "Shell") role.Shells += count;
					else if (kind[0] == "Equip" || kind[0] == "Weapon")
						for (int i = 0; i < count; i++)
							pieces.Add(PutInBag(role, boxKinds[kind[0]], type, 1, Number(TableRow(kind[0] == "Equip" ? "EQ" : "W", type), "ET")).ID + "-" + type);
					else if (boxKinds.ContainsKey(kind[0]))
						pieces.Add(PutInBag(role, boxKinds[kind[0]], type, count, -5).ID + "-" + type);
					gave[gave.Count.ToString()] = pieces.Count == 0 ? "0-0" : string.Join("&", pieces);
				}
				reply = Json(new[] { gave });
			}
			else return "0";
			Take(role, box, 1);
			return reply;
		}

		// PI, II the special prop's bag ID. "-1" the role holds no such prop (the double-exp book is read with
		// Player/AddDoubleExp), "-3" it is another role's, "-2" an extra mobility still runs; else one prop is used up, its
		// VIT is the role's extra mobility for its ET hours, and the reply is that time, "hh:mm:ss".
		string OpenSpecialProps(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			if (role == null) return "-1";
			var item = ItemOf(role, form["II"]);
			if (item == null || item.Kind != "SPI" || item.Type == 1)
				return Roles.Exists(r => r != role && ItemOf(r, form["II"]) != null) ? "-3" : "-1";
			if (role.ExtraMobilityEnd > DateTime.Now) return "-2";
			var row = TableRow("SP", item.Type);
			var time = TimeSpan.FromHours(Number(row, "ET"));
			role.ExtraMobility = Number(row, "VIT");
			role.ExtraMobilityItem = item.Type;
			role.ExtraMobilityEnd = DateTime.Now + time;
			Take(role, item, 1);
			return time.ToString();
		}

		// PI, H how many double-exp books (special prop 1) to read: those the role holds, up to H, are used up, and each
		// adds its ET hours of double exp. The reply is the double exp left, as a TimeSpan ("d.hh:mm:ss").
		string AddDoubleExp(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			var books = role == null ? null : role.Bag.Find(i => i.Kind == "SPI" && i.Type == 1);
			int count;
			if (books != null && int.TryParse(form["H"], out count) && count > 0)
			{
				count = Math.Min(count, books.Count);
				var start = role.DoubleExpEnd > DateTime.Now ? role.DoubleExpEnd : DateTime.Now;
				role.DoubleExpEnd = start.AddHours(count * Number(TableRow("SP", 1), "ET"));
				Take(role, books, count);
			}
			return role == null ? "0" : Left(role.DoubleExpEnd);
		}

		// The time left till then, in whole seconds, as a TimeSpan string; "00:00:00" when it is past.
		static string Left(DateTime end)
		{
			var left = end - DateTime.Now;
			return (left > TimeSpan.Zero ? new TimeSpan(left.Days, left.Hours, left.Minutes, left.Seconds) : TimeSpan.Zero).ToString();
		}

		// Brings the role's energy up to now: below full, a point comes back for each 5 minutes since it was last counted.
		static void CountEnergy(Role role)
		{
			int points = (int)((DateTime.Now - role.EnergyTime).TotalMinutes / 5);
			if (points < 1) return;
			role.EnergyTime = role.EnergyTime.AddMinutes(5 * points);
			if (role.Energy < fullEnergy) role.Energy = Math.Min(fullEnergy, role.Energy + points);
		}

		static BagItem ItemOf(Role role, string id)
		{
			int n;
			return int.TryParse(id, out n) ? role.Bag.Find(i => i.ID == n) : null;
		}

		// Takes count of the item out of the bag; the last one takes the item.
		static void Take(Role role, BagItem item, int count)
		{
			item.Count -= count;
			if (item.Count <= 0) role.Bag.Remove(item);
		}
	}
}
