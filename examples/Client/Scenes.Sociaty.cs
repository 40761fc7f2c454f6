// The guild scene "SociatyScene" (the hub's guild button loads it) as the editor holds it: the guild list and rank, the
// own guild with its three tabs (details with the officers' posts, members, applications), the popups (found a guild,
// a guild's details, the member picker of a post, the guild skills, help), the context menu the rows open and the
// click catcher behind the popups; the rows are prefabs. A popup waits off screen until it is shown.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void GuildScene()
	{
		var ui = UIRoot();
		Script<SociatyScene>(ui, "Sociaty", s =>
		{
			var t = s.transform;
			s.cannotClick = Script<CannotClick>(t, "CannotClick");
			s.contextMenu = Script<ContextMenu>(t, "ContextMenu", m => m.prefab_ContextItem = Prefab<ContextItem>("ContextItem").gameObject);
			s.sociatyRank = Script<SociatyRankController>(t, "Rank", r =>
			{
				r.btn_MySociaty = SoundButton(r.transform, "btn_MySociaty");
				r.btn_CreateSociaty = SoundButton(r.transform, "btn_CreateSociaty");
				r.btn_Help = SoundButton(r.transform, "btn_Help");
				r.prefab_RankItem = Prefab<SociatyRankItem>("SociatyRankItem").gameObject;
			});
			s.sociatyCreate = Script<SociatyCreate>(t, "Create", c =>
			{
				c.sociatyName = TextInput(c.transform, "sociatyName");
				c.btn_Confirm = Button(c.transform, "btn_Confirm");
				c.btn_Cancel = Button(c.transform, "btn_Cancel");
			});
			s.sociatyDetail = Script<SociatyDetailController>(t, "Detail", d =>
			{
				d.btn_ApplyFor = SoundButton(d.transform, "btn_ApplyFor");
				d.btn_Cancel = SoundButton(d.transform, "btn_Cancel");
			});
			s.mySociaty = Script<SociatyController>(t, "MySociaty", g =>
			{
				g.btn_SociatySkill = Button(g.transform, "btn_SociatySkill");
				g.btn_Submit = SoundButton(g.transform, "btn_Submit");
				g.btn_Recruit = SoundButton(g.transform, "btn_Recruit");
				g.btn_QuitSociaty = SoundButton(g.transform, "btn_QuitSociaty");
				g.radio_SociatyDetailInfo = Tab(g.transform, "radio_SociatyDetailInfo");
				g.radio_SociatyMembers = Tab(g.transform, "radio_SociatyMembers");
				g.radio_SociatyApplication = Tab(g.transform, "radio_SociatyApplication");
				g.sociatyDetailPanel = Part<GameGroupObject>(g.transform, "DetailPanel");
				g.sociatyInfo = Script<SociatyInfo>(g.sociatyDetailPanel.transform, "sociatyInfo", i => i.sociatyMessage = TextInput(i.transform, "sociatyMessage"));
				var admins = g.sociatyAdminInfo = Part<SociatyAdminInfo>(g.sociatyDetailPanel.transform, "sociatyAdminInfo");
				admins.viceChairman = new List<SociatyAdmin> { Admin(admins.transform, "ViceChairman") };
				admins.seniors = new List<SociatyAdmin> { Admin(admins.transform, "Admiral1"), Admin(admins.transform, "Admiral2") };
				admins.juniors = new List<SociatyAdmin> { Admin(admins.transform, "ViceAdmiral1"), Admin(admins.transform, "ViceAdmiral2") };
				g.sociatyMembersPanel = Part<GameGroupObject>(g.transform, "MembersPanel");
				g.memberUIGrid = Part<UIGrid>(g.sociatyMembersPanel.transform, "memberUIGrid");
				g.memberItem = Prefab<SociatyMemberItem>("SociatyMemberItem").gameObject;
				g.sociatyApplicationPanel = Part<GameGroupObject>(g.transform, "ApplicationPanel");
				g.applicationUIGrid = Part<UIGrid>(g.sociatyApplicationPanel.transform, "applicationUIGrid");
				g.applicationItem = Prefab<SociatyApplicationItem>("SociatyApplicationItem").gameObject;
				g.sociatyMembersPanel.gameObject.SetActive(false);
				g.sociatyApplicationPanel.gameObject.SetActive(false);
				g.radio_SociatyDetailInfo.GetComponent<BoxCollider>().enabled = false;
			});
			s.totalMemberList = Script<TotalMemberList>(t, "TotalMemberList", l =>
			{
				l.prefab_Player = Prefab<PlayerItem>("PlayerItem").gameObject;
				l.sociatyAdminInfo = s.mySociaty.sociatyAdminInfo;
			});
			s.skillList = Script<SkillListController>(t, "SkillList", k =>
			{
				k.uigrid = Part<UIGrid>(k.transform, "uigrid").gameObject;
				k.skillItem = Prefab<SociatySkillItem>("SociatySkillItem");
			});
			s.help = Script<SociatyHelp>(t, "Help", h => h.btn_Help = s.sociatyRank.btn_Help.gameObject);
			s.mySociaty.transform.localPosition = new Vector3(-1000, 0, 0);
			foreach (var popup in new Component[] { s.sociatyCreate, s.sociatyDetail, s.totalMemberList, s.skillList, s.help })
				popup.transform.localPosition = new Vector3(0, 1000, 0);
		});
	}

	// A row or an entry as its prefab holds it: the script with its widgets, tapped through its collider.
	static T Prefab<T>(string name) where T : MonoBehaviour
	{
		var row = Script<T>(null, name);
		row.gameObject.AddComponent<BoxCollider>();
		UnityHost.Prefab(row.gameObject);
		return row;
	}

	static UIButtonSound SoundButton(Transform parent, string name)
	{
		var button = Button(parent, name).AddComponent<UIButtonSound>();
		Part<UILabel>(button.transform, "Label");
		return button;
	}

	// An officer's post: a button that shows who holds it.
	static SociatyAdmin Admin(Transform parent, string name)
	{
		var post = Button(parent, name).AddComponent<SociatyAdmin>();
		post.nickname = Part<UILabel>(post.transform, "nickname");
		return post;
	}

	// An input field and the label that shows its text.
	static UIInput TextInput(Transform parent, string name)
	{
		var field = Obj(name, parent);
		field.AddComponent<BoxCollider>();
		var input = field.AddComponent<UIInput>();
		input.label = Part<UILabel>(field.transform, "Label");
		return input;
	}
}
