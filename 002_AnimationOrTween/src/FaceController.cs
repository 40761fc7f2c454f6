/*
 * Shows a popup grid of 30 face icons and displays faces sent by players above their avatars.
 * Clicking an icon sends its key through GameManager.SendFace, disables and greys the face button,
 * and closes the grid. The local player's FaceAnimationController turns the button back on when
 * its face ends. Incoming "playerID^key" messages reach ReceiveFace, which either replays that
 * player's existing animation or takes the next unused slot in Ani.
 */
using UnityEngine;
using System.Collections.Generic;
using SmoothMoves;

public class FaceController : MonoBehaviour
{
    public static FaceController mySelf = null;
    public UIGrid Grid;
    public GameObject Copy;
    public GameObject ItemsGO;
    /// <summary>
    /// Fixed pool of animation controllers handed out by AniIndex; slots are never returned, so
    /// only as many distinct players as there are filled slots can get one.
    /// </summary>
    public FaceAnimationController[] Ani = new FaceAnimationController[8];
    public GameObject faceBottom;
    private int AniIndex = 0;
    public bool isOpen = false;
    Dictionary<string, string> Items = new Dictionary<string, string>();

    /// <summary>
    /// Maps a player ID string to the pool slot already parented to that player's avatar.
    /// </summary>
    Dictionary<string, FaceAnimationController> PalyerAni = new Dictionary<string, FaceAnimationController>();

    void Start()
    {
        // mySelf is assigned in Start, so other code that uses it before this runs finds null.
        mySelf = this;
        // Keys "01" to "30" become both the names of the grid items and the face keys sent over
        // the network.
        Items.Add("01", "GUI_Icon_EXP_B1_01");
        Items.Add("02", "GUI_Icon_EXP_B1_02");
        Items.Add("03", "GUI_Icon_EXP_B1_03");
        Items.Add("04", "GUI_Icon_EXP_B1_04");
        Items.Add("05", "GUI_Icon_EXP_B1_05");
        Items.Add("06", "GUI_Icon_EXP_B1_06");
        Items.Add("07", "GUI_Icon_EXP_B1_07");
        Items.Add("08", "GUI_Icon_EXP_B1_08");
        Items.Add("09", "GUI_Icon_EXP_B1_09");
        Items.Add("10", "GUI_Icon_EXP_B1_10");
        Items.Add("11", "GUI_Icon_EXP_B1_11");
        Items.Add("12", "GUI_Icon_EXP_B1_12");
        Items.Add("13", "GUI_Icon_EXP_B1_13");
        Items.Add("14", "GUI_Icon_EXP_B1_14");
        Items.Add("15", "GUI_Icon_EXP_B1_15");
        Items.Add("16", "GUI_Icon_EXP_B1_16");
        Items.Add("17", "GUI_Icon_EXP_B1_17");
        Items.Add("18", "GUI_Icon_EXP_B1_18");
        Items.Add("19", "GUI_Icon_EXP_B1_19");
        Items.Add("20", "GUI_Icon_EXP_B1_20");
        Items.Add("21", "GUI_Icon_EXP_B1_21");
        Items.Add("22", "GUI_Icon_EXP_B1_22");
        Items.Add("23", "GUI_Icon_EXP_B1_23");
        Items.Add("24", "GUI_Icon_EXP_B1_24");
        Items.Add("25", "GUI_Icon_EXP_B1_25");
        Items.Add("26", "GUI_Icon_EXP_B1_26");
        Items.Add("27", "GUI_Icon_EXP_B1_27");
        Items.Add("28", "GUI_Icon_EXP_B1_28");
        Items.Add("29", "GUI_Icon_EXP_B1_29");
        Items.Add("30", "GUI_Icon_EXP_B1_30");
        // Reduces the template's collider depth by 100 before Bilud makes any clones from it.
        Copy.GetComponent<BoxCollider>().size -= new Vector3(0, 0, 100);
        Bilud();

        // The face button toggles the item panel, scaling ItemsGO to zero or to one over 0.3 s and
        // flipping isOpen to match.
        UIEventListener.Get(faceBottom).onClick = delegate(GameObject go)
        {
            if (isOpen)
            {
                TweenScale.Begin(ItemsGO, 0.3f, new Vector3(0, 0, 0));
                isOpen = false;
            }
            else
            {
                isOpen = true;
                TweenScale.Begin(ItemsGO, 0.3f, new Vector3(1, 1, 1));
            }
        };
    }

    /// <summary>
    /// Clones one grid item per entry in Items, then asks the grid to lay them out.
    /// </summary>
    void Bilud()
    {
        foreach (string key in Items.Keys)
        {
            CopyBuild(key, Items[key]);
        }
        Grid.repositionNow = true;
        
    }

    void CopyBuild(string key, string ico)
    {
        GameObject go = Manager.CreateGameObject(Copy, Grid.gameObject);
        go.name = key;
        UISlicedSprite mUT = go.transform.FindChild("Background").GetComponent<UISlicedSprite>();
        mUT.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        mUT.depth = 100;
        mUT.spriteName = ico;
        mUT.MakePixelPerfect();
        // The clicked item's name is its face key. Sending also disables the face button and
        // closes the grid.
        UIEventListener.Get(go).onClick = delegate(GameObject ego)
        {
            HideButton(false);
            GameManager.mInstance.SendFace(Manager.Player.ID.ToString(), ego.name);
            TweenScale.Begin(ItemsGO, 0.3f, new Vector3(0, 0, 0));
            isOpen = false;
        };
    }

    /// <summary>
    /// false greys the button's sprite and disables its collider; true restores white and enables
    /// it.
    /// </summary>
    public void HideButton(bool flag) {
        faceBottom.GetComponent<BoxCollider>().enabled = flag;
        if (!flag) {
            faceBottom.GetComponentInChildren<UISlicedSprite>().color = Color.gray;
        } else {
            faceBottom.GetComponentInChildren<UISlicedSprite>().color = Color.white;
        }
        
    }

    /// <summary>
    /// Needs a scene object named "Player_" plus the ID and a free slot at AniIndex. The slot is
    /// parented 0.5 above the avatar and recorded in PalyerAni, and Add throws on a duplicate ID,
    /// which ReceiveFace avoids by checking first.
    /// </summary>
    void BulidAni(string palyerID,string key)
    {
        FaceAnimationController ani = Ani[AniIndex];
        GameObject player = GameObject.Find("Player_" + palyerID);
        ani.transform.parent = player.transform;
        ani.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        ani.transform.localScale = new Vector3(0.015f, 0.015f, 1);
        ani.palyerID = palyerID;
        ani.key = key;
        ani.ReSet();
        PalyerAni.Add(palyerID, ani);
        AniIndex++;
    }

    /// <summary>
    /// Expects "playerID^key": "1001^07" shows face "07" above player "1001", reusing that player's
    /// slot if one exists.
    /// </summary>
    public void ReceiveFace(string message)
    {
        string[] ary = message.Split(new char[] { '^' });
        
            if (PalyerAni.ContainsKey(ary[0]))
            {
                PalyerAni[ary[0]].key = ary[1];
                PalyerAni[ary[0]].ReSet();
            }
            else
            {
                BulidAni(ary[0],ary[1]);
            }
    }

    void Update()
    {

    }
}
