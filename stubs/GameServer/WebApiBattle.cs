// Stand-in for the game's web API server (not rebuilt): the battle's calls. Each role holds its battle figures; a
// new role has the base ones of the game table UserBaseAttributeInfo and no gear.
using System.Collections.Generic;
using System.Collections.Specialized;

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
				if (r != null) rows.Add(new object[] { r.ID, r.Mobility, r.Dexterity, r.CriticalRate, r.HitPoint, r.Damage, r.AbsorbsDamage, r.DrainRate, 0, 0, 0, 0 });
			}
			return Json(Pack(battleKeys, rows));
		}
	}
}
