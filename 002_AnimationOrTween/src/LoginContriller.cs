/*
 * Runs the login screen. Start looks up components from the assigned GameObjects and wires a
 * fast-login button that slides this panel off-screen and the server list into view. For some
 * player versions, Start also wires the OK and register buttons and fills the inputs with
 * credentials saved in PlayerPrefs. PlayerLogin sends the name and password to the web server
 * under a lookup name chosen by Manager.Player.Version. A reply of "-1" shows an error tip and
 * re-enables OK. Any other reply is read as JSON to set the player's server and account, then the
 * server list is shown and the credentials are saved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using JsonFx;

public class LoginContriller : MonoBehaviour
{
    public GameObject ServerList;
    ServerListController Server;

    public GameObject ErrorLogin;

    public GameObject ContactGO;
    ContactController contact;
    public GameObject NameInput;
    public UIInput UINameInput;
    public GameObject PwdInput;
    public UIInput UIPwdInput;
    public RegPanel regPanel;

    public GameObject Reg;
    public GameObject Ok;
    public GameObject FastLogin;

    /// <summary>
    /// Set in Awake, so other objects can reach this controller even before its Start runs.
    /// </summary>
    public static LoginContriller mInstance;

    void Awake()
    {
        mInstance = this;
    }

    void Start()
    {
        contact = ContactGO.GetComponent<ContactController>();

        // Start overwrites these public UIInput fields with the components on NameInput and
        // PwdInput, so any value set in the inspector is replaced.
        UINameInput = NameInput.GetComponent<UIInput>();
        UIPwdInput = PwdInput.GetComponent<UIInput>();

        Server = ServerList.GetComponent<ServerListController>();

        UIEventListener.Get(FastLogin).onClick = (GameObject obj) =>
        {
            // Shrinking the collider to zero size stops further clicks; nothing in this class
            // restores it.
            FastLogin.GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
            WaitRota.mInstance.Show();

            contact.LoadDB();
            TaskLeftController.MySlef.Init();

            // Both tweens share the same 0.6 second ease: this panel moves up to local y 800 while
            // the server list moves to local y 40.
            iTween.MoveTo(this.gameObject, iTween.Hash("y", 800, "time", 0.6f, "easetype", "easeInOutBack", "islocal", true));
            iTween.MoveTo(ServerList, iTween.Hash("y", 40, "time", 0.6f, "easetype", "easeInOutBack", "islocal", true));

            switch (Manager.Player.Version)
            {
                case PlayerVersion.Version91:
                    break;
                case PlayerVersion.VersionIOS:
                    break;
                case PlayerVersion.VersionUC:
                    FindUCAccount();
                    break;
            }
        };

        // Version91 and VersionUC get no OK or register handlers here, so for them only the
        // fast-login path is wired.
        switch (Manager.Player.Version)
        {
            case PlayerVersion.Version91:
                break;
            case PlayerVersion.VersionIOS:
            case PlayerVersion.VersionApp:
            case PlayerVersion.VersionCMN:
                UIEventListener.Get(Ok).onClick = (GameObject go) =>
                {
                    PlayerLogin();
                };

                UIEventListener.Get(Reg).onClick = (GameObject go) =>
                {
                    regPanel.Show(new Vector3(0, 0, -21));
                };

                // An empty string is the default when nothing was saved, leaving the field blank.
                UINameInput.text = PlayerPrefs.GetString("UserName", string.Empty);
                UIPwdInput.text = PlayerPrefs.GetString("UserPassWord", string.Empty);
                break;
            case PlayerVersion.VersionUC:
                break;
        }
    }

    public void PlayerLogin()
    {
        // The OK collider stays disabled while the request is pending and is turned back on only
        // in the "-1" branch.
        Ok.GetComponent<BoxCollider>().enabled = false;
        WaitRota.mInstance.Show();
        Hashtable table = new Hashtable();
        table.Add("U", UINameInput.text);
        table.Add("P", UIPwdInput.text);
        // findDB stays null for any version not listed below.
        string findDB = null;
        switch (Manager.Player.Version)
        {
            case PlayerVersion.VersionIOS:
                findDB = "FindOriginAccount";
                break;
            case PlayerVersion.VersionApp:
                findDB = "FindAppAccount";
                break;
            case PlayerVersion.VersionCMN:
                findDB = "FindCMNAccount";
                // Only the CMN lookup sends the extra CP and CO fields.
                table.Add("CP", CMNInfo.cmn_CP);
                table.Add("CO", "android");
                break;
        }
        Manager.WebServer.LoadDBCode("Player", findDB, table, (string val) =>
        {
            print("LGN------------" + val);
            // "-1" is the server's failure reply; anything else is treated as a JSON result.
            if (val != "-1")
            {
                object[] dataArray;
                try
                {
                    // The reply is expected to be a JSON array whose first element is a record
                    // with LSI and ID fields.
                    dataArray = JsonFx.Json.JsonReader.Deserialize(val) as object[];
                }
                catch (System.Exception ex)
                {
                    TextTip.mInstance.Show("数据解析出错!");
                    return;
                }
                Dictionary<string, object> data = dataArray[0] as Dictionary<string, object>;
                // LSI becomes the server id; ID is parsed as an int for iOS and App, but kept as a
                // string for CMN.
                Manager.Player.MyServerID = int.Parse(data["LSI"].ToString());

                switch (Manager.Player.Version)
                {
                    case PlayerVersion.VersionIOS:
                        Manager.Player.AccountOfOrigin = int.Parse(data["ID"].ToString());
                        break;
                    case PlayerVersion.VersionApp:
                        Manager.Player.AccountOfApp = int.Parse(data["ID"].ToString());
                        break;
                    case PlayerVersion.VersionCMN:
                        Manager.Player.AccountOfCMN = data["ID"].ToString();
                        break;
                }

                ServerListController.mInstance.Show();

                // Credentials are saved only after a successful lookup, and Start then uses them
                // to fill the inputs next time.
                PlayerPrefs.SetString("UserName", UINameInput.text);
                Manager.Player.UserName = UINameInput.text;
                PlayerPrefs.SetString("UserPassWord", UIPwdInput.text);
            }
            else
            {
                TextTip.mInstance.Show("用户名或密码错误！");
                Ok.GetComponent<BoxCollider>().enabled = true;
                WaitRota.mInstance.Hide();
            }
        });
    }

    public void Hide()
    {
        iTween.MoveTo(this.gameObject, iTween.Hash("y", 800, "time", 0.6f, "easetype", "easeInOutBack", "islocal", true));
    }

    /// <summary>
    /// Guards Find91Account so that the 91 lookup is sent once per instance.
    /// </summary>
    bool isLoadedInfo = false;

    void FindUCAccount()
    {
        // Sign-in is handed to UCGameSdk; no result is handled in this class.
        UCGameSdk.login(false, string.Empty);
    }

    void Find91Account()
    {
        // The current Android activity is reached through UnityPlayer's static currentActivity
        // field so its Java methods can be called.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        if (jo.Call<bool>("IsLogined_91") && !isLoadedInfo)
        {
            Hashtable table = new Hashtable();
            table.Add("A", jo.Call<string>("GetAccount_91"));
            table.Add("NN", jo.Call<string>("GetUsername_91"));
            // The reply's A91, LSI and ID fields fill the 91 account, server id and account id,
            // and then the spinner is hidden.
            Manager.WebServer.LoadDBCode("Player", "Find91Account", table, (string val) =>
            {
                object[] dataArray;
                try
                {
                    dataArray = JsonFx.Json.JsonReader.Deserialize(val) as object[];
                }
                catch (System.Exception ex)
                {
                    TextTip.mInstance.Show("数据解析出错!");
                    return;
                }
                Dictionary<string, object> data = dataArray[0] as Dictionary<string, object>;
                Manager.Player.AccountOf91 = data["A91"].ToString();
                Manager.Player.MyServerID = int.Parse(data["LSI"].ToString());
                Manager.Player.AccountID = int.Parse(data["ID"].ToString());
                WaitRota.mInstance.Hide();
            });
            // The flag is set right after the request is sent, before any reply, so a second call
            // during the request does not send it again.
            isLoadedInfo = true;
            jc.Dispose();
            jo.Dispose();
        }
    }
}
