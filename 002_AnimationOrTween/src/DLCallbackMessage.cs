/*
 * Completes an account login. GetInfo parses a JSON array and sends the first element's mid and
 * username to the Player/FindDAccount web call. Its reply sets the player's server ID, ID and
 * account, then the login panel is hidden and the server list slides in. Pay and PayError accept a
 * string and do nothing.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using DB.Model;

public class DLCallbackMessage : MonoBehaviour {

    // Use this for initialization
    void Start () {

    }

    /// <summary>
    /// Shows the wait indicator and starts contact and task loading before parsing, so these happen
    /// even when parsing fails; a parse error prints the text and returns.
    /// </summary>
    public void GetInfo(string val)
    {
        WaitRota.mInstance.Show();
        ContactController.My.LoadDB();
        TaskLeftController.MySlef.Init();
        JsonData jd_custom = null;
        try
        {
            jd_custom=LitJson.JsonMapper.ToObject(val);
        }
        catch(System.Exception)
        {
            print("返回结果字符串尝试转换成json对象出错"+ val);
            return;
        }

        // Expects a non-empty array, and only element 0 is read.
        JsonData jd_1 = jd_custom[0];
        string mid=jd_1["mid"].ToString();
        string un=jd_1["username"].ToString();

        Hashtable ht = new Hashtable();

        ht.Add("A", mid );
        ht.Add("NN", un );

        Manager.WebServer.LoadDBCode("Player", "FindDAccount"
                                  , ht, delegate(string returnValue)
                                  {
                                      JsonData jd_custom2 = null;
                                      try
                                      {
                                          jd_custom2=LitJson.JsonMapper.ToObject(returnValue);
                                      }
                                      catch(System.Exception)
                                      {
                                          print("返回结果字符串尝试转换成json对象出错"+returnValue);
                                          return;
                                      }
                                      JsonData jd_1 = jd_custom2[0];
                
                
                                      // int.Parse throws if LSI or ID is not a whole number, which
                                      // stops the rest of this handler.
                                      Manager.Player.MyServerID=int.Parse(jd_1["LSI"].ToString());
                                      Manager.Player.ID=int.Parse(jd_1["ID"].ToString());
                                      Manager.Player.AccountOfDL=jd_1["MID"].ToString();

                                      LoginContriller.mInstance.Hide();
                                      // Moves the server list to local y 40 over one second with
                                      // an overshooting ease.
                                      iTween.MoveTo(ServerListController.mInstance.gameObject, iTween.Hash("y", 40, "time", 1f,"easetype","easeInOutBack","islocal",true));
                                      ServerListController.mInstance.Show();
                                   });
    }
    private static System.Action<string> mt;
    public void Pay(string val)
    {
    }

    public void PayError(string val)
    {
    }
}
