/*
 * Boots the game's global services and runs queued work on Unity's main thread. On Awake it
 * registers itself, a new WebServer, a new TaskManager and a new Player on the static Manager,
 * then starts a delayed server version check that picks one of several loading paths. Code on
 * other threads hands work in through the two Invoke overloads; FixedUpdate drains that queue
 * under a time budget. It also counts online minutes per player per day to fire task triggers,
 * keeps female and male player templates alive across scenes, and answers Photon room and
 * disconnect callbacks. Awake must run before anything reads Manager.MainThread, WebServer,
 * TaskManager or Player.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// this class guarantees that we can use Unity API inside threads by providing
/// Invoke methods that queue work for the main thread
/// </summary>
public class MainThread : Photon.MonoBehaviour,IMainThread
{
    #region Privte

    /// <summary>
    /// Hold the "Female" and "Male" child objects found by DontDestroyOnLoadPlayer, not the
    /// persistent clones it makes; the IMainThread properties below read and replace them directly.
    /// </summary>
    private GameObject player_F;
    private GameObject player_M;

    #endregion

	#region Public
	/// <summary>
	/// Asset version last stored on the device under "garterexVersions", or AssetsVersions when
	/// nothing is stored yet; Loading compares it with the first field of the server reply.
	/// </summary>
	public string Versions;
    #endregion


    #region Private
    /// <summary>
    /// Gates OnLine; it starts true and no code in this class changes it.
    /// </summary>
    private bool isTime = true;
    

    /// <summary>
    /// Guards _queuedMethod only; _toRun is touched only inside FixedUpdate on the main thread.
    /// </summary>
    private readonly object _queueMethodLock = new object();
    private readonly Queue<IInvoke> _queuedMethod = new Queue<IInvoke>();
    /// <summary>
    /// Work moved out of the shared queue, so the lock is held only while moving items and never
    /// while handlers run; items left over when the time budget runs out wait here for the next
    /// FixedUpdate.
    /// </summary>
    private readonly Queue<IInvoke> _toRun = new Queue<IInvoke>();


    private string AssetsVersions = "1.0";
    /// <summary>
    /// Compared with the second field of the server reply; any difference, not only an older
    /// version, blocks the game behind the update prompt.
    /// </summary>
    private string NVersions = "1.1.2";
    #endregion

    #region Privte Method
    /// <summary>
    /// Explicit interface implementation, so it is reachable only through an IMainThread reference
    /// such as Manager.MainThread.
    /// </summary>
    GameObject IMainThread.Player_F
    {
        get
        {
            return player_F;
        }
        set
        {
            player_F = value;
        }
    }

    GameObject IMainThread.Player_M
    {
        get
        {
            return player_M;
        }
        set
        {
            player_M = value;
        }
    }
    private void Awake()
    {
        // The game tables write their factors with a '.', so numbers are read and written alike on
        // every device, whatever its language.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        // Registered before the other services are created so they can already reach the main
        // thread through Manager; Manager's setter ignores null.
        Manager.MainThread = this;

        Manager.WebServer = new WebServer();
        // On iOS and Android the local URL points at the persistent data path; other platforms
        // keep whatever WebServer sets itself.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            WebServer.LocalhostUrl = Application.persistentDataPath;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            WebServer.LocalhostUrl = Application.persistentDataPath;
        }
        Manager.TaskManager = new TaskManager();
        Manager.Player = new Player();
        // The channel is fixed here, and it decides which name the update prompt in Loading shows.
        Manager.Player.Version = PlayerVersion.VersionD;
        Versions = PlayerPrefs.GetString("garterexVersions", AssetsVersions);
        // Runs the version check as a coroutine, so Awake returns at once and the check starts
        // about four seconds later.
        StartCoroutine(Loading());
    }

    string local(string origin)
    {
        return MLocalization.instance.LocalizeByValue(origin);
    }

    /// <summary>
    /// Runs only while no disconnect code is recorded. The "VCheck" reply is split on commas: [0]
    /// asset version, [1] app version, [2] service status. For "1.0,1.1.2,0" on a phone: the
    /// service is up, "1.1.2" equals NVersions, and "1.0" equals both Versions and AssetsVersions,
    /// so isInit and isUpdate become true and the game starts. A reply with fewer than three fields
    /// throws at val[2].
    /// </summary>
    IEnumerator Loading()
    {
        yield return new WaitForSeconds(4);
        if (LobbyController.disconnectCode == DisconnectStatus.None)
        {
            LobbyController.disconnectCode = DisconnectStatus.None;
            Hashtable table = new Hashtable();
            if (WebServer.debugModel)
            {
                Manager.WebServer.GSAddressDBUrl ="http://testcloud.gameserver.example/api";
            }
            print(Manager.WebServer.GSAddressDBUrl);
            Manager.WebServer.LoadDBCode(string.Empty, "VCheck", table, (string vals) =>
                {
                    string[] val = vals.Split(',');
                    string version = val[0];
                    string services = val[2];
                    // Status "1" shows the maintenance box and stops here; "0" and any other value
                    // go on to the version checks.
                    switch (services)
                    {
                        case "0":
                            break;
                        case "1":
                            Manager.MassageBox.Show(local("服务器维护中,请稍后再试哟!~"), "确定", "取消");
                            return;
                    }
                    if (NVersions != val[1])
                    {
                        // The box is switched to its modal form before the prompt is shown, and
                        // the return below keeps every loading path from running.
                        Manager.MassageBox.Model();
                        string yxname=string.Empty;
                        string yxadress=string.Empty;
                        switch (Manager.Player.Version)
                        {
                            case PlayerVersion.Version91:
                                yxname = "91";
                                yxadress="http://ng.d.cn/shedan";
                                break;
                            case PlayerVersion.VersionIOS:
                                break;
                            case PlayerVersion.VersionUC:
                                yxname = "9游";
                                yxadress="http://a.9game.cn/game/detail_504651.html";
                                break;
                            case PlayerVersion.VersionD:
                                yxname = "当乐";
                                yxadress="http://3g.d.cn/djnetgame/channel/detail_702.html";
                                break;
                            case PlayerVersion.VersionBx:
                                yxname = "冰雪";
                                yxadress="http://www.bingxue.com/uploads/soft/SDYXC_1.1.1_BX_79.apk";
                                break;
                        }

                        Manager.MassageBox.Show(MLocalization.instance.LocalizeByValue("当前版本过低,请去" + yxname + "官网下载最新版本！"), string.Empty, string.Empty, new Vector3(165, 13, 0), (bool flag) =>
                        {
                            if (flag)
                            {
                                // The confirm button calls the Android activity's "update" method;
                                // this Java bridge only works in an Android player.
                                using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                                {
                                    using (var activity = actClass.GetStatic<AndroidJavaObject>("currentActivity"))
                                    {
                                        activity.Call("update");
                                    }
                                }
                            }
                        });
                        return;
                    }
                    if (version.ToString() == Versions)
                    {
                        // The server's asset version matches the stored one. On mobile, a match
                        // with the bundled version marks assets as initialised and current;
                        // otherwise the matching downloaded set is used and isUpdate is false.
                        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
                        {
                            if (version == AssetsVersions)
                            {
                                WebServer.isInit = true;

                                WebServer.isUpdate = true;
                                LoadingController.my.GameStart();
                            }
                            else
                            {
                                WebServer.isUpdate = false;
                            }
                            Manager.LoadAssetAtlas();
                            GetInfosFromWebServer info = new GetInfosFromWebServer();
                            info.GetInfo();
                            LoadingController.my.GameStart();
                        }
                        else
                        {
                            // On other platforms the loading screen is shown and assets count as
                            // current.
                            LoadingController.my.LoadingStart();
                            WebServer.isUpdate = true;
                            Manager.LoadAssetAtlas();
                            GetInfosFromWebServer info = new GetInfosFromWebServer();
                            info.GetInfo();
                        }
                    }
                    else
                    {
                        // The server has a different asset version: the loading screen runs with
                        // update on, and the new version is stored so the next launch compares
                        // against it.
                        LoadingController.my.LoadingStart();
                        WebServer.isUpdate = true;
                        Manager.LoadAssetAtlas();
                        GetInfosFromWebServer info = new GetInfosFromWebServer();
                        info.GetInfo();
                        PlayerPrefs.SetString("garterexVersions",version);
                    }
                });
        }

    }

    void Start()
    {
        // First call after 60 seconds, then every 60 seconds, so each OnLine call counts as one
        // minute online.
        InvokeRepeating("OnLine", 60, 60);
    }

    /// <summary>
    /// Counts minutes online per player in PlayerPrefs, keyed by player ID, and runs only once a
    /// player ID is set. Each call fires the highest threshold reached: at minute 10
    /// Trigger(0,"10",4), again at each minute up to 19, then "20" from 20 to 39 and "40" from 40
    /// on. With type 4, TaskManager.OtherJudge maps 10, 20 and 40 to subtasks 66, 67 and 68.
    /// </summary>
    void OnLine()
    {
        if (isTime && Manager.Player.ID != 0)
        {
			string ontime = PlayerPrefs.GetString("TaskTime" + Manager.Player.ID, string.Empty);
			// The first call for a player stores today's day of year as the counting day.
			if (ontime == string.Empty) {
				PlayerPrefs.SetString("TaskTime" + Manager.Player.ID, DateTime.Now.DayOfYear.ToString());
				ontime = DateTime.Now.DayOfYear.ToString();   
			}
			// When the stored day differs, the day's stored task records and the minute counter are
			// reset and the stored day is moved forward to today, as at sign-in, so counting starts
			// again from the next call.
			if (ontime == DateTime.Now.DayOfYear.ToString ()) {
                
				int online = PlayerPrefs.GetInt ("OnLine" + Manager.Player.ID, 0) + 1;

				PlayerPrefs.SetInt ("OnLine" + Manager.Player.ID, online);

				if (online >= 40) {
					Manager.TaskManager.Trigger (0, "40", 4);
				} else if (online >= 20) {
					Manager.TaskManager.Trigger (0, "20", 4);
				} else if (online >= 10) {
					Manager.TaskManager.Trigger (0, "10", 4);
				}

			} else {
				PlayerPrefs.SetInt ("OnLine" + Manager.Player.ID, 0);
				TaskLeftController.MySlef.LohostType2History();
			}
			

        }
    }

    /// <summary>
    /// Waits three seconds, then makes the same server call. It only runs when a caller starts it
    /// as a coroutine, for example through IMainThread.StartCoroutine.
    /// </summary>
    public IEnumerator WaitLoadDBCode(string page, string method, Hashtable postvalue, Action<string> result)
    {
        yield return new WaitForSeconds(3);
        Manager.WebServer.LoadDBCode(page, method, postvalue, result);
    }

    /// <summary>
    /// Expects children named "Female" and "Male" under go; if either is missing, reading
    /// .gameObject throws. Manager gets the template children, while the renamed clones persist
    /// across scene loads hidden from the Hierarchy.
    /// </summary>
    public void DontDestroyOnLoadPlayer(GameObject go)
    {
        GameObject player_F=go.transform.FindChild("Female").gameObject;
        GameObject player_M = go.transform.FindChild("Male").gameObject;

        this.player_M = player_M;
        this.player_F = player_F;

        GameObject Player_F = Instantiate(player_F) as GameObject;
        Player_F.name = "Player_F";

        GameObject Player_M = Instantiate(player_M) as GameObject;
        Player_M.name = "Player_M";

        DontDestroyOnLoad(Player_F);
        DontDestroyOnLoad(Player_M);

        Player_F.hideFlags = HideFlags.HideInHierarchy;
        Player_M.hideFlags = HideFlags.HideInHierarchy;

        // The player texture atlas is taken from the male template's PlayerStyleController.
        Manager.PlayerAtlas = player_M.GetComponent<PlayerStyleController>().defaultAtlas;
        Manager.Player_F = player_F;
        Manager.Player_M = player_M;      
    }

    /// <summary>
    /// Can be called from any thread: it only enqueues under the lock, and the handler runs later
    /// on the main thread with data during FixedUpdate.
    /// </summary>
    public void Invoke(Action<object> handler, object data)
    {
        InvokeInforParam method = new InvokeInforParam(handler, data);
        lock (_queueMethodLock)
        {
            _queuedMethod.Enqueue(method);
        }
    }

    public void Invoke(SimpleDelegate handler)
    {
        InvokeIn method = new InvokeIn(handler);
        lock (_queueMethodLock)
        {
            _queuedMethod.Enqueue(method);
        }
    }

    /// <summary>
    /// FixedUpdate follows the physics step, so it may run zero or several times per rendered
    /// frame.
    /// </summary>
    void FixedUpdate()
    {
        lock (_queueMethodLock)
        {
            while (_queuedMethod.Count > 0)
            {
                _toRun.Enqueue(_queuedMethod.Dequeue());
            }
        }

        // The budget is checked before each item, so at least one queued item runs every step and
        // one long handler can still go past 15 ms. Items run in the order they were queued.
        int now = Environment.TickCount;
        while (_toRun.Count > 0)
        {
            if (Environment.TickCount - now > 15) break;
            var method = _toRun.Dequeue();
            method.Invoke();
        }
    }

    IEnumerator WaitOnLeftRoom()
    {
        // Only the "GameLoading" scene reacts, and the result-screen check happens before the
        // five-second wait, not after it.
        if (Application.loadedLevelName == "GameLoading")
        {
            // A room left on purpose (a matched room moving to the other) is no lost battle; only a lost
            // connection reads the battle's result screens.
            if (!PhotonNetwork.connected)
            {
                if (!PVPResultController.mInstance.isShow || (Manager.Player.IsFB && !PVEResultController.mInstance.isShow))
                {
                    yield return new WaitForSeconds(5);
                    StartCoroutine(NetworkError.mySelf.Error());
                }
            }
           
        }
    }

    void OnLeftRoom()
    {
        StartCoroutine(WaitOnLeftRoom());
    }


    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        if (!PhotonNetwork.connected)
        {
            // When this client itself has lost its connection, another player's leaving starts a
            // reconnect using the "v1.0" game version string.
            PhotonNetwork.ConnectUsingSettings("v1.0");
        }
    }

    /// <summary>
    /// Lets callers without their own MonoBehaviour, such as users of WaitLoadDBCode, run
    /// coroutines on this object.
    /// </summary>
    Coroutine IMainThread.StartCoroutine(IEnumerator routine)
    {
        return StartCoroutine(routine);
    }
    #endregion
}
