// The rank lists, "RankScene": the kind tabs (fighting capacity, gold, diamonds, level; the guild's beside them), the
// total, month and week tabs, the list of rows Button1 to Button4 (the top three and the row the rest are copied
// from) and the pop-up a row opens on its player.
using UnityEngine;

public static partial class Scenes
{
	static void RankScene()
	{
		// The NGUI camera is the scene's root: the list's scroll bar is found at Camera/Panel/Anchor/Panel-ClipView.
		var camera = Obj("Camera", null);
		camera.AddComponent<Camera>();
		camera.AddComponent<UIRoot>();
		var anchor = Obj("Anchor", Obj("Panel", camera.transform).transform).transform;
		var view = Obj("Panel-ClipView", anchor);
		view.AddComponent<UIPanel>();
		Part<UIScrollBar>(view.transform, "ScrollBar");
		var grid = Part<UIGrid>(view.transform, "Grid").gameObject;
		var rows = new GameObject[4];
		for (int i = 0; i < rows.Length; i++)
		{
			rows[i] = Button(grid.transform, "Button" + (i + 1));
			rows[i].AddComponent<UIButton>();
			rows[i].transform.localPosition = new Vector3(0, -80 * i, 0);
			Obj("Icon", rows[i].transform).AddComponent<SpliteIconItemClass>().icon = Part<UISprite>(rows[i].transform.Find("Icon"), "Sprite");
			var name = Part<UILabel>(rows[i].transform, "Name");
			var value = Part<UILabel>(rows[i].transform, "Value");
			if (i < 3)
			{
				var top = rows[i].AddComponent<FirstItemClass>();
				top.playerName = name;
				top.playerFightingCapacity = value;
			}
			else
			{
				var row = rows[i].AddComponent<NormalItemClass>();
				row.playerName = name;
				row.playerFightingCapacity = value;
				row.th = Part<UILabel>(rows[i].transform, "No");
			}
		}
		var tips = Script<TipsController>(anchor, "Tips", t =>
		{
			t.friendTips = t.gameObject;
			t.add = Button(t.transform, "Add");
			t.email = Button(t.transform, "Mail");
			t.chat = Button(t.transform, "Chat");
			t.profile = Button(t.transform, "Profile");
		});
		var rank = Script<RankController>(anchor, "Rank", r =>
		{
			r.button1 = rows[0];
			r.button2 = rows[1];
			r.button3 = rows[2];
			r.button4 = rows[3];
			r.grid = grid;
			foreach (string name in new[] { "singleCB", "singleG", "singleD", "singleUL", "sociatyCB", "sociatyG", "sociatyD", "sociatyUL", "totalRank", "monthRank", "weekRank" })
			{
				var tab = Tab(r.transform, name);
				Part<UILabel>(tab.transform, "Label");
				typeof(RankController).GetField(name).SetValue(r, tab);
			}
		});
		Script<InitOfRankList>(anchor, "RankList", l =>
		{
			l.grid = grid;
			l.NO1 = rows[0];
			l.NO2 = rows[1];
			l.NO3 = rows[2];
			l.NO4 = rows[3];
			l.totalRank = rank.totalRank.transform.Find("Label").GetComponent<UILabel>();
			l.weekRank = rank.weekRank.transform.Find("Label").GetComponent<UILabel>();
			l.monthRank = rank.monthRank.transform.Find("Label").GetComponent<UILabel>();
			l.cam = camera.GetComponent<Camera>();
			l.friendTips = tips.gameObject;
		});
	}
}
