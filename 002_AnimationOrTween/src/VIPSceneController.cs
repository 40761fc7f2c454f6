/*
 * Drives the VIP purchase screen, showing the player's name, VIP level, remaining time and
 * experience bar and letting the player pick one of three bags. Each bag has its own diamond price
 * and its own reward lists. Picking a bag through ChangeText rebuilds all three reward grids and
 * sets currentCost and currentBagNum, which the exchange button reads later. Start opens on bag 3
 * before it wires the click handlers. When the BuyVIP reply reports success, the reward item is
 * added, days are added to the remaining VIP time, the negated price is passed to UpdateAttributes
 * and the labels refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DB.Model;

public class VIPSceneController : MonoBehaviour
{
    public UILabel nickname;
    public UILabel lb_VIPLevel;
    public UILabel lb_VIPTimeRemain;

    public GameObject bagV3;
    public GameObject bagV2;
    public GameObject bagV1;
    public GameObject btn_Exchange;
    public GameObject simpleThingPrefab;
    public UIGrid gridV1;
    public UIGrid gridV2;
    public UIGrid gridV3;

    public UILabel labelV1;
    public UILabel labelV2;
    public UILabel labelV3;
    public UISlider vipExpSlider;

    /// <summary>
    /// Diamond price of the selected bag, set by ChangeText: 98, 278 or 498 for bags 1 to 3. Any
    /// other bag number leaves the previous price in place.
    /// </summary>
    int currentCost;
    /// <summary>
    /// Selected bag, 1 to 3; it is sent to the server as BN and picks the reward ID and the days
    /// added.
    /// </summary>
    int currentBagNum;

    /// <summary>
    /// Set in Awake to the latest instance, so other code can reach this screen without holding a
    /// reference.
    /// </summary>
    public static VIPSceneController mInstance;
    void Awake()
    {
        mInstance = this;
    }
    void Start()
    {
        BackpackController.CheckMOrderPost();

        nickname.text = Manager.Player.NeckName;
        nickname.color = GetPlayerInfos.GetLabelColor(BaseAttributes.UserLevel);
        BackgroundController.ShowBackground();
        // Opens on bag 3, so currentCost is already 498 and the grids are filled before any click.
        ChangeText(3);
        RefreshVIPTime();
        RefreshVIPLevel();

        // Passing true starts the bar animation from 0 rather than from the slider's current
        // value.
        RefreshVIPExpSlider(true);


        // Bag buttons only reselect the bag and change price and rewards; nothing is bought until
        // the exchange button is pressed.
        UIEventListener.Get(bagV1).onClick += (GO) =>
        {
            ChangeText(1);
        };
        UIEventListener.Get(bagV2).onClick += (GO) =>
        {
            ChangeText(2);
        };
        UIEventListener.Get(bagV3).onClick += (GO) =>
        {
            ChangeText(3);
        };
        UIEventListener.Get(btn_Exchange).onClick += (GO) =>
        {
            // The check is strictly greater, so a player holding exactly the price (e.g. 98
            // diamonds for bag 1) is refused.
            if (BaseAttributes.Diamond > currentCost)
            {
                print("可以购买");
                // The request carries the player ID as PI and the selected bag as BN.
                var hash = new Hashtable();
                hash.Add("PI", Manager.Player.ID);
                hash.Add("BN", currentBagNum);
                // currentBagNum and currentCost are read when the reply arrives, so switching bags
                // before then changes which reward, days and price are applied.
                Manager.WebServer.LoadDBCode("Player", "BuyVIP", hash, (val) =>
                {
                    //获取vip额外掉落
                    int _actualFPID = CheckBag(BaseAttributes.VIPLevel, currentBagNum);
                    print("T_FPID " + _actualFPID);

                    // The reply must hold two comma-separated fields, an int result followed by a
                    // float rate; for example "5,0.1" gives _result 5 and a rate of 0.1. A single
                    // field or non-numeric text throws here.
                    string[] _resultStrings = val.Split(new char[] { ',' });
                    int _result = int.Parse(_resultStrings[0]);
                    // The rate is stored before success is checked, so it changes even when the
                    // purchase is reported as failed.
                    BaseAttributes.VIPMeltingPlusRate = float.Parse(_resultStrings[1]);

                    // Both values must be positive; a VIP level outside 1 to 3 makes CheckBag
                    // return 0, so this branch fails even if the server succeeded.
                    if (_result > 0 && _actualFPID > 0)
                    {
                        if (EventController.mInstance != null)
                        {
                            EventController.mInstance.BuyVIP(currentCost.ToString(), "True");
                        }
                        ItemsInfo.mInstance.AutoAddByID(_result, _actualFPID, 1, 14);
                        TextTip.mInstance.Show("兑换成功");
                        // Days added follow the bag, 7, 21 or 42, matching the week counts in the
                        // bag descriptions.
                        switch (currentBagNum)
                        {
                            case 1:
                                BaseAttributes.VIPTimeRemain += 7; ;
                                break;
                            case 2:
                                BaseAttributes.VIPTimeRemain += 21;
                                break;
                            case 3:
                                BaseAttributes.VIPTimeRemain += 42;
                                break;
                            default:
                                break;
                        }
                        // Passes the negated price as the second argument, e.g. -498 for bag 3.
                        BaseAttributes.UpdateAttributes(0, -1 * currentCost, 0, 0);
                        RefreshVIPLevel();
                        RefreshVIPTime();

                    }
                    else
                    {
                        // Reached for a non-positive server result or a zero reward ID.
                        TextTip.mInstance.Show("兑换出现问题,请联系客服人员!");
                        if (EventController.mInstance != null)
                        {
                            EventController.mInstance.BuyVIP(currentCost.ToString(), "False");
                        }
                    }
                });
            }
            else
            {
                TextTip.mInstance.Show("所需钻石不足");
            }
        };
    }

    /// <summary>
    /// Copies the current BaseAttributes value into the label; call it again after VIPTimeRemain
    /// changes.
    /// </summary>
    void RefreshVIPTime()
    {
        lb_VIPTimeRemain.text = BaseAttributes.VIPTimeRemain.ToString();
    }
    /// <summary>
    /// Copies the current VIP level into its label, so it shows only what BaseAttributes holds at
    /// the moment of the call.
    /// </summary>
    void RefreshVIPLevel()
    {
        lb_VIPLevel.text = BaseAttributes.VIPLevel.ToString();
    }

    /// <summary>
    /// Animates the bar to show how far the player is through the current VIP level. Example: if
    /// the previous level's TotalExp is 100, this level's TotalExp is 300 and VIPExp is 200, the
    /// value is (200-100)/(300-100) = 0.5.
    /// </summary>
    public void RefreshVIPExpSlider(bool isStart)
    {
        float lastSliderValue = 0;
        float sliderValue = 0;

        float lastVipTotalExp = 0;
        float currentVipTotalExp = 0;


        // Levels 1 and below measure from 0 because there is no lower level row to subtract.
        if (BaseAttributes.VIPLevel > 1)
        {
            lastVipTotalExp = GetInfosFromWebServer.vipGrowth.Find(r => r.ID == BaseAttributes.VIPLevel - 1).TotalExp;
        }
        else
        {
            lastVipTotalExp = 0;
        }

        currentVipTotalExp = GetInfosFromWebServer.vipGrowth.Find(r => r.ID == BaseAttributes.VIPLevel).TotalExp;

        // isStart picks where the animation begins: 0 on first show, otherwise the bar's current
        // value.
        if (isStart)
        {
            lastSliderValue = 0;
        }
        else
        {
            lastSliderValue = vipExpSlider.sliderValue;
        }

        // The value is not clamped, so experience above this level's total gives more than 1.
        // Equal totals yield an infinite or NaN float.
        sliderValue = (BaseAttributes.VIPExp - lastVipTotalExp) / (currentVipTotalExp - lastVipTotalExp);

        print(BaseAttributes.VIPExp + "+" + lastVipTotalExp + "+" + currentVipTotalExp);
        ExpSlider slider = vipExpSlider.GetComponent<ExpSlider>();
        slider.Show(lastSliderValue, sliderValue, true);
    }

    /// <summary>
    /// 检测VIP应该得到的道具ID
    /// </summary>
    /// <returns></returns>
    int CheckBag(int VIPID, int _VIPBageNum)
    {
        // Maps VIP level 1 to 3 and bag 1 to 3 onto reward IDs 20 to 28 as 20 + 3*(bag-1) +
        // (level-1); for example level 2 with bag 3 gives 27. Anything outside those ranges
        // returns 0, which the exchange handler treats as failure. These are the same row IDs that
        // ChangeText shows in its grids.
        switch (VIPID)
        {
            case 1:
                switch (_VIPBageNum)
                {
                    case 1:
                        return 20;
                    case 2:
                        return 23;
                    case 3:
                        return 26;
                    default:
                        return 0;
                }
            case 2:
                switch (_VIPBageNum)
                {
                    case 1:
                        return 21;
                    case 2:
                        return 24;
                    case 3:
                        return 27;
                    default:
                        return 0;
                }
            case 3:
                switch (_VIPBageNum)
                {
                    case 1:
                        return 22;
                    case 2:
                        return 25;
                    case 3:
                        return 28;
                    default:
                        return 0;
                }
            default:
                return 0;
        }
    }


    /// <summary>
    /// Clears all three grids first so items from the previous bag do not remain, then records the
    /// bag and highlights its button. Each case sets the price, fills the three description labels
    /// through localization and lays out the bag's three reward rows, one per VIP level.
    /// </summary>
    void ChangeText(int bagNum)
    {
        GameUIGrid.DestoryAllItems(gridV1);
        GameUIGrid.DestoryAllItems(gridV2);
        GameUIGrid.DestoryAllItems(gridV3);

        currentBagNum = bagNum;
        print(BaseAttributes.VIPLevel + "------" + currentBagNum);
        ChangeColor(bagNum);


        switch (bagNum)
        {
            case 1:
                currentCost = 98;
                labelV1.text = MLocalization.instance.LocalizeByValue("[FFFFFF]普通级:一次性开通VIP一周，获得铁匠铺加成、双倍经验、功能性道具、3级宝石、3级强化石等。[-]\n\n费用：[15B515]98[-] [00CCFE]钻石[-]\n\n[438BFE]VIP1：西红柿1个、3级强化石2个、3级宝石4个、小喇叭10个、双倍经验1小时。[-]");
                labelV2.text = MLocalization.instance.LocalizeByValue("[03FEB1]VIP2：西红柿1个、3级强化石2个、3级宝石6个、小喇叭15个、双倍经验1小时。[-]");
                labelV3.text = MLocalization.instance.LocalizeByValue("[FF52AB]VIP3：西红柿2个、3级强化石4个、3级宝石8个、小喇叭20个、双倍经验2小时。[-]");

                // Bag 1 uses rows 20 to 22: row 20 fills gridV1, 21 fills gridV2 and 22 fills
                // gridV3, matching the IDs CheckBag returns for VIP levels 1 to 3.
                List<FunctionalProps> functionalProps1 = GetInfosFromWebServer.functionalProps.FindAll(r => r.ID >= 20 && r.ID <= 22);
                foreach (FunctionalProps _functionalProps in functionalProps1)
                {
                    // Each row's detail is read as ';'-separated entries of name:id*amount; for
                    // example "x:5*2" gives name x, id 5 and amount 2. Empty pieces are dropped,
                    // and an entry lacking ':' or '*' throws when indexed.
                    string[] itemArray = _functionalProps.FunctionalPropsTypeDetail.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
                    foreach (string item in itemArray)
                    {
                        string[] temp = item.Split(new char[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
                        string[] nm = temp[1].Split(new char[] { '*' }, System.StringSplitOptions.RemoveEmptyEntries);
                        string getitemname = temp[0];
                        int getitemid = int.Parse(nm[0]);
                        int amount = int.Parse(nm[1]);

                        var s = new SSimpleThing();
                        s.Item = SimpleThing.GetItem(getitemname, getitemid);
                        s.Mount = amount;
                        switch (_functionalProps.ID)
                        {
                            case 20:
                                // Each entry adds one SimpleThing built from simpleThingPrefab,
                                // with s as its data, to the grid for that VIP level.
                                GameUIGrid.AddItem<SimpleThing, SSimpleThing>(gridV1, simpleThingPrefab, s);
                                break;
                            case 21:
                                GameUIGrid.AddItem<SimpleThing, SSimpleThing>(gridV2, simpleThingPrefab, s);
                                break;
                            case 22:
                                GameUIGrid.AddItem<SimpleThing, SSimpleThing>(gridV3, simpleThingPrefab, s);
                                break;
                            default:
                                break;
                        }
                    }
                }

                break;
            case 2:
                currentCost = 278;
                labelV1.text = MLocalization.instance.LocalizeByValue("[51B5FD]贵宾级:一次性开通VIP三周，获得铁匠铺加成、双倍经验、功能性道具、4级宝石、4级强化石等。[-]\n\n费用：[15B515]278[-] [00CCFE]钻石[-]\n\n[438BFE]VIP1：西红柿4个、4级强化石2个、4级宝石2个、小喇叭30个、粘合剂1个、双倍经验4小时。[-]");
                labelV2.text = MLocalization.instance.LocalizeByValue("[03FEB1]VIP2：葡萄2个、4级强化石2个、4级宝石3个、小喇叭45个、粘合剂1个、双倍经验5小时。[-]");
                labelV3.text = MLocalization.instance.LocalizeByValue("[FF52AB]VIP3：冰激凌2个、4级强化石3个、4级宝石4个、小喇叭60个、粘合剂2个、双倍经验6小时。[-]");

                // Bag 2 uses rows 23 to 25 with the same parsing and grid mapping as bag 1.
                List<FunctionalProps> functionalProps2 = GetInfosFromWebServer.functionalProps.FindAll(r => r.ID >= 23 && r.ID <= 25);
                foreach (FunctionalProps _functionalProps in functionalProps2)
                {
                    string[] itemArray = _functionalProps.FunctionalPropsTypeDetail.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
                    foreach (string item in itemArray)
                    {
                        string[] temp = item.Split(new char[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
                        string[] nm = temp[1].Split(new char[] { '*' }, System.StringSplitOptions.RemoveEmptyEntries);
                        string getitemname = temp[0];
                        int getitemid = int.Parse(nm[0]);
                        int amount = int.Parse(nm[1]);

                        var s = new SSimpleThing();
                        s.Item = SimpleThing.GetItem(getitemname, getitemid);
                        s.Mount = amount;
                        switch (_functionalProps.ID)
                        {
                            case 23:
                                GameUIGrid.AddItem<SimpleThing, SSimpleThing>(gridV1, simpleThingPrefab, s);
                                break;
                            case 24:
                                GameUIGrid.AddItem<SimpleThing, SSimpleThing>(gridV2, simpleThingPrefab, s);
                                break;
                            case 25:
                                GameUIGrid.AddItem<SimpleThing, SSimpleThing>(gridV3, simpleThingPrefab, s);
                                break;
                            default:
                                break;
                        }
                    }
                }

                break;
            case 3:
                currentCost = 498;
                labelV1.text = MLocalization.instance.LocalizeByValue("[FF7900]至尊级:一次性开通VIP六周，获得铁匠铺加成、双倍经验、功能性道具、4级宝石、4级强化石、3级合成石等。[-]\n\n费用：[15B515]498[-] [00CCFE]钻石[-]\n\n[438BFE]VIP1：冰激凌2个、4级强化石3个、4级宝石4个、小喇叭70个、粘合剂2个、3级合成石1个、双倍经验8小时。[-]");
                labelV2.text = MLocalization.instance.LocalizeByValue("[03FEB1]VIP2：汉堡2个、4级强化石3个、3级合成石2个、4级宝石4个、小喇叭90个、粘合剂2个、双倍经验10小时。[-]");
                labelV3.text = MLocalization.instance.LocalizeByValue("[FF52AB]VIP3：大肉块1个、5级强化石1个、5级宝石1个、4级合成石1个、小喇叭120个、粘合剂2个、双倍经验12小时。[-]");

                // Bag 3 uses rows 26 to 28 with the same parsing and grid mapping.
                List<FunctionalProps> functionalProps3 = GetInfosFromWebServer.functionalProps.FindAll(r => r.ID >= 26 && r.ID <= 28);
                foreach (FunctionalProps _functionalProps in functionalProps3)
                {
                    string[] itemArray = _functionalProps.FunctionalPropsTypeDetail.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
                    foreach (string item in itemArray)
                    {
                        string[] temp = item.Split(new char[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
                        string[] nm = temp[1].Split(new char[] { '*' }, System.StringSplitOptions.RemoveEmptyEntries);
                        string getitemname = temp[0];
                        int getitemid = int.Parse(nm[0]);
                        int amount = int.Parse(nm[1]);

                        var s = new SSimpleThing();
                        s.Item = SimpleThing.GetItem(getitemname, getitemid);
                        s.Mount = amount;
                        switch (_functionalProps.ID)
                        {
                            case 26:
                                GameUIGrid.AddItem<SimpleThing, SSimpleThing>(gridV1, simpleThingPrefab, s);
                                break;
                            case 27:
                                GameUIGrid.AddItem<SimpleThing, SSimpleThing>(gridV2, simpleThingPrefab, s);
                                break;
                            case 28:
                                GameUIGrid.AddItem<SimpleThing, SSimpleThing>(gridV3, simpleThingPrefab, s);
                                break;
                            default:
                                break;
                        }
                    }
                }
                break;
            // Any other bag number still clears the grids and greys every button, but it leaves
            // the price and labels unchanged.
            default:
                break;
        }
    }

    /// <summary>
    /// Greys all three bag sprites, then whitens only the selected one; for any other number all
    /// three stay grey. The tint goes to the first UISprite found on or under each button.
    /// </summary>
    void ChangeColor(int bagNum)
    {
        bagV1.GetComponentInChildren<UISprite>().color = Color.gray;
        bagV2.GetComponentInChildren<UISprite>().color = Color.gray;
        bagV3.GetComponentInChildren<UISprite>().color = Color.gray;
        switch (bagNum)
        {
            case 1:
                bagV1.GetComponentInChildren<UISprite>().color = Color.white;
                break;
            case 2:
                bagV2.GetComponentInChildren<UISprite>().color = Color.white;
                break;
            case 3:
                bagV3.GetComponentInChildren<UISprite>().color = Color.white;
                break;
            default:
                break;
        }
    }

    public UITable infoTable;
    void Update()
    {
        // A reposition is requested every frame, so the table follows size changes such as the
        // label and grid rebuilds done by ChangeText.
        infoTable.repositionNow = true;
    }
}
