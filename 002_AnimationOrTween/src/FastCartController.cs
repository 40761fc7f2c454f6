/*
 * Runs a quick-purchase panel for one or two shop goods. Show(index, storage) picks the mode,
 * fills icons, prices and tip items from GetInfosFromWebServer lists, and slides the panel in with
 * iTween. Index 1 and 3 offer a single functional prop (ID 1 or 2), and Index 2 offers a choice of
 * two luck charms (ID 1 and 2), tracked by SelectID. OK sends a Store/Buy request built from Index
 * and SelectID, then closes at once without waiting for the reply. The reply callback adds the
 * returned items, deducts the matching price and refreshes money, so Index, SelectID and the
 * prices must still hold Show's values when the reply arrives.
 */
using UnityEngine;
using System.Collections;
using DB.Model;

public class FastCartController : MonoBehaviour {
    public GameObject OK;
    public GameObject Cancel;
    public UILabel Money;
    public GameObject GIco1;
    public GameObject GIco2;
    public UIFilledSprite Ico;
    public UIFilledSprite Ico2;
    public GameObject txts;
    /// <summary>
    /// Set to the most recently started instance in Start, so other code can reach the panel
    /// through it.
    /// </summary>
    public static FastCartController my;
    /// <summary>
    /// Mode chosen by Show: 1 and 3 are single functional props, and 2 is the two-charm choice; it
    /// stays 0 until Show runs, and then OK sends nothing.
    /// </summary>
    int Index;
    /// <summary>
    /// Prices of the first and second offered good; moneysum2 is only set in mode 2.
    /// </summary>
    int moneysum, moneysum2;
    /// <summary>
    /// Tip items built by Show for the icons; item2 only exists after a mode 2 Show.
    /// </summary>
    StorageItem item,item2;
    /// <summary>
    /// Charm chosen in mode 2, either 1 or 2; each mode 2 Show resets it to 1.
    /// </summary>
    int SelectID;
    /// <summary>
    /// Inventory panel that receives bought items; it may be null, which the reply handler checks.
    /// </summary>
    Storage storage;
    void Start()
    {
        my = this;
        UIEventListener.Get(GIco1).onClick = delegate(GameObject go)
        {
            // Selection only changes in mode 2; in other modes, clicking the first icon just shows
            // its tip.
            if (Index == 2)
            {
                SelectID = 1;
                GIco1.transform.FindChild("SpriteSelect").GetComponent<UISprite>().enabled=true;
                GIco2.transform.FindChild("SpriteSelect").GetComponent<UISprite>().enabled=false;
                Money.text = moneysum.ToString();
            }
            if (item != null)
            {
                Tips.Show(item);
            }
        };
        // The second icon is only visible in mode 2, so all of its handling sits inside that
        // check.
        UIEventListener.Get(GIco2).onClick = delegate(GameObject go)
        {
            if (Index == 2)
            {
                SelectID = 2;
                GIco1.transform.FindChild("SpriteSelect").GetComponent<UISprite>().enabled = false;
                GIco2.transform.FindChild("SpriteSelect").GetComponent<UISprite>().enabled = true;
                Money.text = moneysum2.ToString();
                if (item2 != null)
                {
                    Tips.Show(item2);
                }
            }
        };
        UIEventListener.Get(OK).onClick = delegate(GameObject go)
        {
            if (Index == 1)
            {
                Hashtable table = new Hashtable();
                table.Add("PI", Manager.Player.ID);
                table.Add("FunctionalProps", "1&1&2");
                Buy(table);
            }
            else if (Index == 2)
            {
                Hashtable table = new Hashtable();
                table.Add("PI", Manager.Player.ID);
                // The charm value begins with the selected charm, e.g. SelectID 2 gives "2&1&2".
                table.Add("LuckCharm", SelectID+"&1&2");
                Buy(table);
            }
            else if (Index == 3)
            {
                Hashtable table = new Hashtable();
                table.Add("PI", Manager.Player.ID);
                table.Add("FunctionalProps", "2&1&2");
                Buy(table);
            }
            // Closes right after sending, and Buy's callback runs later, reading the fields as
            // they are at that time.
            Close();
        };
        UIEventListener.Get(Cancel).onClick = delegate(GameObject go)
        {
            Close();
        };
    }
    void Close()
    {
        // Slides back to local y 800, reversing the move in Show, and pairs HideModel with the
        // Model call made there.
        iTween.MoveTo(gameObject, iTween.Hash("y", 800f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutBack, "islocal", true));
        Manager.MassageBox.HideModel();
    }
    /// <summary>
    /// Callers should pass 1, 2 or 3; any other value skips the filling and shows the previous
    /// price and icons.
    /// </summary>
    public void Show(int index, Storage _s)
    {
        storage = _s;
        Index = index;
        if (Index ==1)
        {
            // Collapsing GIco2 to zero scale hides the second slot in single-item modes; mode 2
            // restores scale 1 and shifts txts 78 units along x to make room.
            GIco2.transform.localScale = Vector3.zero;
            txts.transform.localPosition=Vector3.zero;
            // The list must hold an entry with ID 1, since the result is used without a null
            // check.
            FunctionalProps single = GetInfosFromWebServer.functionalProps.Find(delegate(FunctionalProps r) { return r.ID == 1; });
            Ico.spriteName = single.IconName;
            Ico.MakePixelPerfect();
            // Cast to int; this value is shown and later deducted when the purchase succeeds.
            moneysum = (int)single.DiamondPrice;
            item = new StorageItem();
            item.Source = "shop";
            item.storagType = StorageType.Property;
            item.name = single.FunctionalPropsName;
            // Meltable and PowerUpAble pass through ToString and int.Parse, so their text must be
            // an integer.
            item.Meltable = int.Parse(single.Meltable.ToString());
            item.PowerUpAble = int.Parse(single.PowerUpAble.ToString());
            item.Description = single.Description.ToString();
            item.ID_type = single.ID;
            GIco1.transform.FindChild("SpriteSelect").GetComponent<UISprite>().enabled = true;
            GIco2.transform.FindChild("SpriteSelect").GetComponent<UISprite>().enabled = false;
        }
        else if (Index == 2)
        {
            GIco2.transform.localScale = new Vector3(1,1,1);
            txts.transform.localPosition = new Vector3(78,0,0);
            LuckCharm single = GetInfosFromWebServer.luckCharm.Find(delegate(LuckCharm r) { return r.ID == 1; });
            Ico.spriteName = single.IconName;
            Ico.MakePixelPerfect();
            moneysum = (int)single.DiamondPrice;
            item = new StorageItem();
            item.Source = "shop";
            item.storagType = StorageType.LuckCharm;
            item.name = single.LuckCharmName;
            item.Meltable = int.Parse(single.Meltable.ToString());
            item.PowerUpAble = int.Parse(single.PowerUpAble.ToString());
            item.Description = single.Description.ToString();
            item.ID_type = single.ID;
            SelectID = 1;
            LuckCharm single2 = GetInfosFromWebServer.luckCharm.Find(delegate(LuckCharm r) { return r.ID == 2; });
            Ico2.spriteName = single2.IconName;
            Ico2.MakePixelPerfect();
            moneysum2 = (int)single2.DiamondPrice;
            item2 = new StorageItem();
            item2.Source = "shop";
            item2.storagType = StorageType.LuckCharm;
            item2.name = single2.LuckCharmName;
            item2.Meltable = int.Parse(single2.Meltable.ToString());
            item2.PowerUpAble = int.Parse(single2.PowerUpAble.ToString());
            item2.Description = single2.Description.ToString();
            item2.ID_type = single2.ID;
            GIco1.transform.FindChild("SpriteSelect").GetComponent<UISprite>().enabled = true;
            GIco2.transform.FindChild("SpriteSelect").GetComponent<UISprite>().enabled = false;
        }
        else if (Index == 3)
        {
            GIco2.transform.localScale = Vector3.zero;
            txts.transform.localPosition = Vector3.zero;
            // Same as mode 1 but with functional prop ID 2; the selection markers are left as they
            // were.
            FunctionalProps single = GetInfosFromWebServer.functionalProps.Find(delegate(FunctionalProps r) { return r.ID == 2; });
            Ico.spriteName = single.IconName;
            Ico.MakePixelPerfect();
            moneysum = (int)single.DiamondPrice;
            item = new StorageItem();
            item.Source = "shop";
            item.storagType = StorageType.Property;
            item.name = single.FunctionalPropsName;
            item.Meltable = int.Parse(single.Meltable.ToString());
            item.PowerUpAble = int.Parse(single.PowerUpAble.ToString());
            item.Description = single.Description.ToString();
            item.ID_type = single.ID;
        }
      
        Money.text = moneysum.ToString();
      
        // Slides the panel to local y 0 over 0.5 s, then calls Manager.MassageBox.Model, which
        // Close undoes with HideModel.
        iTween.MoveTo(gameObject, iTween.Hash("y", 0f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutBack, "islocal", true));
        Manager.MassageBox.Model();
    }
    void Buy(Hashtable table)
    {
        Manager.WebServer.LoadDBCode("Store", "Buy", table, (string val) =>
        {
            // Any reply other than "0" is handled as a success.
            if (val != "0")
            {
                object[] obj;
                try
                {
                    obj = JsonFx.Json.JsonReader.Deserialize(val) as object[];
                }
                catch (System.Exception)
                {
                    TextTip.mInstance.Show("数据解析出错!");
                    return;
                }
                // The first array element is taken as a dictionary of result keys, and only key B
                // is read.
                System.Collections.Generic.Dictionary<string, object> ret = obj[0] as System.Collections.Generic.Dictionary<string, object>;
                if (ret.ContainsKey("B"))
                {
                    // B holds comma-separated entries of '&'-separated integers; an entry
                    // "5&7&1&3" calls AddItem(7, 1, 3, 5), moving the first field to the end.
                    string[] item = (ret["B"]).ToString().Split(',');
                    for (int i = 0; i < item.Length; i++)
                    {
                        string[] _item = item[i].Split('&');
                        StorageItem sitem = ItemsInfo.AddItem(int.Parse(_item[1]), int.Parse(_item[2]), int.Parse(_item[3]), int.Parse(_item[0]));
                        // Unity's bool conversion skips an unset or destroyed storage.
                        if (storage)
                        {
                            print(storage.name + "============================");
                            storage.AutoAdd(sitem);
                        }
                    }

                }
                // Deducts the price of what was bought: moneysum in modes 1 and 3, and in mode 2
                // the price of the selected charm; e.g. a price of 30 passes -30.
                if (Index != 2)
                {
                    BaseAttributes.UpdateAttributes(0, -1 * moneysum, 0, 0, false);
                }
                else
                {
                    if (SelectID == 1)
                    {
                        BaseAttributes.UpdateAttributes(0, -1 * moneysum, 0, 0, false);
                    }
                    else if (SelectID == 2)
                    {
                        BaseAttributes.UpdateAttributes(0, -1 * moneysum2, 0, 0, false);
                    }
                }
                // Fires the Buy task when the first good's price is above zero.
                if (moneysum > 0)
                {
                    Manager.TaskManager.Trigger(TaskType.Buy, null, 9);
                }
                SmithyPanelController.mInstance.RefreshMoney();
                TextTip.mInstance.Show("购买成功", new Vector3(31, 20, -12), 0.68f);
            }
        });
    }
}
