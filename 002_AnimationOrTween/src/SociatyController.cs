/*
 * Drives the guild panel. It loads the member list from the server, fills the admin slots and the
 * member and application grids from it, and handles the tabs and the motto, recruit and quit
 * buttons. GetMembers is the only loader. Its rows are cached in sociatyMembers and reused each
 * time the members or applications tab is opened. Button states follow the player's authority,
 * which the loader updates from the row whose id matches the player.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class SociatyController : GamePanel
{
    public UIPanel panel;
    public GameObject applicationItem;
    public UIGrid applicationUIGrid;
    public SociatyInfo sociatyInfo;
    public SociatyAdminInfo sociatyAdminInfo;
    public GameObject btn_SociatySkill;
    public UIButtonSound btn_Submit;
    public UIButtonSound btn_Recruit;
    public GameObject memberItem;
    public UIGrid memberUIGrid;
    public UIButtonSound btn_QuitSociaty;
    public GameObject radio_SociatyApplication;
    public GameObject radio_SociatyDetailInfo;
    public GameObject radio_SociatyMembers;
    public GameGroupObject sociatyApplicationPanel;
    public GameGroupObject sociatyDetailPanel;
    public GameGroupObject sociatyMembersPanel;
    /// <summary>
    /// Number of recruit messages sent by this controller; Recruit stops sending at five.
    /// </summary>
    private int recruitTime = 0;

    public List<Dictionary<string, object>> sociatyMembers;   

    /// <summary>
    /// Becomes true after a member list has been received and processed.
    /// </summary>
    public bool memberListLoaded;

    private bool isDefaultClick = false;
    private BoxCollider radio_Application;
    private BoxCollider radio_Detail;
    private BoxCollider radio_Members;
    /// <summary>
    /// The motto as it stood when the panel was last shown, used to refuse an unchanged submit.
    /// </summary>
    private string messageCache;
    void Start()
    {
        // The panel starts hidden. Hide slides it only if it sits at local x 0; otherwise it hides
        // it at once.
        Hide(new Vector3());
        radio_Application = radio_SociatyApplication.GetComponent<BoxCollider>();
        radio_Detail = radio_SociatyDetailInfo.GetComponent<BoxCollider>();
        radio_Members = radio_SociatyMembers.GetComponent<BoxCollider>();
        UIEventListener.Get(btn_SociatySkill).onClick += (obj) =>
        {
            SociatyScene.mIns.skillList.Show();
        };
        UIEventListener.Get(btn_QuitSociaty.gameObject).onClick += (obj) =>
        {
            Manager.MassageBox.Show(MLocalization.instance.LocalizeByValue("确定要退出公会?"), string.Empty, string.Empty,
                QuitSociaty);
        };
        UIEventListener.Get(btn_Recruit.gameObject).onClick += (obj) =>
        {
            // Only players at RearAdmiral or above send a recruit message; for anyone else the
            // click does nothing.
            if (Manager.Player.Authority >= SociatyAuthority.RearAdmiral)
            {
                Recruit(sociatyInfo.SociatyName);
            }
        };
        UIEventListener.Get(radio_SociatyApplication).onClick += (obj) =>
        {
            ChangeCheckItem(sociatyApplicationPanel, radio_Application);
            AddMemberItems(sociatyMembers);     //重新打开显示时刷新为最新
        };
        UIEventListener.Get(radio_SociatyDetailInfo).onClick += (obj) =>
        {
            ChangeCheckItem(sociatyDetailPanel, radio_Detail);
        };
        UIEventListener.Get(radio_SociatyMembers).onClick += (obj) =>
        {
            ChangeCheckItem(sociatyMembersPanel, radio_Members);
            AddMemberItems(sociatyMembers);     //重新打开显示时刷新为最新
        };
        UIEventListener.Get(btn_Submit.gameObject).onClick += (obj) =>
        {
            // The motto is compared with the copy taken on show. If it is unchanged, a tip is
            // shown and no request is sent.
            if (messageCache == sociatyInfo.SociatyMessage)
            {
                TextTip.mInstance.Show("请修改公会宣言！");
                return;
            }
            var args = new System.Collections.Hashtable();
            args.Add("SI", Manager.Player.SociatyId);
            args.Add("SM", sociatyInfo.SociatyMessage);
            Manager.WebServer.LoadDBCode("Sociaty", "ModifySociatyMessage", args, (val) =>
                {
                    var statusCode = (WebServerStatusCode)(int.Parse(val));
                    if (WebHelper.ShowResult(statusCode) == WebServerStatusCode.Success)
                    {
                        // The new motto is broadcast with player id 0, whereas an approval passes
                        // the new member's id.
                        PhotonChatNetwork.SyncSociatyId(Manager.Player.SociatyId, 0,sociatyInfo.SociatyMessage);
                    }
                });
        };
        // On each show, the current motto is cached and the buttons are set by authority: submit
        // needs a rank above RearAdmiral, and recruit needs a rank above Admiral.
        onShow += (obj) =>
        {
            messageCache = sociatyInfo.SociatyMessage;
            if (Manager.Player.Authority <= SociatyAuthority.RearAdmiral)
            {
                GameButton.Disable(btn_Submit);
            }
            else
            { 
                GameButton.Enable(btn_Submit);
            }
            if (Manager.Player.Authority <= SociatyAuthority.Admiral)
            {
                GameButton.Disable(btn_Recruit);
            }
            else
            {
                GameButton.Enable(btn_Recruit);
            }
        };
    }

    void Recruit(string sociatyName)
    {
        // The first five calls send the recruit message; the sixth and later ones only show a tip.
        if (recruitTime < 5)
        {
            string recruitContent = "[FFD700]<<" + sociatyName + ">>[-]" + MLocalization.instance.LocalizeByValue("发起成员招募,可在公会酒馆申请加入!");
            PhotonNetwork.ChatSend(2, recruitContent, "0");
            recruitTime++;
        }
        else
        {
            TextTip.mInstance.Show("您累了!~请休息一会儿!~");
        }   
    }

    #region 公会成员信息

    /// <summary>
    /// 获取公会成员
    /// </summary>
    /// <param name="onCompleted"></param>
    public void GetMembers(System.Action onCompleted)
    {
        var args = new System.Collections.Hashtable();
        args.Add("SI", Manager.Player.SociatyId);
        Manager.WebServer.LoadDBCode("Sociaty", "MemberList", args, (val) =>
        {
            string _result = null;
            // The reply is unpacked with JSONH and parsed into one dictionary per member or
            // applicant row.
            _result = JSONH.unpack(val,false);
            Dictionary<string, object>[] dataArr = AnalysisJson.GetArrayData(_result);
            sociatyMembers = new List<Dictionary<string, object>>(dataArr);

            // The admin slots are filled before the full member list is rebuilt. memberListLoaded
            // is set only after onCompleted has run.
            GetAdminMembers(sociatyMembers);    //将管理员信息加载到公会信息面板
            SociatyScene.mIns.totalMemberList.AddPlayerItems();
            if (onCompleted != null)
            {
                onCompleted();
            }
            memberListLoaded = true;
            // The rank check runs here only when the rank list has already loaded.
            if (SociatyScene.mIns.sociatyRank.sociatyListLoaded)
            {
                SociatyScene.mIns.sociatyRank.CheckMySociaty();
            }
            WaitRota.mInstance.Hide();
        });
    }

    public static void AddSociatyPlus(Dictionary<string, object> mJson)
    {
        DB.Model.SociatySkillPlus sociatySkillPlus = new DB.Model.SociatySkillPlus();
        // The four bonuses come from keys SPG, SPE, SPS and SPM. A missing key throws
        // KeyNotFoundException and a non-numeric value throws FormatException before the player's
        // bonuses are replaced. SPM must be a whole number, because it is parsed as int.
        sociatySkillPlus.GoldPlus = float.Parse(mJson["SPG"].ToString());
        sociatySkillPlus.ExpPlus = float.Parse(mJson["SPE"].ToString());
        sociatySkillPlus.SmithyPlus = float.Parse(mJson["SPS"].ToString());
        sociatySkillPlus.MobilityPlus = int.Parse(mJson["SPM"].ToString());
        Manager.Player.SociatySkillPlus = sociatySkillPlus;
    }

    /// <summary>
    /// Called by the message box with the player's answer; false does nothing.
    /// </summary>
    void QuitSociaty(bool isQuit)
    {
        if (isQuit)
        {
            var args = new System.Collections.Hashtable();
            args.Add("PI", Manager.Player.ID);
            // A separate WebServer is created for this request, with the same DB address as the
            // shared one.
            var wb = new WebServer();
            wb.GSAddressDBUrl = Manager.WebServer.GSAddressDBUrl;
            wb.LoadDBCode("Sociaty", "QuitSociaty", args, (val) =>
            {
                var statusCode = (WebServerStatusCode)(int.Parse(val));
                WebHelper.ShowResult(statusCode);
                // Whatever status comes back, the panel hides, the player's guild id is cleared
                // and the rank view is shown.
                Hide(new Vector3());
                Manager.Player.SociatyId = 0;
                SociatyScene.mIns.sociatyRank.Show(new Vector3(0, 0, 0));
                // Only when the cached member count is 1 is the rank list fetched again.
                if (sociatyInfo.MemberCount == 1)
                {
                    SociatyScene.mIns.sociatyRank.GetRankList();   
                }
            });
        }
    }

    void GetAdminMembers(List<Dictionary<string, object>> sociatyMembers)
    {
        // Init clears every slot and counter first, so a reload does not add admins after the ones
        // from the last load.
        sociatyAdminInfo.Init();
        print("Sociaty Members Count"+sociatyMembers.Count);
        foreach (Dictionary<string, object> member in sociatyMembers)
        {
            SociatyAuthority authority = (SociatyAuthority) (int.Parse(member["A"].ToString()));
            var playerId = int.Parse(member["UI"].ToString());
            // The row that matches the local player sets Manager.Player.Authority and passes it to
            // CheckAuthority.
            if (playerId == Manager.Player.ID)
            {
                Manager.Player.Authority = authority; 
                sociatyAdminInfo.CheckAuthority(authority);
            }
            // Every row is passed on; AddAdmin keeps only the three admin roles.
            sociatyAdminInfo.AddAdmin(authority, member["NN"].ToString(), playerId);    //添加管理员
            print(authority + "+++" + playerId);
        }
    }
#endregion

    void AddMemberItems(List<Dictionary<string, object>> members)
    {                                                 //转到总成员栏显示所有成员
        // members stays null until the first GetMembers response, so a tab opened before then
        // leaves the grids as they are.
        if (members == null)
        {
            return;
        }
        GameUIGrid.DestoryAllItems(memberUIGrid);
        GameUIGrid.DestoryAllItems(applicationUIGrid);
        List<SSociatyMember> memberItems = new List<SSociatyMember>();
        List<SScociatyApplication> applicationItems = new List<SScociatyApplication>();
        foreach (Dictionary<string, object> member in members)

        {
            // Rows whose authority is ApplyFor are pending applications and go to the application
            // grid; all other rows are members.
            if ((int.Parse(member["A"].ToString())) != (int)SociatyAuthority.ApplyFor)
            {
                var sociatyMember = new SSociatyMember();
                sociatyMember.UserId = int.Parse(member["UI"].ToString());
                sociatyMember.UserLevel = int.Parse(member["UL"].ToString());
                sociatyMember.NickName = member["NN"].ToString();
                sociatyMember.Gender = (Gender) (int.Parse(member["UG"].ToString()));
                sociatyMember.CombatPower = int.Parse(member["CP"].ToString());
                sociatyMember.Authority = (SociatyAuthority) (int.Parse(member["A"].ToString()));
                memberItems.Add(sociatyMember);
            }
            else
            {
                var sociatyApplication = new SScociatyApplication();
                sociatyApplication.UserId = int.Parse(member["UI"].ToString());
                sociatyApplication.UserLevel = int.Parse(member["UL"].ToString());
                print(sociatyApplication.UserLevel);
                sociatyApplication.NickName = member["NN"].ToString();
                applicationItems.Add(sociatyApplication);
            }
        }
        // Both grids are rebuilt in one pass. With no applicant rows, the application grid stays
        // empty.
        GameUIGrid.AddItems<SociatyMemberItem, SSociatyMember>(memberUIGrid, memberItem, memberItems);
        GameUIGrid.AddItems<SociatyApplicationItem, SScociatyApplication>(applicationUIGrid, applicationItem, applicationItems);
    }

    #region 实现逻辑

    void ChangeCheckItem(GameGroupObject group, BoxCollider radio)
    {
        // All three tab colliders are enabled, then the chosen one is disabled so it can't be
        // clicked while open. In the same way, all groups are deactivated before the chosen one is
        // activated.
        radio_Application.enabled = true;
        radio_Detail.enabled = true;
        radio_Members.enabled = true;
        radio.enabled = false;
        sociatyApplicationPanel.InactiveMyself();
        sociatyDetailPanel.InactiveMyself();
        sociatyMembersPanel.InactiveMyself();
        group.ActiveMyself();
    }

    #endregion

    #region 初始化，加载操作

    public override void Hide(Vector3 vec3)
    {
        // A panel at local x 0 slides to x -1000 over 0.3 seconds and calls HidePanel at the end;
        // at any other position it is hidden at once.
        if (gameObject.transform.localPosition.x == 0)
        {
            iTween.MoveTo(gameObject,
                            iTween.Hash("x", -1000f, "time", 0.3f, "easetype", iTween.EaseType.easeInBack,
                                                 "islocal", true, "oncomplete", "HidePanel"));
        }
        else
        {
            HidePanel();
        }
        IsShow = false;
    }

    public override UIPanel Panel
    {
        get { return panel; }
    }


    #endregion

    #region 公会属性信息

    public void SetSociatyInfo(SSociatyInfo info)
    {
        // Copies the shown fields into sociatyInfo; the guild id in info is not stored here.
        sociatyInfo.SociatyName = info.SociatyName;
        sociatyInfo.SociatyLevel = info.SociatyLevel;
        sociatyInfo.Prestige = info.Prestige;
        sociatyInfo.ChairmanNickname = info.ChairmanNickname;
        sociatyInfo.MemberCount = info.MemberCount;
        sociatyInfo.SociatyMessage = info.SociatyMessage;
    }
    #endregion

    // Update is called once per frame
    void Update()
    {
        // Setting repositionNow every frame makes both grids lay out their rows again after items
        // are added or destroyed.
        applicationUIGrid.repositionNow = true;
        memberUIGrid.repositionNow = true;
    }
}
