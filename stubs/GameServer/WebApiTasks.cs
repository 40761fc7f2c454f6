// Stand-in for the game's web API server (not rebuilt): the tasks. The client follows a task's steps and sends the
// role's progress (Player/UpdateTask); a finished task is claimed with Player/SubmitTask, which pays its reward, from
// the game tables' Task section (InitInfo.json), into the role's purse and bag.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace LocalServers
{
	public sealed partial class WebApiServer
	{
		// The item names of the Task section's rewards and the store's item groups they stand for.
		static readonly Dictionary<string, string> rewardGroups = new Dictionary<string, string>
		{
			{ "Equip", "Equipment" }, { "Weapon", "Weapon" }, { "GenStone", "GemStone" }, { "UrberStone", "UrberStone" },
			{ "PowerUpStone", "PowerUpStone" }, { "FunctionalProps", "FunctionalProps" },
		};

		// PI = role ID, ST = the count of every step ("step:count,..."), T = the task the progress finished ("": none),
		// CT = the current task of each line ("": unchanged). "0" no such role, else the finished tasks not yet claimed,
		// "id,...".
		string UpdateTask(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			if (role == null) return "0";
			role.TaskSubsets = form["ST"] ?? "";
			if (!string.IsNullOrEmpty(form["CT"])) role.CurrentTasks = form["CT"];
			string done = form["T"];
			if (!string.IsNullOrEmpty(done) && !role.Tasks.Split(',').Contains(done)) role.Tasks += (role.Tasks == "" ? "" : ",") + done;
			return role.Tasks;
		}

		// PI = role ID, TI = the task, RT and II = the kind and table ID of the reward chosen from the task's choice ("" and
		// 0 when it has none). "-100": no such role or task, or one that is not among the role's finished tasks (the daily
		// ones, BT 2, are kept on the device alone). Else the task is claimed: its money and exp go to the role, its items
		// into the bag, and the reply lists the items, "itemType&itemId&count&typeId,..." (one entry a weapon or piece of
		// equipment), or "-1" when there are none.
		string SubmitTask(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			int id;
			var task = int.TryParse(form["TI"], out id) ? TableRow("T", id) : null;
			if (role == null || task == null) return "-100";
			var finished = role.Tasks.Split(',').ToList();
			bool daily = Number(task, "BT") == 2;
			if (!daily && !finished.Remove(id.ToString())) return "-100";
			if (!daily)
			{
				role.Tasks = string.Join(",", finished);
				role.TaskHistory += (role.TaskHistory == "" ? "" : ",") + id;
				string steps = task["S"].GetString().Trim();
				role.TaskSubsets = string.Join(",", role.TaskSubsets.Split(',').Where(s => s != "" && !steps.Split(',').Contains(s)));
			}
			var rewards = task["R"].GetString().Split(';').ToList();
			rewards.AddRange(task["SR"].GetString().Split(';').Where(r => r.StartsWith(form["RT"] + ":" + form["II"] + "*")));
			var given = new List<string>();
			foreach (string reward in rewards)
			{
				string[] kv = reward.Split(':');
				if (kv.Length != 2) continue;
				string[] item = kv[1].Split('*');
				if (rewardGroups.ContainsKey(kv[0]) && item.Length == 2)
					foreach (var g in Give(role, rewardGroups[kv[0]], int.Parse(item[0]), int.Parse(item[1])))
						given.Add(g.ItemType + "&" + g.Item.ID + "&" + g.Count + "&" + g.Item.Type);
				else
					Earn(role, kv[0], int.Parse(kv[1]));
			}
			return given.Count == 0 ? "-1" : string.Join(",", given);
		}

		// Money or exp the role earns: "Gold", "Diamond", "Shell" or "Exp".
		static void Earn(Role role, string kind, int amount)
		{
			switch (kind)
			{
				case "Gold": role.Gold += amount; break;
				case "Diamond": role.Diamonds += amount; break;
				case "Shell": role.Shells += amount; break;
				case "Exp": role.Exp += ExpEarned(role, amount); break;
			}
		}

		// Exp as the client counts it (BaseAttributes.UpdateAttributes): twice while a double-exp book runs.
		static int ExpEarned(Role role, int exp)
		{
			return role.DoubleExpEnd > DateTime.Now ? 2 * exp : exp;
		}

		// Puts count items of the store's item group (its table row type) into the role's bag, as the store does: each
		// weapon or piece of equipment an item of its own that lasts its row's days, the others on the role's stack. Each
		// item it went into, with the item type the client adds it as and the count; none when the table has no such row.
		List<(BagItem Item, int ItemType, int Count)> Give(Role role, string group, int type, int count)
		{
			var given = new List<(BagItem, int, int)>();
			int g = Array.FindIndex(goods, x => x.Group == group);
			var row = g < 0 ? null : TableRow(goods[g].Table, type);
			if (row == null || count < 1) return given;
			var good = goods[g];
			int itemType = good.Kind == "FPI" && type == 1 ? 5 : good.Kind == "FPI" && type == 2 ? 2 : good.ItemType;
			if (good.Kind == "WI" || good.Kind == "EI")
				for (int i = 0; i < count; i++) given.Add((PutInBag(role, good.Kind, type, 1, Number(row, "ET")), itemType, 1));
			else
				given.Add((PutInBag(role, good.Kind, type, count, -5), itemType, count));
			return given;
		}
	}
}
