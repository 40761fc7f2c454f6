/*
 * Receives SDK callbacks by method name, each with a string argument. They handle login, account
 * switching, quitting and purchase checks. A successful login passes the account data to the web
 * server, then moves from the login panel to the server list.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;
public class NdCallBackMessage : MonoBehaviour {
    public NdCallBackMessage()
    {
    }

    void Start () 
    {
		
	}
	
    //以下函数，无论单机联网，全在资源加载完成之后加载，请牢记这个顺序
    //以下函数，均会在主线程调用
    public void OnNdInit(string val)
    {
        LoadingController.my.Login91();
    }
    public void NdQuit(string val)
    {
        //退出游戏
        Application.Quit();
    }
    public void OnBuyAsync(string val)
    {
        BackpackController.CheckMOrderPost();
    }

    /// <summary>
    /// SDK回调：切换账号后会经过该函数到达。
    /// 游戏收掉后会优先经过NdQuit函数
    /// </summary>
    /// <param name="val"></param>
    public void NdOnSwitchAccount(string val)
    {
        Manager.Player.TutoroalIndex = "0";
        //网络状态重置
        PhotonNetwork.Disconnect();
        PhotonChatNetwork.Disconnect();
        //退出游戏，进入登录大厅
        LobbyController.Restart();
    }

    /// <summary>
    /// 初始化工作（可能包括一些广告工作）已经完成
    /// 闪屏已消失，用户小退游戏时还会重新进入
    /// </summary>
    /// <param name="val"></param>
    public void OnInitCompleted(string val)
    {
        // Calls NdLogin on the current Android activity obtained from UnityPlayer.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("NdLogin");
            }
        }
    }

    /// <summary>
    /// 状态码，结果字符串
    /// SDK应该保证字符串包含公司支持的不用登录的最少字段信息
    /// 以下信息，根据公司权限和游戏需求，可以没有
    ///  String:result    string
    ///  String:sessionid
    ///  String:uin
    ///  int:state        0,失败 1,成功
    ///  String:nickname
    ///  int:age
    ///  int:gender
    ///  int:ncoins
    ///  long:ccoins
    ///  long:balance
    ///  String:emial 邮箱地址
    ///  String:svctoken
    /// </summary>
    /// <param name="val"></param>
    public void GetInfo_91(string val)
    {
        print("DBG-----------" + val);
        WaitRota.mInstance.Show();

        JsonData jsonObj = null;
        try
        {
            jsonObj = JsonMapper.ToObject(val);
        }
        catch (Exception)
        {
            print("返回结果字符串尝试转换成json对象出错" + val);
            return;
        }
        JsonData jsonData = jsonObj[0];
        string uin = jsonData["uin"].ToString();
        string nickname = jsonData["nickname"].ToString();

        Hashtable ht = new Hashtable();
        ht.Add("A", uin);
        ht.Add("NN", nickname);

        Manager.WebServer.LoadDBCode("Player", "Find91Account", ht, (v) =>
        {
            print("DBG---------" + v);
            JsonData resultJsonObj = null;
            try
            {
                resultJsonObj = JsonMapper.ToObject(v);
            }
            catch (Exception)
            {
                print("返回结果字符串尝试转换成json对象出错" + v);
                return;
            }
            // From the first result element, sets the account, last server and account ID. It then
            // hides the login panel and tweens the server list to local y 40 over one second.
            JsonData jd = resultJsonObj[0];
            Manager.Player.AccountOf91 = jd["A91"].ToString();
            Manager.Player.MyServerID = int.Parse(jd["LSI"].ToString());
            Manager.Player.AccountID = int.Parse(jd["ID"].ToString());

            LoginContriller.mInstance.Hide();
            iTween.MoveTo(ServerListController.mInstance.gameObject, iTween.Hash("y", 40, "time", 1f, "easetype", "easeInOutBack", "islocal", true));
            ServerListController.mInstance.Show();
        });
    }

}
