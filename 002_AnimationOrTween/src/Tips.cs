/*
 * Shows a floating tooltip for a single inventory item, fades it in and out, and offers sell and
 * renew actions for that item. Static Show stores the item in the shared _Item and calls SetText,
 * which first resets every section through Reg. It then fills the labels for the item's storage
 * type, takes prices from the GetInfosFromWebServer lists, stacks the sections using a running
 * deltaY offset, sizes the background and places the tooltip near the mouse. Update eases mCurrent
 * toward mTarget every frame to drive alpha and scale, and a mouse press or OnHide sets the target
 * to 0 and then parks the tooltip away. The button handlers wired in Start act on whichever _Item
 * was shown last, change the player's gold, and refresh the money display of the current scene.
 */
using UnityEngine;
using Libs;
using DB.Model;
using DB_Model.Scripts;

/// <summary>
/// Works as a single instance: Awake stores it in the static mInstance, and every static entry
/// point routes through that instance.
/// </summary>
public class Tips : MonoBehaviour
{
    public GameObject UIBG;
    /// <summary>
    /// Sell button. Start gives it a click handler that sells _Item for a tenth of its Price.
    /// </summary>
    public GameObject ButtomS;
    /// <summary>
    /// Renew button. Start gives it a click handler that charges part of ReNewFeeGold and extends
    /// the item's time.
    /// </summary>
    public GameObject ButtomX;

    /// <summary>
    /// Main1 to Main8 are the tooltip's vertical sections. Reg makes all of them active at default
    /// positions, and SetText hides them or moves them for each item type.
    /// </summary>
    public GameObject Main1;
    public GameObject Main2;          //主宝石列表
    public GameObject Main3;      //主武器黑曜
    public GameObject Main4;
    public GameObject Main5;

    public GameObject Main6;            //有效时间
    public GameObject Main7;            //等级需求
    public GameObject Main8;            //按钮

    //宝石Icon
    public UISlicedSprite[] Icos;

    //黑曜石Icon
    public UISlicedSprite Ico;


    /// <summary>
    /// Divider transforms that SetText puts at a fixed local offset whenever the obsidian or gem
    /// section is shown.
    /// </summary>
    public GameObject Mian3Line;
    public GameObject Mian2Line;



    public GameObject Main1ATK;
    public GameObject Main1Power;
    public GameObject Main1Line;
    public GameObject Main2Agile;      //敏捷

    public GameObject Main2CIR;
    public GameObject Main2Luck;       //幸运
    public GameObject Main3Blood;    //吸血
    public GameObject Main3Hurt;     //主武器黑曜伤害

    public GameObject Main4Meltable;
    public GameObject Main4PowerUP;

    public GameObject Main5Dis;//物品描述

    public GameObject Main6Time;
    public GameObject Main7ReqLevel;
    /// <summary>
    /// Label components cached in Start from the matching GameObjects above. Reg and SetText write
    /// to them.
    /// </summary>
    UILabel UIMain1ATK;
    UILabel UIMain1Power;
    UILabel UIMain2Agile;
    UILabel UIMain2CIR;
    UILabel UIMain2Luck;
    UILabel UIMain3Blood;
    UILabel UIMain3Hurt;
    UILabel UIMain4Meltable;
    UILabel UIMain4PowerUP;
    UILabel UIMain5Dis;
    UILabel UIMain6Time;
    UILabel UIMain7ReqLevel;

    /// <summary>
    /// Shows the attack or defence difference against the compare item, as an arrow and a number in
    /// a single color.
    /// </summary>
    public UILabel labelCompareMain;
    /// <summary>
    /// Holds one line per stat difference. The NGUI color tags [78c1ff] and [ff5ba8] match the
    /// Color32 values used on labelCompareMain.
    /// </summary>
    public UILabel labelCompareOther;

    GameObject tempGO;
    /// <summary>
    /// Static, so the static Show methods and the button callbacks share it. Sell and renew always
    /// act on the item shown most recently.
    /// </summary>
    static StorageItem _Item;

    static BoxCollider UIBGCollider;

    /// <summary>
    /// Set when a hide begins. Once the fade reaches its target, Update moves the tooltip away a
    /// single time and clears this flag.
    /// </summary>
    bool isMove;
    /// <summary>
    /// Set by SetText. After that, a left mouse press in Update or a call to OnHide starts the
    /// fade-out.
    /// </summary>
    bool isShow;
    /// <summary>
    /// Wires both buttons, caches the labels and transform, records the widgets and starting
    /// position and scale, and starts fully transparent. It must run before SetText, which uses the
    /// cached labels.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(ButtomS).onClick = delegate (GameObject go)
        {
            // Blocks further clicks while the dialog is open. Both confirmation callbacks below
            // release this block with Hide(0.5f), whichever answer the player gives.
            CannotClick.mInstance.Show();
            print("chus" + _Item.ID + "-----|" + _Item.Price);
            print("sale OnClick");
            // Weapons and equipment are sold one at a time through a yes/no box. Every other type
            // goes through a quantity dialog. Both pay Price / 10 with integer division, so a
            // Price of 250 pays 25 and a Price of 9 pays 0.
            if (_Item.storagType == StorageType.Weapon || _Item.storagType == StorageType.Equipment)
            {
                Manager.MassageBox.Show(_Item.Price / 10 + "", MLocalization.instance.LocalizeByValue("出售此物品你将获取:"), "确定", "取消", delegate (bool flag)
                {
                    if (flag)
                    {
                        // The item is removed from its storage first, then the first argument of
                        // UpdateAttributes adds the sale gold.
                        _Item.CurrentStorage.SellItem(_Item, 1);

                        BaseAttributes.UpdateAttributes(_Item.Price / 10, 0, 0, 0, false);
                        // Refreshes the money display only in the SmithyScene or BackPack scenes.
                        // In any other scene the gold changes without a visible refresh.
                        if (Application.loadedLevelName == "SmithyScene")
                            SmithyPanelController.mInstance.RefreshMoney();
                        else if (Application.loadedLevelName == "BackPack")
                            BackpackController.mInstance.RefreshMoney();

                    }
                    CannotClick.mInstance.Hide(0.5f);
                });

            }
            else
            {
                // Receives the stack size as the maximum, plus the unit price. The callback
                // returns the confirmation flag and the count the player chose.
                MessageCount.my.Show(_Item.count, _Item.Price / 10, delegate (bool flag, int count)
                {
                    if (flag)
                    {
                        print(count);
                        _Item.CurrentStorage.SellItem(_Item, count);

                        // Divides before multiplying, so the remainder is lost per unit: a Price
                        // of 55 sold 3 at a time gives 5 * 3 = 15 gold.
                        BaseAttributes.UpdateAttributes((_Item.Price / 10) * count, 0, 0, 0, false);
                        if (Application.loadedLevelName == "SmithyScene")
                            SmithyPanelController.mInstance.RefreshMoney();
                        else if (Application.loadedLevelName == "BackPack")
                            BackpackController.mInstance.RefreshMoney();

                    }
                    CannotClick.mInstance.Hide(0.5f);
                });

            }

        };

        UIEventListener.Get(ButtomX).onClick = delegate (GameObject go)
        {
            // ReNewFeeGold comes from the last weapon or equipment lookup in SetText. The dialog
            // callback returns the confirmation flag and the number of days chosen.
            Manager.MassageBox.Show(ReNewFeeGold + "", MLocalization.instance.LocalizeByValue("续费此物品"), MLocalization.instance.LocalizeByValue("天需要花费:"),
                 "确定", "取消", true, delegate (bool flag, int day)
                 {
                     int gold = 0;
                     // Sets the cost for the chosen number of days. With a ReNewFeeGold of 100, 1
                     // day costs 20, 3 days cost 50 and 7 days cost 100. Any other day value
                     // leaves gold at 0.
                     switch (day)
                     {
                         case 1:
                             gold = ReNewFeeGold / 5;
                             break;
                         case 3:
                             gold = ReNewFeeGold / 2;
                             break;
                         case 7:
                             gold = ReNewFeeGold / 1;
                             break;
                         default:
                             break;
                     }
                     if (flag)
                     {
                         // The gold check runs only after confirmation. When gold is short the
                         // player sees a message and the item is left unchanged.
                         if (BaseAttributes.Gold < gold)
                         {
                             TextTip.mInstance.Show("金币不足!");
                             return;
                         }
                         else
                         {
                             // Extends the item by the chosen days, then subtracts the fee by
                             // passing it as a negative amount.
                             _Item.CurrentStorage.ItemDateChange(_Item, day);
                             BaseAttributes.UpdateAttributes(-gold, 0, 0, 0, false);
                             if (Application.loadedLevelName == "SmithyScene")
                                 SmithyPanelController.mInstance.RefreshMoney();
                             else if (Application.loadedLevelName == "BackPack")
                                 BackpackController.mInstance.RefreshMoney();
                         }
                     }
                 });
        };




        // Each of these GameObjects must carry a UILabel. Otherwise the cached field is null and
        // Reg fails on its first use.
        UIMain1ATK = Main1ATK.GetComponent<UILabel>();
        UIMain1Power = Main1Power.GetComponent<UILabel>();
        UIMain2Agile = Main2Agile.GetComponent<UILabel>();
        UIMain2CIR = Main2CIR.GetComponent<UILabel>();
        UIMain2Luck = Main2Luck.GetComponent<UILabel>();
        UIMain3Blood = Main3Blood.GetComponent<UILabel>();
        UIMain3Hurt = Main3Hurt.GetComponent<UILabel>();
        UIMain4Meltable = Main4Meltable.GetComponent<UILabel>();
        UIMain4PowerUP = Main4PowerUP.GetComponent<UILabel>();
        UIMain5Dis = Main5Dis.GetComponent<UILabel>();
        UIMain6Time = Main6Time.GetComponent<UILabel>();
        UIMain7ReqLevel = Main7ReqLevel.GetComponent<UILabel>();




        mTrans = transform;
        // The widget list is captured once here. SetAlpha only fades widgets that existed under
        // this object at Start.
        mWidgets = GetComponentsInChildren<UIWidget>();

        // Starting position and scale, used by Update's scaling transition until SetText
        // overwrites them.
        mPos = mTrans.localPosition;
        mSize = mTrans.localScale;

        // When no camera is assigned, uses a camera that renders this object's layer. SetText then
        // positions the tooltip in viewport space through it.
        if (uiCamera == null)
        {
            uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        }

        // Starts invisible, so nothing shows until SetText raises mTarget.
        SetAlpha(0f);
    }

    /// <summary>
    /// Runs the fade and scale animation every frame and starts the hide on any left mouse press.
    /// </summary>
    private void Update()
    {
        // Any left press while shown starts the hide, including a press on the tooltip's own sell
        // or renew button.
        if (Input.GetMouseButtonDown(0) && isShow)
        {
            isMove = true;
            mTarget = 0;
        }
        // RunFlag is cleared by Show(null), which freezes the animation where it is.
        if (RunFlag)
        {
            if (mCurrent != mTarget)
            {
                // An exponential ease: each frame covers deltaTime * appearSpeed of the remaining
                // gap. At 60 fps with appearSpeed 10, about a sixth of the gap closes per frame.
                mCurrent = Mathf.Lerp(mCurrent, mTarget, Time.deltaTime * appearSpeed);
                // Snaps to the target once within 0.001. Without this the lerp would never reach
                // exact equality, and the else-if branch below would never run.
                if (Mathf.Abs(mCurrent - mTarget) < 0.001f) mCurrent = mTarget;
                // Squaring the value makes the fade start slowly. At the shown target of 0.98,
                // alpha is about 0.96.
                SetAlpha(mCurrent * mCurrent);


                if (scalingTransitions)
                {
                    // The offset is a quarter of mSize with y flipped. At mCurrent 0 the tooltip
                    // is at scale 1.5 and shifted left and up. At 0.98 the scale is 1.5 - 0.49 =
                    // 1.01, very close to mPos.
                    Vector3 offset = mSize * 0.25f;
                    offset.y = -offset.y;
                    Vector3 size = Vector3.one * (1.5f - mCurrent * 0.5f);
                    Vector3 pos = Vector3.Lerp(mPos - offset, mPos, mCurrent);
                   
                    mTrans.localPosition = pos;
                    mTrans.localScale = size;
                }
            }
            else if (isMove)
            {
                // Runs only on a frame after the fade has reached its target. It moves the tooltip
                // to local y 1800 once, because isMove is cleared here.
                transform.localPosition = new Vector3(0, 1800, 0);
                isMove = false;
            }
        }
    }

    /// <summary>
    /// Writes the new alpha to each cached widget and keeps that widget's RGB.
    /// </summary>
    private void SetAlpha(float val)
    {
        for (int i = 0, imax = mWidgets.Length; i < imax; ++i)
        {
            UIWidget w = mWidgets[i];
            Color c = w.color;
            c.a = val;
            w.color = c;
        }
    }

    /// <summary>
    /// Puts every section back to visible at its default position, with labels enabled and cleared.
    /// Each SetText therefore starts from the same layout, whatever the previous item hid or moved.
    /// </summary>
    private void Reg()
    {
        Main1.SetActive(true);
        Main2.SetActive(true);
        Main3.SetActive(true);
        Main4.SetActive(true);
        Main5.SetActive(true);
        Main6.SetActive(true);
        Main7.SetActive(true);
        Main8.SetActive(true);

        // Default section positions. Most SetText branches replace them using their own deltaY.
        Main1.transform.localPosition = new Vector3(52, -33, 0);
        Main2.transform.localPosition = new Vector3(52, -135, 0);
        Main3.transform.localPosition = new Vector3(52, -228, 0);
        Main4.transform.localPosition = new Vector3(52, -280, 0);
        Main5.transform.localPosition = new Vector3(19, -335, 0);
        Main6.transform.localPosition = new Vector3(52, -390, 0);
        Main7.transform.localPosition = new Vector3(19, -410, 0);

        UIMain1ATK.enabled = true;
        UIMain1Power.enabled = true;
        UIMain2Agile.enabled = true;
        UIMain2CIR.enabled = true;
        UIMain2Luck.enabled = true;
        UIMain3Blood.enabled = true;
        UIMain3Hurt.enabled = true;
        UIMain4Meltable.enabled = true;
        UIMain4PowerUP.enabled = true;
        UIMain5Dis.enabled = true;
        UIMain6Time.enabled = true;
        UIMain7ReqLevel.enabled = true;

        UIMain1ATK.text = "";
        UIMain1Power.text = "";
        UIMain2Agile.text = "";
        UIMain2CIR.text = "";
        UIMain2Luck.text = "";
        UIMain3Blood.text = "";
        UIMain3Hurt.text = "";
        // Default texts for the two capability labels. At the end of SetText the text is replaced
        // only when the item's matching flag is 0. The color is always set there.
        UIMain4Meltable.text = "能够进行强化";
        UIMain4PowerUP.text = "能够进行熔炼";
        UIMain5Dis.text = "";
        // These two labels keep only their prefix here. SetText appends the days or level value.
        UIMain6Time.text = MLocalization.instance.LocalizeByValue("有效时间") + ":";
        UIMain7ReqLevel.text = MLocalization.instance.LocalizeByValue("装备等级") + ":";

        // type is the public label declared near the end of the class. Each SetText branch writes
        // the item category into it.
        type.text = "";

        // Restores the Main1 inner layout, because SetText moves Main1Power up when the attack or
        // defence line is hidden.
        Main1ATK.transform.localPosition = new Vector3(-37, -20, -1);
        Main1Power.transform.localPosition = new Vector3(-15, -50, 0);
        Main1Line.transform.localPosition = new Vector3(-52, -88, 0);
    }

    /// <summary>
    /// 显示物品信息
    /// </summary>
    /// <param name="tooltipText">物品名字描述</param>
    void SetText(string tooltipText)
    {
        // Enables the click-to-hide in Update and cancels any pending park from an earlier hide.
        isShow = true;
        isMove = false;

        //置空初始化
        Reg();

        // Needs a text label and a non-empty name. Otherwise the final else sets the target to 0
        // and the tooltip fades out.
        if (text != null && !string.IsNullOrEmpty(tooltipText))
        {
            // The fade target while shown. Update squares it into the final alpha.
            mTarget = 0.98f;

            if (text != null) text.text = tooltipText;
            text.color = Color.white;
            Transform myTrans, textTrans;
            Vector3 textPos, textSize;

            // The tooltip goes on the side of the cursor with more room. It uses integer pixel
            // math: on a 1600-wide screen the threshold is 500, and the offset is +360 to the
            // right or -260 to the left.
            if (Input.mousePosition.x < 250 * Screen.width / 800)
                mPos = Input.mousePosition + new Vector3(180 * Screen.width / 800, 0, -1f);
            else
                mPos = Input.mousePosition + new Vector3(-130 * Screen.width / 800, 0, -1f);


            // All per-type layout and background sizing lies inside this block. Without a
            // background, only the name text and its mouse-based position are set.
            if (background != null)
            {
                myTrans = background.transform;
                textTrans = text.transform;
                textPos = textTrans.localPosition;
                textSize = textTrans.localScale;

                // Starts from the text's relative size times its scale. For example, a relative
                // size of (10, 2) at scale (20, 20) gives (200, 40).
                mSize = (Vector3)text.relativeSize;
                mSize.x *= textSize.x;
                mSize.y *= textSize.y;


                // Adds both borders plus twice the text's inset from the border. With borders of 8
                // and text at (12, -10), x becomes 200 + 16 + 8 = 224 and y becomes 40 + 16 + 4 =
                // 60.
                mSize.x += background.border.x + background.border.z
                    + (textPos.x - background.border.x) * 2f;
                mSize.y += background.border.y + background.border.w
                    + (-textPos.y - background.border.y) * 2f;

                // z stays 1 so that scaling the background does not flatten it.
                mSize.z = 1f;

                // The Vietnamese layout uses a fixed width of 250 and wrap widths of 230. It also
                // moves the sell button to x 175 and sets a y scale of 250 on each hline
                // transform.
                if (MLocalization.instance.currentLanguage == "Vietnam")
                {
                    mSize.x = 250;
                    text.lineWidth = 230;
                    UIMain5Dis.lineWidth = 230;
                    ButtomS.transform.localPosition = new Vector3(175, ButtomS.transform.localPosition.y, ButtomS.transform.localPosition.z);
                    foreach (var item in hlines)
                        item.localScale = new Vector3(1, 250, 1);
                }

            //新添加 物品价格显示到tips
            labelCompareMain.text = "";
            // Both compare labels are cleared first, so the differences from the previous item
            // never carry over. They are only filled in the weapon and equipment branch.
            labelCompareOther.text = "";
            if (_Item.storagType == StorageType.Weapon || _Item.storagType == StorageType.Equipment)
            {
                // The compare item is read for every stat difference below, so GetCompareItem must
                // return an item for any weapon or equipment shown.
                StorageItem compare = ItemsInfo.mInstance.GetCompareItem(_Item);
                print(compare + "csi" + _Item.eType);
                // colorID values 1 to 5 each give the name text its own color. Any other value
                // leaves it white.
                if (_Item.colorID == 1)
                {
                    text.color = Color.white;
                }
                else if (_Item.colorID == 2)
                {
                    text.color = new Color(0, 125f / 255f, 252f / 255f);
                }
                else if (_Item.colorID == 3)
                {
                    text.color = new Color(255f / 255f, 100f / 255f, 0);
                }
                else if (_Item.colorID == 4)
                {
                    text.color = new Color(0, 255f / 255f, 15f / 255f);
                }
                else if (_Item.colorID == 5)
                {
                    text.color = new Color(254f / 255f, 75f / 255f, 157f / 255f);
                }
                else
                {
                    text.color = Color.white;
                }

                if (_Item.storagType == StorageType.Weapon)
                {
                    // Finds the definition by ID_type. The renewal fee comes from it, and Price
                    // comes from the first non-zero currency in the order gold, shell, diamond. If
                    // none is set, Price and priceTxt keep their earlier values.
                    var it = GetInfosFromWebServer.weapon.Find(delegate (DB.Model.Weapon wp) { return wp.ID == _Item.ID_type; });
                    ReNewFeeGold = it.ReNewFeeGold.Value;
                    if (it.GoldPrice != null && it.GoldPrice != 0)
                    {
                        _Item.Price = it.GoldPrice.Value;
                        priceTxt = MLocalization.instance.LocalizeByValue("金币");
                    }
                    else if (it.ShellPrice != null && it.ShellPrice != 0)
                    {
                        _Item.Price = it.ShellPrice.Value;
                        priceTxt = MLocalization.instance.LocalizeByValue("贝壳");
                    }
                    else if (it.DiamondPrice != null && it.DiamondPrice != 0)
                    {
                        _Item.Price = it.DiamondPrice.Value;
                        priceTxt = MLocalization.instance.LocalizeByValue("钻石");
                    }

                    // Copies the weapon subtype from the definition. Values 1 to 4 add a subtype
                    // suffix to the category, and other values add nothing.
                    _Item.W_E_Type = it.WeaponType;
                    type.text = "类型:武器";
                    if (_Item.W_E_Type == 1)
                    {
                        type.text += "(斧)";
                    }
                    else if (_Item.W_E_Type == 2)
                    {
                        type.text += "(弓)";
                    }
                    else if (_Item.W_E_Type == 3)
                    {
                        type.text += "(杖)";
                    }
                    else if (_Item.W_E_Type == 4)
                    {
                        type.text += "(投掷)";
                    }

                }
                else if (_Item.storagType == StorageType.Equipment)
                {
                    // The same lookup as for weapons, against the equipment list. The fee and
                    // prices are cast to int.
                    var it = GetInfosFromWebServer.equipment.Find(delegate (DB.Model.Equipment wp) { return wp.ID == _Item.ID_type; });
                    ReNewFeeGold = (int)it.ReNewFeeGold.Value;
                    if (it.GoldPrice != null && it.GoldPrice != 0)
                    {
                        _Item.Price = (int)it.GoldPrice.Value;
                        priceTxt = MLocalization.instance.LocalizeByValue("金币");
                    }
                    else if (it.ShellPrice != null && it.ShellPrice != 0)
                    {
                        _Item.Price = (int)it.ShellPrice.Value;
                        priceTxt = MLocalization.instance.LocalizeByValue("贝壳");
                    }
                    else if (it.DiamondPrice != null && it.DiamondPrice != 0)
                    {
                        _Item.Price = (int)it.DiamondPrice.Value;
                        priceTxt = MLocalization.instance.LocalizeByValue("钻石");
                    }


                    // Adds a suffix for each listed equipment slot type. A slot type not listed
                    // leaves only the base category text.
                    type.text = "类型:装备";
                    if (_Item.eType == EquipmentType.HelMet)
                    {
                        type.text += "(头盔)";
                    }
                    else if (_Item.eType == EquipmentType.Cloth)
                    {
                        type.text += "(衣服)";
                    }
                    else if (_Item.eType == EquipmentType.HandGuard)
                    {
                        type.text += "(护手)";
                    }
                    else if (_Item.eType == EquipmentType.Shoes)
                    {
                        type.text += "(鞋)";
                    }
                    else if (_Item.eType == EquipmentType.Ring)
                    {
                        type.text += "(戒指)";
                    }
                    else if (_Item.eType == EquipmentType.Necklace)
                    {
                        type.text += "(项链)";
                    }
                    else if (_Item.eType == EquipmentType.Ornament)
                    {
                        type.text += "(装饰)";
                    }
                    else if (_Item.eType == EquipmentType.WeddingRing)
                    {
                        type.text += "(婚戒)";
                    }
                    else if (_Item.eType == EquipmentType.Fashion)
                    {
                        type.text += "(时装)";
                    }
                    else if (_Item.eType == EquipmentType.SecondWeapon)
                    {
                        type.text += "(副武器)";
                    }

                }

                // deltaY collects the vertical shift for the sections below. It starts at -30
                // here, each missing stat row adds 16, and a missing attack or defence line adds
                // 10. For a weapon with damage and only Strength, deltaY is -30 + 48 = 18 and
                // Main1Line lands at y -70.
                float deltaY = -30;
                if (_Item.storagType == StorageType.Weapon)
                {
                    UIMain1ATK.text = MLocalization.instance.LocalizeByValue("攻击") + ":";

                    // The attack or defence line only appears when that stat is positive. Otherwise
                    // the stat block moves up to take its place.
                    if (_Item.Damage > 0)
                    {
                        UIMain1ATK.text += (int)_Item.Damage;
                        // The difference is truncated to int. A positive value shows an up arrow,
                        // a negative value shows a down arrow with its absolute value, and zero
                        // leaves the label empty.
                        int diff = (int)(_Item.Damage - compare.Damage);
                        if (diff > 0)
                        {
                            labelCompareMain.color = new Color32(120, 193, 255, 255);
                            labelCompareMain.text = "↑" + diff;
                        }
                        else if (diff < 0)
                        {
                            labelCompareMain.color = new Color32(255, 91, 168, 255);
                            labelCompareMain.text = "↓" + Mathf.Abs(diff);
                        }
                    }
                    else
                    {
                        UIMain1ATK.enabled = false;
                        Main1Power.transform.localPosition = new Vector3(-15, 0, -1);
                        // Hiding the attack line frees 10 units, which moves every later section
                        // up by that much.
                        deltaY += 10;
                    }
                }
                else if (_Item.storagType == StorageType.Equipment)
                {
                    UIMain1ATK.text = MLocalization.instance.LocalizeByValue("防御") + ":";
                    if (_Item.Defence > 0)
                    {
                        UIMain1ATK.text += (int)_Item.Defence;
                        int diff = (int)(_Item.Defence - compare.Defence);
                        if (diff > 0)
                        {
                            labelCompareMain.color = new Color32(120, 193, 255, 255);
                            labelCompareMain.text = "↑" + diff;
                        }
                        else if (diff < 0)
                        {
                            labelCompareMain.color = new Color32(255, 91, 168, 255);
                            labelCompareMain.text = "↓" + Mathf.Abs(diff);
                        }
                    }
                    else
                    {
                        // The equipment version of hiding the attack line: the defence line is
                        // hidden when Defence is not positive, with the same 10-unit shift.
                        UIMain1ATK.enabled = false;
                        Main1Power.transform.localPosition = new Vector3(-15, 0, -1);
                        deltaY += 10;
                    }
                }

                // Strength is the first row, so neither label gets a leading newline here. Later
                // rows add "\n" to both labels even when earlier rows were skipped, so the compare
                // arrows stay on the same lines as their stats.
                if (_Item.Strength > 0)
                {

                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("力量") + ":" + _Item.Strength;
                    int diff = _Item.Strength - compare.Strength;
                    if (diff > 0)
                    {
                        labelCompareOther.text += "[78c1ff]↑" + diff + "[-]";
                    }
                    else if (diff < 0)
                    {
                        labelCompareOther.text += "[ff5ba8]↓" + Mathf.Abs(diff)+"[-]";
                    }
                }
                else
                {
                    // Each missing stat row shrinks the layout by 16 units.
                    deltaY += 16;
                }

                if (_Item.Dexterity > 0)
                {

                    UIMain1Power.text += "\n" + MLocalization.instance.LocalizeByValue("敏捷") + ":" + _Item.Dexterity;
                    int diff = _Item.Dexterity - compare.Dexterity;
                    labelCompareOther.text += "\n";
                    if (diff > 0)
                    {
                        labelCompareOther.text += "[78c1ff]↑" + diff + "[-]";
                    }
                    else if (diff < 0)
                    {
                        labelCompareOther.text += "[ff5ba8]↓" + Mathf.Abs(diff)+"[-]";
                    }
                }
                else
                {
                    deltaY += 16;
                }
                if (_Item.Vitality > 0)
                {

                    UIMain1Power.text += "\n" + MLocalization.instance.LocalizeByValue("体格") + ":" + _Item.Vitality;
                    int diff = _Item.Vitality - compare.Vitality;
                    labelCompareOther.text += "\n";
                    if (diff > 0)
                    {
                        labelCompareOther.text += "[78c1ff]↑" + diff+ "[-]";
                    }
                    else if (diff < 0)
                    {
                        labelCompareOther.text += "[ff5ba8]↓" + Mathf.Abs(diff)+"[-]";
                    }
                }
                else
                {
                    deltaY += 16;
                }

                if (_Item.Luck > 0)
                {

                    UIMain1Power.text += "\n" + MLocalization.instance.LocalizeByValue("幸运") + ":" + _Item.Luck;
                    int diff = _Item.Luck - compare.Luck;
                    labelCompareOther.text += "\n";
                    if (diff > 0)
                    {
                        labelCompareOther.text += "[78c1ff]↑" + diff + "[-]";
                    }
                    else if (diff < 0)
                    {
                        labelCompareOther.text += "[ff5ba8]↓" + Mathf.Abs(diff)+"[-]";
                    }
                }
                else
                {
                    deltaY += 16;
                }

                // The divider under Main1 sits at its default -88, moved by whatever deltaY has
                // built up.
                Main1Line.transform.localPosition = new Vector3(-52, (-88 + deltaY), 0);


                // An EffectiveTime of -5, or any wedding ring, is shown as never expiring. Every
                // other value is shown as a number of days.
                if (_Item.EffectiveTime == -5 || _Item.eType == EquipmentType.WeddingRing)
                {
                    UIMain6Time.text += MLocalization.instance.LocalizeByValue("永不过期");

                }
                else
                {

                    UIMain6Time.text += _Item.EffectiveTime + MLocalization.instance.LocalizeByValue("天");

                }

                UIMain7ReqLevel.text += _Item.unlockLevel;

                UIMain5Dis.text += _Item.Description;

                // gemsAttached is six '&'-separated gem ids, and "0" marks an empty slot. When all
                // six are empty the gem section is hidden and deltaY stays unchanged.
                if (_Item.gemsAttached == "0&0&0&0&0&0")
                {
                    Main2.SetActive(false);


                }
                else
                {

                    int Strength = 0, Dexterity = 0, Vitality = 0, Luck = 0;
                    // The gem section starts 2 units lower and sits at the current deltaY.
                    deltaY += 2;
                    Main2.transform.localPosition = new Vector3(52, (-132 + deltaY), 0);
                    Mian2Line.transform.localPosition = new Vector3(-52, 4);

                    // All icons are hidden first, then filled in order from index 0. For
                    // "0&12&0&7&0&0", Icos[0] shows gem 12, Icos[1] shows gem 7, and the rest stay
                    // hidden.
                    foreach (var item in Icos)
                    {
                        item.enabled = false;
                    }
                    string[] stones = _Item.gemsAttached.Split('&');
                    int k = 0;
                    for (int i = 0; i < stones.Length; i++)
                    {
                        if (stones[i] != "0")
                        {
                            Icos[k].enabled = true;
                            // Each slot is parsed with int.Parse, so a non-numeric slot throws
                            // FormatException. Each gem's Luck, Strength, Dexterity and Vitality
                            // must have values, because .Value is read directly.
                            var gem = GetInfosFromWebServer.gemStone.Find(delegate (DB.Model.GemStone gs) { return gs.ID == int.Parse(stones[i]); });
                            Icos[k].spriteName = gem.IconName;

                            Luck += gem.Luck.Value;
                            Strength += gem.Strength.Value;
                            Dexterity += gem.Dexterity.Value;
                            Vitality += gem.Vitality.Value;
                            k++;
                        }
                    }

                    UIMain2Agile.text = "";


                    // Only positive totals get a line. Each missing total moves the following
                    // sections up by 16.
                    if (Strength > 0)
                    {
                        UIMain2Agile.text += MLocalization.instance.LocalizeByValue("力量") + ":+" + Strength + "\n";
                    }
                    else
                    {
                        deltaY += 16;
                    }

                    if (Dexterity > 0)
                        UIMain2Agile.text += MLocalization.instance.LocalizeByValue("敏捷") + ":+" + Dexterity + "\n";
                    else { deltaY += 16; }

                    if (Vitality > 0)
                        UIMain2Agile.text += MLocalization.instance.LocalizeByValue("体格") + ":+" + Vitality + "\n";
                    else { deltaY += 16; }

                    if (Luck > 0)
                        UIMain2Agile.text += MLocalization.instance.LocalizeByValue("幸运") + ":+" + Luck + "\n";
                    else { deltaY += 16; }


                    // Takes 100 units off to make room for the gem section. If the gems give only
                    // Strength, the change is +2 + 48 - 100 = -50.
                    deltaY -= 100;

                }


                // "0" means no obsidian is attached, so its section is hidden and the lower
                // sections are placed directly from deltaY.
                if (_Item.urberStoneAttached == "0")
                {
                    Main3.SetActive(false);
                    Main4.transform.localPosition = new Vector3(52, (-132 + deltaY), 0);
                    Main5.transform.localPosition = new Vector3(19, (-186 + deltaY), 0);
                    Main6.transform.localPosition = new Vector3(-52, (-242 + deltaY), 0);
                    Main7.transform.localPosition = new Vector3(19, (-263 + deltaY), 0);
                    // The buttons appear only for items not from the shop that also expire. The
                    // height is then 310 - deltaY, or 290 - deltaY without buttons. With a deltaY
                    // of -30, that gives 340 or 320.
                    if (_Item.Source != "shop" && _Item.EffectiveTime != -5)
                    {
                        Main8.transform.localPosition = new Vector3(30, (-295 + deltaY), 0);
                        mSize.y = 310 - deltaY;
                        ButtomS.SetActive(true);
                        ButtomX.SetActive(true);
                    }
                    else
                    {
                        Main8.SetActive(false);
                        mSize.y = 290 - deltaY;
                    }

                }
                else
                {

                    // The obsidian section starts 2 units lower. Its divider and icon come from
                    // the stone whose id is parsed from urberStoneAttached.
                    Mian3Line.transform.localPosition = new Vector3(-52, 2);
                    deltaY += 2;
                    Main3.transform.localPosition = new Vector3(52, (-132 + deltaY), 0);
                    var urberStone = GetInfosFromWebServer.urberStone.Find(delegate (DB.Model.UrberStone p) { return p.ID == int.Parse(_Item.urberStoneAttached); });
                    Ico.spriteName = urberStone.IconName;

                    // Each stat appears only when it has a value above zero. A null compared with
                    // 0 counts as false, so null stats are treated as missing and add 16 to
                    // deltaY.
                    if (urberStone.Damage != null && urberStone.Damage > 0)
                    {
                        UIMain3Blood.text += MLocalization.instance.LocalizeByValue("攻击") + ":+" + urberStone.Damage + "\n";
                    }
                    else { deltaY += 16; }

                    if (urberStone.Defense != null && urberStone.Defense > 0)
                        UIMain3Blood.text += MLocalization.instance.LocalizeByValue("防御") + ":+" + urberStone.Defense + "\n";
                    else { deltaY += 16; }

                    // Ratio stats are multiplied by 100 and formatted with one decimal, so 0.125
                    // is shown as +12.5%.
                    if (urberStone.Drain != 0)
                        UIMain3Blood.text += MLocalization.instance.LocalizeByValue("吸血") + ":+" + ((float)urberStone.Drain.Value * 100).ToString("0.0") + "%" + "\n";
                    else { deltaY += 16; }

                    if (urberStone.CriticalRatePlus != 0)
                        UIMain3Blood.text += MLocalization.instance.LocalizeByValue("暴击率") + ":+" + ((float)urberStone.CriticalRatePlus.Value * 100).ToString("0.0") + "%" + "\n";
                    else { deltaY += 16; }

                    if (urberStone.CriticalDamagePlus != 0)
                        UIMain3Blood.text += MLocalization.instance.LocalizeByValue("暴击伤害") + ":+" + ((float)urberStone.CriticalDamagePlus.Value * 100).ToString("0.0") + "%" + "\n";
                    else { deltaY += 16; }

                    if (urberStone.AbsorbsDamage != 0)
                        UIMain3Blood.text += MLocalization.instance.LocalizeByValue("伤害吸收") + ":+" + ((float)urberStone.AbsorbsDamage.Value * 100).ToString("0.0") + "%" + "\n";
                    else { deltaY += 16; }


                    if (urberStone.Strength != null && urberStone.Strength > 0)
                        UIMain3Blood.text += MLocalization.instance.LocalizeByValue("力量") + ":+" + urberStone.Strength + "\n";
                    else { deltaY += 16; }

                    if (urberStone.Dexterity != null && urberStone.Dexterity > 0)
                        UIMain3Blood.text += MLocalization.instance.LocalizeByValue("敏捷") + ":+" + urberStone.Dexterity + "\n";
                    else { deltaY += 16; }

                    if (urberStone.Vitality != null && urberStone.Vitality > 0)
                        UIMain3Blood.text += MLocalization.instance.LocalizeByValue("体格") + ":+" + urberStone.Vitality + "\n";
                    else { deltaY += 16; }

                    // Luck is the last line, so it has no trailing newline.
                    if (urberStone.Luck != null && urberStone.Luck > 0)
                        UIMain3Blood.text += MLocalization.instance.LocalizeByValue("幸运") + ":+" + urberStone.Luck;
                    else { deltaY += 16; }



                    // Takes 175 units off to make room for the obsidian section, then places Main4
                    // to Main7 from the result.
                    deltaY -= 175;
                    Main4.transform.localPosition = new Vector3(52, (-132 + deltaY), 0);
                    Main5.transform.localPosition = new Vector3(19, (-186 + deltaY), 0);
                    Main6.transform.localPosition = new Vector3(-52, (-242 + deltaY), 0);
                    Main7.transform.localPosition = new Vector3(19, (-263 + deltaY), 0);
                    // Only the shop check applies here, so non-expiring items from outside the
                    // shop also get the button row. This branch activates only the renew button.
                    if (_Item.Source != "shop")
                    {
                        Main8.transform.localPosition = new Vector3(30, (-295 + deltaY), 0);
                        mSize.y = 310 - deltaY;
                        ButtomX.SetActive(true);
                    }
                    else
                    {
                        Main8.SetActive(false);
                        mSize.y = 290 - deltaY;
                    }
                }
            }
            else if (_Item.storagType == StorageType.Other)
            {

                // Multiplies the text's relative size by its y scale and adds a 28-unit margin. A
                // relative height of 1 at scale 20 gives a background height of 48.
                float a = (text.relativeSize * text.cachedTransform.localScale.y).y + 28;

                // Plain-text tooltips hide every section, leaving only the name text on its
                // background.
                Main1.SetActive(false);
                Main2.SetActive(false);
                Main3.SetActive(false);
                Main4.SetActive(false);
                Main5.SetActive(false);
                Main6.SetActive(false);
                Main7.SetActive(false);
                Main8.SetActive(false);
                mSize.y = a;
            }
            else if (_Item.storagType == StorageType.PowerUpStone)
            {

                // Strengthening stones look up their price in the powerUpStone list by ID_type.
                // The currency order is the same as for weapons.
                var it = GetInfosFromWebServer.powerUpStone.Find(delegate (DB.Model.PowerUpStone wp) { return wp.ID == _Item.ID_type; });

                if (it.GoldPrice != null && it.GoldPrice.Value != 0)
                {
                    _Item.Price = (int)it.GoldPrice.Value;
                    priceTxt = "金币";
                }
                else if (it.ShellPrice != null && it.ShellPrice.Value != 0)
                {
                    _Item.Price = (int)it.ShellPrice.Value;
                    priceTxt = "贝壳";
                }
                else if (it.DiamondPrice != null && it.DiamondPrice.Value != 0)
                {
                    _Item.Price = (int)it.DiamondPrice.Value;
                    priceTxt = "砖石";
                }

                // Stone-type branches start deltaY at 0, so only missing stat rows move the lower
                // sections.
                float deltaY = 0;
                type.text = MLocalization.instance.LocalizeByValue("类型:强化石");
                if (_Item.Strength > 0)
                {

                    UIMain1Power.text += "力量: " + _Item.Strength + "\n";
                }
                else
                {
                    deltaY += 16;
                }
                if (_Item.Dexterity > 0)
                {

                    UIMain1Power.text += "敏捷: " + _Item.Dexterity + "\n";
                }
                else
                {
                    deltaY += 16;

                }
                if (_Item.Vitality > 0)
                    UIMain1Power.text += "体格: " + _Item.Vitality + "\n";
                else
                {
                    deltaY += 16;

                }
                if (_Item.Luck > 0)
                {

                    UIMain1Power.text += "幸运: " + _Item.Luck;
                }
                else
                {
                    deltaY += 16;


                }


                Main1Line.transform.localPosition = new Vector3(-52, (-88 + deltaY), 0);
                if (_Item.EffectiveTime == -5 || _Item.eType == EquipmentType.WeddingRing)
                {
                    print("Enter 永不过期");
                    UIMain6Time.text += MLocalization.instance.LocalizeByValue("永不过期");

                }
                else
                {
                    UIMain6Time.text += _Item.EffectiveTime + MLocalization.instance.LocalizeByValue("天");
                }

                UIMain7ReqLevel.text += _Item.unlockLevel;
                UIMain5Dis.text += _Item.Description;

                // Hides the gem, obsidian, time and level sections. Only Main4 and Main5 follow
                // deltaY.
                Main2.SetActive(false);
                Main3.SetActive(false);
                Main4.transform.localPosition = new Vector3(52, (-132 + deltaY), 0);
                Main5.transform.localPosition = new Vector3(19, (-186 + deltaY), 0);
                Main6.SetActive(false);
                Main7.SetActive(false);
                UIMain5Dis.text = _Item.Description;



                // Non-shop items get the button row with renew hidden, so only selling is offered.
                // The height is 270 - deltaY, or 245 - deltaY for shop items. With two stats
                // missing (deltaY 32), the heights are 238 and 213.
                if (_Item.Source != "shop")
                {
                    Main8.transform.localPosition = new Vector3(30, (-255 + deltaY), 0);
                    ButtomX.SetActive(false);
                    mSize.y = 270 - deltaY;
                }
                else
                {
                    Main8.SetActive(false);
                    mSize.y = 245 - deltaY;
                }
            }
            else if (_Item.storagType == StorageType.Stone || _Item.storagType == StorageType.GemStone)
            {

                // Both Stone and GemStone types read their price from the gemStone list, matched
                // by ID_type.
                var it = GetInfosFromWebServer.gemStone.Find(delegate (DB.Model.GemStone wp) { return wp.ID == _Item.ID_type; });


                if (it.GoldPrice != null && it.GoldPrice.Value != 0)
                {
                    _Item.Price = (int)it.GoldPrice.Value;
                    priceTxt = "金币";
                }
                else if (it.ShellPrice != null && it.ShellPrice.Value != 0)
                {
                    _Item.Price = (int)it.ShellPrice.Value;
                    priceTxt = "贝壳";
                }
                else if (it.DiamondPrice != null && it.DiamondPrice.Value != 0)
                {
                    _Item.Price = (int)it.DiamondPrice.Value;
                    priceTxt = "砖石";
                }

                // With no attack line in this layout, Main1 moves up to y -7.
                Main1.transform.localPosition = new Vector3(52, -7, 0);

                float deltaY = 0;
                type.text = MLocalization.instance.LocalizeByValue("类型:宝石");

                if (_Item.Strength > 0)
                {

                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("力量") + ":" + _Item.Strength + "\n";
                }
                else
                    deltaY += 16;
                if (_Item.Dexterity > 0)
                {

                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("敏捷") + ":" + _Item.Dexterity + "\n";
                }
                else
                { deltaY += 16; }

                if (_Item.Vitality > 0)
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("体格") + ":" + _Item.Vitality + "\n";
                else
                { deltaY += 16; }
                if (_Item.Luck > 0)
                {

                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("幸运") + ":" + _Item.Luck;
                }
                else
                { deltaY += 16; }


                Main1Line.transform.localPosition = new Vector3(-52, (-88 + deltaY), 0);
                // Gem stones always show their time in days, with no never-expires case.
                UIMain6Time.text += _Item.EffectiveTime + MLocalization.instance.LocalizeByValue("天");
                UIMain7ReqLevel.text += _Item.unlockLevel;
                UIMain5Dis.text += _Item.Description;

                Main2.SetActive(false);
                Main3.SetActive(false);
                Main4.transform.localPosition = new Vector3(52, (-132 + deltaY), 0);
                Main5.transform.localPosition = new Vector3(19, (-186 + deltaY), 0);
                Main6.SetActive(false);
                Main7.SetActive(false);
                UIMain5Dis.text = _Item.Description;



                if (_Item.Source != "shop")
                {
                    Main8.transform.localPosition = new Vector3(30, (-255 + deltaY), 0);
                    ButtomX.SetActive(false);
                    mSize.y = 270 - deltaY;
                }
                else
                {
                    Main8.SetActive(false);
                    mSize.y = 245 - deltaY;
                }
            }
            else if (_Item.storagType == StorageType.CombinSton)
            {

                // Combination stones read their price from the urberStone list, the same list used
                // for attached obsidian.
                var it = GetInfosFromWebServer.urberStone.Find(delegate (DB.Model.UrberStone wp) { return wp.ID == _Item.ID_type; });

                if (it.GoldPrice != null && it.GoldPrice.Value != 0)
                {
                    _Item.Price = (int)it.GoldPrice.Value;
                    priceTxt = MLocalization.instance.LocalizeByValue("金币");
                }
                else if (it.ShellPrice != null && it.ShellPrice.Value != 0)
                {
                    _Item.Price = (int)it.ShellPrice.Value;
                    priceTxt = MLocalization.instance.LocalizeByValue("贝壳");
                }
                else if (it.DiamondPrice != null && it.DiamondPrice.Value != 0)
                {
                    _Item.Price = (int)it.DiamondPrice.Value;
                    priceTxt = MLocalization.instance.LocalizeByValue("钻石");
                }

                Main1.transform.localPosition = new Vector3(52, (-7), 0);
                // Starts at -100 because this branch can show ten rows. With every row present,
                // Main1Line sits at -188. With only Damage present, deltaY is -100 + 9 * 16 = 44.
                float deltaY = -100;
                type.text = MLocalization.instance.LocalizeByValue("类型:合成石");

                if (_Item.Damage > 0)
                {

                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("攻击") + ":+" + _Item.Damage + "\n";
                }
                else
                    deltaY += 16;

                if (_Item.Defence > 0)
                {
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("防御") + ":+" + _Item.Defence + "\n";
                }
                else
                { deltaY += 16; }


                // The ratio fields are shown as percentages with one decimal, like the attached
                // obsidian lines.
                if (_Item.Drain != 0)
                {
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("吸血") + ":+" + (_Item.Drain * 100).ToString("0.0") + "%" + "\n";
                }
                else
                { deltaY += 16; }
                if (_Item.CriticalRatePlus != 0)
                {
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("暴击率") + ":+" + (_Item.CriticalRatePlus * 100).ToString("0.0") + "%" + "\n";
                }
                else { deltaY += 16; }

                if (_Item.CriticalDamagePlus != 0)
                {
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("暴击伤害") + ":+" + (_Item.CriticalDamagePlus * 100).ToString("0.0") + "%" + "\n";
                }
                else { deltaY += 16; }

                if (_Item.AbsorbsDamage != 0)
                {
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("伤害吸收") + ":+" + (_Item.AbsorbsDamage * 100).ToString("0.0") + "%" + "\n";
                }
                else { deltaY += 16; }

                if (_Item.Strength > 0)
                {
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("力量") + ":+" + _Item.Strength + "\n";
                }
                else
                {
                    deltaY += 16;
                }
                if (_Item.Dexterity > 0)
                {
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("敏捷") + ":+" + _Item.Dexterity + "\n";
                }
                else
                { deltaY += 16; }
                if (_Item.Vitality > 0)
                {
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("体格") + ":+" + _Item.Vitality + "\n";
                }
                else
                { deltaY += 16; }
                if (_Item.Luck > 0)
                {
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("幸运") + ":+" + _Item.Luck;
                }
                else
                { deltaY += 16; }

                Main1Line.transform.localPosition = new Vector3(-52, (-88 + deltaY), 0);
                UIMain6Time.text += _Item.EffectiveTime + MLocalization.instance.LocalizeByValue("天");
                UIMain7ReqLevel.text += _Item.unlockLevel;
                UIMain5Dis.text += _Item.Description;

                Main2.SetActive(false);
                Main3.SetActive(false);
                Main4.transform.localPosition = new Vector3(52, (-132 + deltaY), 0);
                Main5.transform.localPosition = new Vector3(19, (-186 + deltaY), 0);
                Main6.SetActive(false);
                Main7.SetActive(false);
                UIMain5Dis.text = _Item.Description;



                if (_Item.Source != "shop")
                {
                    Main8.transform.localPosition = new Vector3(30, (-255 + deltaY), 0);
                    ButtomX.SetActive(false);
                    mSize.y = 270 - deltaY;
                }
                else
                {
                    Main8.SetActive(false);
                    mSize.y = 245 - deltaY;
                }
            }
            else if (_Item.storagType == StorageType.SpecialProps)
            {

                // Special props read their price from the specialProps list. The currency values
                // are cast to int before comparing with zero.
                var it = GetInfosFromWebServer.specialProps.Find(delegate (DB.Model.SpecialProps wp) { return wp.ID == _Item.ID_type; });

                if (it.GoldPrice != null && (int)it.GoldPrice.Value != 0)
                {
                    _Item.Price = (int)it.GoldPrice.Value;
                    priceTxt = "金币";
                }
                else if (it.ShellPrice != null && (int)it.ShellPrice.Value != 0)
                {
                    _Item.Price = (int)it.ShellPrice.Value;
                    priceTxt = "贝壳";
                }
                else if (it.DiamondPrice != null && (int)it.DiamondPrice.Value != 0)
                {
                    _Item.Price = (int)it.DiamondPrice.Value;
                    priceTxt = "砖石";
                }

                Main1.transform.localPosition = new Vector3(52, (-7), 0);
                float deltaY = 0;
                type.text = MLocalization.instance.LocalizeByValue("类型:特殊类道具");

                if (_Item.Strength > 0)
                {
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("力量") + ":" + _Item.Strength + "\n";
                }
                else
                    deltaY += 16;
                if (_Item.Dexterity > 0)
                { UIMain1Power.text += MLocalization.instance.LocalizeByValue("敏捷") + ":" + _Item.Dexterity + "\n"; }
                else { deltaY += 16; }

                if (_Item.Vitality > 0)
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("体格") + ":" + _Item.Vitality + "\n";
                else
                    deltaY += 16;

                if (_Item.Luck > 0)
                {
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("幸运") + ":" + _Item.Luck;
                }
                else
                { deltaY += 16; }

                Main1Line.transform.localPosition = new Vector3(-52, (-88 + deltaY), 0);
                UIMain6Time.text += _Item.EffectiveTime + MLocalization.instance.LocalizeByValue("天");
                UIMain7ReqLevel.text += _Item.unlockLevel;
                UIMain5Dis.text += _Item.Description;

                Main2.SetActive(false);
                Main3.SetActive(false);
                Main4.transform.localPosition = new Vector3(52, (-132 + deltaY), 0);
                Main5.transform.localPosition = new Vector3(19, (-186 + deltaY), 0);
                Main6.SetActive(false);
                Main7.SetActive(false);
                UIMain5Dis.text = _Item.Description;


                if (_Item.Source != "shop")
                {
                    Main8.transform.localPosition = new Vector3(30, (-255 + deltaY), 0);
                    ButtomX.SetActive(false);
                    mSize.y = 270 - deltaY;
                }
                else
                {
                    Main8.SetActive(false);
                    mSize.y = 245 - deltaY;
                }
            }
            else if (_Item.storagType == StorageType.ExplorsionSton)
            {
                print(_Item.ID_type);
                // This type reads its price from the functionalProps list and uses the same
                // category text as special props.
                var it = GetInfosFromWebServer.functionalProps.Find(delegate (DB.Model.FunctionalProps wp) { return wp.ID == _Item.ID_type; });
                if (it.GoldPrice != null && it.GoldPrice.Value != 0)
                {
                    _Item.Price = (int)it.GoldPrice.Value;
                    priceTxt = "金币";
                }
                else if (it.ShellPrice != null && it.ShellPrice.Value != 0)
                {
                    _Item.Price = (int)it.ShellPrice.Value;
                    priceTxt = "贝壳";
                }
                else if (it.DiamondPrice != null && it.DiamondPrice.Value != 0)
                {
                    _Item.Price = (int)it.DiamondPrice.Value;
                    priceTxt = "砖石";
                }

                Main1.transform.localPosition = new Vector3(52, (-7), 0);
                float deltaY = 0;
                type.text = MLocalization.instance.LocalizeByValue("类型:特殊类道具");

                if (_Item.Strength > 0)
                {
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("力量") + ": " + _Item.Strength + "\n";
                }
                else
                    deltaY += 16;

                if (_Item.Dexterity > 0)
                { UIMain1Power.text += MLocalization.instance.LocalizeByValue("敏捷") + ": " + _Item.Dexterity + "\n"; }
                else { deltaY += 16; }

                if (_Item.Vitality > 0)
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("体格") + ": " + _Item.Vitality + "\n";
                else
                { deltaY += 16; }
                if (_Item.Luck > 0)
                {
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("幸运") + ": " + _Item.Luck;
                }
                else
                { deltaY += 16; }


                Main1Line.transform.localPosition = new Vector3(-52, (-88 + deltaY), 0);
                UIMain6Time.text += _Item.EffectiveTime + MLocalization.instance.LocalizeByValue("天");
                UIMain7ReqLevel.text += _Item.unlockLevel;
                UIMain5Dis.text += _Item.Description;

                Main2.SetActive(false);
                Main3.SetActive(false);
                Main4.transform.localPosition = new Vector3(52, (-132 + deltaY), 0);
                Main5.transform.localPosition = new Vector3(19, (-186 + deltaY), 0);
                Main6.SetActive(false);
                Main7.SetActive(false);
                UIMain5Dis.text = _Item.Description;

                if (_Item.Source != "shop")
                {
                    Main8.transform.localPosition = new Vector3(30, (-255 + deltaY), 0);
                    ButtomX.SetActive(false);
                    mSize.y = 270 - deltaY;
                }
                else
                {
                    Main8.SetActive(false);
                    mSize.y = 245 - deltaY;
                }
            }
            else if (_Item.storagType == StorageType.LuckCharm)
            {

                // Luck charms read their price from the luckCharm list, with the same currency
                // order.
                var it = GetInfosFromWebServer.luckCharm.Find(delegate (DB.Model.LuckCharm wp) { return wp.ID == _Item.ID_type; });


                if (it.GoldPrice != null && it.GoldPrice.Value != 0)
                {
                    _Item.Price = (int)it.GoldPrice.Value;
                    priceTxt = MLocalization.instance.LocalizeByValue("金币");
                }
                else if (it.ShellPrice != null && it.ShellPrice.Value != 0)
                {
                    _Item.Price = (int)it.ShellPrice.Value;
                    priceTxt = MLocalization.instance.LocalizeByValue("贝壳");
                }
                else if (it.DiamondPrice != null && it.DiamondPrice.Value != 0)
                {
                    _Item.Price = (int)it.DiamondPrice.Value;
                    priceTxt = MLocalization.instance.LocalizeByValue("钻石");
                }

                Main1.transform.localPosition = new Vector3(52, (-7), 0);
                float deltaY = 0;
                type.text = MLocalization.instance.LocalizeByValue("类型:幸运符");

                if (_Item.Strength > 0)
                {
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("力量") + ": " + _Item.Strength + "\n";
                }
                else
                    deltaY += 16;

                if (_Item.Dexterity > 0)
                { UIMain1Power.text += MLocalization.instance.LocalizeByValue("敏捷") + ": " + _Item.Dexterity + "\n"; }
                else
                { deltaY += 16; }

                if (_Item.Vitality > 0)
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("体格") + ": " + _Item.Vitality + "\n";
                else
                    deltaY += 16;

                if (_Item.Luck > 0)
                {
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("幸运") + ": " + _Item.Luck;
                }
                else
                { deltaY += 16; }


                Main1Line.transform.localPosition = new Vector3(-52, (-88 + deltaY), 0);
                UIMain6Time.text += _Item.EffectiveTime + MLocalization.instance.LocalizeByValue("天");
                UIMain7ReqLevel.text += _Item.unlockLevel;
                UIMain5Dis.text += _Item.Description;

                Main2.SetActive(false);
                Main3.SetActive(false);
                Main4.transform.localPosition = new Vector3(52, (-132 + deltaY), 0);
                Main5.transform.localPosition = new Vector3(19, (-186 + deltaY), 0);
                Main6.SetActive(false);
                Main7.SetActive(false);
                UIMain5Dis.text = _Item.Description;

                if (_Item.Source != "shop")
                {
                    Main8.transform.localPosition = new Vector3(30, (-255 + deltaY), 0);
                    ButtomX.SetActive(false);
                    mSize.y = 270 - deltaY;
                }
                else
                {
                    Main8.SetActive(false);
                    mSize.y = 245 - deltaY;
                }
            }
            else
            {
                // Every storage type not matched above ends up here, with deltaY starting at 0.
                float deltaY = 0;
                type.text = MLocalization.instance.LocalizeByValue("类型:功能类道具");
                if (_Item.storagType == StorageType.Weapon)
                {

                    UIMain1ATK.text = MLocalization.instance.LocalizeByValue("攻击:") + " ";
                }
                else
                {
                    UIMain1ATK.text = MLocalization.instance.LocalizeByValue("防御") + ": ";
                }

                // The first line shows the Strength value when it is positive. Otherwise it is
                // hidden and the stat block moves up 10 units, as in the weapon branch.
                if (_Item.Strength > 0)
                {

                    UIMain1ATK.text += _Item.Strength;

                }
                else
                {
                    UIMain1ATK.enabled = false;
                    Main1Power.transform.localPosition = new Vector3(-15, 0, -1);
                    deltaY += 10;

                }
                if (_Item.Strength > 0)
                {
                    UIMain1Power.text += MLocalization.instance.LocalizeByValue("力量") + ": " + _Item.Strength;
                }
                else
                {
                    deltaY += 16;
                }

                if (_Item.Dexterity > 0)
                {
                    UIMain1Power.text += "\n" + MLocalization.instance.LocalizeByValue("敏捷") + ": " + _Item.Dexterity;
                }
                else
                {
                    deltaY += 16;
                }
                if (_Item.Vitality > 0)
                    UIMain1Power.text += "\n" + MLocalization.instance.LocalizeByValue("体格") + ": " + _Item.Vitality;
                else
                {
                    deltaY += 16;
                }
                if (_Item.Luck > 0)
                {
                    UIMain1Power.text += "\n" + MLocalization.instance.LocalizeByValue("幸运") + ": " + _Item.Luck;
                }
                else
                {
                    deltaY += 16;
                }
                Main1Line.transform.localPosition = new Vector3(-52, (-88 + deltaY), 0);
                UIMain6Time.text += _Item.EffectiveTime + MLocalization.instance.LocalizeByValue("天");
                UIMain7ReqLevel.text += _Item.unlockLevel;
                UIMain5Dis.text += _Item.Description;

                Main2.SetActive(false);
                Main3.SetActive(false);
                Main4.transform.localPosition = new Vector3(52, (-132 + deltaY), 0);
                Main5.transform.localPosition = new Vector3(19, (-186 + deltaY), 0);
                Main6.SetActive(false);
                Main7.SetActive(false);

                if (_Item.Source != "shop")
                {
                    Main8.transform.localPosition = new Vector3(30, (-255 + deltaY), 0);
                    ButtomX.SetActive(false);
                    mSize.y = 270 - deltaY;
                }
                else
                {
                    Main8.SetActive(false);
                    // Shop items in this branch get 20 extra units of height compared with the
                    // other stone-type branches.
                    mSize.y = 245 - deltaY + 20;
                }
            }

            // Runs for every item type. A flag of 0 swaps in the negative text with a warning
            // color, and any other value keeps Reg's default text in a cyan color.
            if (_Item.PowerUpAble == 0)
            {
                UIMain4Meltable.text = MLocalization.instance.LocalizeByValue("不能够进行强化");
                UIMain4Meltable.color = new Color(255f / 255f, 18f / 255f, 0f / 255f);
            }
            else
            {
                UIMain4Meltable.color = new Color(0, 210f / 255f, 1);
            }

            if (_Item.Meltable == 0)
            {
                UIMain4PowerUP.text = MLocalization.instance.LocalizeByValue("不能够进行熔炼");
                UIMain4PowerUP.color = new Color(255f / 255f, 18f / 255f, 0f / 255f);
            }
            else
            {
                UIMain4PowerUP.color = new Color(0, 210f / 255f, 1);
            }


            myTrans.localScale = mSize;//缩放是给UIWidget重新计算了尺寸，世界尺寸不变
            }

        // Converts mPos to a 0–1 viewport position and clamps it so the tooltip's right edge and
        // bottom stay on screen. For example, an x of 700 on an 800-wide screen is 0.875. With a
        // tooltip 0.25 of the screen wide, it becomes min(0.875, 0.75) = 0.75.
        if (uiCamera != null)
        {
            mPos.x = Mathf.Clamp01(mPos.x / Screen.width);
            mPos.y = Mathf.Clamp01(mPos.y / Screen.height);

            // sizelocal is the fraction of the screen the background takes up. It is derived from
            // the camera's orthographic size and the parent's world scale.
            float val = uiCamera.orthographicSize / mTrans.parent.lossyScale.y;
            float hh = Screen.height * 0.5f / val;
            Vector2 sizelocal = new Vector2(hh * mSize.x / Screen.width, hh * mSize.y / Screen.height);
            mPos.x = Mathf.Min(mPos.x, 1f - sizelocal.x);
            // The tooltip hangs downward from its position, so y is raised at least to its own
            // height to keep the bottom visible.
            mPos.y = Mathf.Max(mPos.y, sizelocal.y);

            mTrans.position = uiCamera.ViewportToWorldPoint(mPos);
            // Reads the world placement back as a local position, rounded to whole units and moved
            // left by 120. Update's scaling transition eases toward this mPos.
            mPos = mTrans.localPosition;
            mPos.x = Mathf.Round(mPos.x);
            mPos.y = Mathf.Round(mPos.y);
            mPos.x -= 120;
            mTrans.localPosition = mPos;
        }
        else
        {
            // Without a camera, the position is clamped in pixels and moved to a centre origin. It
            // is only stored in mPos, which Update's scaling transition moves toward.
            if (mPos.x + mSize.x > Screen.width) mPos.x = Screen.width - mSize.x;
            if (mPos.y - mSize.y < 0f) mPos.y = mSize.y;

            mPos.x -= Screen.width * 0.5f;
            mPos.y -= Screen.height * 0.5f;
        }
        }
        else
        {
            // An empty name or a missing text label fades the tooltip out instead of showing it.
            mTarget = 0f;
        }
    }

    /// <summary>
    /// Does nothing when no instance exists. SetText still reads the static _Item, so the layout
    /// follows whichever item Show passed last.
    /// </summary>
    public static void ShowText(string tooltipText)
    {
        if (mInstance != null) mInstance.SetText(tooltipText);
    }

    /// <summary>
    /// Starts the fade-out. Update parks the tooltip once the fade completes. Calls made before
    /// anything has been shown are ignored.
    /// </summary>
    public void OnHide()
    {
        if (isShow)
        {
            isMove = true;
            mTarget = 0;
        }
    }
    /// <summary>
    /// Needs a live instance. It just forwards to OnHide.
    /// </summary>
    public static void Hide()
    {
        mInstance.OnHide();
    }

    public static void Show(string txt)
    {
        // Wraps the text in an item of type Other, so SetText shows only the name text on a
        // background sized to it.
        Show(new StorageItem { Source = "Gold", name = txt, storagType = StorageType.Other});
    }

    public static void Show(StorageItem item)
    {
        // Places the tooltip at local y 800 and re-enables the animation before showing. A null
        // item instead freezes the animation and leaves it at that position.
        mInstance.gameObject.transform.localPosition = new Vector3(0, 800, 0);
        mInstance.RunFlag = true;
        if (item == null)
        {
            mInstance.RunFlag = false;
            mInstance.gameObject.transform.localPosition = new Vector3(0,800,0);
            return;
        }
        // Stored before SetText, because SetText and the button handlers read the static field
        // rather than a parameter.
        _Item = item;
        print(item.eType);

        if (mInstance != null) mInstance.SetText(_Item.name);
    }

    /// <summary>
    /// Matches definitions by _Item.ID, while SetText uses ID_type, and reads only the gold price.
    /// GoldPrice must have a value for the matching definition.
    /// </summary>
    void GetPrice()
    {
        if (_Item.storagType == StorageType.Weapon)
        {
            var it = GetInfosFromWebServer.weapon.Find(delegate (DB.Model.Weapon wp) { return wp.ID == _Item.ID; });
            _Item.Price = it.GoldPrice.Value;
        }
        else if (_Item.storagType == StorageType.Equipment)
        {
            var it = GetInfosFromWebServer.equipment.Find(delegate (DB.Model.Equipment wp) { return wp.ID == _Item.ID; });
            _Item.Price = (int)it.GoldPrice.Value;
        }
    }

    /// <summary>
    /// Registers the instance in Awake so the static methods can reach it. The labels are only
    /// cached later in Start.
    /// </summary>
    private void Awake()
    {
        mInstance = this;
    }

    void OnDestroy()
    {
        // Clears the static reference so static calls made after destruction find no instance.
        // ShowText checks for this, while Hide and Show do not.
        mInstance= null;
    }
    // Camera looking at the tooltip.
    public Camera uiCamera;

    // Label that will be used to display the tooltip's message
    public UILabel text;

    // Label that will be used to display the tooltip's UI strings
    public UILabel type;

    // Optional. If set, this widget will be used for the background of the tooltip
    public UISlicedSprite background;

    // How fast the tooltip will fade in
    public float appearSpeed = 10f;

    // Whether the tooltip will be scaled when it appears
    public bool scalingTransitions = true;

    /// <summary>
    /// The single tooltip instance used by all the static methods.
    /// </summary>
    static Tips mInstance;

    Transform mTrans;
    /// <summary>
    /// 0 means hidden and 0.98 means shown. Update eases mCurrent toward it every frame.
    /// </summary>
    float mTarget = 0f;
    float mCurrent = 0f;

    /// <summary>
    /// mPos is where the tooltip settles, and mSize is the background scale worked out in SetText.
    /// Update's scaling transition uses both.
    /// </summary>
    Vector3 mPos;
    Vector3 mSize;

    /// <summary>
    /// Set only in the weapon and equipment branches. Other item types keep the last value, and the
    /// renew handler reads it.
    /// </summary>
    int ReNewFeeGold;

    /// <summary>
    /// The currency name for the chosen Price, set in the same step as Price in each lookup.
    /// </summary>
    string priceTxt=string.Empty;
    /// <summary>
    /// Cleared by Show(null) and set again by any other Show call. While false, Update skips the
    /// fade and the park.
    /// </summary>
    bool RunFlag = true;

    UIWidget[] mWidgets;
    /// <summary>
    /// Only the Vietnamese layout in SetText touches these transforms.
    /// </summary>
    public Transform[] hlines;
}
