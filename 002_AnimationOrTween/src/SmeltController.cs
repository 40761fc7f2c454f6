/*
 * Runs a smelting panel that takes four items from a Storage's first four slots and turns them
 * into one result item. OnItemChange watches the slots, and once four are filled, CheckRate sets
 * rate, which drives two sliders and a label. A click prices the smelt with MoneyCost, which reads
 * rate, and opens the count panel. OnCountPanelFinish then posts the four item IDs to the web
 * server and handles the reply. The static StorageSlot.storageSlotLock is taken on click and
 * released on cancel, on too little gold or when the reply is handled, so only one smelt runs at a
 * time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using DB.Model;
using System;

public class SmeltController : MonoBehaviour
{
    /// <summary>
    /// Cached from this GameObject in Start. Slots 0 to 3 hold the inputs and slot 4 receives the
    /// smelted result.
    /// </summary>
    Storage storage;
    public UILabel label_Rate;
    /// <summary>
    /// Set in Start to the last started instance, so it is null before any Start has run.
    /// </summary>
    public static SmeltController mInstance;

    /// <summary>
    /// Name of the last non-null slot item that OnItemChange saw, in slot order.
    /// </summary>
    public string cName;
    /// <summary>
    /// Type of the last non-null slot item. It falls back to All when every slot is empty or after
    /// a successful smelt, and CheckRate uses it to choose its formula.
    /// </summary>
    public ItemType currentType = ItemType.All;
    /// <summary>
    /// Cost worked out at click time and kept so the server callback deducts exactly the amount
    /// that was shown in the count panel.
    /// </summary>
    int smeltMoney;
    float _rate;
    /// <summary>
    /// Setting this also redraws the UI. aheadSlider shows the base rate and backSlider shows the
    /// base plus the VIP and guild smithy bonuses. For example, a value of 0.3 with bonuses of 0.05
    /// and 0.1 puts the back slider at 0.45, and the label reads about 30%+15%=45% after rounding
    /// each part to four decimals and scaling by 100. A value of exactly 0 skips the bonuses and
    /// shows 0% for all three parts.
    /// </summary>
    public float rate
    {
        get
        {
            return _rate;
        }
        set
        {
            _rate = value;
            if (value == 0)
            {
                backSlider.sliderValue = 0;
                aheadSlider.sliderValue = 0;
                label_Rate.text = "0%" + "+" + "0%" + "=" + "0%";
            }
            else
            {
                aheadSlider.sliderValue = value;
                backSlider.sliderValue = value + BaseAttributes.VIPMeltingPlusRate + Manager.Player.SociatySkillPlus.SmithyPlus;
                label_Rate.text = Math.Round((value), 4) * 100 + "%" + "+" + Math.Round((BaseAttributes.VIPMeltingPlusRate + Manager.Player.SociatySkillPlus.SmithyPlus), 4) * 100 + "%" + "=" + Math.Round((value + BaseAttributes.VIPMeltingPlusRate + Manager.Player.SociatySkillPlus.SmithyPlus), 4) * 100 + "%";
            }
        }
    }

    public UIButton button;
    public UILabel sprite_ButtonBack;

    public UISlider backSlider;
    public UISlider aheadSlider;

    public UILabel label_vip;

    /// <summary>
    /// The rate is reset first so both sliders and the label start at zero. The button is wired
    /// only if one is assigned, but SetButton and later code use it without that check. label_vip
    /// shows the combined VIP and smithy bonus as a percentage.
    /// </summary>
    void Start()
    {
        rate = 0;
        mInstance = this;
        storage = transform.GetComponent<Storage>();
        transform.GetComponent<Storage>().onItemChange += OnItemChange;
        if (button)
        {
            UIEventListener.Get(button.gameObject).onClick += SmeltButtonClick;
        }
        SetButton(false);
        label_vip.text = Math.Round((BaseAttributes.VIPMeltingPlusRate + Manager.Player.SociatySkillPlus.SmithyPlus), 4) * 100 + "%";
    }

    /// <summary>
    /// Enables or disables the smelt button and tints its label, white when the button can be used
    /// and gray when it cannot.
    /// </summary>
    void SetButton(bool isAble)
    {
        if (isAble == true)
        {
            button.isEnabled = true;
            sprite_ButtonBack.color = Color.white;
        }
        else
        {

            button.isEnabled = false;
            sprite_ButtonBack.color = Color.gray;
        }
    }

    /// <summary>
    /// Prices a smelt from slot 0's item and the current rate, so CheckRate must have run first.
    /// Both branches read an '&amp;'-separated parameter string from a server formula row. The
    /// float result is truncated toward zero by the int cast.
    /// </summary>
    int MoneyCost()
    {
        int result = 0;

        // For equipment, the base is the TotalIncome of the player-level-growth row whose ID is
        // unlockLevel + colorID - 1.
        if (storage.items[0].type == ItemType.Equip)
        {
            result = 0;
            var playerLevelGrowthTemp = GetInfosFromWebServer.playerLevelGrowth.Find(r => { return r.ID == storage.items[0].unlockLevel + storage.items[0].colorID - 1; });
            result = int.Parse(playerLevelGrowthTemp.TotalIncome.ToString());

            {
                var formula = GetInfosFromWebServer.formulas.Find(r => { return r.ID == 5; });
                string formula1 = null;
                formula1 = formula.FKW;

                print(formula1);

                // Formula 5 must supply at least nine fields, A, unlocklevel and B through H, in
                // that order. Too few fields throws an IndexOutOfRangeException.
                string[] formula1_cut = formula1.Split('&');

                print(formula1_cut.Length);


                float A = float.Parse(formula1_cut[0]);
                float unlocklevel = float.Parse(formula1_cut[1]);
                float B = float.Parse(formula1_cut[2]);
                float C = float.Parse(formula1_cut[3]);
                float D = float.Parse(formula1_cut[4]);
                float E = float.Parse(formula1_cut[5]);
                float F = float.Parse(formula1_cut[6]);
                float G = float.Parse(formula1_cut[7]);
                float H = float.Parse(formula1_cut[8]);

                // cost = base * A^(unlockLevel + colorID - unlocklevel) * B * C * rate / D^(E -
                // colorID) / F + (unlockLevel + colorID - G) * H. Because of the rate factor, a
                // higher success rate makes the smelt cost more.
                float smeltcost = result * Mathf.Pow(A, storage.items[0].unlockLevel + storage.items[0].colorID - unlocklevel) * B * C * rate / Mathf.Pow(D, E - storage.items[0].colorID) / F + (storage.items[0].unlockLevel + storage.items[0].colorID - G) * H;

                print("SmeltCost:" + smeltcost + "+" + (int)smeltcost);
                return (int)smeltcost;
            }
        }
        else
        {
            // For non-equipment items, formula 6 gives four fields, and cost = A * B * C^(D /
            // smeltRate) using slot 0's smeltRate. For example, with A=10, B=2, C=2, D=1 and a
            // smeltRate of 0.5, the cost is 10 * 2 * 2^2 = 80.
            var formula = GetInfosFromWebServer.formulas.Find(r => { return r.ID == 6; });
            string formula1 = null;
            formula1 = formula.FKW;

            string[] formula1_cut = formula1.Split('&');




            float A = float.Parse(formula1_cut[0]);
            float B = float.Parse(formula1_cut[1]);
            float C = float.Parse(formula1_cut[2]);
            float D = float.Parse(formula1_cut[3]);

            float smeltcost = A * B * Mathf.Pow(C, D / storage.items[0].smeltRate);

            print(smeltcost + "+" + (int)smeltcost);
            return (int)smeltcost;


        }
    }

    /// <summary>
    /// Returns at once while another smelt holds the lock. Otherwise it takes the lock and opens
    /// the count panel with slot 0's icon, this GameObject and the cost. When gold is too low it
    /// shows a tip and releases the lock, because no panel will come back to release it.
    /// </summary>
    void SmeltButtonClick(GameObject go)
    {
        if (StorageSlot.storageSlotLock)
        {
            return;
        }
        StorageSlot.storageSlotLock = true;
        smeltMoney = MoneyCost();
        if (BaseAttributes.Gold >= smeltMoney)
        {
            CountPanelController.Show(AtlasManager.GetIconAtlas(), storage.items[0].spriteName, gameObject, smeltMoney);
        }
        else
        {
            TextTip.mInstance.Show("金币不足!");
            StorageSlot.storageSlotLock = false;
        }
       
    }

    /// <summary>
    /// Handles the count panel's result. A count of 0 means cancel, so only the lock is released.
    /// Any other count starts the waiting effects, disables the button and sends the request. The
    /// lock stays held until the server callback ends.
    /// </summary>
    void OnCountPanelFinish()
    {

        
           
        if (CountPanelController.currentCount == 0)
        {
            print("quxiao");
            StorageSlot.storageSlotLock = false;
        }
        else
        {
            SmithyEffectController.mInstance.ShowEffect(SmithyEffectType.Wait_Stone, storage.gameObject, new string[] { "Intensify_Button1", "Intensify_Button2", "Intensify_Button3", "Intensify_Button4" });
            SmithyEffectController.mInstance.ShowEffect(SmithyEffectType.Wait_Equip, storage.gameObject, new string[] { "Intensify_Button5" });
            Hashtable sendData = new Hashtable();
            sendData.Add("PI", Manager.Player.ID);
            // Item type code for the request: 0 for a weapon, 1 for any other equipment, and for
            // non-equipment the ItemType enum value itself.
            int mtype = 0;
            if (storage.items[0].type == ItemType.Equip)
            {
                if (storage.items[0].eType == EquipmentType.Weapon)
                    mtype = 0;
                else
                    mtype = 1;
            }
            else
                mtype = (int)storage.items[0].type;
            GameButton.Disable(button.GetComponent<UIButtonSound>());
            sendData.Add("IT", mtype);
            // I1I to I4I carry the IDs of the four input slots in slot order, so all four must be
            // non-null here.
            sendData.Add("I1I", storage.items[0].ID);
            sendData.Add("I2I", storage.items[1].ID);
            sendData.Add("I3I", storage.items[2].ID);
            sendData.Add("I4I", storage.items[3].ID);
            // MS is 1 while the tutorial is running and 0 otherwise.
            sendData.Add("MS", PlayerInfo.isTutorials ? 1 : 0);

            // The reply is first split on commas, and a first field of "0" means failure.
            // Otherwise the whole reply is parsed as JSON describing the new item.
            Manager.WebServer.LoadDBCode("Equipment", "Smelting", sendData, val =>
            {
                if (PlayerInfo.isTutorials)
                {

                    // During the tutorial, this fires task trigger 17 and saves tutorial progress
                    // before the normal smelt task trigger.
                    Manager.TaskManager.Trigger(0, null, 17);
                    TutorialsController.mySelf.SerPrefs();
                }
                Manager.TaskManager.Trigger(0, "4", 10);
                Debug.Log("1----------------------" + val);
                string[] results = val.Split(',');

                // On failure the inputs stay in their slots and the button is enabled again. The
                // fail effect then plays, the waiting effects are hidden after 1 second and the
                // fail effect is hidden after 3.5 seconds.
                if (results[0] == "0")
                {
                    GameButton.Enable(button.GetComponent<UIButtonSound>());
                    if (EventController.mInstance != null)
                    {
                        EventController.mInstance.Smithy("Smelt", "SmeltFalse");
                    }

                    StartCoroutine(SmithyEffectController.mInstance.ShowEffect(SmithyEffectType.Fail, storage.gameObject, 1, new string[] { "Intensify_Button5" }));
                    StartCoroutine(SmithyEffectController.mInstance.HideEffect(SmithyEffectType.Wait_Equip, storage.gameObject, 1));
                    StartCoroutine(SmithyEffectController.mInstance.HideEffect(SmithyEffectType.Wait_Stone, storage.gameObject, 1));
                    StartCoroutine(SmithyEffectController.mInstance.HideEffect(SmithyEffectType.Fail, storage.gameObject, 3.5f));
                    //改变金币数量
                    BaseAttributes.UpdateAttributes(-1 * smeltMoney, 0, 0, 0, false);
                    if (SmithyPanelController.mInstance != null)
                    {
                        SmithyPanelController.mInstance.RefreshMoney();
                    }
                }
                else
                {
                    if (EventController.mInstance != null)
                    {
                        EventController.mInstance.Smithy("Smelt", "SmeltTrue");
                    }
                    //改变金币数量
                    BaseAttributes.UpdateAttributes(-1 * smeltMoney, 0, 0, 0, false);
                    if (SmithyPanelController.mInstance != null)
                    {
                        SmithyPanelController.mInstance.RefreshMoney();
                    }
                    TextTip.mInstance.Show("熔炼成功");
                    Dictionary<string, object> dao = null;
                    try
                    {
                        // If the JSON parse fails, the lock is released and the method returns
                        // before the slots or effects change.
                        dao = JsonReader.Deserialize(val) as Dictionary<string, object>;
                    }
                    catch (Exception)
                    {
                        TextTip.mInstance.Show("数据解析出错!");
                        StorageSlot.storageSlotLock = false;
                        return;
                    }


                    string setRate = string.Empty;
                    string moneyCost = string.Empty;
                    // One item is filled from whichever of W (weapon), E (equipment), GS (gem), US
                    // (combined stone) or PUS (power-up stone) the reply holds. Each block reads
                    // element 0 of its array. If a reply held several keys, later blocks would
                    // overwrite fields set by earlier ones.
                    StorageItem item = new StorageItem();
                    if (dao.ContainsKey("W"))
                    {


                        var smeltResultsW = dao["W"] as Dictionary<string, object>[];
                        setRate = smeltResultsW[0]["P"].ToString();
                        moneyCost = smeltResultsW[0]["M"].ToString();
                        item.ID = int.Parse(smeltResultsW[0]["ID"].ToString());
                        item.ID_type = int.Parse(smeltResultsW[0]["TID"].ToString());
                        // EquipedOrNot is -1 and no gems or stones are attached, so the result
                        // item starts out unequipped and empty.
                        item.EquipedOrNot = -1;
                        item.gemsAttached = "0&0&0&0&0&0";
                        item.urberStoneAttached = "0";
                        item.level = int.Parse(smeltResultsW[0]["IL"].ToString());
                        item.EffectiveTime = int.Parse(smeltResultsW[0]["ETR"].ToString());
                        item.type = ItemType.Equip;
                        item.storagType = StorageType.Weapon;

                        // The weapon's static data comes from the server-loaded weapon table by
                        // template ID (TID). If no row matches, w is null and the next line
                        // throws.
                        Weapon w = GetInfosFromWebServer.weapon.Find(r => { return r.ID == item.ID_type; });

                        //武器的图标与名称
                        item.spriteName = w.IconName;
                        item.name = w.WeaponName;
                        item.unlockLevel = int.Parse(w.UnLockLevel.ToString());
                        item.Meltable = (int)w.Meltable;
                        item.PowerUpAble = (int)w.PowerUpAble;
                        item.colorID = w.AllItemColorID;
                        item.eType = EquipmentType.Weapon;
                        if (item.EquipedOrNot == 1)
                        {
                            PlayerInfo._weaponType = w.WeaponType.ToString();
                            PlayerInfo.weaponSprite = w.L_Weapon;
                           
                        }
                        item.Description = w.Description;
                        // The colour row gives the level cap, the gem hole count and the icon
                        // tint. The tint is an "r&g&b" string in which each part must parse as a
                        // byte from 0 to 255, and alpha is fixed at 255.
                        AllItemColor i = GetInfosFromWebServer.allItemColor.Find(r => { return r.ID == item.colorID; });
                        item.maxLevel = (int)i.MaxLevel;
                        item.gemHole = (int)i.GemHole;

                        string[] icon_cut = i.IconBackGroundColorTint.ToString().Split('&');
                        item.color = new Color32(byte.Parse(icon_cut[0]), byte.Parse(icon_cut[1]), byte.Parse(icon_cut[2]), 255);
                        // Works out the item's stats from the fields set above, so it must come
                        // after they are filled. The task trigger then passes the item's colour
                        // ID.
                        SmithyController.CalculateAblity(item);
                       Manager.TaskManager.Trigger(0, item.colorID.ToString(), 20);
                    }

                    if (dao.ContainsKey("E"))
                    {

                        var smeltResultsE = dao["E"] as Dictionary<string, object>[];
                        setRate = smeltResultsE[0]["P"].ToString();
                        moneyCost = smeltResultsE[0]["M"].ToString();
                        item.ID = int.Parse(smeltResultsE[0]["ID"].ToString());
                        item.EquipedOrNot = -1;
                        item.gemsAttached = "0&0&0&0&0&0";
                        item.urberStoneAttached = "0";
                        item.level = int.Parse(smeltResultsE[0]["IL"].ToString());
                        item.ID_type = int.Parse(smeltResultsE[0]["TID"].ToString());
                        item.EffectiveTime = int.Parse(smeltResultsE[0]["ETR"].ToString());
                        item.type = ItemType.Equip;
                        item.storagType = StorageType.Equipment;

                        // Same as the weapon path, but the data comes from the equipment table.
                        // EquipmentType is read as an integer and cast to the enum.
                        var e = GetInfosFromWebServer.equipment.Find(r => { return r.ID == item.ID_type; });

                        item.spriteName = e.IconName;
                        item.name = e.EquipName;
                        item.unlockLevel = (int)e.UnLockLevel;
                        item.Meltable = (int)e.Meltable;
                        item.PowerUpAble = (int)e.PowerUpAble;
                        item.colorID = (int)e.AllItemColorID;
                        item.eType = (EquipmentType)int.Parse(e.EquipmentType.ToString());
                        item.Description = e.Description;
                        AllItemColor i = GetInfosFromWebServer.allItemColor.Find(r => { return r.ID == item.colorID; });
                        item.maxLevel = (int)i.MaxLevel;
                        item.gemHole = (int)i.GemHole;

                        string[] icon_cut = i.IconBackGroundColorTint.ToString().Split('&');
                        item.color = new Color32(byte.Parse(icon_cut[0]), byte.Parse(icon_cut[1]), byte.Parse(icon_cut[2]), 255);

                        SmithyController.CalculateAblity(item);
                       Manager.TaskManager.Trigger(0, item.colorID.ToString(), 20);
                    }

                    // Gems and stones are built as a single backpack item with count 1. Their own
                    // MeltingRate is copied into smeltRate, so they can feed the non-equipment
                    // rate formula in a later smelt.
                    if (dao.ContainsKey("GS"))
                    {

                        var smeltResultsGs = dao["GS"] as Dictionary<string, object>[];
                        setRate = smeltResultsGs[0]["P"].ToString();
                        moneyCost = smeltResultsGs[0]["M"].ToString();
                        //获取宝石信息
                        item.Source = "backpack";
                        item.storagType = StorageType.GemStone;
                        item.ID = int.Parse(smeltResultsGs[0]["ID"].ToString());
                        item.ID_type = int.Parse(smeltResultsGs[0]["TID"].ToString());
                        item.count = 1;
                        item.type = ItemType.GemStone;
                        GemStone gs = GetInfosFromWebServer.gemStone.Find(r => { return r.ID == item.ID_type; });
                        item.name = (string)gs.GenStoneName;
                        item.Meltable = (int)gs.Meltable;
                        item.smeltRate = (float)gs.MeltingRate;
                        item.spriteName = (string)gs.IconName;
                        item.Strength = (int)gs.Strength;
                        item.Dexterity = (int)gs.Dexterity;
                        item.Vitality = (int)gs.Vitality;
                        item.Luck = (int)gs.Luck;
                        item.Description = (string)gs.Description;
                    }

                    if (dao.ContainsKey("US"))
                    {

                        var smeltResultsUs = dao["US"] as Dictionary<string, object>[];
                        setRate = smeltResultsUs[0]["P"].ToString();
                        moneyCost = smeltResultsUs[0]["M"].ToString();
                        //获取合宝石信息
                        item.Source = "backpack";
                        item.storagType = StorageType.CombinSton;
                        item.ID = int.Parse(smeltResultsUs[0]["ID"].ToString());
                        item.ID_type = int.Parse(smeltResultsUs[0]["TID"].ToString());
                        item.count = 1;
                        item.type = ItemType.CombinSton;
                        UrberStone us = GetInfosFromWebServer.urberStone.Find(r => { return r.ID == item.ID_type; });
                        item.name = (string)us.UrberStoneName;
                        item.Meltable = (int)us.Meltable;
                        item.smeltRate = (float)us.MeltingRate;
                        item.spriteName = (string)us.IconName;
                        item.Strength = (int)us.Strength;
                        item.Dexterity = (int)us.Dexterity;
                        item.Vitality = (int)us.Vitality;
                        item.Luck = (int)us.Luck;
                        item.Damage = (int)us.Damage;
                        // These four stats are added to the fresh item's starting values rather
                        // than assigned.
                        item.CriticalDamagePlus += (float)us.CriticalDamagePlus;
                        item.CriticalRatePlus += (float)us.CriticalRatePlus;
                        item.Drain += (float)us.Drain;
                        item.AbsorbsDamage += (float)us.AbsorbsDamage;
                        item.Description = (string)us.Description;
                    }

                    if (dao.ContainsKey("PUS"))
                    {

                        var smeltResultsPus = dao["PUS"] as Dictionary<string, object>[];
                        setRate = smeltResultsPus[0]["P"].ToString();
                        moneyCost = smeltResultsPus[0]["M"].ToString();
                        //获取强化石信息
                        item.Source = "backpack";
                        item.storagType = StorageType.PowerUpStone;
                        item.ID = int.Parse(smeltResultsPus[0]["ID"].ToString());
                        item.ID_type = int.Parse(smeltResultsPus[0]["TID"].ToString());
                        item.count = 1;
                        item.type = ItemType.PowerUpStone;
                        PowerUpStone pus = GetInfosFromWebServer.powerUpStone.Find(r => { return r.ID == item.ID_type; });
                        item.name = pus.Name;
                        item.Meltable = (int)pus.Meltable;
                        item.smeltRate = (float)pus.MeltingRate;
                        item.spriteName = pus.IconName;
                        item.level = (int)pus.PowerUpStoneLevel;
                        item.Description = pus.Description;
                    }

                    print("ff0");

                    if (Mathf.Abs(float.Parse(setRate) - rate) > 1e-6)
                    {
                    }


                    // On success all four inputs are cleared and the result goes into slot 4. The
                    // success effect plays, and currentType is reset so the next set of inputs is
                    // typed anew.
                    storage.SetItem(0, null);
                    storage.SetItem(1, null);
                    storage.SetItem(2, null);
                    storage.SetItem(3, null);
                    storage.SetItem(4, item);
                    StartCoroutine(SmithyEffectController.mInstance.ShowEffect(SmithyEffectType.Success, storage.gameObject, 1, new string[] { "Intensify_Button5" }));
                    StartCoroutine(SmithyEffectController.mInstance.HideEffect(SmithyEffectType.Wait_Equip, storage.gameObject, 1));
                    StartCoroutine(SmithyEffectController.mInstance.HideEffect(SmithyEffectType.Wait_Stone, storage.gameObject, 1));
                    StartCoroutine(SmithyEffectController.mInstance.HideEffect(SmithyEffectType.Success, storage.gameObject, 3.5f));
                    currentType = ItemType.All;
                }
                // Reached after both the success and failure branches, though not after a JSON
                // parse failure, which has already released the lock itself.
                StorageSlot.storageSlotLock = false;
            });
        }
      }

    /// <summary>
    /// Rescans every slot on any change. currentType and cName end up as those of the last non-null
    /// slot. Only when exactly four slots are non-null is the rate computed and the button enabled.
    /// Any other count disables the button and sets rate to 0, which also zeroes the sliders.
    /// </summary>
    void OnItemChange(GameObject go, StorageItem item)
    {
        int nullCount = 0;
        int gemCount = 0;
        foreach (var i in storage.items)
        {
            if (i != null)
            {
                currentType = i.type;
                cName = i.name;
                gemCount++;
            }
            else
            {
                nullCount++;
            }
        }
        if (nullCount == storage.items.Count)
        {
            currentType = ItemType.All;
        }
        // The scan counts every slot, including slot 4. So a result item left in slot 4 together
        // with three inputs also reaches four.
        if (gemCount == 4)
        {
            CheckRate();
            SetButton(true);
        }
        else
        {
            SetButton(false);
            rate = 0;
        }
    }

    /// <summary>
    /// Sets rate from the current inputs, with slot 0 standing in for the type, colour and unlock
    /// level of the whole set. The setter then redraws the sliders and label.
    /// </summary>
    void CheckRate()
    {
        if (currentType == ItemType.Equip)
        {
            var formula = GetInfosFromWebServer.formulas.Find(r => { return r.ID == 3; });
            string formula1 = null;
            formula1 = formula.FKW;
            // Formula 3 must supply seven '&'-separated fields, A1, A2, A3, B1, C, D1 and D2, in
            // that order.
            string[] formula1_cut = formula1.Split('&');
            print(formula1);

            float A1 = float.Parse(formula1_cut[0]);
            print(A1);
            float A2 = float.Parse(formula1_cut[1]);
            print(A2);
            float A3 = float.Parse(formula1_cut[2]);
            print(A3);
            float B1 = float.Parse(formula1_cut[3]);
            print(B1);
            float C = float.Parse(formula1_cut[4]);
            print(C);
            float D1 = float.Parse(formula1_cut[5]);
            print(D1);
            float D2 = float.Parse(formula1_cut[6]);
            print(D2);
            // rate = A1 * A2^(sum of the four items' levels) * A3^colorID * B1^((unlockLevel +
            // (colorID - C) * D1) / D2) + VIP bonus. Raising the inputs' levels scales the rate by
            // A2 once for each level.
            rate = A1 * Mathf.Pow(A2, storage.items[0].level + storage.items[1].level + storage.items[2].level + storage.items[3].level) * Mathf.Pow(A3, storage.items[0].colorID) * Mathf.Pow(B1, (storage.items[0].unlockLevel + (storage.items[0].colorID - C) * D1) / D2)+ BaseAttributes.VIPMeltingPlusRate;
            print(rate);

        }
        else
        {
            // For stones and gems the rate is the sum of the four items' MeltingRate values. For
            // example, 0.1 + 0.1 + 0.2 + 0.15 gives 0.55.
            rate = storage.items[0].smeltRate + storage.items[1].smeltRate + storage.items[2].smeltRate + storage.items[3].smeltRate;
        }
    }
}
