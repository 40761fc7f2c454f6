/*
 * Builds and refreshes the left-hand task list, with one grid per task category, and tracks which
 * entry is selected. Init throttles refreshes and starts the Clear coroutine. Clear destroys the
 * old entries, then calls LoadDB to rebuild them from GetInfosFromWebServer.taskInfo and the
 * player's saved progress, and Show to replay the section tweens. Each entry's click handler
 * passes its task ID, parsed from the GameObject name, to TaskRightController.SetTask and then
 * recolours the list through SelectGO. Manager.Player.Tasks and GOList are emptied and refilled
 * together on each rebuild. Daily progress kept in PlayerPrefs is merged into the player's strings
 * by LohostType2History.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using JsonFx.Json;
using System.Text;
using DB.Model;

public class TaskLeftController : MonoBehaviour {
    public GameObject SlicedSpriteGO1;
    public GameObject SlicedSpriteGO3;
    public GameObject SlicedSpriteGO4;
    public GameObject GO1;
    public GameObject GO3;
    public GameObject GO4;
    public GameObject GOGrid1;
    public GameObject GOGrid3;
    public GameObject GOGrid4;
    public UIGrid Grid1;
    public UIGrid Grid3;
    public UIGrid Grid4;

    /// <summary>
    /// Scale tweens for the three section containers; CutTS points at whichever one the user last
    /// picked and drives the branch taken in Show.
    /// </summary>
    TweenScale TSGO1;
    TweenScale TSGO3;
    TweenScale TSGO4;
    TweenScale CutTS;

    bool isInit = false;

    public GameObject NameGO;

    /// <summary>
    /// Highlight colour for the selected entry, set in Start to RGB 255/28/28 on a 0–1 scale.
    /// </summary>
    Color CutColor;
    bool isOpen;
    public static TaskLeftController MySlef=null;
    /// <summary>
    /// Every entry GameObject created by LoadDB and LoadEnd, across all three grids; SelectGO and
    /// Clear walk this list.
    /// </summary>
    List<GameObject> GOList = new List<GameObject>();
    void Awake() {
        MySlef = this;
    }
    void Start() {
        isLohostType2History = true;
        // Starts ten seconds in the past so the first Init call passes its 0.5-second throttle at
        // once.
        lastHitTime = Time.time-10;
        CutColor = new Color(255.0f / 255.0f, 28.0f / 255.0f, 28.0f / 255.0f);
        TSGO1 = GO1.GetComponent<TweenScale>();
        TSGO3 = GO3.GetComponent<TweenScale>();
        TSGO4 = GO4.GetComponent<TweenScale>();

        Grid1 = GOGrid1.GetComponent<UIGrid>();
        Grid3 = GOGrid3.GetComponent<UIGrid>();
        Grid4 = GOGrid4.GetComponent<UIGrid>();
        CutTS = TSGO1;
        // Clicking the first header while it is already current plays the third section's tween
        // forward; otherwise it only makes the first section current.
        UIEventListener.Get(SlicedSpriteGO1).onClick = delegate(GameObject go) {

            if (CutTS != TSGO1) {
                CutTS = TSGO1;
            }
            else {
                TSGO3.Play(true);
            }
   
        };
        UIEventListener.Get(SlicedSpriteGO3).onClick = delegate(GameObject go) {
            if (CutTS != TSGO3)
            {
                CutTS = TSGO3;
            }
        };
        UIEventListener.Get(SlicedSpriteGO4).onClick = delegate(GameObject go) {
            if (CutTS != TSGO4)
            {
                CutTS = TSGO4;
                TSGO4.Play(true);
            }
        };
        // The fourth section starts hidden, and Show hides it again each time; the list is built
        // at once only if the task data has already arrived.
        GO4.SetActive(false);
        if (GetInfosFromWebServer.taskInfo!=null)
        {
            Init();
        }
    }
    public void Show() {
        GO4.SetActive(false);
        // When the first section is current, both tweens play forward. Otherwise each plays
        // forward if its object is active and in reverse if not.
        if (CutTS==TSGO1)
        {
            TSGO1.Play(true);
            TSGO3.Play(true);
        }
        else
        {
            if (TSGO1.gameObject.activeSelf)
            {
                TSGO1.Play(true);
            }
            else
            {
                TSGO1.Play(false);
            }
            if (TSGO3.gameObject.activeSelf)
            {
                TSGO3.Play(true);
            }
            else
            {
                TSGO3.Play(false);
            }
        }
    }
    /// <summary>
    /// Returns true when the task ID appears in the player's comma-separated HistoryTask; empty
    /// items from stray commas are skipped, and int.Parse throws on any other non-numeric item.
    /// </summary>
    bool ChenkHistoryTask(DB.Model.Task task) {
        bool isHave=false;
        string[] a = Manager.Player.HistoryTask.Split(',');
        for (int i1 = 0; i1 < a.Length; i1++)
        {
            if (a[i1]!=string.Empty&&task.ID==int.Parse(a[i1]))
            {
                isHave = true;
                break;
            }
        }
        return isHave;
    }
    /// <summary>
    /// Same lookup as ChenkHistoryTask, but against the per-player daily list in PlayerPrefs, read
    /// only when the stored TaskTime equals today's day-of-year string (for example "45").
    /// </summary>
    bool ChenkDayHistoryTask(DB.Model.Task task)
    {
        bool isHave = false;
        string DayhistoryTask = string.Empty;
        string TaskTime = PlayerPrefs.GetString("TaskTime"+Manager.Player.ID, string.Empty);
        if (TaskTime==DateTime.Now.DayOfYear.ToString())
        {
            DayhistoryTask = PlayerPrefs.GetString("DayhistoryTask"+Manager.Player.ID, string.Empty);
        }
        else
        {
            PlayerPrefs.SetString("TaskTime"+Manager.Player.ID, DateTime.Now.DayOfYear.ToString());
            PlayerPrefs.SetString("DayhistoryTask"+Manager.Player.ID,string.Empty);
            PlayerPrefs.SetString("TaskTime"+Manager.Player.ID, string.Empty);

        }
        if (DayhistoryTask == string.Empty)
        {
            isHave = false;
        }
        else
        {
            string[] a = DayhistoryTask.Split(',');
            for (int i1 = 0; i1 < a.Length; i1++)
            {
                if (a[i1] != string.Empty && task.ID == int.Parse(a[i1]))
                {
                    isHave = true;
                    break;
                }
            }
        }
        return isHave;
    }
    void LoadDB() {
        // Category is chosen by BType: 1 goes to GOGrid1, 2 to GOGrid3, 3 to GOGrid4. LoadEnd is
        // tried first and adds a finished or in-progress entry itself; the plain entry code below
        // only runs where that branch's LoadEnd test allows.
        foreach (DB.Model.Task t in GetInfosFromWebServer.taskInfo) {
            if (t.BType == 1) {
                if (ChenkHistoryTask(t))
                {
                    continue;
                }
                if (!LoadEnd(GOGrid1, t))
                {
                    if (Manager.Player.CurrentTask != null)
                    {
                        // Type 1 unlocks when the player's first current-task value is at least
                        // PreTask, with or without a level requirement, or when only a level
                        // requirement exists and UserLevel meets it. Example: CurrentTask[0] "12",
                        // PreTask 10, PreLevel 0 gives a visible entry.
                        if ((((int.Parse(Manager.Player.CurrentTask[0]) >= t.PreTask) && (t.PreLevel == 0))) ||
                            (t.PreTask == 0 && t.PreLevel != 0 && t.PreLevel <= BaseAttributes.UserLevel) ||
                            (t.PreTask <= int.Parse(Manager.Player.CurrentTask[0]) && t.PreLevel != 0 && t.PreLevel <= BaseAttributes.UserLevel))
                        {
                            GameObject go = Manager.CreateGameObject(NameGO, GOGrid1);
                            go.transform.localPosition = new Vector3(4, 0, 0);
                            UILabel UIlabel = go.transform.FindChild("Label").GetComponent<UILabel>();
                            UIlabel.text = t.Name;
                            go.name = t.ID.ToString();
                            UIlabel.MakePixelPerfect();
                            // Plain available entries hide the status icon by scaling it to zero,
                            // since they are neither finished nor in progress.
                            go.transform.FindChild("EIco").transform.localScale = Vector3.zero;
                            UIEventListener.Get(go).onClick = delegate(GameObject ongo)
                            {
                                // While TaskRightController.taskLock is set, clicks on entries are
                                // ignored.
                                if (TaskRightController.taskLock)
                                {
                                    return;
                                }
                                TaskRightController.SetTask(int.Parse(ongo.name));
                                SelectGO(ongo.name);
                            };
                            if (!Manager.Player.Tasks.ContainsKey(t.ID))
                            {
                                Manager.Player.Tasks.Add(t.ID, t);
                            }
                            GOList.Add(go);
                        }
                    }
                }
            }
            // LoadEnd runs here before the history check, so a type-2 task with subset progress
            // gets an entry even if it is in HistoryTask.
            if (t.BType == 2 && !LoadEnd(GOGrid3, t)) {
                if (ChenkHistoryTask(t))
                {
                    continue;
                }
                if (Manager.Player.CurrentTask != null)
                {
                    // Unlike type 1, type 2 needs CurrentTask[1] to equal PreTask exactly: with
                    // PreTask 10, a value of "12" does not unlock it.
                    if ((int.Parse(Manager.Player.CurrentTask[1]) == t.PreTask && t.PreLevel == 0)
                        || (t.PreTask == 0 && t.PreLevel != 0 && t.PreLevel <= BaseAttributes.UserLevel)
                        || (t.PreTask == int.Parse(Manager.Player.CurrentTask[1]) && t.PreLevel != 0 && t.PreLevel <= BaseAttributes.UserLevel)
                        ) {
                        GameObject go = Manager.CreateGameObject(NameGO, GOGrid3);
                        go.transform.localPosition = new Vector3(4, 0, 0);
                        UILabel UIlabel = go.transform.FindChild("Label").GetComponent<UILabel>();
                        UIlabel.text = t.Name;
                        go.name = t.ID.ToString();
                        UIlabel.MakePixelPerfect();
                        go.transform.FindChild("EIco").transform.localScale = Vector3.zero;
                        UIEventListener.Get(go).onClick = delegate(GameObject ongo){
                            if (TaskRightController.taskLock) {
                                return;
                            }
                            TaskRightController.SetTask(int.Parse(ongo.name));
                            SelectGO(ongo.name);
                        };
                        if (!Manager.Player.Tasks.ContainsKey(t.ID)) {
                            Manager.Player.Tasks.Add(t.ID, t);
                        }
                        GOList.Add(go);
                    }
                }
            }
            if (t.BType == 3 && LoadEnd(GOGrid4, t)) {
                // Reads CurrentTask[2] without the null check used by the other two categories, so
                // a null CurrentTask throws here.
                if ((int.Parse(Manager.Player.CurrentTask[2]) == t.PreTask && t.PreLevel == 0)
                        || (t.PreTask == 0 && t.PreLevel != 0 && t.PreLevel <= BaseAttributes.UserLevel)
                        || (t.PreTask == int.Parse(Manager.Player.CurrentTask[2]) && t.PreLevel != 0 && t.PreLevel <= BaseAttributes.UserLevel)
                        )
                {
                    GameObject go = Manager.CreateGameObject(NameGO, GOGrid4);
                    go.transform.localPosition = new Vector3(4, 0, 0);
                    UILabel UIlabel = go.transform.FindChild("Label").GetComponent<UILabel>();
                    UIlabel.text = t.Name;
                    go.name = t.ID.ToString();
                    UIlabel.MakePixelPerfect();
                    go.transform.FindChild("EIco").transform.localScale = Vector3.zero;
                    UIEventListener.Get(go).onClick = delegate(GameObject ongo) {
                        if (TaskRightController.taskLock) {
                            return;
                        }
                        TaskRightController.SetTask(int.Parse(ongo.name));
                        SelectGO(ongo.name);
                    };
                    if (!Manager.Player.Tasks.ContainsKey(t.ID)) {
                        Manager.Player.Tasks.Add(t.ID, t);
                    }
                    GOList.Add(go);
                }
            }
            // Runs after each task in the outer loop and tints only the first element of GOList,
            // which marks the earliest entry as selected.
            foreach (GameObject go in GOList) {
                go.transform.FindChild("Label").GetComponent<UILabel>().color = CutColor;
                break;
            }
        }
        // The containers two levels above the third and fourth grids are shown only when their
        // grid has at least one child entry.
        if (GOGrid3.transform.GetChildCount() > 0) {
            GOGrid3.transform.parent.transform.parent.gameObject.SetActive(true);
        } else {
            GOGrid3.transform.parent.transform.parent.gameObject.SetActive(false);
        }
        if (GOGrid4.transform.GetChildCount() > 0) {
            GOGrid4.transform.parent.transform.parent.gameObject.SetActive(true);
        } else {
            GOGrid4.transform.parent.transform.parent.gameObject.SetActive(false);
        }
        // Asks each UIGrid to lay out its new children again.
        Grid1.repositionNow = true;
        Grid3.repositionNow = true;
        Grid4.repositionNow = true;
        isInit = true;
    }
    public void SelectGO(string name) {
        foreach (GameObject go in GOList) {
            if (name == go.name) {
                go.transform.FindChild("Label").GetComponent<UILabel>().color = CutColor;
            } else {
                UILabel label = go.transform.FindChild("Label").GetComponent<UILabel>();
                if (label!=null)
                {
                    label.color = Color.white;
                }
            }
        }
    }
    /// <summary>
    /// Returns 1 when the player's recorded counts for this task's subset keys add up exactly to
    /// the required total, 0 when they are still below it, and -1 otherwise: no subset text, no
    /// matching key, or a count above the total.
    /// </summary>
    public int isTaskDone(DB.Model.Task task) {
        if (Manager.Player.TaskSubsetTxt != string.Empty) {
            bool HaveSubset = false;
            int taskMaxSubset = 0;
            int currtsubset = 0;
            // task.Subset is a comma-separated list of key:count pairs. Example: "5:3,7:2" gives
            // taskMaxSubset 5.
            string[] taskSubset = task.Subset.Split(',');
            for (int i = 0; i < taskSubset.Length; i++) {
                if (taskSubset[i] != string.Empty) {
                    string[] taskS = taskSubset[i].Split(':');
                    taskMaxSubset += int.Parse(taskS[1]);
                }
            }

            for (int p = 0; p < taskSubset.Length; p++) {
                if (taskSubset[p] != string.Empty) {
                    string[] taskS = taskSubset[p].Split(':');
                    if (Manager.Player.TaskSubset != null) {
                        // Every player entry whose key matches adds its count, and a key listed
                        // twice on the task side is counted twice. Example: player "5:3,7:1"
                        // against the task above gives currtsubset 4, so the result is 0.
                        for (int g = 0; g < Manager.Player.TaskSubset.Length; g++) {
                            if (Manager.Player.TaskSubset[g] != string.Empty) {
                                string[] taskP = Manager.Player.TaskSubset[g].Split(':');
                                if (taskP[0] == taskS[0]) {
                                    HaveSubset = true;
                                    currtsubset += int.Parse(taskP[1]);
                                }
                            }
                        }
                    }
                }
            }
            if (taskMaxSubset == currtsubset && HaveSubset) {
                return 1;
            } else {
                if (taskMaxSubset > currtsubset && HaveSubset) {
                    return 0;
                } else {
                    return -1;
                }
            }
        }
        return -1;
    }
    /// <summary>
    /// Creates an entry under prego when the task is finished or in progress, and returns whether
    /// it did. Finished entries get the finish sprite and MaxTerm -1; in-progress entries get the
    /// in-progress sprite and MaxTerm 1. Both hide the LIco child.
    /// </summary>
    bool LoadEnd(GameObject prego, DB.Model.Task task) {
        if (isTaskDone(task) == 1) {
            GameObject go = Manager.CreateGameObject(NameGO, prego);
            go.transform.localPosition = new Vector3(4, 0, 0);
            go.name = task.ID.ToString();
            UILabel UIlabel = go.transform.FindChild("Label").GetComponent<UILabel>();
            UIlabel.text = task.Name;
            UIlabel.MakePixelPerfect();
            go.transform.FindChild("LIco").transform.localScale = Vector3.zero;
            UIFilledSprite ifs = go.transform.FindChild("EIco").GetComponent<UIFilledSprite>();
            ifs.spriteName = "GUI_Font_TaskFinish";
            ifs.MakePixelPerfect();
           
            UIEventListener.Get(go).onClick = delegate(GameObject ongo) {
                if (TaskRightController.taskLock) {
                    return;
                }
                TaskRightController.SetTask(int.Parse(ongo.name));
                SelectGO(ongo.name);
            };
            task.MaxTerm = -1;
            if (!isOpen) {
                isOpen = true;
            }
            if (!Manager.Player.Tasks.ContainsKey(task.ID)) {
                Manager.Player.Tasks.Add(task.ID, task);
            }
            GOList.Add(go);
            // The completion text tip is shown only for the player's active TaskID, and only if a
            // TextTip instance exists.
            if (Manager.Player.TaskID == task.ID) {
                if (TextTip.mInstance != null) {
                    TextTip.mInstance.Show(task.Name + MLocalization.instance.LocalizeByValue("完成"));
                }
            }
            // Any finished task flags the task manager's tips and enables the top task button's
            // scale tween, if that button is set.
            Manager.TaskManager.IsTipsShow = true;
            if (UpButtonsController.mInstance.d_TaskButton!=null)
            {
                UpButtonsController.mInstance.d_TaskButton.GetComponent<TweenScale>().enabled = true;
            }
            return true;
        } else {
            // isTaskDone is evaluated a second time here rather than reused from the first test.
            if (isTaskDone(task) == 0) {
                GameObject go = Manager.CreateGameObject(NameGO, prego);
                go.transform.localPosition = new Vector3(4, 0, 0);
                UILabel UIlabel = go.transform.FindChild("Label").GetComponent<UILabel>();
                UIlabel.text = task.Name;
                go.name = task.ID.ToString();
                UIlabel.MakePixelPerfect();
                go.transform.FindChild("LIco").transform.localScale = Vector3.zero;
                UIFilledSprite ifs = go.transform.FindChild("EIco").GetComponent<UIFilledSprite>();
                ifs.spriteName = "GUI_Font_InPrograss";
                ifs.MakePixelPerfect();
                UIEventListener.Get(go).onClick = delegate(GameObject ongo) {
                    if (TaskRightController.taskLock) {
                        return;
                    }
                    TaskRightController.SetTask(int.Parse(ongo.name));
                    SelectGO(ongo.name);
                };
                task.MaxTerm = 1;
                if (!Manager.Player.Tasks.ContainsKey(task.ID)) {
                    Manager.Player.Tasks.Add(task.ID, task);
                }
                GOList.Add(go);
                return true;
            }
        }
        return false;
    }
    float lastHitTime;
    /// <summary>
    /// Ignores calls made within 0.5 seconds of the last accepted one; any exception thrown while
    /// starting the Clear coroutine is discarded.
    /// </summary>
    public void Init(){
        try{
            if(Time.time > lastHitTime + 0.5f){
                StartCoroutine(Clear());
                lastHitTime = Time.time;
            }
        }catch(Exception){

        }
    }
	static bool isLohostType2History = false;
    /// <summary>
    /// If the stored day matches today, appends the saved daily subset progress, history and task
    /// lists to the player's strings with a comma separator, re-splits the arrays, and sets
    /// CurrentTask[1] from the saved value or "0". Otherwise it stores today's day and resets those
    /// keys.
    /// </summary>
    public void LohostType2History() {
        string TaskTime = PlayerPrefs.GetString("TaskTime" + Manager.Player.ID, string.Empty);
        if (TaskTime==DateTime.Now.DayOfYear.ToString()){
            string SubsetTask = PlayerPrefs.GetString("SubsetTask"+Manager.Player.ID, string.Empty);
            if (SubsetTask != string.Empty) {
                Manager.Player.TaskSubsetTxt += (Manager.Player.TaskSubsetTxt == string.Empty) ? SubsetTask : "," + SubsetTask;
                Manager.Player.TaskSubset = Manager.Player.TaskSubsetTxt.Split(',');
            }
            string DayhistoryTask = PlayerPrefs.GetString("DayhistoryTask"+Manager.Player.ID, string.Empty);
            if (DayhistoryTask != string.Empty) {
                Manager.Player.HistoryTask += Manager.Player.HistoryTask == string.Empty ? DayhistoryTask : "," + DayhistoryTask;
            }
            string Task = PlayerPrefs.GetString("Task"+Manager.Player.ID, string.Empty);
            if (Task != string.Empty) {
                Manager.Player.TaskTxt += Manager.Player.TaskTxt == string.Empty ? Task : "," + Task;
                Manager.Player.Task = Manager.Player.TaskTxt.Split(',');
            }
            int CurrentTask = PlayerPrefs.GetInt("CurrentTask" + Manager.Player.ID, 0);
            if (CurrentTask != 0) {
                Manager.Player.CurrentTask[1] = CurrentTask.ToString();
            }
            else {
                    Manager.Player.CurrentTask[1] ="0";
            }
        } else {
            PlayerPrefs.SetString("TaskTime" + Manager.Player.ID, DateTime.Now.DayOfYear.ToString());
            PlayerPrefs.SetString("DayhistoryTask" + Manager.Player.ID, string.Empty);
            PlayerPrefs.SetString("SubsetTask" + Manager.Player.ID, string.Empty);
            PlayerPrefs.SetString("Task" + Manager.Player.ID, string.Empty);
            PlayerPrefs.SetInt("OnLine" + Manager.Player.ID, 0);
            PlayerPrefs.SetInt("CurrentTask" + Manager.Player.ID, 0);
        }
    }
    /// <summary>
    /// Destroy only takes effect at the end of the frame. The 0.2-second wait, taken when the last
    /// entry is still referenced, lets the old entries leave the grids before LoadDB checks child
    /// counts.
    /// </summary>
    IEnumerator Clear() {
        for (int i = 0; i < GOList.Count; i++) {
            Destroy(GOList[i]);
        }
        if (GOList.Count >= 1 && GOList[GOList.Count - 1] != null) {
            yield return new WaitForSeconds(0.2f);
        }
        Manager.Player.Tasks.Clear();
        GOList.Clear();
        MySlef.Clear();
        MySlef.LoadDB();
        MySlef.Show();
        int taskID=0;
        // After rebuilding, the first key from Manager.Player.Tasks is shown on the right panel,
        // or 0 if no task was added.
        foreach (int task in Manager.Player.Tasks.Keys) {
            taskID = task;
            break;
        }
        TaskRightController.SetTask(taskID);
    }
}
