/*
 * Runs the diamond purchase panel. Its PayItem children are the offers, and a click makes one
 * current and highlights its label. The Pay button routes to the payment path for
 * Manager.Player.Version. Each path first increments PostTime, then calls a native Android
 * activity method, a platform SDK or a web request. For CMN it instead opens CMNPayInfoPanel,
 * which calls back into CallCMNServer. Show and Hide tween the panel and pair with the
 * CannotClickCollider overlay.
 */
using System.Collections;
using System.Text;
using DB.Model;
using LitJson;
using UnityEngine;
using JsonFx.Json;
/// <summary>
/// Describes one offer: its ID, its price sent in the payment calls, and the diamond count used in
/// item names.
/// </summary>
public class PayItem : MonoBehaviour
{
    public int ID;
    public float RMB;
    public int DiamondMount;
}

public class PayPanelController : MonoBehaviour
{
    public GameObject btn_Pay;
    private PayItem[] payItems;
    private PayItem currentItem;

    private UIPanel myPanel;

    /// <summary>
    /// Counts payment attempts across the game; each payment call increments it before starting.
    /// </summary>
    public static int PostTime = 0;


    public static PayPanelController mInstance = null;

    void Awake()
    {
        mInstance = this;
    }


    void Start()
    {
        myPanel = gameObject.GetComponent<UIPanel>();

        payItems = gameObject.GetComponentsInChildren<PayItem>();
        // The first child is the default selection, so Start needs at least one PayItem child.
        currentItem = payItems[0].GetComponent<PayItem>();
        ChangeColor(payItems[0].gameObject);

        for (int i = 0; i < payItems.Length; i++)
        {
            // The handler uses the clicked object rather than the loop index to pick the new
            // current item.
            UIEventListener.Get(payItems[i].gameObject).onClick += (obj) =>
            {
                currentItem = obj.GetComponent<PayItem>();
                ChangeColor(obj);
            };
        }

        UIEventListener.Get(btn_Pay).onClick += (obj) =>
        {
            switch (Manager.Player.Version)
            {
                case global::PlayerVersion.Version91:
                    CallNdServer();
                    break;
                case global::PlayerVersion.VersionApp:
                    StartIAP();
                    break;
                case global::PlayerVersion.VersionUC:
                    CallUCServer();
                    break;
                case global::PlayerVersion.VersionD:
					CallDLServer();
                    break;
                case global::PlayerVersion.VersopnPP:
                    CallPPServer();
                    break;
                case global::PlayerVersion.VersionBx:
                    CallBxServer();
                    break;
                case global::PlayerVersion.VersionCMN:
                    // CMN does not pay here; the info panel's Pay button calls CallCMNServer once
                    // the inputs are valid.
                    CMNPayInfoPanel.mInstance.Show(new Vector3(0, 0, -400));
                    break;
                // Versions without a case do nothing when Pay is clicked.
                default:
                    break;
            }
        };
    }


    IEnumerator WaitCMNRequestCallBack(WWW www)
    {
        yield return www;

        // A request error is only logged, and the player sees no message.
        if (www.error != null)
        {
            Debug.Log("fail to request:" + www.error);
        }
        else
        {
            if (www.isDone)
            {
                string result = www.text;
                print("CMN-------------" + result);

                OnCMNRequestCallBack(result);
            }
        }
    }

    /// <summary>
    /// Only the exact texts "success" and "failure" produce a tip; any other reply is ignored.
    /// </summary>
    public void OnCMNRequestCallBack(string result)
    {
        if (result == "success")
        {
            TextTip.mInstance.Show("钻石购买成功!");
            // After a successful purchase, BackpackController.CheckMOrderPost is also triggered.
            BackpackController.CheckMOrderPost();
        }
        else if (result == "failure")
        {
            TextTip.mInstance.Show("钻石购买失败!");
        }
    }

    public void CallCMNServer()
    {
        PayPanelController.PostTime++;
        // This reads the form's current fields, so it must run before CMNPayInfoPanel resets them
        // on its next show.
        SCMNPayInfo info = CMNPayInfoPanel.mInstance.GetCMNPayInfo();

        WWWForm form = new WWWForm();
        form.AddField("CP",CMNInfo.cmn_CP);
        form.AddField("DataSerial", info.DataSerial);
        form.AddField("DataCode", info.DataCode);
        form.AddField("Telco", info.Telco);
        form.AddField("UserName", Manager.Player.UserName);
        // GI is the offer ID, RI the player ID, SI the server ID and P the price as text.
        form.AddField("GI", currentItem.ID);
        form.AddField("RI", Manager.Player.ID);
        form.AddField("SI", Manager.Player.MyCurrentServerID);
        form.AddField("P", currentItem.RMB.ToString());
        form.AddField("ClientOS", "android");

        string url= "http://testcloud.game.example/RequestApi/CMNRequest.aspx";
        WWW www = new WWW(url, form);
        StartCoroutine(WaitCMNRequestCallBack(www));
    }

    /// <summary>
    /// BxSdk第三方支付
    /// </summary>
    private void CallBxServer()
    {
        PayPanelController.PostTime++;
        string ProductId = currentItem.ID.ToString();
        double Product_Price = System.Convert.ToDouble(currentItem.RMB);
        int iServerId = Manager.Player.MyCurrentServerID;

        using (AndroidJavaClass javaObj = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = javaObj.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Product, server and player are joined with commas, for example "3,12,1001", and
                // the price is passed as a double.
                jo.Call("youSdkPay", ProductId + "," + Manager.Player.MyCurrentServerID + "," + Manager.Player.ID, Product_Price);
            }
        }
   
    }

    private void CallNdServer()
    {
        PayPanelController.PostTime++;
        string ID = currentItem.ID.ToString();
        string PayName = currentItem.DiamondMount + "钻石";
        string PayMoney = currentItem.RMB.ToString();
        // Integer division gives the unit count, so 65 diamonds become "6".
        string Unit = (currentItem.DiamondMount / 10).ToString();
        string Buytype = "1";//1代表钻石
        // The role ID joins server and player with an underscore, for example "12_1001".
        string RoleID = Manager.Player.MyCurrentServerID + "_" + Manager.Player.ID;


        //根据需求调用SDK的支付方法，这里是用初始化时候使用的静态的支付方法
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                //channelCode,payName, payMoney, unit, buytype, aroleid
                jo.Call("buyAsync", ID, PayName, PayMoney, Unit, Buytype, RoleID);
            }
        }
    }

    private void CallPPServer()
    {
        PayPanelController.PostTime++;
        Hashtable param = new Hashtable();
        param.Add("PI", Manager.Player.ID);
        param.Add("GI", currentItem.ID);
        param.Add("M", currentItem.RMB);
        // An order is first requested from the server, and the returned value is passed to
        // Bonjour.exchangeGoods.
        Manager.WebServer.LoadDBCode("Order", "GetPPOrder", param, val =>
        {
            Bonjour.exchangeGoods(currentItem.RMB, val, currentItem.DiamondMount + "钻石", Manager.Player.ID.ToString(), Manager.Player.MyCurrentServerID);
        });
    }

    void StartIAP()
    {

    }

    public void CallIOSServer(string data64)
    {
        PayPanelController.PostTime++;
        Hashtable param = new Hashtable();
        param.Add("RD", data64);
        param.Add("SI", Manager.Player.MyCurrentServerID);
        param.Add("PI", Manager.Player.ID);
        // The shared GSAddressDBUrl is swapped for this call and restored only in the callback.
        // Any other request made in between uses the swapped address.
        string tempUrl = Manager.WebServer.GSAddressDBUrl;
        Manager.WebServer.GSAddressDBUrl = "http://www.game.example/Api";
        Manager.WebServer.LoadDBCode("AppStore", "ReceiptData", param, val =>
        {
            Manager.WebServer.GSAddressDBUrl = tempUrl;
            // The reply must be an integer status code; text that is not numeric makes int.Parse
            // throw.
            WebServerStatusCode statu = (WebServerStatusCode)(int.Parse(val));

            if (statu == WebServerStatusCode.Success)
            {
                TextTip.mInstance.Show("钻石购买成功!");
            }
            else
            {
                TextTip.mInstance.Show("钻石购买失败!");
            }
        });
    }

    void ChangeColor(GameObject obj)
    {
        for (int i = 0; i < payItems.Length; i++)
        {
            // All labels are greyed first, so only the chosen offer keeps the cyan colour.
            payItems[i].gameObject.GetComponentInChildren<UILabel>().color = Color.gray;
        }

        obj.GetComponentInChildren<UILabel>().color = new Color32(0, 240, 255, 255);
    }

    public void Show()
    {
        myPanel.enabled = true;
        CannotClickCollider.mInstance.Show();
        gameObject.transform.localPosition = new Vector3(0, 0, -200);
        // The panel scales up from zero to its current size over 0.3 seconds.
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
    }

    public void Hide(float delay, bool hideCollider)
    {
        // Delay only affects the collider; the panel always moves up to y = 800 at once.
        iTween.MoveTo(gameObject, iTween.Hash("y", 800, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
        if (hideCollider)
        {
            CannotClickCollider.mInstance.Hide(delay);
        }
    }

    private void CallUCServer()
    {
        PayPanelController.PostTime++;
        StringBuilder json = new StringBuilder();
        json.Append("[{");
        // This builds a one-element JSON array of strings, for example
        // [{"DiamondMount":"60","GI":"3","ID":"1001","SI":"12"}].
        json.Append("\"DiamondMount\":\"" + currentItem.DiamondMount + "\"");
        json.Append(",\"GI\":\"" + currentItem.ID + "\"");
        json.Append(",\"ID\":\"" + Manager.Player.ID + "\"");
        json.Append(",\"SI\":\"" + Manager.Player.MyCurrentServerID + "\"");
        json.Append("}]");

        UCGameSdk.pay(false, currentItem.RMB, UCConfig.serverid, Manager.Player.ID.ToString(),
            Manager.Player.NeckName, BaseAttributes.UserLevel.ToString(), json.ToString());
    }

    private void CallDLServer()
    {
        PayPanelController.PostTime++;
        StringBuilder json = new StringBuilder();
        json.Append("[{");
        json.Append("\"DiamondMount\":\"" + currentItem.DiamondMount + "\"");
        json.Append(",\"GI\":\"" + currentItem.ID + "\"");
        json.Append(",\"ID\":\"" + Manager.Player.ID + "\"");
        json.Append(",\"SI\":\"" + Manager.Player.MyCurrentServerID + "\"");
        json.Append("}]");

        using (AndroidJavaClass javaObj = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = javaObj.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The price, the diamond name and the JSON built above are passed to the
                // activity's pay_D method.
                jo.Call("pay_D", currentItem.RMB, currentItem.DiamondMount + "钻石", json.ToString());
            }
        }

    }

}
