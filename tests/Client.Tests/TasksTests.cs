// The tasks (TaskManager, the task panels of the shared UI): the triggers as the game fires them move the tasks of the
// game tables, the web API stand-in keeps their progress, and a finished task's reward is claimed.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TasksTests : IDisposable
{
	readonly Session session = new Session();

	public void Dispose() { session.Dispose(); }

	static GameObject TaskButton { get { return UpButtonsController.mInstance.d_TaskButton; } }

	static string Tip { get { return TextTip.mInstance.label.text; } }

	// Opens the task panel, picks the task's row and presses the claim button.
	static void Claim(string grid, int task)
	{
		Session.Click("DontDestroyUI/UpButtons/Task");
		Session.Until(() => GameObject.Find("DontDestroyUI/TaskLeft/" + grid + "/" + task) != null);
		Session.Click("DontDestroyUI/TaskLeft/" + grid + "/" + task);
		Session.Click("DontDestroyUI/TaskRight/OK");
	}

	[Fact]
	public void TenMinutesOnlineFinishTheDailyTaskAndItsRewardIsClaimed()
	{
		// A double-exp book runs: the reward's 30 exp count twice, on the client and on the server.
		var role = session.EnterMainScene("Hero", r => r.DoubleExpEnd = System.DateTime.Now.AddHours(1));
		// MainThread.OnLine counts the minutes of the day: the next one is the tenth.
		PlayerPrefs.SetInt("OnLine" + role.ID, 9);
		UnityHost.Run(60);
		Session.Until(() => TaskButton.GetComponent<TweenScale>().enabled);
		Assert.Equal("在线十分钟完成", Tip);

		Claim("Section3/GO3/GOGrid3", 79);
		Session.Until(() => Tip == "奖励领取成功!");
		Assert.False(TaskButton.GetComponent<TweenScale>().enabled);
		Assert.Equal((100, 60), (role.Gold, role.Exp));
		Assert.Equal((100, 60), (BaseAttributes.Gold, BaseAttributes.Exp));

		// The day's next online task takes its place, counted from the claim: twenty minutes, and no gold this time.
		PlayerPrefs.SetInt("OnLine" + role.ID, 19);
		UnityHost.Run(60);
		Claim("Section3/GO3/GOGrid3", 80);
		Session.Until(() => role.Shells == 5);
		UnityHost.Run(1);
		Assert.Equal((100, 5), (BaseAttributes.Gold, BaseAttributes.Shell));
		Assert.Empty(UnityHost.Errors);
	}

	[Fact]
	public void OnANewDayTheMinutesOnlineCountAgain()
	{
		var role = session.EnterMainScene("Hero");
		// The day ends while the player is online: the minutes of the day before start again from 0, then count.
		PlayerPrefs.SetString("TaskTime" + role.ID, (DateTime.Now.DayOfYear - 1).ToString());
		PlayerPrefs.SetInt("OnLine" + role.ID, 9);
		UnityHost.Run(120);
		Assert.Equal(1, PlayerPrefs.GetInt("OnLine" + role.ID));
	}

	[Fact]
	public void AMainTasksStepIsKeptOnTheServerAndItsRewardGoesToTheRoleAndTheBag()
	{
		var role = session.EnterMainScene("Hero");
		Claim("Section1/GO1/GOGrid1", 1);
		Assert.Equal("此任务还未完成!", Tip);

		// Equipping a weapon, as the bag fires it, twice: the second is beyond the task's one step.
		Manager.TaskManager.Trigger(TaskTriggerType.MainTask, null, 7);
		Manager.TaskManager.Trigger(TaskTriggerType.MainTask, null, 7);
		Session.Until(() => role.Tasks == "1");
		Assert.Equal(("1:1", "1,0,0"), (role.TaskSubsets, role.CurrentTasks));
		UnityHost.Run(1);
		Claim("Section1/GO1/GOGrid1", 1);
		Session.Until(() => Tip == "奖励领取成功!");
		UnityHost.Run(1);
		Assert.Equal(("", "1", 100, 50), (role.Tasks, role.TaskHistory, role.Gold, role.Exp));

		// The next main task opens; its reward, beside the weapon of task 1, holds a gem.
		Manager.TaskManager.Trigger(0, null, TaskCondition.Tutorial03);
		Session.Until(() => role.Tasks == "2");
		UnityHost.Run(1);
		Claim("Section1/GO1/GOGrid1", 2);
		Session.Until(() => role.Bag.Count == 2);
		var gem = role.Bag.Single(i => i.Kind != "WI");
		Assert.Equal(("GSI", 1), (gem.Kind, gem.Type));
		Session.Until(() => ItemsInfo.items_Stone.Any(i => i != null && i.ID == gem.ID));
		Assert.Equal((300, 130), (role.Gold, role.Exp));
		Assert.Empty(UnityHost.Errors);
	}

	[Fact]
	public void ClaimingATaskKeepsATaskWhoseIdHoldsItsDigits()
	{
		// Main task 5 (its step "5:1") is done, and a won match finishes the daily task 15 (its step "15:1").
		var role = session.EnterMainScene("Hero", r => (r.Tasks, r.TaskSubsets, r.CurrentTasks, r.TaskHistory) = ("5", "5:1", "5,0,0", "1,2,3,4"));
		Manager.TaskManager.Trigger(0, null, 5);
		Session.Until(() => Manager.Player.TaskTxt == "5,15");

		Claim("Section1/GO1/GOGrid1", 5);
		Session.Until(() => Tip == "奖励领取成功!");
		Assert.Equal(("15", "15:1"), (Manager.Player.TaskTxt, Manager.Player.TaskSubsetTxt));
		Claim("Section3/GO3/GOGrid3", 15);
		Session.Until(() => role.Gold == 1200);
		Assert.Empty(UnityHost.Errors);
	}
}
