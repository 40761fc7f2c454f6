/*
 * Requests robot player records from the web server one at a time, turns each reply into equipment
 * items and stats, and packs the result into a 20-slot object array. The static AddRobot goes
 * through the instance set in Awake to GetRobot. GetRobot clears the shared storage_Wear slots and
 * starts a chain in which each server callback builds one robot and then sends the next request
 * until the count runs out. Equipment from each reply is placed into storage_Wear by AutoAdd, and
 * that list feeds the avatar sprite and particle data, so it is reset between robots. Finished
 * robots are kept in robot_list and passed to LittleRoomController; group 0 robots are also
 * spawned through Photon, and ClearByGroup and Clear remove them again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DB.Model;
using JsonFx.Json;
using System;

/// <summary>
/// Holds one robot's data as the 20-slot array built in GetOneRobot; slot 17 holds the group as a
/// boxed int, which ClearByGroup reads.
/// </summary>
public class Robot
{
    public object[] objs = new object[20];
}


public class RobotManager : MonoBehaviour 
{

    /// <summary>
    /// Set in Awake; the static AddRobot does nothing while it is still null.
    /// </summary>
    public static RobotManager mInstance;

    /// <summary>
    /// Shared worn-equipment slots, index 0 to 11 as assigned in AutoAdd, with rings at 2 and 3.
    /// Start pads the list to 12 null entries, which AutoAdd needs before any robot is built, and
    /// it is nulled between robots so each avatar reflects only its own gear.
    /// </summary>
    public List<StorageItem> storage_Wear = new List<StorageItem>();

    public List<Robot> robot_list = new List<Robot>();

	// Use this for initialization
    void Awake()
    {
        mInstance = this;
    }

   

	void Start () 
   {
         // Pads only up to 12 entries; entries already present are kept.
         while (storage_Wear.Count < 12) { storage_Wear.Add(null); }
	}
	
    /// <summary>
    /// Nulls every slot but keeps the count, so AutoAdd's fixed indices stay valid.
    /// </summary>
    void SetNull()
    {
        for (int i = 0; i < storage_Wear.Count; i++)
        {
            storage_Wear[i] = null;
        }
    }


    /// <summary>
    /// 房间中增加假人
    /// </summary>
    /// <param name="_group">假人组别</param>
    /// <param name="_count">假人数量</param>
    public static void AddRobot(int _group,int _count)
    {
        if (mInstance != null)
        {
            mInstance.AddR(_group, _count);
        }
    }

    void AddR(int  _group ,int _count)
    {
        // The local player's ID is sent as the request key PI for every robot in the chain.
        GetRobot(Manager.Player.ID, _group, _count);
    }

    public void GetRobot(int _id,int _group,int _count)
    {
        SetNull();
        Hashtable ht = new Hashtable();
        ht.Add("PI", _id);
        // Starts at position 0. The chain always makes at least one request, even when _count is
        // zero or negative, because the count is only checked after a robot is built.
        GetOneRobot(ht, 0, _group, _count);
     
    }

    /// <summary>
    /// 根据组别清除假人
    /// </summary>
    /// <param name="_group">组别</param>
    public void ClearByGroup(int _group)
    {
        List<Robot> robots = new List<Robot>();
        // Matches are collected first and removed in a second pass, since removing from robot_list
        // inside its own foreach would throw.
        foreach (Robot _r in robot_list)
        {
            // Unboxing needs slot 17 to hold an int, which GetOneRobot always stores there.
            if ((int)_r.objs[17] == _group)
            {
                robots.Add(_r);
            }
        }
        foreach (Robot _r in robots)
        {
            robot_list.Remove(_r);
        }
    }

    public void Clear()
    {
        robot_list.Clear();
    }

    void GetOneRobot(Hashtable _ht, int _position, int _group, int _count)
    {
        // The callback runs when the server replies, so each robot is built asynchronously. The
        // next request is only sent from inside this callback, which keeps requests strictly one
        // after another.
        Manager.WebServer.LoadDBCode("Object", "GetRobots", _ht, delegate(string val)
        {
            // Group 1 robots are always built, and group 0 robots only before the room's game has
            // begun. When neither holds, the reply is dropped and the chain ends, so no further
            // robots are requested.
            if (_group == 1 || (_group == 0  && !LittleRoomController.mInstance.isGemeBegin))
            {
                Hashtable hts = new Hashtable();
                Hashtable ht = new Hashtable();
                // These defaults stay in effect when the reply has no D entry: no name, level 1,
                // ID 1 and female.
                string name = null;
                string spriteName = string.Empty;
                int level = 1;
                int ID = 1;
                string sex = "F";
                int AvatarID = 0;
                int MOBNum = 0;
                int DEX = 0;
                float CriticalStrikeRatio = 0;
                int HP = 0;
                float DAM = 0;
                float AD = 0;
                Debug.Log("1----------------------" + val);
                Dictionary<string, object> dic;
                // A reply that fails to parse shows a tip and ends the chain; a reply that parses
                // to something other than an object ends it without a tip.
                try
                {
                    dic = JsonReader.Deserialize(val) as Dictionary<string, object>;
                }
                catch (Exception)
                {
                    TextTip.mInstance.Show("数据解析出错!");
                    return;
                }
                if (dic == null) { return; }
                if (dic.ContainsKey("E"))
                {
                    // E entries are looked up in the equipment table; W entries below follow the
                    // same steps against the weapon table.
                    Dictionary<string, object>[] Es = dic["E"] as Dictionary<string, object>[];
                    for (int i = 0; i < Es.Length; i++)
                    {
                        StorageItem item = new StorageItem();
                        item.level = int.Parse(Es[i]["IL"].ToString());
                        item.gemsAttached = Es[i]["GSA"].ToString();
                        item.EffectiveTime = int.Parse(Es[i]["ETR"].ToString());
                        item.ID_type = int.Parse(Es[i]["EI"].ToString());
                        item.urberStoneAttached = Es[i]["USA"].ToString();
                        item.count = 1;
                        item.EquipedOrNot = 1;
                        item.type = ItemType.Equip;
                        // Only the first match is used because of the break. With no match the
                        // item keeps its defaults, including colorID, which then drives the color
                        // lookup.
                        var list = from p in GetInfosFromWebServer.equipment
                                   where p.ID == item.ID_type
                                   select p;
                        foreach (Equipment _equ in list)
                        {
                            item.spriteName = _equ.IconName;
                            item.name = _equ.EquipName;
                            item.unlockLevel = int.Parse(_equ.UnLockLevel.ToString());
                            item.Meltable = (int)_equ.Meltable;
                            item.colorID = (int)_equ.AllItemColorID;
                            // The server's number is converted by value, so it must equal the
                            // matching EquipmentType's numeric value.
                            item.eType = (EquipmentType)Enum.ToObject(typeof(EquipmentType), int.Parse(_equ.EquipmentType.ToString()));
                            break;
                        }

                        var list1 = from p in GetInfosFromWebServer.allItemColor
                                    where p.ID == item.colorID
                                    select p;
                        foreach (AllItemColor _aic in list1)
                        {
                            item.maxLevel = (int)_aic.MaxLevel;
                            item.gemHole = (int)_aic.GemHole;
                            
                            // The tint is stored as red&green&blue; for example "200&120&40" gives
                            // Color32(200,120,40,255). Alpha is always 255.
                            string[] array = _aic.IconBackGroundColorTint.ToString().Split('&');
                            item.color = new Color32(Byte.Parse(array[0]), Byte.Parse(array[1]), Byte.Parse(array[2]), 255);
                            break;
                        }
                        // Stats are computed before the item is worn, and then AutoAdd places it
                        // by type.
                        SmithyController.CalculateAblity(item);
                        AutoAdd(item, storage_Wear);
                    }

                }

                if (dic.ContainsKey("W"))
                {
                    Dictionary<string, object>[] Ws = dic["W"] as Dictionary<string, object>[];
                    for (int i = 0; i < Ws.Length; i++)
                    {
                        StorageItem item = new StorageItem();
                        item.level = int.Parse(Ws[i]["IL"].ToString());
                        item.gemsAttached = Ws[i]["GSA"].ToString();
                        item.EffectiveTime = int.Parse(Ws[i]["ETR"].ToString());
                        item.ID_type = int.Parse(Ws[i]["EI"].ToString());
                        item.urberStoneAttached = Ws[i]["USA"].ToString();
                        item.count = 1;
                        item.EquipedOrNot = 1;
                        item.type = ItemType.Equip;
                        var list = from p in GetInfosFromWebServer.weapon
                                   where p.ID == item.ID_type
                                   select p;
                        foreach (Weapon _wea in list)
                        {
                            item.spriteName = _wea.IconName;
                            item.name = _wea.WeaponName;
                            item.unlockLevel = int.Parse(_wea.UnLockLevel.ToString());
                            item.Meltable = (int)_wea.Meltable;
                            item.colorID = (int)_wea.AllItemColorID;
                            // Weapons are always slotted as Weapon, which is index 8, and never as
                            // SecondWeapon.
                            item.eType = EquipmentType.Weapon;
                            break;
                        }

                        var list1 = from p in GetInfosFromWebServer.allItemColor
                                    where p.ID == item.colorID
                                    select p;
                        foreach (AllItemColor _aic in list1)
                        {
                            item.maxLevel = (int)_aic.MaxLevel;
                            item.gemHole = (int)_aic.GemHole;
                            string[] array = _aic.IconBackGroundColorTint.ToString().Split('&');
                            item.color = new Color32(Byte.Parse(array[0]), Byte.Parse(array[1]), Byte.Parse(array[2]), 255);
                            break;
                        }
                        SmithyController.CalculateAblity(item);
                        AutoAdd(item, storage_Wear);
                    }
                }
                if (dic.ContainsKey("D"))
                {
                    Dictionary<string, object>[] dics = dic["D"] as Dictionary<string, object>[];
                    // If several D entries come back, each overwrites the previous one, so the
                    // robot takes the last entry's values.
                    for (int i = 0; i < dics.Length; i++)
                    {
                        // The name is altered by ReName, so the name shown differs from the one
                        // the server sent.
                        name = ReName(dics[i]["NN"].ToString());
                        level = int.Parse(dics[i]["UL"].ToString());
                        // The ID is negated, so 57 becomes -57.
                        ID = -int.Parse(dics[i]["ID"].ToString());
                        // Only a UG of "0" maps to female; any other value maps to male.
                        if (dics[i]["UG"].ToString() == "0")
                        {
                            sex = "F";
                        }
                        else
                        {
                            sex = "M";
                        }
                        MOBNum = int.Parse(dics[i]["MOB"].ToString());
                        DEX = int.Parse(dics[i]["DEX"].ToString());
                        CriticalStrikeRatio = float.Parse(dics[i]["CR"].ToString());
                        HP = int.Parse(dics[i]["HP"].ToString());
                        DAM = float.Parse(dics[i]["DAM"].ToString());
                        AD = float.Parse(dics[i]["AD"].ToString());
                    }

                }
                // hts and ht start empty and are filled from storage_Wear. GetAvartarHas returns
                // "sprite&avatarID", which is split here into slots 1 and 18. Without the
                // controller, the sprite stays empty and AvatarID stays 0.
                if (AvartarController.mInstance != null)
                {
                    AvartarController.InitialAvartarHas(hts, ht);
                    string _str = AvartarController.mInstance.GetAvartarHas(storage_Wear, hts, ht);
                    string[] strArray = _str.Split('&');
                    spriteName = strArray[0];
                    AvatarID = int.Parse(strArray[1]);
                }
                #region "Objects"
                // Slot layout read by index: 0 sex, 1 sprite, 2 and 3 the avatar tables, 4 name, 5
                // level, 6 the player's Sociaty, 7 ID, 8 position, 9 weapon sprite, 10 helm plus
                // sex, 11 to 16 stats, 17 group, 18 avatar ID, 19 particle string.
                object[] objs = new object[20];
                objs[0] = sex;
                objs[1] = spriteName;
                objs[2] = hts;
                objs[3] = ht;
                objs[4] = name;
                objs[5] = (int)level;
                objs[6] = Manager.Player.Sociaty;
                objs[7] = (int)ID;
                // Group 0 asks the room for a position, while group 1 uses its order in the chain
                // (0, 1, 2 and so on). Any other group leaves slot 8 null.
                if (_group == 0) { objs[8] = (int)LittleRoomController.mInstance.RequestPosition(); }
                else if (_group == 1) {objs[8] = (int)_position; }
                Robot _r = new Robot();
                objs[9] = AvartarController.mInstance.WeaponGetSprite(hts);
                // For example, a Helm entry "H3" with sex "M" gives "H3_M".
                objs[10] = (string)ht["Helm"] + "_" + sex;
                objs[11] = (int)MOBNum;
                objs[12] = (int)DEX;
                objs[13] = (float)CriticalStrikeRatio;
                objs[14] = (int)HP;
                objs[15] = (float)DAM;
                objs[16] = (float)AD;
                objs[17] = (int)_group;
                objs[18] = (int)AvatarID;
                objs[19] = AvartarController.GetParticalString(storage_Wear); 
                if (_group == 0)
                {
                    // Only group 0 robots are spawned on the network here; both groups are kept in
                    // robot_list and passed to NoticeAddRobot.
                    InstantiateRobot(objs);
                }
                _r.objs = objs;
                robot_list.Add(_r);

                if (LittleRoomController.mInstance != null)
                {
                    LittleRoomController.mInstance.NoticeAddRobot(objs);
                }
                #endregion
                // With _count 3, after the first robot _count is 2 and the position is 1, so
                // another request follows. After the third robot _count reaches 0, and for group 1
                // RobotLoadOver runs once.
                _count--;
                _position++;
                if (_count > 0)
                {
                    SetNull();
                    // The same request table holding PI is reused for every robot in the chain.
                    GetOneRobot(_ht, _position, _group, _count);
                }
                if (_count == 0 && _group == 1)
                {
                    LittleRoomController.mInstance.RobotLoadOver();
                }
            }
        });
    }
    void InstantiateRobot(object[] _objs)
    {
        print("InstantiateRobot" + Time.time);
        if (LittleRoomController.mInstance)
        {
            // The request flag is cleared before spawning. The robot data travels as Photon
            // instantiation data on a scene object placed at this manager's position.
            LittleRoomController.mInstance.isRequestRobot = false;
            PhotonNetwork.InstantiateSceneObject("RoomShow", transform.position, Quaternion.identity, 0, _objs);
        }
    }

    /// <summary>
    /// 角色自动穿装备（属于Manager性质）
    /// </summary> 
    /// <param name="items_Wear"></param>
    public void AutoAdd(StorageItem si, List<StorageItem> items_Wear)
    {
        //是装备
        if (si.type == ItemType.Equip && si.EquipedOrNot == 1)
        {
            // Each type has a fixed slot, so a later item of the same type replaces an earlier
            // one.
            switch (si.eType)
            {
                case EquipmentType.HelMet:
                    items_Wear[0] = si;
                    break;
                case EquipmentType.HandGuard:
                    items_Wear[1] = si;
                    break;
                case EquipmentType.Ring:
                    // The first ring fills slot 2; every later ring goes to slot 3 and replaces
                    // any ring already there.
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
                // Types not listed are not worn.
                default: break;
            }
        }
    }

    string ReName(string _s)
    {
        string str = null;
        string[] sss = new string[]{
        "Ё","Б","Г","Д","Е","Ж","З","И","Й","К","Л","Ф","У","Ц","Ч","Ш",
            "Щ","Ъ","Ы","Э","Ю","Я","а","б","в","г","д","ж","з","и","й","к",
            "л","ф","ц","ч","ш","щ","ъ","ы","ю","я","ѐ","$","&","÷","ˇ","ˉ","￤","￥","￦","Γ","Δ","Θ","Ξ",
        "Π","Υ","Φ","Ψ","Ω","α","β","γ","δ","ε","δ","ε","ζ",
        "η","θ","ι","κ","λ","μ","π","ξ","ζ","η","υ","θ","ψ","ω",
        "┡","┢","┣","◇","◆","┫","◀","▽","▼","►","〆",
        "╘","╗","╖","╕","▕","╔","╓"
         };
        char[] array = _s.ToCharArray();
        // Names longer than two characters get one random character replaced from the table. With
        // even odds a second one is replaced too, since Range(0, 2) returns 0 or 1, and both picks
        // may hit the same index. Shorter names keep their text and get one table character
        // appended, so "Al" becomes "Al" plus one table character.
        if (array.Length > 2)
        {
            // char.Parse works here because every table entry is a single character.
            array[UnityEngine.Random.Range(0, array.Length)] = char.Parse(sss[UnityEngine.Random.Range(0, sss.Length)]);
            if (UnityEngine.Random.Range(0, 2) == 1)
            {
                array[UnityEngine.Random.Range(0, array.Length)] = char.Parse(sss[UnityEngine.Random.Range(0, sss.Length)]);
            }
            foreach (char _c in array)
            {
                str += _c.ToString();
            }
        }
        else
        {
            str = _s + sss[UnityEngine.Random.Range(0, sss.Length)];
        }
        return str;
    }
}
