/*
 * Runs the dungeon selection screen. It builds one button per dungeon from
 * GetInfosFromWebServer.fbDetail for the current difficulty, shows the selected dungeon's icon,
 * texts and reward icons, and opens a Photon room for it. Start wires the checkboxes and buttons,
 * then RightInit selects the first dungeon after 0.1 seconds. The open button checks energy
 * locally, then the level in CheckLevel, then asks the web server for fresh energy before creating
 * the room. IDs run in blocks of mapCount per difficulty: currentID keeps the position inside a
 * block and CutID keeps the full ID, which lets a difficulty change reselect the same position.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DB.Model;

public class FBController : MonoBehaviour
{
    public GameObject copyLeftGO;
    public UIGrid gridLeft;
    public GameObject Button1GO; //开启副本按钮
    public GameObject Button2GO; //组队按钮
    public UILabel Label1; //副本名
    public UILabel Label2; //副本子描述
    public UILabel Label3; //副本描述
    public FBRoomsController fbRooms; //副本房间脚本
    public FBItem[] Items;
    private bool isShowRooms = false; //显示副本房间
    public GameObject UIMolde;
    /// <summary>
    /// ChangeRight compares the requested id with CutID and skips the refresh when they are equal.
    /// </summary>
    public int CutID = 0;   // 当前 fbID
    public static FBController mySelf;
    public UISprite SelectMap;// 副本预览图
    public UICheckbox checkboxNormal;
    public UICheckbox checkboxHard;
    public UICheckbox checkboxNightmare;
    public UILabel labelNormal;
    public UILabel labelHard;
    public UILabel labelNightmare;

    /// <summary>
    /// LeftInit and ChangeRight use difficulty - 1 as a zero-based block index, so the value is
    /// expected to start at 1.
    /// </summary>
    static public int difficulty = 1;    // 难度
    static public int mapCount = 9;  // 副本数量
    static public int difficultyCount = 3;   // 难度数量
    private string sICO = string.Empty;
    /// <summary>
    /// The first LeftInit fills this list, and later calls reuse its buttons by position instead of
    /// creating new ones.
    /// </summary>
    private List<GameObject> leftList = new List<GameObject>();
    /// <summary>
    /// This is the ID with the difficulty offset removed. For example, id 12 at difficulty 2 with
    /// mapCount 9 gives 3, and the checkbox handlers add the new difficulty's offset back.
    /// </summary>
    private int currentID;  // 当前选择副本ID
    public UILabel labelDifficulty;  // 难度文本

    void Start()
    {
        BackgroundController.ShowBackground();
        FBController.mySelf = this;
        MainPanelController.mInstance.ShowRoom(false, 0f);
        Resources.UnloadUnusedAssets();
        UIMolde.active = false;
        // Creates the button list from the first third of fbDetail. The buttons are reused when
        // the difficulty changes.
        LeftInit(1, true);
        FBController.difficulty = 1;
        // 添加改变难度的check事件
        checkboxNormal.onStateChange += CheckboxNormal;
        checkboxHard.onStateChange += CheckboxHard;
        checkboxNightmare.onStateChange += CheckboxNightmare;

        MainSceneController.GetPlayerAvartarInfo();

        // 打开选择的副本
        UIEventListener.Get(Button1GO).onClick = (go) =>
        {
            // The local check avoids a server request when energy is already known to be too low.
            if (!GameTimer.mInstance.CheckCanFB(FBController.difficulty))
            {
                TextTip.mInstance.Show("活力不够开启副本!");
                return;
            }
            print(CutID + "********************************");
            print(CutID % mapCount + "********************************");
            if (!this.CheckLevel())
                return;

            StartCoroutine(WaitRota.mInstance.ShowHide());
            Hashtable hash = new Hashtable();
            hash.Add("PI", Manager.Player.ID);
            // The server answers with energy as text, which int.Parse turns into a number. The
            // energy check runs again with this fresh value before the room is created.
            Manager.WebServer.LoadDBCode("Energy", "CheckEnergy", hash, (val) =>
            {
                print(val + "*************************************");
                GameTimer.mInstance.currentEnergy = int.Parse(val);
                if (!GameTimer.mInstance.CheckCanFB(FBController.difficulty))
                {
                    TextTip.mInstance.Show("活力不足!请去商城购买体力药水");
                    return;
                }

                int playerID = Manager.Player.ID;  // 获取本地主角ID 
                Hashtable roomHash = new Hashtable();// 房间属性容器
                // CutID is still 0 only if nothing was selected yet. 0 and 9 share slot 0 under %
                // mapCount.
                if (CutID == 0)
                {
                    CutID = 9;
                }
                roomHash.Add("FBID", CutID);  // 加入发布本的fbID 到房间属性里
                roomHash.Add("FBICO", sICO); // 加入发布本的fbIco 到房间属性里
                roomHash.Add("isGameBegin",false);
                roomHash.Add("difficulty", FBController.difficulty);
                // The room is named after the player ID, is visible and open, and holds up to 4
                // players. FBICO is left out of the lobby-listed properties, and SetMap reads it
                // after joining.
                PhotonNetwork.CreateRoom(playerID + string.Empty, true, true, 4, roomHash, new string[] { "FBID", "isGameBegin", "difficulty" });
            });
        };

        // 组队按钮显示副本房间
        UIEventListener.Get(Button2GO).onClick = (go) =>
        {
            // The team button toggles the room list. A click on UIMolde can only close it.
            if (isShowRooms == false)
            {
                UIMolde.active = true;
                isShowRooms = true;
                fbRooms.isShow(true);
            }
            else
            {
                UIMolde.active = false;
                isShowRooms = false;
                fbRooms.isShow(false);
            }
        };

        // 隐藏副本房间
        UIEventListener.Get(UIMolde).onClick = (go) =>
        {
            if (isShowRooms == true)
            {
                UIMolde.active = false;
                isShowRooms = false;
                fbRooms.isShow(false);
            }
        };

        StartCoroutine(RightInit());
        // The preview shares the button template's atlas, so the ICON sprite names from fbDetail
        // resolve in both places.
        SelectMap.atlas = copyLeftGO.GetComponentInChildren<UIFilledSprite>().atlas;

        ConnectPhoton();

        // After two or more losses, the counter resets and a tip appears one second later.
        if (Manager.Player.LoseNumber >= 2)
        {
            Manager.Player.LoseNumber = 0;
            StartCoroutine(ShowTips());
        }
    }

    /// <summary>
    /// The three explicit ID groups return at once. The remaining rules key on the slot CutID %
    /// mapCount, and only the first matching branch applies. Slot 1 has no requirement. For
    /// example, CutID 20 fails the level 50 check before its slot 2 rule at level 10 is reached.
    /// </summary>
    public bool CheckLevel()
    {
        bool flag = true;
        if (this.CutID == 19 || this.CutID == 20 || this.CutID == 21)
        {
            if (BaseAttributes.UserLevel < 50)
            {
                TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "50!");
                return false;
            }
        }
        if (this.CutID == 23 || this.CutID == 25 || this.CutID == 27)
        {
            if (BaseAttributes.UserLevel < 55)
            {
                TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "55!");
                return false;
            }
        }
        if (this.CutID == 22 || this.CutID == 24 || this.CutID == 26)
        {
            if (BaseAttributes.UserLevel < 60)
            {
                TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "60!");
                return false;
            }
        }
        // For example, CutID 12 with mapCount 9 is slot 3 and needs level 5.
        if (this.CutID % mapCount == 3 && BaseAttributes.UserLevel < 5)
        {
            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "5!");
            flag = false;
        }
        else if (this.CutID % mapCount == 2 && BaseAttributes.UserLevel < 10)
        {
            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "10!");
            flag = false;
        }
        else if (this.CutID % mapCount == 5 && BaseAttributes.UserLevel < 15)
        {
            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "15!");
            flag = false;
        }
        else if (this.CutID % mapCount == 0 && BaseAttributes.UserLevel < 20)
        {
            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "20!");
            flag = false;
        }
        else if (this.CutID % mapCount == 7 && BaseAttributes.UserLevel < 25)
        {
            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "25!");
            flag = false;
        }
        else if (this.CutID % mapCount == 4 && BaseAttributes.UserLevel < 30)
        {
            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "30!");
            flag = false;
        }
        else if (this.CutID % mapCount == 8 && BaseAttributes.UserLevel < 35)
        {
            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "35!");
            flag = false;
        }
        else if (this.CutID % mapCount == 6 && BaseAttributes.UserLevel < 40)
        {
            TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "40!");
            flag = false;
        }
        return flag;
    }

    IEnumerator ShowTips()
    {
        yield return new WaitForSeconds(1f);
        TextTip.mInstance.Show("铁匠铺里强化、镶嵌、合成、熔炼都可增加战斗力!");
    }

    // 连接photon服务器
    public void ConnectPhoton()
    {
        // Nothing connects while the player ID is 0. The AppID is set to the player ID text first,
        // and each connection, regular and chat, is started only if it is not already open.
        if (Manager.Player.ID != 0)
        {
            PhotonNetwork.PhotonServerSettings.AppID = Manager.Player.ID.ToString();
            // 是否已经与服务器连接
            if (!PhotonNetwork.connected)
            {
                PhotonNetwork.ConnectUsingSettings("v1.0");
            }

            if (!PhotonChatNetwork.connected)
            {
                PhotonChatNetwork.ConnectUsingSettings("v1.0");
            }
        }
    }

    // 让副本ICON移动出玩家视线
    public void Hide()
    {
        // Slides this object to local x 800 over one second.
        iTween.MoveTo(this.gameObject, iTween.Hash("x", 800, "time", 1f, "easetype", "easeInOutBack", "islocal", true));
    }

    // 当进入房间后设置副本背景图
    public void SetMap()
    {
        // Needs a joined room whose properties include the FBICO value set when the room was
        // created.
        SelectMap.spriteName = PhotonNetwork.room.customProperties["FBICO"].ToString();
    }

    // 初始化左边副本按钮
    private void LeftInit(int difficulty, bool isFirstIn)
    {
        int i = 0;
        // fbDetail is split into three equal blocks, one per difficulty. For example, with 27
        // entries, difficulty 2 covers indices 9 to 17. Integer division drops any remainder
        // entries.
        for (int j = GetInfosFromWebServer.fbDetail.Count / 3 * (difficulty - 1); j < GetInfosFromWebServer.fbDetail.Count / 3 * difficulty; j++)
        {
            GameObject go = null;
            if (isFirstIn)
            {
                go = Manager.CreateGameObject(copyLeftGO, gridLeft.gameObject);
                this.leftList.Add(go);
            }
            else
            {
                // Reuse assumes the first call created at least Count / 3 buttons.
                go = this.leftList[i];
            }

            // The button name stores the dungeon ID, and the click handler parses it back.
            go.name = GetInfosFromWebServer.fbDetail[j].ID.ToString();

            go.GetComponentInChildren<UIFilledSprite>().spriteName = GetInfosFromWebServer.fbDetail[j].ICON;
            // Shows the scene name up to the first '('. SceneName must contain '(' for Substring
            // to get a valid length.
            go.GetComponentInChildren<UILabel>().text = GetInfosFromWebServer.fbDetail[j].SceneName.Substring(0,
                GetInfosFromWebServer.fbDetail[j].SceneName.IndexOf('('));

            // Handlers are added on every call, so a reused button builds up several of them. All
            // of them read the current name, and every call after the first stops at the CutID
            // check in ChangeRight.
            UIEventListener.Get(go).onClick += (obj) =>
            {
                ChangeRight(int.Parse(go.name));
            };
            i++;
        }
        // Asks the UIGrid to lay out its children again.
        gridLeft.repositionNow = true;
    }

    // 刷新副本介绍
    IEnumerator RightInit()
    {
        // After a short delay, selects the first entry of fbDetail.
        yield return new WaitForSeconds(0.1f);
        ChangeRight(GetInfosFromWebServer.fbDetail[0].ID);
    }

    // 副本介绍信息
    private void ChangeRight(int id)
    {
        // currentID is updated before the early-out, so a later difficulty change keeps the
        // position even when the dungeon is unchanged.
        currentID = id - (FBController.difficulty - 1) * mapCount;
        if (CutID != id)
        {
            CutID = id;
            // The id must exist in fbDetail, because fb is used without a null check.
            FBDetail fb = GetInfosFromWebServer.fbDetail.Find((fbDetail) => fbDetail.ID == id);
            SelectMap.spriteName = fb.ICON;
            sICO = fb.ICON;
            SelectMap.MakePixelPerfect();
            Label1.text = fb.SceneName;
            Label2.text = fb.SubDes;
            Label3.text = fb.Description;
            string s = string.Empty;
            // If several rewards match, the last one wins. With no match, s stays empty.
            for (int i = 0; i < GetInfosFromWebServer.fbReward.Count; i++)
            {
                if (GetInfosFromWebServer.fbReward[i].FBID == id)
                {
                    s = GetInfosFromWebServer.fbReward[i].Reward;
                }
            }
            // 十个模式 ：金币、经验、物品 金破 经破 经金 物破 物金 物经 物破金 物经破 物金经 (放在左下id最小到最大)
            // 破与金经物分开
            // 破的奖励id一种，经验金币物品N种
            // 前台拆分后台奖励字符串从左到右：一种 金、破合一、金经物 各一种
            string[] s1 = s.Split(';');  // 分ABC组
            for (int i = 0; i < s1.Length; i++)  // 最多3组
            {
                FBItem item = Items[i];  // 第一个副本物品ICON
                string[] s2 = s1[i].Split(':');  // 分单物品与多物品
                string[] s3 = s2[1].Split('&');  // 分所有物品
                // The mode passed to Reset is 1 for Gold in the first group. A later Gold group
                // gets 2 if the next group also contains "Gold", and 3 otherwise. Non-Gold groups
                // get 0. For example, groups Item;Gold;Gold give 0, 2, 3.
                if (s2[0] == "Gold" && i == 0)   // 金币
                {
                    item.Reset(s2[0], s3, 1);
                }
                else if (s2[0] == "Gold")   // 有金币是最下面一个重合的ICON 1
                {
                    if (i + 1 < s1.Length && s1[i + 1].IndexOf("Gold") >= 0)  // 有金币两个重合的ICON 2
                    {
                        item.Reset(s2[0], s3, 2);
                    }
                    else
                    {
                        item.Reset(s2[0], s3, 3); // 单金币
                    }
                }
                else
                {
                    item.Reset(s2[0], s3, 0);  // 没金币回归原位置
                }
            }
        }
    }

    /// <summary>
    /// When checked, the handler sets the difficulty, brightens the label, reassigns the buttons to
    /// the new block and reselects the same position. When unchecked, it only greys the label.
    /// </summary>
    private void CheckboxNormal(bool isCheck)
    {
        if (isCheck)
        {
            SetDifficulty((int)Difficulty.NORMAL);
            labelNormal.color = new Color32(255, 255, 255, 255);
            LeftInit((int)Difficulty.NORMAL, false);
            // For example, currentID 3 at difficulty 3 with mapCount 9 selects ID 21.
            ChangeRight(currentID + (FBController.difficulty - 1) * mapCount);
        }
        else
        {
            labelNormal.color = new Color32(125, 125, 125, 255);
        }
    }

    /// <summary>
    /// Same steps as CheckboxNormal, for the hard difficulty.
    /// </summary>
    private void CheckboxHard(bool isCheck)
    {
        if (isCheck)
        {
            SetDifficulty((int)Difficulty.HARD);
            labelHard.color = new Color32(255, 255, 255, 255);
            LeftInit((int)Difficulty.HARD, false);
            ChangeRight(currentID + (FBController.difficulty - 1) * mapCount);
        }
        else
        {
            labelHard.color = new Color32(125, 125, 125, 255);
        }
    }

    /// <summary>
    /// Same steps as CheckboxNormal, for the nightmare difficulty.
    /// </summary>
    private void CheckboxNightmare(bool isCheck)
    {
        if (isCheck)
        {
            SetDifficulty((int)Difficulty.NIGHTMARE);
            labelNightmare.color = new Color32(255, 255, 255, 255);
            LeftInit((int)Difficulty.NIGHTMARE, false);
            ChangeRight(currentID + (FBController.difficulty - 1) * mapCount);
        }
        else
        {
            labelNightmare.color = new Color32(125, 125, 125, 255);
        }
    }

    // 设置开启副本难度
    public void SetDifficulty(int d)
    {
        // The static value is shared with the open button's energy check and room properties.
        FBController.difficulty = d;
        if (d == (int)Difficulty.NORMAL)
        {
            labelDifficulty.text = MLocalization.instance.LocalizeByValue("普通");
        }
        else if (d == (int)Difficulty.HARD)
        {
            labelDifficulty.text = MLocalization.instance.LocalizeByValue("困难");
        }
        else if (d == (int)Difficulty.NIGHTMARE)
        {
            labelDifficulty.text = MLocalization.instance.LocalizeByValue("噩梦");
        }
        // Resets the label to a fixed position after every text change.
        labelDifficulty.transform.localPosition = new Vector3(-35f, -75f, -1f);
    }

    /// <summary>
    /// Photon callback. Reconnection is handed to MainSceneController.
    /// </summary>
    void OnDisconnectedFromPhoton()
    {
        MainSceneController.ConnectPhoton();
    }
}
