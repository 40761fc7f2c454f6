/*
 * Drives the backpack screen: it fills the worn-equipment and backpack storages from ItemsInfo,
 * builds the player model, swaps its bone textures and weapon animation as items are put on or
 * taken off, and recomputes attribute values through setter properties that write straight to
 * labels. Start attaches storage, checkbox and GameTimer handlers, then calls Initial, which fills
 * the storages, creates or re-animates the model and runs CheckAblity. A double-click sends an
 * EquipAndUnsnatch request through SendWed and moves the item locally. The worn storage's
 * item-change event then refreshes particles, attributes and avatar. The static mInstance set in
 * Awake lets static code such as CheckMOrderPost refresh the money labels.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DB.Model;
using System.Linq;

/// <summary>
/// 背包
/// </summary>
public class BackpackController : MonoBehaviour
{
    public UIAtlas iconAtlas;                  //装备图集
    public UIAtlas bigAvatarAtlas;            //大头像图集
    public UIAtlas smallAvartarAtals;       //小头像图集

    /// <summary>
    /// Set in Awake. Static callers test it for null to learn whether a backpack screen exists
    /// before touching its labels.
    /// </summary>
    public static BackpackController mInstance;

    public Storage storage_Wear;                  //佩戴中的装备
    public Storage storage_Backpack_Equip;        //显示装备类
    public UICheckbox checkBox_Equip;              //装备收纳柜
    public UICheckbox checkBox_Stone;              //宝石收纳柜
    public PlayerStyleController playerStyleController;
    public GameObject  StatusIcons;           //状态图标

    /// <summary>
    /// Player model created by AddPlayer. Initial uses its absence to decide whether to build the
    /// model or only replay the current animation.
    /// </summary>
    private GameObject playerG;
    private string animationName;                 //动作名称

    public EXPShowController expShowController; //经验条
    /// <summary>
    /// Particle object shown with the model. Its resource name is mirrored in
    /// PlayerInfo.partical_string, which CheckParitical compares against so the object is only
    /// rebuilt when the name changes.
    /// </summary>
    public GameObject partical;                 //粒子效果

    public UISprite sprite_Food;             //吃的食物图标

    public UIDraggablePanel dragge_panel;       //拖动调节装备信息

    //货币信息
    public UILabel GoldLabel;       //金币
    public UILabel DiamondLabel;    //钻石
    public UILabel ShellLabel;      //蜗牛壳

    /// <summary>
    /// Item of the last selected worn slot, recorded by WearpackOnSlotSelct. OnItemChange needs it
    /// because a null item arrives when a worn slot is emptied.
    /// </summary>
    private StorageItem lastItem;

    //给装备阻挡碰撞
    public Collider collider_equipemnt;
    public Collider collider_pro;

    /// <summary>
    /// True while the equipment list is shown and false for stones. WearDoubleClick uses it to
    /// choose how a removed item is put back.
    /// </summary>
    public bool isEquipmentStorage = true;

    public StatusIconController statusIconController;//状态图标方法

    /// <summary>
    /// Double-exp icon found in Start. Start and GameTimer_onExpTimeEnd show or hide it.
    /// </summary>
    private Transform t_DoubleExp;          //双倍经验图标

    private bool _checkBoxCanCheck = true;
    /// <summary>
    /// Setting the flag also enables or disables both blocking colliders, so this property keeps
    /// the flag and the colliders in step.
    /// </summary>
    public bool checkBoxCanCheck
    {
        get { return _checkBoxCanCheck; }
        set
        {
            _checkBoxCanCheck = value;
            collider_equipemnt.enabled = value;
            collider_pro.enabled = value;
        }
    }

    /// <summary>
    /// The Strenth 力量 分配
    /// </summary>
    private int _Strength;
    public UILabel label_Strength;
    /// <summary>
    /// Holds only the equipment part computed by CheckAblity, which starts strength at 0. The label
    /// adds the server's base strength, so 4 from equipment with base 20 shows 24.
    /// </summary>
    public int Strength
    {
        get { return _Strength; }

        set
        {
            _Strength = value;
            label_Strength.text = (value+(int)GetInfosFromWebServer.userBaseAttributeInfo[0].Strength.Value).ToString();
        }
    }

    /// <summary>
    /// The dexterity  敏捷 分配
    /// </summary>
    private int _Dexterity;
    public UILabel label_Dexterity;
    /// <summary>
    /// Unlike Strength, CheckAblity seeds dexterity with the base value, so the stored value is
    /// already the total and is shown as is. The defense and mobility formulas read this total
    /// back.
    /// </summary>
    public int Dexterity
    {
        get { return _Dexterity; }

        set
        {
            _Dexterity = value;
            label_Dexterity.text = value.ToString();
        }
    }

    /// <summary>
    /// The endurance 体力 分配
    /// </summary>
    private int _Vitality;
    public UILabel label_Vitality;
    /// <summary>
    /// Seeded with base vitality in CheckAblity like dexterity, so the value is the total. The hit
    /// point formula reads it back.
    /// </summary>
    public int Vitality
    {
        get { return _Vitality; }

        set
        {
            _Vitality = value;
            label_Vitality.text = value.ToString();
        }
    }

    /// <summary>
    /// The lucky 幸运 分配
    /// </summary>
    private int _Luck;
    public UILabel label_Luck;
    /// <summary>
    /// Seeded with base luck in CheckAblity, so the value shown is base plus equipment.
    /// </summary>
    public int Luck
    {
        get { return _Luck; }

        set
        {
            _Luck = value;
            label_Luck.text = value.ToString();
        }
    }

    /// <summary>
    /// The Attack power 攻击力  
    /// </summary>
    private int _Damage;
    public UILabel label_Damage;
    public int Damage
    {
        get { return _Damage; }

        set
        {
            _Damage = value;
            label_Damage.text = value.ToString();
        }
    }

    /// <summary>
    /// The Defense power 防御力 分配
    /// </summary>
    private int _Defense;
    public UILabel label_Defense;
    public int Defense
    {
        get { return _Defense; }

        set
        {
            _Defense = value;
            label_Defense.text = value.ToString();
        }
    }

    /// <summary>
    /// The Hp 生命值 分配
    /// </summary>
    private int _HitPoint;
    public UILabel label_HitPoint;
    public int HitPoint
    {
        get { return _HitPoint; }

        set
        {
            _HitPoint = value;
            label_HitPoint.text = value.ToString();
        }
    }

    /// <summary>
    /// Mobility from the formula without timed or SociatySkillPlus bonuses. CheckAblity writes it,
    /// then Start and the mobility timer handlers add the bonuses before assigning InGameMobility.
    /// </summary>
    int inGameMobility;	//无延时的行动力
    private int _InGameMobility;
    public UILabel label_InGameMobility;
    /// <summary>
    /// The setter only shows the number. Callers set the label color first to mark whether the
    /// extra-mobility bonus is included.
    /// </summary>
    public int InGameMobility
    {
        get { return _InGameMobility; }

        set
        {
            _InGameMobility = value;
            label_InGameMobility.text = value.ToString();
        }
    }

    /// <summary>
    /// The Total Ablity 总能力 用来做排名
    /// </summary>
    private int _TotalAblity;
    public UILabel label_TotalAblity;
    /// <summary>
    /// Score written at the end of CheckAblity from the base attributes and the final Damage.
    /// </summary>
    public int TotalAblity
    {
        get { return _TotalAblity; }

        set
        {
            _TotalAblity = value;
            label_TotalAblity.text = value.ToString();
        }
    }

    /// <summary>
    /// The Name of Character 角色名字
    /// </summary>
    private string _NeckName;
    public UILabel label_NeckName;
    /// <summary>
    /// The label color comes from BaseAttributes.UserLevel, not from the name assigned.
    /// </summary>
    public string NeckName
    {
        get { return _NeckName; }

        set
        {
            _NeckName = value;
            label_NeckName.text = value.ToString();
            label_NeckName.color = GetPlayerInfos.GetLabelColor(BaseAttributes.UserLevel);
        }
    }

    /// <summary>
    /// The Order of Character ranking 角色大排名
    /// </summary>
    private int _Ranking;
    public UILabel label_Ranking;
    public int Ranking
    {
        get { return _Ranking; }

        set
        {
            _Ranking = value;
            label_Ranking.text = value.ToString();
        }
    }

    /// <summary>
    /// The Level of Character 角色等级
    /// </summary>
    private int _Level;
    public UILabel label_Level;
    /// <summary>
    /// The color is taken from BaseAttributes.UserLevel rather than from the value assigned.
    /// Initial passes that same level, so the two agree there.
    /// </summary>
    public int Level
    {
        get {return _Level; }

        set 
        {
            _Level = value;
            label_Level.text = value.ToString();
            label_Level.color = GetPlayerInfos.GetLabelColor(BaseAttributes.UserLevel);
        }
    }


    /// <summary>
    /// Registers the instance in Awake, before any Start runs, so other components' Start methods
    /// and server callbacks can reach it.
    /// </summary>
    void Awake()
    {
        mInstance = this;
    }

	// Use this for initialization
	void Start ()
    {
        print(Manager.Player.Ranking + "Manager.Player.Ranking");

        // Passes the player's SociatySkillPlus bonuses, SociatyLevel and Sociaty to the status
        // icon row.
        statusIconController.Show(Manager.Player.SociatySkillPlus.MobilityPlus, Manager.Player.SociatySkillPlus.SmithyPlus,
            Manager.Player.SociatySkillPlus.ExpPlus, Manager.Player.SociatySkillPlus.GoldPlus, Manager.Player.SociatyLevel, Manager.Player.Sociaty);
        //充值后的vip等级信息
        CheckMOrderPost();
        // Default idle clip with weapon type 1, the same type CheckAnimation uses when no weapon
        // is worn. It is replaced once a weapon is skinned.
        animationName = Manager.Player.Gender + "_1_I";
        ///注册相应的事件
        storage_Backpack_Equip.GetComponent<Storage>().onDoubleClick += BackpackOnDoubleClick;
        // Worn-storage changes drive the particle, attribute and avatar refresh. Selecting a worn
        // slot records lastItem, and selecting a backpack slot highlights matching worn slots.
        storage_Wear.GetComponent<Storage>().onDoubleClick += WearDoubleClick;
        checkBox_Equip.onStateChange += EquipClick;
        checkBox_Stone.onStateChange += StoneClick;
        storage_Wear.GetComponent<Storage>().onItemChange += OnItemChange;
        storage_Backpack_Equip.GetComponent<Storage>().onSlotSelect += BackpackOnSlotSelct;
        storage_Wear.GetComponent<Storage>().onSlotSelect += WearpackOnSlotSelct;
        
        // Runs after the handlers are attached and before the mobility code below, because the
        // CheckAblity call inside it sets the inGameMobility field those lines read.
        Initial();
        BackgroundController.ShowBackground();//更换背景

        //经验进度条
        if (expShowController)
        {
            print(BaseAttributes.ExpProgress);
            expShowController.SetEXPShow((float)BaseAttributes.ExpProgress);
        }

        // The local t_doubleexp holds the VIP icon, while the field t_DoubleExp holds the
        // double-exp icon.
        Transform t_doubleexp = StatusIcons.transform.FindChild("Icon_VIP");
        t_DoubleExp = StatusIcons.transform.FindChild("Icon_DoubleExp");



        // The VIP icon is shown only when VIPMeltingPlusRate is above 0. Levels 1, 2 and 3 pick a
        // sprite, and any other level hides the icon again.
        if (BaseAttributes.VIPMeltingPlusRate > 0)
        {

            t_doubleexp.gameObject.SetActive(true);
            switch (BaseAttributes.VIPLevel)
            {
                case 1:     //低级VIP
                    t_doubleexp.GetComponent<UISprite>().spriteName = "GUI_Icon_VipLS";
                    break;
                case 2:        //中级VIP
                    t_doubleexp.GetComponent<UISprite>().spriteName = "GUI_Icon_VipMS";
                    break;
                case 3:        //高级VIP
                    t_doubleexp.GetComponent<UISprite>().spriteName = "GUI_Icon_VipTS";
                    break;
                default:
                    t_doubleexp.gameObject.SetActive(false);
                    break;
            }
            // Resizes the widget to the size of the sprite just chosen.
            t_doubleexp.GetComponent<UISprite>().MakePixelPerfect();
        }


        // If the double-exp timer is already running when the screen opens, the icon is shown now;
        // GameTimer_onExpTimeEnd hides it later.
        if (GameTimer.mInstance.IsDoubleExpTimerRun)
        {
            if (mInstance != null)
            {
                t_DoubleExp.gameObject.SetActive(true);
            }
        }

        // The food icon shows ExtraMobilityIconName only when a name is set.
        if (!string.IsNullOrEmpty(BaseAttributes.ExtraMobilityIconName))
        {
            sprite_Food.enabled = true;
            sprite_Food.spriteName = BaseAttributes.ExtraMobilityIconName;
        }
        else
        {
            sprite_Food.enabled = false;
        }

        // These are static events, so OnDestroy must remove these handlers. Otherwise the timers
        // keep calling this component after the screen is gone.
        GameTimer.onExpTimeEnd += GameTimer_onExpTimeEnd;
        GameTimer.onMobilityTimeBegin += OnMobilityTimeBegin;
        GameTimer.onMobilityTimeEnd += GameTimer_onMobilityTimeEnd;

        // While the extra-mobility timer runs, the label is green and ExtraMobility is added;
        // otherwise it is white. For example, 30 from the formula, 10 extra and 5 MobilityPlus
        // shows 45 in green. OnMobilityTimeBegin and GameTimer_onMobilityTimeEnd repeat these two
        // cases.
        if (GameTimer.mInstance.IsExtraMoblityTimeRemainRun)
        {
            label_InGameMobility.color = new Color32(0, 255, 0, 255);
            InGameMobility = inGameMobility + BaseAttributes.ExtraMobility + Manager.Player.SociatySkillPlus.MobilityPlus;
        }
        else
        {
            label_InGameMobility.color = new Color32(255, 255, 255, 255);
            InGameMobility = inGameMobility + Manager.Player.SociatySkillPlus.MobilityPlus;
        }

        AudioController.PlayMusic("S_Hall01");

        // Money labels are filled last, from the BaseAttributes strings.
        RefreshMoney();
	}

    /// <summary>
    /// Hides the double-exp icon, but only while a backpack instance is registered.
    /// </summary>
    private void GameTimer_onExpTimeEnd(object sender, EventArgs e)
    {
        if (mInstance != null)
        {
            t_DoubleExp.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns to the state Start shows when no extra-mobility timer runs: food icon off, white
    /// label, and the formula value plus MobilityPlus only.
    /// </summary>
    private void GameTimer_onMobilityTimeEnd(object sender, EventArgs e)
    {
        sprite_Food.enabled = false;
        label_InGameMobility.color = new Color32(255, 255, 255, 255);
        InGameMobility = inGameMobility + Manager.Player.SociatySkillPlus.MobilityPlus;
    }

    /// <summary>
    /// Mirrors the timer-running branch of Start: shows the food icon, turns the label green and
    /// adds ExtraMobility on top of the formula value and MobilityPlus.
    /// </summary>
    private void OnMobilityTimeBegin(object sender, EventArgs e)
    {
        sprite_Food.enabled = true;
        sprite_Food.GetComponent<UISprite>().spriteName = BaseAttributes.ExtraMobilityIconName;
        //设置显示行动力已经增加了
        label_InGameMobility.color = new Color32(0, 255, 0, 255);
        InGameMobility = inGameMobility + BaseAttributes.ExtraMobility + Manager.Player.SociatySkillPlus.MobilityPlus;
    }

    /// <summary>
    /// VIP等级
    /// </summary>
    public static void CheckMOrderPost()
    {
        // Runs only while PayPanelController.PostTime is above 0. It asks the server for the
        // player's order result, reads integer G, D, S and EXP values from the reply and pushes
        // them into BaseAttributes. It then refreshes the money labels of whichever backpack or
        // store screen is open.
        if (PayPanelController.PostTime > 0)
        {
            Hashtable table = new Hashtable();
            table.Add("PI", Manager.Player.ID);
            Manager.WebServer.LoadDBCode("Player", "GetUCOrder", table, delegate(string val)
            {
                // The first and last characters of the reply are dropped before JSON parsing,
                // whatever they are.
                val = val.Remove(0, 1);//删除字符串开头
                val = val.Remove(val.Length - 1, 1);//删除字符串结尾
                try
                {
                    // Any missing key or non-integer value throws here and lands in the catch
                    // below.
                    Dictionary<string, object> dic = AnalysisJson.GetData(val);
                    int gold = int.Parse(dic["G"].ToString());
                    int diamonds = int.Parse(dic["D"].ToString());
                    int shell = int.Parse(dic["S"].ToString());
                    int exp = int.Parse(dic["EXP"].ToString());
                    BaseAttributes.UpdateAttributes(gold, diamonds, shell, exp, true);

                    if (mInstance != null)  //如果正处于背包界面，则更新界面
                    {
                        mInstance.RefreshMoney();
                    }
                    if (StoreController.mInstance != null)  //如果正处于商店界面，则更新界面
                    {
                        StoreController.mInstance.RefreshMoney();
                    }
                    // Reset only after a successful parse. On failure PostTime stays positive, so
                    // the next call sends the request again.
                    PayPanelController.PostTime = 0;        //充值完毕，POST--Time置零
                }
                catch (Exception)
                {
                    TextTip.mInstance.Show("数据解析出错!");
                }
            });
     
        }
    }

    /// <summary>
    /// 刷新货币
    /// </summary>
    public void RefreshMoney()
    {
        // Skips the update when no backpack instance is registered. Otherwise the labels take the
        // preformatted strings from BaseAttributes.
        if (mInstance != null)
        {
            GoldLabel.text = BaseAttributes.GoldString;
            DiamondLabel.text = BaseAttributes.DiamondString;
            ShellLabel.text = BaseAttributes.ShellString;
        }
    }



    /// <summary>
    /// 改变某个支持装备位的装备
    /// </summary>
    /// <param name="go"></param>
    /// <param name="item"></param>
    void OnItemChange(GameObject go, StorageItem item)
    {
        // Order: particle, then attributes, then avatar. A null item means a worn slot was
        // emptied, so the previously selected worn item is unskinned instead. If no worn slot was
        // selected, the avatar is left unchanged.
        CheckParitical(AvartarController.GetParticalString(ItemsInfo.items_Wear));
        //重新计算能力值
        CheckAblity();        
        if (item != null)
        {
            ChangeAvartar(item, false);
        }
        else
        {
            if (lastItem != null)
            {
                ChangeAvartar(lastItem, true);
            }
        }
    }

    void WearpackOnSlotSelct(StorageSlot _ss, bool b)
    {
        // Remembered so that emptying this slot later can tell OnItemChange which item's textures
        // to restore.
        lastItem = _ss.myItem;
    }

    //有物体被选中，检查背包里所有的物品类型
    void BackpackOnSlotSelct(StorageSlot _ss, bool b)
    {
        // Selecting a backpack item sets every worn slot of the same EquipmentType to b. Selecting
        // an empty backpack slot unchecks all worn slots.
        if (_ss.myItem != null)
        {
            foreach (StorageSlot s_wear in storage_Wear.solts)
            {
                if (s_wear.eType == _ss.myItem.eType)
                {
                    s_wear.SetCheckBox(b);
                }
            }
        }
        else
        {
            foreach (StorageSlot s_wear in storage_Wear.solts)
            {
                s_wear.SetCheckBox(false);
            }
        }
    }

    //装备按钮事件
    public void EquipClick(bool isClick)
    {
        // Acts only on the checked state. Both tabs share the one backpack storage, which is
        // refilled with the equipment list here.
        if (isClick)
        {
            isEquipmentStorage = true;
            storage_Backpack_Equip.AutoAddItems(ItemsInfo.items_Equipment);
        }
    }

    //宝石按钮事件
    public void StoneClick(bool isClick)
    {
        // Refills the shared backpack storage with the stone list and marks the stone tab as
        // active.
        if (isClick)
        {
            isEquipmentStorage = false;
            storage_Backpack_Equip.AutoAddItems(ItemsInfo.items_Stone);
        }
    }

    //首个执行的初始化函数
    public void Initial()
    {
        // The backpack opens on the equipment list, matching the default of isEquipmentStorage.
        storage_Wear.AutoAddItems(ItemsInfo.items_Wear);
        storage_Backpack_Equip.AutoAddItems(ItemsInfo.items_Equipment);

        // The model is built only the first time. Later calls replay animationName on the existing
        // model.
        if (!playerG)
        {
            AddPlayer();
        }
        else
        {
            //这里是为了解决加载美术资源不及时造成的影响
            print(playerStyleController);
            print(animationName);
            playerStyleController.playerstyle.CrossFade(animationName, 0.1f);
        }
        //配置能力值
        CheckAblity();
        // Name, ranking and level are set after CheckAblity, straight from the player data.
        NeckName = Manager.Player.NeckName;
        Ranking = Manager.Player.Ranking;
        Level = BaseAttributes.UserLevel;
    }
    /// <summary>
    /// Adds the stats of every non-null worn item, base values plus their Add bonuses, onto
    /// starting values. Strength starts at 0, but dexterity, vitality and luck start at the server
    /// base. Five server formulas follow. Each takes the FKW text of the first formula row with a
    /// given ID and splits it on '&amp;' into numeric coefficients. The method expects that row to
    /// exist and to have enough parts.
    /// </summary>
    public void CheckAblity()
    {
        int _strength = 0;//力量（装备+）
        int _accuracy = (int)GetInfosFromWebServer.userBaseAttributeInfo[0].Dexterity.Value;//敏捷（基础敏捷+）
        int _vitality = (int)GetInfosFromWebServer.userBaseAttributeInfo[0].Vitality.Value;//体力（基础体力+）
        int _lucky= (int)GetInfosFromWebServer.userBaseAttributeInfo[0].Luck.Value;//幸运（基础幸运+）
        int _attackPower = 0;//装备攻击力
        int _attackPowerUber = 0;//攻击力破碎宝石
        int _attackPowerFinal = 0;//攻击力最终值
        int _defence = 0;//防御力最终值
        int _hitPoint = 0;//生命值最终值
        // Reset here because Start and the mobility timer handlers read this field after the
        // method runs.
        inGameMobility = 0;//行动力最终值
        int _Total = 0;//总值

        foreach (StorageItem item in storage_Wear.items)
        {
            if (item != null)
            {
                _strength += item.Strength;
                _accuracy += item.Dexterity;   
                _vitality += item.Vitality;
                _lucky += item.Luck;
                _attackPower += (int)item.Damage;
                _attackPowerUber += (int)item.Damage_UrberStone;
                _strength += item.StrengthAdd;
                _accuracy += item.DexterityAdd;  
                _vitality += item.VitalityAdd;
                _lucky += item.LuckAdd;
            }
        }

        // The setters update the labels. The formulas below read these properties back, so these
        // four assignments must come first.
        Strength = _strength;
        Dexterity = _accuracy;
        Vitality = _vitality;
        Luck = _lucky;

        //攻击力公式
        IEnumerable<Formulas> f_damage = from p in GetInfosFromWebServer.formulas where p.ID == 14 select p;
        string s_damage = null;
        foreach (Formulas f in f_damage)
        {
            s_damage = f.FKW;
            break;
        }
        string[] k_damage = s_damage.Split('&');
        // The result is (base damage + equipment damage) × (k0 + (base strength + level × k1 +
        // Strength) / k2) + stone damage, truncated to int. Example: base 10, equipment 5, k0 1,
        // base strength 20, level 3, k1 2, Strength 4, k2 10 gives 15 × (1 + 30/10) = 60, plus
        // stone damage 2 makes 62.
        _attackPowerFinal = (int)(((float)GetInfosFromWebServer.userBaseAttributeInfo[0].Damage.Value + _attackPower) * (float.Parse(k_damage[0]) + ((float)GetInfosFromWebServer.userBaseAttributeInfo[0].Strength.Value + BaseAttributes.UserLevel * float.Parse(k_damage[1]) + Strength) / float.Parse(k_damage[2]))) + _attackPowerUber;
        Damage = _attackPowerFinal;

        //防御力公式
        IEnumerable<Formulas> f_defence = from p in GetInfosFromWebServer.formulas where p.ID == 13 select p;
        string s_defence = null;
        foreach (Formulas f in f_defence)
        {
            s_defence = f.FKW;
            break;
        }
        string[] k_defence = s_defence.Split('&');
        // Base defense + (total Dexterity + level) × k0, truncated. Example: base 5, Dexterity 12,
        // level 3, k0 0.5 gives 5 + 7.5 = 12.5, stored as 12.
        _defence = (int)((float)GetInfosFromWebServer.userBaseAttributeInfo[0].Defense.Value + (Dexterity + BaseAttributes.UserLevel) * float.Parse(k_defence[0]));
        Defense = _defence;

        //生命值公式
        IEnumerable<Formulas> f_hitPoint = from p in GetInfosFromWebServer.formulas where p.ID == 12 select p;
        string s_hitPoint = null;
        foreach (Formulas f in f_hitPoint)
        {
            s_hitPoint = f.FKW;
            break;
        }
        string[] k_hitPoint = s_hitPoint.Split('&');
        // Same form as defense, using total Vitality: base HP + (Vitality + level) × k0,
        // truncated.
        _hitPoint = (int)((float)GetInfosFromWebServer.userBaseAttributeInfo[0].HitPoint.Value + (Vitality + BaseAttributes.UserLevel) * float.Parse(k_hitPoint[0]));
        HitPoint = _hitPoint;

        //行动力公式
        IEnumerable<Formulas> f_mobility = from p in GetInfosFromWebServer.formulas where p.ID == 10 select p;
        string s_mobility = null;
        foreach (Formulas f in f_mobility)
        {
            s_mobility = f.FKW;
            break;
        }
        string[] k_mobility = s_mobility.Split('&');
        // Only the field is set here. The label changes when Start or a mobility timer handler
        // adds the bonuses and assigns InGameMobility.
        inGameMobility = (int)((float)GetInfosFromWebServer.userBaseAttributeInfo[0].InGameMobility.Value + (Dexterity + BaseAttributes.UserLevel) * float.Parse(k_mobility[0]));

        //总战力公式
        IEnumerable<Formulas> f_total = from p in GetInfosFromWebServer.formulas where p.ID == 18 select p;
        string s_total = null;
        foreach (Formulas f in f_total)
        {
            s_total = f.FKW;
            break;
        }
        string[] k_total = s_total.Split('&');
        // Nine coefficients k0 to k8. For strength, dexterity, vitality and luck in turn it adds
        // (base + level × k[2i]) × k[2i+1], multiplies the sum by the final Damage and divides by
        // k8. Equipment counts only through Damage. Example: four terms summing to 40, Damage 60
        // and k8 100 give 24.
        _Total = (int)((((float)GetInfosFromWebServer.userBaseAttributeInfo[0].Strength.Value + BaseAttributes.UserLevel * float.Parse(k_total[0])) * float.Parse(k_total[1])
            + ((float)GetInfosFromWebServer.userBaseAttributeInfo[0].Dexterity.Value + BaseAttributes.UserLevel * float.Parse(k_total[2])) * float.Parse(k_total[3])
            + ((float)GetInfosFromWebServer.userBaseAttributeInfo[0].Vitality.Value + BaseAttributes.UserLevel * float.Parse(k_total[4])) * float.Parse(k_total[5])
            + ((float)GetInfosFromWebServer.userBaseAttributeInfo[0].Luck.Value + BaseAttributes.UserLevel * float.Parse(k_total[6])) * float.Parse(k_total[7])) * Damage / float.Parse(k_total[8]));
        TotalAblity = _Total;
    }
    /// <summary>
    /// 角色形象
    /// </summary>
    public void AddPlayer()
    {
        //添加角色
        if (Manager.Player.Gender == "F")
        {
            // Gender "F" loads the female base model from Resources; any other value loads the
            // male one.
            playerG = Instantiate(Resources.Load("BaseFemale"))as GameObject;
        }
        else
        {
            playerG = Instantiate(Resources.Load("BaseMale")) as GameObject;
        }
        // Parented to this object with a fixed local position and scale.
        playerG.transform.parent = gameObject.transform;
        playerG.transform.localPosition = new Vector3(-161.2278f,-16.05469f,-10);
        playerG.transform.localScale = new Vector3(240,240,0);
        // Replaces whatever controller was assigned before with the new model's controller. Every
        // later texture and animation call goes through it.
        playerStyleController = playerG.GetComponent<PlayerStyleController>();
        //粒子
        PlayerInfo.partical_string = AvartarController.GetParticalString(ItemsInfo.items_Wear);
        if (PlayerInfo.partical_string != string.Empty)
        {
            partical = Instantiate(Resources.Load("FX/Gen/" + PlayerInfo.partical_string, typeof(GameObject))) as GameObject;
            // Not parented; it is placed one unit closer on world z than the model.
            partical.transform.position = playerG.transform.position+new Vector3(0,0,-1);
            partical.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }

        //骨骼贴图
        foreach (StorageItem item in ItemsInfo.items_Wear)
        {
            if (item != null)
            {
                ChangeAvartar(item, false);
            }
        }
    }

    //粒子特效
    void CheckParitical(string _s)
    {
        // Does nothing when the name is unchanged. Otherwise it records the new name, destroys the
        // old particle, and loads FX/Gen/ plus the name when it is non-empty, placed like in
        // AddPlayer.
        if (_s != PlayerInfo.partical_string)
        {
            PlayerInfo.partical_string = _s;

            if (partical != null || PlayerInfo.partical_string == string.Empty)
            {
                Destroy(partical);
            }

            if (PlayerInfo.partical_string != string.Empty)
            {
                partical = Instantiate(Resources.Load("FX/Gen/" + PlayerInfo.partical_string, typeof(GameObject))) as GameObject;
                partical.transform.position = playerG.transform.position + new Vector3(0, 0, -1);
                partical.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            }
        }
    }

    //背包里有物品被双击
    void BackpackOnDoubleClick(StorageSlot ss)
    {
        // A Weapon with ID_type 29 fires a MainTask trigger with argument 7 before it is equipped.
        if (ss.myItem.eType == EquipmentType.Weapon && ss.myItem.ID_type == 29)
        {
            Manager.TaskManager.Trigger(TaskTriggerType.MainTask, null, 7);
        }

        // ls holds the item being equipped first and, if the target slot was occupied, the
        // displaced item second. SendWed depends on that order.
        List<StorageItem> ls = new List<StorageItem>();
        // Rings use target slots 2 and 3. When slot 3 is taken, the ring goes to slot 2 and
        // replaces whatever is there; otherwise it goes to slot 3.
        if (ss.myItem.eType == EquipmentType.Ring)
        {
            if (ss.storage.targetStorage.items[3] != null)
            {
                ls.Add(ss.myItem);
                if (ss.storage.targetStorage.items[2] != null)
                {
                    ls.Add(ss.storage.targetStorage.items[2]);
                }                
                SendWed(ls, false);
                ss.OneItemReplace(2);                
            }
            else
            {
                ls.Add(ss.myItem);
                if (ss.storage.targetStorage.items[3] != null)
                {
                    ls.Add(ss.storage.targetStorage.items[3]);
                }
                SendWed(ls, false);
                ss.OneItemReplace(3);                
            }
        }
        else
        {
            // Other types go to the first target slot whose eType matches. If no slot matches,
            // nothing is sent or moved.
            for (int i = 0; i < ss.storage.targetStorage.solts.Count; i++)
            {
                if (ss.myItem.eType == ss.storage.targetStorage.solts[i].eType)
                {
                    ls.Add(ss.myItem);
                    if (ss.storage.targetStorage.items[i] != null)
                    {
                        ls.Add(ss.storage.targetStorage.items[i]);
                    }
                    SendWed(ls, false);
                    ss.OneItemReplace(i);
                    break;
                }
            }
        }
    }
    
    //已佩戴中的道具
    void WearDoubleClick(StorageSlot ss)
    {
        // Sends the removal request and restores the model's default textures for the item before
        // the slot itself changes.
        if (ss.myItem != null)
        {
            List<StorageItem> ls = new List<StorageItem>();
            ls.Add(ss.myItem);
            SendWed(ls, true);
            ChangeAvartar(ss.myItem, true);
            // On the equipment tab the slot is just cleared. On the stone tab the item goes back
            // to the shown list as unequipped through ItemsInfo, and its flag is set to -1 only
            // while it is added there; the server reply flips it afterwards.
            if (isEquipmentStorage)
            {                
                ss.Clear();
            }
            else
            {
                // Shows the item's sprite on ItemCursor from Manager.AssetAtlas.
                ItemCursor.Set(Manager.AssetAtlas, ss.myItem.spriteName, transform.position, new Vector3(0.7157713f, -1000f, 0));
                int equipedOrNot = ss.myItem.EquipedOrNot;
                ss.myItem.EquipedOrNot = -1;
                ItemsInfo.mInstance.AutoAdd(ss.myItem);
                ss.myItem.EquipedOrNot = equipedOrNot;
                // Empties the worn slot at the slot's own number.
                ss.storage.SetItem(ss.number, null);
            }        
        }
    }

    //根据武器判断并取得播放的动画名称.
    void CheckAnimation(Weapon w,string ss,bool isClear)
    {
        // When clearing, the weapon type becomes "1" and the crossfade starts at once. When
        // equipping, the name uses w.WeaponType and playback waits 0.1 seconds.
        if (isClear)
        {
            animationName = Manager.Player.Gender + "_1_" + ss;
            playerStyleController.playerstyle.CrossFade(animationName, 0.1f);
            PlayerInfo._weaponType = "1";//空手的.                        
        }
        else
        {
            animationName = Manager.Player.Gender + "_" + w.WeaponType.ToString() + "_" + ss;
            PlayerInfo._weaponType = w.WeaponType.ToString();

            if (playerStyleController)
            {
               // Invoke finds DelayPlayAnimation by its name string, so renaming that method stops
               // the delayed playback without any compile error.
               Invoke("DelayPlayAnimation", 0.1f);
            }
        }
    }

    void DelayPlayAnimation()
    {
        // Reads animationName when it fires, so another CheckAnimation call within the delay
        // decides which clip plays.
        playerStyleController.playerstyle.CrossFade(animationName, 0.1f);
    }

    void ChangeAvartar(StorageItem si,bool isClear)
    {
        //先取出对应装备
        if (si.eType == EquipmentType.Weapon)
        {
            IEnumerable<Weapon> w2 = from p in GetInfosFromWebServer.weapon where p.ID == si.ID_type select p;
            foreach (Weapon w1 in w2)
            {
                CheckAnimation(w1,"I",isClear);
                CheckWeaponAvartar(w1, isClear);
                break;
            }
        }
        else
        {
            IEnumerable<Equipment> e2 = from p in GetInfosFromWebServer.equipment where p.ID == si.ID_type select p;
            foreach (Equipment e1 in e2)
            {
                CheckEquipmentAvartar(e1, isClear);
                break;
            }
        }
    }

    void CheckWeaponAvartar(Weapon w,bool isClear)
    {
        Hashtable _boneSwapTable = new Hashtable();
        // A hand value of "0" or null means the weapon has nothing for that hand. When clearing,
        // or when the value equals the player's default in Manager.Player.Bones, the bone is
        // restored instead of swapped. PlayerInfo.weaponHas records what each hand shows in both
        // cases.
        if (w.L_Weapon != "0" && w.L_Weapon != null)
        {
            if (isClear || Manager.Player.Bones["L_Weapon"] == w.L_Weapon)
            {
                playerStyleController.RestoreBoneTexture("L_Weapon");
                PlayerInfo.weaponHas["L_Weapon"] = Manager.Player.Bones["L_Weapon"];
            }
            else
            {
                _boneSwapTable.Add("L_Weapon", w.L_Weapon);
                PlayerInfo.weaponHas["L_Weapon"] = w.L_Weapon;
            }
        }
        if (w.R_Weapon != "0" && w.R_Weapon != null)
        {
            if (isClear || Manager.Player.Bones["R_Weapon"] == w.R_Weapon)
            {
                playerStyleController.RestoreBoneTexture("R_Weapon");
                PlayerInfo.weaponHas["R_Weapon"] = Manager.Player.Bones["R_Weapon"];
            }
            else
            {
                _boneSwapTable.Add("R_Weapon", w.R_Weapon);
                PlayerInfo.weaponHas["R_Weapon"] = w.R_Weapon;
            }

        }

        // The swap happens only when equipping. The weapon table goes in the second argument,
        // while CheckEquipmentAvartar passes its table in the first.
        if (!isClear)
        {
            playerStyleController.SwapTexture(null, _boneSwapTable);
        }
    }

    void CheckEquipmentAvartar(Equipment e,bool isClear)
    {
        Hashtable _boneSwapTable = new Hashtable();
        // Each bone follows the weapon-hand rule: skip "0" or null, restore when clearing or when
        // the value equals Manager.Player.Bones, and otherwise queue the texture. A new bone needs
        // one more block that uses the same name as the Bones key and the swap-table key.
        if (e.Halo != "0" && e.Halo != null)
        {
            if (isClear || Manager.Player.Bones["Halo"] == e.Halo)
            {
                playerStyleController.RestoreBoneTexture("Halo");
            }
            else
            {
                _boneSwapTable.Add("Halo", e.Halo);
            }
        }
        if (e.Body != "0" && e.Body != null)
        {
            if (isClear || Manager.Player.Bones["Body"] == e.Body)
            {
                playerStyleController.RestoreBoneTexture("Body");
            }
            else
            {
                _boneSwapTable.Add("Body", e.Body);
            }
        }
        if (e.Tail != "0" && e.Tail != null)
        {
            if (isClear || Manager.Player.Bones["Tail"] == e.Tail)
            {
                playerStyleController.RestoreBoneTexture("Tail");
            }
            else
            {
                _boneSwapTable.Add("Tail", e.Tail);
            }
        }
        if (e.L_Wing != "0" && e.L_Wing != null)
        {
            if (isClear || Manager.Player.Bones["L_Wing"] == e.L_Wing)
            {
                playerStyleController.RestoreBoneTexture("L_Wing");
            }
            else
            {
                _boneSwapTable.Add("L_Wing", e.L_Wing);
				print(e.L_Wing+"+++fuck++"+e.R_Wing);
            }
        }
        if (e.R_Wing != "0" && e.R_Wing != null)
        {
            if (isClear || Manager.Player.Bones["R_Wing"] == e.R_Wing)
            {
                playerStyleController.RestoreBoneTexture("R_Wing");
            }
            else
            {
                _boneSwapTable.Add("R_Wing", e.R_Wing);
            }
        }
        if (e.Necklace_B != "0" && e.Necklace_B != null)
        {
            if (isClear || Manager.Player.Bones["Necklace_B"] == e.Necklace_B)
            {
                playerStyleController.RestoreBoneTexture("Necklace_B");
            }
            else
            {
                _boneSwapTable.Add("Necklace_B", e.Necklace_B);
            }
        }
        if (e.L_Leg != "0" && e.L_Leg != null)
        {
            if (isClear || Manager.Player.Bones["L_Leg"] == e.L_Leg)
            {
                playerStyleController.RestoreBoneTexture("L_Leg");
            }
            else
            {
                _boneSwapTable.Add("L_Leg", e.L_Leg);
            }
        }
        if (e.R_Leg != "0" && e.R_Leg != null)
        {
            if (isClear || Manager.Player.Bones["R_Leg"] == e.R_Leg)
            {
                playerStyleController.RestoreBoneTexture("R_Leg");
            }
            else
            {
                _boneSwapTable.Add("R_Leg", e.R_Leg);
            }
        }
        if (e.Back != "0" && e.Back != null)
        {
            if (isClear || Manager.Player.Bones["Back"] == e.Back)
            {
                playerStyleController.RestoreBoneTexture("Back");
            }
            else
            {
                _boneSwapTable.Add("Back", e.Back);
            }
        }
        if (e.Face != "0" && e.Face != null)
        {
            if (isClear || Manager.Player.Bones["Face"] == e.Face)
            {
                playerStyleController.RestoreBoneTexture("Face");
            }
            else
            {
                _boneSwapTable.Add("Face", e.Face);
            }
        }
        if (e.Helm != "0" && e.Helm != null)
        {
            if (isClear || Manager.Player.Bones["Helm"] == e.Helm)
            {
                playerStyleController.RestoreBoneTexture("Helm");
            }
            else
            {
                _boneSwapTable.Add("Helm", e.Helm);
            }
        }
        if (e.Helm_Back != "0" && e.Helm_Back != null)
        {
            if (isClear || Manager.Player.Bones["Helm_Back"] == e.Helm_Back)
            {
                playerStyleController.RestoreBoneTexture("Helm_Back");
            }
            else
            {
                _boneSwapTable.Add("Helm_Back", e.Helm_Back);
            }
        }
        if (e.Body_L_Arm != "0" && e.Body_L_Arm != null)
        {
            if (isClear || Manager.Player.Bones["Body_L_Arm"] == e.Body_L_Arm)
            {
                playerStyleController.RestoreBoneTexture("Body_L_Arm");
            }
            else
            {
                _boneSwapTable.Add("Body_L_Arm", e.Body_L_Arm);
            }
        }
        if (e.L_Hand != "0" && e.L_Hand != null)
        {
            if (isClear || Manager.Player.Bones["L_Hand"] == e.L_Hand)
            {
                playerStyleController.RestoreBoneTexture("L_Hand");
            }
            else
            {
                _boneSwapTable.Add("L_Hand", e.L_Hand);
            }
        }
        if (e.Body_R_Arm != "0" && e.Body_R_Arm != null)
        {
            if (isClear || Manager.Player.Bones["Body_R_Arm"] == e.Body_R_Arm)
            {
                playerStyleController.RestoreBoneTexture("Body_R_Arm");
            }
            else
            {
                _boneSwapTable.Add("Body_R_Arm", e.Body_R_Arm);
            }
        }
        if (e.R_Hand != "0" && e.R_Hand != null)
        {
            if (isClear || Manager.Player.Bones["R_Hand"] == e.R_Hand)
            {
                playerStyleController.RestoreBoneTexture("R_Hand");
            }
            else
            {
                _boneSwapTable.Add("R_Hand", e.R_Hand);
            }
        }
        if (e.Bone != "0" && e.Bone != null)
        {
            if (isClear || Manager.Player.Bones["Bone"] == e.Bone)
            {
                playerStyleController.RestoreBoneTexture("Bone");
            }
            else
            {
                _boneSwapTable.Add("Bone", e.Bone);
            }
        }

        // Restores have already been applied one by one. All queued swaps go to the controller in
        // a single call.
        if (!isClear)
        {
            playerStyleController.SwapTexture(_boneSwapTable, null);
        }
    }

    /// <summary>
    /// Builds the EquipAndUnsnatch request. IT and II carry the type code and ID of the item to
    /// equip, UIT and UII those of the item to remove, and unused pairs are sent as empty strings.
    /// The type code is 0 for Weapon and 1 for any other type.
    /// </summary>
    void SendWed(List<StorageItem> ls,bool _isUn)
    {
        Hashtable _table = new Hashtable();
        string stringNum0 = "";
        string stringNum1 = "";
        string stringNum2 = "";
        string stringNum3 = "";
        // With two items, the first is equipped and the second removed. Both pairs use the first
        // item's type code, so [ring 55, ring 40] sends IT 1, II 55, UIT 1, UII 40.
        if (ls.Count == 2)
        {
            int _t; 
            if (ls[0].eType == EquipmentType.Weapon)
            {
                _t = 0;
            }
            else
            {
                _t = 1;
            }
            stringNum0 = _t.ToString();
            stringNum1 = ls[0].ID.ToString();
            stringNum2 = _t.ToString();
            stringNum3 = ls[1].ID.ToString();
        }
        else if (ls.Count == 1)
        {
            // With one item, _isUn chooses between filling only the removal pair and filling only
            // the equip pair. Any other count sends only the player ID and empty pairs.
            if (_isUn)
            {
                int _t;
                if (ls[0].eType == EquipmentType.Weapon)
                {
                    _t = 0;
                }
                else
                {
                    _t = 1;
                }
                stringNum2 = _t.ToString();
                stringNum3 = ls[0].ID.ToString();                
            }
            else
            {
                int _t;
                if (ls[0].eType == EquipmentType.Weapon)
                {
                    _t = 0;
                }
                else
                {
                    _t = 1;
                }
                stringNum0 = _t.ToString();
                stringNum1 = ls[0].ID.ToString();                
            }
        }
        _table.Add("PI", Manager.Player.ID);
        _table.Add("UIT", stringNum2);
        _table.Add("UII", stringNum3);
        _table.Add("IT", stringNum0);
        _table.Add("II", stringNum1);
        print(stringNum0 + "+++++++++++++++" + stringNum1);
        // When the reply arrives, whatever it contains, each listed item's EquipedOrNot is
        // negated, so the equipped and unequipped states swap sign.
        Manager.WebServer.LoadDBCode("Player", "EquipAndUnsnatch", _table, delegate(string val) {
            Debug.Log("EquipAndUnsnatch" + val);
            foreach(StorageItem item in ls)
            {
                if (item != null)
                {
                    item.EquipedOrNot = item.EquipedOrNot * -1;
                }
            }
        });
    }


    /// <summary>
    /// Turns dragging of the equipment info panel on or off.
    /// </summary>
    public void SetDrageAble(bool _isEnabel)
    {
        dragge_panel.enabled = _isEnabel;
    }

    /// <summary>
    /// 摧毁
    /// </summary>
    void OnDestroy()
    {
		// Removes the three static GameTimer handlers added in Start, so the timers stop calling
		// into this destroyed component.
		GameTimer.onExpTimeEnd -= GameTimer_onExpTimeEnd;
		GameTimer.onMobilityTimeBegin -= OnMobilityTimeBegin;
		GameTimer.onMobilityTimeEnd -= GameTimer_onMobilityTimeEnd;
    }
}
