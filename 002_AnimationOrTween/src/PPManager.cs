/*
 * Handles the U3D_ string messages for account login, logout and page closing. A login message
 * asks Bonjour for the user id and name, which arrive through U3D_currentUserId and
 * U3D_currentUserName and fill uid and uname. BeginLogin waits for uid, looks the account up on
 * the web server and opens the server list. Logout resets the tutorial, disconnects both Photon
 * networks and restarts the lobby.
 */
using UnityEngine;
using JsonFx.Json;
using System;
using System.Collections;
using System.Collections.Generic;

public class PPManager : MonoBehaviour
{
    public string uid;
    public string uname;
    private void U3D_payResultCallBack(string paramNoti)
    {
        Console.WriteLine("U3D_payResultCallBack-" + paramNoti);
    }

    private void U3D_closePageViewCallBack(string paramNoti)
    {
        Debug.Log("U3D_closePageViewCallBack-" + paramNoti);
        
        // The login view is reopened only when the page closes while LoginScene is loaded.
        if (Application.loadedLevelName == "LoginScene")
            StartCoroutine(ReLogin());
    }

    public IEnumerator ReLogin()
    {
        yield return new WaitForSeconds(1);
        Bonjour.showLoginView();
    }

    private void U3D_closeWebViewCallBack(string paramNoti)
    {
    }

    private void U3D_loginCallBack(string paramNoti)
    {
        // These two calls only request the values; BeginLogin then waits until the id arrives.
        Bonjour.currentUserId();
        Bonjour.currentUserName();
        StartCoroutine(BeginLogin());
    }

    IEnumerator BeginLogin()
    {
        // Yielding 1 resumes next frame, so this polls each frame and never ends if uid stays
        // empty.
        while (string.IsNullOrEmpty(uid))
        {
            yield return 1;
        }
        Debug.Log(uid + "-pl-" + uname);
        Hashtable t = new Hashtable();
        t.Add("A", uid);
        t.Add("NN", uname);
        Manager.WebServer.LoadDBCode("Player", "FindPPAccount", t, delegate(string v)
        {
            Debug.Log("-pl-" + v);
            Dictionary<string, string> d;
            try
            {
                // On a parse failure an error tip is shown and the callback returns, leaving the
                // login screen as it was.
                d = JsonReader.Deserialize<Dictionary<string, string>>(v);
            }
            catch (Exception)
            {
                TextTip.mInstance.Show("数据解析出错!");
                return;
            }
            // APP, LSI and ID must all be present, and LSI and ID must be integer text, or
            // int.Parse throws.
            Manager.Player.AccountOfPP = d["APP"];
            Manager.Player.MyServerID = int.Parse(d["LSI"]);
            Manager.Player.AccountID = int.Parse(d["ID"]);
            LoginContriller.mInstance.Hide();
            // Slides the server list to local y 40 over one second before showing it.
            iTween.MoveTo(ServerListController.mInstance.gameObject, iTween.Hash("y", 40, "time", 1.0f, "easetype", "easeInOutBack", "islocal", true));
            ServerListController.mInstance.Show();
            WaitRota.mInstance.Hide();
        });
    }

    private void U3D_logOffCallBack()
    {
        StartCoroutine(DelayLogoff());
    }

    private IEnumerator DelayLogoff()
    {
        // Resets the tutorial index and disconnects both networks first, then waits half a second
        // before restarting the lobby.
        Manager.Player.TutoroalIndex = "0";
        PhotonNetwork.Disconnect();
        PhotonChatNetwork.Disconnect();
        yield return new WaitForSeconds(0.5f);
        LobbyController.Restart();
    }

    private void U3D_currentUserId(string paramCurrentUserId)
    {
        uid = paramCurrentUserId;
    }

    private void U3D_currentUserName(string paramCurrentUserName)
    {
        uname = paramCurrentUserName;
    }

    private void U3D_currentSessionId(string paramCurrentSessionId)
    {
        // Logs only whether a session id came in, never its value.
        Console.WriteLine("paramCurrentSessionId-" + (string.IsNullOrEmpty(paramCurrentSessionId) ? "empty" : "received"));
    }

}
