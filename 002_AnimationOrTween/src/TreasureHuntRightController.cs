/*
 * Runs a tiered treasure-hunt lottery: it loads reward entries from the web server, groups them by
 * tier and binds them in order to a fixed pool of slot controllers. Init parses the "Draw" rows
 * into Data and then calls SetTreasureHuntType. SetTreasureHuntType sorts the chosen tier by Sort,
 * binds the slots, links them into a ring through NextGO and re-enables input after a delay. The
 * OK click checks and deducts the tier's gold cost, locks input and starts the run from slot 0.
 * OpenAward shows the prize, raises that entry's Sort by NextSort and rebinds the same tier, so
 * later draws see a new order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using DB.Model;
using AssemblyCSharp;
using LitJson;

public class TreasureHuntRightController : MonoBehaviour
{
    /// <summary>
    /// Static tier that the OK handler uses to pick the gold cost. Only SetTreasureHuntType assigns
    /// it, so it always matches the last tier that was bound.
    /// </summary>
    public static TreasureHuntType treasureHuntType;
    public GameObject ItemsGO;
    /// <summary>
    /// Reward entries grouped by tier. Start creates the three lists and Init fills them. The tier
    /// comes from each row's DrawKind.
    /// </summary>
    private Dictionary<TreasureHuntType, List<TreasureHuntItemData>> Data;
    /// <summary>
    /// Slot controllers, in the order GetComponentsInChildren returns them. Index i shows
    /// Data[CutType][i], so this list needs at least as many entries as the largest tier.
    /// </summary>
    private List<TreasureHuntItemController> TreasureHuntItems;
    private TreasureHuntType CutTreasureHuntType;

    /// <summary>
    /// Start leaves this at 1. The OK click sets 2, and every SetTreasureHuntType call sets it back
    /// to 1.
    /// </summary>
    public int RunIndex = 1; //0 表示不可点击 //1 表示可点击  //2表示运行状态
    bool isInit = true;
    public GameObject OkGO;
    public GameObject TragGO;
    /// <summary>
    /// Passed unchanged to PhotonNetwork.TreasureHunt on each draw.
    /// </summary>
    public int SendType = 1;
    public GameObject DialogGO;
    public GameObject DialogLabelGO;
    private UILabel UIDialogLabel;
    private TweenScale UITWDialog;

    public GameObject OkNumGO;
    private UILabel UIOkNum;

    public GameObject MoneyGO;
    private UILabel UIMoney;

    /// <summary>
    /// Number of finished draws shown in the OkNum label. IOpenAward increments it.
    /// </summary>
    private int OKNumIndex;

    /// <summary>
    /// The first slot ever found holding an entry with Sort 0. It is assigned only while null, so
    /// later tier changes keep the first one found.
    /// </summary>
    public TreasureHuntItemController DefaultTrHuCr;


    public BoxCollider OkBox;


    /// <summary>
    /// Tier whose entries are currently bound to the slots. SetTreasureHuntType reads the old value
    /// before it overwrites it.
    /// </summary>
    private TreasureHuntType CutType;

    /// <summary>
    /// GameObject of the slot passed to OpenAward. It is cleared when the tier changes.
    /// </summary>
    public GameObject CutTrHuCr;

    /// <summary>
    /// True when the last SetTreasureHuntType call switched to a different tier, false when it
    /// rebound the same tier.
    /// </summary>
    public bool ReSet;

    /// <summary>
    /// Controller passed to OpenAward. Its entry's ID lets the same reward be found again after
    /// re-sorting.
    /// </summary>
    public TreasureHuntItemController CutTrHuCrP;

    /// <summary>
    /// The previously selected slot's GameObject after rebinding, or null after a tier switch.
    /// </summary>
    public GameObject ChangeGo;

    public GameObject LeftGO;
    public TreasureHuntLeftController TrHuLeft;


    public static TreasureHuntRightController mInstance;

    /// <summary>
    /// Registers the static instance in Awake, so other scripts can reach it before Start runs.
    /// </summary>
    void Awake()
    {
        mInstance = this;
    }
    void Start()
    {

        TrHuLeft = LeftGO.GetComponent<TreasureHuntLeftController>();

        CutType = TreasureHuntType.Primary;

        UITWDialog = DialogGO.GetComponent<TweenScale>();
        // Plays the dialog's scale tween backwards so the dialog starts collapsed.
        UITWDialog.Play(false);
        UIDialogLabel = DialogLabelGO.GetComponent<UILabel>();
        OkBox = OkGO.GetComponent<BoxCollider>();


        UIOkNum = OkNumGO.GetComponent<UILabel>();
        // OKNumIndex is still 0 here, so the counter label starts at "0".
        UIOkNum.text = OKNumIndex.ToString();


        UIMoney = MoneyGO.GetComponent<UILabel>();
        UIMoney.text = BaseAttributes.GoldString;

        // All three tier keys must exist before Init runs. Data[(TreasureHuntType)Type] throws for
        // any other key, and the catch in Init handles that.
        CutTreasureHuntType = TreasureHuntType.Primary;
        TreasureHuntItems = new List<TreasureHuntItemController>();
        Data = new Dictionary<TreasureHuntType, List<TreasureHuntItemData>>();
        Data.Add(TreasureHuntType.Primary, new List<TreasureHuntItemData>());
        Data.Add(TreasureHuntType.Intermediate, new List<TreasureHuntItemData>());
        Data.Add(TreasureHuntType.Advanced, new List<TreasureHuntItemData>());



        // The list order fixed here is the index order used everywhere below, including the NextGO
        // ring built in SetTreasureHuntType.
        foreach (TreasureHuntItemController tri in ItemsGO.transform.GetComponentsInChildren<TreasureHuntItemController>())
        {
            TreasureHuntItems.Add(tri);
        }




        #region  开始抽奖按钮
        // OK button handler. It checks the cost first, then locks input, starts the run, sends the
        // request and deducts gold. If gold is short it returns before touching any state.
        UIEventListener.Get(OkGO).onClick = delegate {
            bool isNoGold = false;
            // Costs per tier are 500, 5000 and 50000 gold. For example, with 4999 gold at the
            // Intermediate tier the tip is shown and nothing else happens.
            switch (treasureHuntType)
            {
                case TreasureHuntType.Primary:
                    if (BaseAttributes.Gold < 500)
                    {
                        TextTip.mInstance.Show("金币不足!");
                        isNoGold = true;
                    }
                    break;
                case TreasureHuntType.Intermediate:
                    if (BaseAttributes.Gold < 5000)
                    {
                        TextTip.mInstance.Show("金币不足!");
                        isNoGold = true;
                    }
                    break;
                case TreasureHuntType.Advanced:
                    if (BaseAttributes.Gold < 50000)
                    {
                        TextTip.mInstance.Show("金币不足!");
                        isNoGold = true;
                    }
                    break;
            }
            if (isNoGold)
                return;
            // Marks the run as active and disables the left panel and the OK button. ReSetOK
            // re-enables them after the next SetTreasureHuntType call.
            RunIndex = 2;
            TrHuLeft.BoxCollider(false);
            OkBox.enabled = false;

            // Only the slots bound to the current tier are closed and locked. Slots past
            // Data[CutType].Count are inactive and are left alone.
            for (int i = 0; i < Data[CutType].Count; i++)
            {
                TreasureHuntItems[i].CloseItem();
                TreasureHuntItems[i].BoxCollider(false);
            }
            // Starts the run at slot 0, the entry with the lowest Sort after the last rebind.
            TreasureHuntItems[0].StartMove = true;

            //发送抽取
            PhotonNetwork.TreasureHunt(SendType);
            // Gold is deducted locally right after the request is sent, using the same per-tier
            // amounts as the check above, and the money label is updated at once.
            switch (treasureHuntType)
            {
                case TreasureHuntType.Primary:
                    BaseAttributes.UpdateAttributes(-500, 0, 0, 0, false);
                    break;
                case TreasureHuntType.Intermediate:
                    BaseAttributes.UpdateAttributes(-5000, 0, 0, 0, false);
                    break;
                case TreasureHuntType.Advanced:
                    BaseAttributes.UpdateAttributes(-50000, 0, 0, 0, false);
                    break;
            }

            RefreshMoney();

        };
        #endregion


        // Init runs last because its callback uses Data, TreasureHuntItems and UITWDialog, which
        // are all set up above.
        Init();
    }
    public void RefreshMoney()
    {
        UIMoney.text = BaseAttributes.GoldString;
    }
    /// <summary>
    /// Locks the current tier's slots without touching the OK button or the left panel.
    /// </summary>
    public void SetBox()
    {
        for (int i = 0; i < Data[CutType].Count; i++)
        {
            TreasureHuntItems[i].BoxCollider(false);
        }
    }


    void OnTreasureHunt()
    {
    }






    /// <summary>
    /// Shuffles slot positions by swapping localPosition, never by reordering the list. Slots 0–3
    /// never move, and any swap involving sel is skipped. SetTreasureHuntType restores positions
    /// from OldGO only when the tier changes.
    /// </summary>
    public void StartRandom(TreasureHuntItemController sel)
    {
        System.Random rd = new System.Random();
        for (int q = 4; q < Data[CutType].Count; q++)
        {
            // The upper bound of Next is exclusive, so w is from 4 to Count-2. For example, with
            // 12 entries q runs from 4 to 11 and w from 4 to 10.
            int w = rd.Next(4, Data[CutType].Count - 1);
            if (sel != TreasureHuntItems[q] && TreasureHuntItems[w] != sel)
            {
                Vector3 temp = TreasureHuntItems[q].gameObject.transform.localPosition;
                TreasureHuntItems[q].gameObject.transform.localPosition = TreasureHuntItems[w].gameObject.transform.localPosition;
                TreasureHuntItems[w].gameObject.transform.localPosition = temp;
            }
        }

    }

    /// <summary>
    /// Fetches the "Rewards" data, parses each "Draw" row into a TreasureHuntItemData and appends
    /// it to its tier's list. Entries keep their row order until SetTreasureHuntType sorts them by
    /// Sort.
    /// </summary>
    public void Init()
    {
        // The callback's value is parsed by AnalysisJson.GetData. If there is no "Draw" key,
        // nothing is added and no tier is bound.
        Manager.WebServer.LoadDBCode("Object", "Rewards", null, (val) =>
        {
            try
            {
                Dictionary<string, object> json = AnalysisJson.GetData(val);



                if (json.ContainsKey("Draw"))
                {
                    // If the "as" cast yields null, arr.Length throws and the catch below shows
                    // the parse-error tip.
                    var arr = json["Draw"] as Dictionary<string, object>[];
                    for (int i = 0; i < arr.Length; i++)
                    {
                        string Reward = arr[i]["Reward"].ToString();
                        string IconName = arr[i]["IconName"].ToString();
                        string ID = arr[i]["ID"].ToString();
                        int Mount = int.Parse(arr[i]["Mount"].ToString());
                        string Name = arr[i]["Name"].ToString();
                        int NextSort = int.Parse(arr[i]["NextSort"].ToString());
                        int Percentage = int.Parse(arr[i]["Percentage"].ToString());
                        int Sort = int.Parse(arr[i]["Sort"].ToString());
                        int Type = int.Parse(arr[i]["DrawKind"].ToString());
                        // Without an AllItemColorID field, the entry keeps color ID 0 and a white
                        // tint.
                        int AllItemColorID = 0;
                        Color hasColor = Color.white;
                        if (arr[i].ContainsKey("AllItemColorID"))
                        {
                            AllItemColorID = int.Parse(arr[i]["AllItemColorID"].ToString());
                            var ss = GetInfosFromWebServer.allItemColor.Where(p => p.ID == AllItemColorID);
                            foreach (var p in ss)
                            {

                                // The tint is stored as byte values joined by '&'. For example,
                                // "255&128&0" gives Color32(255,128,0,255). Only the first
                                // matching color row is used because of the break.
                                string[] cs = p.IconBackGroundColorTint.ToString().Split('&');
                                hasColor = new Color32(byte.Parse(cs[0]), byte.Parse(cs[1]), byte.Parse(cs[2]), 255);
                                break;

                            }
                        }

                        if (Reward.IndexOf("Gold") >= 0)
                        {
                            TreasureHuntItemData d1 = new TreasureHuntItemData();
                            d1.Reward = "Gold";

                            // The gold icon depends on the neighbouring rows. Example for rows
                            // [Gold, Gold, Gold, Weapon]: row 0 has a gold row after it and no row
                            // before it, so it gets "I_O_GLS". Row 1 has gold on both sides, so it
                            // gets "I_O_G". Row 2 is followed by a non-gold row, so it gets
                            // "I_O_GL" whatever comes before it.
                            if (i + 1 < arr.Length && arr[i + 1]["Reward"].ToString().IndexOf("Gold") < 0)
                            {
                                d1.IcoName = "I_O_GL";
                            }
                            else if (i > 0 && arr[i - 1]["Reward"].ToString().IndexOf("Gold") >= 0)
                            {
                                d1.IcoName = "I_O_G";
                            }else if (i == 0 || (i>0 && arr[i - 1]["Reward"].ToString().IndexOf("Gold") < 0))
                            {
                                d1.IcoName = "I_O_GLS";
                            }

                            d1.TragGO = TragGO;
                            d1.ID = ID;
                            d1.Mount = Mount;
                            d1.Name = Name;
                            d1.NextSort = NextSort;
                            d1.Percentage = Percentage;
                            d1.Sort = Sort;
                            d1.Type = Type;
                            d1.AllItemColorID = AllItemColorID;
                            d1.Color = hasColor;
                            // ProductID is the text after the first ':'. For example, "Gold:1000"
                            // gives "1000", which IOpenAward shows as the amount. With no ':',
                            // IndexOf returns -1 and the whole string is kept.
                            d1.ProductID = Reward.Substring(Reward.IndexOf(':') + 1);
                            d1._StorageItem = new StorageItem();

                            d1._StorageItem.Source = "Gold";
                            d1._StorageItem.name = Name + " :" + d1.ProductID;
                            d1._StorageItem.storagType = StorageType.Other;
                            // An unknown DrawKind throws KeyNotFoundException here. The catch then
                            // stops the loop, leaving earlier rows in Data and binding no tier.
                            Data[(TreasureHuntType)d1.Type].Add(d1);
                        }
                        else if (Reward.IndexOf("Diamond") >= 0)
                        {
                            TreasureHuntItemData d1 = new TreasureHuntItemData();
                            d1.Reward = "Diamond";
                            d1.IcoName = IconName;
                            d1.TragGO = TragGO;
                            d1.ID = ID;
                            d1.Mount = Mount;
                            // Unlike gold rows, diamond rows use the localized name for both the
                            // entry and its storage item.
                            d1.Name = MLocalization.instance.LocalizeByValue(Name);
                            d1.NextSort = NextSort;
                            d1.Percentage = Percentage;
                            d1.Sort = Sort;
                            d1.Type = Type;
                            d1.AllItemColorID = AllItemColorID;
                            d1.Color = hasColor;
                            d1.ProductID = Reward.Substring(Reward.IndexOf(':') + 1);
                            d1._StorageItem = new StorageItem();

                            d1._StorageItem.Source = "Diamond";
                            d1._StorageItem.name = MLocalization.instance.LocalizeByValue(Name) + " :" + d1.ProductID;
                            d1._StorageItem.storagType = StorageType.Other;
                            Data[(TreasureHuntType)d1.Type].Add(d1);
                        }
                        else
                        {
                            TreasureHuntItemData d = new TreasureHuntItemData();
                            // The kind is the text before ':'. For example, "Weapon:17" gives
                            // Reward "Weapon" and ProductID "17". With no ':', Substring(0, -1)
                            // throws and the catch handles it.
                            d.Reward = Reward.Substring(0, Reward.IndexOf(':'));
                            d.IcoName = IconName;
                            d.TragGO = TragGO;
                            d.ID = ID;
                            d.Mount = Mount;
                            d.Name = Name;
                            d.NextSort = NextSort;
                            d.Percentage = Percentage;
                            d.Sort = Sort;
                            d.Type = Type;
                            d.AllItemColorID = AllItemColorID;
                            d.Color = hasColor;
                            d.ProductID = Reward.Substring(Reward.IndexOf(':') + 1);
                            d._StorageItem = new StorageItem();
                            // Fills the storage item from the server's cached tables using
                            // ProductID. An unlisted kind, or a stone or prop ID that is not
                            // found, leaves the storage item at its defaults, but the entry is
                            // still added below.
                            switch (d.Reward)
                            {
                                case "Equipment":
                                    // List.Find returns null when no ID matches, so the
                                    // dereferences below throw and end parsing through the catch.
                                    // The same holds for the Weapon case.
                                    DB.Model.Equipment _Equipment = GetInfosFromWebServer.equipment.Find(p => p.ID == int.Parse(d.ProductID));
                                    d._StorageItem.Source = "shop";
                                    print(_Equipment.UnLockLevel);
                                    d._StorageItem.unlockLevel = (int)_Equipment.UnLockLevel.Value;
                                    d._StorageItem.colorID = _Equipment.AllItemColorID.Value;
                                    d._StorageItem.W_E_Type = _Equipment.EquipmentType.Value;
                                    d._StorageItem.eType = (EquipmentType)(Int32)System.Enum.ToObject(typeof(EquipmentType), int.Parse(_Equipment.EquipmentType.ToString()));
                                    d._StorageItem.storagType = StorageType.Equipment;
                                    d._StorageItem.name = _Equipment.EquipName;
                                    d._StorageItem.Description = _Equipment.Description;
                                    d._StorageItem.Dexterity = (int)_Equipment.Dexterity.Value;
                                    d._StorageItem.EffectiveTime = (int)_Equipment.EffectiveTime.Value;
                                    d._StorageItem.Luck = (int)_Equipment.Luck.Value;
                                    d._StorageItem.Meltable = _Equipment.Meltable.Value;
                                    d._StorageItem.PowerUpAble = _Equipment.PowerUpAble.Value;
                                    d._StorageItem.Strength = (int)_Equipment.Strength.Value;
                                    d._StorageItem.Vitality = (int)_Equipment.Vitality.Value;
                                    d._StorageItem.Defence = (float)_Equipment.Defense.Value;
                                    d._StorageItem.ID_type = _Equipment.ID;
                                    break;

                                case "Weapon":
                                    DB.Model.Weapon _Weapon = GetInfosFromWebServer.weapon.Find(p => p.ID == int.Parse(d.ProductID));
                                    d._StorageItem.Source = "shop";
                                    d._StorageItem.unlockLevel = (int)_Weapon.UnLockLevel;
                                    d._StorageItem.eType = (EquipmentType)(Int32)System.Enum.ToObject(typeof(EquipmentType), int.Parse(_Weapon.WeaponType.ToString()));
                                    d._StorageItem.colorID = _Weapon.AllItemColorID;
                                    d._StorageItem.W_E_Type = _Weapon.WeaponType;
                                    d._StorageItem.storagType = StorageType.Weapon;
                                    d._StorageItem.name = _Weapon.WeaponName;
                                    d._StorageItem.Description = _Weapon.Description;
                                    d._StorageItem.Dexterity = (int)_Weapon.Dexterity;
                                    d._StorageItem.EffectiveTime = _Weapon.EffectiveTime.Value;
                                    d._StorageItem.Luck = (int)_Weapon.Luck;
                                    d._StorageItem.Meltable = _Weapon.Meltable.Value;
                                    d._StorageItem.PowerUpAble = _Weapon.PowerUpAble.Value;
                                    d._StorageItem.Strength = (int)_Weapon.Strength;
                                    d._StorageItem.Vitality = (int)_Weapon.Vitality;
                                    d._StorageItem.Damage = (float)_Weapon.Damage;
                                    d._StorageItem.ID_type = _Weapon.ID;
                                    break;

                                case "PowerUpStone":
                                    PowerUpStone _PowerUpStone = null;
                                    // Linear search by ID. The first match wins, and if none is
                                    // found the storage item fields stay unset.
                                    for (int m = 0; m < GetInfosFromWebServer.powerUpStone.Count; m++)
                                    {
                                        if (GetInfosFromWebServer.powerUpStone[m].ID == int.Parse(d.ProductID))
                                        {
                                            _PowerUpStone = GetInfosFromWebServer.powerUpStone[m];
                                            break;
                                        }
                                    }
                                    if (_PowerUpStone != null)
                                    {
                                        d._StorageItem.Source = "shop";
                                        d._StorageItem.storagType = StorageType.PowerUpStone;
                                        d._StorageItem.name = _PowerUpStone.Name;
                                        d._StorageItem.Meltable = _PowerUpStone.Meltable.Value;
                                        d._StorageItem.PowerUpAble = _PowerUpStone.PowerUpAble.Value;
                                        d._StorageItem.Description = _PowerUpStone.Description;
                                        d._StorageItem.ID_type = _PowerUpStone.ID;
                                    }
                                    break;

                                case "GemStone":
                                    GemStone _GemStone = null;
                                    for (int m = 0; m < GetInfosFromWebServer.gemStone.Count; m++)
                                    {
                                        if (GetInfosFromWebServer.gemStone[m].ID == int.Parse(d.ProductID))
                                        {
                                            _GemStone = GetInfosFromWebServer.gemStone[m];
                                            break;
                                        }
                                    }
                                    if (_GemStone != null)
                                    {

                                        d._StorageItem.Source = "shop";
                                        d._StorageItem.storagType = StorageType.Stone;
                                        d._StorageItem.name = _GemStone.GenStoneName;
                                        d._StorageItem.Meltable = _GemStone.Meltable.Value;
                                        d._StorageItem.Luck = _GemStone.Luck.Value;
                                        d._StorageItem.Strength = _GemStone.Strength.Value;
                                        d._StorageItem.Dexterity = _GemStone.Dexterity.Value;
                                        d._StorageItem.PowerUpAble = _GemStone.PowerUpAble.Value;
                                        d._StorageItem.Description = _GemStone.Description;
                                        d._StorageItem.Vitality = _GemStone.Vitality.Value;
                                        d._StorageItem.ID_type = _GemStone.ID;
                                    }
                                    break;

                                case "FunctionalProps":
                                    FunctionalProps _FunctionalProps = null;
                                    for (int m = 0; m < GetInfosFromWebServer.functionalProps.Count; m++)
                                    {
                                        if (GetInfosFromWebServer.functionalProps[m].ID == int.Parse(d.ProductID))
                                        {
                                            _FunctionalProps = GetInfosFromWebServer.functionalProps[m];
                                            break;
                                        }
                                    }
                                    if (_FunctionalProps != null)
                                    {

                                        d._StorageItem.Source = "shop";
                                        d._StorageItem.storagType = StorageType.Property;
                                        d._StorageItem.name = _FunctionalProps.FunctionalPropsName;
                                        d._StorageItem.Meltable = _FunctionalProps.Meltable;
                                        d._StorageItem.PowerUpAble = _FunctionalProps.PowerUpAble;
                                        d._StorageItem.Description = _FunctionalProps.Description;
                                        d._StorageItem.ID_type = _FunctionalProps.ID;
                                    }
                                    break;

                                case "SpecialProps":
                                    SpecialProps _SpecialProps = null;
                                    for (int m = 0; m < GetInfosFromWebServer.specialProps.Count; m++)
                                    {
                                        if (GetInfosFromWebServer.specialProps[m].ID == int.Parse(d.ProductID))
                                        {
                                            _SpecialProps = GetInfosFromWebServer.specialProps[m];
                                            break;
                                        }
                                    }
                                    if (_SpecialProps != null)
                                    {
                                        d._StorageItem.Source = "shop";
                                        d._StorageItem.storagType = StorageType.SpecialProps;
                                        d._StorageItem.name = _SpecialProps.SpecialPropsName;
                                        d._StorageItem.Meltable = _SpecialProps.Meltable.Value;
                                        d._StorageItem.PowerUpAble = _SpecialProps.PowerUpAble.Value;
                                        d._StorageItem.Description = _SpecialProps.Description;
                                        d._StorageItem.ID_type = _SpecialProps.ID;
                                    }
                                    break;

                                case "LuckCharm":
                                    LuckCharm _LuckCharm = null;
                                    for (int m = 0; m < GetInfosFromWebServer.luckCharm.Count; m++)
                                    {
                                        if (GetInfosFromWebServer.luckCharm[m].ID == int.Parse(d.ProductID))
                                        {
                                            _LuckCharm = GetInfosFromWebServer.luckCharm[m];
                                            break;
                                        }
                                    }
                                    if (_LuckCharm != null)
                                    {
                                        d._StorageItem.Source = "shop";
                                        d._StorageItem.storagType = StorageType.LuckCharm;
                                        d._StorageItem.name = _LuckCharm.LuckCharmName;
                                        d._StorageItem.Meltable = _LuckCharm.Meltable.Value;
                                        d._StorageItem.PowerUpAble = _LuckCharm.PowerUpAble.Value;
                                        d._StorageItem.Description = _LuckCharm.Description;
                                        d._StorageItem.ID_type = _LuckCharm.ID;
                                    }
                                    break;

                                case "UrberStone":
                                    UrberStone _UrberStone = null;
                                    for (int m = 0; m < GetInfosFromWebServer.urberStone.Count; m++)
                                    {
                                        if (GetInfosFromWebServer.urberStone[m].ID == int.Parse(d.ProductID))
                                        {
                                            _UrberStone = GetInfosFromWebServer.urberStone[m];
                                            break;
                                        }
                                    }
                                    if (_UrberStone != null)
                                    {
                                        d._StorageItem.Source = "shop";
                                        d._StorageItem.storagType = StorageType.CombinSton;
                                        d._StorageItem.name = _UrberStone.UrberStoneName;
                                        d._StorageItem.Meltable = 0;
                                        d._StorageItem.PowerUpAble = int.Parse(_UrberStone.PowerUpAble.ToString());
                                        d._StorageItem.Description = _UrberStone.Description.ToString();
                                        // smeltRate is parsed from the same PowerUpAble value as
                                        // the line above, not from a separate field.
                                        d._StorageItem.smeltRate = float.Parse(_UrberStone.PowerUpAble.ToString());

                                        d._StorageItem.Strength = (int)_UrberStone.Strength.Value;
                                        d._StorageItem.Dexterity = (int)_UrberStone.Dexterity.Value;
                                        d._StorageItem.Vitality = (int)_UrberStone.Vitality.Value;
                                        d._StorageItem.Luck = (int)_UrberStone.Luck.Value;
                                        d._StorageItem.Damage = (int)_UrberStone.Damage.Value;
                                        d._StorageItem.CriticalDamagePlus = (float)_UrberStone.CriticalDamagePlus.Value;
                                        d._StorageItem.CriticalRatePlus = (float)_UrberStone.CriticalRatePlus.Value;
                                        d._StorageItem.Drain = (float)_UrberStone.Drain.Value;
                                        d._StorageItem.AbsorbsDamage = (float)_UrberStone.AbsorbsDamage.Value;
                                        d._StorageItem.Defence = (float)_UrberStone.Defense.Value;
                                        d._StorageItem.ID_type = _UrberStone.ID;



                                    }
                                    break;
                            }
                            Data[(TreasureHuntType)d.Type].Add(d);

                        }


                    }
                    // Binds the Primary tier once all rows are in. CutType is already Primary from
                    // Start, so this takes the same-tier branch and does not reset positions.
                    SetTreasureHuntType(TreasureHuntType.Primary);

                    UITWDialog.Play(false);
                }


            }
            catch (Exception er)
            {

                // Any failure while parsing or looking up items ends up here. Entries added before
                // the failure stay in Data.
                TextTip.mInstance.Show("数据解析出错!");
            }
        });

    }

    /// <summary>
    /// Records the winning slot's controller and GameObject, then shows the award.
    /// SetTreasureHuntType uses both to find the selected entry again after the tier's entries are
    /// sorted and rebound.
    /// </summary>
    public void OpenAward(TreasureHuntItemController tric, GameObject cuttric)
    {
        CutTrHuCrP = tric;
        CutTrHuCr = cuttric;
        StartCoroutine(IOpenAward(tric));
    }

    public IEnumerator IOpenAward(TreasureHuntItemController tric)
    {
        // Gold and diamond tips show ProductID as the amount, and other rewards show the name and
        // Mount. Only the gold branch refreshes the money label.
        if (tric.data.Reward == "Gold")
        {
            TextTip.mInstance.Show("恭喜您获得了:金币", tric.data.ProductID.ToString(), new Vector3(31.0f, 20.0f, -12.0f), 5.0f);
            UIMoney.text = BaseAttributes.GoldString;

        }
        else if (tric.data.Reward == "Diamond")
        {
            TextTip.mInstance.Show("恭喜您获得了:钻石", tric.data.ProductID.ToString(), new Vector3(31.0f, 20.0f, -12.0f), 5.0f);

        }
        else
        {
            TextTip.mInstance.Show("恭喜您获得了:", tric.data.Name + " *" + tric.data.Mount, new Vector3(31.0f, 20.0f, -12.0f), 5.0f);
        }

        // Raises the entry's Sort so it moves later in the next ascending sort. For example, Sort
        // 2 with NextSort 10 becomes 12 and goes after entries with a smaller Sort.
        tric.data.Sort += tric.data.NextSort;
        yield return new WaitForSeconds(0.5f);
        UITWDialog.Play(false);
        OKNumIndex += 1;
        UIOkNum.text = OKNumIndex.ToString();
        // Rebinds the same tier. ReSet becomes false and the selection is kept, and ReSetOK then
        // unlocks input.
        SetTreasureHuntType(CutType);
    }
  

   

    /// <summary>
    /// Ascending comparison on Sort. It gives the same order as the inline comparer in
    /// SetTreasureHuntType.
    /// </summary>
    public static int Compare(TreasureHuntItemData v1, TreasureHuntItemData v2)
    {
        return v1.Sort.CompareTo(v2.Sort);
    }


    public void BoxCollider(bool flag)
    {
        OkBox.enabled = false;
    }
    /// <summary>
    /// Re-enables the current tier's slots, the OK button and the left panel after 0.8 seconds.
    /// SetTreasureHuntType starts this at its end.
    /// </summary>
    public IEnumerator ReSetOK()
    {
        yield return new WaitForSeconds(0.8f);
        for (int i = 0; i < Data[CutType].Count; i++)
        {
            TreasureHuntItems[i].BoxCollider(true);
        }
        OkBox.enabled = true;
        TrHuLeft.BoxCollider(true);
    }

    /// <summary>
    /// Binds a tier's sorted entries to the slots and links them into a ring. The order of steps
    /// matters: the old tier's ring is undone and the selected ID is read before CutType changes.
    /// </summary>
    public void SetTreasureHuntType(TreasureHuntType type)
    {
        treasureHuntType = type;

        RunIndex = 1;




        // On a tier switch, the selection is dropped and every slot goes back to its OldGO
        // position, which undoes any StartRandom swaps. On the same tier, shuffled positions and
        // the selection are kept.
        if (CutType != type)
        {
            CutTrHuCrP = null;
            CutTrHuCr = null;
            ReSet = true;

            ChangeGo = null;
            for (int i = 0; i < TreasureHuntItems.Count; i++)
            {

                TreasureHuntItems[i].gameObject.transform.localPosition = TreasureHuntItems[i].OldGO.transform.localPosition;
            }
        }
        else
        {
          
            ReSet = false;
        }



        // Still uses the old CutType. The old last slot was linked back to slot 0, so this links
        // it forward to the next slot again. For example, with 12 old entries, slot 11's NextGO
        // goes from slot 0 to slot 12. This needs Count ≥ 1.
        if (Data[CutType].Count < 20)
        {
            TreasureHuntItems[Data[CutType].Count - 1].NextGO = TreasureHuntItems[Data[CutType].Count].gameObject;
        }

        // The winning entry's ID is read before rebinding, because the slot may hold a different
        // entry after sorting.
        string Temp = null;
        if (CutTrHuCrP != null)
        {
            Temp = CutTrHuCrP.GetComponent<TreasureHuntItemController>().data.ID;
        }

        CutType = type;

        // Ascending by Sort. Entries whose Sort was raised in IOpenAward move toward the end, and
        // slot 0 gets the smallest Sort.
        Data[type].Sort(delegate(TreasureHuntItemData v1, TreasureHuntItemData v2)
        {
            return v1.Sort - v2.Sort;
        });
        TreasureHuntItemController TemeTRHU = null;
        TreasureHuntItemData TemeTRHUdata = null;
        for (int l = 0; l < TreasureHuntItems.Count; l++)
        {
            TreasureHuntItems[l].gameObject.SetActive(true);
        }
        // Slot z gets the z-th sorted entry. The slots after the last entry are hidden in the next
        // loop.
        for (int z = 0; z < Data[type].Count; z++)
        {
            TreasureHuntItems[z].data = Data[type][z];
        }
        for (int i = Data[type].Count; i < TreasureHuntItems.Count; i++)
        {
            TreasureHuntItems[i].gameObject.SetActive(false);

        }
        // Links the last bound slot back to slot 0, closing the ring for the tier's entry count.
        TreasureHuntItems[Data[type].Count - 1].NextGO = TreasureHuntItems[0].gameObject;
        for (int i = 0; i < Data[type].Count; i++)
        {
            if (TreasureHuntItems[i].data == null)
            {
                break;
            }
            if (Data[type][i].Sort == 0 && DefaultTrHuCr == null)
            {
                DefaultTrHuCr = TreasureHuntItems[i];
            }
            // TemeTRHU is the slot that now holds the winning entry's ID. TemeTRHUdata is the
            // entry now bound to the slot that was selected.
            if (Temp != null && Temp == Data[type][i].ID)
            {

                TemeTRHU = TreasureHuntItems[i];
            }
            if (CutTrHuCr != null && TreasureHuntItems[i] == CutTrHuCr.GetComponent<TreasureHuntItemController>())
            {
                TemeTRHUdata = TreasureHuntItems[i].data;

                ChangeGo = TreasureHuntItems[i].gameObject;


            }

            TreasureHuntItems[i].isInit = true;


        }
        // Only when both are found does the slot holding the winning entry get its icon set from
        // the entry in the previously selected slot. After a tier switch both are null, so this is
        // skipped.
        if (TemeTRHU != null && TemeTRHUdata != null)
        {
            TemeTRHU.SetIco(TemeTRHUdata);

        }
        // Redraws every bound slot after the data and icon changes above.
        for (int i = 0; i < Data[type].Count; i++)
        {
            TreasureHuntItems[i].Refresh(true);
        }

        CutTreasureHuntType = type;

        // Input comes back only after ReSetOK's 0.8 second delay, not at once.
        StartCoroutine(ReSetOK());
    }




}
