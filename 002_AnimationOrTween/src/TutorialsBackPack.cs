/*
 * During the tutorial, turns off backpack dragging and handles backpack double-clicks. A
 * double-click on slot number 0 saves tutorial progress and fires the Tutorial03 task unless the
 * saved TutorialsIndex is 22.
 */
using UnityEngine;
using System.Collections;
public class TutorialsBackPack : MonoBehaviour
{
    public GameObject GO;


    void Start()
    {
        if (PlayerInfo.isTutorials)
        {
            BackpackController.mInstance.SetDrageAble(false);
            GO.GetComponent<Storage>().onDoubleClick += BackpackOnDoubleClick;
        }
	}


    void BackpackOnDoubleClick(StorageSlot ss)
    {
        if (ss.number == 0)
        {
            TutorialsController.mySelf.SerPrefs(ss.number + Application.loadedLevelName);
            if (PlayerPrefs.GetInt("TutorialsIndex",1) != 22)
            {
                Manager.TaskManager.Trigger(0, null, TaskCondition.Tutorial03);
            }
        }
    }
    /// <summary>
    /// Fires Tutorial03, then shows the task panel after half a second.
    /// </summary>
    IEnumerator BackPack()
    {
        Manager.TaskManager.Trigger(0, null, TaskCondition.Tutorial03);
        yield return new WaitForSeconds(0.5f);
        UpButtonsController.mInstance.ShowTaskPanel(true);
    }
}
