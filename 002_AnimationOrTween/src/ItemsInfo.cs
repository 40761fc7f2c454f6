/*
 * Keeps the player's items in static slot lists shared by all code: a 12-slot worn list indexed by
 * equipment type, equipment and stone bags padded with nulls to fixed sizes, a mail list and four
 * marriage lists. AddItem builds a StorageItem from the web-server tables according to its item
 * type without storing it. AutoAdd then puts worn equipment into its fixed slot and anything else
 * onto a same-name stack or the first empty bag slot. GetCompareItem reads the worn slot an item
 * would take. Start must run before slot indexes are used, and ClearAllList empties and re-pads
 * the lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemsInfo : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, not Awake, so it stays null until this component's first frame.
    /// </summary>
    public static ItemsInfo mInstance;
    private static Action<string> ns;

    /// <summary>
    /// Sizes that Start and ClearAllList pad the lists to; wearTotal must cover indexes 0–11, which
    /// AutoAdd and GetCompareItem write and read directly.
    /// </summary>
    public int wearTotal = 12;
    public int equipmentTotal = 100;
    public int stoneTotal = 100;
    private int emailTotal = 1;

    /// <summary>
    /// Static, so the contents outlive any one ItemsInfo component and are shared by every
    /// instance.
    /// </summary>
    public static List<StorageItem> items_Equipment = new List<StorageItem>();
    public static List<StorageItem> items_Stone = new List<StorageItem>();
    public static List<StorageItem> items_Wear = new List<StorageItem>();
    public static List<StorageItem> items_Email = new List<StorageItem>();
    public static List<StorageItem> items_Marry1 = new List<StorageItem>();
    public static List<StorageItem> items_Marry2 = new List<StorageItem>();
    public static List<StorageItem> items_Marry3 = new List<StorageItem>();
    public static List<StorageItem> items_Marry4 = new List<StorageItem>();
    public static List<StorageItem> items_Recieved = new List<StorageItem>();

    void Start()
    {
        mInstance = this;
        // Only adds nulls up to the total, so a second Start keeps existing entries and never
        // shrinks a list that is already longer.
        while (items_Wear.Count < wearTotal)
        {
            items_Wear.Add(null);
        }

        while (items_Equipment.Count < equipmentTotal)
        {
            items_Equipment.Add(null);
        }

        while (items_Stone.Count < stoneTotal)
        {
            items_Stone.Add(null);
        }

        while (items_Email.Count < emailTotal)
        {
            items_Email.Add(null);
        }
    }

    /// <summary>
    /// 添加结婚道具
    /// </summary>
    /// <param name="ID">道具ID</param>
    /// <param name="ID_Type">物品类型ID</param>
    /// <param name="count">数量</param>
    /// <param name="iType">道具类型</param>
    public void AddMarryItemByID(int ID, int ID_Type, int count, int iType, int marryType)
    {
        // Built like any other item, but stored in a marriage list instead of going through
        // AutoAdd.
        StorageItem si = AddItem(ID, ID_Type, count, iType);
        // Wedding rings get an EffectiveTime of -5 rather than the 7 AddItem gives equipment.
        if (si.eType == EquipmentType.WeddingRing)
            si.EffectiveTime = -5;
        // marryType 1–4 picks the list; any other value builds the item but stores it nowhere.
        switch (marryType)
        {
            case 1:
                items_Marry1.Add(si);
                break;
            case 2:
                items_Marry2.Add(si);
                break;
            case 3:
                items_Marry3.Add(si);
                break;
            case 4:
                items_Marry4.Add(si);
                break;
            default:
                break;
        }
    }

    static void DeleteItem(StorageItem _si, List<StorageItem> _lsi)
    {
        // Removes the first matching entry and shifts later ones down, so the list holds one slot
        // fewer than its padded total.
        _lsi.Remove(_si);
    }

    /// <summary>
    /// Builds the item and places it; the item is returned even when AutoAdd finds no free slot,
    /// and is null for the double-experience book.
    /// </summary>
    public StorageItem AutoAddByID(int ID, int ID_Type, int count, int iType)
    {
        StorageItem si = AddItem(ID, ID_Type, count, iType);
        AutoAdd(si);
        return si;
    }

    /// <summary>
    /// Static, and touches no list. It fills the base fields, then copies data from the first
    /// matching row of the table for the item type; with no matching row those fields stay at their
    /// defaults.
    /// </summary>
    public static StorageItem AddItem(int ID, int ID_Type, int count, int iType)
    {
        StorageItem si = new StorageItem();
        si.Source = "backpack";
        si.ID = ID;
        si.ID_type = ID_Type;
        si.count = count;
        // -1 marks the item as not equipped, so AutoAdd sends it to a bag rather than a worn slot.
        si.EquipedOrNot = -1;
        // Enum.ToObject also accepts numbers with no named ItemType, and those end in the default
        // branch below.
        si.type = (ItemType)Enum.ToObject(typeof(ItemType), iType);
        switch (si.type)
        {
            case ItemType.Equip:
                si.level = 0;
                si.storagType = StorageType.Weapon;
                si.EffectiveTime = 7;

                // Only the first matching weapon row is used because of the break.
                foreach (var item in GetInfosFromWebServer.weapon.Where(p => p.ID == ID_Type))
                {
                    si.spriteName = item.IconName;
                    si.name = item.WeaponName;
                    // UnLockLevel is parsed from its text form, so a value that is not an integer
                    // throws here.
                    si.unlockLevel = int.Parse(item.UnLockLevel.ToString());
                    si.Meltable = item.Meltable.Value;
                    si.colorID = item.AllItemColorID;
                    si.eType = EquipmentType.Weapon;
                    si.Description = item.Description;
                    si.PowerUpAble = item.PowerUpAble.Value;
                    Manager.TaskManager.Trigger(0, si.colorID.ToString(), 20);
                    break;
                }
                {
                    // Depends on colorID having been set by the weapon loop above; without a match
                    // it stays 0 and looks up colour row 0.
                    foreach (var item in GetInfosFromWebServer.allItemColor.Where(p => p.ID == si.colorID))
                    {
                        si.maxLevel = item.MaxLevel.Value;
                        si.gemHole = item.GemHole.Value;
                        // The tint is stored as text such as "255&128&0", giving Color32(255, 128,
                        // 0, 255); a part above 255 or fewer than three parts makes byte.Parse or
                        // the indexing throw.
                        string[] iconColorValue = item.IconBackGroundColorTint.ToString().Split('&');
                        si.color = new Color32(byte.Parse(iconColorValue[0]), byte.Parse(iconColorValue[1]), byte.Parse(iconColorValue[2]), 255);
                        break;
                    }
                }

                // Runs last, after level, colour and gem data have been filled in.
                SmithyController.CalculateAblity(si);
                break;
            // Non-weapon gear is rewritten to ItemType.Equip, so AutoAdd and the equipment bag
            // treat it like a weapon; storagType Equipment is what still sets it apart.
            case ItemType.Equip_Other:
                si.level = 0;
                si.storagType = StorageType.Equipment;
                si.Source = "backpack";
                si.type = ItemType.Equip;
                si.EffectiveTime = 7;
                foreach (var item in GetInfosFromWebServer.equipment.Where(p => p.ID == ID_Type))
                {
                    si.spriteName = item.IconName;
                    si.name = item.EquipName;
                    si.unlockLevel = int.Parse(item.UnLockLevel.ToString());
                    si.Meltable = item.Meltable.Value;
                    si.colorID = item.AllItemColorID.Value;
                    // The equipment slot type is read as text, parsed to an int and turned into
                    // EquipmentType.
                    si.eType = (EquipmentType)Enum.ToObject(typeof(EquipmentType), int.Parse(item.EquipmentType.ToString()));
                    // Wedding rings get Source "shop" instead of "backpack".
                    if (si.eType == EquipmentType.WeddingRing)
                    {
                        si.Source = "shop";
                    }
                    si.Description = item.Description;
                    si.PowerUpAble = item.PowerUpAble.Value;
                    Manager.TaskManager.Trigger(0, si.colorID.ToString(), 20);
                    break;
                }
                {
                    foreach (var item in GetInfosFromWebServer.allItemColor.Where(p => p.ID == si.colorID))
                    {
                        si.maxLevel = item.MaxLevel.Value;
                        si.gemHole = item.GemHole.Value;
                        string[] iconColorValue = item.IconBackGroundColorTint.ToString().Split('&');
                        si.color = new Color32(byte.Parse(iconColorValue[0]), byte.Parse(iconColorValue[1]), byte.Parse(iconColorValue[2]), 255);
                        break;
                    }
                }

                SmithyController.CalculateAblity(si);
                break;
            // CombinWater, and ExplorsionSton below, both read their names and icons from the
            // functional-props table.
            case ItemType.CombinWater:
                si.storagType = StorageType.CombinWater;
                foreach (var item in GetInfosFromWebServer.functionalProps.Where(p => p.ID == ID_Type))
                {
                    si.name = item.FunctionalPropsName;
                    si.Meltable = item.Meltable;
                    si.spriteName = item.IconName;
                    si.Description = item.Description;
                    break;
                }
                break;
            case ItemType.PowerUpStone://升级石
                si.type = ItemType.PowerUpStone;
                si.storagType = StorageType.PowerUpStone;
                foreach (var item in GetInfosFromWebServer.powerUpStone.Where(p => p.ID == ID_Type))
                {
                    si.name = item.Name;
                    si.Meltable = item.Meltable.Value;
                    si.smeltRate = (float)item.MeltingRate.Value;
                    si.spriteName = item.IconName;
                    si.level = item.PowerUpStoneLevel.Value;
                    si.Description = item.Description;
                    break;
                }
                break;
            case ItemType.GemStone:
                si.type = ItemType.GemStone;
                si.storagType = StorageType.GemStone;
                foreach (var item in GetInfosFromWebServer.gemStone.Where(p => p.ID == ID_Type))
                {
                    si.name = item.GenStoneName;
                    si.Meltable = item.Meltable.Value;
                    si.smeltRate = (float)item.MeltingRate.Value;
                    si.spriteName = item.IconName;
                    si.Strength = item.Strength.Value;
                    si.Dexterity = item.Dexterity.Value;
                    si.Vitality = item.Vitality.Value;
                    si.Luck = item.Luck.Value;
                    si.Description = item.Description;
                    break;
                }
                break;
            case ItemType.ExplorsionSton:
                si.storagType = StorageType.ExplorsionSton;
                foreach (var item in GetInfosFromWebServer.functionalProps.Where(p => p.ID == ID_Type))
                {
                    si.name = item.FunctionalPropsName;
                    si.Meltable = item.Meltable;
                    si.spriteName = item.IconName;
                    si.Description = item.Description;
                    break;
                }
                break;
            case ItemType.CombinSton:
                si.storagType = StorageType.CombinSton;
                foreach (var item in GetInfosFromWebServer.urberStone.Where(p => p.ID == ID_Type))
                {
                    si.name = item.UrberStoneName;
                    si.Meltable = item.Meltable.Value;
                    si.smeltRate = (float)item.MeltingRate.Value;
                    si.spriteName = item.IconName;
                    si.Strength = (int)item.Strength.Value;
                    si.Dexterity = (int)item.Dexterity.Value;
                    si.Vitality = (int)item.Vitality.Value;
                    si.Luck = (int)item.Luck.Value;
                    si.Damage = (int)item.Damage.Value;
                    // The stat fields start at their defaults on this new item, so += leaves each
                    // one at the table value.
                    si.CriticalDamagePlus += (float)item.CriticalDamagePlus.Value;
                    si.CriticalRatePlus += (float)item.CriticalRatePlus.Value;
                    si.Drain += (float)item.Drain.Value;
                    si.AbsorbsDamage += (float)item.AbsorbsDamage.Value;
                    si.Description = item.Description;
                    break;
                }
                break;
            case ItemType.LuckCharm:
                si.storagType = StorageType.LuckCharm;
                // si.ID_type equals ID_Type here, so this matches on the same key as the other
                // branches.
                foreach (var item in GetInfosFromWebServer.luckCharm.Where(p => p.ID == si.ID_type))
                {
                    si.name = item.LuckCharmName;
                    si.Meltable = item.Meltable.Value;
                    si.smeltRate = (float)item.PlusRate.Value;
                    si.spriteName = item.IconName;
                    si.Description = item.Description;
                    break;
                }
                break;
            case ItemType.FunctionalProps://功能道具
                si.storagType = StorageType.FunctionalProps;
                // Uses List.Find rather than a loop, so the first row with this ID is taken.
                DB.Model.FunctionalProps fp = GetInfosFromWebServer.functionalProps.Find(r =>
                {
                    return r.ID == ID_Type;
                });
                si.name = fp.FunctionalPropsName;
                si.Meltable = fp.Meltable;
                si.spriteName = fp.IconName;
                si.Description = fp.Description;
                break;
            case ItemType.SpecialProps://特殊功能道具
                switch (ID_Type)
                {
                    case 1://双倍经验书
                        // The double-experience book yields no item. AddItem returns null and the
                        // effect is applied through the server call instead.
                        si = null;
                        Hashtable pass = new Hashtable();
                        pass.Add("PI", Manager.Player.ID);
                        pass.Add("H", count);
                        // The callback runs when the server answers, after AddItem has already
                        // returned null.
                        Manager.WebServer.LoadDBCode("Player", "AddDoubleExp", pass, val =>
                        {
                            // TimeSpan.Parse reads text such as "1.02:03:04" as 1 day, 2 hours, 3
                            // minutes and 4 seconds, which becomes the remaining double-experience
                            // time.
                            TimeSpan ts = TimeSpan.Parse(val);
                            GameTimer.mInstance.SetDoubleExpTime(ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
                            GameTimer.mInstance.BeginDoubleExpTimer();
                        });
                        break;
                    default:
                        si.storagType = StorageType.SpecialProps;
                        DB.Model.SpecialProps sp = GetInfosFromWebServer.specialProps.Find(r =>
                        {
                            return r.ID == ID_Type;
                        });
                        si.name = sp.SpecialPropsName;
                        si.Meltable = sp.Meltable.Value;
                        si.spriteName = sp.IconName;
                        si.Description = sp.Description;
                        break;
                }
                break;
            default:
                // Unhandled types are still returned, holding only the base fields set above.
                print("物体类型未添加");
                break;
        }
        return si;
    }

    /// <summary>
    /// 自动添加道具
    /// </summary>
    /// <param name="si">需要添加的道具</param>
    public void AutoAdd(StorageItem si)
    {
        // Null comes from the double-experience book, which has nothing to store.
        if (si == null)
        {
            return;
        }
        //如果道具是装备，并且已经装备
        if (si.type == ItemType.Equip && si.EquipedOrNot == 1)
        {
            // Worn gear goes straight into its fixed slot and replaces whatever was there; an
            // equipment type not listed here is dropped.
            switch (si.eType)
            {
                case EquipmentType.HelMet:
                    items_Wear[0] = si;
                    break;
                case EquipmentType.HandGuard:
                    items_Wear[1] = si;
                    break;
                case EquipmentType.Ring:
                    // A first ring takes slot 2; while slot 2 is filled, each later ring
                    // overwrites slot 3.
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

            // Returning here keeps a worn item from also taking a bag slot.
            return;
        }

        // Everything other than ItemType.Equip, which includes the rewritten Equip_Other, goes to
        // the stone bag.
        int pos = 0;
        switch (si.type)
        {
            case ItemType.Equip:
                pos = CheckSameNull(si, items_Equipment);
                // -1 means the bag has no same-name stack and no empty slot, and the item is not
                // stored.
                if (pos != -1)
                {
                    SetItem(si, items_Equipment, pos);
                }
                break;
            default:
                pos = CheckSameNull(si, items_Stone);
                if (pos != -1)
                {
                    SetItem(si, items_Stone, pos);
                }
                break;
        }
    }

    /// <summary>
    /// 检查相同项和是否为NULL
    /// </summary>
    /// <param name="si"></param>
    /// <param name="ls"></param>
    /// <returns></returns>
    int CheckSameNull(StorageItem si, List<StorageItem> ls)
    {
        // flag holds the first empty slot, flag2 the first same-name stack; -1 means none found.
        int flag = -1;
        int flag2 = -1;
        // The loop stops at the first same-name match, so a stack wins over an earlier empty slot.
        // For example, adding B to [A, null, B] returns 2, not 1. Equipment never stacks, because
        // of the type check.
        for (int i = 0; i < ls.Count; i++)
        {
            //检查相同
            if (ls[i] != null && si.name == ls[i].name && si.type != ItemType.Equip)
            {
                flag2 = i;
                break;
            }
            //检查NULL
            if (ls[i] == null && flag == -1)
            {
                flag = i;
            }
        }

        // A stack is preferred to an empty slot, and -1 is returned only when neither exists.
        if (flag2 != -1)
        {
            return flag2;
        }
        else if (flag != -1)
        {
            return flag;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// 增加同类放入背包
    /// </summary>
    /// <param name="si">需要添加的道具</param>
    /// <param name="ls">背包list</param>
    /// <param name="pos">放置在背包pos位置</param>
    public void SetItem(StorageItem si, List<StorageItem> ls, int pos)
    {
        // pos must be a valid index. An empty slot takes the object itself; otherwise only the
        // count is added to the existing stack and si is not kept.
        if (ls[pos] == null)
        {
            ls[pos] = si;
        }
        else
        {
            ls[pos].count += si.count;
        }
    }

    /// <summary>
    /// 清除背包(包括UI)
    /// </summary>
    public void ClearAllList()
    {
        // Only the equipment, stone and worn lists are reset; mail and marriage lists keep their
        // contents.
        items_Equipment.Clear();
        items_Stone.Clear();
        //穿戴数据清除
        items_Wear.Clear();
        //穿戴数据重新初始化
        while (items_Wear.Count < wearTotal)
        {
            items_Wear.Add(null);
        }
        //随身背包数据重新初始化
        while (items_Equipment.Count < equipmentTotal)
        {
            items_Equipment.Add(null);
        }

        while (items_Stone.Count < stoneTotal)
        {
            items_Stone.Add(null);
        }
    }

    /// <summary>
    /// 查找对比装备
    /// </summary>
    /// <param name="si">需要穿戴的装备</param>
    /// <returns>对比装备(可能是空物体，只有类型，类型不匹配的时候)</returns>
    public StorageItem GetCompareItem(StorageItem si)
    {
        // Chooses the worn slot with the same mapping AutoAdd uses for equipped gear.
        StorageItem si2 = null;
        switch (si.eType)
        {
            case EquipmentType.HelMet:
                si2 = items_Wear[0];
                break;
            case EquipmentType.HandGuard:
                si2 = items_Wear[1];
                break;
            case EquipmentType.Ring:
                // If slot 2 is empty, that empty slot is returned and turned into a placeholder
                // below; otherwise the item is compared against slot 3.
                if (items_Wear[2] == null)
                {
                    si2 = items_Wear[2];
                }
                else
                {
                    si2 = items_Wear[3];
                }
                break;
            case EquipmentType.Cloth:
                si2 = items_Wear[4];
                break;
            case EquipmentType.Shoes:
                si2 = items_Wear[5];
                break;
            case EquipmentType.Necklace:
                si2 = items_Wear[6];
                break;
            case EquipmentType.Ornament:
                si2 = items_Wear[7];
                break;
            case EquipmentType.Weapon:
                si2 = items_Wear[8];
                break;
            case EquipmentType.SecondWeapon:
                si2 = items_Wear[9];
                break;
            case EquipmentType.Fashion:
                si2 = items_Wear[10];
                break;
            case EquipmentType.WeddingRing:
                si2 = items_Wear[11];
                break;
        }

        // Callers never get null: an empty slot or an unlisted type gives a blank item carrying
        // only the equipment type.
        if (si2 == null)
        {
            si2 = new StorageItem();
            si2.eType = si.eType;
        }

        return si2;
    }
}
