// Stand-in for the game's web API server (not rebuilt): the guilds ("Sociaty") it holds and the page "Sociaty" of
// calls, each answered from them and the posted fields. Status replies are the client's WebServerStatusCode numbers.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace LocalServers
{
	// A guild. Its level follows its prestige by the game's SociatyGrowthProgress table, and its level unlocks the guild
	// skills' bonuses (SociatySkill).
	public sealed class Guild
	{
		public int ID;                       // ID, GUI
		public string Name;                  // SN
		public string Motto = "";            // SM
		public int Prestige;                 // P, PRE
		// Members in the order they joined, each with his GuildRank; applicants wait apart.
		public readonly List<Role> Members = new List<Role>();
		public readonly List<Role> Applicants = new List<Role>();

		// The prestige each level from 2 to 11 needs (SociatyGrowthProgress, InitInfo.json's "SGP"); the client stops at 10.
		static readonly int[] levelUpPrestige = { 100, 200, 400, 800, 1600, 3200, 6400, 12800, 25600, 51200 };

		public int Level { get { return Math.Min(10, 1 + levelUpPrestige.Count(p => Prestige >= p)); } }

		// The skills as the client numbers them (SociatySkillType): gold 1, exp 3, smithy 4, mobility 5; each gives its
		// bonus from the guild level that unlocks it (InitInfo.json's "SS"): 5% each, mobility 5 points.
		public float Bonus(int skill)
		{
			int unlock = skill == 1 ? 1 : skill == 3 ? 2 : skill == 5 ? 3 : 4;
			return Level < unlock ? 0 : skill == 5 ? 5 : 0.05f;
		}

		public Role Chairman { get { return Members.Find(r => r.GuildRank == ChairmanRank); } }

		internal const int ChairmanRank = 255, SoldierRank = 250, ApplicantRank = 249;
	}

	public sealed partial class Role
	{
		public Guild Guild;
		public int GuildRank;                // A: 255 chairman, 254 vice chairman, 253 to 251 the officers, 250 soldier
	}

	public sealed partial class WebApiServer
	{
		const int success = 1, failure = 0, settled = 6, sociatyNameExist = 7, notEnoughMoney = 8, alreadyHaveSociaty = 9;
		// What founding a guild costs (SociatyCreate checks the same).
		const int guildGold = 50000, guildDiamonds = 100;

		public readonly List<Guild> Guilds = new List<Guild>();

		// "-1" when there are no guilds, else JSONH [{CI, CNN, P, RN, ID, SL, SN, MC, SPG, SPE, SPS, SPM}], by prestige.
		string SociatyList(NameValueCollection form)
		{
			if (Guilds.Count == 0) return "-1";
			var rows = Guilds.OrderByDescending(g => g.Prestige).ThenBy(g => g.ID).Select((g, i) => new object[] {
				g.Chairman.ID, g.Chairman.Name, g.Prestige, i + 1, g.ID, g.Level, g.Name, g.Members.Count, g.Bonus(1), g.Bonus(3), g.Bonus(4), g.Bonus(5) });
			return Json(Pack(new[] { "CI", "CNN", "P", "RN", "ID", "SL", "SN", "MC", "SPG", "SPE", "SPS", "SPM" }, rows));
		}

		// PI founds a guild named SN and pays for it. {SC: status, SI: the new guild's ID}.
		string CreateSociaty(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			string name = form["SN"] ?? string.Empty;
			int code = role == null || name == "" ? failure : role.Guild != null ? alreadyHaveSociaty
				: role.Gold < guildGold || role.Diamonds < guildDiamonds ? notEnoughMoney : Guilds.Exists(g => g.Name == name) ? sociatyNameExist : success;
			if (code != success) return Json(new Dictionary<string, object> { { "SC", code }, { "SI", 0 } });
			role.Gold -= guildGold;
			role.Diamonds -= guildDiamonds;
			var guild = new Guild { ID = ++lastId, Name = name };
			Guilds.Add(guild);
			Join(guild, role, Guild.ChairmanRank);
			return Json(new Dictionary<string, object> { { "SC", success }, { "SI", guild.ID } });
		}

		// PI asks to join guild SI (A = 249, an applicant's rank).
		string ApplyFor(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			var guild = GuildOf(form["SI"]);
			if (role == null || guild == null) return failure.ToString();
			if (role.Guild != null) return alreadyHaveSociaty.ToString();
			if (guild.Applicants.Contains(role)) return settled.ToString();
			guild.Applicants.Add(role);
			return success.ToString();
		}

		// Guild SI takes in (A = 1) or turns away (A = 0) its applicant PI.
		string HandleApplication(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			var guild = GuildOf(form["SI"]);
			if (role == null || guild == null) return failure.ToString();
			if (!guild.Applicants.Remove(role)) return settled.ToString();
			if (form["A"] != "1") return success.ToString();
			if (role.Guild != null) return alreadyHaveSociaty.ToString();
			Join(guild, role, Guild.SoldierRank);
			return success.ToString();
		}

		// The members of guild SI, then its applicants (A = 249): JSONH [{UI, NN, UL, UG, CP, A}].
		string MemberList(NameValueCollection form)
		{
			var guild = GuildOf(form["SI"]);
			var rows = new List<object[]>();
			if (guild != null)
			{
				rows.AddRange(guild.Members.Select(r => new object[] { r.ID, r.Name, r.Level, r.Gender, Power(r), r.GuildRank }));
				rows.AddRange(guild.Applicants.Select(r => new object[] { r.ID, r.Name, r.Level, r.Gender, Power(r), Guild.ApplicantRank }));
			}
			return Json(Pack(new[] { "UI", "NN", "UL", "UG", "CP", "A" }, rows));
		}

		// Guild SI's motto becomes SM.
		string ModifySociatyMessage(NameValueCollection form)
		{
			var guild = GuildOf(form["SI"]);
			if (guild == null) return failure.ToString();
			guild.Motto = form["SM"] ?? string.Empty;
			return success.ToString();
		}

		// The post of rank A passes from EXI (0: empty) to PI (0: nobody); who held it, and who leaves his own post for
		// it, becomes a soldier.
		string Promote(NameValueCollection form)
		{
			var holder = RoleOf(form["EXI"]);
			var member = RoleOf(form["PI"]);
			int rank;
			var guild = member != null ? member.Guild : holder != null ? holder.Guild : null;
			if (guild == null || !int.TryParse(form["A"], out rank) || rank <= Guild.SoldierRank || rank >= Guild.ChairmanRank) return failure.ToString();
			if (holder != null && holder.GuildRank == rank) holder.GuildRank = Guild.SoldierRank;
			if (member != null) member.GuildRank = rank;
			return success.ToString();
		}

		// PI leaves his guild, by his own wish or kicked out. A chairman's chair passes to the highest ranked member who
		// has been there longest; the last one to leave ends the guild.
		string QuitSociaty(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			if (role == null || role.Guild == null) return failure.ToString();
			var guild = role.Guild;
			guild.Members.Remove(role);
			role.Guild = null;
			role.GuildRank = 0;
			if (guild.Members.Count == 0) Guilds.Remove(guild);
			else if (guild.Chairman == null) guild.Members.OrderByDescending(r => r.GuildRank).First().GuildRank = Guild.ChairmanRank;
			return success.ToString();
		}

		void Join(Guild guild, Role role, int rank)
		{
			foreach (var g in Guilds) g.Applicants.Remove(role);
			guild.Members.Add(role);
			role.Guild = guild;
			role.GuildRank = rank;
		}

		Guild GuildOf(string id)
		{
			int n;
			return int.TryParse(id, out n) ? Guilds.Find(g => g.ID == n) : null;
		}

		// The profile's guild fields: the guild's ID (0: none), name, motto, prestige and its skills' bonuses.
		static void GuildFields(Dictionary<string, object> profile, Guild g)
		{
			profile["GUI"] = g == null ? 0 : g.ID;
			profile["SN"] = g == null ? "" : g.Name;
			profile["SM"] = g == null ? "" : g.Motto;
			profile["PRE"] = g == null ? 0 : g.Prestige;
			profile["SPG"] = g == null ? 0 : g.Bonus(1);
			profile["SPE"] = g == null ? 0 : g.Bonus(3);
			profile["SPS"] = g == null ? 0 : g.Bonus(4);
			profile["SPM"] = g == null ? 0 : g.Bonus(5);
		}
	}
}
