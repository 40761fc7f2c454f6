/*
 * Shows one player's profile panel. It requests that player's detail record from the web server,
 * turns the equipment and weapon rows into StorageItem objects in twelve fixed wear slots, and
 * fills in level, name, guild, ranking and gender. It then computes derived stats from formula
 * rows. Data flows from GetInfos through GetWearInfo and GetPlayerData into the static items_Wear
 * list; storage_Wear displays that list, and CheckAblity reads it back through storage_Wear.items.
 * AddPlayer builds a male or female model under this object and applies each worn item's bone
 * textures and an optional particle effect. Double-clicking a worn slot sends an unequip request
 * and restores that item's look, and clicking the panel empties and disables it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DB.Model;
using JsonFx.Json;
#pragma warning disable 168
#pragma warning restore 168

public class PlayerShow : MonoBehaviour
{
    /// <summary>
    /// Set in Start to whichever instance started last, so other code can reach the panel through
    /// it.
    /// </summary>
    public static PlayerShow mInstance;

    /// <summary>
    /// Number of wear slots. AutoAdd writes indices 0 through 11, so the padded list must hold at
    /// least 12 entries for those writes to stay in range.
    /// </summary>
    public int wearTotal = 12;
    /// <summary>
    /// Static, so every PlayerShow shares one slot list. AutoAdd fixes the slot layout: 0 helmet, 1
    /// hand guard, 2 and 3 rings, 4 cloth, 5 shoes, 6 necklace, 7 ornament, 8 weapon, 9 second
    /// weapon, 10 fashion, 11 wedding ring.
    /// </summary>
    public static List<StorageItem> items_Wear = new List<StorageItem>();

    /// <summary>
    /// UI storage that displays items_Wear; CheckAblity sums stats from this storage's items rather
    /// than from items_Wear directly.
    /// </summary>
    public Storage storage_Wear;
    /// <summary>
    /// AddPlayer replaces this with the component on each newly built model, and the avatar and
    /// animation methods act through it.
    /// </summary>
    public PlayerStyleController playerStyleController;

    /// <summary>
    /// The current model instance. AddPlayer and Initial destroy it before a new one is made, so
    /// only one exists under this object.
    /// </summary>
    private GameObject playerG;

    /// <summary>
    /// Kept in a field so that DelayPlayAnimation, run later by Invoke, plays the name chosen by
    /// the most recent CheckAnimation call.
    /// </summary>
    private string animationName;

    private int _Strength;

    /// <summary>
    /// Holds only the strength gained from worn items, while the label adds the base strength from
    /// the first userBaseAttributeInfo row. For example, items giving 4 with a base of 10 store 4
    /// and display 14. CheckAblity's damage formula adds the base separately, so the stored value
    /// must stay equipment-only.
    /// </summary>
    public int Strength
    {
        get { return _Strength; }
        set
        {
            _Strength = value;
            label_Strength.text = (value + (int)GetInfosFromWebServer.userBaseAttributeInfo[0].Strength.Value).ToString();
        }
    }

    public UILabel label_Strength;

    /// <summary>
    /// Set by GetPlayerData to "F" or "M"; it picks the model in AddPlayer and starts every
    /// animation name built in CheckAnimation.
    /// </summary>
    public string gender;

    private int _Dexterity;

    /// <summary>
    /// Like the remaining stat properties, the setter writes the stored value straight to its
    /// label, with no base added as Strength does.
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

    public UILabel label_Dexterity;

    private int _Vitality;

    public int Vitality
    {
        get { return _Vitality; }
        set
        {
            _Vitality = value;
            label_Vitality.text = value.ToString();
        }
    }

    public UILabel label_Vitality;

    private int _Luck;

    public int Luck
    {
        get { return _Luck; }
        set
        {
            _Luck = value;
            label_Luck.text = value.ToString();
        }
    }

    public UILabel label_Luck;

    private int _Damage;

    public int Damage
    {
        get { return _Damage; }
        set
        {
            _Damage = value;
            label_Damage.text = value.ToString();
        }
    }

    public UILabel label_Damage;

    private int _Defense;

    public int Defense
    {
        get { return _Defense; }
        set
        {
            _Defense = value;
            label_Defense.text = value.ToString();
        }
    }

    public UILabel label_Defense;

    private int _HitPoint;

    public int HitPoint
    {
        get { return _HitPoint; }
        set
        {
            _HitPoint = value;
            label_HitPoint.text = value.ToString();
        }
    }

    public UILabel label_HitPoint;

    private int _InGameMobility;

    public int InGameMobility
    {
        get { return _InGameMobility; }
        set
        {
            _InGameMobility = value;
            label_InGameMobility.text = value.ToString();
        }
    }

    public UILabel label_InGameMobility;

    private int _TotalAblity;

    public int TotalAblity
    {
        get { return _TotalAblity; }
        set
        {
            _TotalAblity = value;
            label_TotalAblity.text = value.ToString();
        }
    }

    public UILabel label_TotalAblity;

    private string _NeckName;

    /// <summary>
    /// While _IsNeckName is non-empty, that override replaces whatever value is assigned. The label
    /// color comes from the current Level, so Level must be set first, which GetPlayerData does.
    /// </summary>
    public string NeckName
    {
        get { return _NeckName; }
        set
        {
            if (string.IsNullOrEmpty(_IsNeckName))
            {
                _NeckName = value;
                label_NeckName.text = value.ToString();
                label_NeckName.color = GetPlayerInfos.GetLabelColor(Level);
            }
            else
            {
                _NeckName = _IsNeckName;
                label_NeckName.text = _IsNeckName.ToString();
                label_NeckName.color = GetPlayerInfos.GetLabelColor(Level);
            }
        }
    }

    public UILabel label_NeckName;

    private int _Ranking;

    public int Ranking
    {
        get { return _Ranking; }
        set
        {
            _Ranking = value;
            label_Ranking.text = value.ToString();
        }
    }

    public UILabel label_Ranking;

    private int _Level;

    /// <summary>
    /// Sets the label text and its color from GetPlayerInfos.GetLabelColor; the NeckName label
    /// reuses the same level-based color.
    /// </summary>
    public int Level
    {
        get { return _Level; }
        set
        {
            _Level = value;
            label_Level.text = value.ToString();
            label_Level.color = GetPlayerInfos.GetLabelColor(value);
        }
    }

    public UILabel label_Level;

    private string _Sociaty = "Sociaty";

    /// <summary>
    /// Unlike the other properties, assigning this only stores the value; label_Sociaty is not
    /// written here.
    /// </summary>
    public string Sociaty
    {
        get { return _Sociaty; }
        set { _Sociaty = value; }
    }

    public UILabel label_Sociaty;

    /// <summary>
    /// Name override set by Initial; while it is empty, the server-supplied name is shown.
    /// PlayerShowClick resets it to empty.
    /// </summary>
    private string _IsNeckName = string.Empty;

    public EXPShowController expShowController;
    public UIPanel uipanel;

    /// <summary>
    /// Particle effect instance created by AddPlayer, destroyed and rebuilt on every AddPlayer
    /// call.
    /// </summary>
    private GameObject partical;

    // Use this for initialization
    void Start()
    {
        // Default idle animation name built from Manager.Player.Gender, used until CheckAnimation
        // chooses another.
        animationName = Manager.Player.Gender + "_1_I";
        mInstance = this;

        // Double-clicking a slot unequips its item, and any item change in the storage recomputes
        // all stats.
        storage_Wear.GetComponent<Storage>().onDoubleClick += WearDoubleClick;

        storage_Wear.GetComponent<Storage>().onItemChange += OnItemChange;

        UIEventListener.Get(gameObject).onClick += PlayerShowClick;

        // Because items_Wear is static, this only adds entries while the shared list is shorter
        // than wearTotal; later instances reuse the existing slots.
        while (items_Wear.Count < wearTotal)
        {
            items_Wear.Add(null);
        }
        // Cached so that Initial and PlayerShowClick can enable and disable the panel.
        uipanel = gameObject.GetComponent<UIPanel>();
    }

    /// <summary>
    /// Nulls every slot and passes the emptied list to storage_Wear.AutoAddItems, so both the
    /// shared list and the storage start empty before a new player is loaded.
    /// </summary>
    void ClearWearData()
    {
        for (int i = 0; i < wearTotal; i++)
        {
            items_Wear[i] = null;
        }
        storage_Wear.AutoAddItems(items_Wear);
    }

    private void OnItemChange(GameObject go, StorageItem item)
    {
        CheckAblity();
    }

    /// <summary>
    /// Sends the player ID as "PI" to Player.GetUserDetailInfo. In the callback it unpacks the
    /// JSONH-packed reply, deserializes it, fills the slots and player fields, then refreshes the
    /// storage, stats and model.
    /// </summary>
    public void GetInfos(int id, GameObject go)
    {
        Hashtable ht = new Hashtable();
        ht.Add("PI", id);
        // RotaSelf is shown before the request and hidden only once both parsing steps have
        // succeeded.
        RotaSelf.mInstance.Show();
        Manager.WebServer.LoadDBCode("Player", "GetUserDetailInfo", ht, (val) =>
        {
            string msgInfo = null;
            // If either parse step fails, a text tip is shown and the callback returns without
            // touching the slots, stats or model.
            try
            {
                msgInfo = JSONH.unpack(val);
            }
            catch (System.Exception)
            {
                TextTip.mInstance.Show("数据解析出错!");
                return;
            }
            Dictionary<string, object> dic;
            try
            {
                dic = JsonReader.Deserialize(msgInfo) as Dictionary<string, object>;
            }
            catch (System.Exception)
            {
                TextTip.mInstance.Show("数据解析出错!");
                return;
            }
            RotaSelf.mInstance.Hide();
            // When deserialization yields something other than a dictionary, wear and player data
            // are skipped, but the storage, stats and model refresh still run on the current
            // slots.
            if (dic != null)
            {
                GetWearInfo(dic);
                GetPlayerData(dic);
            }
            // Order matters here: the storage must hold the new items before CheckAblity reads
            // storage_Wear.items, and GetPlayerData must have set gender before AddPlayer picks a
            // model.
            storage_Wear.AutoAddItems(items_Wear);
            CheckAblity();
            AddPlayer();
        });
    }

    // 初始化穿戴数据
    void GetWearInfo(Dictionary<string, object> jsdata)
    {
        // Reads the "E" rows as armor-type items and the "W" rows as weapons. For each row it
        // copies per-instance fields from the row and fixed fields from the first matching table
        // entry, computes the item's stats and places it in its slot. A key missing from the reply
        // skips that whole group.
        if (jsdata.ContainsKey("E"))
        {
            // Each row must carry IL, GSA, ETR, EI and USA; a missing key or a non-numeric value
            // for the parsed fields throws.
            Dictionary<string, object>[] equipInfo = jsdata["E"] as Dictionary<string, object>[];
            for (int i = 0; i < equipInfo.Length; i++)
            {
                StorageItem item = new StorageItem();
                item.level = int.Parse(equipInfo[i]["IL"].ToString());// 道具装备等级
                item.gemsAttached = equipInfo[i]["GSA"].ToString();// 装备所有宝石
                item.EffectiveTime = int.Parse(equipInfo[i]["ETR"].ToString());// 装备有效时间
                item.ID_type = int.Parse(equipInfo[i]["EI"].ToString());// 装备自身id
                item.urberStoneAttached = equipInfo[i]["USA"].ToString();// 所有镶嵌神符
                item.count = 1; // 道具数量
                item.EquipedOrNot = 1;//已装备
                item.Source = "shop";
                item.type = ItemType.Equip;
                item.storagType = StorageType.Equipment;
                // The break means only the first equipment entry with this ID is used. If none
                // matches, name, icon, colorID and eType keep the values StorageItem starts with.
                IEnumerable<Equipment> ity = from p in GetInfosFromWebServer.equipment
                                             where p.ID == item.ID_type
                                             select p;
                foreach (Equipment bs in ity)
                {
                    item.spriteName = bs.IconName; // 道具装备图片
                    item.name = bs.EquipName; // 道具装备名字
                    item.unlockLevel = int.Parse(bs.UnLockLevel.ToString());// 装备解锁等级
                    item.Meltable = bs.Meltable.Value;// 是否可溶解
                    item.colorID = bs.AllItemColorID.Value;// 品阶
                    item.eType = (EquipmentType)System.Enum.ToObject(typeof(EquipmentType), int.Parse(bs.EquipmentType.ToString()));// 道具装备类型
                    item.Description = bs.Description;// 道具装备描述
                    // Items at level 12 or higher are marked not power-upable, whatever the table
                    // says.
                    item.PowerUpAble = item.level >= 12 ? 0 : bs.PowerUpAble.Value;
                    break;
                }
                IEnumerable<AllItemColor> ity2 = from p in GetInfosFromWebServer.allItemColor
                                                 where p.ID == item.colorID
                                                 select p;
                foreach (AllItemColor aic in ity2)
                {
                    item.maxLevel = aic.MaxLevel.Value;// 该品阶最大强化等级
                    item.gemHole = aic.GemHole.Value;// 品阶可镶嵌宝石孔数 
                    // The tint is three '&'-separated byte values; for example "200&120&40" gives
                    // Color32(200, 120, 40, 255), with full alpha.
                    var colors = aic.IconBackGroundColorTint.ToString().Split('&');
                    item.color = new Color32(byte.Parse(colors[0]), byte.Parse(colors[1]), byte.Parse(colors[2]), 255); //物品等级品阶颜色
                    break;
                }
                // Stats are calculated before AutoAdd, so the slot receives an item whose stat
                // fields are already filled for CheckAblity.
                SmithyController.CalculateAblity(item); // 计算某道具的属性和区间
                AutoAdd(item);
            }
        }

        if (jsdata.ContainsKey("W"))
        {
            // Weapons are parsed like equipment rows but always get EquipmentType.Weapon, so
            // AutoAdd always puts them in slot 8.
            Dictionary<string, object>[] weaponInfo = jsdata["W"] as Dictionary<string, object>[];
            for (int i = 0; i < weaponInfo.Length; i++)
            {
                StorageItem item = new StorageItem();
                item.level = int.Parse(weaponInfo[i]["IL"].ToString());// 道具武器等级
                item.gemsAttached = weaponInfo[i]["GSA"].ToString();// 武器所有宝石
                item.EffectiveTime = int.Parse(weaponInfo[i]["ETR"].ToString());// 武器有效时间
                item.ID_type = int.Parse(weaponInfo[i]["EI"].ToString());// 武器自身id
                item.urberStoneAttached = weaponInfo[i]["USA"].ToString();
                item.count = 1; // 道具数量
                item.EquipedOrNot = 1;//已装备
                item.type = ItemType.Equip;
                item.storagType = StorageType.Weapon;
                item.Source = "shop";
                IEnumerable<Weapon> ity3 = from p in GetInfosFromWebServer.weapon
                                           where p.ID == item.ID_type
                                           select p;
                foreach (Weapon bs in ity3)
                {
                    item.spriteName = bs.IconName; // 道具武器图片
                    item.name = bs.WeaponName; // 道具武器名字
                    item.unlockLevel = int.Parse(bs.UnLockLevel.ToString());// 武器解锁等级
                    item.Meltable = bs.Meltable.Value;// 是否可溶解
                    item.colorID = bs.AllItemColorID;// 品阶
                    item.eType = EquipmentType.Weapon;// 道具武器类型
                    item.Description = bs.Description;// 道具武器描述
                    item.PowerUpAble = item.level >= 12 ? 0 : bs.PowerUpAble.Value;
                    break;
                }
                IEnumerable<AllItemColor> ity4 = from p in GetInfosFromWebServer.allItemColor
                                                 where p.ID == item.colorID
                                                 select p;
                foreach (AllItemColor aic in ity4)
                {
                    item.maxLevel = aic.MaxLevel.Value;// 该品阶最大强化等级
                    item.gemHole = aic.GemHole.Value;// 品阶可镶嵌宝石孔数		
                    var colors = aic.IconBackGroundColorTint.ToString().Split('&');
                    item.color = new Color32(byte.Parse(colors[0]), byte.Parse(colors[1]), byte.Parse(colors[2]), 255); //物品等级品阶颜色	
                    break;
                }
                SmithyController.CalculateAblity(item); // 计算某道具的属性和区间	
                AutoAdd(item);
            }
        }
    }

    void GetPlayerData(Dictionary<string, object> jsdata)
    {
        // Every row in "D" overwrites the same fields, so the last row wins. Level is assigned
        // before NeckName because the NeckName setter colors its label from Level.
        if (jsdata.ContainsKey("D"))
        {
            Dictionary<string, object>[] playerInfo = jsdata["D"] as Dictionary<string, object>[];
            for (int i = 0; i < playerInfo.Length; i++)
            {
                Level = int.Parse(playerInfo[i]["UL"].ToString());// 玩家等级
                NeckName = playerInfo[i]["NN"].ToString();// 玩家名字
                Sociaty = playerInfo[i]["G"].ToString();// 工会
                Ranking = int.Parse(playerInfo[i]["RN"].ToString());// 名次
                // A UG value of "0" maps to "F", and any other value maps to "M".
                if (playerInfo[i]["UG"].ToString() == "0")
                {
                    gender = "F";
                }
                else
                {
                    gender = "M";
                }

            }
        }
    }

    /// <summary>
    /// Places only equipped items (type Equip with EquipedOrNot 1), each equipment type at a fixed
    /// index; types not listed are ignored, and a filled slot is overwritten.
    /// </summary>
    public void AutoAdd(StorageItem si)
    {
        if (si.type == ItemType.Equip && si.EquipedOrNot == 1)
        {
            switch (si.eType)
            {
                case EquipmentType.HelMet:
                    items_Wear[0] = si;
                    break;
                case EquipmentType.HandGuard:
                    items_Wear[1] = si;
                    break;
                case EquipmentType.Ring:
                    // The first ring goes to slot 2 and any later ring to slot 3, so a third ring
                    // replaces the second.
                    if (items_Wear[2] == null)
                    {
                        items_Wear[2] = si;
                    }
                    else
                    {
                        items_Wear[3] = si;
                    }
                    break;
                case EquipmentType.Cloth:
                    items_Wear[4] = si;
                    break;
                case EquipmentType.Shoes:
                    items_Wear[5] = si;
                    break;
                case EquipmentType.Necklace:
                    items_Wear[6] = si;
                    break;
                case EquipmentType.Ornament:
                    items_Wear[7] = si;
                    break;
                case EquipmentType.Weapon:
                    items_Wear[8] = si;
                    break;
                case EquipmentType.SecondWeapon:
                    items_Wear[9] = si;
                    break;
                case EquipmentType.Fashion:
                    items_Wear[10] = si;
                    break;
                case EquipmentType.WeddingRing:
                    items_Wear[11] = si;
                    break;
            }
        }
    }

    /// <summary>
    /// Prepares the panel for a new player: stores the name override, enables the panel, empties
    /// the slots, removes the old model, then starts the request.
    /// </summary>
    public void Initial(int ID, GameObject go, string _neckName)
    {
        _IsNeckName = _neckName;
        uipanel.enabled = true;
        ClearWearData();
        if (playerG)
        {
            Destroy(playerG);
        }
        GetInfos(ID, go);
    }

    /// <summary>
    /// Same steps as the other overload, passing null as the GameObject.
    /// </summary>
    public void Initial(int ID, string _neckName)
    {
        _IsNeckName = _neckName;
        uipanel.enabled = true;
        ClearWearData();
        if (playerG)
        {
            Destroy(playerG);
        }
        GetInfos(ID, null);
    }

    /// <summary>
    /// Recomputes every displayed stat from the items in storage_Wear, the base attributes in the
    /// first userBaseAttributeInfo row and the formula rows. Strength starts at zero because its
    /// setter adds the base for display, while dexterity, vitality and luck start from the base
    /// values.
    /// </summary>
    public void CheckAblity()
    {
        int _Strength = 0;
        int _Dexterity = (int)GetInfosFromWebServer.userBaseAttributeInfo[0].Dexterity.Value;
        int _Vitality = (int)GetInfosFromWebServer.userBaseAttributeInfo[0].Vitality.Value;
        int _Luck = (int)GetInfosFromWebServer.userBaseAttributeInfo[0].Luck.Value;
        int _Attack = 0;
        int _Urberdamage = 0;
        int _Damage = 0;
        int _Defense = 0;
        int _HitPoint = 0;
        int _InGameMobility = 0;
        int _TotalAblity = 0;

        foreach (StorageItem item in storage_Wear.items)
        {
            if (item != null)
            {
                // Each item adds its own attribute values plus its Add bonuses; Damage and
                // Damage_UrberStone are truncated to int per item before summing.
                _Strength += item.Strength;
                _Dexterity += item.Dexterity;
                _Vitality += item.Vitality;
                _Luck += item.Luck;
                _Attack += (int)item.Damage;
                _Urberdamage += (int)item.Damage_UrberStone;

                _Strength += item.StrengthAdd;
                _Dexterity += item.DexterityAdd;
                _Vitality += item.VitalityAdd;
                _Luck += item.LuckAdd;
            }

        }
        // These setters run before the formulas, so the Strength, Dexterity and Vitality read
        // below are the new totals.
        Strength = _Strength;
        Dexterity = _Dexterity;
        Vitality = _Vitality;
        Luck = _Luck;

        // Each formula row's FKW text holds '&'-separated coefficients. Only the first row with
        // the given ID is used, and a row must exist for every ID used in this method.
        IEnumerable<Formulas> ityDamage = from p in GetInfosFromWebServer.formulas
                                          where p.ID == 14    //根据玩家攻击力转换成玩家对怪物伤害的公式ID 
                                          select p;
        string DamageFormulation = null;
        foreach (var item in ityDamage)
        {
            DamageFormulation = item.FKW;
            break;
        }
        var DamageFormulationFKW = DamageFormulation.Split('&');
        // Damage = int((baseDamage + attack) * (k0 + (baseStrength + Level * k1 + Strength) / k2))
        // + stone damage. For example, with base damage 10, attack 20, k0 1, base strength 5,
        // Level 3, k1 2, Strength 4 and k2 10: (5 + 6 + 4) / 10 = 1.5, then 30 * 2.5 = 75, plus
        // stone damage 0 gives 75.
        _Damage = (int)(((float)GetInfosFromWebServer.userBaseAttributeInfo[0].Damage.Value + _Attack) * (float.Parse(DamageFormulationFKW[0]) + ((float)GetInfosFromWebServer.userBaseAttributeInfo[0].Strength.Value + Level * float.Parse(DamageFormulationFKW[1]) + Strength) / float.Parse(DamageFormulationFKW[2]))) + _Urberdamage; //个人伤害
        Damage = _Damage;

        IEnumerable<Formulas> ityDefense = from p in GetInfosFromWebServer.formulas
                                           where p.ID == 13    //根据玩家敏捷转换成一定的防御力公式ID 
                                           select p;
        string DefenseFormulation = null;
        foreach (var item in ityDefense)
        {
            DefenseFormulation = item.FKW;
            break;
        }
        var DefenseFormulationFKW = DefenseFormulation.Split('&');
        // Defense = int(baseDefense + (Dexterity + Level) * k0); with base 50, Dexterity 12, Level
        // 8 and k0 0.5 this gives 50 + 20 * 0.5 = 60.
        _Defense = (int)((float)GetInfosFromWebServer.userBaseAttributeInfo[0].Defense.Value + (Dexterity + Level) * float.Parse(DefenseFormulationFKW[0]));
        Defense = _Defense;

        IEnumerable<Formulas> ityHP = from p in GetInfosFromWebServer.formulas
                                      where p.ID == 12     //根据玩家健壮转换成一定的生命值公式ID 
                                      select p;
        string HitPointFormulation = null;
        foreach (var item in ityHP)
        {
            HitPointFormulation = item.FKW;
            break;
        }
        var HitPointFormulationFKW = HitPointFormulation.Split('&');
        // Same shape as defense but using vitality and base hit points: base 100, Vitality 10,
        // Level 10 and k0 5 give 100 + 20 * 5 = 200.
        _HitPoint = (int)((float)GetInfosFromWebServer.userBaseAttributeInfo[0].HitPoint.Value + (Vitality + Level) * float.Parse(HitPointFormulationFKW[0]));
        HitPoint = _HitPoint;

        IEnumerable<Formulas> ityIGM = from p in GetInfosFromWebServer.formulas
                                       where p.ID == 10    //根据玩家敏捷转换成一定的游戏机动性公式ID 
                                       select p;
        string IGMFormulation = null;
        foreach (var item in ityIGM)
        {
            IGMFormulation = item.FKW;
            break;
        }
        var IGMFormulationFKW = IGMFormulation.Split('&');
        // Uses dexterity and level like defense, with its own coefficient taken from formula 10.
        _InGameMobility = (int)((float)GetInfosFromWebServer.userBaseAttributeInfo[0].InGameMobility.Value + (Dexterity + Level) * float.Parse(IGMFormulationFKW[0]));
        InGameMobility = _InGameMobility;

        IEnumerable<Formulas> ityTAPA = from p in GetInfosFromWebServer.formulas
                                        where p.ID == 18
                                        select p;
        string TAPAFormulation = null;
        foreach (var item in ityTAPA)
        {
            TAPAFormulation = item.FKW;
            break;
        }
        var TAPAFormulationFKW = TAPAFormulation.Split('&');
        // Uses nine coefficients: for each base attribute, in the order strength, dexterity,
        // vitality, luck, the term (base + Level * k_even) * k_odd is added, and the sum is
        // multiplied by Damage and divided by k8. Base values come from the attribute row, not the
        // equipment totals, and Damage must already be set above.
        _TotalAblity = (int)((((float)GetInfosFromWebServer.userBaseAttributeInfo[0].Strength.Value + Level * float.Parse(TAPAFormulationFKW[0])) * float.Parse(TAPAFormulationFKW[1]) + ((float)GetInfosFromWebServer.userBaseAttributeInfo[0].Dexterity.Value + Level * float.Parse(TAPAFormulationFKW[2])) * float.Parse(TAPAFormulationFKW[3]) + ((float)GetInfosFromWebServer.userBaseAttributeInfo[0].Vitality.Value + Level * float.Parse(TAPAFormulationFKW[4])) * float.Parse(TAPAFormulationFKW[5]) + ((float)GetInfosFromWebServer.userBaseAttributeInfo[0].Luck.Value + Level * float.Parse(TAPAFormulationFKW[6])) * float.Parse(TAPAFormulationFKW[7])) * Damage / float.Parse(TAPAFormulationFKW[8]));
        TotalAblity = _TotalAblity;
    }

    /// <summary>
    /// Rebuilds the model from scratch: it loads BaseFemale for "F" and BaseMale otherwise, parents
    /// it here, then applies each worn item's textures and the particle effect derived from
    /// items_Wear. gender and items_Wear must be filled before the call.
    /// </summary>
    public void AddPlayer()
    {
        if (playerG != null)
        {
            Destroy(playerG);
        }

        if (gender == "F")
        {
            playerG = Instantiate(Resources.Load("BaseFemale")) as GameObject;
        }
        else
        {
            playerG = Instantiate(Resources.Load("BaseMale")) as GameObject;
        }
        playerG.transform.parent = gameObject.transform;
        playerG.transform.localPosition = new Vector3(10.22675f, -16.05469f, -10f);
        playerG.transform.localScale = new Vector3(240f, 240f, 0f);

        // Must be refreshed before ChangeAvartar runs, because its helpers act through this
        // controller.
        playerStyleController = playerG.GetComponent<PlayerStyleController>();

        foreach (var item in items_Wear)
        {
            if (item != null)
            {
                ChangeAvartar(item, false);
            }
        }
        // The old effect is removed even when the new item set yields none; in that case
        // GetParticalString returns an empty string and nothing is created.
        if (partical)
        {
            Destroy(partical);
        }
        string ss = AvartarController.GetParticalString(items_Wear);
        if (ss != string.Empty)
        {
            partical = Instantiate(Resources.Load("FX/Gen/" + ss, typeof(GameObject))) as GameObject;
            partical.transform.parent = gameObject.transform;
            partical.transform.localPosition = new Vector3(10f, -16f, -50f);
            partical.transform.localScale = new Vector3(100f, 100f, 100f);
        }
    }

    /// <summary>
    /// Builds the model for the cached rank-one record in GetInfosFromWebServer.RankNo_1 without a
    /// server request, filling the slots and player fields on top of their current contents, and
    /// returns the new model.
    /// </summary>
    public GameObject GetNO1()
    {
        GetWearInfo(GetInfosFromWebServer.RankNo_1);
        GetPlayerData(GetInfosFromWebServer.RankNo_1);
        AddPlayer();
        return playerG;
    }

    // 卸下装备
    private void WearDoubleClick(StorageSlot ss)
    {
        // An empty slot does nothing. Otherwise the unequip request is sent, then the slot is
        // cleared, then the look is restored, in that order.
        if (ss.myItem != null)
        {
            List<StorageItem> temp = new List<StorageItem>();
            temp.Add(ss.myItem);
            SendWed(temp);
            ss.Clear();
            ChangeAvartar(ss.myItem, true);
        }
    }

    /// <summary>
    /// When clearing, the name uses "_1_" in place of the weapon type and plays at once. Otherwise
    /// it is built from the weapon's type and plays after 0.1 seconds; for example gender "M",
    /// WeaponType 3 and ss "I" give "M_3_I".
    /// </summary>
    void CheckAnimation(Weapon w, string ss, bool isClear)
    {
        if (isClear)
        {
            animationName = gender + "_1_" + ss;
            playerStyleController.playerstyle.CrossFade(animationName, 0.1f);
        }
        else
        {
            animationName = gender + "_" + w.WeaponType.ToString() + "_" + ss;
            if (playerStyleController)
            {
                // Invoke calls the method by its name string, so renaming DelayPlayAnimation
                // breaks this without a compile error.
                Invoke("DelayPlayAnimation", 0.1f);
            }
        }
    }

    void DelayPlayAnimation()
    {
        playerStyleController.playerstyle.CrossFade(animationName, 0.1f);
    }

    /// <summary>
    /// Looks up the item's table entry by ID_type: weapons change the animation and the weapon
    /// bones, and other items change the equipment bones. Only the first match is used, and with no
    /// match nothing changes.
    /// </summary>
    void ChangeAvartar(StorageItem si, bool isClear)
    {

        if (si.eType == EquipmentType.Weapon)
        {
            IEnumerable<Weapon> ity_Weapon = from p in GetInfosFromWebServer.weapon
                                             where p.ID == si.ID_type
                                             select p;
            foreach (Weapon w in ity_Weapon)
            {
                CheckAnimation(w, "I", isClear);
                CheckWeaponAvartar(w, isClear);
                break;
            }
        }
        else
        {
            IEnumerable<Equipment> ity_Equipment = from p in GetInfosFromWebServer.equipment
                                                   where p.ID == si.ID_type
                                                   select p;
            foreach (Equipment e in ity_Equipment)
            {
                CheckEquipmentAvartar(e, isClear);
                break;
            }
        }
    }

    /// <summary>
    /// For each weapon bone, a value of "0" or null means the weapon has no part there. When
    /// clearing, or when the value equals the same bone in Manager.Player.Bones, the bone texture
    /// is restored; otherwise the part is queued, and all queued parts are swapped in one call as
    /// SwapTexture's second argument.
    /// </summary>
    void CheckWeaponAvartar(Weapon w, bool isClear)
    {
        Hashtable ht = new Hashtable();

        if (w.L_Weapon != "0" && w.L_Weapon != null)
        {
            if (isClear || Manager.Player.Bones["L_Weapon"] == w.L_Weapon)
            {
                playerStyleController.RestoreBoneTexture("L_Weapon");
            }
            else
            {
                ht.Add("L_Weapon", w.L_Weapon);
            }
        }

        if (w.R_Weapon != "0" && w.R_Weapon != null)
        {
            if (isClear || Manager.Player.Bones["R_Weapon"] == w.R_Weapon)
            {
                playerStyleController.RestoreBoneTexture("R_Weapon");

            }
            else
            {
                ht.Add("R_Weapon", w.R_Weapon);
            }
        }

        if (!isClear)
        {
            playerStyleController.SwapTexture(null, ht);
        }
    }

    /// <summary>
    /// Applies the same rule as CheckWeaponAvartar to each equipment bone name, passing the queued
    /// parts as SwapTexture's first argument instead.
    /// </summary>
    void CheckEquipmentAvartar(Equipment e, bool isClear)
    {
        Hashtable ht = new Hashtable();

        if (e.Halo != "0" && e.Halo != null)
        {
            if (isClear || Manager.Player.Bones["Halo"] == e.Halo)
            {
                playerStyleController.RestoreBoneTexture("Halo");
            }
            else
            {
                ht.Add("Halo", e.Halo);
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
                ht.Add("Body", e.Body);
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
                ht.Add("Tail", e.Tail);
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
                ht.Add("L_Wing", e.L_Wing);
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
                ht.Add("R_Wing", e.R_Wing);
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
                ht.Add("Necklace_B", e.Necklace_B);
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
                ht.Add("L_Leg", e.L_Leg);

            }

        }

        if (e.R_Leg != "0" && e.R_Leg != null)
        {
            if (isClear || (Manager.Player.Bones["R_Leg"] == e.R_Leg))
            {
                playerStyleController.RestoreBoneTexture("R_Leg");
            }
            else
            {
                ht.Add("R_Leg", e.R_Leg);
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
                ht.Add("Back", e.Back);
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
                ht.Add("Face", e.Face);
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
                ht.Add("Helm", e.Helm);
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
                ht.Add("Helm_Back", e.Helm_Back);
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
                ht.Add("Body_L_Arm", e.Body_L_Arm);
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
                ht.Add("L_Hand", e.L_Hand);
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
                ht.Add("Body_R_Arm", e.Body_R_Arm);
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
                ht.Add("R_Hand", e.R_Hand);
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
                ht.Add("Bone", e.Bone);
            }

        }




        // When clearing, no swap is made, because every bone present was already restored above.
        if (!isClear)
        {
            playerStyleController.SwapTexture(ht, null);
        }
    }

    // 向服务器发送装备与卸载装备的请求
    private void SendWed(List<StorageItem> ls)
    {
        // Builds two comma-separated lists in step: IT gets 0 for a weapon and 1 for anything
        // else, and II gets each item's ID. A weapon with ID 7 and a helmet with ID 9 give IT
        // "0,1" and II "7,9". Null entries are skipped.
        Hashtable ht = new Hashtable();
        string isItemType = string.Empty;
        string isItemID = string.Empty;
        foreach (StorageItem si in ls)
        {
            if (si != null)
            {
                int _type = 0;
                if (si.eType == EquipmentType.Weapon)
                {
                    _type = 0;
                }
                else
                {
                    _type = 1;
                }
                if (isItemType == string.Empty)
                {
                    isItemType = _type.ToString();
                    isItemID = si.ID.ToString();
                }
                else
                {
                    isItemType += "," + _type.ToString();
                    isItemID += "," + si.ID.ToString();
                }
            }
        }
        // The request uses Manager.Player.ID, not the ID of the player being shown.
        ht.Add("PI", Manager.Player.ID);
        ht.Add("IT", isItemType);
        ht.Add("II", isItemID);
        print(isItemType + "+" + isItemID);
        Manager.WebServer.LoadDBCode("Player", "EquipAndUnsnatch", ht, (val) =>
         {
             Debug.Log("EquipAndUnsnatch" + val);
             // On reply, each sent item's EquipedOrNot flips sign, so 1 becomes -1; the reply text
             // itself is only logged.
             foreach (StorageItem si in ls)
             {
                 if (si != null)
                 {
                     si.EquipedOrNot *= -1;
                 }
             }
         });
    }

    /// <summary>
    /// Clicking the panel empties the slots, moves this object to a fixed local position, disables
    /// the panel and drops the name override.
    /// </summary>
    public void PlayerShowClick(GameObject go)
    {
        ClearWearData();
        transform.localPosition = new Vector3(800, 0, -10);
        uipanel.enabled = false;
        _IsNeckName = string.Empty;
    }
}
