/*
 * Runs the main hub screen. Start does version-specific setup from Manager.Player.Version and
 * hides the WaitRota spinner. It binds the hub buttons only when the saved tutorial index allows
 * it. Start then connects Photon, shows the top bar, rebuilds the player's avatar tables and shows
 * the top-ranked player. Most scene buttons play a select sound, reveal a highlight, wait 0.25 s
 * and load a scene. After Photon connects, a welcome line goes out once on chat.
 */
using UnityEngine;
using System.Collections;

public class MainSceneController : MonoBehaviour {
    public static MainSceneController mInstance;
    public GameObject button_Choujiang;
    public GameObject button_Lobby;
    public GameObject button_Ranking;
    public GameObject button_Smity;
    public GameObject button_SignIn;
    public GameObject button_Prize;
    public GameObject button_Achievement;
    public GameObject button_InfoCenter;
    public GameObject button_Hall;
    public GameObject button_PVE;
    public GameObject button_Shop;
    public GameObject button_Sociaty;
    public GameObject button_Mine;
    public GameObject button_Setting;
    public GameObject button_Quit;
    public GameObject button_91Sociaty;
    public GameObject button_Feedback;
    public GameObject button_18183;
    public GameObject buttonMail;
    public GameObject timeRemainLabels;
    public GameObject back_Hall;
    public GameObject back_Lobby;
    public GameObject back_Smity;
    public GameObject back_Shop;
    public GameObject back_Ranking;
    public GameObject back_PVE;
    public GameObject back_Mine;
    public GameObject back_Sociaty;
    public GameObject ani_BLobby;
    public GameObject ani_BPVE;
    public GameObject ani_BShop;
    public GameObject ani_Smith;
    public UILabel label_no1Name;
    public GameObject anchor_Center;
    /// <summary>
    /// Cleared after the first welcome, so later OnConnectedToPhoton calls on this instance send
    /// nothing.
    /// </summary>
    private bool isSendOnline = true;

    /// <summary>
    /// Undoes Start's UC setup by hiding the float button shown there at (0, 80); the Version91 and
    /// iOS cases do nothing.
    /// </summary>
    protected void OnDestroy()
    {
        switch (Manager.Player.Version)
        {
            case PlayerVersion.Version91:
                {
                }
                break;
            case PlayerVersion.VersionIOS:
                {
                }
                break;
            case PlayerVersion.VersionUC:
                {
                    UCGameSdk.showFloatButton(0, 80, false);
                }
                break;
            default:
                break;
        }
    }

    private void Awake()
    {
        mInstance = this;
    }

    private void Start() {
        switch (Manager.Player.Version)
        {
            case PlayerVersion.Version91:
                {
                    // Version91 shows three extra buttons, each calling a named method on the
                    // current Android activity through UnityPlayer; the using blocks dispose the
                    // Java references after each call.
                    button_91Sociaty.SetActive(true);
                    UIEventListener.Get(button_91Sociaty).onClick += delegate(GameObject obj)
                    {
                        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                        {
                            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                            {
                                jo.Call("NdEnterPlatform");
                            }
                        }
                    };
                    button_18183.SetActive(true);
                    UIEventListener.Get(button_18183).onClick += delegate(GameObject obj)
                    {
                        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                        {
                            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                            {
                                jo.Call("EnterAppBBS");
                            }
                        }
                    };
                    button_Feedback.SetActive(true);
                    UIEventListener.Get(button_Feedback).onClick += delegate(GameObject obj)
                    {
                        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                        {
                            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                            {
                                jo.Call("UserFeedback");
                            }
                        }
                    };
                }
                break;
            case PlayerVersion.VersionIOS:
                {
                    // The iOS, App and PP versions hide the Quit button, so QuitClick is never
                    // bound for them.
                    button_Quit.SetActive(false);
                }
                break;
			case PlayerVersion.VersionApp:
			    {
                    button_Quit.SetActive(false);
			    }
			    break;
			case PlayerVersion.VersopnPP:
			    {
                    button_Quit.SetActive(false);
			    }
			    break;
            case PlayerVersion.VersionUC:
                {
                    // Shows the UC float button that OnDestroy hides again.
                    UCGameSdk.showFloatButton(0, 80 , true);
                }
                break;
            default:
                break;
        }
        // Null-checked because the spinner singleton may not exist in this scene.
        if (WaitRota.mInstance != null)
        {
            WaitRota.mInstance.Hide();
        }
        // A missing "TutorialsIndex" key reads as 0 in PlayerPrefs, so a fresh install binds none
        // of these buttons.
        if(PlayerPrefs.GetInt("TutorialsIndex") > 1)
        {
            if (button_Choujiang)
            {
                UIEventListener.Get(button_Choujiang).onClick += ChoujiangClick;
            }
            if (button_Setting)
            {
                UIEventListener.Get(button_Setting).onClick += ButtonSettingClick;
            }
            if (button_Lobby)
            {
                // onClick handlers return void, so lambdas start the coroutine versions; they run
                // on this object until the loaded scene replaces it.
                UIEventListener.Get(button_Lobby).onClick += (GameObject go)=>
                {
                    StartCoroutine(LobbyClick(go));
                };
            }
            if (button_Ranking)
            {
                UIEventListener.Get(button_Ranking).onClick += (GameObject go)=>
                {
                    StartCoroutine(RankingClick(go));
                };
            }
            if (button_Smity)
            {
                UIEventListener.Get(button_Smity).onClick += (GameObject go)=>
                {
                    StartCoroutine(SmityClick(go));
                };
            }
            if (button_SignIn)
            {
                UIEventListener.Get(button_SignIn).onClick += SignInClick;
            }
            if (button_Prize)
            {
                UIEventListener.Get(button_Prize).onClick += PrizeClick;
            }
            if (button_Achievement)
            {
                UIEventListener.Get(button_Achievement).onClick += AchievementClick;
            }
            if (button_InfoCenter)
            {
                UIEventListener.Get(button_InfoCenter).onClick += InfoCenterClick;
            }
            if (button_Hall)
            {
                UIEventListener.Get(button_Hall).onClick += (GameObject go)=>
                {
                    StartCoroutine(HallClick(go));
                };
            }
            if(button_PVE)
            {
                UIEventListener.Get(button_PVE).onClick += (GameObject go)=>
                {
                    StartCoroutine(PVEClick(go));
                };
            }
            // A stricter gate: with a tutorial index of 20, Lobby, PVE and the others are bound
            // but Shop and Sociaty stay inert until it reaches 30.
            if (PlayerPrefs.GetInt("TutorialsIndex") >= 30)
            {
                if (button_Shop)
                {
                    UIEventListener.Get(button_Shop).onClick += (GameObject go) =>
                    {
                        StartCoroutine(ShopClick(go));
                    };
                }
                if (button_Sociaty)
                {
                    UIEventListener.Get(button_Sociaty).onClick += (GameObject go) =>
                    {//开放工会
                        StartCoroutine(SociatyClick(go));
                    };
                }
            }
            if (button_Mine)
            {
                UIEventListener.Get(button_Mine).onClick += (GameObject go)=>
                {
                    MineClick(go);
                };
            }
            if (button_Quit)
            {
                UIEventListener.Get(button_Quit).onClick += (GameObject go)=>
                {
                    QuitClick(go);
                };
            }
            if (buttonMail)
            {
                UIEventListener.Get(buttonMail).onClick += ButtonMailClick;
            }
        }
        // These run whatever the tutorial index, so Photon connects and the avatar data is rebuilt
        // even before buttons are bound.
        ConnectPhoton();
        UpButtonsController.mInstance.Show();
        BackgroundController.HideBackground();
        MainSceneController.GetPlayerAvartarInfo();
        // No number one (the server's "0" while no role exists): no figure of nobody, labelled "0 ".
        if (GetInfosFromWebServer.RankNo_1.ContainsKey("D"))
            GetNo1();
        AudioController.PlayMusic("S_Hall01");
    }

    public static void GetPlayerAvartarInfo()
    {
        // Clears and refills the shared static tables in place, then expects GetAvartarHas to
        // return "type&id"; for example "A&12" sets _weaponType to "A" and weapon_ID_Type to 12.
        PlayerInfo.weaponHas.Clear();
        PlayerInfo.equipmentHas.Clear();
        AvartarController.InitialAvartarHas(PlayerInfo.weaponHas, PlayerInfo.equipmentHas);
        string weaponInfo = AvartarController.mInstance.GetAvartarHas(ItemsInfo.items_Wear, PlayerInfo.weaponHas, PlayerInfo.equipmentHas);
        string[] weaponInfos = weaponInfo.Split('&');
        PlayerInfo._weaponType = weaponInfos[0];
        PlayerInfo.weapon_ID_Type = int.Parse(weaponInfos[1]);
    }

    /// <summary>
    /// Builds the top-ranked player's figure over the Ranking button and labels it with level and
    /// nickname.
    /// </summary>
    void GetNo1() {
        GameObject no1 = PlayerShow.mInstance.GetNO1();
        // Parenting to the ranking button first places the figure at a local offset (0, 16, 10)
        // with scale 90 relative to the button. The later reparent to anchor_Center keeps that
        // world position under the center anchor.
        no1.transform.parent = button_Ranking.transform;
        no1.transform.localPosition = new Vector3(0,16,10);
        no1.transform.localScale = new Vector3(90,90,90);
        string particalString = AvartarController.GetParticalString(PlayerShow.items_Wear);
        no1.transform.parent = anchor_Center.transform;
        // An empty particle string skips the effect. Otherwise the prefab from "FX/Gen/" is placed
        // 1 unit lower in z than the figure and ends up under anchor_Center, since the last parent
        // assignment wins.
        if (particalString != string.Empty)
        {
            GameObject eztPatical = Instantiate(Resources.Load("FX/Gen/" + particalString, typeof(GameObject))) as GameObject;
            eztPatical.transform.position = no1.transform.position + new Vector3(0, 0, -1);
            eztPatical.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            eztPatical.transform.parent = no1.transform.parent;
            eztPatical.transform.parent = anchor_Center.transform;
        }
        // The name colour comes from the level; the label reads as level, a space, then the
        // nickname.
        Color32 labelColor = GetPlayerInfos.GetLabelColor(PlayerShow.mInstance.Level);
        label_no1Name.text = PlayerShow.mInstance.Level + " " + PlayerShow.mInstance.NeckName;
        label_no1Name.color = labelColor;
    }

    public static void ConnectPhoton() {
        // With Manager.Player.ID at 0 nothing connects. Otherwise the ID string becomes the Photon
        // AppID before chat and game connect, and only the link that is down is reconnected.
        if (Manager.Player.ID == 0)
        {
            return;
        }
        PhotonNetwork.PhotonServerSettings.AppID = Manager.Player.ID.ToString();
        if (!PhotonChatNetwork.connected)
        {
            PhotonChatNetwork.ConnectUsingSettings("v1.0");
        }
        if (!PhotonNetwork.connected)
        {
            PhotonNetwork.ConnectUsingSettings("v1.0");
        }
    }

    /// <summary>
    /// Photon callback; the welcome is deferred to a coroutine so chat has time to come up.
    /// </summary>
    void OnConnectedToPhoton()
    {
        StartCoroutine(SendChat());
    }

    IEnumerator SendChat()
    {
        // After 2 s the welcome is sent only if chat is connected by then. If it is not, nothing
        // is retried until the next OnConnectedToPhoton.
        yield return new WaitForSeconds(2);
        if (PhotonChatNetwork.connected && isSendOnline)
        {
            isSendOnline = false;
            // The line is built from a localized prefix, the player's nickname and a localized
            // suffix.
            PhotonChatNetwork.ChatSend(4, MLocalization.instance.LocalizeByValue("热烈欢迎 <") + Manager.Player.NeckName + MLocalization.instance.LocalizeByValue("> 上线"), "0");
        }
    }

    void ChoujiangClick(GameObject go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        // Unlike the other scene buttons, this one shows no highlight, has no delay and loads
        // asynchronously.
        Application.LoadLevelAsync("TreasureHuntScene");
    }

    /// <summary>
    /// Swaps the idle animation for the pressed backdrop and gives it 0.25 s on screen before the
    /// synchronous load.
    /// </summary>
    IEnumerator LobbyClick(GameObject go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        ani_BLobby.SetActive(false);
        back_Lobby.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        Application.LoadLevel("LobbyScene");
    }

    IEnumerator RankingClick(GameObject go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        back_Ranking.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        Application.LoadLevel("RankScene");
    }

    IEnumerator SmityClick(GameObject go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        ani_Smith.SetActive(false);
        back_Smity.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        Application.LoadLevel("SmithyScene");
    }

    /// <summary>
    /// Opens the UC quit panel for the listed versions; any other version gets only the click
    /// sound.
    /// </summary>
    public void QuitClick(GameObject go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        switch (Manager.Player.Version)
        {
            case PlayerVersion.Version91:
            case PlayerVersion.VersionIOS:
            case PlayerVersion.VersionUC:
				case PlayerVersion.VersionD:
				case PlayerVersion.VersionBx:
                {
                    UCQuitPanelController.mInstance.Show();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sign-in, Achievement and Mine show the same not-yet-open notice.
    /// </summary>
    void SignInClick(GameObject go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        TextTip.mInstance.Show("该功能尚未开放，敬请期待！");
    }
    
    /// <summary>
    /// Loads VIPScene at once, with no highlight or delay.
    /// </summary>
    void PrizeClick(GameObject go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        Application.LoadLevel("VIPScene");
    }
    
    void AchievementClick(GameObject go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        TextTip.mInstance.Show("该功能尚未开放，敬请期待！");
    }
    
    void InfoCenterClick(GameObject go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        NoticePanel.mySelf.Show();
    }

    IEnumerator HallClick(GameObject go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        back_Hall.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        Application.LoadLevel("MarryScene");
    }

    IEnumerator PVEClick(GameObject go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        ani_BPVE.SetActive(false);
        back_PVE.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        Application.LoadLevel("FBScene");
    }

    IEnumerator ShopClick(GameObject go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        ani_BShop.SetActive(false);
        back_Shop.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        Application.LoadLevel("StoreScene");
    }

    IEnumerator SociatyClick(GameObject go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        back_Sociaty.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        Application.LoadLevel("SociatyScene");
    }

    void MineClick(GameObject go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        TextTip.mInstance.Show("该功能尚未开放，敬请期待！");
    }
    
    /// <summary>
    /// The settings panel is optional in this scene, so a missing instance leaves only the sound.
    /// </summary>
    void ButtonSettingClick(GameObject _go)
    {
        GetPlayerInfos.mInstance.PlaySound("S_SEL_UI");
        if (PanelSettingController.mInstance != null)
        {
            PanelSettingController.mInstance.Show();
        }
    }
    #region 按钮 Mail 点击
    /// <summary>
    /// Forwards to the top bar's mail handler, passing this controller's own gameObject instead of
    /// the clicked button.
    /// </summary>
    public void ButtonMailClick(GameObject go)
    {
        if (UpButtonsController.mInstance!=null)
        {
            UpButtonsController.mInstance.MailButtonClick(gameObject);
        }
    }
    #endregion
}
