/*
 * Shows one task in a panel and submits it for its reward. SetTask fills the description, progress
 * terms, icons and reward slots from a Task record, and caches the currency and experience amounts
 * that the OK handler applies after the server accepts the submission. The static SetTask(int)
 * finds the task in the downloaded catalog and forwards it to the instance that Start stores in
 * MySlef, so Start must run first. The static taskLock flag and the OK collider stop a second
 * submission while one is pending. Both PlayerPrefs and the in-memory player lists then drop the
 * finished task.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using DB.Model;
using System.Collections;
using System;

/// <summary>
/// Task panel component. The shown code reaches a single live instance through MySlef.
/// </summary>
public class TaskRightController : MonoBehaviour
{
    /// <summary>
    /// Start sets this to the running instance, and the static SetTask(int) forwards through it. It
    /// stays null until a panel has started.
    /// </summary>
    public static TaskRightController MySlef = null;
    /// <summary>
    /// LabelGO1 to LabelGO6 and RewardGO are label objects. Start caches their UILabel components
    /// into Label1 to Label6 and LabelReward, so each object must carry a UILabel.
    /// </summary>
    public GameObject LabelGO1;
    public GameObject LabelGO2;
    public GameObject LabelGO3;
    public GameObject LabelGO4;
    public GameObject LabelGO5;
    public GameObject LabelGO6;
    public GameObject RewardGO;

    /// <summary>
    /// Clicking OKGO submits the current task. Its BoxCollider is switched off while a submission
    /// is in flight.
    /// </summary>
    public GameObject OKGO;
    public GameObject CloseGO;

    private UILabel Label1;
    private UILabel Label2;
    private UILabel Label3;
    private UILabel Label4;
    private UILabel Label5;
    private UILabel Label6;
    private UILabel LabelReward;


    /// <summary>
    /// Up to two task icons. GetTaskTerm fills them from the ';'-separated sprite names in
    /// Task.Ico, after SetTask has hidden both.
    /// </summary>
    public UIFilledSprite Ico1;
    public UIFilledSprite Ico2;

    /// <summary>
    /// Gold, shell and diamond badges. SetReward hides them with a zero scale and shifts them
    /// sideways so that the shown amounts sit in a row.
    /// </summary>
    public GameObject GlodReward;
    public GameObject ShellReward;
    public GameObject DiamondReward;

    /// <summary>
    /// Slots for rewards the player picks one of. SetReward fills at most four of them and
    /// preselects the first.
    /// </summary>
    public TaskRewardController[] TaskRewards;
    /// <summary>
    /// Slots for rewards granted without a choice. SetReward fills them in order using its ii
    /// counter and hides the rest.
    /// </summary>
    public TaskRewardController[] TaskNoSelectRewards;

    /// <summary>
    /// Backing field for the selected slot. It is static, so every panel instance shares it.
    /// </summary>
    static TaskRewardController selectTaskReward;

    public static TaskRewardController SelectTaskReward
    {
        get { return selectTaskReward; }
        // The setter calls SetSelect on the incoming slot before storing it, so it must be given a
        // non-null slot. It does not un-highlight the previous slot; SetReward does that by
        // calling SetNotSelect first.
        set
        {
            // 设置选中效果
            value.SetSelect();

            selectTaskReward = value;
        }
    }

    public static string SelectRewardType;
    public static int SelectRewardID;

    /// <summary>
    /// Gold, shell, experience and diamond amounts that SetReward parses for the shown task. The OK
    /// callback passes them to BaseAttributes.UpdateAttributes once the server has replied.
    /// </summary>
    public int GoldNum;

    public int ShellNum;

    public int ExpNum;

    public int DiamondNum;

    /// <summary>
    /// The task currently shown, set by SetTask. The OK handler reads its ID, BType, Subset and
    /// SelectReward, so a task must be set before OK is clicked.
    /// </summary>
    private Task Cuttask;

    /// <summary>
    /// Static guard that is set when a submission starts and cleared on every exit path of the
    /// handler and its server callback. A click that arrives in between returns at once.
    /// </summary>
    public static bool taskLock = false;


    /// <summary>
    /// Switches only the close button's collider. Passing false makes the button ignore clicks
    /// without hiding it.
    /// </summary>
    public void Close(bool flag)
    {
        CloseGO.GetComponent<BoxCollider>().enabled = flag;
    }

    /// <summary>
    /// Drops the comma-separated entries of a list that equal one of the given entries, and no
    /// entry that only contains one, as "6:1" within "66:1".
    /// </summary>
    private static string RemoveEntries(string list, string entries)
    {
        // Example: RemoveEntries("3,13,8:2", "3") gives "13,8:2". Entries of both lists are
        // trimmed before they are compared, but kept entries keep their original spacing. An empty
        // list always gives an empty string.
        string[] removed = entries.Split(',').Select(s => s.Trim()).ToArray();
        return string.Join(",", list.Split(',').Where(s => Array.IndexOf(removed, s.Trim()) < 0).ToArray());
    }

    // Use this for initialization
    void Start()
    {
        // Registers this panel as the shared instance before anything reads MySlef.
        MySlef = this;

        Label1 = LabelGO1.GetComponent<UILabel>();
        Label2 = LabelGO2.GetComponent<UILabel>();
        Label3 = LabelGO3.GetComponent<UILabel>();
        Label4 = LabelGO4.GetComponent<UILabel>();
        Label5 = LabelGO5.GetComponent<UILabel>();
        Label6 = LabelGO6.GetComponent<UILabel>();
        LabelReward = RewardGO.GetComponent<UILabel>();

        

        // OK handler. It checks that the shown task is listed in the player's TaskTxt, records the
        // task locally when BType is 2, sends SubmitTask to the server and applies the reply.
        UIEventListener.Get(OKGO).onClick = go =>
        {
            // Ignores the click while an earlier submission is still pending.
            if (taskLock) return;
            taskLock = true;

            bool isDona = false;
            // TaskTxt is a comma-separated list of the task IDs the player may submit. When it is
            // empty, no task qualifies, so the handler shows the not-finished tip and releases the
            // lock.
            if (Manager.Player.TaskTxt != string.Empty)
            {
                string[] tempTasks = Manager.Player.TaskTxt.Split(',');
                for (int i = 0; i < tempTasks.Length; i++)
                {
                    // Empty entries, such as those left by a trailing comma, are skipped before
                    // int.Parse. Any other non-numeric entry throws here.
                    if (tempTasks[i] != string.Empty && Cuttask.ID == int.Parse(tempTasks[i]))
                    {
                        isDona = true;
                        break;
                    }
                }
            }
            else
            {

                TextTip.mInstance.Show("此任务还未完成!");
                taskLock = false;
                return;

            }
            if (isDona == true)
            {
                // Blocks further clicks on OK until the server callback re-enables the collider.
                OKGO.GetComponent<BoxCollider>().enabled = false;
                // Only BType 2 tasks are recorded in PlayerPrefs here. Every key is suffixed with
                // the player ID, so each player on the device keeps separate lists.
                if (Cuttask.BType != null && Cuttask.BType == 2)
                {
                    string historyTask = PlayerPrefs.GetString("DayhistoryTask" + Manager.Player.ID, string.Empty);
                    // Appends the ID to the comma list, with no leading comma when the list is
                    // empty. For example, "12" plus task 15 gives "12,15".
                    historyTask = historyTask + (historyTask == string.Empty ? Cuttask.ID.ToString() : "," + Cuttask.ID.ToString());
                    // Stores the current day of the year (1 to 366) under TaskTime, next to the
                    // history list.
                    PlayerPrefs.SetString("TaskTime" + Manager.Player.ID, DateTime.Now.DayOfYear.ToString());
                    PlayerPrefs.SetString("DayhistoryTask" + Manager.Player.ID, historyTask);



                    // Drops the task's ID from the stored task list and its subset entries from
                    // the stored subset list. This mirrors the in-memory cleanup done after the
                    // reply.
                    string Tasks = PlayerPrefs.GetString("Task" + Manager.Player.ID, string.Empty);
                    Tasks = RemoveEntries(Tasks, Cuttask.ID.ToString());
                    PlayerPrefs.SetString("Task" + Manager.Player.ID, Tasks);

                    string SubTasks = PlayerPrefs.GetString("SubsetTask" + Manager.Player.ID, string.Empty);
                    SubTasks = RemoveEntries(SubTasks, Cuttask.Subset);
                    PlayerPrefs.SetString("SubsetTask" + Manager.Player.ID, SubTasks);

                    // For task 79 or 80 only, the ID is also written as CurrentTask in PlayerPrefs
                    // and into index 1 of Player.CurrentTask, and OnLine is reset to 0.
                    if (Cuttask.ID == 79 || Cuttask.ID == 80)
                    {
                        PlayerPrefs.SetInt("CurrentTask" + Manager.Player.ID, Cuttask.ID);
                        Manager.Player.CurrentTask[1] = Cuttask.ID.ToString();
                        PlayerPrefs.SetInt("OnLine" + Manager.Player.ID, 0);
                    }
                }
                // Request fields: PI is the player ID, TI the task ID, and RT and II the chosen
                // slot's Type and ID. RT and II fall back to an empty string and 0 when the task
                // offers no selectable reward or no slot is selected.
                Hashtable hasTable = new Hashtable();
                hasTable.Add("PI", Manager.Player.ID);//Player Id
                hasTable.Add("TI", Cuttask.ID);//Task Id
                hasTable.Add("RT", Cuttask.SelectReward == string.Empty ? string.Empty : SelectTaskReward != null ? SelectTaskReward.Type : string.Empty);//Reward Type
                hasTable.Add("II", Cuttask.SelectReward == string.Empty ? 0 : SelectTaskReward != null ? SelectTaskReward.ID : 0);//Item ID

                // The callback runs when the server replies. The PlayerPrefs changes above are
                // already written, whatever the reply turns out to be.
                Manager.WebServer.LoadDBCode("Player", "SubmitTask", hasTable, val =>
                {
                    print(val);
                    // Re-enables OK on every reply, the failure reply included.
                    OKGO.GetComponent<BoxCollider>().enabled = true;

                    // "-100" takes the failure path: a retry tip is shown and no player state
                    // changes, so the task can be submitted again.
                    if (val == "-100")
                    {
                        TextTip.mInstance.Show("奖励领取失败请重新领取!");
                        taskLock = false;
                        return;
                    }

                    // Any reply other than "-1" is read as a list of items to add. "-1" takes the
                    // else branch, which does the same bookkeeping without adding items.
                    if (val != "-1")
                    {
                        // Removes the task from the player's Tasks collection and appends it to
                        // HistoryTask. It then rebuilds the Task and TaskSubset arrays from their
                        // text lists, so the arrays and the text stay in step.
                        Manager.Player.Tasks.Remove(Cuttask.ID);
                        Manager.Player.HistoryTask += ("," + Cuttask.ID);
                        Manager.Player.TaskTxt = RemoveEntries(Manager.Player.TaskTxt, Cuttask.ID.ToString());
                        Manager.Player.Task = Manager.Player.TaskTxt.Split(',');

                        Manager.Player.TaskSubsetTxt = RemoveEntries(Manager.Player.TaskSubsetTxt, Cuttask.Subset);
                        Manager.Player.TaskSubset = Manager.Player.TaskSubsetTxt.Split(',');
                        // Each reply entry is '&'-separated: b[0] is a type code, b[1] an item ID,
                        // b[2] a count and b[3] the second AutoAddByID argument.
                        string[] temp = val.Split(',');

                        for (int i = 0; i < temp.Length; i++)
                        {
                            string[] b = temp[i].Split('&');
                            StorageItem item = null;
                            // For type codes 0 and 1 the count is forced to 1. For example,
                            // "0&4&5&9" calls AutoAddByID(4, 9, 1, 0), while "2&15&3&7" calls
                            // AutoAddByID(15, 7, 3, 2).
                            if (int.Parse(b[0]) == 0 || int.Parse(b[0]) == 1)
                            {
                                item = ItemsInfo.mInstance.AutoAddByID(int.Parse(b[1]), int.Parse(b[3]), 1, int.Parse(b[0]));
                            }
                            else
                            {
                                item = ItemsInfo.mInstance.AutoAddByID(int.Parse(b[1]), int.Parse(b[3]), int.Parse(b[2]), int.Parse(b[0]));
                            }
                            // In the smithy scene, each new item is also pushed into the smithy
                            // controller's storage.
                            if (Application.loadedLevelName == "SmithyScene")
                            {
                                SmithyController.mInstance.AddItemToStorage(item);
                            }
                        }
                        TextTip.mInstance.Show("奖励领取成功!");
                        // Clears the task tip flag and disables the task button's scale tween. It
                        // then resets the button's scale to 1 so it does not stay mid-tween.
                        Manager.TaskManager.IsTipsShow = false;
                        if (UpButtonsController.mInstance.d_TaskButton != null)
                        {
                            UpButtonsController.mInstance.d_TaskButton.GetComponent<TweenScale>().enabled = false;
                            UpButtonsController.mInstance.d_TaskButton.transform.localScale = new Vector3(1, 1, 1);
                        }
                        if (PlayerInfo.isTutorials)
                        {
                            TutorialsController.mySelf.SerPrefs();
                        }
                        // Applies the amounts that SetReward cached for this task, in argument
                        // order gold, diamond, shell, experience.
                        BaseAttributes.UpdateAttributes(GoldNum, DiamondNum, ShellNum, ExpNum, false);
                        // In the backpack scene, the experience display is told of the change.
                        if (Application.loadedLevelName == "BackPack")
                        {
                            EXPShowController.mInstance.ExpChange();
                        }
                    }
                    else
                    {

                        // The "-1" reply runs the same task-list bookkeeping as the item reply but
                        // adds no items.
                        Manager.Player.Tasks.Remove(Cuttask.ID);
                        Manager.Player.HistoryTask += ("," + Cuttask.ID);
                        Manager.Player.TaskTxt = RemoveEntries(Manager.Player.TaskTxt, Cuttask.ID.ToString());
                        Manager.Player.Task = Manager.Player.TaskTxt.Split(',');


                        Manager.Player.TaskSubsetTxt = RemoveEntries(Manager.Player.TaskSubsetTxt, Cuttask.Subset);
                        Manager.Player.TaskSubset = Manager.Player.TaskSubsetTxt.Split(',');

                        TextTip.mInstance.Show("奖励领取成功!");
                        Manager.TaskManager.IsTipsShow = false;
                        if (UpButtonsController.mInstance.d_TaskButton != null)
                        {
                            UpButtonsController.mInstance.d_TaskButton.GetComponent<TweenScale>().enabled = false;
                            UpButtonsController.mInstance.d_TaskButton.transform.localScale = new Vector3(1, 1, 1);
                        }
                        if (PlayerInfo.isTutorials)
                        {
                            TutorialsController.mySelf.SerPrefs();
                        }
                        BaseAttributes.UpdateAttributes(GoldNum, DiamondNum, ShellNum, ExpNum, false);
                        if (Application.loadedLevelName == "BackPack")
                        {
                            EXPShowController.mInstance.ExpChange();
                        }
                    }
                    // The lock is released only after the reply is fully handled, so a new
                    // submission can start only after that point.
                    taskLock = false;
                });
            }
            else
            {
                // The task ID was not found in TaskTxt: the tip is shown, the lock is released and
                // nothing is sent.
                TextTip.mInstance.Show("此任务还未完成!");
                taskLock = false;
                return;
            }
        };
        // Close handler: hides the modal layer and the task panel and clears the panel
        // controller's isTask flag.
        UIEventListener.Get(CloseGO).onClick = go =>
        {
            Manager.MassageBox.HideModel();
            UpButtonsController.mInstance.ShowTaskPanel(false);
            UpButtonsController.mInstance.isTask = false;
        };

    }

    /// <summary>
    /// Grants the Exp, Gold and Shell parts of a task's reward string straight away, with one
    /// UpdateAttributes call per entry. For example, "Gold:50;Exp:10" calls (50,0,0,0) and then
    /// (0,0,0,10). Other keys, Diamond included, are ignored.
    /// </summary>
    public void AddExpGoldShell(Task task)
    {
        string[] b = task.Reward.Split(';');
        for (int i = 0; i < b.Length; i++)
        {
            string[] c = b[i].Split(':');
            switch (c[0])
            {
                case "Exp":
                    BaseAttributes.UpdateAttributes(0, 0, 0, int.Parse(c[1]), false);
                    break;
                case "Gold":

                    BaseAttributes.UpdateAttributes(int.Parse(c[1]), 0, 0, 0, false);
                    break;
                case "Shell":

                    BaseAttributes.UpdateAttributes(0, 0, int.Parse(c[1]), 0, false);
                    break;

                default: break;
            }
        }
    }

    /// <summary>
    /// Finds the task with this ID in the downloaded task catalog by linear search and shows it on
    /// MySlef. An unknown ID leaves the panel unchanged.
    /// </summary>
    public static void SetTask(int id)
    {
        foreach (var item in GetInfosFromWebServer.taskInfo)
        {
            if (item.ID == id)
            {
                MySlef.SetTask(item);
                return;
            }
        }
    }

    /// <summary>
    /// Shows a task in order: hides both icons, stores the task as Cuttask, writes its description
    /// and progress text, then lays out its rewards.
    /// </summary>
    private void SetTask(Task task)
    {
        Ico1.enabled = false;
        Ico2.enabled = false;
        Cuttask = task;
        Label2.text = task.Description;
        // Each GetTaskTerm call also sets the icons and enables or disables OK, so the later
        // call's state is the one that remains.
        Label4.text = GetTaskTerm(task.Term,false,task);
        // A MaxTerm of -1 takes the finished path, which enables OK. Any other value disables OK.
        if (task.MaxTerm == -1)
        {
            Label4.text = GetTaskTerm(task.Term, true,task);
        }
        else
        {
            Label4.text = GetTaskTerm(task.Term, false,task);
        }

        // SetReward must run for every shown task, because it resets and recomputes the amounts
        // that the OK handler applies.
        SetReward(task.Reward, task.SelectReward);
    }


    /// <summary>
    /// Builds the progress text for a task. It sets the icons from Task.Ico and collects the
    /// player's progress counts for the task's subset keys. It then formats each ';'-separated term
    /// entry and enables or disables OK according to isdone.
    /// </summary>
    string GetTaskTerm(string name, bool isdone,Task task)
    {
        if (task.Ico == string.Empty)
        {
            Ico1.enabled = false;
            Ico2.enabled = false;
        }
        else
        {
            // Empty pieces from stray ';' are dropped. Two or more names fill both icons; one name
            // fills only Ico1 and leaves Ico2 as SetTask left it. MakePixelPerfect resizes each
            // icon to its sprite.
            string[] icos = task.Ico.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (icos.Length > 1)
            {
                Ico1.enabled = true;
                Ico1.spriteName = icos[0];
                Ico1.MakePixelPerfect();
                Ico2.enabled = true;
                Ico2.spriteName = icos[1];
                Ico2.MakePixelPerfect();
            }
            else
            {
                Ico1.enabled = true;
                Ico1.spriteName = icos[0];
                Ico1.MakePixelPerfect();
            }
        }
        // numb holds up to 50 progress values in the order they are found. For each "key:value"
        // subset entry of the task, every player subset entry with the same key adds its value.
        int[] numb = new int[50];
        int i = 0;
        int v = 0;
        string[] taskSub = task.Subset.Split(',');
        for (int j = 0; j < taskSub.Length; j++)
        {
            if (taskSub[j] != string.Empty)
            {
                string[] Ssub = taskSub[j].Split(':');
                for (int k = 0; k < Manager.Player.TaskSubset.Length; k++)
                {
                    
                    if (Manager.Player.TaskSubset[k] != string.Empty)
                    {
                        string[] Pval = Manager.Player.TaskSubset[k].Split(':');
                        // Example: task subset "7:5" and player entry "7:2" share key 7, so 2 goes
                        // into the next numb slot. The formatting below reads numb by term index,
                        // so term entries and subset entries are expected in the same order.
                        if (Pval[0] == Ssub[0])
                        {
                            v = int.Parse(Pval[1]);
                            numb[i] = v;
                            i++;

                        }
                    }
                   
                }

            }
        }

        string dis = string.Empty;
        string[] temp = name.Split(';');
        for (int j = 0; j < temp.Length; j++)
        {
            // Only entries with a '(' after their first character are formatted. Any other entry
            // replaces the whole result with the raw name string, discarding the text built so
            // far.
            if (temp[j] != string.Empty && temp[j].IndexOf('(') > 0) 
            {
                // Example: "Kill(0/5)" gives n "Kill(", desc "0/5)" and f ["0", "5)"]. f[1] keeps
                // the closing bracket, so a length of 2 means a one-digit target.
                string n = temp[j].Substring(0, temp[j].IndexOf('(') + 1);
                string desc = temp[j].Replace(n, string.Empty);
                string[] f = desc.Split('/');
                if (isdone)
                {
                    GameButton.Enable(OKGO.GetComponent<UIButtonSound>());
                    // With a one-digit target the live count is shown, as "Kill(2/5)" when numb
                    // holds 2. Otherwise a finished task shows only the target, as "Kill(10)".
                    if (f[1].Length == 2)
                    {
                        dis += (n + numb[j] + "/" + f[1] + "\n");
                    }
                    else
                    {
                        dis += (n + f[1] + "\n");
                    }
                }
                else
                {
                    // For an unfinished task, one-digit targets also show the live count. Longer
                    // targets keep the stored text, as "Kill(3/10)".
                    GameButton.Disable(OKGO.GetComponent<UIButtonSound>());
                    if (f[1].Length == 2)
                    {
                        dis += (n + numb[j] + "/" + f[1] + "\n");
                    }
                    else
                    {
                        dis += (n  + f[0] +"/"+ f[1]+ "\n");
                    }
                }
            }
            else
            {
                dis = name;
            }
        }
        return dis;
    }

    /// <summary>
    /// Lays out a task's rewards. Reward holds fixed rewards as ';'-separated "Type:value" entries,
    /// and SelectReward holds the pick-one choices in the same form. The cached amounts and badges
    /// are reset first so a previous task's values do not carry over.
    /// </summary>
    private void SetReward(string Reward, string SelectReward)
    {
        GoldNum = ShellNum = ExpNum = DiamondNum = 0;
        if (DiamondReward != null)
        {
            DiamondReward.transform.localScale = Vector3.zero;
        }
        if (GlodReward != null)
        {
            GlodReward.transform.localScale = Vector3.zero;
        }
        if (ShellReward != null)
        {
            ShellReward.transform.localScale = Vector3.zero;
        }
        // These are the badge base positions; the parse loop moves badges relative to them, so the
        // layout depends on entry order. Example: "Gold:100;Shell:5;Diamond:3" leaves gold at x
        // 126 and diamond at 211, and moves shell by +20 and then +60 to 291.
        LabelReward.transform.localPosition = new Vector3(23, -239, -1);
        DiamondReward.transform.localPosition = new Vector3(211, -239, 0);
        GlodReward.transform.localPosition = new Vector3(126, -239, 0);
        ShellReward.transform.localPosition = new Vector3(211, -239, 0);
        Label6.text = string.Empty;

        LabelReward.text = string.Empty;
        string[] temp = Reward.Split(';');
        int ii = 0;
        for (int i = 0; i < temp.Length; i++)
        {
            string[] b = temp[i].Split(':');
            // Entries whose value has 10 or more characters skip this chain. ExpClient and
            // GoldClient below are checked regardless of length.
            if (temp[i] != string.Empty && b[1].Length < 10)
            {
                if ("Gold" == b[0])
                {
                    GoldNum = int.Parse(b[1]);
                    // A zero gold amount hides the gold badge and moves diamond and shell 100
                    // units left into its place.
                    if (GoldNum != 0)
                    {
                        GlodReward.transform.localScale = new Vector3(1, 1, 1);
                        GlodReward.GetComponentInChildren<UILabel>().text = b[1];
                    }
                    else
                    {
                        GlodReward.transform.localScale = Vector3.zero;
                        DiamondReward.transform.localPosition -= new Vector3(100, 0, 0);
                        ShellReward.transform.localPosition -= new Vector3(100, 0, 0);
                    }
                }
                else if ("Shell" == b[0])
                {
                    ShellNum = int.Parse(b[1]);
                    if (ShellNum != 0)
                    {
                        ShellReward.transform.localScale = new Vector3(1, 1, 1);
                        ShellReward.GetComponentInChildren<UILabel>().text = b[1];
                        // Shell moves 20 right when shown, and another 60 when a diamond is shown,
                        // so it sits after the diamond badge.
                        ShellReward.transform.localPosition += new Vector3(20, 0, 0);
                    }
                    else
                    {
                        ShellReward.transform.localScale = Vector3.zero;
                    }
                }
                else if ("Diamond" == b[0])
                {
                    DiamondNum = int.Parse(b[1]);
                    if (DiamondNum != 0)
                    {
                        DiamondReward.transform.localScale = new Vector3(1, 1, 1);
                        DiamondReward.GetComponentInChildren<UILabel>().text = b[1];
                        ShellReward.transform.localPosition += new Vector3(60, 0, 0);
                    }
                    else
                    {
                        DiamondReward.transform.localScale = Vector3.zero;
                        ShellReward.transform.localPosition += new Vector3(0, 0, 0);
                    }
                }
                else if ("Exp" == b[0])
                {
                    ExpNum = int.Parse(b[1]);
                    if (int.Parse(b[1]) != 0)
                    {
                        // A non-zero Exp is appended to the reward label as "Exp +N". A zero Exp
                        // clears the label and moves all three badges 100 units left.
                        LabelReward.text += (b[0] + " +" + b[1]);
                    }
                    else
                    {
                        LabelReward.text = string.Empty;
                        GlodReward.transform.localPosition -= new Vector3(100, 0, 0);
                        DiamondReward.transform.localPosition -= new Vector3(100, 0, 0);
                        ShellReward.transform.localPosition -= new Vector3(100, 0, 0);
                    }
                }
                else if ("Equip" == b[0])
                {

                    // Item values are "id*count". For example, "Equip:12*2" looks up equipment 12
                    // and sets Num to 2, overwriting the Num of 1 set just before.
                    string[] tempequip = b[1].Split('*');
                    foreach (Equipment etemp in GetInfosFromWebServer.equipment)
                    {
                        if (etemp.ID == int.Parse(tempequip[0]))
                        {
                            TaskNoSelectRewards[ii].ID = etemp.ID;
                            TaskNoSelectRewards[ii].Num = 1;
                            TaskNoSelectRewards[ii].Type = "Equip";
                            TaskNoSelectRewards[ii].ICOName = etemp.IconName;
                            TaskNoSelectRewards[ii].Num = int.Parse(tempequip[1]);

                            TaskNoSelectRewards[ii].item = new StorageItem();
                            TaskNoSelectRewards[ii].item.Source = "shop";
                            TaskNoSelectRewards[ii].item.unlockLevel = (int)etemp.UnLockLevel;
                            // AllItemColorID and EquipmentType are read with .Value, so the
                            // catalog row must have them set.
                            TaskNoSelectRewards[ii].item.colorID = etemp.AllItemColorID.Value;
                            TaskNoSelectRewards[ii].item.W_E_Type = etemp.EquipmentType.Value;
                            
                            TaskNoSelectRewards[ii].item.eType = (EquipmentType)(int.Parse(etemp.EquipmentType.ToString()));
                            TaskNoSelectRewards[ii].item.storagType = StorageType.Equipment;
                          
                            TaskNoSelectRewards[ii].item.name = etemp.EquipName;
                            TaskNoSelectRewards[ii].item.Description = etemp.Description.ToString();
                            TaskNoSelectRewards[ii].item.Dexterity = int.Parse(etemp.Dexterity.ToString());
                            TaskNoSelectRewards[ii].item.EffectiveTime = int.Parse(etemp.EffectiveTime.ToString());
                            TaskNoSelectRewards[ii].item.Luck = int.Parse(etemp.Luck.ToString());
                            TaskNoSelectRewards[ii].item.Meltable = int.Parse(etemp.Meltable.ToString());
                            TaskNoSelectRewards[ii].item.PowerUpAble = int.Parse(etemp.PowerUpAble.ToString());
                            TaskNoSelectRewards[ii].item.Strength = int.Parse(etemp.Strength.ToString());
                            TaskNoSelectRewards[ii].item.Vitality = int.Parse(etemp.Vitality.ToString());
                            TaskNoSelectRewards[ii].item.Defence = float.Parse(etemp.Defense.ToString());

                            TaskNoSelectRewards[ii].item.ID_type = etemp.ID;
                            var selectallitemcolor = from p in GetInfosFromWebServer.allItemColor
                                                     where p.ID == etemp.AllItemColorID
                                                     select p;
                            foreach (var allitemColor in selectallitemcolor)
                            {
                                // IconBackGroundColorTint holds "r&g&b" byte values. Only the
                                // first matching colour row is used, and alpha is fixed at 255.
                                string[] allitemcolor = allitemColor.IconBackGroundColorTint.ToString().Split('&');
                                TaskNoSelectRewards[ii].color = new Color32(byte.Parse(allitemcolor[0]), byte.Parse(allitemcolor[1]), byte.Parse(allitemcolor[2]), 255);
                                break;
                            }
                            // ReSet is called only after every field of the slot has been
                            // assigned.
                            TaskNoSelectRewards[ii].ReSet();

                            break;
                        }
                    }
                    // ii advances even when no catalog row matched, and that slot keeps whatever
                    // it held before.
                    ii++;
                }
                else if ("Weapon" == b[0])
                {
                    // Weapon entries fill the slot as equipment does, with Damage in place of
                    // Defence and StorageType.Weapon.
                    string[] tempwapan = b[1].Split('*');
                    foreach (Weapon wtemp in GetInfosFromWebServer.weapon)
                    {
                        if (wtemp.ID == int.Parse(tempwapan[0]))
                        {
                            TaskNoSelectRewards[ii].ID = wtemp.ID;
                            TaskNoSelectRewards[ii].Num = 1;
                            TaskNoSelectRewards[ii].Type = "Weapon";
                            TaskNoSelectRewards[ii].ICOName = wtemp.IconName;
                            TaskNoSelectRewards[ii].Num = int.Parse(tempwapan[1]);

                            TaskNoSelectRewards[ii].item = new StorageItem();
                            TaskNoSelectRewards[ii].item.Source = "shop";
                            TaskNoSelectRewards[ii].item.unlockLevel = (int)wtemp.UnLockLevel;
                            TaskNoSelectRewards[ii].item.colorID = wtemp.AllItemColorID;
                            TaskNoSelectRewards[ii].item.W_E_Type = wtemp.WeaponType;

                            TaskNoSelectRewards[ii].item.eType = (EquipmentType)(int.Parse(wtemp.WeaponType.ToString()));
                            TaskNoSelectRewards[ii].item.storagType = StorageType.Weapon;
                         
                            TaskNoSelectRewards[ii].item.name = wtemp.WeaponName;
                            TaskNoSelectRewards[ii].item.Description = wtemp.Description.ToString();
                            TaskNoSelectRewards[ii].item.Dexterity = int.Parse(wtemp.Dexterity.ToString());
                            TaskNoSelectRewards[ii].item.EffectiveTime = int.Parse(wtemp.EffectiveTime.ToString());
                            TaskNoSelectRewards[ii].item.Luck = int.Parse(wtemp.Luck.ToString());
                            TaskNoSelectRewards[ii].item.Meltable = int.Parse(wtemp.Meltable.ToString());
                            TaskNoSelectRewards[ii].item.PowerUpAble = int.Parse(wtemp.PowerUpAble.ToString());
                            TaskNoSelectRewards[ii].item.Strength = int.Parse(wtemp.Strength.ToString());
                            TaskNoSelectRewards[ii].item.Vitality = int.Parse(wtemp.Vitality.ToString());
                            TaskNoSelectRewards[ii].item.Damage = float.Parse(wtemp.Damage.ToString());
                            TaskNoSelectRewards[ii].item.ID_type = wtemp.ID;


                            var selectallitemcolor = from p in GetInfosFromWebServer.allItemColor
                                                     where p.ID == wtemp.AllItemColorID
                                                     select p;
                            foreach (var allitemColor in selectallitemcolor)
                            {
                                string[] allitemcolor = allitemColor.IconBackGroundColorTint.ToString().Split('&');
                                TaskNoSelectRewards[ii].color = new Color32(byte.Parse(allitemcolor[0]), byte.Parse(allitemcolor[1]), byte.Parse(allitemcolor[2]), 255);
                                break;
                            }
                            TaskNoSelectRewards[ii].ReSet();
                            break;
                        }
                    }
                    ii++;
                }
                else if ("GenStone" == b[0])
                {
                    // The "GenStone" key fills the slot from the gemStone catalog with
                    // StorageType.Stone and only the stat fields that row carries.
                    string[] tempwapan = b[1].Split('*');
                    foreach (GemStone wtemp in GetInfosFromWebServer.gemStone)
                    {
                        if (wtemp.ID == int.Parse(tempwapan[0]))
                        {
                            TaskNoSelectRewards[ii].ID = wtemp.ID;
                            TaskNoSelectRewards[ii].Num = 1;
                            TaskNoSelectRewards[ii].Type = "GenStone";
                            TaskNoSelectRewards[ii].ICOName = wtemp.IconName;
                            TaskNoSelectRewards[ii].Num = int.Parse(tempwapan[1]);

                            TaskNoSelectRewards[ii].item = new StorageItem();
                            TaskNoSelectRewards[ii].item.Source = "shop";
                          
                            TaskNoSelectRewards[ii].item.storagType = StorageType.Stone;
                           
                            TaskNoSelectRewards[ii].item.name = wtemp.GenStoneName;
                            TaskNoSelectRewards[ii].item.Strength = wtemp.Strength.Value;
                            TaskNoSelectRewards[ii].item.Dexterity = wtemp.Dexterity.Value;
                            TaskNoSelectRewards[ii].item.Meltable = int.Parse(wtemp.Meltable.ToString());
                            TaskNoSelectRewards[ii].item.Luck = int.Parse(wtemp.Luck.ToString());
                            TaskNoSelectRewards[ii].item.PowerUpAble = int.Parse(wtemp.PowerUpAble.ToString());
                            TaskNoSelectRewards[ii].item.Description = wtemp.Description.ToString();                       
                            TaskNoSelectRewards[ii].item.Vitality = int.Parse(wtemp.Vitality.ToString());
                            TaskNoSelectRewards[ii].item.ID_type = wtemp.ID;

                            TaskNoSelectRewards[ii].ReSet();
                            break;
                        }
                    }
                    ii++;
                }
                else if ("UrberStone" == b[0])
                {
                    string[] tempwapan = b[1].Split('*');
                    foreach (UrberStone wtemp in GetInfosFromWebServer.urberStone)
                    {
                        if (wtemp.ID == int.Parse(tempwapan[0]))
                        {
                            TaskNoSelectRewards[ii].ID = wtemp.ID;
                            TaskNoSelectRewards[ii].Num = 1;
                            TaskNoSelectRewards[ii].Type = "UrberStone";
                            TaskNoSelectRewards[ii].ICOName = wtemp.IconName;
                            TaskNoSelectRewards[ii].Num = int.Parse(tempwapan[1]);

                            TaskNoSelectRewards[ii].item = new StorageItem();
                            TaskNoSelectRewards[ii].item.Source = "shop";

                            // UrberStone items set Meltable to 0 and take smeltRate from the
                            // PowerUpAble value. Their nullable stats are cast to int or float
                            // from the catalog row.
                            TaskNoSelectRewards[ii].item.storagType = StorageType.CombinSton;

                            TaskNoSelectRewards[ii].item.name = wtemp.UrberStoneName;
                            TaskNoSelectRewards[ii].item.Meltable = 0;
                            TaskNoSelectRewards[ii].item.PowerUpAble = int.Parse(wtemp.PowerUpAble.ToString());
                            TaskNoSelectRewards[ii].item.Description = wtemp.Description.ToString();                            
                            TaskNoSelectRewards[ii].item.smeltRate = float.Parse(wtemp.PowerUpAble.ToString());
                            TaskNoSelectRewards[ii].item.Strength = (int)wtemp.Strength.Value;
                            TaskNoSelectRewards[ii].item.Dexterity = (int)wtemp.Dexterity.Value;
                            TaskNoSelectRewards[ii].item.Vitality = (int)wtemp.Vitality.Value;
                            TaskNoSelectRewards[ii].item.Luck = (int)wtemp.Luck.Value;
                            TaskNoSelectRewards[ii].item.Damage = (int)wtemp.Damage.Value;
                            TaskNoSelectRewards[ii].item.CriticalDamagePlus = (float)wtemp.CriticalDamagePlus.Value;
                            TaskNoSelectRewards[ii].item.CriticalRatePlus = (float)wtemp.CriticalRatePlus.Value;
                            TaskNoSelectRewards[ii].item.Drain = (float)wtemp.Drain.Value;
                            TaskNoSelectRewards[ii].item.AbsorbsDamage = (float)wtemp.AbsorbsDamage.Value;
                            TaskNoSelectRewards[ii].item.Defence = (float)wtemp.Defense.Value;
                            TaskNoSelectRewards[ii].item.ID_type = wtemp.ID;
                            TaskNoSelectRewards[ii].ReSet();

                            break;
                        }
                    }
                    ii++;
                }
                else if ("PowerUpStone" == b[0])
                {
                    string[] tempwapan = b[1].Split('*');
                    foreach (PowerUpStone wtemp in GetInfosFromWebServer.powerUpStone)
                    {
                        if (wtemp.ID == int.Parse(tempwapan[0]))
                        {
                            TaskNoSelectRewards[ii].ID = wtemp.ID;
                            TaskNoSelectRewards[ii].Num = 1;
                            TaskNoSelectRewards[ii].Type = "PowerUpStone";
                            TaskNoSelectRewards[ii].ICOName = wtemp.IconName;
                            TaskNoSelectRewards[ii].Num = int.Parse(tempwapan[1]);

                            TaskNoSelectRewards[ii].item = new StorageItem();
                            TaskNoSelectRewards[ii].item.Source = "shop";

                            // PowerUpStone and FunctionalProps slots carry only name, description,
                            // meltable and power-up values besides the ID.
                            TaskNoSelectRewards[ii].item.storagType = StorageType.PowerUpStone;

                            TaskNoSelectRewards[ii].item.name = wtemp.Name;
                            TaskNoSelectRewards[ii].item.Meltable = int.Parse(wtemp.Meltable.ToString());
                            TaskNoSelectRewards[ii].item.PowerUpAble = int.Parse(wtemp.PowerUpAble.ToString());
                            TaskNoSelectRewards[ii].item.Description = wtemp.Description.ToString();                           
                            TaskNoSelectRewards[ii].item.ID_type = wtemp.ID;
                            TaskNoSelectRewards[ii].ReSet();
                            break;
                        }
                    }
                    ii++;
                }
                else if ("FunctionalProps" == b[0])
                {
                    string[] tempwapan = b[1].Split('*');
                    foreach (FunctionalProps wtemp in GetInfosFromWebServer.functionalProps)
                    {
                        if (wtemp.ID == int.Parse(tempwapan[0]))
                        {
                            TaskNoSelectRewards[ii].ID = wtemp.ID;
                            TaskNoSelectRewards[ii].Num = 1;
                            TaskNoSelectRewards[ii].Type = "FunctionalProps";
                            TaskNoSelectRewards[ii].ICOName = wtemp.IconName;
                            TaskNoSelectRewards[ii].Num = int.Parse(tempwapan[1]);

                            TaskNoSelectRewards[ii].item = new StorageItem();
                            TaskNoSelectRewards[ii].item.Source = "shop";

                            TaskNoSelectRewards[ii].item.storagType = StorageType.Property;
                           
                            
                            TaskNoSelectRewards[ii].item.name = wtemp.FunctionalPropsName;
                            TaskNoSelectRewards[ii].item.Meltable = int.Parse(wtemp.Meltable.ToString());
                            TaskNoSelectRewards[ii].item.PowerUpAble = int.Parse(wtemp.PowerUpAble.ToString());
                            TaskNoSelectRewards[ii].item.Description = wtemp.Description.ToString();                           
                            TaskNoSelectRewards[ii].item.ID_type = wtemp.ID;
                            TaskNoSelectRewards[ii].ReSet();
                            break;
                        }
                    }
                    ii++;
                }
            }
            // ExpClient and GoldClient values are '|'-separated parameters, scaled by the player's
            // current level row in playerLevelGrowth.
            if ("ExpClient" == b[0])
            {
              
                string[] tempexp = b[1].Split('|');
                int UpTotalExp = 0;
                int LastTotalExp = 0;
                for (int j = 0; j < GetInfosFromWebServer.playerLevelGrowth.Count; j++)
                {
                    // UpTotalExp is the TotalExp of the row whose ID equals the player's level.
                    // Above level 1, LastTotalExp comes from the preceding list row, so rows are
                    // expected in level order. An unmatched level leaves both at 0, and the reward
                    // becomes 0.
                    if (BaseAttributes.UserLevel == GetInfosFromWebServer.playerLevelGrowth[j].ID)
                    {
                        UpTotalExp = int.Parse(GetInfosFromWebServer.playerLevelGrowth[j].TotalExp.ToString());                      
                        if (GetInfosFromWebServer.playerLevelGrowth[j].ID > 1)
                        {
                            LastTotalExp = int.Parse(GetInfosFromWebServer.playerLevelGrowth[j - 1].TotalExp.ToString());
                        }
                        break;
                    }
                }
                // Exp = a*(b - level/c)/100*(UpTotalExp - LastTotalExp), where a|b|c come from the
                // entry and level/c is float division. Example: "ExpClient:10|2|10" at level 5,
                // with TotalExp 1500 and 1000 on the row before, gives 10*(2-0.5)/100*500 = 75.
                float Exp = float.Parse(tempexp[0]) * (float.Parse(tempexp[1]) - BaseAttributes.UserLevel / float.Parse(tempexp[2])) / 100 * (UpTotalExp - LastTotalExp);
                // The value is rounded to the nearest integer and replaces any Exp amount parsed
                // earlier. The label gets text such as "Exp 75" appended.
                ExpNum = Mathf.RoundToInt(Exp);
                LabelReward.text += ("Exp " + ExpNum);
                
            }
            else if ("GoldClient" == b[0])
            {
                string[] tempexp = b[1].Split('|');
                int UpPerRoundIncome = 0;
                for (int j = 0; j < GetInfosFromWebServer.playerLevelGrowth.Count; j++)
                {
                    if (BaseAttributes.UserLevel == GetInfosFromWebServer.playerLevelGrowth[j].ID)
                    {
                        UpPerRoundIncome = int.Parse(GetInfosFromWebServer.playerLevelGrowth[j].PerRoundIncome.ToString());
                        break;
                    }
                }
                // Only the first '|' field is used: GoldNum = field * PerRoundIncome of the
                // current level. For example, "GoldClient:3" with an income of 200 gives 600. The
                // gold badge is shown even when the result is 0.
                GoldNum = int.Parse(tempexp[0]) * UpPerRoundIncome;
                GlodReward.transform.localScale = new Vector3(1, 1, 1);
                GlodReward.GetComponentInChildren<UILabel>().text = GoldNum.ToString();
            }
            // ii is held at 3 once it reaches 4, so a further item entry writes to the fourth slot
            // again instead of going past the array.
            if (ii == 4)
            {
                ii = 3;
            }
        }
        // Hides the fixed-reward slots from index ii through 3.
        for (int i = ii; i < 4; i++)
        {
            TaskNoSelectRewards[i].Hide();
        }
        // With no fixed items at all, every slot in TaskNoSelectRewards is hidden, not just the
        // first four.
        if (ii == 0)
        {
            for (int i = 0; i < TaskNoSelectRewards.Length; i++)
            {
                TaskNoSelectRewards[i].Hide();
            }
        }
        // A non-empty SelectReward shows the localized choice header and fills up to four
        // TaskRewards slots in entry order.
        if (SelectReward != string.Empty)
        {
            Label6.text = MLocalization.instance.LocalizeByValue("可选奖励");

            // Clears the highlight on the previously selected slot before a new default is chosen.
            if (SelectTaskReward != null)
            {
                SelectTaskReward.SetNotSelect();
            }
            string[] tempAward = SelectReward.Split(';');
            // Entries past the fourth are ignored. Each entry uses the same "Type:id*count" format
            // and catalog lookups as the fixed rewards.
            for (int i = 0; i < (tempAward.Length >= 4 ? 4 : tempAward.Length); i++)
            {
                string[] b = tempAward[i].Split(':');
                if ("Equip" == b[0])
                {

                    string[] tempequip = b[1].Split('*');
                    foreach (Equipment etemp in GetInfosFromWebServer.equipment)
                    {
                        if (etemp.ID == int.Parse(tempequip[0]))
                        {
                            TaskRewards[i].ID = etemp.ID;
                            TaskRewards[i].Num = 1;
                            TaskRewards[i].Type = "Equip";
                            TaskRewards[i].ICOName = etemp.IconName;
                            TaskRewards[i].Num = int.Parse(tempequip[1]);

                            TaskRewards[i].item = new StorageItem();
                            TaskRewards[i].item.Source = "shop";
                            TaskRewards[i].item.unlockLevel = (int)etemp.UnLockLevel;
                            TaskRewards[i].item.colorID = etemp.AllItemColorID.Value;
                            TaskRewards[i].item.W_E_Type = etemp.EquipmentType.Value;

                            TaskRewards[i].item.eType = (EquipmentType)(int.Parse(etemp.EquipmentType.ToString()));
                            TaskRewards[i].item.storagType = StorageType.Equipment;

                            TaskRewards[i].item.name = etemp.EquipName;
                            TaskRewards[i].item.Description = etemp.Description.ToString();
                            TaskRewards[i].item.Dexterity = int.Parse(etemp.Dexterity.ToString());
                            TaskRewards[i].item.EffectiveTime = int.Parse(etemp.EffectiveTime.ToString());
                            TaskRewards[i].item.Luck = int.Parse(etemp.Luck.ToString());
                            TaskRewards[i].item.Meltable = int.Parse(etemp.Meltable.ToString());
                            TaskRewards[i].item.PowerUpAble = int.Parse(etemp.PowerUpAble.ToString());
                            TaskRewards[i].item.Strength = int.Parse(etemp.Strength.ToString());
                            TaskRewards[i].item.Vitality = int.Parse(etemp.Vitality.ToString());                          
                            TaskRewards[i].item.Defence = float.Parse(etemp.Defense.ToString());

                            TaskRewards[i].item.ID_type = etemp.ID;
                            var selectallitemcolor = from p in GetInfosFromWebServer.allItemColor
                                                     where p.ID == etemp.AllItemColorID
                                                     select p;
                            foreach (var allitemColor in selectallitemcolor)
                            {
                                string[] allitemcolor = allitemColor.IconBackGroundColorTint.ToString().Split('&');
                                TaskRewards[i].color = new Color32(byte.Parse(allitemcolor[0]), byte.Parse(allitemcolor[1]), byte.Parse(allitemcolor[2]), 255);
                                break;
                            }
                            TaskRewards[i].ReSet();

                            break;
                        }
                    }
                }
                else if ("Weapon" == b[0])
                {
                    string[] tempwapan = b[1].Split('*');
                    foreach (Weapon wtemp in GetInfosFromWebServer.weapon)
                    {
                        if (wtemp.ID == int.Parse(tempwapan[0]))
                        {
                            TaskRewards[i].ID = wtemp.ID;
                            TaskRewards[i].Num = 1;                            
                            TaskRewards[i].Type = "Weapon";
                            TaskRewards[i].ICOName = wtemp.IconName;
                            TaskRewards[i].Num = int.Parse(tempwapan[1]);


                            // For weapons, the colour is set before the storage item is built. The
                            // slot fields match those of the fixed-reward weapon branch.
                            var selectallitemcolor = from p in GetInfosFromWebServer.allItemColor
                                                     where p.ID == wtemp.AllItemColorID
                                                     select p;
                            foreach (var allitemColor in selectallitemcolor)
                            {
                                string[] allitemcolor = allitemColor.IconBackGroundColorTint.ToString().Split('&');
                                TaskRewards[i].color = new Color32(byte.Parse(allitemcolor[0]), byte.Parse(allitemcolor[1]), byte.Parse(allitemcolor[2]), 255);
                                break;
                            }

                            TaskRewards[i].item = new StorageItem();
                            TaskRewards[i].item.Source = "shop";
                            TaskRewards[i].item.unlockLevel = (int)wtemp.UnLockLevel;
                            TaskRewards[i].item.colorID = wtemp.AllItemColorID;
                            TaskRewards[i].item.W_E_Type = wtemp.WeaponType;

                            TaskRewards[i].item.eType = (EquipmentType)(int.Parse(wtemp.WeaponType.ToString()));
                            TaskRewards[i].item.storagType = StorageType.Weapon;

                            TaskRewards[i].item.name = wtemp.WeaponName;
                            TaskRewards[i].item.Description = wtemp.Description.ToString();
                            TaskRewards[i].item.Dexterity = int.Parse(wtemp.Dexterity.ToString());
                            TaskRewards[i].item.EffectiveTime = int.Parse(wtemp.EffectiveTime.ToString());
                            TaskRewards[i].item.Luck = int.Parse(wtemp.Luck.ToString());
                            TaskRewards[i].item.Meltable = int.Parse(wtemp.Meltable.ToString());
                            TaskRewards[i].item.PowerUpAble = int.Parse(wtemp.PowerUpAble.ToString());
                            TaskRewards[i].item.Strength = int.Parse(wtemp.Strength.ToString());
                            TaskRewards[i].item.Vitality = int.Parse(wtemp.Vitality.ToString());
                            TaskRewards[i].item.Damage = float.Parse(wtemp.Damage.ToString());                          
                                                  
                            TaskRewards[i].item.ID_type = wtemp.ID;

                            TaskRewards[i].ReSet();
                            break;
                        }
                    }
                }
                else if ("GenStone" == b[0])
                {
                    string[] tempwapan = b[1].Split('*');
                    foreach (GemStone wtemp in GetInfosFromWebServer.gemStone)
                    {
                        if (wtemp.ID == int.Parse(tempwapan[0]))
                        {
                            TaskRewards[i].ID = wtemp.ID;
                            TaskRewards[i].Num = 1;                          
                            TaskRewards[i].Type = "GenStone";
                            TaskRewards[i].ICOName = wtemp.IconName;
                            TaskRewards[i].Num = int.Parse(tempwapan[1]);



                            TaskRewards[i].item = new StorageItem();
                            TaskRewards[i].item.Source = "shop";

                            TaskRewards[i].item.storagType = StorageType.Stone;

                            TaskRewards[i].item.name = wtemp.GenStoneName;
                            TaskRewards[i].item.Strength = wtemp.Strength.Value;
                            TaskRewards[i].item.Dexterity = wtemp.Dexterity.Value;
                            TaskRewards[i].item.Meltable = int.Parse(wtemp.Meltable.ToString());
                            TaskRewards[i].item.Luck = int.Parse(wtemp.Luck.ToString());
                            TaskRewards[i].item.PowerUpAble = int.Parse(wtemp.PowerUpAble.ToString());
                            TaskRewards[i].item.Description = wtemp.Description.ToString();                            
                            TaskRewards[i].item.Vitality = int.Parse(wtemp.Vitality.ToString());
                            TaskRewards[i].item.ID_type = wtemp.ID;

                            TaskRewards[i].ReSet();
                            break;
                        }
                    }
                }
                else if ("UrberStone" == b[0])
                {
                    string[] tempwapan = b[1].Split('*');
                    foreach (UrberStone wtemp in GetInfosFromWebServer.urberStone)
                    {
                        if (wtemp.ID == int.Parse(tempwapan[0]))
                        {
                            TaskRewards[i].ID = wtemp.ID;
                            TaskRewards[i].Num = 1;                            
                            TaskRewards[i].Type = "UrberStone";
                            TaskRewards[i].ICOName = wtemp.IconName;
                            TaskRewards[i].Num = int.Parse(tempwapan[1]);

                            TaskRewards[i].item = new StorageItem();
                            TaskRewards[i].item.Source = "shop";

                            TaskRewards[i].item.storagType = StorageType.CombinSton;

                            TaskRewards[i].item.name = wtemp.UrberStoneName;
                            TaskRewards[i].item.Meltable = 0;
                            TaskRewards[i].item.PowerUpAble = int.Parse(wtemp.PowerUpAble.ToString());
                            TaskRewards[i].item.Description = wtemp.Description.ToString();                            
                            TaskRewards[i].item.smeltRate = float.Parse(wtemp.PowerUpAble.ToString());
                            TaskRewards[i].item.Strength = (int)wtemp.Strength.Value;
                            TaskRewards[i].item.Dexterity = (int)wtemp.Dexterity.Value;
                            TaskRewards[i].item.Vitality = (int)wtemp.Vitality.Value;
                            TaskRewards[i].item.Luck = (int)wtemp.Luck.Value;
                            TaskRewards[i].item.Damage = (int)wtemp.Damage.Value;
                            TaskRewards[i].item.CriticalDamagePlus = (float)wtemp.CriticalDamagePlus.Value;
                            TaskRewards[i].item.CriticalRatePlus = (float)wtemp.CriticalRatePlus.Value;
                            TaskRewards[i].item.Drain = (float)wtemp.Drain.Value;
                            TaskRewards[i].item.AbsorbsDamage = (float)wtemp.AbsorbsDamage.Value;
                            TaskRewards[i].item.Defence = (float)wtemp.Defense.Value;
                            TaskRewards[i].item.ID_type = wtemp.ID;
                            TaskRewards[i].ReSet();
                            break;
                        }
                    }
                }
                else if ("PowerUpStone" == b[0])
                {
                    string[] tempwapan = b[1].Split('*');
                    foreach (PowerUpStone wtemp in GetInfosFromWebServer.powerUpStone)
                    {
                        if (wtemp.ID == int.Parse(tempwapan[0]))
                        {
                            TaskRewards[i].ID = wtemp.ID;
                            TaskRewards[i].Num = 1;                          
                            TaskRewards[i].Type = "PowerUpStone";
                            TaskRewards[i].ICOName = wtemp.IconName;
                            TaskRewards[i].Num = int.Parse(tempwapan[1]);

                            TaskRewards[i].item = new StorageItem();
                            TaskRewards[i].item.Source = "shop";

                            TaskRewards[i].item.storagType = StorageType.PowerUpStone;

                            TaskRewards[i].item.name = wtemp.Name;
                            TaskRewards[i].item.Meltable = int.Parse(wtemp.Meltable.ToString());
                            TaskRewards[i].item.PowerUpAble = int.Parse(wtemp.PowerUpAble.ToString());
                            TaskRewards[i].item.Description = wtemp.Description.ToString();                           
                            TaskRewards[i].item.ID_type = wtemp.ID;
                            TaskRewards[i].ReSet();
                            break;
                        }
                    }
                }
                else if ("FunctionalProps" == b[0])
                {
                    string[] tempwapan = b[1].Split('*');
                    foreach (FunctionalProps wtemp in GetInfosFromWebServer.functionalProps)
                    {
                        if (wtemp.ID == int.Parse(tempwapan[0]))
                        {
                            TaskRewards[i].ID = wtemp.ID;
                            TaskRewards[i].Num = 1;                           
                            TaskRewards[i].Type = "FunctionalProps";
                            TaskRewards[i].ICOName = wtemp.IconName;
                            TaskRewards[i].Num = int.Parse(tempwapan[1]);

                            TaskRewards[i].item = new StorageItem();
                            TaskRewards[i].item.Source = "shop";

                            TaskRewards[i].item.storagType = StorageType.Property;


                            TaskRewards[i].item.name = wtemp.FunctionalPropsName;
                            TaskRewards[i].item.Meltable = int.Parse(wtemp.Meltable.ToString());
                            TaskRewards[i].item.PowerUpAble = int.Parse(wtemp.PowerUpAble.ToString());
                            TaskRewards[i].item.Description = wtemp.Description.ToString();
                            TaskRewards[i].item.ID_type = wtemp.ID;
                            TaskRewards[i].ReSet();
                            break;
                        }
                    }
                }

            }
            
            // The first slot becomes the default choice through the setter, which calls SetSelect.
            // The OK handler sends this slot's Type and ID unless the player picks another.
            SelectTaskReward = TaskRewards[0];
            // Unused choice slots are deactivated; for example, two entries deactivate slots 2 and
            // 3.
            for (int i = tempAward.Length; i < 4; i++)
            {
                TaskRewards[i].gameObject.SetActive(false);
            }
        }
        else
        {
            // With no selectable reward, all four choice slots are deactivated.
            for (int i = 0; i < 4; i++)
            {
                TaskRewards[i].gameObject.SetActive(false);
            }
        }

        // Moves the header's parent up to y 60 when no fixed item slot was used, and back to 0
        // otherwise.
        if (ii == 0)
        {
            Label6.transform.parent.transform.localPosition = new Vector3(0, 60, 0);
        }
        else
        {
            Label6.transform.parent.transform.localPosition = new Vector3(0, 0, 0);
        }
    }
}
