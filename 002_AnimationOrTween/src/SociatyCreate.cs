/*
 * Runs the create-guild dialog. The confirm button checks the name and the player's gold and
 * diamonds, then asks the server to create the guild. On success it switches from the rank view to
 * the player's new guild panel. The success path sets up the player's guild state locally, seeds
 * the guild panel with level-1 data, then reloads members and the rank list from the server. Show
 * and Hide slide the dialog in and out along local y and toggle CannotClick.
 */
using System.Collections;
using UnityEngine;
using TableTool;
using System;
public class SociatyCreate : GameComponent
{
    /*
     * 公会名输入框
     */
    public UIInput sociatyName;
    /*
     * 确认按键
     */
    public GameObject btn_Confirm;
    /*
     * 取消按键
     */
    public GameObject btn_Cancel;
    public string SociatyName
    {
        get { return sociatyName.text; }
    }

    void Start()
    {
        UIEventListener.Get(btn_Confirm).onClick += (o) =>
        {
            // Checks run in order: empty name, illegal characters, then funds. Each failure shows
            // a tip and sends nothing.
            if (string.IsNullOrEmpty(sociatyName.text))
            {
                TextTip.mInstance.Show("请输入公会名称！");
                return;
            }
            if (Manager.FilterManager.ContainIllegalString(sociatyName.text))
            {
                TextTip.mInstance.Show("字符不合法!");
                return;
            }
            // Creating a guild needs at least 50000 gold and 100 diamonds; with 49999 gold the
            // request is not sent.
            if (BaseAttributes.Gold>=50000&&BaseAttributes.Diamond>=100)
            {
                var args = new System.Collections.Hashtable();
                args.Add("PI", Manager.Player.ID);
                args.Add("SN", sociatyName.text);
                Manager.WebServer.LoadDBCode("Sociaty", "CreateSociaty",
                                       args, (val) =>
                                       {
                                           try
                                           {
                                               // The reply is a JSON map whose SC entry holds the
                                               // status code; on success the guild id comes under
                                               // SI.
                                               var map = AnalysisJson.GetData(val);
                                               var _code = (WebServerStatusCode)Convert.ToInt32(map["SC"]);
                                               // Codes not listed here show the player nothing, and
                                               // PostError only writes a log line.
                                               switch (_code)
                                               {
                                                   case WebServerStatusCode.PostError:
                                                       print("WebServerPostError");
                                                       break;
                                                   case WebServerStatusCode.AlreadyHaveSociaty:
                                                       TextTip.mInstance.Show("您已经有公会了，请先退出该公会！");
                                                       break;
                                                   case WebServerStatusCode.NotEnoughMoney:
                                                       TextTip.mInstance.Show("所需货币不足！");
                                                       break;
                                                   case WebServerStatusCode.SociatyNameExist:
                                                       TextTip.mInstance.Show("公会名已存在！");
                                                       break;
                                                   case WebServerStatusCode.Success:
                                                       TextTip.mInstance.Show("创建成功！");
                                                       Hide(new Vector3());
                                                       SociatyScene.mIns.sociatyRank.Hide(new Vector3(1000, 0, 0));

                                                       // The creator's role is set to Chairman locally,
                                                       // before the guild panel is shown and before the
                                                       // member list reload.
                                                       Manager.Player.Authority = SociatyAuthority.Chairman;
                                                       SociatyScene.mIns.mySociaty.Show(new Vector3());

                                                       // The new guild starts at level 1, with no prestige,
                                                       // one member and an empty motto.
                                                       SSociatyInfo info = new SSociatyInfo();
                                                       info.SociatyID = int.Parse(map["SI"].ToString());
                                                       info.SociatyName = sociatyName.text;
                                                       info.SociatyLevel = 1;
                                                       info.Prestige = 0;
                                                       info.ChairmanNickname = Manager.Player.NeckName;
                                                       info.MemberCount = 1;
                                                       info.SociatyMessage = string.Empty;

                                                       Manager.Player.SociatyId = info.SociatyID;
                                                       Manager.Player.Sociaty = info.SociatyName;
                                                       // The gold bonus is set to 0.05, the same rate that
                                                       // skill entries start with.
                                                       Manager.Player.SociatySkillPlus.GoldPlus = 0.05f;
                                                       // The deduction is applied locally after the server
                                                       // reports success.
                                                       BaseAttributes.UpdateAttributes(-50000, -100, 0, 0, false);
                                                       // SetSociatyInfo seeds the panel, Init clears the
                                                       // admin slots, and GetMembers then fills them from
                                                       // the server with no callback.
                                                       SociatyScene.mIns.mySociaty.SetSociatyInfo(info);
                                                       SociatyScene.mIns.mySociaty.sociatyAdminInfo.Init();
                                                       print("Sociaty Create");
                                                       SociatyScene.mIns.mySociaty.GetMembers(null);
                                                       SociatyScene.mIns.sociatyRank.GetRankList();
                                                       break;
                                               }
                                           }
                                           catch (Exception)
                                           {
                                               // Any error in handling the reply is rethrown
                                               // unchanged.
                                               throw;
                                           }
                                       }
                        );
            }
            else
            {
                TextTip.mInstance.Show("所需货币不足！");
            }

        };
        UIEventListener.Get(btn_Cancel).onClick += (o) =>
        {
            // Cancel hides the dialog and clears the typed name.
            Hide(new Vector3());
            CannotClick.mInstance.Hide(0.3f);
            sociatyName.text = null;
        };
    }

    public override void Show(Vector3 vec3)
    {
        // Show slides the dialog to local y 0 over 0.3 seconds and shows CannotClick.
        iTween.MoveTo(gameObject,
                            iTween.Hash("y", 0f, "time", 0.3f, "easetype", iTween.EaseType.easeInBack,
                                                 "islocal", true));
        CannotClick.mInstance.Show();
        IsShow = true;
    }

    public override void Hide(Vector3 vec3)
    {
        // Hide slides the dialog up to local y 1000 and calls HidePanel when the move ends. It
        // passes 0.3f to CannotClick.Hide, the same as the move time.
        iTween.MoveTo(gameObject,
                            iTween.Hash("y", 1000f, "time", 0.3f, "easetype", iTween.EaseType.easeInBack,
                                                 "islocal", true, "oncomplete", "HidePanel"));
        CannotClick.mInstance.Hide(0.3f);
        IsShow = false;
    }
}
