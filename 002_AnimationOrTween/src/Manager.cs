/*
 * Static registry shared by the whole game: global services behind interfaces, plus shared assets
 * such as atlases and player templates. Every service property has an internal setter that ignores
 * null, so a service can be replaced but never cleared. MainThread.Awake fills MainThread,
 * WebServer, TaskManager and Player, and LoadAssetAtlas fills FilterManager. Two small helpers
 * clone an object under a parent.
 */
using UnityEngine;
/// <summary>
/// Manager类主要是对一些网络资源的管理,资源的存取,方法和服务的加载等提供方法,所有管理类都有这里创建
/// </summary>
public class Manager {

    #region Privte
    /// <summary>
    /// Plain get/set, so unlike the service properties below it accepts null.
    /// </summary>
    private static TutorialsController tutorials;

    //战斗界面的头像
    private static UIAtlas assetAtlas;

    /// <summary>
    /// Set by MainThread.DontDestroyOnLoadPlayer to the template children, not to the hidden
    /// persistent clones it makes.
    /// </summary>
    private static GameObject player_F;
    private static GameObject player_M;

    //头像
    private static UIAtlas gui_IngameProfile_Altas;

    /// <summary>
    /// Set from the male template's PlayerStyleController when the player templates are registered.
    /// </summary>
    private static SmoothMoves.TextureAtlas playerAtlas;

    private static Material assetGame;

    private static GameObject _partical;
    #endregion

    #region Public
    public static TutorialsController Tutorials
    {
        get
        {
            return tutorials;
        }
        set
        {
            tutorials = value;
        }
    }



    public static GameObject Player_F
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

    public static GameObject Player_M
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

    public static UIAtlas AssetAtlas
    {
        get
        {
            return assetAtlas;
        }
    }

    public static UIAtlas Gui_IngameProfile_Altas
    {
        get
        {
            return gui_IngameProfile_Altas;
        }
    }

    public static SmoothMoves.TextureAtlas PlayerAtlas
    {
        get
        {
            return playerAtlas;
        }
        set
        {
            playerAtlas = value;
        }
    }

    public static Material AssetGame
    {
        get
        {
            return assetGame;
        }
    }

    public static GameObject Partical
    {
        get
        {
            return _partical;
        }
    }

    /// <summary>
    /// Only builds a new FilterManager, replacing any earlier one on each call; each loading path
    /// in MainThread.Loading calls it once.
    /// </summary>
    public static void LoadAssetAtlas() {

      
        FilterManager = new FilterManager();
    }


    private static string debugTXT = string.Empty;



    public static string DebugTXT
    {
        get
        {
            return debugTXT;
        }
        set
        {
            debugTXT = value;
        }
    }
    #endregion

    #region 接口
    private static IMassageManager _massageManager;
    private static IMainThread _mainThread;
    private static IFilterManager _filterManager;
    private static IPlayer _player;
    private static IWebServer _webServer;
    private static IStoreManager _storeManager;
    private static ITaskManager _taskManager;
    private static IFBManager _fbManager;

    /// <summary>
    /// Filled from MainThread.Awake with the running MainThread, so it is null until that Awake has
    /// run.
    /// </summary>
    public static IMainThread MainThread
    {
        get
        {
            return _mainThread;
        }
        internal set
        {
            // A null value is dropped, so the previous service stays in place; every service
            // property below follows the same rule.
            if (value != null)
            {
                _mainThread = value;
            }
        }
    }


    public static IMassageManager MassageBox
    {
        get
        {
            return _massageManager;
        }
        internal set
        {
            if (value != null)
            {
                _massageManager = value;
            }
        }

    }

    public static IFilterManager FilterManager
    {
        get
        {
            return _filterManager;
        }
        internal set
        {
            if (value != null)
            {
                _filterManager = value;
            }
        }
    }

    /// <summary>
    /// 用户信息
    /// </summary>
    /// <value>The player.</value>
    public static IPlayer Player
    {
        get
        {
            return _player;
        }
        internal set
        {
            if (value != null)
            {
                _player = value;
            }
        }
    }


    public static IWebServer WebServer
    {
        get
        {
            return _webServer;
        }
        internal set
        {
            if (value != null)
            {
                _webServer = value;
            }
        }
    }

    public static IStoreManager StoreManager
    {
        get
        {
            return _storeManager;
        }
        internal set
        {
            if (value != null)
            {
                _storeManager = value;
            }
        }
    }

    /// <summary>
    /// 任务管理
    /// </summary>
    /// <value>The task manager.</value>
    public static ITaskManager TaskManager
    {
        get
        {
            return _taskManager;
        }
        internal set
        {


            if (value != null)
            {
                _taskManager = value;
            }
        }
    }

    /// <summary>
    /// FB管理
    /// </summary>
    public static IFBManager FBManager
    {
        get
        {
            return _fbManager;
        }
        internal set
        {
            if (value != null)
            {
                _fbManager = value;
            }
        }	
    }
    #endregion


    #region 一些方法
    /// <summary>
    /// 克隆对象方法
    /// </summary>
    /// <returns>The game object.</returns>
    /// <param name="target">Target.</param>
    /// <param name="parent">Parent.</param>
    public static GameObject CreateGameObject(GameObject target, GameObject parent) {
        // Clones target and parents the clone under parent; a null parent throws when its
        // transform is read in SetGameObjectParent.
        GameObject obj = GameObject.Instantiate(target) as GameObject;
        SetGameObjectParent(obj, parent);
        return obj;
    }

    /// <summary>
    /// 物体类设置父类
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="parent">Parent.</param>
    static void SetGameObjectParent(GameObject target, GameObject parent) {
        // Reparenting keeps the world transform and changes the local scale to suit, so the scale
        // is set back to 1 and the clone matches its prefab's size under the new parent; position
        // is left as it is.
        target.transform.parent = parent.transform;
        target.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
    }
    #endregion
}
