/*
 * Keeps the shop's shopping cart. Rows added through Add are CartItem objects created under a
 * grid, and RefreshMoney totals their cost per currency into three labels and into the moneysum
 * fields. The buy button checks those totals against the player's balances, packs the rows into a
 * request grouped by flag type, and sends it to the "Store"/"Buy" server call. On a reply other
 * than "0" it hands the returned items to ItemsInfo, subtracts the totals, clears the cart and
 * re-enables the button. Start must run before Add or Delect, since it creates the Items list and
 * caches the labels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using System;

/// <summary>
/// Carries a product's price in all three currencies; the cart reads only the one that matches the
/// row's buy type.
/// </summary>
public struct Money
{
    public float Diamond
    {
        get;
        set;
    }
    public float Shell
    {
        get;
        set;
    }
    public float Gold
    {
        get;
        set;
    }
}

public class CartController : MonoBehaviour
{

    /// <summary>
    /// Rows in the cart, in insertion order; created in Start and kept in step with the row objects
    /// under Grid by Add, Delect and the purchase callback.
    /// </summary>
    List<CartItem> Items;     //商品数组
    public GameObject CopyGo;
    public GameObject Grid;
    public GameObject BuyBut;
    public GameObject Money1;        //金币
    public GameObject Money2;         //钻石
    public GameObject Money3;         //贝壳
    private UILabel UiMoney1;
    private UILabel UiMoney2;
    private UILabel UiMoney3;
    private UIGrid uigrid;


    public GameObject StoreGO;
    StoreController Store;

	/// <summary>
	/// Set in Awake, so the last awakened instance is the one held here; CartDialogController calls
	/// RefreshMoney through it.
	/// </summary>
	public static CartController mInstance;
    void Awake()
    {
        mInstance = this;
    }
    void Start()
    {
        box = BuyBut.GetComponent<BoxCollider>();
        Items = new List<CartItem>();
        UiMoney1 = Money1.GetComponent<UILabel>();
        UiMoney2 = Money2.GetComponent<UILabel>();
        UiMoney3 = Money3.GetComponent<UILabel>();
        Store = StoreGO.GetComponent<StoreController>();
        uigrid = Grid.GetComponent<UIGrid>();
        UiMoney1.text = "0";
        UiMoney2.text = "0";
        UiMoney3.text = "0";
        UIEventListener.Get(BuyBut).onClick = (go) =>
        {
            if (Items.Count <= 0)
            {
                return;
            }
            // Totals come from the last RefreshMoney; any one currency over the player's balance
            // blocks the whole purchase.
            if (moneysum1 > BaseAttributes.Gold || moneysum2 > BaseAttributes.Diamond || moneysum3 > BaseAttributes.Shell)
            {
                TextTip.mInstance.Show("你的货币不足!");
                return;
            }
            // Request table: key "PI" holds the player ID, and each distinct FlagType gets one key
            // whose value joins its rows with commas, each row written as ID&count&buy type as an
            // integer. Example: two rows of one flag type, ID 5 with count 2 and ID 7 with count
            // 1, give "5&2&b,7&1&b", where each b is that row's buy type as an integer.
            Hashtable table = new Hashtable();
            table.Add("PI", Manager.Player.ID);
            // Parallel arrays with one entry per row in Items order, captured by the callback for
            // the event report after a successful purchase.
            string[] name = new string[Items.Count];
            string[] finalPrice = new string[Items.Count];
            string[] type = new string[Items.Count];
            string[] count = new string[Items.Count];
            for (int i = 0; i < Items.Count; i++)
            {
                CartItem ci = Items[i];
                if (table.Contains(ci.FlagType))
                {
                    table[ci.FlagType] = table[ci.FlagType] + "," + ci.ID + "&" + ci.No + "&" + (int)ci._BuyType;
                }
                else
                {
                    table.Add(ci.FlagType, ci.ID + "&" + ci.No + "&" + (int)ci._BuyType);
                }
                name[i] = ci.Name;
                finalPrice[i] = ci.finalPrice.ToString();
                type[i] = ci.BuyTypeString;
                count[i] = ci.No.ToString();
            }
            // The button's collider is off while the request is pending, so a second click cannot
            // send the purchase again; the callback turns it back on at its end and on a parse
            // failure.
            box.enabled = false;
            Manager.WebServer.LoadDBCode("Store", "Buy", table, delegate(string val)
            {
                Debug.Log(val);
                // A reply of "0" counts as failure, and nothing changes except re-enabling the
                // button.
                if (val != "0")
                {
                    if (EventController.mInstance != null)
                    {
                        EventController.mInstance.Shop(name, finalPrice, type, count);
                    }
                    object[] round;
                    try
                    {
                        round = JsonReader.Deserialize(val) as object[];
                    }
                    catch (Exception e)
                    {
                        TextTip.mInstance.Show("数据解析出错!");
                        box.enabled = true;
                        return;
                    }
                    // The first element of the reply array is read as a dictionary; its optional
                    // "B" entry lists the granted items.
                    Dictionary<string, object> dic = round[0] as Dictionary<string, object>;
                    if (dic.ContainsKey("B"))
                    {
                        string temps = dic["B"].ToString();
                        // Each comma-separated entry is four '&'-separated integers; fields 1, 2
                        // and 3 are passed first and field 0 last to AutoAddByID.
                        string[] sss = temps.Split(',');
                        for (int i = 0; i < sss.Length; i++)
                        {
                            string[] ss = sss[i].Split('&');
                            ItemsInfo.mInstance.AutoAddByID(int.Parse(ss[1]), int.Parse(ss[2]), int.Parse(ss[3]), int.Parse(ss[0]));
                        }
                    }

                    // Deducts the cart totals locally, truncated to int by the casts, so a total
                    // of 12.7 removes 12.
                    BaseAttributes.UpdateAttributes((int)-moneysum1, (int)-moneysum2, (int)-moneysum3, 0, false);

                    // Only a purchase that spent shell triggers this task.
                    if (moneysum3 > 0)
                    {
                        Manager.TaskManager.Trigger(TaskType.UseDianJin, null, 9);
                    }
                    Store.RefreshMoney();

                    TextTip.mInstance.Show("购买成功", new Vector3(31f, 20, -12), 0.68f);

                    // Rows are destroyed here directly rather than through Delect, then the list
                    // is cleared in one step and the totals recompute to zero.
                    foreach (var item in Items)
                    {
                        Destroy(item.gameObject);
                    }
                    // Scrolls the cart panel back to its start position and restores its clip area
                    // now that the cart is empty.
                    uigrid.transform.parent.localPosition = new Vector3(0, 69, 0);
                    uigrid.transform.parent.GetComponent<UIPanel>().clipRange = new Vector4(0, -3, 200, 210);
                    Items.Clear();
                    RefreshMoney();

					Manager.TaskManager.Trigger(TaskType.UseCount,null,9);
                }
                box.enabled = true;
            });
        };

    }
    BoxCollider box;
    /// <summary>
    /// Only removes the row from the list and updates the totals; the CartItem destroys its own
    /// GameObject.
    /// </summary>
    public void Delect(CartItem item)      //删除商品
    {
        Items.Remove(item);
        RefreshMoney();
    }
    //刷新所有购物车金额
    float moneysum1;     //金币
    float moneysum2;     //钻石
    float moneysum3;     //贝壳
    /// <summary>
    /// Recomputes the three totals from scratch, so repeated calls give the same result. Each row
    /// adds unit price times count to the total of its own buy type only; for example, diamondPrice
    /// 2.5 and No 4 add 10 to moneysum2. A buy type outside the three cases adds nothing.
    /// </summary>
    public void RefreshMoney()
    {
        moneysum1 = 0;
        moneysum2 = 0;
        moneysum3 = 0;
        foreach (CartItem item in Items)
        {
            switch (item._BuyType)
            {
                case BuyType.Diamand:
                    moneysum2 += item.diamondPrice * item.No;
                    break;
                case BuyType.Shell:
                    moneysum3 += item.shellPrice * item.No;
                    break;
                case BuyType.Gold:
                    moneysum1 += item.goldPrice * item.No;
                    break;
            }
        }
        UiMoney1.text = BaseAttributes.GetString(moneysum1);
        UiMoney2.text = BaseAttributes.GetString(moneysum2);
        UiMoney3.text = BaseAttributes.GetString(moneysum3);
    }
    /// <summary>
    /// Adds count no of product id to the cart and returns the row's transform for the cursor
    /// animation. A row with the same id and flag type absorbs the count, except when the flag type
    /// is Equipment or Weapon, which always get a new row.
    /// </summary>
    public Transform Add(int id, string name, string ico, Money price, SelectType type, int no, BuyType buytype, string flagtype, Color color)      //添加一个商品到购物车
    {
        CartItem t = null;
        foreach (CartItem item in Items)
        {
            if (item.ID == id && item.FlagType == flagtype)
            {
                t = item;
                break;
            }
        }
        if (t == null)
        {
            GameObject go = Manager.CreateGameObject(CopyGo, Grid);
            // Places the new row below the existing children, 63 units apart. The new row is
            // already a child, so with two earlier rows childCount is 3 and y is -126.
            go.transform.localPosition = new Vector3(0, (Grid.transform.GetChildCount() - 1f) * -63, 0);
            CartItem item = go.GetComponent<CartItem>();
            item.ID = id;
            item.Name = name;
            item.goldPrice = price.Gold;
            item.shellPrice = price.Shell;
            item.diamondPrice = price.Diamond;
            item.IcoName = ico;
            item.type = type;
            // Adds to whatever count the cloned prefab already carries.
            item.No += no;
            item.FlagType = flagtype;
            item._BuyType = buytype;
            item.color = color;
            uigrid.repositionNow = true;
            Items.Add(item);
            RefreshMoney();
            return go.gameObject.transform;
        }
        else
        {
            // Equipment and weapons never merge, so each purchase of them becomes its own row,
            // even when the id matches.
            if(flagtype == "Equipment"||flagtype=="Weapon")
            {
                GameObject go = Manager.CreateGameObject(CopyGo, Grid);
                go.transform.localPosition = new Vector3(0, (Grid.transform.GetChildCount() - 1f) * -63, 0);
                CartItem item = go.GetComponent<CartItem>();
                item.ID = id;
                item.Name = name;
                item.goldPrice = price.Gold;
                item.shellPrice = price.Shell;
                item.diamondPrice = price.Diamond;
                item.IcoName = ico;
                item.type = type;
                item.No += no;
                item.FlagType = flagtype;
                item._BuyType = buytype;
                item.color = color;
                uigrid.repositionNow = true;
                Items.Add(item);
                RefreshMoney();
                return go.gameObject.transform;

            }
            // Merging keeps the row's existing prices and does not recompute totals;
            // CartDialogController calls RefreshMoney after Add.
            t.ID = id;
            t.Name = name;
            t.IcoName = ico;
            t.type = type;
            t.No += no;
            t.color = color;
            t.FlagType = flagtype;
            t._BuyType = buytype;
            t.Refresh();
            return t.gameObject.transform;

        }

    }
}
