// The guild through the example's "SociatyScene": founding, taking in an applicant, the members, promoting, the motto
// and kicking out, as the chairman's client does them against the web API stand-in's guilds, the other player's client
// a Photon connection of his own; then the rules they rest on and the guild skills' bonus.
using System.Collections;
using System.Linq;
using System.Threading;
using LocalServers;
using UnityEngine;
using Xunit;

public class SociatyTests : System.IDisposable
{
	readonly Session session = new Session();

	public void Dispose() { session.Dispose(); }

	/// <summary>
	/// Reads the tip's text whether it is showing or not, so a text left from an earlier tip can
	/// still match; the tests wait for one exact text, or read it right after the action that sets
	/// it.
	/// </summary>
	static string Tip { get { return TextTip.mInstance.label.text; } }

	static SociatyScene Scene { get { return SociatyScene.mIns; } }

	// From the hub (or back to it and again) into the guild scene, with the guild list (none: "-1") and one's own guild
	// loaded.
	void Enter()
	{
		if (Application.loadedLevelName == "SociatyScene")
		{
			// When the first Back leaves the rank list showing, a second Back is needed before the
			// main scene loads.
			Session.Click("DontDestroyUI/UpButtons/Back");
			if (Scene.sociatyRank.IsShow) Session.Click("DontDestroyUI/UpButtons/Back");
			Session.Until(() => Application.loadedLevelName == "MainScene");
			UnityHost.Step();
		}
		Session.Click("UI Root/MainScene/button_Sociaty");
		Session.Until(() => Application.loadedLevelName == "SociatyScene" && (Scene.sociatyRank.sociatyListLoaded || session.Web.Guilds.Count == 0)
			&& (Manager.Player.SociatyId == 0 || Scene.mySociaty.memberListLoaded));
		UnityHost.Step();
	}

	// A tap on the row of a list that shows this name.
	static void Tap<T>(UIGrid grid, System.Func<T, string> shown, string name) where T : Component
	{
		// First throws when no row shows the name, which fails the test at the tap.
		grid.GetComponentsInChildren<T>().First(r => shown(r) == name).gameObject.SendMessage("OnClick");
	}

	static string[] Menu()
	{
		// One frame lets the menu opened by the last tap build its items before they are read.
		UnityHost.Step();
		return Scene.contextMenu.contextMenuUIGrid.GetComponentsInChildren<ContextItem>().Select(i => i.ContextItemText).ToArray();
	}

	static void Pick(string entry)
	{
		// Checking first makes a missing entry fail with the menu's entries in the message, not
		// with First's exception.
		Assert.Contains(entry, Menu());
		Scene.contextMenu.contextMenuUIGrid.GetComponentsInChildren<ContextItem>().First(i => i.ContextItemText == entry).gameObject.SendMessage("OnClick");
	}

	// What the other player's client is told, waited for at most 600 frames.
	static PhotonEvent Await(PhotonPeer other, string code, System.Predicate<Hashtable> fits)
	{
		// Each round drains every queued event. Events that do not fit are dropped, so awaits in a
		// row must follow the order in which the events arrive.
		for (int i = 0; i < 600; i++)
		{
			while (other.TryReceive(out var e)) if (e.Code == code && fits(e.Data)) return e;
			UnityHost.Step();
			Thread.Sleep(5);
		}
		// Null on timeout; callers wrap the call in Assert.NotNull.
		return null;
	}

	static void Join(Role role, Guild guild, int rank)
	{
		guild.Members.Add(role);
		role.Guild = guild;
		role.GuildRank = rank;
	}

	Role Member(string name, Guild guild, int rank)
	{
		// The account id is the name itself, so names must be unique within a test.
		var role = session.Web.AddRole(session.Web.AddAccount("AD", name), name, 0);
		Join(role, guild, rank);
		return role;
	}

	Guild Guild(string name, int prestige = 0)
	{
		// Ids follow the count: the first guild is 900, the second 901.
		var guild = new Guild { ID = 900 + session.Web.Guilds.Count, Name = name, Prestige = prestige };
		session.Web.Guilds.Add(guild);
		return guild;
	}

	[Fact]
	public void TheChairmanFoundsAGuildTakesInAnApplicantPromotesHimChangesTheMottoAndKicksHimOut()
	{
		// 50000 gold is just enough; 49999 is refused in the next test. Founding spends all of it
		// and the 100 diamonds.
		var hero = session.EnterMainScene("Hero", r => { r.Level = 20; r.Gold = 50000; r.Diamonds = 100; });
		var hera = session.Web.AddRole(session.Web.AddAccount("AD", "2002"), "Hera", 0);
		// The other client connects before the hero enters, so it is already listening when the
		// recruit chat is broadcast.
		var other = PhotonServer.Connect("127.0.0.1", session.Web.PhotonPortC, hera.ID.ToString(),
			new Hashtable { { "Name", "Hera" }, { "Gander", "0" }, { "UserLevel", 1 }, { "Sociaty", "" }, { "FightingCapacity", 0 } });
		Enter();
		Session.Click("UI Root/Sociaty/Rank/btn_CreateSociaty");
		Session.Type("UI Root/Sociaty/Create/sociatyName", "铁血");
		Session.Click("UI Root/Sociaty/Create/btn_Confirm");
		Session.Until(() => Tip == "创建成功！");
		Session.Until(() => Scene.sociatyRank.sociatyListLoaded && Scene.mySociaty.memberListLoaded);
		var guild = hero.Guild;
		// 255 is the founder's rank.
		Assert.Equal(new object[] { "铁血", 255, 0, 0 }, new object[] { guild.Name, hero.GuildRank, hero.Gold, hero.Diamonds });
		// The client's own purse agrees with the server's.
		Assert.Equal(new[] { 0, 0 }, new[] { BaseAttributes.Gold, BaseAttributes.Diamond });
		Session.Click("UI Root/Sociaty/MySociaty/btn_Recruit");
		Assert.NotNull(Await(other, "Chat", d => (int)d["Channel"] == 2 && ((string)d["Text"]).StartsWith("[FFD700]<<铁血>>[-]发起成员招募")));

		var dan = session.Web.AddRole(session.Web.AddAccount("AD", "2003"), "Dan", 1);
		var eve = Member("Eve", Guild("青龙"), 255);
		guild.Applicants.Add(hera);
		guild.Applicants.Add(dan);
		guild.Applicants.Add(eve);
		Enter();
		Session.Click("UI Root/Sociaty/Rank/btn_MySociaty");
		Session.Click("UI Root/Sociaty/MySociaty/radio_SociatyApplication");
		UnityHost.Step();
		Tap<SociatyApplicationItem>(Scene.mySociaty.applicationUIGrid, a => a.Nickname, "Hera");
		Pick("同意加入");
		Assert.NotNull(Await(other, "SyncSociatyId", d => (int)d["SociatyId"] == guild.ID && (int)d["PlayerID"] == hera.ID));
		Assert.Same(guild, hera.Guild);
		Tap<SociatyApplicationItem>(Scene.mySociaty.applicationUIGrid, a => a.Nickname, "Dan");
		Pick("拒绝加入");
		// Three applicants go down to one: Hera leaves on acceptance, Dan on refusal, and Eve
		// stays.
		Session.Until(() => guild.Applicants.Count == 1);
		Assert.Null(dan.Guild);
		// An accepted applicant joins at rank 250 ("A" in the member row).
		Session.Until(() => Scene.mySociaty.sociatyMembers.Exists(m => (string)m["NN"] == "Hera" && m["A"].ToString() == "250"));
		// Eve has founded a guild of her own since she applied: she is refused and the count stays.
		Tap<SociatyApplicationItem>(Scene.mySociaty.applicationUIGrid, a => a.Nickname, "Eve");
		Pick("同意加入");
		Session.Until(() => Tip == "您已经有公会了，请先退出该公会！");
		// Two members: the chairman and Hera.
		Assert.Equal(2, Scene.mySociaty.sociatyInfo.MemberCount);
		Session.Click("UI Root/Sociaty/MySociaty/radio_SociatyMembers");
		UnityHost.Step();
		Assert.Equal(new[] { "Hero", "Hera" }, Scene.mySociaty.memberUIGrid.GetComponentsInChildren<SociatyMemberItem>().Select(m => m.Nickname));

		Session.Click("UI Root/Sociaty/MySociaty/radio_SociatyDetailInfo");
		Session.Click("UI Root/Sociaty/MySociaty/DetailPanel/sociatyAdminInfo/ViceChairman");
		// GameObject.Find takes the first row with that name; Hera is the only member besides the
		// chairman.
		Session.Click("UI Root/Sociaty/TotalMemberList/totalMemberListUIGrid/PlayerItem(Clone)");
		Session.Until(() => hera.GuildRank == 254 && Scene.mySociaty.sociatyAdminInfo.viceChairman[0].Nickname == "Hera");

		Session.Type("UI Root/Sociaty/MySociaty/DetailPanel/sociatyInfo/sociatyMessage", "欢迎加入");
		Session.Click("UI Root/Sociaty/MySociaty/btn_Submit");
		// The motto reaches the other client as a SyncSociatyId with PlayerID 0.
		Assert.NotNull(Await(other, "SyncSociatyId", d => (int)d["PlayerID"] == 0 && (string)d["Message"] == "欢迎加入"));
		Assert.Equal("欢迎加入", guild.Motto);

		Session.Click("UI Root/Sociaty/MySociaty/radio_SociatyMembers");
		UnityHost.Step();
		Tap<SociatyMemberItem>(Scene.mySociaty.memberUIGrid, m => m.Nickname, "Hera");
		Pick("踢出公会");
		// The kick sends SociatyId 0 to Hera and then a mail notice, in this order, which the
		// awaits follow.
		Assert.NotNull(Await(other, "SyncSociatyId", d => (int)d["SociatyId"] == 0 && (int)d["PlayerID"] == hera.ID));
		Assert.NotNull(Await(other, "NewEmail", d => (int)d["PlayerID"] == hera.ID));
		Assert.Null(hera.Guild);
		Assert.Equal(new[] { hero }, guild.Members);
		Assert.Equal((1, "您已被移出公会<<铁血>>!"), (hera.Mails.Single().Type, hera.Mails.Single().Content));
		other.Disconnect();
	}

	[Fact]
	public void FoundingAGuildWithTooLittleGoldAsksTheServerNothing()
	{
		session.EnterMainScene("Hero", r => { r.Level = 20; r.Gold = 49999; r.Diamonds = 100; });
		Enter();
		Session.Click("UI Root/Sociaty/Rank/btn_CreateSociaty");
		Session.Type("UI Root/Sociaty/Create/sociatyName", "铁血");
		Session.Click("UI Root/Sociaty/Create/btn_Confirm");
		UnityHost.Run(1);
		Assert.Equal("所需货币不足！", Tip);
		Assert.Empty(session.Web.Guilds);
		Assert.Equal(0, Manager.Player.SociatyId);
	}

	[Fact]
	public void AMemberCannotApplyToHisOwnGuildAndAnotherGuildRefusesHim()
	{
		var own = Guild("铁血");
		var other = Guild("青龙", 100);
		Member("Carl", own, 255);
		Member("Dan", other, 255);
		// The hero is a rank-250 member of his own guild before he signs in.
		var hero = session.EnterMainScene("Hero", r => Join(r, own, 250));
		Enter();
		Tap<SociatyRankItem>(Scene.sociatyRank.uigrid, r => r.SociatyName, "铁血");
		// On his own guild's detail page the apply button cannot be tapped.
		Assert.False(Scene.sociatyDetail.btn_ApplyFor.GetComponent<BoxCollider>().enabled);
		Tap<SociatyRankItem>(Scene.sociatyRank.uigrid, r => r.SociatyName, "青龙");
		Session.Click("UI Root/Sociaty/Detail/btn_ApplyFor");
		Session.Until(() => Tip == "您已经有公会了，请先退出该公会！");
		// The refusal leaves the other guild's applicant list empty.
		Assert.Empty(other.Applicants);
		Assert.Same(own, hero.Guild);
	}

	[Fact]
	public void AnOfficerPromotesOnlyThoseBelowHimAndOnlyTheChairmanKicks()
	{
		var guild = Guild("铁血");
		Member("Carl", guild, 255);
		Member("Dan", guild, 250);
		session.EnterMainScene("Hero", r => Join(r, guild, 253));
		Enter();
		Session.Click("UI Root/Sociaty/Rank/btn_MySociaty");
		// Rank 253 may open the vice-chairman post.
		Assert.True(Scene.mySociaty.sociatyAdminInfo.viceChairman[0].GetComponent<BoxCollider>().enabled);
		// The candidates are Dan (250) and an "N/A" row; Carl at 255 is not offered.
		Assert.Equal(new[] { "Dan", "N/A" }, Scene.totalMemberList.totalMemberListUIGrid.GetComponentsInChildren<PlayerItem>().Select(p => p.Nickname));
		Session.Click("UI Root/Sociaty/MySociaty/radio_SociatyMembers");
		UnityHost.Step();
		Tap<SociatyMemberItem>(Scene.mySociaty.memberUIGrid, m => m.Nickname, "Dan");
		// Only viewing and befriending are offered, with no entries to promote or kick.
		Assert.Equal(new[] { "查看信息", "加为好友" }, Menu());
	}

	[Fact]
	public void ASoldierCannotOpenThePosts()
	{
		var guild = Guild("铁血");
		Member("Carl", guild, 255);
		session.EnterMainScene("Hero", r => Join(r, guild, 250));
		Enter();
		// At rank 250, every post's collider is off.
		Assert.All(Scene.mySociaty.sociatyAdminInfo.AdminAll, a => Assert.False(a.GetComponent<BoxCollider>().enabled));
	}

	[Fact]
	public void TheChairmanWhoQuitsHandsTheChairToTheHighestRankedMember()
	{
		var guild = Guild("铁血");
		var hero = session.EnterMainScene("Hero", r => Join(r, guild, 255));
		Member("Dan", guild, 250);
		// Eve at 252 outranks Dan at 250, so she is the one who becomes chairman.
		var eve = Member("Eve", guild, 252);
		Enter();
		Session.Click("UI Root/Sociaty/Rank/btn_MySociaty");
		Session.Click("UI Root/Sociaty/MySociaty/btn_QuitSociaty");
		// Quitting asks for confirmation in the message box.
		Session.Click("DontDestroyUI/MassageBox/OK");
		Session.Until(() => Manager.Player.SociatyId == 0 && Scene.sociatyRank.IsShow);
		Assert.Null(hero.Guild);
		Assert.Equal(255, eve.GuildRank);
		// The guild outlives its chairman's departure.
		Assert.Contains(guild, session.Web.Guilds);
	}

	[Fact]
	public void TheGuildSkillsBonusReachesGoldExpMobilityAndTheSmithyAndTheSkillListShowsItsIcons()
	{
		var guild = Guild("铁血");
		Member("Carl", guild, 255);
		session.EnterMainScene("Hero", r => Join(r, guild, 250));
		// With prestige 0, only the gold bonus applies.
		Assert.Equal(0.05f, Manager.Player.SociatySkillPlus.GoldPlus);
		Assert.Equal(0f, Manager.Player.SociatySkillPlus.ExpPlus);
		// The guild grows to level 4 while the player is online: the guild list brings the new bonus.
		guild.Prestige = 400;
		Enter();
		var plus = Manager.Player.SociatySkillPlus;
		Assert.Equal(new object[] { 0.05f, 0.05f, 5, 0.05f }, new object[] { plus.GoldPlus, plus.ExpPlus, plus.MobilityPlus, plus.SmithyPlus });
		int exp = BaseAttributes.Exp;
		// 1000 exp with the 0.05 bonus gives 1000 × 1.05 = 1050.
		BaseAttributes.UpdateAttributes(0, 0, 0, 1000);
		Assert.Equal(exp + 1050, BaseAttributes.Exp);

		Session.Click("UI Root/Sociaty/Rank/btn_MySociaty");
		Session.Click("UI Root/Sociaty/MySociaty/btn_SociatySkill");
		var skills = Scene.skillList.uigrid.GetComponentsInChildren<SociatySkillItem>();
		Assert.Equal(new[] { "GUI_Icon_Sociaty_Gold", "GUI_Icon_Sociaty_Exp", "GUI_Icon_Sociaty_Mobility", "GUI_Icon_Sociaty_Smithy" }, skills.Select(s => s.IconName));
		// At level 4 every skill's icon is white, including the level-4 smithy.
		Assert.All(skills, s => Assert.Equal(Color.white, s.S_IconName.color));
		Assert.Equal("公会成员行动力增加5 需要公会等级3", skills[2].Lb_Description.text);
		Assert.Equal("公会成员铁匠铺成功率增加5%需要公会等级4", skills[3].Lb_Description.text);
	}
}
