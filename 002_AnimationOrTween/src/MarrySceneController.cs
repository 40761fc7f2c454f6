/*
 * Runs a proposal screen where the player picks one of four proposal tiers, picks a friend from a
 * pop-up list and sends a proposal email. Start wires every button: a tier button calls
 * MarryTypeOnClick, which stores the tier in selectedType, highlights that button, fills the
 * preview storage, switches the particle effect and shows the tier text. The send button reads
 * selectedType back to look up costs. The friend list is rebuilt on each open and closed by Update
 * on a mouse release, using isFriendListShow, isDrag and middle to ignore the opening release and
 * drag releases.
 */
using System.Collections.Generic;
using System.Text;
using DB.Model;
using UI;
using UnityEngine;

public class MarrySceneController : MonoBehaviour
{
    public GameObject marryPanel;
    public GameObject btn_MarryType1, btn_MarryType2, btn_MarryType3, btn_MarryType4;
    public GameObject effect_MarryType2, effect_MarryType3, effect_MarryType4;
    public GameObject cutline;
    public GameObject UserFriendItem;
    public GameObject ani_2, ani_3, ani_4;
    public UILabel info;
    /// <summary>
    /// Tier ID from 1 to 4, written only by MarryTypeOnClick and read by the send button to find
    /// the matching MarryReward.
    /// </summary>
    private int selectedType;
    public UIButtonSound btn_FriendList;
    public GameObject friendListPanel;
    public GameObject grid_Friend;
    private bool isFriendListShow = false;
    private bool isDrag = false;
    public UIInput input_Word;
    public GameObject btn_Marry;
    /// <summary>
    /// Values match the typeID numbers passed to MarryTypeOnClick, 1 being the cheapest tier and 4
    /// the dearest.
    /// </summary>
    private enum CurrentMarryType
    {
        Royal = 4, Nobel = 3, Magnificent = 2, Common = 1
    }

    void Start()
    {
        AudioController.PlayMusic("S_Hall01");
        BackpackController.CheckMOrderPost();
        BackgroundController.ShowBackground();
        // This highlight of tier 4 is overridden straight away, since MarryTypeOnClick on the next
        // line highlights tier 1 again, so the screen opens on tier 1.
        ChangeCurrentMarryType(btn_MarryType4);
        MarryTypeOnClick("朴实求婚", btn_MarryType1, 1);
        ShowMarryPanel();
        UIEventListener.Get(btn_MarryType1).onClick += delegate(GameObject obj)
        {
            MarryTypeOnClick("朴实求婚", btn_MarryType1, 1);
        };
        UIEventListener.Get(btn_MarryType2).onClick += delegate(GameObject obj)
        {
            MarryTypeOnClick("华丽求婚", btn_MarryType2, 2);
        };
        UIEventListener.Get(btn_MarryType3).onClick += delegate(GameObject obj)
        {
            MarryTypeOnClick("贵族求婚", btn_MarryType3, 3);
        };
        UIEventListener.Get(btn_MarryType4).onClick += delegate(GameObject obj)
        {
            MarryTypeOnClick("皇室求婚", btn_MarryType4, 4);
        };

        UIEventListener.Get(btn_Marry).onClick += delegate(GameObject obj)
        {
            // List.Find returns null when no reward has this ID, so marryReward.GoldCost would
            // then throw; the reward list needs an entry for each tier from 1 to 4.
            MarryReward marryReward = GetInfosFromWebServer.marryReward.Find(r => r.ID == selectedType);

            // The recipient is whatever text the friend list button shows, which a friend item
            // click replaces with that friend's name.
            EmailSceneController.SendMarryEmail(GameButton.GetText(btn_FriendList), input_Word.text, selectedType, marryReward.GoldCost, marryReward.DiamondCost);
        };
        
        /* 好友列表代码 */
        UIEventListener.Get(btn_FriendList.gameObject).onClick += delegate(GameObject obj)
        {
            // Clearing middle stops the next mouse release seen in Update from hiding the list
            // that was just opened.
            middle = false;
            isFriendListShow = true;
            friendListPanel.transform.localPosition = new Vector3(-265, 160, -1);
            iTween.ScaleTo(friendListPanel, iTween.Hash("y", 1f, "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));
            // Destroy is deferred to the end of the frame, so childCount stays fixed while this
            // loop runs and every old item is removed.
            if (grid_Friend.transform.childCount != 0)
            {
                for (int i = 0; i < grid_Friend.transform.childCount; i++)
                {
                    Destroy(grid_Friend.transform.GetChild(i).gameObject);
                }
            }
            List<Dictionary<string, object>> Friends = ContactController.Friends;
            int itemY = 0;
            // With no friend data the grid is left empty but the panel still opens.
            if (Friends != null)
            {
                for (int i = 0; i < Friends.Count; i++)
                {
                    GameObject instance = Instantiate(UserFriendItem) as GameObject;
                    instance.transform.parent = grid_Friend.transform;
                    instance.transform.localScale = new Vector3(17, 17, 1);
                    instance.transform.localPosition = new Vector3(0, itemY, 0);
                    // Items are stacked 20 units apart: the first sits at y 0, the second at -20,
                    // the third at -40.
                    itemY -= 20;
                    UILabel username = instance.GetComponent<UILabel>();
                    username.text = Friends[i]["NN"].ToString();
                    username.color = GetUserLevelColor(int.Parse(Friends[i]["UL"].ToString()));
                    UIEventListener.Get(instance).onDrag += delegate(GameObject ob, Vector2 v2)
                    {
                        // Marks the release that ends this drag so Update does not treat it as a
                        // click outside and close the list.
                        isDrag = true;
                    };
                    UIEventListener.Get(instance).onClick += delegate(GameObject ob)
                    {
                        GameButton.ChangeText(btn_FriendList, username.text);
                    };
                }
            }
        };
    }

    /// <summary>
    /// Every tier passes through here, from Start and from the four tier buttons. The order
    /// matters: the highlight and preview items change before the text, and the text in each case
    /// carries NGUI colour tags that are closed by [-].
    /// </summary>
    void MarryTypeOnClick(string startStr, GameObject marryType, int typeID)
    {
        selectedType = typeID;
        string colorStr = string.Empty;
        MarryReward marryReward = GetInfosFromWebServer.marryReward.Find(r => r.ID == typeID);
        Weapon weapon1 = new Weapon();
        Equipment equipment1 = new Equipment();
        Equipment equipment2 = new Equipment();
        StringBuilder infoStr = new StringBuilder();
        ChangeCurrentMarryType(marryType);
        Storage storage = cutline.GetComponent<Storage>();
        switch (typeID)
        {
            case 1:
                info.color = new Color32(255, 255, 255, 255);
                storage.AutoAddItems(ItemsInfo.items_Marry1);
                // Tier 1 has no animation, so null only hides the other three.
                ChangeEffect(null);
                infoStr = new StringBuilder("朴实求婚:需要金币10000,钻石100" +
                                            "求婚成功后,系统一小时内广播1次,让所有玩家见证你们的幸福." +
                                            "双方各获得打磨婚戒-素爱[-](绑定,可强化,不可熔炼,永久使用)," +
                                            "[44E340]传奇-胡萝卜之力[-](绑定,可强化,可熔炼,7天使用时间).");


                break;
            case 2:
                info.color = new Color32(255, 255, 255, 255);
                storage.AutoAddItems(ItemsInfo.items_Marry2);
                ChangeEffect(ani_2);
                infoStr = new StringBuilder("华丽求婚:需要金币50000,钻石500" +
                                            "求婚成功后,系统一小时内广播1次,让所有玩家见证你们的幸福." +
                                            "双方各获得精良婚戒-艾伦之心[-](绑定,可强化,不可熔炼,永久使用)," +
                                            "[F39000]精良-火焰锤[-](绑定,可强化,可熔炼,7天使用时间).");
                break;
            case 3:
                info.color = new Color32(255, 255, 255, 255);
                storage.AutoAddItems(ItemsInfo.items_Marry3);
                ChangeEffect(ani_3);
                infoStr = new StringBuilder("贵族求婚:需要金币100000,钻石1000" +
                                            "求婚成功后,系统一小时内广播3次,让所有玩家见证你们的幸福." +
                                            "双方各获得传奇婚戒-岚[-](绑定,可强化,不可熔炼,永久使用)," +
                                            "[44E340]传奇-樱水晶[-](绑定,可强化,可熔炼,7天使用时间).");
                break;
            case 4:
                info.color = new Color32(255, 255, 255, 255);
                storage.AutoAddItems(ItemsInfo.items_Marry4);
                ChangeEffect(ani_4);
                infoStr = new StringBuilder("皇室求婚:需要金币500000,钻石5000" +
                                            "求婚成功后,系统一小时内广播10次,让所有玩家见证你们的幸福." +
                                            "双方各获得史诗婚戒-永恒祝福[-](绑定,可强化,不可熔炼,永久使用)," +
                                            "[44E340]传奇-冰晶斧[-](绑定,可强化,可熔炼,7天使用时间).");
                break;
        }
        // The built string is used as the lookup key, so any edit to the text in a case needs a
        // matching localisation entry.
        info.text = MLocalization.instance.LocalizeByValue(infoStr.ToString());
    }

    /// <summary>
    /// The three tier animations are hidden first, so at most one stays active.
    /// </summary>
    void ChangeEffect(GameObject effect)
    {
        ani_2.SetActive(false);
        ani_3.SetActive(false);
        ani_4.SetActive(false);
        if (effect != null)
        {
            effect.SetActive(true);
            // Only grandchildren of the effect are searched, not direct children or deeper levels.
            // Reset followed by Play(true) restarts each scale and alpha tween from the beginning
            // on every selection.
            for (int i = 0; i < effect.transform.childCount; i++)
            {
                for (int j = 0; j < effect.transform.GetChild(i).childCount; j++)
                {
                    GameObject particle = effect.transform.GetChild(i).GetChild(j).gameObject;
                    foreach (UITweener cmpt in particle.GetComponents<TweenScale>())
                    {
                        cmpt.Reset();
                        cmpt.Play(true);
                    }
                    foreach (UITweener cmpt in particle.GetComponents<TweenAlpha>())
                    {
                        cmpt.Reset();
                        cmpt.Play(true);
                    }
                }
            }
        }
    }

    static string GetColorHex(string colorStr, int colorID)
    {
        switch (colorID)
        {
            case 1:
                colorStr = "[FFFFFF]";
                break;
            case 2:
                colorStr = "[00B7EE]";
                break;
            case 3:
                colorStr = "[F39000]";
                break;
            case 4:
                colorStr = "[44E340]";
                break;
            case 5:
                colorStr = "[FF3C70]";
                break;
        }
        return colorStr;
    }

    /// <summary>
    /// All four buttons are dimmed to grey 160 before the chosen one is set to white; reversing the
    /// order would leave the chosen button grey too.
    /// </summary>
    void ChangeCurrentMarryType(GameObject btn_MarryType)
    {
        btn_MarryType1.GetComponentInChildren<UISlicedSprite>().color = new Color32(160, 160, 160, 255);
        btn_MarryType2.GetComponentInChildren<UISlicedSprite>().color = new Color32(160, 160, 160, 255);
        btn_MarryType3.GetComponentInChildren<UISlicedSprite>().color = new Color32(160, 160, 160, 255);
        btn_MarryType4.GetComponentInChildren<UISlicedSprite>().color = new Color32(160, 160, 160, 255);
        btn_MarryType.GetComponentInChildren<UISlicedSprite>().color = new Color32(255, 255, 255, 255);
    }

    void ShowMarryPanel()
    {
        // Slides the panel to local y 0 over 0.8 seconds, slowing as it arrives.
        iTween.MoveTo(marryPanel, iTween.Hash("y", 0, "time", 0.8f, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
    }

    /// <summary>
    /// Each bound is checked in turn and the first match wins: level 25 fails the 10 and 20 checks
    /// and gets gold (255,215,0); anything over 50 falls through to the last colour.
    /// </summary>
    private Color32 GetUserLevelColor(int userLevel)
    {
        if (userLevel <= 10)
        {
            return Color.grey;
        }
        else if (userLevel <= 20)
        {
            return Color.yellow;
        }
        else if (userLevel <= 30)
        {
            return new Color32(255, 215, 0, 255);
        }
        else if (userLevel <= 40)
        {
            return new Color32(255, 69, 0, 255);
        }
        else if (userLevel <= 50)
        {
            return new Color32(153, 50, 204, 255);
        }
        else
        {
            return new Color32(255, 20, 147, 255);
        }
    }

    /// <summary>
    /// Set to false only by the friend list button and set back to true at each mouse release
    /// handled in Update.
    /// </summary>
    private bool middle = true;

    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            // The list closes only when it has been opened, the release does not end a drag, and
            // the release is not the one that opened it. It closes by moving to local position
            // (-1000,0,0), not by being deactivated.
            if (isFriendListShow && !isDrag && middle)
            {
                friendListPanel.transform.localPosition = new Vector3(-1000, 0, 0);
            }
            // Both flags are reset on every release, so a drag or an opening click only affects
            // that one release.
            isDrag = false;
            middle = true;
        }
    }
}
