/*
 * Drives one entry of the server list and the login that starts when it is clicked.
 * ServerListController fills the address fields, and Refresh, which needs components cached in
 * Start, shows the name and a busy icon. A click blocks input and picks a host in PingServer. It
 * then points Manager.WebServer and the Photon settings at that host and requests the account
 * data, which AssignUserBaseInfo copies into Manager.Player, BaseAttributes and other shared
 * singletons. LoadScene then fetches rank tables, and DelayLoadScene loads the next scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DB.Model;
using JsonFx;
using JsonFx.Json;

public class ServerController : MonoBehaviour
{
    /// <summary>
    /// Must be a numeric string, because both the click handler and Refresh run int.Parse on it.
    /// </summary>
    public string ID = "0";
    public string HttpUrl = string.Empty;
    public string IP = string.Empty;
    /// <summary>
    /// PortM and PortC go through int.Parse into the Photon settings, so they must hold decimal
    /// port numbers.
    /// </summary>
    public string PortM = string.Empty;
    public string PortC = string.Empty;

    public string ServerName;

    /// <summary>
    /// These are the two candidate hosts for the same server. ServerListController stores null
    /// rather than an empty string, and the fallback in PingServer relies on that.
    /// </summary>
    public string IP1 = string.Empty;
    public string IP2 = string.Empty;

    public GameObject ServerListgo;
    public GameObject labelgo;
    private UILabel UIlabel;
    private UISlicedSprite uiss;

    void OnDestroy()
    {
        ProgressInfo.mInstance.Hide(new Vector3(1000f,0f,-201f));
        CannotClickCollider.mInstance.Hide(0f);
    }

    void Start()
    {
         //set label of server name
        UIlabel = labelgo.GetComponent<UILabel>();

        //get the ico sprite
        uiss = transform.FindChild("Ico").GetComponent<UISlicedSprite>();
        //click event
        UIEventListener.Get(gameObject).onClick = delegate(GameObject go)
        {
            // The blocker and RemoveColider keep another entry from being clicked while the login
            // request is in flight.
            CannotClickCollider.mInstance.Show();
            ProgressInfo.step = 4;
            ProgressInfo.mInstance.Show("正在连接远程服务器…");
             
            //set connect info
            RemoveColider();
            // Must run before the URL line, because PingServer is what sets IP.
            PingServer();
            HttpUrl = "http://" + IP + "/Api";                  //http url
            Manager.WebServer.GSAddressDBUrl = HttpUrl;
            PhotonNetwork.PhotonServerSettings.AppID = Manager.Player.ID.ToString();
            PhotonNetwork.PhotonServerSettings.ServerAddress = IP;
            PhotonNetwork.PhotonServerSettings.ServerPortC = int.Parse(PortC);
            PhotonNetwork.PhotonServerSettings.ServerPortM = int.Parse(PortM);
            Manager.Player.MyCurrentServerID = int.Parse(ID);
            ProgressInfo.mInstance.Show("正在加载玩家数据…");
            // The request is asynchronous, so the progress step below is added before any reply
            // arrives.
            LoadUserInfo_Account91();
            ProgressInfo.mInstance.AddProgressValue();
        };
        Refresh();
    }
    /// <summary>
    /// Sets IP from the two candidates. With both present, it pings each one and keeps the faster
    /// host; a ping that never finishes counts as unknown. Example: delays 40 and 25 pick IP2.
    /// Delays -1 and 25 first pick IP1 by the comparison, then switch to IP2 because the first
    /// delay is negative.
    /// </summary>
    void PingServer()
    {
        int? delay_1=null;
        int? delay_2=null;
        if (!string.IsNullOrEmpty(IP1) && !string.IsNullOrEmpty (IP2))
        {
            //先IP1还是IP2?
            var _p = new Ping(IP1);
            // Polls up to 100 times with a 10 ms sleep between polls, about one second per host,
            // blocking the calling thread while it waits.
            for (int i = 0; i < 100; i++)
            {
                if (_p.isDone)
                {
                    delay_1 = _p.time;
                    break;
                }
                else
                    System.Threading.Thread.Sleep(10);
            }
            _p.DestroyPing();
            _p = new Ping(IP2);
            for (int i = 0; i < 100; i++)
            {
                if (_p.isDone)
                {
                    delay_2 = _p.time;
                    break;
                }
                else
                    System.Threading.Thread.Sleep(10);
            }
            _p.DestroyPing();
            // If either delay is missing, the comparison fails and IP1 is chosen; equal delays
            // also keep IP1.
            if (delay_1.HasValue && delay_2.HasValue && delay_1.Value > delay_2.Value)
                IP = IP2;
            else
                IP = IP1;
            // Negative times override the comparison. The second check runs last, so when both
            // delays are negative, IP1 is chosen.
            if (delay_1.HasValue && delay_1.Value < 0)
                IP = IP2;
            if (delay_2.HasValue && delay_2.Value < 0)
                IP = IP1;
        }
        else
        {
            // With a host missing, IP1 is used unless it is null. For example, IP1 null and IP2 h
            // give h.
            IP = IP1 == null ? IP2 : IP1;
        }

    }
    /// <summary>
    /// Re-enables every BoxCollider under the parent, covering this entry and its siblings, and
    /// drops the blocker. It is used when the login reply is -1 or its data fails to parse.
    /// </summary>
    private void RestoreColider()
    {
        BoxCollider[] collider = gameObject.transform.parent.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < collider.Length; i++)
            collider[i].enabled = true;
        CannotClickCollider.mInstance.Hide(0f);
    }
    /// <summary>
    /// The success path leaves these colliders disabled and moves on to another scene.
    /// </summary>
    void RemoveColider()
    {
        BoxCollider[] collider = gameObject.transform.parent.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < collider.Length;i++ )
            collider[i].enabled = false;
    }

    /// <summary>
    /// Sends exactly one account field, with a key chosen by Manager.Player.Version; for example,
    /// VersionUC sends AUC. A version outside the switch sends an empty table. The reply is "-1",
    /// "0" or the account JSON.
    /// </summary>
    void LoadUserInfo_Account91()
    {
        Hashtable param = new Hashtable();
        switch (Manager.Player.Version)
        {
            case PlayerVersion.Version91:
                param.Add("A91", Manager.Player.AccountOf91);
                break;
            case PlayerVersion.VersionD:
                param.Add("AD", Manager.Player.AccountOfDL);
                break;
            case PlayerVersion.VersionUC:
                param.Add("AUC", Manager.Player.AccountOfUC);
                break;
            case PlayerVersion.VersionIOS:
                param.Add("AO", Manager.Player.AccountOfOrigin);
                break;
            case PlayerVersion.VersopnPP:
                param.Add("APP", Manager.Player.AccountOfPP);
                break;
            case PlayerVersion.VersionApp:
                param.Add("AA", Manager.Player.AccountOfApp);
                break;
            case PlayerVersion.VersionBx:
                param.Add("AB", Manager.Player.AccountOfBX);
                break;
            case PlayerVersion.VersionCMN:
                param.Add("AC", Manager.Player.AccountOfCMN);
                break;
        }
        WebServer temp_ws = new WebServer();
        temp_ws.GSAddressDBUrl = Manager.WebServer.GSAddressDBUrl;
        temp_ws.LoadDBCode("Player", "LoadUserInfo", param, delegate(string val)
        {
            //创建新角色
            if (val == "-1")
            {
                ProgressInfo.mInstance.Hide(new Vector3(1000, 0, -201));
                RestoreColider();
                TextTip.mInstance.Show("已经登录了该服务器,请先退出该角色!");
                return;
            }
            else if (val == "0")
            {
                ProgressInfo.mInstance.Show("正在进入创建角色…");
                ProgressInfo.mInstance.progress.sliderValue = 1;
                LoadScene("CreateNewRoleScene", false);
            }
           
            // Only account JSON reaches this point, since "-1" returned above and "0" is excluded
            // here.
            if (val != "0")
            {
                //储存个人资料
                try
                {
                    // A missing key or malformed number inside AssignUserBaseInfo lands in this
                    // catch. Fields assigned before the throw stay assigned.
                    AssignUserBaseInfo(val);
                }
                catch (System.Exception)
                {
                    TextTip.mInstance.Show("数据解析出错!");
                    ProgressInfo.mInstance.Hide(new Vector3(1000, 0, -201));
                    RestoreColider();
                    return;
                }
                ProgressInfo.mInstance.AddProgressValue();
                LoadScene("MainScene", true);
            }
        });
    }
    /// <summary>
    /// Copies the first record of the account JSON array into shared state, then starts timers,
    /// contacts, tasks, tutorials and chat. Each field is read with the dictionary indexer and
    /// parsed, so one missing key or malformed value throws to the caller. It also dereferences
    /// ContactController.My and TaskLeftController.MySlef, and in some branches
    /// TutorialsController.mySelf and ChatController.my.
    /// </summary>
    public static void AssignUserBaseInfo(string val)
    {
        // Only element 0 is used, and an empty array throws here.
        Dictionary<string, object> Ety = AnalysisJson.GetArrayData(val)[0];

        string ce = Ety["CE"].ToString();                                       //累计消费的钻石数  
        string ul = Ety["UL"].ToString();                                       //用户等级
        string gui = Ety["GUI"].ToString();                                     //公会id
        string id = Ety["ID"].ToString();

        Manager.Player.SociatyId = int.Parse(gui);
        Manager.Player.SociatyMessage = Ety["SM"].ToString();
        Manager.Player.Sociaty = Ety["SN"].ToString();                      //公会名字
        SociatySkillPlus ski = new SociatySkillPlus();
        ski.GoldPlus = float.Parse(Ety["SPG"].ToString());
        ski.ExpPlus = float.Parse(Ety["SPE"].ToString());
        ski.MobilityPlus = int.Parse(Ety["SPM"].ToString());
        ski.SmithyPlus = float.Parse(Ety["SPS"].ToString());
        Manager.Player.SociatySkillPlus = ski;
        Manager.Player.Prestige = int.Parse(Ety["PRE"].ToString());
        Manager.Player.Partner = int.Parse(Ety["PAT"].ToString());                  //伴侣只是来记录是否是夫妻状态，是VIP婚还是普通婚,如果为0表示离婚状态,10表示普通婚,20表示VIP婚

        // UG "1" gives M; any other value gives F.
        Manager.Player.Gender = Ety["UG"].ToString() == "1" ? "M" : "F";   //性别
        Manager.Player.ID = int.Parse(id);
            //主服务器id
        Manager.Player.MyServerID = int.Parse(Ety["SLI"].ToString());
        //昵称
        Manager.Player.NeckName = Ety["NN"].ToString();
        //是否为GM账号
        Manager.Player.AdminID = int.Parse(Ety["A"].ToString());
        Manager.Player.Ranking = int.Parse(Ety["RN"].ToString());

        if (Ety["HNE"].ToString() == "1")                                                  //告诉客户端有新邮件
        {
            UpButtonsController.hasNewEmail = true;
        }
        else if (Ety["HNE"].ToString() == "0")
        {
            UpButtonsController.hasNewEmail = false;
        }

        //等级
        BaseAttributes.UserLevel = int.Parse(ul);
        //如果有双倍经验，开启计时器
        System.TimeSpan doubleExpTime = System.TimeSpan.Parse(Ety["DETR"].ToString());
        // TimeSpan.Parse reads forms like 1.02:03:04, giving Days 1, Hours 2, Minutes 3 and
        // Seconds 4. The timer is set either way but is started only for a nonzero span.
        GameTimer.mInstance.SetDoubleExpTime(doubleExpTime.Days, doubleExpTime.Hours, doubleExpTime.Minutes, doubleExpTime.Seconds);
        if (doubleExpTime != System.TimeSpan.Zero)
            GameTimer.mInstance.BeginDoubleExpTimer();
        //额外多余的体力
        BaseAttributes.ExtraMobility = int.Parse(Ety["EM"].ToString());                          //加成体力
        BaseAttributes.ExtraMobilityItemID = int.Parse(Ety["EMII"].ToString());                  //流水id  
        System.TimeSpan extraMobilityTime = System.TimeSpan.Parse(Ety["EMTR"].ToString());       //体力加成剩余时间
        //开启体力计时器
        GameTimer.mInstance.SetExtraMobilityTime(extraMobilityTime.Hours, extraMobilityTime.Minutes, extraMobilityTime.Seconds);
        if (extraMobilityTime != System.TimeSpan.Zero)
            GameTimer.mInstance.BeginExtraMobilityTimer();

        //vip等级
        BaseAttributes.VIPExp = int.Parse(Ety["VE"].ToString());
        BaseAttributes.VIPLevel = int.Parse(Ety["VI"].ToString());
        BaseAttributes.VIPMeltingPlusRate = float.Parse(Ety["VMPR"].ToString());
        BaseAttributes.VIPTimeRemain = int.Parse(Ety["VTR"].ToString());

        //任务
        Manager.Player.TaskSubsetTxt = Ety["ST"].ToString();
        // Splits on commas. An empty string yields a one-element array holding an empty string,
        // not an empty array.
        Manager.Player.TaskSubset = Manager.Player.TaskSubsetTxt.Split(',');
        Manager.Player.Task = Ety["T"].ToString().Split(',');
        Manager.Player.TaskTxt = Ety["T"].ToString();
        Manager.Player.HistoryTask = Ety["HT"].ToString();
        Manager.Player.TutoroalIndex = Ety["C"].ToString();
        Manager.Player.CurrentTask = Ety["CT"].ToString().Split(',');

        //体力
        Manager.Player.Energy = int.Parse(Ety["ENG"].ToString());
        Manager.Player.EnergyAddTime = int.Parse(Ety["ECT"].ToString());

        //昨天
        GameTimer.yesterday = System.DateTime.Parse(Ety["LD"].ToString());
        if (GameTimer.mInstance != null)
            GameTimer.mInstance.CheckFirstAdd();
        //联系人
        ContactController.My.LoadDB();
        //任务双击历史
        TaskLeftController.MySlef.LohostType2History();
        //任务相关
        TaskLeftController.MySlef.Init();
        GetPlayerInfos.GetInformation(true);

        //新手引导
        if (Manager.Player.TutoroalIndex == string.Empty)
            Manager.Player.TutoroalIndex = "0";
        // The empty case was already replaced by "0" just above. An index of 25 or below starts
        // tutorials. For example, "26" stores 30 under TutorialsIndex and destroys the tutorial
        // object. A non-numeric index throws.
        if ((Manager.Player.TutoroalIndex == string.Empty ? 0 : int.Parse(Manager.Player.TutoroalIndex)) <= 25)
            Manager.Tutorials.StartTutorials();
        else
        {
            PlayerPrefs.SetInt("TutorialsIndex", 30);
            Object.Destroy(TutorialsController.mySelf.gameObject);
        }

        //先读取属性（信息交互）
        BaseAttributes.UpdateAttributes(int.Parse(Ety["G"].ToString()), int.Parse(Ety["D"].ToString()), int.Parse(Ety["S"].ToString()), int.Parse(ce), true);

        //请求大喇叭
        int laba = PlayerPrefs.GetInt("Laba" + Manager.Player.ID, 0);
        // The key is per player, so ID 123 reads Laba123. The default 0 means nothing is restored.
        if (laba != 0)
        {
            ChatController.my.SetChatCount(laba);
            ChatController.my.WoldCount = laba;
            ChatController.my.ResetData();
        }
    }

    //继续主逻辑
    void LoadScene(string sceneName,bool waitBag)
    {
        // Fetches rank tables, then loads the scene. A reply of "0" means no rank data, so
        // RankNo_1 becomes an empty dictionary and loading proceeds at once. Otherwise the tables
        // are stored in GetInfosFromWebServer, and a second request for the first T_CB entry's
        // details fills RankNo_1. DelayLoadScene is reached only on the "0" path and from that
        // nested callback.
        ProgressInfo.mInstance.Show("正在加载游戏数据…");

        WebServer ws = new WebServer();
        ws.GSAddressDBUrl = Manager.WebServer.GSAddressDBUrl;
        ws.LoadDBCode("Object", "GetRankInfo", null, delegate(string val)
        {
            string t = null;
            if (val == "0")
            {
                GetInfosFromWebServer.RankNo_1 = new Dictionary<string, object>();
                DelayLoadScene(sceneName,waitBag);
                ProgressInfo.mInstance.AddProgressValue();
                return;
            }
            try
            {
                t = JSONH.unpack(val);
                Dictionary<string, object> data = AnalysisJson.GetData(t);
                if (data.ContainsKey("T_CB"))
                {
                    // The as cast yields null for any other type, and T_CB[0] then throws into the
                    // catch below, as an empty array also does.
                    GetInfosFromWebServer.T_CB = data["T_CB"] as Dictionary<string, object>[];
                    Hashtable RParams = new Hashtable();
                    RParams.Add("PI", GetInfosFromWebServer.T_CB[0]["ID"].ToString());
                    // These tables are optional; an absent key leaves that table's previous value
                    // in place.
                    if (data.ContainsKey("T_UL"))
                        GetInfosFromWebServer.T_UL =
                            data["T_UL"] as Dictionary<string, object>[];
                    if (data.ContainsKey("T_G"))
                        GetInfosFromWebServer.T_G =
                            data["T_G"] as Dictionary<string, object>[];
                    if (data.ContainsKey("T_D"))
                        GetInfosFromWebServer.T_D =
                            data["T_D"] as Dictionary<string, object>[];

                    if(data.ContainsKey("M_D"))
                        GetInfosFromWebServer.M_D = data["M_D"] as Dictionary<string, object>[];
                    if(data.ContainsKey("M_G"))
                        GetInfosFromWebServer.M_G = data["M_G"] as Dictionary<string, object>[];
                    if(data.ContainsKey("W_D"))
                        GetInfosFromWebServer.W_D =
                            data["W_D"] as Dictionary<string, object>[];
                    if(data.ContainsKey("W_G"))
                    GetInfosFromWebServer.W_G =
                        data["W_G"] as Dictionary<string, object>[];

                    // This callback runs after the outer one has returned, so the outer catch does
                    // not cover it. It handles its own parse errors.
                    ws.LoadDBCode("Player", "GetUserDetailInfo", RParams, delegate(string jsval)
                    {
                        //游戏排行
                        string ToUnpackString = null;
                        try
                        {
                            ToUnpackString = JSONH.unpack(jsval);
                        }
                        catch (System.Exception)
                        {
                            TextTip.mInstance.Show("数据解析出错!");
                            return;
                        }
                        Dictionary<string, object> Ety = null;
                        try
                        {
                            Ety = JsonReader.Deserialize(ToUnpackString) as Dictionary<string, object>;
                        }
                        catch (System.Exception)
                        {
                            TextTip.mInstance.Show("数据解析出错!");
                            return;
                        }
                        GetInfosFromWebServer.RankNo_1 = Ety;
                        DelayLoadScene(sceneName,waitBag);
                    });
                }
            }
            catch (System.Exception)
            {
                TextTip.mInstance.Show("数据解析出错!");
                return;
            }
            // Reached on the T_CB path before the nested reply arrives. Parse errors return
            // earlier, and the "0" path adds its own step.
            ProgressInfo.mInstance.AddProgressValue();
        });
    }

    /// <summary>
    /// A nonzero value makes DelayLoadScene(string, bool) return without loading.
    /// </summary>
    int coNum = 0;
    //协同执行场景加载

    void DelayLoadScene(string sceneName,bool waitBag) //延时加载场景
    {
        if (coNum != 0)
            return;
        // Loads when bag data is ready or not needed. Otherwise it only marks rank data as ready
        // in GetPlayerInfos.rankLoaded and loads nothing here.
        if (GetPlayerInfos.bagLoaded || !waitBag)
        {
            StartCoroutine(DelayLoadScene(sceneName));
        }
        else
        {
            GetPlayerInfos.rankLoaded = true;
        }
    }

    IEnumerator DelayLoadScene(string sceneName) //延时加载场景
    {
        ProgressInfo.mInstance.Show("正在加载场景…");
        // Waiting zero seconds still defers the load to a later frame, after the progress text is
        // set.
        yield return new WaitForSeconds(0);
        Application.LoadLevelAsync(sceneName);
    }

    /// <summary>
    /// Sets the label and switches to the busy icon when MyServerID is nonzero and differs from
    /// this ID; for example, MyServerID 3 with ID 5. MyServerID 0 leaves the icon unchanged. It
    /// needs UIlabel and uiss from Start.
    /// </summary>
    public void Refresh()
    {
        UIlabel.text = ServerName;
        if (Manager.Player != null && Manager.Player.MyServerID != 0 && Manager.Player.MyServerID != int.Parse(ID))
            ChangeIco();
    }
    public void ChangeIco()
    {
        uiss.spriteName = "GUI_Font_Busy";
    }
}
