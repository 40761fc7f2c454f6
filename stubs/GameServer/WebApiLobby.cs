// Stand-in for the game's web API server (not rebuilt): the PvP hall's call. A robot of the small room is another
// role the server holds, with its worn gear and battle figures.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace LocalServers
{
	public sealed partial class WebApiServer
	{
		int robotTurn;

		// PI = the asking role's ID. {E: worn equipment, W: worn weapons, each [{EI, IL, GSA, USA, ETR}] (left out when
		// nothing is worn), D: [{NN, UL, ID, UG, MOB, DEX, CR, HP, DAM, AD}]}: the roles other than the asking one take
		// turns (the asking one alone when there is no other); "0" when the server holds no role.
		string GetRobots(NameValueCollection form)
		{
			var others = Roles.Where(r => r.ID.ToString() != form["PI"]).ToList();
			if (others.Count == 0) others = Roles;
			if (others.Count == 0) return "0";
			var role = others[robotTurn++ % others.Count];
			var robot = new Dictionary<string, object>();
			foreach (var kind in new[] { "EI", "WI" })
			{
				var worn = role.Bag.Where(i => i.Kind == kind && i.Equipped)
					.Select(i => new Dictionary<string, object> { { "EI", i.Type }, { "IL", i.Level }, { "GSA", i.Gems }, { "USA", i.Rune }, { "ETR", i.DaysLeft } }).ToList();
				if (worn.Count > 0) robot[kind == "EI" ? "E" : "W"] = worn;
			}
			var f = Figures(role);
			robot["D"] = new[] { new Dictionary<string, object> { { "NN", role.Name }, { "UL", role.Level }, { "ID", role.ID }, { "UG", role.Gender },
				{ "MOB", f.Mobility }, { "DEX", f.Dexterity }, { "CR", role.CriticalRate }, { "HP", f.HitPoint }, { "DAM", f.Damage }, { "AD", role.AbsorbsDamage } } };
			return Json(robot);
		}
	}
}
