/*
 * A debug panel drawn with Unity's immediate-mode GUI. On each OnGUI pass it draws buttons that
 * fire Manager.TaskManager.Trigger with fixed task types, a button that calls
 * Manager.Tutorials.SerPrefs, and a button that pushes an attribute update. Labels show the
 * current player's task fields. The component keeps no state of its own; everything is read from
 * or sent to Manager, BaseAttributes and PlayerPrefs.
 */
using UnityEngine;
using DB.Model;

public class TaskTest : MonoBehaviour
{
    public TaskTest()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    void OnGUI()
    {
        // Checked inside OnGUI rather than Update; pressing G prints the player's TaskTxt to the
        // console.
        if (Input.GetKeyDown("g"))
        {
            print(Manager.Player.TaskTxt);
        }

        // Each task button passes 0 first and a fixed task type last; only the type10 4 and type6
        // 18 buttons also pass a string argument.
        if (GUI.Button(new Rect(200, 20, 100, 20), "Task  type17"))
        {
            Manager.TaskManager.Trigger(0, null, 17);
        }

        if (GUI.Button(new Rect(200, 40, 100, 20), "Task type5"))
        {
            Manager.TaskManager.Trigger(0, null, 5);
        }
        if (GUI.Button(new Rect(200, 60, 100, 20), "Task type6"))
        {
            Manager.TaskManager.Trigger(0, null, 6);
        }
        if (GUI.Button(new Rect(200, 80, 100, 20), "Task type7"))
        {
            Manager.TaskManager.Trigger(0, null, 7);
        }

        if (GUI.Button(new Rect(200, 120, 100, 20), "Task type18"))
        {
            Manager.TaskManager.Trigger(0, null, 18);
        }

        if (GUI.Button(new Rect(200, 140, 100, 20), "Task type8"))
        {
            Manager.TaskManager.Trigger(0, null, 8);
        }
        if (GUI.Button(new Rect(200, 160, 100, 20), "Task type2"))
        {
            Manager.TaskManager.Trigger(0, null, 2);
        }
        if (GUI.Button(new Rect(200, 180, 100, 20), "Task type10 4"))
        {
            Manager.TaskManager.Trigger(0, "4", 10);
        }
        if (GUI.Button(new Rect(300, 180, 100, 20), "Task type6 18"))
        {
            Manager.TaskManager.Trigger(0, "18", 6);
        }

        if (GUI.Button(new Rect(300, 200, 100, 20), "setpaft"))
        {
            Manager.Tutorials.SerPrefs();
        }

        if (GUI.Button(new Rect(300, 220, 100, 20), "++ eXP"))
        {
            print("XXXXXXXXX");
            // Prints a marker, calls UpdateAttributes with 100 as its fourth argument, then prints
            // UserLevel so the level after the call can be read.
            BaseAttributes.UpdateAttributes(0, 0, 0, 100, false);
            print("XXXXXXXXX"+BaseAttributes.UserLevel);
        }

        // PlayerPrefs.GetInt yields 0 when nothing is stored under the per-player key made of
        // OnLine plus the player ID.
        GUI.Label(new Rect(500, 20, 300, 20), "OnLine:" + PlayerPrefs.GetInt("OnLine" + Manager.Player.ID));
        GUI.Label(new Rect(500, 40, 300, 20), "TaskTxt:" + Manager.Player.TaskTxt);
        GUI.Label(new Rect(500, 60, 300, 20), "HistoryTask:" + Manager.Player.HistoryTask);
        GUI.Label(new Rect(500, 80, 300, 20), "CurrentTask:" + Manager.Player);
    }
}
