/*
 * Drives one inventory cell that shows the item at index number of its Storage and acts on the
 * player's clicks. OnClick shows a tip and counts clicks, and CheckClickType waits out the
 * double-click window before calling OnDoubleClicks. A double click checks level, expiry and inlay
 * limits, can consume the item through a web-server call, and then can move it into
 * storage.targetStorage. Moves run through the DelaySetSlot coroutines: these block checkboxes and
 * animate ItemCursor for half a second before they write both storages. The static storageSlotLock
 * is shared by every slot so that only one double click is handled at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DB.Model;
using JsonFx.Json;

/// <summary>
/// 功能:一个的物品位置
/// </summary>
public class StorageSlot : MonoBehaviour {

    /// <summary>
    /// Read in OnDoubleClicks and in the replace-an-occupied-slot match, and in ClearImmediately,
    /// where false makes the slot simply empty itself instead of moving its item to the target
    /// storage.
    /// </summary>
    public bool canDoubleClick = true;//是否可以双击，挂载的时候只能不能双击
    /// <summary>
    /// Compared with an item's type when OnDoubleClicks looks for a matching slot in the target
    /// storage; the smelt path overwrites it with SmeltController.mInstance.currentType before
    /// filling the slot.
    /// </summary>
    public ItemType soltType;
    public EquipmentType eType;
    /// <summary>
    /// Storage that owns this slot; number indexes into it, and its targetStorage is where
    /// double-clicked items are sent.
    /// </summary>
    public Storage storage;
    public UISprite background;
    public UISprite aheadIcon;
    public UISprite backIcon;
    public UILabel countLabel;
    public UISprite sprite_Add;
    public UISprite sprite_Level;
    public UISprite sprite_IsActive;
    public UISprite sprite_TimeLeft;
    /// <summary>
    /// Backing field for isActive; inactive target slots are passed over when OnDoubleClicks looks
    /// for a place to put an item.
    /// </summary>
    private bool _isActive = true;

    /// <summary>
    /// Static, so one flag covers every slot: OnDoubleClicks sets it on entry and ignores further
    /// double clicks until some exit path or RenewUI clears it.
    /// </summary>
    public static bool storageSlotLock = false;
    /// <summary>
    /// The setter also drives the sprite_IsActive overlay. Inactive shows the closed-hole sprite,
    /// or in Compose mode under a parent named "Intensify_Button1" a dimmed sprite from
    /// Manager.AssetAtlas. Active hides the overlay, except that the same Compose slot keeps the
    /// dimmed sprite while it holds no item.
    /// </summary>
    public bool isActive { get { return _isActive; } set 
        {
            _isActive = value; if (sprite_IsActive) 
            { if (!value)
                {
                    sprite_IsActive.enabled = true;
                    sprite_IsActive.spriteName = "GUI_Icon_GemHoleClose";

                    if (SmithyController.currentFunction == SmithyFunctionType.Compose && sprite_IsActive.transform.parent.name == "Intensify_Button1")
                    {
                        sprite_IsActive.atlas = Manager.AssetAtlas;
                        sprite_IsActive.spriteName = "I_FP_NHJ";
                        // Color32(0,0,0,70) is black with alpha 70 of 255, about 27% opacity.
                        sprite_IsActive.color = new Color32(0,0,0,70);
                    }
                    sprite_IsActive.MakePixelPerfect();
                }else
                {
                    sprite_IsActive.enabled = false;

                    // Here the overlay also needs myItem to be null, so a filled Compose slot
                    // loses the dimmed sprite when it is activated.
                    if (SmithyController.currentFunction == SmithyFunctionType.Compose && sprite_IsActive.transform.parent.name == "Intensify_Button1" && myItem == null)
                    {
                        sprite_IsActive.enabled = true;
                        sprite_IsActive.atlas = Manager.AssetAtlas;
                        sprite_IsActive.spriteName = "I_FP_NHJ";
                        sprite_IsActive.color = new Color32(0, 0, 0, 70);
                        sprite_IsActive.MakePixelPerfect();
                    }
                }
            } } }
    /// <summary>
    /// Looked up in the storage on every read instead of cached; it yields null when the slot has
    /// no storage.
    /// </summary>
    public StorageItem observedItem { get { return storage == null ? null : storage.GetItem(number); } }
    /// <summary>
    /// Item this slot currently acts on and displays; the DelaySetSlot coroutines and RenewUI
    /// change or null it.
    /// </summary>
    public StorageItem myItem;
    /// <summary>
    /// Index of this slot inside storage, used for every GetItem, SetItem and Replace call.
    /// </summary>
    public int number;
    /// <summary>
    /// lastHitTime, isClicked and clickTime are the click-timing state shared between OnClick and
    /// CheckClickType.
    /// </summary>
    private float lastHitTime;
    private bool isClicked;
    private int clickTime;
    public bool isPrint=false;
    /// <summary>
    /// Length of the double-click window in seconds. CheckClickType raises it to 0.5 when the
    /// language is Vietnam, and nothing sets it back.
    /// </summary>
    private float doubleClickTime=0.25f;
    private static StorageItem draggedItem;//被拖动的物品
    /// <summary>
    /// Optional MCheckBox on the same GameObject, looked up and subscribed in Awake.
    /// </summary>
    private MCheckBox mCheckBox;
    /// <summary>
    /// Without a storage the given item is handed straight back, so the caller keeps it. Otherwise
    /// whatever storage.Replace returns is passed on, and callers put that back into their own
    /// slot.
    /// </summary>
    public StorageItem Replace(StorageItem item) { return storage == null ? item : storage.Replace(number, item); }

    /// <summary>
    /// Click handler. For a filled slot it records the slot index and storage on the item so the
    /// tip knows where the item sits, then shows Tips. Every click is then counted toward the
    /// double-click check.
    /// </summary>
    void OnClick()
    {
        
        if (myItem != null)
        {
            // In these two scenes the item's Source is set to "shop" before the tip is shown.
            if (Application.loadedLevelName == "MarryScene" || Application.loadedLevelName == "EmailScene")
            {
                myItem.Source = "shop";
            }
            myItem.SoltPosition = number;
            myItem.CurrentStorage = storage;
            
            if (myItem.storagType==StorageType.FunctionalProps)
            {
                // The functionalProps table must hold an entry for ID_type, since fp is
                // dereferenced on the next line.
                FunctionalProps fp = GetInfosFromWebServer.functionalProps.Find(delegate(FunctionalProps r) { return r.ID == myItem.ID_type; });
                // A detail of "0" shows the tip unchanged; any other detail first sets Source to
                // "shop".
                switch (fp.FunctionalPropsTypeDetail)
                {
                    case "0":
                        Tips.Show(myItem);
                        break;
                    case "1":
                    default:
                        myItem.Source = "shop";
                        Tips.Show(myItem);
                        break;
                }
                
            }else
            {
                Tips.Show(myItem);
            }
        }
        // Each click moves lastHitTime forward, so the window is measured from the latest click.
        // Example: a click at t=1.0 starts the coroutine and a second at t=1.2 pushes the deadline
        // to 1.45, where clickTime is 2 and a double click fires.
        lastHitTime = Time.time;
        isClicked = true;
        clickTime++;
        // Only the first click of a burst starts CheckClickType; later clicks just raise
        // clickTime.
        if (clickTime == 1)
            StartCoroutine(CheckClickType());           //计算点击时间

    }

    /// <summary>
    /// Shows or hides the checkbox's check sprite together with its tween; without an MCheckBox it
    /// does nothing.
    /// </summary>
    public void  SetCheckBox( bool b)
    {
       
        if (mCheckBox!=null)
        {
            mCheckBox.checkSprite.enabled = b;
            mCheckBox.tw.enabled = b;
        }
    }

    /// <summary>
    /// Waits until doubleClickTime has passed since the last click, picks single or double handling
    /// from clickTime, and then resets the counters so the next click starts a new coroutine.
    /// </summary>
    private IEnumerator CheckClickType()
    {
        if (MLocalization.instance.currentLanguage == "Vietnam")
        {
            doubleClickTime = 0.5f;
        }
        // Yielding any value other than a wait object resumes the coroutine on the next frame, so
        // this polls once per frame.
        while (Time.time < lastHitTime + doubleClickTime)
            yield return 1;
        if (clickTime > 1)
            OnDoubleClicks();
        else
            OnOneClick();


        isClicked = false;
        clickTime = 0;
        yield return 0;
    }


    /// <summary>
    /// Hides the back icon and the plus and level marks until RenewUI fills the slot. sprite_Add is
    /// hidden along with sprite_Level whenever sprite_Level is assigned.
    /// </summary>
    void Awake()
    {
        backIcon.enabled = false;
        if (sprite_Level)
        {
            sprite_Level.enabled = false;
            sprite_Add.enabled = false;
        }
        mCheckBox = gameObject.GetComponent<MCheckBox>();
        if (mCheckBox!=null)
        {
            // CheckBoxState then forwards every checkbox change to the storage.
            mCheckBox.onStateChange += CheckBoxState;
        }
    }

    /// <summary>
    /// Left empty, so a single click only does what OnClick already did.
    /// </summary>
    void OnOneClick()
    {
    }

    /// <summary>
    /// Double-click handler. It takes the lock, records a tutorial key, re-aims the target storage,
    /// and rejects items that fail the level, expiry or inlay checks. Outside the email scene it
    /// consumes functional and special props through server calls; in the email scene it blocks
    /// some props. It then notifies the storage and, in the smithy only, moves the item into a
    /// matching target slot.
    /// </summary>
    void OnDoubleClicks()
    {
        print("111111");
        print(storageSlotLock);
        // A double click on any slot is ignored while another one is still being handled.
        if (storageSlotLock)
            return;
        storageSlotLock = true;
        if (PlayerInfo.isTutorials && Manager.Tutorials != null && myItem != null)
        {
            // The tutorial key is the item ID joined to the current scene name.
            Manager.Tutorials.SerPrefs(myItem.ID + Application.loadedLevelName);
        }
        // Runs before myItem is checked for null; CheckTragetStorage guards the null case itself
        // but needs SmithyController.mInstance whenever the item is not null.
        CheckTragetStorage(myItem);
        int mark = -1;
        // An empty slot, or one with canDoubleClick false, drops to the final else, which only
        // releases the lock.
        if (myItem != null && canDoubleClick)
        {
            print("111111");
          
            Tips.Hide();
            GetPlayerInfos.mInstance.PlaySound("S_SEL_I");
            
            
            //没有等级的，不能穿戴的装备
            if (BackpackController.mInstance != null)
            {
                // Only in scenes with a backpack controller: equipment below the player's level,
                // or with EffectiveTime 0, is refused with a tip.
                if (myItem.type == ItemType.Equip || myItem.type == ItemType.Equip_Other) {
                    if (BaseAttributes.UserLevel < myItem.unlockLevel)
                    {
                        TextTip.mInstance.Show("您还未达到该装备使用等级！");
                        storageSlotLock = false;
                        return;
                    }
                    else if (myItem.EffectiveTime == 0)
                    {
                        TextTip.mInstance.Show("装备已过期,请续费！");
                        storageSlotLock = false;
                        return;
                     }
                }
            }
            //镶嵌的时候右边的物品的镶嵌等级限制
            if (SmithyController.currentFunction == SmithyFunctionType.Inlay && SmithyController.mInstance != null && storage == SmithyController.mInstance.stoneStorage)
            {
                print("111111");
                if (storage.targetStorage.solts[6].myItem != null)
                {
                    // Example: unlockLevel 12 and colorID 2 give 14, which allows only level-1
                    // gems. 18 allows up to level 2, 25 up to 3, 35 up to 4, and above 40 the
                    // checks set no cap.
                    int colorLevel = storage.targetStorage.solts[6].myItem.unlockLevel + storage.targetStorage.solts[6].myItem.colorID;
                    int gemstoneLevel = 0;
                    if (myItem.type == ItemType.GemStone)
                    {
                        // The gemStone table must contain ID_type, since gs is dereferenced at
                        // once.
                        DB.Model.GemStone gs = GetInfosFromWebServer.gemStone.Find(delegate(DB.Model.GemStone r) { return r.ID == myItem.ID_type; });
                        gemstoneLevel = gs.GemStoneLevel;
                        if ((colorLevel < 15 && gemstoneLevel > 1) || (colorLevel <= 20 && gemstoneLevel > 2) || (colorLevel <= 30 && gemstoneLevel > 3) || (colorLevel <= 40 && gemstoneLevel > 4))
                        {
                            TextTip.mInstance.Show("这件装备不能镶嵌此等级的宝石！");
                            storageSlotLock = false;
                            return;
                        }
                    }
                }
            }
            //普通物品处理（盒子、）
            if (EmailSceneController.mInstance == null)
            {
                if (myItem.storagType == StorageType.FunctionalProps)
                {
                    FunctionalProps fp = GetInfosFromWebServer.functionalProps.Find(delegate(FunctionalProps r) { return r.ID == myItem.ID_type; });
                    switch (fp.FunctionalPropsTypeDetail)
                    {
                        // Detail "0" uses nothing here, and control goes on to the later steps.
                        case "0"://双手剑发光弹
                                      
                            break;

                        // Detail "1": the OpenBox reply is a coin amount, which is parsed with
                        // int.Parse and passed as the first argument of UpdateAttributes before
                        // one item is consumed.
                        case "1"://金币礼盒
                            Hashtable ht11 = new Hashtable();
                            ht11.Add("PI", Manager.Player.ID);
                            ht11.Add("II", myItem.ID);
                            Manager.WebServer.LoadDBCode("Player", "OpenBox", ht11, delegate(string val)
                            {
                                if (BackpackController.mInstance != null)
                                {
                                    BackpackController.mInstance.RefreshMoney();
                               }
                                
                               
                                BaseAttributes.UpdateAttributes(int.Parse(val), 0, 0, 0, false);
                                TextTip.mInstance.Show("获得金币", val);
                                SubItem();
                            });
                            break;
                        // Detail "2": the reply is the new energy total, assigned to currentEnergy
                        // as is rather than added to it.
                        case "2"://活力药水
                            Hashtable ht12 = new Hashtable();
                            ht12.Add("PI", Manager.Player.ID);
                            ht12.Add("II", myItem.ID);
                            Manager.WebServer.LoadDBCode("Player", "OpenBox", ht12, delegate(string val)
                            {
                                SubItem();
                                int mobility = int.Parse(val);
                                TextTip.mInstance.Show(MLocalization.instance.LocalizeByValue("获得活力成功,当前活力:") + mobility);
                                GameTimer.mInstance.currentEnergy = mobility;
                            });
                            break;
                        
                        // Any other detail is a reward recipe: the player's level is checked
                        // against the prop's unlock level, then OpenBox is called; a reply of "0"
                        // releases the lock and grants nothing.
                        default:
                            if (BaseAttributes.UserLevel < fp.UnlockLevel)
                            {
                                TextTip.mInstance.Show("尚不能够使用此物品，需要个人等级", fp.UnlockLevel.ToString());
                                storageSlotLock = false;
                                return;
                            }
                            Hashtable ht = new Hashtable();
                            ht.Add("PI", Manager.Player.ID);
                            ht.Add("II", myItem.ID);
                            Manager.WebServer.LoadDBCode("Player", "OpenBox", ht, delegate(string val)
                            {
                                if (val == "0")
                                {
                                    storageSlotLock = false;
                                    return;
                                }
                                // Drops the reply's first and last characters, so a reply of
                                // length n reaches the JSON reader as n-2 characters.
                                val = val.Remove(0, 1);
                                val = val.Remove(val.Length - 1, 1);
                                Dictionary<string, string> dicJson;
                                try
                                {
                                    // Maps reward indexes "0", "1", ... to strings describing what
                                    // the server granted for each recipe entry; a parse failure
                                    // shows a tip and releases the lock.
                                    dicJson = JsonReader.Deserialize<Dictionary<string, string>>(val);
                                }
                                catch (System.Exception)
                                {
                                    TextTip.mInstance.Show("数据解析出错!");
                                    storageSlotLock = false;
                                    return;
                                }
                                Manager.TaskManager.Trigger(TargetType.UseGiftPack, null, 18);
                                // The recipe has entries split on ';', each "Type:id*count".
                                // Example: "GenStone:3*2;Shell:0*50" gives a GenStone entry with
                                // id part 3 and count 2, and a Shell entry with count 50.
                                string[] strs1 = fp.FunctionalPropsTypeDetail.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);

                                int count8 = 0;
                                foreach (var i8 in strs1)
                                {
                                    string[] strs2 = i8.Split(new char[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
                                    
                                   
                                    string[] strs1_1 = strs2[1].Split(new char[] { '*' }, System.StringSplitOptions.RemoveEmptyEntries);
                                    string type1 = strs2[0];
                                    int id1 = 0;
                                    // count9 is the number after '*', used as the grant amount for
                                    // stackable types.
                                    int count9 = int.Parse(strs1_1[1]);
                                    // The server's string for entry k is read under key "k" and
                                    // split on '&'. Each piece is "a-b": a is the first argument
                                    // of AutoAddByID and b the ID. Example: "101-5&102-5" gives
                                    // two pieces.
                                    string[] strs12 = dicJson[count8.ToString()].ToString().Split(new char[] { '&' });
               
                                    StorageItem tempItem = new StorageItem();
                                    string[] itemStrings = null;
                                    print(i8);
                                    switch (type1)
                                    {
                                        // Equip and Weapon add every '&' piece, one unit each, and
                                        // differ only in the last argument (1 or 0). The later
                                        // types use only the first piece, with count9 units.
                                        case "Equip":
                                           for (int i1 = 0; i1 < strs12.Length; i1++)
                                            {
                                                itemStrings = strs12[i1].Split(new char[] { '-' });
                                                id1 = int.Parse(itemStrings[1]);

                                                //加入相同ID的物品
                                                ItemsInfo.mInstance.AutoAddByID(int.Parse(itemStrings[0]), id1, 1, 1);
                                            }
                                            break;
                                        case "Weapon":
                                           for (int i1 = 0; i1 < strs12.Length; i1++)
                                            {
                                                itemStrings = strs12[i1].Split(new char[] { '-' });
                                                id1 = int.Parse(itemStrings[1]);

                                                //加入相同ID的物品
                                                ItemsInfo.mInstance.AutoAddByID(int.Parse(itemStrings[0]), id1, 1, 0);
                                            }
                                            break;
                                        case "GenStone":
                                            itemStrings = strs12[0].Split(new char[] { '-' });
                                            id1 = int.Parse(itemStrings[1]);

                                            //加入相同ID的物品
                                            ItemsInfo.mInstance.AutoAddByID(int.Parse(itemStrings[0]), id1, count9, 4);
                                            break;
                                        case "PowerUpStone":
                                            itemStrings = strs12[0].Split(new char[] { '-' });
                                            id1 = int.Parse(itemStrings[1]);

                                            //加入相同ID的物品
                                            ItemsInfo.mInstance.AutoAddByID(int.Parse(itemStrings[0]), id1, count9, 3);
                                            break;
                                        // The ID comes from the recipe's id part rather than the
                                        // server string. 1 maps to ExplorsionSton, 2 to
                                        // CombinWater and anything else to FunctionalProps, and
                                        // that enum value is passed as an int.
                                        case "FunctionalProps":
                                            itemStrings = strs12[0].Split(new char[] { '-' });
                                            id1 = int.Parse(strs1_1[0]);
                                            ItemType fType=ItemType.Equip;
                                            switch (id1)
                                            {
                                                case 1:
                                                    fType = ItemType.ExplorsionSton;
                                                    break;
                                                case 2:
                                                    fType = ItemType.CombinWater;
                                                    break;
                                                default:
                                                    fType = ItemType.FunctionalProps;
                                                    break;

                                            }
                                            //加入相同ID的物品
                                            ItemsInfo.mInstance.AutoAddByID(int.Parse(itemStrings[0]), id1, count9, (int)fType);
                                            break;
                                        case "SpecialProps":
                                            itemStrings = strs12[0].Split(new char[] { '-' });
                                            id1 = int.Parse(itemStrings[1]);
                                            //加入相同ID的物品
                                            ItemsInfo.mInstance.AutoAddByID(int.Parse(itemStrings[0]), id1, count9, 11);
                                            break;
                                      
                                        case "UrberStone":
                                            itemStrings = strs12[0].Split(new char[] { '-' });
                                            id1 = int.Parse(itemStrings[1]);
                                            ItemsInfo.mInstance.AutoAddByID(int.Parse(itemStrings[0]), id1, count9, 6);
                                            break;
                                        case "LuckCharm":
                                            itemStrings = strs12[0].Split(new char[] { '-' });
                                            id1 = int.Parse(itemStrings[1]);
                                            ItemsInfo.mInstance.AutoAddByID(int.Parse(itemStrings[0]), id1, count9, 7);
                                            break;

                                       // Shell adds no item; count9 goes in as the third argument
                                       // of UpdateAttributes.
                                       case "Shell":
                                           itemStrings = strs12[0].Split(new char[] { '-' });
                                           id1 = int.Parse(itemStrings[1]);
                                           BaseAttributes.UpdateAttributes(0, 0, count9, 0, false);
                                           break;
                                        // An unknown type is only logged, but count8 still
                                        // advances, so later entries keep lining up with the
                                        // server's keys.
                                        default:
                                            print("不是有效类型！");
                                            break;



                                    }
                                    count8++;
                                }
                                //这边扣除物品数量
                                if (myItem.count > 1)
                                {
                                    myItem.count--;
                                    storage.SetItem(number, myItem);
                                }
                                else
                                {
                                    storage.SetItem(number, null);
                                }
                                //刷新一下物品装备信息
                                storage.AutoAddItems(ItemsInfo.items_Stone);
                            });

                            break;
                    }
                }
                //点击特殊道具
                if (myItem.storagType == StorageType.SpecialProps && myItem.ID_type != 1)
                {
                    SpecialProps sp = GetInfosFromWebServer.specialProps.Find(delegate(SpecialProps r) { return r.ID == myItem.ID_type; });
                    Hashtable ht = new Hashtable();

                    ht.Add("PI",Manager.Player.ID);
                    ht.Add("II", myItem.ID);
                    Manager.WebServer.LoadDBCode("Player", "OpenSpecialProps", ht, delegate(string val)
                    {
                        switch (val)
                        {
                            case "-1":
                                TextTip.mInstance.Show("无可用的物品!");
                                break;
                            case "-2":
                                TextTip.mInstance.Show("当前已获得额外体力状态!");
                                break;
                            case "-3":
                                TextTip.mInstance.Show("当前物品不属于你!");
                                break;
                            default:
                                // TimeSpan.Parse reads for example "01:30:00" as Hours 1, Minutes
                                // 30, Seconds 0; only those three parts are handed to the timer,
                                // so a days part is not passed on.
                                System.TimeSpan ts1 = System.TimeSpan.Parse(val);
                                // VitalityBonus is nullable and is read with .Value, so it must
                                // hold a value here.
                                BaseAttributes.ExtraMobility = (int)sp.VitalityBonus.Value;
                                BaseAttributes.ExtraMobilityItemID = sp.ID;
                                GameTimer.mInstance.SetExtraMobilityTime(ts1.Hours, ts1.Minutes, ts1.Seconds);
                                GameTimer.mInstance.BeginExtraMobilityTimer();
                                if (myItem.count > 1)
                                {
                                    myItem.count--;
                                    storage.SetItem(number, myItem);
                                }
                                else
                                {
                                    storage.SetItem(number, null);
                                }
                                break;
                        }
                        // Runs after every reply, error or not, so this path always releases the
                        // lock.
                        storageSlotLock = false;
                    });

                }
            }
            else
            {
                print("111111");
                if (myItem.storagType==StorageType.FunctionalProps)
                {
                    FunctionalProps fp = GetInfosFromWebServer.functionalProps.Find(delegate(FunctionalProps r) { return r.ID == myItem.ID_type; });
                    if (fp.ID>=8&&fp.ID<=18)
                    {
                        TextTip.mInstance.Show("该物品不能被发送!");
                        storageSlotLock = false;
                        return;
                    }
                }else if (myItem.storagType == StorageType.SpecialProps)
                {
                    TextTip.mInstance.Show("该物品不能被发送!");
                    storageSlotLock = false;
                    return;
                }
            }

            // The owning storage hears about the double click before any of the smithy-only moving
            // below.
            storage.OnDoubleClick(this);
            // The move into a target slot happens only in a smithy scene. The backpack scene, a
            // missing target, a target equal to storage_Equip, or no SmithyController each stop
            // here and release the lock.
            if (Application.loadedLevelName=="BackPack")
            {
                storageSlotLock = false;
                return;
            }
            if (storage.targetStorage == null)
            {
                storageSlotLock = false;
                return;
            }
            if (SmithyController.mInstance!=null)
            {
                if (storage.targetStorage == SmithyController.mInstance.storage_Equip)
                {
                    storageSlotLock = false;
                    return;
                }

            }else
            {
                storageSlotLock = false;
                return;
            }

            // A real storage copies the item into a matching target slot; a non-real one sends it
            // back through Clear.
            if (storage.isRealStorage)
            {
                print("111111");

                
                print(storage.targetStorage.solts.Count);
                    // Scans target slots in order. Smelt slots other than the last get their own
                    // rules. Otherwise the first empty, active slot of the same type takes the
                    // item, and an occupied match is only remembered so it can be replaced if no
                    // empty slot turns up.
                    for (int i = 0; i < storage.targetStorage.solts.Count; i++)
                    {
                        
                       if (storage.targetStorage == SmithyController.mInstance.storage_Smelt && i != storage.targetStorage.solts.Count-1)
                       {
                           // Only items with Meltable equal to 1 may go into the smelt slots;
                           // others show a tip and stop the scan.
                           if (myItem.Meltable==1)
                           {
                               // With currentType All, an item in the last smelt slot is pushed
                               // out first, and the item then goes into the first empty slot;
                               // occupied slots make the loop move on.
                               if (SmeltController.mInstance.currentType == ItemType.All)
                               {
                                    //当框里的物品类型为任意物品时,如果右侧最后一格要是有物体，要先清除
                                   if (storage.targetStorage.items[storage.targetStorage.solts.Count - 1] != null)
                                   { 
                                        storage.targetStorage.solts[storage.targetStorage.solts.Count - 1].ClearImmediately();
                                   }
                                    //然后再把dragged物品放到i格物品里
                                   if (storage.targetStorage.items[i] == null)
                                   {
                                    //框里的物品类型改变
                                       storage.targetStorage.solts[i].soltType = SmeltController.mInstance.currentType;
                                       // A stack larger than one sends a single unit and keeps the
                                       // rest here. A single item hides this slot's icons at once
                                       // and moves whole. Both animate the cursor toward the
                                       // target slot.
                                       if (myItem.count > 1)
                                       {
                                           StartCoroutine(DelaySetSlot(i, 1));
                                           ItemCursor.Set(Manager.AssetAtlas, myItem.spriteName, transform, storage.targetStorage.solts[i].transform);
                                       }
                                       else
                                       {
                                           DisableUI();
                                           StartCoroutine(DelaySetSlot(i));
                                           ItemCursor.Set(Manager.AssetAtlas, myItem.spriteName, transform, storage.targetStorage.solts[i].transform);
                                       }
                                       storageSlotLock = false;
                                       break;
                                   }
                               }
                               else
                               {
                                   if (storage.targetStorage.items[i] == null)
                                   {
                                       // With a fixed smelt type, the item's name must equal
                                       // SmeltController.mInstance.cName; a different name ends
                                       // the scan with a tip.
                                       if (myItem.name == SmeltController.mInstance.cName)
                                       {
                                           storage.targetStorage.solts[i].soltType = SmeltController.mInstance.currentType;
                                           if (myItem.count > 1)
                                           {
                                               StartCoroutine(DelaySetSlot(i, 1));
                                               ItemCursor.Set(Manager.AssetAtlas, myItem.spriteName, transform, storage.targetStorage.solts[i].transform);
                                           }
                                           else
                                           {
                                               DisableUI();
                                               StartCoroutine(DelaySetSlot(i));
                                               ItemCursor.Set(Manager.AssetAtlas, myItem.spriteName, transform, storage.targetStorage.solts[i].transform);
                                           }
                                           storageSlotLock = false;
                                           break;
                                       }
                                       else
                                       {
                                           TextTip.mInstance.Show("类型不一样");
                                           storageSlotLock = false;
                                           break;
                                       }
                                   }
                               }
                           }else
                           {
                               TextTip.mInstance.Show("不能够进行熔炼");
                               storageSlotLock = false;
                               break;
                           }
                        }else if (storage.targetStorage.solts[i].soltType == myItem.type && storage.targetStorage.solts[i].myItem == null && storage.targetStorage.solts[i].isActive)
                        {

                            // Intensify checks: an Equip already at maxLevel is refused, and so is
                            // any move while the item in target slot 5 is at its maxLevel.
                            if (storage.targetStorage == SmithyController.mInstance.storage_Intensify)
                            {
                                if (myItem.type == ItemType.Equip && myItem.level==myItem.maxLevel)
                                {
                                    TextTip.mInstance.Show("已达到可强化上限");
                                    storageSlotLock = false;
                                    return;
                                }

                                if (storage.targetStorage.items[5]!=null&&storage.targetStorage.items[5].level==storage.targetStorage.items[5].maxLevel)
                                {
                                    TextTip.mInstance.Show("强化物体已达上限,不可再被强化");
                                    storageSlotLock = false;
                                    return;
                                }
                            }

                            //右边空的,左边对应的地方有物品(类型相同),
                            if (myItem.count > 1 && myItem.type == ItemType.PowerUpStone)
                                //c里有元素并且数量大于1
                                CountPanelController.Show(myItem.count, AtlasManager.GetIconAtlas(), myItem.spriteName, gameObject, i);
                            else
                                OneItemReplace(i);
                            storageSlotLock = false;
                            break;
                        }
                        else if (storage.targetStorage.solts[i].soltType == myItem.type && storage.targetStorage.solts[i].myItem != null && storage.targetStorage.solts[i].isActive && mark == -1 &&
                            storage.targetStorage.solts[i].isActive && storage.targetStorage.solts[i].canDoubleClick)
                        {
                            //还有没找到的格子,dragged与slot物体的类型一样,且slot格内有物体
                            mark = i;//要替换的地址
                            // When the only occupied match is the last slot itself, it is replaced
                            // at once, because no later iteration remains.
                            if (i == storage.targetStorage.solts.Count - 1)
                            {
                                if (myItem.count > 1 && myItem.type == ItemType.PowerUpStone)
                                    CountPanelController.Show(myItem.count, AtlasManager.GetIconAtlas(), myItem.spriteName, gameObject, mark);
                                else
                                    OneItemReplace(mark);
                                mark = -1;
                            }
                        }
                        else if (i == storage.targetStorage.solts.Count - 1 && mark != -1)
                        {
                            print("111111");
                        	if (myItem.count>1&& myItem.type== ItemType.PowerUpStone)
                        	   //c里有元素并且数量大于1
                        	   CountPanelController.Show(myItem.count,AtlasManager.GetIconAtlas(),myItem.spriteName,gameObject,mark);
						else
						   OneItemReplace(mark);
						mark= -1;
                        	
                       }

                        // Released at the end of every iteration, so paths that break out or fall
                        // through leave the lock clear; the delayed move itself is still pending.
                        storageSlotLock = false;
                   }

                print("enable");
            }
            else if (!storage.isRealStorage)
            {
                print("Disable");
                // A non-real storage hides this slot's icons right away, then Clear sends the item
                // to its target.
                DisableUI();
                Clear();
            }
            else
            {
                storageSlotLock = false;
            }
        }
        else
        {
            storageSlotLock = false;
        }
    }
    /// <summary>
    /// Consumes one unit: a stack loses one, and a last unit empties the slot.
    /// </summary>
    private void SubItem()
    {
        if (myItem.count > 1)
        {
            myItem.count--;
            storage.SetItem(number, myItem);
        }
        else
        {
            storage.SetItem(number, null);
        }
    }
     
    /// <summary>
    /// A stack larger than one sends one unit to target slot i and keeps the rest; otherwise the
    /// whole item goes and this slot's icons are hidden at once.
    /// </summary>
    public void OneItemReplace(int i = 0)
    {
        if (myItem.count > 1)
        {
            StartCoroutine(DelaySetSlot(i, 1));
            ItemCursor.Set(Manager.AssetAtlas, myItem.spriteName, transform, storage.targetStorage.solts[i].transform);
        }
        else
        {
            DisableUI();
            StartCoroutine(DelaySetSlot(i));
            ItemCursor.Set(Manager.AssetAtlas, myItem.spriteName, transform, storage.targetStorage.solts[i].transform);
        }
    }
    /// <summary>
    /// The bool test on storage uses UnityEngine.Object's implicit conversion, so a destroyed
    /// Storage also counts as missing.
    /// </summary>
    public void CheckBoxState(bool b)
    {

        if (storage)
        {
            storage.OnSlotSelect(this, b);
        } 
    }



    /// <summary>
    /// 检查背包物品目标存储区
    /// </summary>
    /// <param name="si"></param>
    public void CheckTragetStorage(StorageItem si)
    {
        // Unless the storage is pinned by targetStorageStill, Equip items aim at the smithy's
        // weapon storage and every other type, Equip_Other included. aims at the stone storage.
        // The choice is stored on the Storage and so is shared by all of its slots.
        if (!storage.targetStorageStill && si != null)
        {
            switch (si.type)
            {
                case ItemType.Equip:
                    storage.targetStorage = SmithyController.mInstance.weaponStorage;
                    break;
                default:
                    storage.targetStorage = SmithyController.mInstance.stoneStorage;
                    break;
            }
        } 


    }
    /// <summary>
    /// Animated return of the whole item to the target storage. CheckSameNull picks the slot, and
    /// an empty slot gets a swap through DelaySetSlot while a same-name stack gets merged through
    /// DelaySetSlotByCount. With no place found, the lock is released and nothing moves.
    /// </summary>
    public void Clear()
    {
        if (!storage.targetStorageStill)
        {
            switch (myItem.type)
            {
                case ItemType.Equip:
                    storage.targetStorage = SmithyController.mInstance.weaponStorage;
                    break;
                default:
                    storage.targetStorage = SmithyController.mInstance.stoneStorage;
                    break;
                
            }
            
        }
        int mark = CheckSameNull();
        if (mark != -1)
        {
            if (storage.targetStorage.solts[mark].myItem == null)
            {
                StartCoroutine(DelaySetSlot(mark));
                ItemCursor.Set(Manager.AssetAtlas, myItem.spriteName, transform, storage.targetStorage.solts[mark].transform);
            }
            else
            {
                StartCoroutine(DelaySetSlotByCount(mark, myItem.count));
                ItemCursor.Set(Manager.AssetAtlas, myItem.spriteName, transform, storage.targetStorage.solts[mark].transform);
            }
        }
        else
        {
            print("no empty solt and same solt");
            storageSlotLock = false;
        }
    }
    /// <summary>
    /// Same choice as Clear but without delay or cursor. With canDoubleClick false the slot is
    /// simply emptied and redrawn; with no target slot found nothing changes.
    /// </summary>
    public void ClearImmediately()
    {
        if (canDoubleClick)
        {
            if (!storage.targetStorageStill)
            {
                switch (myItem.type)
                {
                    case ItemType.Equip:
                        storage.targetStorage = SmithyController.mInstance.weaponStorage;
                        break;
                    default:
                        storage.targetStorage = SmithyController.mInstance.stoneStorage;
                        break;
                }
            }
            int mark = CheckSameNull();
            if (mark != -1)
            {
                if (storage.targetStorage.solts[mark].myItem == null)
                {
                    // The target slot's Replace result is written back into this slot, so the two
                    // slots trade contents.
                    StorageItem si = storage.targetStorage.solts[mark].Replace(myItem);
                    print("replace:" + number);
                    storage.SetItem(number, si);
                }
                else
                {
                    print("new:" + number + "   ");
                    // Merge case: the whole count is added to the target stack, this slot is
                    // emptied, and both slots redraw.
                    storage.targetStorage.AddCount(mark, myItem.count);
                    storage.SetItem(number, null);
                    RenewUI();
                    storage.targetStorage.solts[mark].RenewUI();
                }
            }
            else
            {
                print("no empty solt and same solt");
            }
        }else
        {
            storage.SetItem(number, null);
            RenewUI();
        }
    }
    /// <summary>
    /// Returns the first target index whose item has this item's name and type (never for Equip, so
    /// equipment never stacks). Failing that, the first empty index, else -1. Example: [null,
    /// Stone, null] with a Stone gives 1; without a Stone it gives 0.
    /// </summary>
    private int CheckSameNull()
    {
        int markN = -1;
        int markS = -1;
        //没有目标仓库就返回
        if (storage.targetStorage == null)
            return -1;
        for (int i = 0; i < storage.targetStorage.items.Count; i++)
        {
            if (storage.targetStorage.items[i] != null && myItem.name == storage.targetStorage.items[i].name && myItem.type != ItemType.Equip && myItem.type == storage.targetStorage.items[i].type)
            {
                markS = i;
                break;
            }
            else if (storage.targetStorage.items[i] == null && markN == -1)
            {
                markN = i;
            }
        }
        if (markS != -1)
        {
            return markS;
        }
        else if (markN != -1)
        {
            return markN;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Does nothing for a count of 0 or less. StartCoroutine runs DelaySetSlot up to its first
    /// yield at once, so storage.midItem already carries the sprite name when the cursor is set.
    /// </summary>
    void OnCountPanelFinish()
    {
        print(CountPanelController.currentCount+ "**currentCount");
        if (CountPanelController.currentCount > 0)
        {
            StartCoroutine(DelaySetSlot(CountPanelController.mInstance.currenSoltNum, CountPanelController.currentCount));
            ItemCursor.Set(Manager.AssetAtlas, storage.midItem.spriteName, transform, storage.targetStorage.solts[CountPanelController.mInstance.currenSoltNum].transform);
        }
    }
    /// <summary>
    /// Whole-item move. Checkbox selection is blocked in the smithy and backpack controllers for
    /// the 0.5 s cursor animation, then this item goes into target slot num and whatever Replace
    /// returns comes back here.
    /// </summary>
    IEnumerator DelaySetSlot(int num)
    {
        if (SmithyController.mInstance != null)
            SmithyController.mInstance.checkBoxCanCheck = false;
        if (BackpackController.mInstance != null)
        {
            BackpackController.mInstance.checkBoxCanCheck = false;
        }
        yield return new WaitForSeconds(0.5f);
        if (SmithyController.mInstance != null)
            SmithyController.mInstance.checkBoxCanCheck = true;
        if (BackpackController.mInstance != null)
        {
            BackpackController.mInstance.checkBoxCanCheck = true;
        }
        ItemCursor.Clear();
        StorageItem si = storage.targetStorage.solts[num].Replace(myItem);
        storage.SetItem(number, si);
    }
    /// <summary>
    /// Split move of count units. The copy and the midItem sprite are set before the first yield.
    /// Example: a stack of 5 with count 2 leaves 3 here and puts a 2-unit copy in slot num; count 5
    /// empties this slot.
    /// </summary>
    IEnumerator DelaySetSlot(int num,int count)
    {
        StorageItem temp = new StorageItem();
        temp = temp.CopyItemByCount(myItem, count);
        storage.midItem.spriteName = temp.spriteName;

        if (SmithyController.mInstance != null)
            SmithyController.mInstance.checkBoxCanCheck = false;
        if (BackpackController.mInstance != null)
            BackpackController.mInstance.checkBoxCanCheck = false;
        yield return new WaitForSeconds(0.5F);
        if (SmithyController.mInstance != null)
            SmithyController.mInstance.checkBoxCanCheck = true;
        if (BackpackController.mInstance != null)
            BackpackController.mInstance.checkBoxCanCheck = true;
        ItemCursor.Clear();
        if (count == myItem.count)
        {
            myItem = null;
        }else
        {
            myItem.count -= count;
        }
        // An occupied target slot first sends its own item on through ClearImmediately, so the
        // copy lands in an empty slot.
        if (storage.targetStorage.items[num] != null)
        {
            storage.targetStorage.solts[num].ClearImmediately();
        } 
        storage.targetStorage.SetItem(num, temp);
        storage.SetItem(number, myItem);
        RenewUI();
    }
    /// <summary>
    /// Merge move: after the 0.5 s animation this slot is emptied and its count is added to target
    /// slot num, then both slots redraw.
    /// </summary>
    IEnumerator DelaySetSlotByCount(int num, int count)
    {
        if (SmithyController.mInstance != null)
            SmithyController.mInstance.checkBoxCanCheck = false;
        if (BackpackController.mInstance != null)
            BackpackController.mInstance.checkBoxCanCheck = false;
        yield return new WaitForSeconds(0.5F);
        if (SmithyController.mInstance != null)
            SmithyController.mInstance.checkBoxCanCheck = true;
        if (BackpackController.mInstance != null)
            BackpackController.mInstance.checkBoxCanCheck = true;
        ItemCursor.Clear();
        storage.SetItem(number, null);
        storage.targetStorage.AddCount(num, count);
        RenewUI();
        storage.targetStorage.solts[num].RenewUI();
    }
    /// <summary>
    /// Hides icon, frame, level marks and count text. sprite_Level is assumed assigned whenever
    /// sprite_Add is.
    /// </summary>
    public void DisableUI()
    {
        aheadIcon.enabled = false;
        backIcon.enabled = false;
        if (sprite_Add)
        {
            sprite_Add.enabled = false;
            sprite_Level.enabled = false;
        }
        countLabel.text = string.Empty;
        if (sprite_TimeLeft)
        {
            sprite_TimeLeft.enabled = false;
        }
        
    }
    /// <summary>
    /// Needs a non-null myItem. Equipment shows a frame tinted with the item's color, a time-passed
    /// mark when EffectiveTime is 0, and "+" with a level sprite when level is above 0, for example
    /// level 3 gives "GUI_Font_3". Other items show a count only for stacks above one.
    /// </summary>
    public void EnabelUI()
    {
        if (aheadIcon != null)
        { 
            aheadIcon.enabled = true;
            aheadIcon.atlas = AtlasManager.GetIconAtlas();
            aheadIcon.spriteName = myItem.spriteName;
            aheadIcon.MakePixelPerfect();
            if (myItem.type == ItemType.Equip)
            {

                backIcon.enabled = true;
                backIcon.color = myItem.color;
                if (sprite_TimeLeft&&myItem.EffectiveTime==0)
                {
                    sprite_TimeLeft.enabled = true;
                    sprite_TimeLeft.atlas = AtlasManager.GetIconAtlas();
                    sprite_TimeLeft.spriteName = "GUI_Font_TimePassed";
                }else if (sprite_TimeLeft && myItem.EffectiveTime != 0)
                {
                    sprite_TimeLeft.enabled = false;
                }
                if (sprite_Add)
                {
                    if (myItem.level > 0)
                    {
                        sprite_Add.atlas = AtlasManager.GetIconAtlas();
                        sprite_Add.enabled = true;
                        sprite_Add.MakePixelPerfect();

                        sprite_Add.spriteName = "GUI_Font_+";
                        sprite_Add.MakePixelPerfect();

                        sprite_Level.atlas = AtlasManager.GetIconAtlas();
                        sprite_Level.enabled = true;
                        sprite_Level.spriteName = "GUI_Font_" + myItem.level;
                        sprite_Level.MakePixelPerfect();
                    }
                    else
                    {
                        sprite_Add.enabled = false;
                        sprite_Level.enabled = false;
                    }
                }
            }
            else if (myItem.count > 1 && countLabel)
            {
                // A stack of 12 shows "12"; Equip items never reach this branch, so their count
                // text is left as it was.
                countLabel.text = myItem.count + string.Empty;
            }
            else
            {
                countLabel.text = string.Empty;
            }
        }
    }
    /// <summary>
    /// Redraws from myItem; a count of 0 or less is treated as empty and nulls the item. A live
    /// item gets its CurrentSlot and CurrentStorage pointed here. Every call also releases
    /// storageSlotLock.
    /// </summary>
    public void RenewUI()
    {
        if (myItem != null)
        {
            if (myItem.count <= 0)
            {
                myItem = null;
                DisableUI();
            }
            else
            {
                EnabelUI();
                myItem.CurrentSlot = this;
                myItem.CurrentStorage = storage;
            }
        }
        else
        {
            DisableUI();
        }
        storageSlotLock = false;
    }
    /// <summary>
    /// Delayed form of RenewUI; it must be started as a coroutine for the wait to happen.
    /// </summary>
    public IEnumerator RenewUI(float time)
    {
        yield return new WaitForSeconds(time);
        RenewUI();
    }

}
