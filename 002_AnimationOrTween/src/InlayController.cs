/*
 * Drives a smithy gem-inlay panel. A Storage holds one equipment item at index midSolt and gem
 * slots at indexes 0 to 5, and each slot index matches a position in the item's '&'-separated
 * gemsAttached string, where "0" means empty. Item changes and checkbox toggles decide, through
 * CheckStat and the per-slot handlers, whether the single button inlays, removes or is disabled;
 * the inlayState setter restyles it. A click takes the static StorageSlot.storageSlotLock, then
 * either sends an InlayGemStone request or computes a removal cost and opens the count panel,
 * whose finish sends RemoveGemStone. Server replies update gemsAttached, slot flags, recalculated
 * abilities and gold locally.
 */
using UnityEngine;
using System.Collections;
using System;
using DB.Model;
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class InlayController : MonoBehaviour
{
    public Storage storage;//武器仓库
    /// <summary>
    /// Index of the equipment slot in both storage.items and storage.solts; every other index is
    /// treated as a gem position.
    /// </summary>
    public int midSolt;//中间装备槽位
    /// <summary>
    /// Holds slot indexes whose stones are shown as inlaid, either rebuilt by ShowStones or
    /// confirmed by InlaySuccessful; InitStorageSlot empties those slots and clears the list.
    /// </summary>
    public List<int> wStones = new List<int>();//wStones用于记录是否有镶嵌过的宝石被覆盖
    public MCheckBox checkBox0, checkBox1, checkBox2, checkBox3, checkBox4, checkBox5;
    public UIButton button;
    public UILabel uiSprite;
    public UISprite buttonBack;
    private InlayState _inlayState;
    /// <summary>
    /// Starts as six "0" fields, so the first equipment change treats every position as empty;
    /// afterwards it holds the gemsAttached of the current equipment.
    /// </summary>
    private string lastGemStoneAttached = "0&0&0&0&0&0";
    /// <summary>
    /// Set in InlayButtonClick before the count panel opens, then read by the RemoveStone reply
    /// check and by the gold deduction, so it must be computed first.
    /// </summary>
    private int gemRemoveCost;//摘除宝石需要费用
    /// <summary>
    /// Gem position chosen by a checkbox handler for removal; it indexes both storage.solts and the
    /// gemsAttached fields.
    /// </summary>
    public int currentPos;
    /// <summary>
    /// Every assignment, including one to the same value, calls ButtonChange so the button always
    /// matches the state.
    /// </summary>
    public InlayState inlayState
    {
        get { return _inlayState; }
        set 
        { 
            _inlayState = value;
            ButtonChange(_inlayState);
        }
    }

    void Start()
    {
        // Listens to the Storage component on this GameObject, and the button starts disabled
        // until a stone or equipment change enables it.
        transform.GetComponent<Storage>().onItemChange += OnItemChange;
        UIEventListener.Get(button.gameObject).onClick += InlayButtonClick;
        checkBox0.onStateChange += CheckBox0;
        checkBox1.onStateChange += CheckBox1;
        checkBox2.onStateChange += CheckBox2;
        checkBox3.onStateChange += CheckBox3;
        checkBox4.onStateChange += CheckBox4;
        checkBox5.onStateChange += CheckBox5;
        ButtonChange(InlayState.Disable);
    }
    /// <summary>
    /// 计算移除宝石的费用
    /// </summary>
    private int CheckRemoveCost(int gemStoneID, int itemColorID, int itemLevel)
    {
        // Formula 26 supplies three '&'-separated factors in FKW, read below as values[0],
        // values[1] and values[2].
        Formulas f = GetInfosFromWebServer.formulas.Find(r => r.ID == 26);
        string[] values = f.FKW.Split('&');
        GemStone g = GetInfosFromWebServer.gemStone.Find(r => r.ID == gemStoneID);
        // gold = GoldPrice * v0^color * (level + 1) / v1^(color - v2). For example, GoldPrice 100,
        // FKW "2&3&1", color 2 and level 4 give 100 * 4 * 5 / 3 = 666.67.
        double gold = ((int)g.GoldPrice.Value * Math.Pow(float.Parse(values[0]), itemColorID) * (itemLevel + 1) / Math.Pow(float.Parse(values[1]), (itemColorID - float.Parse(values[2]))));
        // Convert.ToInt32 rounds to the nearest integer, so 666.67 becomes 667.
        return Convert.ToInt32(gold);
    }
    /// <summary>
    /// 移除或镶嵌按钮事件
    /// </summary>
    private void InlayButtonClick(GameObject go)
    {
        // The lock is shared by all storage slots and blocks a second click while a request is
        // pending; the Inlay and RemoveStone callbacks release it.
        if (StorageSlot.storageSlotLock) return;
        StorageSlot.storageSlotLock = true;
        switch (inlayState)
        {
            case InlayState.Inlay:
                Inlay();
                break;
            case InlayState.Remove:
                // The stone id to price is read from gemsAttached at currentPos, not from the
                // slot's item.
                string gemID = storage.items[midSolt].gemsAttached.Split('&')[currentPos];
                gemRemoveCost = CheckRemoveCost(int.Parse(gemID), storage.items[midSolt].colorID, storage.items[midSolt].level);
                // This GameObject is passed to the count panel, and the removal continues in
                // OnCountPanelFinish once the panel is closed.
                CountPanelController.Show(AtlasManager.GetIconAtlas(), storage.items[midSolt].spriteName, gameObject,gemRemoveCost);
                break;
        }

    }
    /// <summary>
    /// 访问服务器移除宝石
    /// </summary>
    private void RemoveStone()
    {
        Hashtable ht = new Hashtable();
        ht.Add("PlayerID", Manager.Player.ID);
        ht.Add("ItemID", storage.items[midSolt].ID);
        // ItemType is sent as 0 for arms and 1 for any other equipment type.
        int type = 0;
        if (storage.items[midSolt].eType != Equip_Type.Arms)
        {
            type = 1;
        }
        ht.Add("ItemType", type);
        // A stone id is sent only when the slot holds an item that is already inlaid
        // (canDoubleClick false); otherwise "0" is sent.
        if (storage.items[currentPos] != null && !storage.solts[currentPos].canDoubleClick)
            ht.Add("GemStoneId", storage.items[currentPos].ID_type + "");
        else
            ht.Add("GemStoneId", "0");
        ht.Add("GemStonePos", currentPos + "");
        Manager.WebServer.LoadDBCode("Equipment", "RemoveGemStone", ht, delegate(string val)
        {
            print(val);
            // A positive reply is the amount charged; zero or less means the removal was refused.
            if (int.Parse(val) > 0)
            {
                if (EventController.mInstance != null)
                    EventController.mInstance.Smithy("Remove", "True");
                // The server's charge must equal the locally computed gemRemoveCost; on a mismatch
                // the exception is raised before RemoveStoneSuccess changes any local state.
                if (val != gemRemoveCost.ToString())
                    throw new Exception("拆除费用出现不同!");
                RemoveStoneSuccess();
                if (EventController.mInstance != null)
                    EventController.mInstance.Smithy("RemoveGemStone","RGSTrue");
            }
            else
            {
                // The refusal is reported to the player as a lack of gold.
                TextTip.mInstance.Show("金币不足!");
                if (EventController.mInstance != null)
                    EventController.mInstance.Smithy("RemoveGemStone", "RGSFalse");
            }
            StorageSlot.storageSlotLock = false;
        });
    }
    /// <summary>
    /// 移除宝石成功
    /// </summary>
    private void RemoveStoneSuccess() 
    {
        //移除宝石
        storage.solts[currentPos].canDoubleClick = true;
        // The removed stone is marked as coming from the backpack before its slot is cleared.
        if(storage.solts[currentPos].myItem != null)
            storage.solts[currentPos].myItem.Source = "backpack";
        storage.solts[currentPos].Clear();
        string[] stones = storage.items[midSolt].gemsAttached.Split('&');
        // Only the removed position is reset to "0"; the rebuild below expects gemsAttached to
        // have exactly six fields.
        stones[currentPos] = "0";
        storage.items[midSolt].gemsAttached = stones[0] + "&" + stones[1] + "&" + stones[2] + "&" + stones[3] + "&" + stones[4] + "&" + stones[5];
        // Abilities are recalculated from the updated gem string.
        SmithyController.CalculateAblity(storage.items[midSolt]);
        //扣除相对应的金币
        BaseAttributes.UpdateAttributes(-1 * gemRemoveCost, 0, 0, 0,false);
        SmithyPanelController.mInstance.RefreshMoney();

        StorageSlot.storageSlotLock = false;
    }

    /// <summary>
    /// 访问服务器镶嵌宝石
    /// </summary>
    private void Inlay()
    {
        Hashtable ht = new Hashtable();
        ht.Add("PlayerID", Manager.Player.ID);
        ht.Add("ItemID", storage.items[midSolt].ID);
        int type = 0;
        if (storage.items[midSolt].eType != Equip_Type.Arms)
        {
            type = 1;
        }
        ht.Add("ItemType", type);
        // The equipment shows a waiting effect while the request is built and sent.
        SmithyEffectController.mInstance.ShowEffect(SmithyEffectType.Wait_Equip, storage.gameObject, "Intensify_Button7");
        //判断是否有宝石
        if (storage.items[0] != null && storage.solts[0].canDoubleClick)
        {
            SmithyEffectController.mInstance.ShowEffect(SmithyEffectType.Wait_Stone, storage.gameObject, "Intensify_Button1");
            // Only stones placed but not yet inlaid (canDoubleClick true) are sent; keys
            // GemStone1Id to GemStone6Id map to slots 0 to 5.
            ht.Add("GemStone1Id", storage.items[0].ID_type + "");
        }
        else
            ht.Add("GemStone1Id", "0");
        if (storage.items[1] != null && storage.solts[1].canDoubleClick)
        {
            SmithyEffectController.mInstance.ShowEffect(SmithyEffectType.Wait_Stone, storage.gameObject, "Intensify_Button2");
            ht.Add("GemStone2Id", storage.items[1].ID_type + "");
        }
        else
            ht.Add("GemStone2Id", "0");
        if (storage.items[2] != null && storage.solts[2].canDoubleClick)
        {
            SmithyEffectController.mInstance.ShowEffect(SmithyEffectType.Wait_Stone, storage.gameObject, "Intensify_Button3");
            ht.Add("GemStone3Id", storage.items[2].ID_type + "");
        }
        else
            ht.Add("GemStone3Id", "0");
        if (storage.items[3] != null && storage.solts[3].canDoubleClick)
        {
            SmithyEffectController.mInstance.ShowEffect(SmithyEffectType.Wait_Stone, storage.gameObject, "Intensify_Button4");
            ht.Add("GemStone4Id", storage.items[3].ID_type + "");
        }
        else
            ht.Add("GemStone4Id", "0");
        if (storage.items[4] != null && storage.solts[4].canDoubleClick)
        {
            SmithyEffectController.mInstance.ShowEffect(SmithyEffectType.Wait_Stone, storage.gameObject, "Intensify_Button5");
            ht.Add("GemStone5Id", storage.items[4].ID_type + "");
        }
        else
            ht.Add("GemStone5Id", "0");
        if (storage.items[5] != null && storage.solts[5].canDoubleClick)
        {
            SmithyEffectController.mInstance.ShowEffect(SmithyEffectType.Wait_Stone, storage.gameObject, "Intensify_Button6");
            ht.Add("GemStone6Id", storage.items[5].ID_type + "");
        }
        else
            ht.Add("GemStone6Id", "0");
        // When every key holds "0" there is nothing new to inlay, so no request is sent and the
        // lock is released here.
        bool isHave = ht["GemStone6Id"] == "0" && ht["GemStone5Id"] == "0" && ht["GemStone4Id"] == "0" && ht["GemStone3Id"] == "0" && ht["GemStone2Id"] == "0" && ht["GemStone1Id"] == "0";
        if (isHave)
        {
            StorageSlot.storageSlotLock = false;
            return;
        }
        Manager.WebServer.LoadDBCode("Equipment", "InlayGemStone", ht, delegate(string val)
        {
            // The tutorial and task triggers run on every reply, whether or not the inlay
            // succeeded.
            if (PlayerInfo.isTutorials)
            {
                Manager.TaskManager.Trigger(0, null, 17);
                TutorialsController.mySelf.SerPrefs();
            }
            Manager.TaskManager.Trigger(0, "2", 10);

            Debug.Log("inlay----------------------" + val);
            // Only the reply "1" counts as success; any other reply leaves the slots unchanged.
            if (val == "1")
            {
                if (EventController.mInstance != null)
                    EventController.mInstance.Smithy("Inlay","InlayTrue");
                // The success effect plays after 1 second, both waiting effects hide after 1
                // second, and the success effect hides after 3.5 seconds.
                StartCoroutine(SmithyEffectController.mInstance.ShowEffect(SmithyEffectType.Success, storage.gameObject, 1f, false, "Intensify_Button7"));
                StartCoroutine(SmithyEffectController.mInstance.HideEffect(SmithyEffectType.Wait_Equip, storage.gameObject, 1f));
                StartCoroutine(SmithyEffectController.mInstance.HideEffect(SmithyEffectType.Wait_Stone, storage.gameObject, 1f));
                StartCoroutine(SmithyEffectController.mInstance.HideEffect(SmithyEffectType.Success, storage.gameObject, 3.5f));
                //镶嵌宝石成功
                InlaySuccessful();
            }
            StorageSlot.storageSlotLock = false;
        });
    }
    private void InlaySuccessful()
    {
        // Uses the same test as Inlay, so each stone sent in the request is fixed in place here.
        string[] stones = storage.items[midSolt].gemsAttached.Split('&');
        if (storage.items[0] != null && storage.solts[0].canDoubleClick)
        {
            storage.solts[0].canDoubleClick = false;
            stones[0] = storage.items[0].ID_type + "";
            // An inlaid stone gets Source "shop", and its index goes into wStones so that the next
            // reset clears it.
            storage.items[0].Source = "shop";
            wStones.Add(0);
        }
        if (storage.items[1] != null && storage.solts[1].canDoubleClick)
        {
            storage.solts[1].canDoubleClick = false;
            stones[1] = storage.items[1].ID_type + "";
            storage.items[1].Source = "shop";
            wStones.Add(1);
        }
        if (storage.items[2] != null && storage.solts[2].canDoubleClick)
        {
            storage.solts[2].canDoubleClick = false;
            stones[2] = storage.items[2].ID_type + "";
            storage.items[2].Source = "shop";
            wStones.Add(2);
        }
        if (storage.items[3] != null && storage.solts[3].canDoubleClick)
        {
            storage.solts[3].canDoubleClick = false;
            stones[3] = storage.items[3].ID_type + "";
            storage.items[3].Source = "shop";
            wStones.Add(3);
        }
        if (storage.items[4] != null && storage.solts[4].canDoubleClick)
        {
            storage.solts[4].canDoubleClick = false;
            stones[4] = storage.items[4].ID_type + "";
            storage.items[4].Source = "shop";
            wStones.Add(4);
        }
        if (storage.items[5] != null && storage.solts[5].canDoubleClick)
        {
            storage.solts[5].canDoubleClick = false;
            stones[5] = storage.items[5].ID_type + "";
            storage.items[5].Source = "shop";
            wStones.Add(5);
        }
        storage.items[midSolt].gemsAttached = stones[0] + "&" + stones[1] + "&" + stones[2] + "&" + stones[3] + "&" + stones[4] + "&" + stones[5];
        // The stored string now contains the new stones, so the next equipment change does not
        // treat them as uninlaid.
        lastGemStoneAttached = storage.items[midSolt].gemsAttached;
        // The button stays disabled until another new stone is placed.
        inlayState = InlayState.Disable;

        SmithyController.CalculateAblity(storage.items[midSolt]);
        
        StorageSlot.storageSlotLock = false;
    }
    /// <summary>
    /// 按钮状态改变的UI变化
    /// </summary>
    /// <param name="state"></param>
    private void ButtonChange(InlayState state)
    {
        // Disable keeps the "镶嵌" label grayed out on the orange sprite; Remove switches to "摘除" on
        // the green sprite.
        switch (state)
        {
            case InlayState.Disable:
                uiSprite.text = "镶嵌";
                uiSprite.MakePixelPerfect();
                buttonBack.spriteName = "GUI_Botton_Orange";
                button.isEnabled = false;
                uiSprite.color = Color.gray;
                break;
            case InlayState.Inlay:
            
                button.isEnabled = true;
                uiSprite.text = "镶嵌";
                uiSprite.color = Color.white;
                
                buttonBack.color = Color.white;
                buttonBack.spriteName = "GUI_Botton_Orange";
                uiSprite.MakePixelPerfect();
                break;
            case InlayState.Remove:
                button.isEnabled = true;
                uiSprite.text = "摘除";
                uiSprite.color = Color.white;
                
                buttonBack.color = Color.white;
                buttonBack.spriteName = "GUI_Botton_Green";
                uiSprite.MakePixelPerfect();
                break;
        }
    }

    /// <summary>
    /// 判断是应该镶嵌还是应该移除
    /// </summary>
    private void CheckStat()
    {
        // index counts non-equipment slots that hold no stone waiting to be inlaid. With seven
        // slots and none waiting, the sixth count sets Disable; if a slot holds a waiting stone,
        // the loop stops at Inlay. With fewer than six gem slots the state is left as it was.
        int index = 0;
        foreach (StorageSlot st in storage.solts)
        {
            if (st.number != midSolt)
            {
                if (st.canDoubleClick && storage.items[st.number] != null)
                {
                    inlayState = InlayState.Inlay;
                    break;
                }
                index++;
                if (index == 6)
                    inlayState = InlayState.Disable;
            }
        }
    }
    private void CheckBox0(bool isCheck)
    {
        if (isCheck)
        {
            // A checked slot with an inlaid stone selects removal of that stone; any other toggle
            // recomputes the state from all slots. CheckBox1 to CheckBox5 repeat this for their
            // own positions.
            if (!storage.solts[0].canDoubleClick && storage.items[0]!= null)
            {
                print("CheckBox0");
                inlayState = InlayState.Remove;
                currentPos = 0;
            }
            else
                CheckStat();
        }
        else
            CheckStat();
    }
    private void CheckBox1(bool isCheck)
    {
        if (isCheck)
        {
            if (!storage.solts[1].canDoubleClick && storage.items[1]!=null)
            {
                print("CheckBox1");
                inlayState = InlayState.Remove;
                currentPos = 1;
            }
            else
                CheckStat();
        }
        else
            CheckStat();
    }
    private void CheckBox2(bool isCheck)
    {
        if (isCheck)
        {
            if (!storage.solts[2].canDoubleClick && storage.items[2]!=null)
            {
                print("CheckBox2");
                inlayState = InlayState.Remove;
                currentPos = 2;
            }
            else
                CheckStat();
        }
        else
            CheckStat();
    }
    private void CheckBox3(bool isCheck)
    {
        if (isCheck)
        {
            if (!storage.solts[3].canDoubleClick && storage.items[3] != null)
            {
                print("CheckBox3");
                inlayState = InlayState.Remove;
                currentPos = 3;
            }
            else
                CheckStat();
        }
        else
            CheckStat();
    }
    private void CheckBox4(bool isCheck)
    {
        if (isCheck)
        {
            if (!storage.solts[4].canDoubleClick && storage.items[4] != null)
            {
                print("CheckBox4");
                inlayState = InlayState.Remove;
                currentPos = 4;
            }
            else
                CheckStat();
        }
        else
            CheckStat();
    }
    private void CheckBox5(bool isCheck)
    {
        if (isCheck)
        {
            print(storage.items[5]+"*************************");
            if (!storage.solts[5].canDoubleClick && storage.items[5] != null)
            {
                print("CheckBox5");
                inlayState = InlayState.Remove;
                currentPos = 5;
            }
            else
                CheckStat();
        }
        else
            CheckStat();
    }
    /// <summary>
    /// 添加或移除的物品
    /// </summary>
    /// <param name="go"></param>
    /// <param name="item"></param>
    private void OnItemChange(GameObject go, StorageItem item)
    {
        // The state is recomputed first, because an item change may add or remove a waiting stone.
        CheckStat();
        //如果装备中为空则不镶嵌
        if (storage.items[midSolt] != null)
        {
            // The slots are rebuilt only when an equipment item is the item that changed; a stone
            // change only updates the state and the stored string.
            if (item!= null && item.type == ItemType.Equip)
            {
                string[] lasts = lastGemStoneAttached.Split('&');
                for (int i = 0; i < lasts.Length; i++)
                {
                    print("000");
                    // A position that was empty in the previous equipment but now holds a slot
                    // item means a stone was placed and not inlaid, so it is cleared before the
                    // new layout.
                    if (lasts[i] == "0")
                    {
                        print("111");
                        if (storage.solts[i].myItem != null)//是否为自建的对象(可能是从被镶嵌宝石的物品是商店楚来的或者是自建的)
                        {
                            print("222");
                            storage.solts[i].ClearImmediately();
                        }
                    }
                }

                // The order matters: reset the slots, activate the new item's holes, then rebuild
                // its inlaid stones and disable the button.
                InitStorageSlot(true);
                ShowWeaponSolt(storage.items[midSolt]);
                ShowStones(storage.items[midSolt]);
                ButtonChange(InlayState.Disable);
            }
            // Records the current gem string for comparison on the next change.
            lastGemStoneAttached = storage.items[midSolt].gemsAttached;
        }
        else
            InitStorageSlot(false);
    }
    /// <summary>
    /// 初始化武器仓库
    /// </summary>
    /// <param name="isOnChange">判断是否是替换装备</param>
    private void InitStorageSlot(bool isOnChange)
    {
        // Stones shown as inlaid are removed from storage before the flags are reset, so they
        // cannot remain in the next layout.
        foreach (int i in wStones)
        {
            storage.InlaySetItem(i, null);
        }
        wStones.Clear();
        foreach (StorageSlot s in storage.solts)
        {
            // Every slot becomes placeable again, and gem slots are hidden until ShowWeaponSolt
            // reactivates them.
            s.canDoubleClick = true;
            if (s.number != midSolt)
                s.isActive = false;
            //是否是替换装备
            if (!isOnChange)
            {
                // When the equipment has been removed, every occupied slot is cleared and its UI
                // is disabled.
                if (storage.items[s.number] != null)
                {
                    s.ClearImmediately();
                    s.DisableUI();
                }
            }
        }
    }
    /// <summary>
    /// 显示武器仓库中的宝石槽位
    /// </summary>
    /// <param name="it">主装备</param>
    private void ShowWeaponSolt(StorageItem it)
    {
        for (int i = 0; i < storage.items.Count; i++)
        {
            if (i != midSolt)
            {
                // Gem slots with an index below gemHole are activated. For example, gemHole 3 with
                // midSolt 6 activates slots 0, 1 and 2 and hides slots 3, 4 and 5.
                if (i < it.gemHole)
                {
                    storage.solts[i].isActive = true;
                }
                else
                    storage.solts[i].isActive = false;
            }
        }
    }
    /// <summary>
    /// 显示武器仓库已有宝石
    /// </summary>
    /// <param name="it"></param>
    private void ShowStones(StorageItem it)
    {
        // An empty gem string leaves the slots as InitStorageSlot set them.
        if (it.gemsAttached != string.Empty)
        {
            string[] stoneIds = it.gemsAttached.Split('&');
            int i = 0;
            foreach (string id in stoneIds)
            {
                if (id != "0")
                {
                    int _ID = int.Parse(id);
                    // The stone data is looked up by id; with no match, it1 keeps only the
                    // defaults set below.
                    IEnumerable<GemStone> gems = from p in GetInfosFromWebServer.gemStone
                                                 where p.ID == _ID
                                                 select p;
                    StorageItem it1 = new StorageItem();
                    it1.Source = "shop";
                    it1.storagType = StorageType.GemStone;
                    it1.ID_type = _ID;
                    it1.count = 1;
                    it1.pos = 0;
                    it1.type = ItemType.GemStone;
                    foreach (GemStone g in gems)
                    {
                        it1.spriteName = g.IconName;
                        it1.name = g.GenStoneName;
                        it1.Meltable = g.Meltable.Value;
                        it1.smeltRate = (float)g.MeltingRate.Value;
                        it1.spriteName = g.IconName;
                        it1.Strength = g.Strength.Value;
                        it1.Dexterity = g.Dexterity.Value;
                        it1.Vitality = g.Vitality.Value;
                        it1.Luck = g.Luck.Value;
                        it1.Description = g.Description;
                        break;

                    }
                    storage.InlaySetItem(i, it1);
                    // A rebuilt stone counts as inlaid, so it is not sent again by Inlay and can
                    // be selected for removal.
                    storage.solts[i].canDoubleClick = false;
                    wStones.Add(i);
                }
                else
                    storage.InlaySetItem(i, null);
                // i advances on every field, including "0" fields, so each position stays aligned
                // with its slot index.
                i++;
                
            }
        }
    }

    private void OnCountPanelFinish()
    {
        // A count of zero means the panel was cancelled and no request is sent; any other count
        // starts the removal request.
        if (CountPanelController.currentCount == 0)
            print("取消");
        else
        {
            //向服务器发送请求
            RemoveStone();
            print("ok");
        }
    }
}
