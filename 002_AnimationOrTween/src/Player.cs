/*
 * Holds the logged-in player's account, character, guild, task and chat state as plain properties,
 * most backed by private fields with defaults. SociatyLevel is derived on each read from Prestige
 * and a shared growth table. Bones lazily builds a bone-to-texture map that the style controller
 * uses as each bone's default texture. Code elsewhere reaches these values through Manager.Player,
 * for example IsOneLogin in the notice panel and Bones in the style controller.
 */
using System.Collections.Generic;
using UnityEngine;
using DB.Model;

public class Player : IPlayer,ISociaty
{
    /// <summary>
    /// 角色相关信息
    /// </summary>
    public int SociatyId { get; set; }
    public SSociatyInfo SociatyInfo { get; set; }
    public int Energy { get; set; }
    public int EnergyAddTime { get; set; }
    public string SociatyMessage { get; set; }
    public SociatyAuthority Authority { get; set; }
    public DB.Model.SociatySkillPlus SociatySkillPlus { get; set; }
    public int Prestige { get; set; }
    /// <summary>
    /// Computed on every read, never stored. It is 0 when SociatyId is 0 or negative. Otherwise it
    /// is the SociatyLevel of the first growth row whose LevelUpPrestige exceeds Prestige, minus
    /// one. For example, with rows (level 2, 100) and (level 3, 300) and Prestige 150, the first
    /// row above 150 is level 3, giving 2. When no row exceeds Prestige, the result is 10.
    /// </summary>
    public int SociatyLevel
    {
        get
        {
            if (SociatyId > 0)
            {
                // Find stops at the first match, so the result is only meaningful if the table is
                // ordered by rising LevelUpPrestige.
                DB.Model.SociatyGrowthProgress info = GetInfosFromWebServer.sociatyGrowthProgress.Find(r => r.LevelUpPrestige > Prestige);
                return (info != null) ? (info.SociatyLevel - 1) : 10;
            }
            return 0;
        }
    }
   
    private GameObject gameObject;
    public GameObject GameObject
    {
        get { return gameObject; }
        set { gameObject = value; }
    } //角色模型

    private int _id = 0;
    /// <summary>
    /// ID
    /// </summary>
    public int ID
    {
        set { this._id = value; }
        get { return this._id; }
    }
    /// <summary>
    /// Defaults to 1 rather than 0, so a VIP id that is never assigned still reads as 1.
    /// </summary>
    private int _vipid = 1;
    /// <summary>
    /// vip
    /// </summary>
    public int VipID
    {
        set { this._vipid = value; }
        get { return this._vipid; }
    }
    public float VipRateAdd { get; set; }
    private int _userLevel = 0;
    /// <summary>
    /// Level
    /// </summary>
    public int UserLevel
    {
        set { this._userLevel = value; }
        get { return this._userLevel; }
    }
    /// <summary>
    /// String fields given an empty default, like this one, read as empty text rather than null
    /// before login data is assigned.
    /// </summary>
    private string _neckName = "";
    /// <summary>
    /// 英雄名字
    /// </summary>
    public string NeckName
    {
        set { this._neckName = value; }
        get { return this._neckName; }
    }
    private int _myServerID = 0;
    /// <summary>
    /// 服务器ID
    /// </summary>
    public int MyServerID
    {
        set { this._myServerID = value; }
        get { return this._myServerID; }
    }
    private int _adminID = 0;
    /// <summary>
    /// 账户类型
    /// </summary>
    public int AdminID
    {
        set { this._adminID = value; }
        get { return this._adminID; }
    }
    private float _shellPrice = 0;
    /// <summary>
    /// 装备加成
    /// </summary>
    public float ShellPrice
    {
        set { this._shellPrice = value; }
        get { return this._shellPrice; }
    }
    private float _diamondPrice = 0;
    /// <summary>
    /// 装备升级钻石加成
    /// </summary>
    public float DiamondPrice
    {
        set { this._diamondPrice = value; }
        get { return this._diamondPrice; }
    }
    private float _goldPrice = 0;
    /// <summary>
    /// 装备升级金币加成
    /// </summary>
    public float GoldPrice
    {
        set { this._goldPrice = value; }
        get { return this._goldPrice; }
    }
    /// <summary>
    /// Maps bone names to default texture names. The style controller indexes this map directly
    /// with the bone it swaps, so any bone name passed there must be one of these keys or the
    /// lookup throws.
    /// </summary>
    private Dictionary<string, string> bones;
    /// <summary>
    /// 装备数据
    /// </summary>
    public Dictionary<string, string> Bones
    {
        get {
            // Only the first read builds the map. Later reads return the same instance, so edits
            // made through the getter persist for this Player.
            if (bones == null)
            {
                bones = new Dictionary<string, string>();
                // Add throws on a duplicate key, so each bone name may appear only once in this
                // list.
                bones.Add("Root", string.Empty);
                bones.Add("Bonce", string.Empty);
                bones.Add("Halo", "Tex_Char_Empty_D");
                bones.Add("Body", "Tex_Char_Armor01_Body");
                bones.Add("L_Wing", "Tex_Char_Empty_D");
                bones.Add("R_Wing", "Tex_Char_Empty_D");
                bones.Add("Necklace_B", "Tex_Char_Armor01_Necklace");
                bones.Add("Tail", "Tex_Char_Empty_D");
                bones.Add("L_Leg", "Tex_Char_Armor01_Leg");
                bones.Add("R_Leg", "Tex_Char_Armor01_Leg");
                bones.Add("Back", "Tex_Char_Empty_D");
                bones.Add("Face", "Tex_Char_Armor01_Face_01");
                bones.Add("Helm", "Tex_Char_Armor01_Head_01");
                bones.Add("Helm_Back", "Tex_Char_Armor01_Head_02");
                bones.Add("Body_L_Arm", "Tex_Char_Armor01_Body_L_Arm");
                bones.Add("L_Hand", "Tex_Char_Armor01_L_Hand");
                bones.Add("L_Weapon", "Tex_Weapon_Axe01_D");
                bones.Add("Body_R_Arm", "Tex_Char_Armor01_Body_R_Arm");
                bones.Add("R_Hand", "Tex_Char_Armor01_R_Hand");
                bones.Add("R_Weapon", "Tex_Char_Empty_RH_D");
                bones.Add("Bone", "Tex_Char_Empty_D");
                return bones;
            }
            return bones;
        }
    }
    /// <summary>
    /// Stored as a letter here, and separate from the integer gender field the style controller
    /// uses to pick texture suffixes.
    /// </summary>
    private string _gender = "F";
    /// <summary>
    /// 性别
    /// </summary>
    public string Gender
    {
        set { this._gender = value; }
        get
        {
            return this._gender;
        }
    }
    private int _ranking = 0;
    /// <summary>
    /// 综合排名
    /// </summary>
    public int Ranking
    {
        set { this._ranking = value; }
        get
        {
            return this._ranking;
        }
    }
    private string _sociaty = string.Empty;
    /// <summary>
    /// 公会
    /// </summary>
    public string Sociaty
    {
        set { this._sociaty = value; }
        get
        {
            return this._sociaty;
        }
    }

    private string _fightingCapacity = string.Empty;
    /// <summary>
    /// 战斗力对象
    /// </summary>
    public string FightingCapacity
    {
        set { this._fightingCapacity = value; }

        get
        {
            return this._fightingCapacity;
        }
    }

    /// <summary>
    /// Starts as an empty dictionary, but the setter can replace it, so code holding the old
    /// dictionary will not see the new one.
    /// </summary>
    private Dictionary<int, Task> _tasks = new Dictionary<int, Task>();

    public Dictionary<int, Task> Tasks
    {
        get { return _tasks; }
        set { _tasks = value; }
    }


    /// <summary>
    /// Unlike Tasks, these task arrays start null and stay null until assigned, so readers must
    /// check before indexing.
    /// </summary>
    private string[] _task;

    public string[] Task
    {
        get { return _task; }
        set { _task = value; }
    }

    private string[] _taskSubset;

    public string[] TaskSubset
    {
        get { return _taskSubset; }
        set { _taskSubset = value; }
    }

    private string[] _currentTask;

    public string[] CurrentTask
    {
        get { return _currentTask; }
        set { _currentTask = value; }
    }


    public string _taskTxt;

    public string TaskTxt
    {
        get { return _taskTxt; }
        set { _taskTxt = value; }
    }

    private int _exp;

    public int Exp
    {
        get { return _exp; }
        set { _exp = value; }
    }

    private string _taskSubsetTxt;

    public string TaskSubsetTxt
    {
        get { return _taskSubsetTxt; }
        set { _taskSubsetTxt = value; }
    }

    private int _taskID;

    public int TaskID
    {
        get { return _taskID; }
        set { _taskID = value; }
    }


	/// <summary>
	/// IsFB starts false while FBID starts at 1, so FBID already holds a usable id before any is
	/// chosen.
	/// </summary>
	private bool isFB = false;

	public bool IsFB
	{
		get { return isFB; }
		set { isFB = value; }
	}

    private int fbID = 1;

	public int FBID
	{
		get { return fbID; }
		set { fbID = value; }
	}

    private PlayerVersion _version;

    public PlayerVersion Version
    {
        get { return _version; }
        set { _version = value; }
    }

    private string _accountOf91;

    public string AccountOf91
    {
        get { return _accountOf91; }
        set { _accountOf91 = value; }
    }

    private int _accountID;

    public int AccountID
    {
        get { return _accountID; }
        set { _accountID = value; }
    }

    private int _myCurrentServerID = 0;

    public int MyCurrentServerID
    {
        set { this._myCurrentServerID = value; }
        get { return this._myCurrentServerID; }
    }

    private string _tutoroalIndex;

    /// <summary>
    /// 指引进度
    /// </summary>
    public string TutoroalIndex
    {
        get { return _tutoroalIndex; }
        set { _tutoroalIndex = value; }
    }

    private string _historyTask = string.Empty;

    public string HistoryTask {
        get {
            return this._historyTask;
        }
        set {
            this._historyTask = value;
        }
    }

    private string _accountOfUC;

    public string AccountOfUC
    {
        get { return _accountOfUC; }
        set { _accountOfUC = value; }
    }

    private string _accountOfDL;

    public string AccountOfDL
    {
        get { return _accountOfDL; }
        set { _accountOfDL = value; }
    }

    
    /// <summary>
    /// Starts empty. Replacing it through the setter detaches any list reference taken earlier.
    /// </summary>
    private List<ChatMessage> messages = new List<ChatMessage>();
    /// <summary>
    /// 聊天信息
    /// </summary>
    public List<ChatMessage> Messages
    {
        get { return messages; }
        set { messages = value; }
    }

    private int _accountOfOrigin;

    /// <summary>
    /// 账户来源（从哪一个平台过来）
    /// </summary>
    public int AccountOfOrigin
    {
        get { return _accountOfOrigin; }
        set { _accountOfOrigin = value; }
    }

    /// <summary>
    /// Backed by the public field _loseNumber declared further down, so the property and the field
    /// always read the same value.
    /// </summary>
    public int LoseNumber
    {
        get { return _loseNumber; }
        set { _loseNumber = value; }
    }

    /// <summary>
    /// True for each new Player. NoticePanel sets it false when it shows the notice, so the notice
    /// appears at most once per Player instance.
    /// </summary>
    private bool isOneLogin = true;

    public bool IsOneLogin
    {
        get { return isOneLogin; }
        set { isOneLogin = value; }
    }

    private string _accountOfPP;

    public string AccountOfPP
    {
        get { return _accountOfPP; }
        set { _accountOfPP = value; }
    }

    public int AccountOfApp { get; set; }

    public int Partner { get; set; }


    public string AccountOfBX { get; set; }

    public string AccountOfCMN { get; set; }

    public int _loseNumber;

    public string UserName { get; set; }
    
    
}
