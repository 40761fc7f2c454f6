/*
 * Plain data record for one inventory item. It holds identity, type, display data, level, stack
 * count, attached gems and rune, base stats, bonus stats filled by
 * SmithyController.CalculateAblity, and the storage position the item occupies. CopyItemByCount
 * makes this instance a copy of another with a new count.
 */
using UnityEngine;

public class StorageItem
{
	public string name;
	
	public int pos;	
	
	public int ID;

    public int ID_type;

    public ItemType type;

    public EquipmentType eType = EquipmentType.Other;

    public StorageType storagType;

    public int colorID = -1;



    public Color32 color;

    public int W_E_Type;

    public string spriteName;

    public int level;

    public int Price;

    public int count = 1;

    public int maxLevel = 100;
	

    public int unlockLevel = -1;
	
	public int gemHole;
	
	/// <summary>
	/// Six '&amp;'-separated gem IDs, where "0" marks an empty entry that CalculateAblity skips.
	/// </summary>
	public string gemsAttached = "0&0&0&0&0&0";
	
	/// <summary>
	/// A single rune ID; "0" means none is attached.
	/// </summary>
	public string urberStoneAttached = "0";
	
	public float smeltRate;
	
	public string Source;
	
	public string Description;
	
	public int EffectiveTime;
	
	
    public int EquipedOrNot = -1;

    public int Meltable;

    public int PowerUpAble;

    public int Strength;

    public int Dexterity;

    public int Vitality;

    public int Luck;

    public int StrengthAdd;

    public int DexterityAdd;

    public int VitalityAdd;

    public int LuckAdd;

    public float CriticalRatePlus;
	
	public float CriticalDamagePlus;
	
	public float Drain;
	
	public float AbsorbsDamage;
	
	public float Damage ;
	
	public float Damage_UrberStone;
	
	public float Defence;


    /// <summary>
    /// Index into the owning Storage's items and solts, used directly by SellItem and
    /// ItemDateChange; the default is -1.
    /// </summary>
    public int SoltPosition=-1;

    public Storage CurrentStorage;
    public StorageSlot CurrentSlot;


    /// <summary>
    /// Overwrites this instance with the fields of s assigned below, using _count instead of
    /// s.count, and returns this so it can be chained after new StorageItem(). Price and gemHole
    /// are not copied. CurrentStorage and CurrentSlot end up referring to the same objects as in s.
    /// </summary>
    public StorageItem CopyItemByCount(StorageItem s, int _count)
    {

        name = s.name;

        pos = s.pos;

        ID = s.ID;

        ID_type = s.ID_type;

        type = s.type;

        eType = s.eType;

        storagType = s.storagType;

        colorID = s.colorID;

        color = s.color;

        W_E_Type = s.W_E_Type;

        spriteName = s.spriteName;

        level = s.level;

        count = _count;

        maxLevel = s.maxLevel;

		smeltRate = s.smeltRate;

        Debug.Log(s.unlockLevel);

        unlockLevel = s.unlockLevel;
		
		gemsAttached = s.gemsAttached;
		
		urberStoneAttached = s.urberStoneAttached;

        EquipedOrNot = s.EquipedOrNot;
		
		Source=s.Source;

		Description=s.Description;
		
		EffectiveTime=s.EffectiveTime;

        Meltable = s.Meltable;

        PowerUpAble = s.PowerUpAble;

        Strength = s.Strength;

        Dexterity = s.Dexterity;

        Vitality = s.Vitality;

        Luck = s.Luck;

        StrengthAdd = s.StrengthAdd;

        DexterityAdd = s.DexterityAdd;

        VitalityAdd = s.VitalityAdd;

        LuckAdd = s.LuckAdd;

        CriticalRatePlus = s.CriticalRatePlus;

        CriticalDamagePlus = s.CriticalDamagePlus;

        Drain = s.Drain;

        AbsorbsDamage = s.AbsorbsDamage;

        Damage = s.Damage;

        Damage_UrberStone = s.Damage_UrberStone;

        Defence = s.Defence;

        SoltPosition = s.SoltPosition;

        CurrentStorage = s.CurrentStorage;

        CurrentSlot = s.CurrentSlot;
        return this;
    }
	
}
