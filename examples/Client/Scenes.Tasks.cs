// The task panels of the shared UI: the task row prefab the list is made of, and the reward parts of the task's page.
using UnityEngine;

public static partial class Scenes
{
	// A row of the task list: its name, the finished or in-progress mark, and the available mark.
	static GameObject TaskRow()
	{
		var row = Row(null, "TaskRow");
		Part<UIFilledSprite>(row.transform, "EIco");
		Obj("LIco", row.transform);
		return UnityHost.Prefab(row);
	}

	// The task page's rewards: the gold, shell and diamond icons with their amounts, four item rewards and four item
	// rewards to choose from.
	static void TaskRewards(TaskRightController t)
	{
		t.GlodReward = Obj("GlodReward", t.transform);
		t.ShellReward = Obj("ShellReward", t.transform);
		t.DiamondReward = Obj("DiamondReward", t.transform);
		foreach (var money in new[] { t.GlodReward, t.ShellReward, t.DiamondReward }) Part<UILabel>(money.transform, "Label");
		t.TaskNoSelectRewards = new TaskRewardController[4];
		t.TaskRewards = new TaskRewardController[4];
		for (int i = 0; i < 4; i++)
		{
			t.TaskNoSelectRewards[i] = TaskReward(t.transform, "Reward" + (i + 1), false);
			t.TaskRewards[i] = TaskReward(t.transform, "Choice" + (i + 1), true);
		}
	}

	// An item reward: its icon on its tinted back and its count ("*99" until the page fills it in), and either its name
	// or, for a reward to choose, the selection mark.
	static TaskRewardController TaskReward(Transform parent, string name, bool choice)
	{
		return Script<TaskRewardController>(parent, name, r =>
		{
			r.gameObject.AddComponent<BoxCollider>();
			Part<UILabel>(r.transform, "Label").text = "*99";
			r.ICOGO = Part<UIFilledSprite>(r.transform, "ICOGO").gameObject;
			r.ICOBKGO = Part<UISlicedSprite>(r.transform, "ICOBKGO").gameObject;
			if (choice)
			{
				r.CutBGGO = Part<UISlicedSprite>(r.transform, "CutBGGO").gameObject;
				r.CutBGGO.AddComponent<TweenColor>();
			}
			else
			{
				r.NumGO = Part<UILabel>(r.transform, "NumGO").gameObject;
				r.NameGO = Part<UILabel>(r.transform, "NameGO").gameObject;
			}
		});
	}
}
