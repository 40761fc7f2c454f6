// Stand-in for the game's web API server (not rebuilt): the calls of the client's boot path, each answered from what
// the server holds, in the format the client's parser for it reads (plain codes, comma lists, JSON, JSONH).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace LocalServers
{
	public sealed partial class WebApiServer
	{
		// The form keys by which the channels name their account.
		static readonly string[] channels = { "A91", "AD", "AUC", "AO", "APP", "AA", "AB", "AC" };
		static readonly string[] wornKeys = { "EI", "IL", "GSA", "USA", "ETR" };
		static readonly string[] bagGroups = { "WI", "EI", "LCI", "SPI", "FPI", "USI", "GSI", "PUSI" };
		const int rankRows = 10;

		// "assetVersion,clientVersion,serviceFlag"
		string VCheck(NameValueCollection form)
		{
			return AssetVersion + "," + ClientVersion + "," + ServiceFlag;
		}

		// A = the D channel's mid, NN = its user name; the account is made on first sight. [{LSI, ID, MID}]
		string FindDAccount(NameValueCollection form)
		{
			string mid = form["A"];
			if (string.IsNullOrEmpty(mid)) return "0";
			var account = Accounts.Find(a => a.Channel == "AD" && a.Name == mid) ?? AddAccount("AD", mid);
			account.NickName = form["NN"];
			var row = new Dictionary<string, object> { { "LSI", account.Role == null ? 0 : ServerId }, { "ID", account.ID }, { "MID", account.Name } };
			return Json(new[] { row });
		}

		// JSONH [{ID, SN, H1, H2, PC, PM}]
		string NewServers(NameValueCollection form)
		{
			var row = new object[] { ServerId, ServerName, Address, Address, PhotonPortC, PhotonPortM };
			return Json(Pack(new[] { "ID", "SN", "H1", "H2", "PC", "PM" }, new[] { row }));
		}

		// "-1" the role is online, "0" no role (or no such account), else the profile.
		string LoadUserInfo(NameValueCollection form)
		{
			var account = AccountOf(form);
			if (account == null || account.Role == null) return "0";
			if (account.Role.Online) return "-1";
			return Profile(account.Role);
		}

		// NN name, G gender (1 male, 0 female). "-1" the name is taken, "0" no such account or it has a role, else the
		// new role's profile.
		string CreateNewRole(NameValueCollection form)
		{
			var account = AccountOf(form);
			if (account == null || account.Role != null) return "0";
			string name = form["NN"] ?? string.Empty;
			if (Roles.Exists(r => r.Name == name)) return "-1";
			return Profile(AddRole(account, name, form["G"] == "0" ? 0 : 1));
		}

		// "0" when there are no roles, else JSONH {T_CB, T_UL, T_G, T_D, M_G, M_D, W_G, W_D}, each the top rows
		// [{ID, NO, NN, <its key>}]: the total lists and the gold and diamond lists of the month and the week. The server
		// keeps no history, so the lists of a month and a week rank what the roles hold now.
		string GetRankInfo(NameValueCollection form)
		{
			if (Roles.Count == 0) return "0";
			var ranks = new Dictionary<string, object>
			{
				{ "T_CB", RankList("CB", Power) },
				{ "T_UL", RankList("UL", r => r.Level) },
				{ "T_G", RankList("G", r => r.Gold) },
				{ "T_D", RankList("D", r => r.Diamonds) },
			};
			foreach (string period in new[] { "M_", "W_" })
			{
				ranks[period + "G"] = ranks["T_G"];
				ranks[period + "D"] = ranks["T_D"];
			}
			return Json(ranks);
		}

		// PI = role ID. "0" no such role, else JSONH {E: worn equipment, W: worn weapons, each [{EI, IL, GSA, USA, ETR}],
		// D: [{NN, UL, UG, RN, G}]}; E and W are left out when nothing of theirs is worn.
		string GetUserDetailInfo(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			if (role == null) return "0";
			var detail = new Dictionary<string, object>();
			foreach (var kind in new[] { "EI", "WI" })
			{
				var worn = role.Bag.Where(i => i.Kind == kind && i.Equipped).Select(i => new object[] { i.Type, i.Level, i.Gems, i.Rune, i.DaysLeft }).ToList();
				if (worn.Count > 0) detail[kind == "EI" ? "E" : "W"] = Pack(wornKeys, worn);
			}
			// G is the guild's name.
			detail["D"] = Pack(new[] { "NN", "UL", "UG", "RN", "G" }, new[] { new object[] { role.Name, role.Level, role.Gender, RankOf(role), role.Guild == null ? "" : role.Guild.Name } });
			return Json(detail);
		}

		// PlayerID = role ID. "0" no such role, else JSON {WI: [{ID, EON, GSA, USA, IL, WI, ETR}], EI: the same with EI,
		// LCI: [{ID, LCI, M}], SPI, FPI, USI, GSI, PUSI alike}; an empty group is left out.
		string GetBaggage(NameValueCollection form)
		{
			var role = RoleOf(form["PlayerID"]);
			if (role == null) return "0";
			var bag = new Dictionary<string, object>();
			foreach (var kind in bagGroups)
			{
				var rows = new List<Dictionary<string, object>>();
				foreach (var i in role.Bag.Where(i => i.Kind == kind))
				{
					if (kind == "WI" || kind == "EI")
						rows.Add(new Dictionary<string, object> { { "ID", i.ID }, { "EON", i.Equipped ? 1 : -1 }, { "GSA", i.Gems }, { "USA", i.Rune }, { "IL", i.Level }, { kind, i.Type }, { "ETR", i.DaysLeft } });
					else
						rows.Add(new Dictionary<string, object> { { "ID", i.ID }, { kind, i.Type }, { "M", i.Count } });
				}
				if (rows.Count > 0) bag[kind] = rows;
			}
			return Json(bag);
		}

		// PI = role ID. "0" no such role or no friends, else JSONH {Friends: [{ID, FUI, FT, NN, UG, UL}]}.
		string Friends(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			if (role == null || role.Friends.Count == 0) return "0";
			var rows = role.Friends.Select(f => new object[] { f.ID, f.Role.ID, f.Type, f.Role.Name, f.Role.Gender, f.Role.Level });
			return Json(new Dictionary<string, object> { { "Friends", Pack(new[] { "ID", "FUI", "FT", "NN", "UG", "UL" }, rows) } });
		}

		// The notice text as it is.
		string GetNotice(NameValueCollection form)
		{
			return Notice;
		}

		// [{...}]: the one row ServerController.AssignUserBaseInfo reads.
		string Profile(Role role)
		{
			CountEnergy(role);
			bool boosted = role.ExtraMobilityEnd > DateTime.Now;
			var p = new Dictionary<string, object>
			{
				{ "ID", role.ID }, { "NN", role.Name }, { "UG", role.Gender }, { "UL", role.Level }, { "CE", role.Exp },
				{ "G", role.Gold }, { "D", role.Diamonds }, { "S", role.Shells }, { "SLI", ServerId }, { "A", role.Admin },
				{ "RN", RankOf(role) }, { "VI", role.VipLevel }, { "VE", role.VipExp }, { "VTR", role.VipTimeLeft },
				{ "VMPR", role.VipMeltingRate }, { "ENG", role.Energy }, { "ECT", role.EnergyAddTime },
				{ "LD", role.EnergyTime.ToString("yyyy-MM-dd HH:mm:ss") }, { "C", role.Course }, { "T", role.Tasks },
				{ "ST", role.TaskSubsets }, { "HT", role.TaskHistory }, { "CT", role.CurrentTasks },
				// PAT the partner's ID; HNE 1 while a mail is unread. The guild's fields: GuildFields.
				{ "PAT", role.Partner == null ? 0 : role.Partner.ID }, { "HNE", role.Mails.Exists(m => !m.Read) ? 1 : 0 },
				{ "DETR", Left(role.DoubleExpEnd) }, { "EM", boosted ? role.ExtraMobility : 0 },
				{ "EMII", boosted ? role.ExtraMobilityItem : 0 }, { "EMTR", Left(role.ExtraMobilityEnd) },
			};
			GuildFields(p, role.Guild);
			return Json(new[] { p });
		}

		Account AccountOf(NameValueCollection form)
		{
			foreach (var channel in channels)
			{
				string name = form[channel];
				if (name != null) return Accounts.Find(a => a.Channel == channel && a.Name == name);
			}
			return null;
		}

		Role RoleOf(string id)
		{
			int n;
			return int.TryParse(id, out n) ? Roles.Find(r => r.ID == n) : null;
		}

		IEnumerable<Role> Ranked(Func<Role, int> value)
		{
			return Roles.OrderByDescending(value).ThenBy(r => r.ID);
		}

		List<object> RankList(string key, Func<Role, int> value)
		{
			var rows = Ranked(value).Take(rankRows).Select((r, i) => new object[] { r.ID, i + 1, r.Name, value(r) });
			return Pack(new[] { "ID", "NO", "NN", key }, rows);
		}

		// The role's place in the fighting-capacity rank, from 1.
		int RankOf(Role role)
		{
			return Ranked(Power).ToList().IndexOf(role) + 1;
		}
	}
}
