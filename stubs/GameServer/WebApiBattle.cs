// Stand-in for the game's web API server (not rebuilt): the battle's calls. Each role holds its base battle figures
// (a new role's are those of the game table UserBaseAttributeInfo); its level and the table figures of the gear it
// wears add to them by the game's formulas, as a player's card works them out: damage 14, blood 12, mobility 10; the
// fighting capacity the rank lists go by is the bag's total, 18.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace LocalServers
{
	public sealed partial class Role
	{
		public int Mobility = 100;           // MOB
		public int Dexterity = 5;            // DEX
		public float CriticalRate = 0.05f;   // CR
		public int HitPoint = 100;           // HP
		public float Damage = 10;            // DAM
		public float AbsorbsDamage = 1;      // AD, the share of a blow that gets through: all, with no armour
		public float DrainRate;              // DRA
	}

	public sealed partial class WebApiServer
	{
		static readonly string[] battleKeys = { "PI", "MOB", "DEX", "CR", "HP", "DAM", "AD", "DRA", "SPG", "SPE", "SPS", "SPM" };

		// PI = the fighters' role IDs, comma separated (PVE 1 in a dungeon, MI the asking role). JSONH
		// [{PI, MOB, DEX, CR, HP, DAM, AD, DRA, SPG, SPE, SPS, SPM}], a row for each role it holds; the guild's
		// bonuses (SP*) are 0, as no guilds are held yet.
		string PlayerCurrentProps(NameValueCollection form)
		{
			var rows = new List<object[]>();
			foreach (var id in (form["PI"] ?? string.Empty).Split(','))
			{
				var r = RoleOf(id);
				if (r == null) continue;
				var f = Figures(r);
				rows.Add(new object[] { r.ID, f.Mobility, f.Dexterity, r.CriticalRate, f.HitPoint, f.Damage, r.AbsorbsDamage, r.DrainRate, 0, 0, 0, 0 });
			}
			return Json(Pack(battleKeys, rows));
		}

		// The role's figures with its level and worn gear (weapons' DAM; STR, DEX and VIT of weapons and equipment).
		(int Mobility, int Dexterity, int HitPoint, float Damage) Figures(Role r)
		{
			int attack = 0, strength = 0, dexterity = 0, vitality = 0;
			foreach (var item in r.Bag.Where(i => i.Equipped && (i.Kind == "WI" || i.Kind == "EI")))
			{
				var row = GearRow(item);
				if (row == null) continue;
				if (item.Kind == "WI") attack += Number(row, "DAM");
				strength += Number(row, "STR");
				dexterity += Number(row, "DEX");
				vitality += Number(row, "VIT");
			}
			float[] k = Formula(14);
			float damage = (int)((r.Damage + attack) * (k[0] + (Number(TableRow("UBAI", 1), "STR") + r.Level * k[1] + strength) / k[2]));
			return ((int)(r.Mobility + (dexterity + r.Level) * Formula(10)[0]), r.Dexterity + dexterity,
				(int)(r.HitPoint + (vitality + r.Level) * Formula(12)[0]), damage);
		}

		// The fighting capacity (CB), the bag's total: formula 18 on the base STR, DEX, VIT and LUC of UserBaseAttributeInfo
		// with the level, times the damage with the worn gear.
		int Power(Role r)
		{
			float[] k = Formula(18);
			var b = TableRow("UBAI", 1);
			float sum = new[] { "STR", "DEX", "VIT", "LUC" }.Select((key, i) => (Number(b, key) + r.Level * k[2 * i]) * k[2 * i + 1]).Sum();
			return (int)(sum * Figures(r).Damage / k[8]);
		}

	}
}
