/*
 * Turns game events into task progress. Trigger picks a task either by direct ID or by scanning
 * Player.Tasks for a matching Type. OtherJudge gates the scan and rewrites the event parameter
 * into a subtask ID. SelectSubSet then raises that subtask's count in Player.TaskSubsetTxt, a
 * comma list of "subID:count" pairs, and sets isbeyond when the count is already at its cap.
 * SaveTaskStatus records completion: on the device for BType 2 tasks, through the server's
 * "UpdateTask" call for the others. The Parameter and isbeyond fields carry results between these
 * steps, so they must run in this order on one thread.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using DB.Model;

/// <summary>
/// 任务管理类,任务由服务器统一下发时当前任务,任务数据由客服端自身传输给服务器
/// 任务都生存在服务器上,要触发任务只需要调用Trigger这个方法用于触发通过类型来触发对应的任务
/// 任务分为总任务,和支线任务,支线任务分之线是总任务的子任务
/// </summary>
public class TaskManager : ITaskManager
{
    #region 接口
    /// <summary>
    /// Plain flag that no code in this class reads.
    /// </summary>
    bool isTipsShow = false;
    public bool IsTipsShow
    {
        get 
        {
            return isTipsShow;
        }
        set 
        {
            isTipsShow=value;
        }
    }
    #endregion

    #region Privte
    /// <summary>
    /// Set by Trigger, rewritten by OtherJudge into a subtask ID, then read back by Trigger when a
    /// task has several subtasks.
    /// </summary>
    private string Parameter = string.Empty;
    /// <summary>
    /// Set by SelectSubSet; true means the subtask was found but its next count would pass its cap,
    /// so Trigger skips SaveTaskStatus.
    /// </summary>
    private bool isbeyond = false;
    #endregion
  

    #region Public

    /// <summary>
    /// 触发
    /// </summary>
    /// <param name="TaskID">Task I.</param>
    /// <param name="parameter">参数.</param>
    /// <param name="Type">Type.</param>
    public void Trigger(int TaskID, string parameter, int Type) {
        Parameter = parameter;
		// Reset first, so TaskID is nonzero only when this call matched a task.
		Manager.Player.TaskID = 0;
        if (TaskID != 0)
        {
            // A direct task ID goes to its first subtask without the OtherJudge mapping.
            foreach (int key in Manager.Player.Tasks.Keys)
            {
                if (TaskID == key)
                {
                    Manager.Player.TaskID = Manager.Player.Tasks[key].ID;
                    // Split(':')[0] on the whole Subset keeps the ID of its first pair: "3:5,4:2"
                    // gives "3".
                    SelectSubSet(Manager.Player.Tasks[key].Subset.Split(':')[0], Manager.Player.Tasks[key]);
                    if (!isbeyond)
                    {
                        SaveTaskStatus(Manager.Player.Tasks[key]);
                    }
                    break;
                }
            }
        }
        else
        {
            // The break at the level-gated branch leaves this whole scan, while the breaks in the
            // subtask loops below leave only those loops, so later tasks of the same Type are
            // still checked.
            foreach (DB.Model.Task task in Manager.Player.Tasks.Values)
            {
                // Restored for every task because OtherJudge may have rewritten it while checking
                // the previous task.
                Parameter = parameter;
                if (task.MaxTerm >= 0 && task.Type == Type)
                {
                    if (OtherJudge(task))
                    {
                        if (task.SubsetTerm != string.Empty)
                        {
                            //这里是判断子任务是否全部完成
                            string[] subjudge = task.SubsetTerm.Split(':');
                            // A "L:n" term needs the player's level to reach n, for example "L:10"
                            // needs level 10 or more; any other prefix records nothing, and a term
                            // without a numeric second field throws.
                            if (subjudge[0] == "L" && BaseAttributes.UserLevel >= int.Parse(subjudge[1]))
                            {
                                Manager.Player.TaskID = task.ID;
                                SelectSubSet(task.Subset.Split(':')[0], task);
                                if (!isbeyond)
                                {
                                    SaveTaskStatus(task);
                                }
                                break;
                            }
                        }
                        else
                        {
                            string[] subdata = task.Subset.Split(',');
                            // A single-subtask task records progress whatever the parameter is.
                            if (subdata.Length == 1)
                            {
                                for (int i = 0; i < subdata.Length; i++)
                                {
                                    if (subdata[i] != string.Empty)
                                    {
                                        string[] sdata = subdata[i].Split(':');
                                        Manager.Player.TaskID = task.ID;
                                        SelectSubSet(sdata[0], task);
                                        if (!isbeyond)
                                        {
                                            SaveTaskStatus(task);
                                        }
                                        break;

                                    }

                                }
                            }
                            else
                            {
                                for (int i = 0; i < subdata.Length; i++)
                                {
                                    if (subdata[i] != string.Empty)
                                    {
                                        string[] sdata = subdata[i].Split(':');
                                        // With several subtasks the mapped parameter must equal a
                                        // subtask ID: for Subset "66:10,67:20", parameter "67"
                                        // selects subtask 67.
                                        if (Parameter == sdata[0])
                                        {
                                            Manager.Player.TaskID = task.ID;
                                            SelectSubSet(sdata[0], task);
                                            if (!isbeyond)
                                            {
                                                SaveTaskStatus(task);
                                            }
                                            break;

                                        }
                                    }
                                }
                            }
                        }
                    }                 
                }
            }
        }
    }

    /// <summary>
    /// 特殊判定
    /// </summary>
    /// <returns><c>true</c>, if judge was othered, <c>false</c> otherwise.</returns>
    bool OtherJudge(DB.Model.Task task) {
        // 情况有很多都是多个ID对应一个参数的关系

        //4级采集
        if (task.Type == 6)
        {
            //大地祝福
            if (task.ID == 8)
            {
                // Task types other than 6, 10, 2, 20 and 4 pass with Parameter untouched. Inside
                // those five types, a task passes only when its ID and the raw parameter match a
                // listed pair, and Parameter then becomes the subtask ID; for example task 8 with
                // "7" or "8" becomes "3". A non-numeric parameter throws from int.Parse in these
                // branches.
                if (int.Parse(Parameter) == 7||int.Parse(Parameter) == 8)
                {
                    Parameter = "3";
                    return true;
                }
            }
            //3连击
            if (task.ID == 10)
            {
                if (int.Parse(Parameter) == 4)
                {
                    Parameter = "5";
                    return true;
                }
            }
            //寻找伙伴
            if (task.ID == 13)
            {
                if (int.Parse(Parameter) == 1)
                {
                    Parameter = "8";
                    return true;
                }
            }

            //拥有物攻女英雄
            if (task.ID == 17)
            {
                if (int.Parse(Parameter) == 15)
                {
                    Parameter = "10";
                    return true;
                }
            }

            //获得5个爆炸或自爆（队伍中有无所谓）
            if (task.ID ==17)
            {
                // A second block for the same task ID is reached only when the first block's value
                // did not match, so task 17 maps 15 to "10" and 18, 20, 21 or 22 to "11".
                if (int.Parse(Parameter) == 18||int.Parse(Parameter) == 20||int.Parse(Parameter) == 21||int.Parse(Parameter) == 22)
                {
                    Parameter = "11";
                    return true;
                }
            }
            //拥有2个奶妈
            if (task.ID == 19)
            {
                if (int.Parse(Parameter) == 19)
                {
                    Parameter = "15";
                    return true;
                }
            }
            //拥有2个防御法师
            if (task.ID == 32)
            {
               
                if (int.Parse(Parameter) == 17)
                {
                    Parameter = "27";
                    return true;
                }
            }

            //拥有物理伤害增强英雄
            if (task.ID == 32)
            {
                if (int.Parse(Parameter) == 11)
                {
                    Parameter = "28";
                    return true;
                }
            }
            ///明哨
            if (task.ID == 84)
            {
                if (int.Parse(Parameter) == 9)
                {
                    Parameter = "71";
                    return true;
                }
            }
            ///减速男
            if (task.ID == 84)
            {
                // Task 84 likewise maps 9 to "71" and 14 to "72".
                if (int.Parse(Parameter) == 14)
                {
                    Parameter = "72";
                    return true;
                }
            }
            ///光明使者
            if (task.ID == 40)
            {
                if (int.Parse(Parameter) == 14)
                {
                    Parameter = "80";
                    return true;
                }
            }
            ///圣光使者
            if (task.ID == 43)
            {
                if (int.Parse(Parameter) == 12)
                {
                    Parameter = "81";
                    return true;
                }
            }
            ///重生男
            if (task.ID == 52)
            {
                if (int.Parse(Parameter) == 16)
                {
                    Parameter = "82";
                    return true;
                }
            }
            ///修配机器人
            if (task.ID == 57)
            {
                if (int.Parse(Parameter) == 13)
                {
                    Parameter = "83";
                    return true;
                }
            }

           
            return false;
        }

        //进入教学房
        if (task.Type == 10)
        {

            //imp来一发
            if (task.ID == 22)
            {
                if (int.Parse(Parameter) == 1)
                {
                    Parameter = "16";
                    return true;
                }
            }
            //杀死antator
            if (task.ID == 24)
            {
                if (int.Parse(Parameter) == 1)
                {
                    Parameter = "17";
                    return true;
                }
            }
            //穿越羽毛森林
            if (task.ID == 23)
            {
                if (int.Parse(Parameter) == 4)
                {
                    Parameter = "19";
                    return true;
                }
            }
            //1v1对战AI
            if (task.ID == 29)
            {
                if (int.Parse(Parameter) == 2)
                {
                    Parameter = "24";
                    return true;
                }
            }
            //2v2大战AI
            if (task.ID == 30)
            {
                if (int.Parse(Parameter) == 2)
                {
                    Parameter = "25";
                    return true;
                }
            }
            //防御AI进攻
            if (task.ID == 33)
            {
                if (int.Parse(Parameter) == 3)
                {
                    Parameter = "29";
                    return true;
                }
            }

            //To level20
            if (task.ID == 62)
            {
                if (int.Parse(Parameter) == 1)
                {
                    Parameter = "39";
                    return true;
                }
            }
            //进入泯灭之地
            if (task.ID == 86)
            {
                if (int.Parse(Parameter) == 1)
                {
                    Parameter = "74";
                    return true;
                }
            }


            return false;
        }

        //二级采集
        if (task.Type == 2)
        {

            //ogre由来已久
            if (task.ID == 14)
            {
                if (int.Parse(Parameter) == 1)
                {
                    Parameter = "9";
                    return true;
                }
            }
            //remix初体验
            if (task.ID == 38)
            {
                if (int.Parse(Parameter) == 3)
                {
                    Parameter = "37";
                    return true;
                }
            }
            //染缸世界
            if (task.ID == 47)
            {
                if (int.Parse(Parameter) == 2)
                {
                    Parameter = "43";
                    return true;
                }
            }
            if (task.ID == 53)
            {
                if (int.Parse(Parameter) == 5)
                {
                    Parameter = "48";
                    return true;
                }
            }
            if (task.ID == 58)
            {
                if (int.Parse(Parameter) == 9)
                {
                    Parameter = "51";
                    return true;
                }
            }
            if (task.ID == 63)
            {
                if (int.Parse(Parameter) == 7)
                {
                    Parameter = "54";
                    return true;
                }
            }
            //死亡森林
            if (task.ID == 67)
            {
                if (int.Parse(Parameter) == 4)
                {
                    Parameter = "57";
                    return true;
                }
            }
            //赤灵原的火雨
            if (task.ID == 71)
            {
                if (int.Parse(Parameter) == 8)
                {
                    Parameter = "60";
                    return true;
                }
            }
            
            ///英雄崛起
            if (task.ID == 75)
            {
                if (int.Parse(Parameter) == 6)
                {
                    Parameter = "63";
                    return true;
                }
                
            }
            //进入圣光废墟
            if (task.ID == 85)
            {
                // Task 85 passes with any parameter, without parsing it.
                Parameter = "73";
                return true;
            }

            return false;
        }

        //觉醒
        if (task.Type == 20)
        {

            if (task.ID == 35)
            {
                if (int.Parse(Parameter) == 3)
                {
                    Parameter = "34";
                    return true;
                }
            }

            if (task.ID == 36)
            {
                if (int.Parse(Parameter) == 4)
                {
                    Parameter = "35";
                    return true;
                }
            }
            if (task.ID == 37)
            {
                if (int.Parse(Parameter) == 5)
                {
                    Parameter = "36";
                    return true;
                }
            }
            return false;
        }


        //特殊消除
        if (task.Type == 4)
        {
            //圣光使者 
            if (task.ID == 79)
            {
                // These three are the type 4 events that MainThread.OnLine fires at 10, 20 and 40
                // minutes online.
                if (int.Parse(Parameter) == 10)
                {
                    Parameter = "66";
                    return true;
                }
            }


            //邪恶邪灵
            if (task.ID == 80)
            {
                if (int.Parse(Parameter) == 20)
                {
                    Parameter = "67";
                    return true;
                }
            }

            //邪恶圣光
            if (task.ID == 81)
            {
                if (int.Parse(Parameter) == 40)
                {
                    Parameter = "68";
                    return true;
                }
            }
            return false;
        }

        // Reached for every other task type, which passes with the parameter unchanged.
        return true;
    }


    /// <summary>
    /// If TaskSubset already holds an entry for id, its count goes up by one while the cap from
    /// task.Subset allows it. With TaskSubset ["66:3","67:0"] and Subset "66:10,67:20", id "66"
    /// becomes "66:4". At "66:10", 11 is over the cap 10 and isbeyond is set. If no entry exists
    /// yet, the whole subtask line for the task is appended.
    /// </summary>
    void SelectSubSet(string id,DB.Model.Task task)
    {
        isbeyond = false;
        //判断为支线任务,检测前一个是否完成了
        bool isSub = false;
        for (int i = 0; i < Manager.Player.TaskSubset.Length; i++)
        {
            string[] subjudge = Manager.Player.TaskSubset[i].Split(':');
            if (subjudge[0] == id)
            {
                isSub = true;
                string[] subdata = task.Subset.Split(',');
                for (int j = 0; j < subdata.Length; j++)
                {
                    if (subdata[j] != string.Empty)
                    {
                        string[] ssdata = subdata[j].Split(':');
                        //这里是判断 新 的进度比当前的进度达到的程度要高
                        if (ssdata[0] == id && int.Parse(ssdata[1]) >= int.Parse(subjudge[1])+1)
                        {
                            // Only entry i is rewritten, here and in the device copy below, so no
                            // other pair with the same text, such as "5:3" inside "15:3", changes.
                            string[] parts = (string[])Manager.Player.TaskSubset.Clone();
                            parts[i] = id + ":" + (int.Parse(subjudge[1]) + 1);
                            Manager.Player.TaskSubsetTxt = string.Join(",", parts);
                            if (task.BType == 2)
                            {
                                string ptxt = PlayerPrefs.GetString("SubsetTask" + Manager.Player.ID, string.Empty);
                                // The device copy is rewritten entry by entry, replacing only
                                // whole entries equal to the old pair.
                                PlayerPrefs.SetString("SubsetTask" + Manager.Player.ID, string.Join(",", ptxt.Split(',').Select(entry => entry == Manager.Player.TaskSubset[i] ? parts[i] : entry).ToArray()));
                            }
                            isbeyond = false;
                            break;
                        }
                        // Set for every pair checked without success, so isbeyond ends true when
                        // id is missing from Subset or over its cap; an empty Subset leaves it
                        // false.
                        isbeyond = true;
                    }
                }
                break;
            }


        }

        //目前还没有开启支线任务,先检查了第一个全数据的支线任务,开启
        if (!isSub)
        {

            string QuenceStr = string.Empty;
            if (task != null)
            {
                string[] SubsetQuene = task.Subset.Split(',');
                for (int j = 0; j < SubsetQuene.Length; j++)
                {
                    string[] stsq = SubsetQuene[j].Split(':');
                    if (stsq[0] == id)
                    {
                        // The new line opens every subtask of the task, with id at 1 and the rest
                        // at 0: Subset "66:10,67:20" with id "67" gives "66:0,67:1".
                        QuenceStr += QuenceStr == string.Empty ? stsq[0] + ":1" : "," + stsq[0] + ":1";
                    }
                    else
                    {
                        QuenceStr += QuenceStr == string.Empty ? stsq[0] + ":0" : "," + stsq[0] + ":0";
                    }
                }
            }
            else
            {
                QuenceStr = id + ":" + 1;

            }
            //当前单机的游戏
            Manager.Player.TaskSubsetTxt += Manager.Player.TaskSubsetTxt == string.Empty ? QuenceStr : "," + QuenceStr;
            //被动任务保存
            if (task != null && task.BType == 2)
            {
                string ptxt = PlayerPrefs.GetString("SubsetTask" + Manager.Player.ID, string.Empty);
                PlayerPrefs.SetString("SubsetTask" + Manager.Player.ID, ptxt += ptxt == string.Empty ? QuenceStr : "," + QuenceStr);
            }

        }
        // The array is always rebuilt from the text, so the two stay in step after either branch.
        Manager.Player.TaskSubset = Manager.Player.TaskSubsetTxt.Split(',');
    }

    /// <summary>
    /// ST sends the subset progress without the part kept on the device for BType 2 tasks. For text
    /// "66:3,1:2" with stored "66:3", the first Replace removes "66:3," and sends "1:2"; the second
    /// removes a stored part with no comma after it. T and CT stay empty unless isTaskDone returns
    /// 1.
    /// </summary>
    public void SaveTaskStatus(DB.Model.Task _task) {
        Hashtable table = new Hashtable();
        //用户ID
        table.Add("PI", Manager.Player.ID);
        string subsettxt = Manager.Player.TaskSubsetTxt;
        if (PlayerPrefs.GetString("SubsetTask" + Manager.Player.ID, string.Empty) != string.Empty)
        {
            subsettxt = Manager.Player.TaskSubsetTxt.Replace(PlayerPrefs.GetString("SubsetTask" + Manager.Player.ID, string.Empty)+",", string.Empty)
                .Replace(PlayerPrefs.GetString("SubsetTask" + Manager.Player.ID, string.Empty), string.Empty);
        }
        table.Add("ST", subsettxt);//任务线全部传过去,判断里面的情况
        table.Add("CT", string.Empty);
        table.Add("T", string.Empty);
        if (_task.BType == 1) {
            if (TaskLeftController.MySlef.isTaskDone(_task)==1) {
                table [ "T"] = _task.ID;
                // CurrentTask holds three fields; a BType 1 task moves the first field forward
                // only to a higher ID, and a BType 3 task always replaces the third.
                if (_task.ID > int.Parse(Manager.Player.CurrentTask[0])) {
                    table ["CT"] = _task.ID + "," + Manager.Player.CurrentTask[1] + "," + Manager.Player.CurrentTask[2];
                    Manager.Player.CurrentTask[0] = _task.ID.ToString();
                } else {
                    table ["CT"] = Manager.Player.CurrentTask[0] + "," + Manager.Player.CurrentTask[1] + "," + Manager.Player.CurrentTask[2];
                }
            }

        } else if (_task.BType == 2) {
            if (TaskLeftController.MySlef.isTaskDone(_task)==1) {
                table ["T"] = _task.ID;
                table ["CT"] = Manager.Player.CurrentTask [0] + "," + Manager.Player.CurrentTask [1] + "," + Manager.Player.CurrentTask [2];
            }

        } else if (_task.BType == 3) {
            if (TaskLeftController.MySlef.isTaskDone(_task)==1) {
                table ["T"] = _task.ID;
                table ["CT"] = Manager.Player.CurrentTask [0] + "," + Manager.Player.CurrentTask [1] + "," + _task.ID;
                Manager.Player.CurrentTask [2] = _task.ID.ToString ();
			}
		} 

		// BType 2 tasks stay on the device: no server call is made, and the task list and the
		// panel are refreshed right away.
		if (_task.BType == 2) {
            bool done = TaskLeftController.MySlef.isTaskDone(_task)==1;
            if (done && Array.IndexOf(Manager.Player.TaskTxt.Split(','), _task.ID.ToString()) < 0) {
                Manager.Player.TaskTxt += Manager.Player.TaskTxt == string.Empty ? _task.ID.ToString() : "," + _task.ID;
            }
			string DTask=PlayerPrefs.GetString("Task"+Manager.Player.ID,string.Empty);
			// Both lists take the ID only once the task is done, and skip duplicate IDs.
			if (done && Array.IndexOf (DTask.Split (','), _task.ID.ToString ()) < 0) {
				PlayerPrefs.SetString ("Task" + Manager.Player.ID, DTask += DTask == string.Empty ? _task.ID.ToString() : "," + _task.ID);
			}
            Manager.Player.Task = Manager.Player.TaskTxt.Split(',');
			TaskLeftController.MySlef.Init ();
		} else {
			// For BType 1 and 3 the request is sent even when the task is not done, so the server
			// still receives the subtask progress with T and CT empty.
			Manager.WebServer.LoadDBCode("Player", "UpdateTask", table, (string val) =>
				{
					if (val != "0")
					{
						// A reply other than "0" is the server's list of done task IDs, extended
						// with the device list: "1,2" and "79" give "1,2,79", and an empty reply
						// leaves only the device list.
						val += val == string.Empty ? PlayerPrefs.GetString("Task"+Manager.Player.ID,string.Empty) : "," + PlayerPrefs.GetString("Task"+Manager.Player.ID,string.Empty);
						Manager.Player.TaskTxt = val;

						Manager.Player.Task = val.Split(',');
						TaskLeftController.MySlef.Init ();
					}
					else
					{
						Debug.Log("---错误");
					}
				});
		}


    }
    #region 特殊事件(切场景)

    /// <summary>
    /// Clears the active task ID and rebuilds the task panel without recording any progress.
    /// </summary>
    public void LevelTrigger() {

        Manager.Player.TaskID = 0;
		TaskLeftController.MySlef.Init ();
    }

    #endregion

    #endregion

}
