/*
 * A singleton that wires up the login button. A click does something only for the UC player
 * version: it shows a wait indicator, loads contacts and tasks, slides this panel's parent out and
 * the server list in, then starts the UC SDK login.
 */
using System;
using UnityEngine;

public class UCLoginController : MonoBehaviour {
    public GameObject btn_UCLogin;
    public static UCLoginController mInstance;

    public bool isLogin = false;

    void Awake(){
        mInstance =this;
    }

	// Use this for initialization
	void Start () {
        UIEventListener.Get(btn_UCLogin).onClick += delegate(GameObject obj){
            switch(Manager.Player.Version){
                case PlayerVersion.Version91:
                    break;
                case PlayerVersion.VersionIOS:
                    break;
                case PlayerVersion.VersionUC:
                WaitRota.mInstance.Show();
                ContactController.My.LoadDB();
                        TaskLeftController.MySlef.Init();
                        // Both one-second tweens move the local y coordinate: the parent panel
                        // goes to 800 while the server list goes to 40.
                        iTween.MoveTo(transform.parent.gameObject, iTween.Hash("y", 800, "time", 1f, "easetype", "easeInOutBack", "islocal", true));
                        iTween.MoveTo(ServerListController.mInstance.gameObject, iTween.Hash("y", 40, "time", 1f, "easetype", "easeInOutBack", "islocal", true));
                        UCGameSdk.login(false,string.Empty);
                        break;
                case PlayerVersion.VersionD:
                        break;
            }
        };

	}
}
