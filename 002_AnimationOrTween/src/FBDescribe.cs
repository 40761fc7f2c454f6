/*
 * Plays a short dialogue before a dungeon. Init takes FBID from the Photon room, reduces it modulo
 * FBController.mapCount, and WaitInit shows each line of Txts for that key in turn. InitPlayer
 * spawns a matching monster model under player for each line. Lifting a finger zeroes the wait and
 * pushes Index past every list, so the sequence ends at its next check. At the end, the model,
 * label and background are destroyed and isStart becomes true. Outside dungeons the object
 * destroys itself in Start, and Init relies on Start having filled Txts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FBDescribe : MonoBehaviour
{
    public Transform player;
    public UILabel Label;
    public UISlicedSprite bg;
	/// <summary>
	/// Becomes true only once the dialogue has finished or been skipped.
	/// </summary>
	public bool isStart = false;
    /// <summary>
    /// The keys are FBID % mapCount, so 0 to 8 with mapCount 9. Key 8 holds four lines, and every
    /// other key holds one.
    /// </summary>
    public Dictionary<int, string[]> Txts;

    /// <summary>
    /// The monster model currently shown. Each new line replaces it.
    /// </summary>
    GameObject go;

    /// <summary>
    /// Index is the next line to show, and time is the wait between lines. Both are changed by a
    /// finger-up.
    /// </summary>
    int Index = 0;
    float time = 2.5f;
    public static FBDescribe mInstance;

    void Awake()
    {
        mInstance = this;
    }

    void Start()
    {
        bg.enabled = false;
        Label.gameObject.transform.localScale = new Vector3(22, 22, 1);
        if (Manager.Player.IsFB==false)
        {
            Destroy(this.gameObject);
            return;
        }
        //火神界对白
        Txts = new Dictionary<int, string[]>();
        Txts.Add(1, new string[] { "你们几个，去看看那边是怎么回事?" });
        Txts.Add(2, new string[] { "咩~" });
        Txts.Add(3, new string[] { "没有人，能与兽族勇士抗衡!" });
        Txts.Add(4, new string[] { "你们这些入侵者胆敢闯入我们的圣殿，凡人，为你们的罪恶付出代价吧!" });
        Txts.Add(5, new string[] { "伊贺流忍者的想法 嘿 只会用武士刀比划 嘿!" });
        Txts.Add(6, new string[] { "生命本身毫无意义，只有死亡，才能让你们了解人性的真谛，压抑住你们的怒火，很快~你们就只能体会到挫折感了." });
        Txts.Add(7, new string[] { "我是如来佛祖玉皇大帝观音菩萨指定取西经特派使者花果山水帘洞美猴王齐天小圣 孙小猴~" });
        Txts.Add(8, new string[] { "啊，羊入虎口!弟弟，快来，我们可以畅饮鲜血了.", "我饿了，我要吃了你们,没人可以活着离开这里.", "现在才想到逃跑?太迟了。你们逃不掉死亡的命运!", "嘘，很快，一切都将结束~" });
        Txts.Add(0, new string[] { "我们是蝠鲨一族~永远生活在黑暗中，并永远忠于黑暗的召唤；我们将永远以鲜血为食，并永远忠于血液的召唤~" });
    }

    public void Init()
    {
        if (Manager.Player.IsFB)
        {
            // The modulo gives every difficulty the same dialogue. For example, FBID 17 gives 8.
            int id = int.Parse(PhotonNetwork.room.customProperties["FBID"].ToString()) % FBController.mapCount;  // 获取副本ID
            StartCoroutine(WaitInit(id, true));
        }
    }


    IEnumerator WaitInit(int id, bool flag)
    {
        // Copies time at the start of this step, so a tap during the wait shortens only the later
        // steps.
        float ctime = time;
        // flag is true only on the first call.
        yield return new WaitForSeconds(flag ? 1f : ctime);  // 第一次等1秒；最后一次等time
        if (!bg.enabled)
        {
            bg.enabled = true;
        }
        yield return new WaitForSeconds(0.5f);   // 等待动画显示0.5秒
        // The post-increment compares first and then advances, so the line shown is Index - 1.
        // After a tap, Index is 10, which exceeds every list and ends the sequence.
        if (Txts.ContainsKey(id) && Txts[id].Length > Index++)
        {
            InitPlayer(id, Index - 1);
            Label.text = Txts[id][Index - 1];

            // Each line starts a fresh coroutine instead of looping in this one.
            StartCoroutine(WaitInit(id, false));
            yield break; // 结束携程
        }
        // Unsubscribes so that taps after the end no longer change Index or time.
        FingerGestures.OnFingerUp -= FingerGestures_OnFingerUp;
        isStart = true;
        Destroy(go);
        Destroy(Label.gameObject);
        Destroy(bg.gameObject);
    }

    private void InitPlayer(int id, int index)
    {
        string url = string.Empty;
        Vector3 v = Vector3.zero;
        // Maps the dialogue key to a prefab and an offset. Unlisted keys leave url empty, and no
        // model is spawned.
        switch (id)
        {
            case 1:
                url = "Ani_Mst_01_Prefab";
                v = Vector3.zero;
                break;
            case 2:
                url = "Ani_Mst_03_Prefab";
                v = new Vector3(10f, -30f, 0f);
                break;
            case 3:
                url = "Ani_Mst_02_01_Prefab";
                v = new Vector3(-40f, -25f, 0f);
                break;
            case 4:
                url = "Ani_Mst_07_Prefab";
                v = new Vector3(-15f, 4f, 0f);
                break;
            case 5:
                url = "Ani_Mst_04_01_Prefab";
                v = new Vector3(-3f, 25f, 0f);
                break;
            case 6:
                url = "Ani_Mst_09_01_Prefab";
                v = new Vector3(25f, 90f, 0f);
                break;
            case 7:
                url = "Ani_Mst_06_Prefab";
                v = new Vector3(0, 40f, 0f);
                break;
            case 8:
                if (index == 0)
                {
                    url = "Ani_Mst_08_01_Prefab";
                    v = new Vector3(10f, 10f, 0f);
                }
                else if (index == 1)
                {
                    url = "Ani_Mst_08_02_Prefab";
                    v = Vector3.zero;
                }
                else if (index == 2)
                {
                    url = "Ani_Mst_08_03_Prefab";
                    v = new Vector3(-15f, 60f, 0f);
                }
                else if (index == 3)
                {
                    url = "Ani_Mst_08_01_Prefab";
                    v = new Vector3(10f, 10f, 0f);
                }
                break;
            case 0:
                url = "Ani_Mst_05_Prefab";
                v = new Vector3(-60f, 75f, 0f);
                break;
            default:
                break;
        }
        if (url != string.Empty)
        {
            // Destroys the previous line's model before the next one is created.
            if (go != null)
            {
                Destroy(go);
            }
            // The prefab is loaded from Resources under the Monster folder and parented to player
            // at the chosen offset.
            go = Instantiate(Resources.Load("Monster/" + url)) as GameObject;

            go.transform.parent = player;
            go.transform.localPosition = v;
            go.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    void OnEnable()
    {
        // The subscription follows the component's enabled state.
        FingerGestures.OnFingerUp += FingerGestures_OnFingerUp;
    }

    void FingerGestures_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
        // A zero wait plus an out-of-range Index ends the dialogue at the next step.
        time = 0f;
        Index = 10;
    }

    void OnDisable()
    {
        FingerGestures.OnFingerUp -= FingerGestures_OnFingerUp;
    }

}
