/*
 * Builds the server selection list. Show picks the account value for Manager.Player.Version and
 * calls PostServerList; for VersionUC it first resolves the account from the SDK session id.
 * PostServerList requests the list, copies the entry matching MyServerID into MyServerGo and
 * creates a ServerController object under GridGo for each entry. It then repositions the grid,
 * hides the spinner and slides the login panel out and this panel in. mInstance is set in Awake,
 * and grid is cached in Start for use in the reply callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx;
using JsonFx.Json;

public class ServerListController : MonoBehaviour
{
    public GameObject CopyGo;
    public GameObject MyServerGo;
    public GameObject GridGo;
    UIGrid grid;
    public static ServerListController mInstance;
    /// <summary>
    /// Holds the session id from the UC SDK in a static, so it outlives this object.
    /// </summary>
    public static string sid = string.Empty;
    // Use this for initialization
    void Start()
    {
        grid = GridGo.GetComponent<UIGrid>();
    }

    void Awake()
    {
        mInstance = this;
    }

    /// <summary>
    /// 显示buttom文本
    /// </summary>
    public void Show()
    {
        // PP, 91 and D send AccountID as playerID, and the other listed versions send their own
        // account field, always together with MyServerID. A version not listed sends no request,
        // so the list never appears.
        switch (Manager.Player.Version)
        {
            case PlayerVersion.VersopnPP:
                Hashtable ppParam = new Hashtable();
                ppParam.Add("playerID", Manager.Player.AccountID);
                ppParam.Add("serverID",Manager.Player.MyServerID);
                PostServerList(ppParam);
                break;
            case PlayerVersion.VersionBx:
                Hashtable bxParam = new Hashtable();
                bxParam.Add("playerID", Manager.Player.AccountOfBX);
                bxParam.Add("serverID",Manager.Player.MyServerID);
                PostServerList(bxParam);
                break;
            case PlayerVersion.Version91:
                Hashtable p = new Hashtable();
                p.Add("playerID", Manager.Player.AccountID);
                p.Add("serverID",Manager.Player.MyServerID);
                PostServerList(p);
                break;
            case PlayerVersion.VersionApp:
                Hashtable appParam = new Hashtable();
                appParam.Add("playerID", Manager.Player.AccountOfApp);
                appParam.Add("serverID", Manager.Player.MyServerID);
                PostServerList(appParam);
                break;
            case PlayerVersion.VersionIOS:
                Hashtable iosParam = new Hashtable();
                iosParam.Add("playerID", Manager.Player.AccountOfOrigin);
                iosParam.Add("serverID", Manager.Player.MyServerID);
                PostServerList(iosParam);
                break;
            case PlayerVersion.VersionCMN:
                Hashtable cmnParam = new Hashtable();
                cmnParam.Add("playerID", Manager.Player.AccountOfCMN);
                cmnParam.Add("serverID", Manager.Player.MyServerID);
                PostServerList(cmnParam);
                break;
            case PlayerVersion.VersionD:
                Hashtable p1 = new Hashtable();
                p1.Add("playerID", Manager.Player.AccountID);
                p1.Add("serverID",Manager.Player.MyServerID);
                PostServerList(p1);
                break;
            case PlayerVersion.VersionUC:
                // For VersionUC, the session id is sent as SID. The reply sets MyServerID from LSI
                // and AccountID from ID, and those values then form the list request.
                sid = UCGameSdk.getSid();
                print("dbg-----" + sid);
                Hashtable p2 = new Hashtable();
                p2.Add("SID",sid);
                Manager.WebServer.LoadDBCode("Player","GetUserInfotBySid",p2, delegate(string val)
                {
                    print(val);
                    try
                    {
                        // Any parse failure shows a tip and stops here, so no list request is
                        // sent.
                        Dictionary<string, object>[] InfoFromAccount = AnalysisJson.GetArrayData(val);
                        string _AUC = InfoFromAccount[0]["AUC"].ToString();
                        string _NN = InfoFromAccount[0]["NN"].ToString();
                        Manager.Player.MyServerID = int.Parse(InfoFromAccount[0]["LSI"].ToString());
                        Manager.Player.AccountID = int.Parse(InfoFromAccount[0]["ID"].ToString());
                        Manager.Player.AccountOfUC = _AUC;
                    }
                    catch (System.Exception)
                    {
                        
                        TextTip.mInstance.Show("鏁版嵁瑙ｆ瀽鍑洪敊!");
                        return;
                    }
                    Hashtable ucParam = new Hashtable();
                    ucParam.Add("playerID", Manager.Player.AccountID);
                    ucParam.Add("serverID",Manager.Player.MyServerID);
                    PostServerList(ucParam);
                });
                
                break;
        }
    }

    /// <summary>
    /// 发送取服务器列表请求
    /// </summary>
    void PostServerList(Hashtable t)
    {
        // The reply is a JSONH-packed array of records with ID, SN, H1, H2, PC and PM. An
        // exception, even after some entries were built, keeps those entries and skips the grid
        // reposition and panel moves.
        Manager.WebServer.LoadDBCode("Object", "NewServers", t, delegate(string res)
        {
            string ToUnpack = null;
            try
            {
                ToUnpack = JSONH.unpack(res, false);
                Dictionary<string, object>[] RewardsEty = AnalysisJson.GetArrayData(ToUnpack);
                for (int i = 0; i < RewardsEty.Length; i++)
                {
                    // Compared as strings, so ID "3" matches MyServerID 3. The matched server
                    // still gets its own grid entry below.
                    if (RewardsEty[i]["ID"].ToString() == Manager.Player.MyServerID.ToString())
                    {
                        MyServerGo.GetComponent<ServerController>().ServerName = RewardsEty[i]["SN"].ToString();

                        // Empty hosts are stored as null. For example, H1 empty and H2 h give IP1
                        // null, so PingServer falls back to h.
                        if (!string.IsNullOrEmpty(RewardsEty[i]["H1"].ToString()))
                            MyServerGo.GetComponent<ServerController>().IP1 = RewardsEty[i]["H1"].ToString();
                        else
                            MyServerGo.GetComponent<ServerController>().IP1 = null;
                        if (!string.IsNullOrEmpty(RewardsEty[i]["H2"].ToString()))
                            MyServerGo.GetComponent<ServerController>().IP2 = RewardsEty[i]["H2"].ToString();
                        else
                            MyServerGo.GetComponent<ServerController>().IP2 = null;
                        MyServerGo.GetComponent<ServerController>().ID = RewardsEty[i]["ID"].ToString();
                        MyServerGo.GetComponent<ServerController>().PortC = RewardsEty[i]["PC"].ToString();
                        MyServerGo.GetComponent<ServerController>().PortM = RewardsEty[i]["PM"].ToString();
                        // Only MyServerGo is refreshed here. Grid entries refresh in their own
                        // Start, which runs after these fields are set.
                        MyServerGo.GetComponent<ServerController>().Refresh();
                    }

                    GameObject g = Manager.CreateGameObject(CopyGo, GridGo);
                    g.transform.localPosition = new Vector3(0f, 0f, -1f);
                    g.GetComponent<ServerController>().ServerName = RewardsEty[i]["SN"].ToString();
                    if (!string.IsNullOrEmpty(RewardsEty[i]["H1"].ToString()))
                        g.GetComponent<ServerController>().IP1 = RewardsEty[i]["H1"].ToString();
                    else
                        g.GetComponent<ServerController>().IP1 = null;

                    if (!string.IsNullOrEmpty(RewardsEty[i]["H2"].ToString()))
                        g.GetComponent<ServerController>().IP2 = RewardsEty[i]["H2"].ToString();
                    else
                        g.GetComponent<ServerController>().IP2 = null;
                    g.GetComponent<ServerController>().ID = RewardsEty[i]["ID"].ToString();
                    g.GetComponent<ServerController>().PortC = RewardsEty[i]["PC"].ToString();
                    g.GetComponent<ServerController>().PortM = RewardsEty[i]["PM"].ToString();
                }
            }
            catch (System.Exception)
            {
                
                TextTip.mInstance.Show("鏁版嵁瑙ｆ瀽鍑洪敊!");
                return;
            }

            // Repositions once, after all entries exist.
            grid.repositionNow = true;
            WaitRota.mInstance.Hide();
            // Both moves are local and take 0.6 s with easeInOutBack: the login panel goes to y
            // 800 and this panel to y 40.
            iTween.MoveTo(LoginContriller.mInstance.gameObject, iTween.Hash("y", 800, "time", 0.6f, "easetype", "easeInOutBack", "islocal", true));
            iTween.MoveTo(gameObject, iTween.Hash("y", 40, "time", 0.6f, "easetype", "easeInOutBack", "islocal", true));
        });
    }
    
}
