/*
 * In tutorial mode only, turns off dragging in the smithy and adds click handlers to three
 * buttons, each recording a key made of a two-letter prefix and the loaded scene name.
 */
using UnityEngine;

public class TutorialsSmithyScene : MonoBehaviour
{
    public GameObject GO1;
    public GameObject GO2;
    public GameObject GO3;
    public GameObject GO4;
    public GameObject GO5;
    public GameObject GO6;

    // Use this for initialization
    void Start()
    {
        if(PlayerInfo.isTutorials)
        {
            SmithyController.mInstance.SetDrageAble(false);
            // += keeps any handlers the button already has. Example: in a scene named S, a GO3
            // click passes rlS.
            UIEventListener.Get(GO3).onClick += 
                delegate(GameObject go)
                {
                    TutorialsController.mySelf.SerPrefs("rl"+Application.loadedLevelName);
                };
            UIEventListener.Get(GO2).onClick += delegate(GameObject go)
                {
                    TutorialsController.mySelf.SerPrefs("hc" + Application.loadedLevelName);
                };
            UIEventListener.Get(GO4).onClick += delegate(GameObject go)
            {
                TutorialsController.mySelf.SerPrefs("xq" + Application.loadedLevelName);
            };

        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
