/*
 * Runs the mail scene. It loads the player's mails from the web server, builds one list row per
 * mail and slides the list, detail, send and backpack panels in and out with iTween. Every server
 * action goes through Manager.WebServer.LoadDBCode with a Hashtable and a reply callback: sending,
 * deleting, returning, collecting attachments, marriage and notices. Start wires each button
 * handler once. A row click sets CurrentEmail.currentEmail, which the reply, accept, refuse, pay
 * and delete-confirm handlers read, so a row has to be chosen first. coolDownLock and postLock
 * block repeat clicks until UnlockCoolDown clears both.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DB.Model;

/// <summary>
/// 接受和发送邮件的总控类.
/// </summary>
public class EmailSceneController : MonoBehaviour
{
	#region Fields
	/// <summary>
	/// OnDestroy empties this slot's storage when the scene object is destroyed.
	/// </summary>
	public StorageSlot sendSlot;//存储待发送物品的物品栏
	public GameObject emailPanel;//邮件列表所在面板
	public GameObject detialPanel;//邮件详细信息所在面板
	public GameObject sendPanel;//邮件发送面板
	public GameObject deletePanel;//确认删除邮件（该邮件有附件）所在面板
	public GameObject backPackPanel;//用户背包所在面板
	public GameObject friendListPanel;//用户好友列表所在面板
	public GameObject payTipsPanel;
	public GameObject btn_SystemEmail;//系统邮件的预制件
	public GameObject btn_UserEmail;//玩家邮件的预制件
	public GameObject btn_DeleteConfirm;//确认删除邮件（该邮件有附件）的按钮
	public GameObject btn_DeleteCancel;//取消删除邮件（该邮件有附件）的按钮
	public GameObject btn_Reply;//回复
	public GameObject btn_Send;//发送邮件的按钮
	public GameObject btn_FriendList;//好友列表的按钮
	public GameObject btn_UserFriendItem;//好友列表里每一项的预制件
	public GameObject btn_Return;//从邮件详细信息面板切换到邮件列表面板的按钮
	public GameObject btn_AddFriend;//添加好友的按钮
	public GameObject btn_Accept;//接受好友请求的按钮
	public GameObject btn_Refuse;//拒绝好友请求的按钮
	public GameObject btn_Pay;//收钱领取邮件内物品的按钮

	/// <summary>
	/// Rows are children placed by hand rather than by a grid layout: row n sits at local y = -55 *
	/// n. The delete and return paths rely on this spacing to close gaps.
	/// </summary>
	public GameObject grid_Email;//邮件列表
	public GameObject grid_Friend;//好友列表

	public GameObject checkEmail;
	public GameObject cbo_EmailList;
	public GameObject cbo_NotRead;
	public GameObject cbo_HasRead;
	public UIButton btn_WriteEmail;
	public UIScrollBar emailListScollBar;
	/// <summary>
	/// Set by the friend-list button; Update reads it on mouse release to decide whether to hide
	/// the friend panel.
	/// </summary>
	bool isFriendListShow = false;//好友列表是否显示
	/// <summary>
	/// Set by any friend row's drag handler and cleared on every mouse release in Update, so it
	/// only spans one press.
	/// </summary>
	bool isDrag = false;//用户列表是否正在拖拽
	/// <summary>
	/// Together with sendTime this admits one send at a time. SendEmail's early exits and its reply
	/// callback reset both.
	/// </summary>
	bool isSendEmail = false;//邮件是否正在发送

	/// <summary>
	/// Incremented when a send starts; the click handler only proceeds while it is below 1.
	/// </summary>
	private int sendTime = 0;//点击发送后进入发送动作的次数（其实只允许一次）
	public SendPanelClass sendDetial;//邮件发送面板脚本

	DetialPanelClass emailDetail;//收到的邮件详细信息面板脚本

	/// <summary>
	/// Update enables the Send button only while this is true and all three empty-flags are false.
	/// </summary>
	private bool canSend = true;//条件列表：发送按下后会变为false

	/// <summary>
	/// These three flags are recomputed every frame in Update from the send panel's text fields.
	/// </summary>
	private bool isTitleEmpty = true;//邮件标题是否为空
	private bool isAddresserEmpty = true;//邮件收件人是否为空
	private bool isContentEmpty = true;//邮件内容是否为空

	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened controller.
	/// </summary>
	public static EmailSceneController mInstance;//静态实例

	/// <summary>
	/// Set by the delete and pay clicks and cleared only by UnlockCoolDown. While set, further
	/// delete and pay clicks are ignored.
	/// </summary>
	private bool coolDownLock = false;
	/// <summary>
	/// Set when a collect or return request starts and cleared by UnlockPostCoolDown. That method
	/// is reached only through UnlockCoolDown.
	/// </summary>
	private bool postLock = false;
	#endregion

	void Awake()
	{
		mInstance = this;
	}

	/// <summary>
	/// Static, so it keeps its value across scene loads. When true, Start opens the send panel with
	/// the recipient prefilled instead of the list.
	/// </summary>
	public static bool comeFromOtherScene = false;

	/// <summary>
	/// 销毁时清除存在发送物品栏的由于转职装备而装备好的物品信息
	/// </summary>
	void OnDestroy()
	{
		sendSlot.storage.Clear();
	}

	/// <summary>
	/// The order matters here. CheckEmail starts the asynchronous fetch before sendDetial and
	/// emailDetail are cached, and every handler below captures fields that are read only when
	/// clicked.
	/// </summary>
	void Start()
	{
		UpButtonsController.hasNewEmail = false;
		BackpackController.CheckMOrderPost();
		//显示界面背景
		BackgroundController.ShowBackground();
		//隐藏回复按钮
		btn_Reply.GetComponent<BoxCollider>().enabled = false;
        //高亮选中列表模式
		 ChangeColor(cbo_EmailList);
		 //检查邮件
		 if (comeFromOtherScene == false)
		 {
			 ShowEmailListPanel();
		 }
		 else
		 {
			 ShowSendPanel();
			 // The component is fetched directly because sendDetial is not assigned until a few
			 // lines later.
			 sendPanel.GetComponent<SendPanelClass>().addresser.text = SingleCurrentButton.currentPlayerNickname;
		 }
		 // Runs for both entry paths, so the list is loaded even when the scene opens on the send
		 // panel.
		 CheckEmail();
		 //获取发送面板和详细面板脚本
		 sendDetial = sendPanel.GetComponent<SendPanelClass>();
		  emailDetail = detialPanel.GetComponent<DetialPanelClass>();
        GameObject go = btn_WriteEmail.transform.gameObject;
        // The send handler rejects anything that does not parse as a non-negative int, so both
        // price fields start at "0".
        sendDetial.diamondPay.text = "0";
        sendDetial.shellPay.text = "0";
		//如果点击写邮件按钮，显示邮件发送面板
		UIEventListener.Get(go).onClick += delegate(GameObject onClick)
		{
			ShowSendPanel();
		};
		//如果点击检查邮件按钮，刷新邮件列表
		UIEventListener.Get(checkEmail).onClick+=delegate(GameObject obj)
		{ 
			// The child count is cached first. Destroy is deferred to the end of the frame, so
			// indices stay valid during the loop, and the old rows are gone before CheckEmail's
			// reply adds new ones.
			for(int i=0,length=grid_Email.transform.childCount;i<length;i++)
			{
				Destroy(grid_Email.transform.GetChild(i).gameObject);
			}
			CheckEmail();
		};
		UIEventListener.Get(cbo_EmailList).onClick += delegate(GameObject obj)
		{
			ShowAllEmail();
		};
		//如果点击未读列表按钮，显示所有未读邮件
		UIEventListener.Get(cbo_NotRead).onClick += delegate(GameObject obj)
		{
			ShowNotRead();
		};
		//如果点击已读列表按钮，显示所有已读邮件
		UIEventListener.Get(cbo_HasRead).onClick += delegate(GameObject obj)
		{
			ShowHasRead();
		};
		//如果确认删除该有附件邮件，直接删除，返回物品至背包邮件接收物品栏
		//并且直接发一条确认收到的记录至服务器数据库
		UIEventListener.Get(btn_DeleteConfirm).onClick += delegate(GameObject ob)
		{
			// ReturnEmail is guarded by postLock and releases the locks through the delete panel's
			// slide-out callback.
			ReturnEmail(CurrentEmail.currentEmail);//退还邮件内的物品到背包
		};
		//取消删除邮件，返回邮件列表
		UIEventListener.Get(btn_DeleteCancel).onClick += delegate(GameObject ob)
		{
			// Cancelling slides the panel back off-screen. Its oncomplete calls UnlockCoolDown,
			// which releases the coolDownLock taken by the row's delete click and hides the click
			// blocker.
			iTween.MoveTo(deletePanel, iTween.Hash("y",500,"time",0.2f, "easetype",iTween.EaseType.linear,"islocal",true,"oncomplete","UnlockCoolDown","oncompletetarget",this.gameObject));
		};
		//如果是用户邮件，接通回复按钮事件
		UIEventListener.Get(btn_Reply).onClick += delegate(GameObject ob)
		{
			//切换到发送面板，并且将收件人地址、标题直接加上去
			ShowSendPanel();
			// Uses the sender's nickname stored on the row, not the detail panel's label.
			sendDetial.addresser.text = CurrentEmail.currentEmail.nickname;
			sendDetial.title.text = "RE:" + CurrentEmail.currentEmail.title.text;
		};
		//发送邮件
		UIEventListener.Get(btn_Send).onClick += delegate(GameObject ob)
		{
            // Both price fields must parse as ints and be zero or more. For example, "-3" or "abc"
            // in either field resets both to "0", shows a tip, and returns before the send lock is
            // touched.
            int i1 = 0;
            int i2 = 0;
            if (!int.TryParse(sendDetial.diamondPay.text, out i1) || !int.TryParse(sendDetial.shellPay.text, out i2) || i1 < 0 || i2 < 0)
            {
                sendDetial.diamondPay.text = "0";
                sendDetial.shellPay.text = "0";
                TextTip.mInstance.Show("输入参数不合规范!");
                return;
            }
			print(isSendEmail + "   " + sendTime);
			// The collider on btn_Send is disabled and its sprite greyed at the moment the send
			// starts.
			if(!isSendEmail && sendTime<1)
			{
				print("i am in");
				sendTime++;
				isSendEmail = true;
				btn_Send.GetComponent<BoxCollider>().enabled = false;
				btn_Send.GetComponentInChildren<UISlicedSprite>().color = Color.gray;
				SendEmail();
			}
		};
		UIEventListener.Get(btn_FriendList).onClick += delegate(GameObject ob)
		{
			ShowFriend();
			isFriendListShow = true;
		};
		//如果点击返回按钮，从详细信息界面至三种信息列表的界面，并且要判断它属于什么信息
		UIEventListener.Get(btn_Return).onClick += delegate(GameObject ob)
		{	
			ShowEmailListPanel();
		};
		//添加好友申请并且通过邮件发送
		UIEventListener.Get(btn_AddFriend).onClick += delegate(GameObject ob)
		{
			// The target ID comes from emailDetail.addresserID, which ShowEmail fills from the
			// mail's "EF" value.
			ContactHelper.AddFriend(Manager.Player.ID,emailDetail.addresserID);
		};

		//接受好友请求
		UIEventListener.Get(btn_Accept).onClick += delegate(GameObject ob)
		{
			// Dispatches on the current mail's type. The accept and refuse buttons are hidden
			// afterwards whatever the type was.
			if (CurrentEmail.currentEmail.emailType == EmailType.AddFriend)
				AddFriend();
			else if (CurrentEmail.currentEmail.emailType == EmailType.Marry)
				Marry();
			btn_Accept.SetActive(false);
			btn_Refuse.SetActive(false);
		};

		//拒绝好友请求
		UIEventListener.Get(btn_Refuse).onClick += delegate(GameObject ob)
		{
			// Only marry mails are deleted. SendRefuseMarryEmail is then sent to the current
			// mail's sender for any type.
			if (CurrentEmail.currentEmail.emailType == EmailType.Marry)
				DeleteEmail(CurrentEmail.currentEmail);
			btn_Accept.SetActive(false);
			btn_Refuse.SetActive(false);
			SendRefuseMarryEmail();
		};

		//领取邮件内物品
		UIEventListener.Get(btn_Pay).onClick += delegate(GameObject ob)
		{
			// The lock taken here is released by UnlockCoolDown: on the server reply, on
			// cancelling the pay tip, or after a delete.
			if (coolDownLock)
				return;
			coolDownLock = true;
			PayForEmail();
		};
        WaitRota.mInstance.Hide();
	}

	/// <summary>
	/// Reads the prices that ShowEmail put into the detail panel. If either is positive, a
	/// confirmation tip is shown first; otherwise the request is posted at once. Example: PD "5"
	/// and PS "0" give d = 5, so the tip shows diamond 5 and shell 0.
	/// </summary>
	void PayForEmail()
	{
		int d = int.Parse(emailDetail.diamondPay.text);
		int g = int.Parse(emailDetail.shellPay.text);
		if (d > 0 || g > 0)
		{
			var tip = payTipsPanel.GetComponent<PayTipClass>();
			tip.Show(new Vector3(0,0,-60));
			tip.shell.text = g.ToString();
			tip.diamond.text = d.ToString();
			// The handlers are assigned with "=" rather than "+=", so reopening the tip replaces
			// the previous delegates instead of stacking them.
			UIEventListener.Get(tip.cancel).onClick = delegate (GameObject obj)
				{
					iTween.MoveTo(payTipsPanel, iTween.Hash("y", 500, "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "islocal", true,"oncomplete","UnlockCoolDown","oncompletetarget",this.gameObject));
				};
			UIEventListener.Get(tip.confirm).onClick = delegate (GameObject obj)
			{
				// The post is made before the slide-out starts. postLock is released by the
				// UnlockCoolDown that runs on the server reply.
				PostRecieveEmailAttachment();
				iTween.MoveTo(payTipsPanel, iTween.Hash("y", 500, "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
			};
		}
		else PostRecieveEmailAttachment();
	}

	void UnlockPostCoolDown()
	{
		postLock = false;
	}

	/// <summary>
	/// Skips the call while an earlier collect or return request is still waiting for its reply.
	/// </summary>
	void PostRecieveEmailAttachment()
	{
		if (postLock)
			return;
		postLock = true;
		Manager.TaskManager.Trigger(0,CurrentEmail.currentEmail.storageItem.colorID.ToString(),20);
		// Before the request, the backpack storage is refilled from a list chosen by storage_Type:
		// 0 uses the equipment list, 1 and 2 the stone list, and other values do nothing.
		switch(BackpackShow.mInstance.storage_Type)
		{
			case 0:
				BackpackShow.mInstance.storage_Backpack_Equip.AutoAddItems(ItemsInfo.items_Equipment);
				break;
			case 1:
			case 2:
				BackpackShow.mInstance.storage_Backpack_Equip.AutoAddItems(ItemsInfo.items_Stone);
				break;
			default: break;
		}
		//得到领取的物品
		Hashtable htable = new Hashtable();
		htable.Add("EI",CurrentEmail.currentEmail.emailID);
		// A positive reply is the new item ID. "0" means the player lacks currency and "-1" means
		// the item is gone.
		Manager.WebServer.LoadDBCode("Player","RecieveEmailAttachment",htable,val=>
			{
				//领取成功，就把走失的物品放回原本默认的那个物品栏里面去！
				//然后将邮件物品报文发送给发送者，告诉它其物品已经成功领取
				print(val);
				if (int.Parse(val) > 0)
				{
					CurrentEmail.currentEmail.hasAttachment = false;//附件已领取
					// The local item takes the server-assigned ID before it is added to the
					// player's items.
					CurrentEmail.currentEmail.storageItem.ID = int.Parse(val);

					ItemsInfo.mInstance.AutoAdd(CurrentEmail.currentEmail.storageItem);//放到邮件的物品接收栏

					int gold = 0;
					// The costs are negated so that UpdateAttributes subtracts them. For example,
					// PD "5" gives diamond = -5. They are read here because InitDetailPanel later
					// resets both fields to "0".
					int diamond = -1 * int.Parse(emailDetail.diamondPay.text);
					int shell = -1 * int.Parse(emailDetail.shellPay.text);
					BaseAttributes.UpdateAttributes(gold, diamond, shell, 0, false);//添加金钱
					PhotonChatNetwork.SyncMoney(gold, diamond, shell, CurrentEmail.currentEmail.nickname);
					//队列信息合并成一个判定条件
					if (CurrentEmail.currentEmail.marryType == 0)
					{
						Hashtable hst = new Hashtable();
						hst.Add("PI", Manager.Player.ID);
						hst.Add("ET", CurrentEmail.currentEmail.nickname);
						hst.Add("TYP", 1);
						hst.Add("T", "[" + MLocalization.instance.LocalizeByValue("附件收取结果") + "]");
						hst.Add("C", Manager.Player.NeckName + MLocalization.instance.LocalizeByValue(" 已收取你的邮件，下次登录时支付货币进入账户！"));
						hst.Add("A", string.Empty);
						hst.Add("PS", "0");
						hst.Add("PD", "0");
						// This resets the price fields and slides the detail panel out before the
						// notice is posted.
						InitDetailPanel(true);
						Manager.WebServer.LoadDBCode("Player", "SendEmail", hst, valu =>
						{
							print(valu);
							// A reply containing a comma counts as success, and its first field is
							// the new mail ID that is broadcast to the recipient.
							if (valu.Contains(","))
							{
								string[] p = valu.Split(',');
								int e_ID = int.Parse(p[0]);
								PhotonChatNetwork.NewEmail(e_ID);
							}
						});
					}
					TextTip.mInstance.Show("物品已进入你的背包");
					//先让收物品的按钮禁用！
					btn_Pay.GetComponent<Collider>().enabled = false;
					btn_Pay.transform.FindChild("Background").GetComponent<UISprite>().color = Color.gray;
					InitDetailPanel(false);

				}
				else if (val == "0")
				{
					TextTip.mInstance.Show("你的货币不足!");
				}
				else if (val == "-1")
				{
					TextTip.mInstance.Show("物品不存在!");
				}
				// Runs after every reply, success or not, and releases both coolDownLock and
				// postLock.
				UnlockCoolDown();
			});
	}

	/// <summary>
	/// Called from Accept on marry mails. The target is the mail's sender ID from the detail panel
	/// and the ring kind comes from the mail's marryType.
	/// </summary>
	void Marry()
	{
		Hashtable htable = new Hashtable();
		htable.Add("PI", Manager.Player.ID);
		htable.Add("FPI", emailDetail.addresserID);
		htable.Add("MT", CurrentEmail.currentEmail.marryType);
		htable.Add("EI", CurrentEmail.currentEmail.emailID);
		Manager.WebServer.LoadDBCode("Player", "Marry", htable, val =>
		{
			// "0" means the other side already has a partner; any other reply is parsed as a JSON
			// array whose first entry holds the ring and player IDs.
			if (val != "0")
			{
				Dictionary<string, object>[] data = AnalysisJson.GetArrayData(val);
				string mwi = data[0]["MWI"].ToString();
				string mri = data[0]["MRI"].ToString();
				string fwi = data[0]["FWI"].ToString();
				string fri = data[0]["FRI"].ToString();
				string fi = data[0]["FI"].ToString();
				string mi = data[0]["MI"].ToString();
				string w = data[0]["W"].ToString();
				string r = data[0]["R"].ToString();
				int iMwi = int.Parse(mwi);
				int iMri = int.Parse(mri);
				int iFwi = int.Parse(fwi);
				int iFri = int.Parse(fri);
				int iFi = int.Parse(fi);
				int iW = int.Parse(w);
				int iR = int.Parse(r);
				// The two rings are added to this player's items first; the two SyncBag calls then
				// send matching items to the partner, identified by the "FI" value.
				ItemsInfo.mInstance.AutoAddByID(iMwi, iW, 1, 0);//由于戒指物品只是展示用物品，并不受玩家操作，因此放在系统背包里就可以
				ItemsInfo.mInstance.AutoAddByID(iMri, iR, 1, 1);
				//通知双方增加物品
				PhotonChatNetwork.SyncBag(iFi, iFwi, iW, 0, 1, 7, 0);
				PhotonChatNetwork.SyncBag(iFi, iFri, iR, 1, 1, -5, 0);
				PhotonChatNetwork.Marry(Manager.Player.ID, iFi, CurrentEmail.currentEmail.marryType, true);
				TextTip.mInstance.Show("[FFFF00]" + MLocalization.instance.LocalizeByValue("获得新物品,注意查收!") + "[-]");
				// The partner is recorded locally from the mail's sender ID. System rows then hide
				// accept and refuse while Partner is nonzero.
				Manager.Player.Partner = emailDetail.addresserID;
			}
			else
			{
				TextTip.mInstance.Show("对方已经有伴侣了");
			}
		});
	}

	/// <summary>
	/// Refuses to send if the detail panel's sender name equals the player's own nickname.
	/// Otherwise it posts a type 3 mail and, on a comma reply, notifies the recipient.
	/// </summary>
	void SendAddFriendEmail()
	{
		Hashtable ht = new Hashtable();
		if (emailDetail.addresser.text == Manager.Player.NeckName)
		{
			TextTip.mInstance.Show("不能向自己发送好友申请!");
			return;
		}
		ht.Add("PI", Manager.Player.ID);
		ht.Add("ET", emailDetail.addresser.text);
		ht.Add("T", "[" + MLocalization.instance.LocalizeByValue("好友申请") + "]");
		ht.Add("TYP", 3);
		ht.Add("C", Manager.Player.NeckName + " " + MLocalization.instance.LocalizeByValue("请求添加你为好友，是否同意？"));
		ht.Add("PS", 0);
		ht.Add("PD", 0);
		ht.Add("A", string.Empty);
		Manager.WebServer.LoadDBCode("Player", "SendEmail", ht, val =>
		{
			//发送完毕之后要做的事情:检查发送结果，如果成功，通知收件人，
			//否则返回错误提示
			if (val.Contains(","))
			{
				string[] reTurnMessage = val.Split(',');
				PhotonChatNetwork.NewEmail(int.Parse(reTurnMessage[0]));
				TextTip.mInstance.Show("发送好友申请给:", emailDetail.addresser.text);
			}
		});
	}

    /// <summary>
    /// Shorthand for localizing a string, used by the static mail builders.
    /// </summary>
    private static string Local(string val)
    {
        return MLocalization.instance.LocalizeByValue(val);
    }

	/// <summary>
	/// Static, so it can be called without a scene instance. It posts a type 1 notice to the named
	/// player and notifies them only on a comma reply.
	/// </summary>
	public static void SendSociatyKickedEmail(string nickname,string sociatyName)
	{
		Hashtable hst = new Hashtable();
		hst.Add("PI",Manager.Player.ID);
		hst.Add("ET",nickname);
        hst.Add("T", "[" + Local("公会") + "]");
		hst.Add("TYP",1);
        hst.Add("C", Local("您已被移出公会") + "<<" + sociatyName + ">>!");
		hst.Add("PS",0);
		hst.Add("PD",0);
		hst.Add("A",string.Empty);
		Manager.WebServer.LoadDBCode("Player", "SendEmail", hst, val =>
			{
				if (val.Contains(","))
				{
					string[] p = val.Split(',');
					int e_ID = int.Parse(p[0]);
					PhotonChatNetwork.NewEmail(e_ID);
				}
			});
	}

    /// <summary>
    /// 发送求婚邮件
    /// </summary>
    /// <param name="nickname">昵称</param>
    /// <param name="content">宣言</param>
    /// <param name="marryType">求婚类型</param>
    /// <param name="goldCost">金币消耗</param>
    /// <param name="diamondCost">钻石消耗</param>
    public static void SendMarryEmail(string nickname, string content, int marryType, int goldCost, int diamondCost)
	{
		Hashtable hst = new Hashtable();
		if (Manager.Player.NeckName == nickname)
		{
			TextTip.mInstance.Show("求婚不能以自己为目标!");
			return;
		}
		hst.Add("PI",Manager.Player.ID);
		hst.Add("ET",nickname);
		hst.Add("T","[" + Local("求婚") + "]");
		string strM = string.Empty;
		// Types 1 to 4 pick a localized label for the proposal kind. Any other value leaves the
		// label empty, but the mail is still sent.
		switch(marryType)
		{
			case 1:
				strM = MLocalization.instance.LocalizeByValue("朴实求婚");break;
			case 2:
				strM = MLocalization.instance.LocalizeByValue("华丽求婚");break;
			case 3:
				strM = MLocalization.instance.LocalizeByValue("贵族求婚");break;
			case 4:
				strM = MLocalization.instance.LocalizeByValue("皇室求婚");break;
			default:break;
		}
		hst.Add("C", "<<" + Manager.Player.NeckName + ">>" + MLocalization.instance.LocalizeByValue("向你发起")+strM+MLocalization.instance.LocalizeByValue("求婚,ta的爱情宣言是[FF66FF]") + content + MLocalization.instance.LocalizeByValue("[-],是否同意?如果结婚成功,奖励将自动发放到背包!"));
		hst.Add("PS",0);
		hst.Add("PD",0);
		hst.Add("A",string.Empty);
		hst.Add("MT",marryType);
		hst.Add("TYP",4);

		Manager.WebServer.LoadDBCode("Player","SendEmail",hst,val=>
			{
				if(val.Contains(","))
				{
					// The costs are deducted locally only after the server accepts the mail, so a
					// rejected proposal charges nothing here.
					BaseAttributes.UpdateAttributes(-1 * goldCost, -1 * diamondCost, 0, 0, false);//减少求婚所需的金币
					string[] p = val.Split(',');
					int e_ID = int.Parse(p[0]);
					PhotonChatNetwork.NewEmail(e_ID);
					TextTip.mInstance.Show(MLocalization.instance.LocalizeByValue("发送求婚申请给:") + nickname);
				}
				else if(val == "-3")
				{
					TextTip.mInstance.Show("求婚所需货币不足!");
				}
				else if(val == "-2")
				{
					TextTip.mInstance.Show("你已经有伴侣了!");
				}
				else if(val == "-4")
				{
					TextTip.mInstance.Show("对方已经有伴侣!");
				}
			});
	}

	/// <summary>
	/// Only resets the contact list so it reloads; the acceptance itself is not posted from here.
	/// </summary>
	void AddFriend()
	{
		ContactController.My.Reset();
	}
	/// <summary>
	/// 显示邮件列表.
	/// </summary>
	void ShowEmailListPanel()
	{
		btn_Return.SetActive(false);
		//显示邮件列表面板所在邮件列表面板
		iTween.MoveTo(emailPanel, iTween.Hash("x", 0f, "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
		//邮件发送面板退出至屏幕外左侧
		iTween.MoveTo(sendPanel, iTween.Hash("x", -1000f, "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
		iTween.MoveTo(backPackPanel, iTween.Hash("x",1000, "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
	}



	/// <summary>
	/// 显示邮件发送面板.
	/// </summary>
	void ShowSendPanel()
	{
		btn_Return.SetActive(true);
		//邮件面板退出至屏幕外左侧
		iTween.MoveTo(emailPanel, iTween.Hash("x", -1000f, "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
		//邮件详细面板退出至屏幕外右侧
		iTween.MoveTo(detialPanel, iTween.Hash("x", 1000f, "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
		//邮件发送面板退至屏幕正中间
		iTween.MoveTo(sendPanel, iTween.Hash("x", 0f, "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
		iTween.MoveTo(backPackPanel, iTween.Hash("x",0, "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
	}

	/// <summary>
	/// Sent to the sender of CurrentEmail.currentEmail, so a row must have been opened first.
	/// </summary>
	public void SendRefuseMarryEmail()
	{
		Hashtable hosy = new Hashtable();
		hosy.Add("PI",Manager.Player.ID);
		hosy.Add("ET",CurrentEmail.currentEmail.nickname);
		hosy.Add("T","[求婚]求婚被拒绝");
		hosy.Add("TYP",1);
		hosy.Add("C","你的求婚申请被" + Manager.Player.NeckName + "拒绝");
		hosy.Add("PS","0");
		hosy.Add("PD","0");
		hosy.Add("A",string.Empty);
		Manager.WebServer.LoadDBCode("Player","SendEmail",hosy,val=>
			{
				if(val.Contains(","))
				{
					string[] p = val.Split(',');
					int e_ID = int.Parse(p[0]);
					PhotonChatNetwork.NewEmail(e_ID);
				}
			});
	}
	
	/// <summary>
	/// 发送邮件.
	/// </summary>
	void SendEmail()
	{
		SendPanelClass sendDetial1 = sendDetial;
		if (Manager.Player.NeckName == sendDetial1.addresser.text)
		{
			TextTip.mInstance.Show("不能向自己发送邮件");
			isSendEmail = false;
			sendTime = 0;
			return;
		}
		if (Manager.FilterManager.ContainIllegalString(sendDetial1.title.text) || Manager.FilterManager.ContainIllegalString(sendDetial1.content.text))
		{
			TextTip.mInstance.Show("非法字符!");
			isSendEmail = false;
			sendTime = 0;
			return;
		}
		// Only the first slot of the send storage is sent. A null item means no attachment.
		StorageItem item = BackpackShow.copy_storage_Email_Send.items[0];
		if (item != null && item.eType == EquipmentType.WeddingRing)
		{
			TextTip.mInstance.Show("不能发送此物品!");
			isSendEmail = false;
			sendTime = 0;
			return;
		}
		Hashtable ht = new Hashtable();
		ht.Add("PI",Manager.Player.ID);
		ht.Add("ET", sendDetial1.addresser.text);
		ht.Add("T",sendDetial1.title.text);
		ht.Add("TYP",2);
		ht.Add("C",sendDetial1.content.text);
		// Empty price text falls back to 0, though the click handler has already required
		// parseable values.
		if (sendDetial1.shellPay.text.Length > 0)ht.Add("PS", sendDetial1.shellPay.text);
		else ht.Add("PS", 0);
		if (sendDetial1.diamondPay.text.Length > 0)ht.Add("PD", sendDetial1.diamondPay.text);
		else ht.Add("PD", 0);
		if (item != null)
		{
			// The attachment is packed as type&eType&ID&count&ID_type. ShowEmail splits the same
			// '&' format and reads indices 1 to 4.
			string attachments = (int)item.type + "&" + (int)item.eType + "&" + item.ID + "&" + item.count + "&" + item.ID_type;
			ht.Add("A", attachments);
		}
		else ht.Add("A", string.Empty);
		Manager.WebServer.LoadDBCode("Player", "SendEmail", ht, val =>
		{
			//发送完毕之后要做的事情:检查发送结果，如果成功，通知收件人，
			//否则返回错误提示
			if (val.Contains(","))
			{
				string[] reTurnMessage = val.Split(',');
				PhotonChatNetwork.NewEmail(int.Parse(reTurnMessage[0]));
				TextTip.mInstance.Show("发送成功");
				// On success the attachment slot and the form are cleared, so the item is not
				// offered again.
				BackpackShow.copy_storage_Email_Send.ClearAllData();
				InitSendPanel();
			}
			else if (val == "-1")
			{
				TextTip.mInstance.Show("角色不存在");
			}
			// Runs for every reply, so a failed send also frees the send lock.
			isSendEmail = false;
			sendTime = 0;
		});
	}

	/// <summary>
	/// 发送邮件之后更新界面.
	/// </summary>
	void InitSendPanel()
	{
		sendDetial.addresser.text = string.Empty;
		sendDetial.title.text = string.Empty;
		sendDetial.content.text = string.Empty;
		sendDetial.shellPay.text = "0";
		sendDetial.diamondPay.text = "0";
	}

	/// <summary>
	/// 显示好友列表
	/// </summary>
	void ShowFriend()
	{
		// The panel is reset to zero height and then scaled up over 0.2 s to give the pop-open
		// effect.
		friendListPanel.transform.localPosition = new Vector3(-200, 90, -2);
		friendListPanel.transform.localScale=new Vector3(1,0,1);
		iTween.ScaleTo(friendListPanel,iTween.Hash("y",1f,"time",0.2f,"easetype",iTween.EaseType.easeOutBack,"islocal",true));
		// Rows are built only while the grid is empty, so later openings reuse the first set and
		// pick up no new friends.
		if (grid_Friend.transform.childCount == 0)
		{
			List<Dictionary<string, object>> users = ContactController.Friends;
			for (int i = 0; i < users.Count; i++)
			{
				GameObject btn_Test = Instantiate(btn_UserFriendItem) as GameObject;
				btn_Test.transform.parent = grid_Friend.transform;
				btn_Test.transform.parent.parent.localPosition = new Vector3(0, 0, -2);
				btn_Test.transform.localScale = new Vector3(1, 1, 1);
				btn_Test.transform.localPosition = new Vector3(0, 0, 0);//Vector3在这儿并不是世界坐标系，而是局部坐标系
				UILabel username = btn_Test.GetComponentInChildren<UILabel>();
				username.text = users[i]["NN"].ToString();
				// The "UL" value picks the label colour through GetUserLevelColor.
				username.color = GetUserLevelColor(int.Parse(users[i]["UL"].ToString()));
				UIEventListener.Get(btn_Test).onDrag += delegate(GameObject obj, Vector2 v2)
				{
					// Marks this press as a drag so that Update leaves the panel open when the
					// mouse is released.
					isDrag = true;
				};
				UIEventListener.Get(btn_Test).onClick += delegate(GameObject obj)
				{
					// Clicking a friend only fills the recipient field; Update then re-evaluates
					// the Send button.
					sendDetial.addresser.text = username.text;
				};
			}
			grid_Friend.GetComponent<UIGrid>().Reposition();
		}
	}

	/// <summary>
	/// The thresholds are strict, so each band's lower edge falls into the band below. For example,
	/// 50 fails &gt; 50 and passes &gt; 40, giving purple (153,50,204); 11 gives yellow; 10 or less
	/// gives grey.
	/// </summary>
	Color GetUserLevelColor(int userLevel)
	{
		if (userLevel > 50)
		{
			return new Color32(255, 20, 147, 255);
		}
		if (userLevel > 40)
		{
			return new Color32(153, 50, 204, 255);
		}
		if (userLevel > 30)
		{
			return new Color32(255, 69, 0, 255);
		}
		if (userLevel > 20)
		{
			return new Color32(255, 215, 0, 255);
		}
		if (userLevel > 10)
		{
			return Color.yellow;
		}
		return Color.grey;
	}
	/// <summary>
	/// 无条件确认删除该封邮件（此邮件有附件）
	/// </summary>
	/// <param name="mail">邮件</param>
	void ReturnEmail(UserEmailItem mail)
	{
		if (postLock)
			return;
		postLock = true;
		float mailPos = mail.gameObject.transform.localPosition.y;
		Hashtable ht = new Hashtable();
		ht.Add("PI",Manager.Player.ID);
		ht.Add("EI",mail.emailID);
		// The item's time and level come from mail.storageItem, which ShowEmail builds when the
		// mail is opened.
		ht.Add("ET",mail.storageItem.EffectiveTime);
		ht.Add("IL",mail.storageItem.level);
		Manager.WebServer.LoadDBCode("Player","ReturnEmail",ht,val=>
		{
			if(val == "-1")
			{
				TextTip.mInstance.Show("邮件不存在!");
				return;
			}
			else
			{
				// A success reply holds seven comma-separated ints. They are passed to SyncBag for
				// the original sender, whose ID is the fifth field.
				string[] p = val.Split(',');
				int itemID = int.Parse(p[0]);
				int typeID = int.Parse(p[1]);
				int count = int.Parse(p[2]);
				int storageType = int.Parse(p[3]);
				int sendID = int.Parse(p[4]);
				int et = int.Parse(p[5]);
				int l = int.Parse(p[6]);
				//将物品退还给发送者，并通知发送者
				PhotonChatNetwork.SyncBag(sendID,itemID,typeID,storageType,count,et,l);
				PhotonChatNetwork.NewEmail(sendID);
				//改变界面样式~
				iTween.MoveTo(detialPanel, iTween.Hash("x", 1000, "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));
				//删除对象
				Destroy(mail.gameObject);//删除对象
				//后台的所有邮件往上移动55,匹配NGUI中的苦量大小，也可以使用Grid了！
				for (int i = 0; i < grid_Email.transform.childCount; i ++)
				{
					Transform child = grid_Email.transform.GetChild(i);
					if (child.localPosition.y < mailPos)
					{
						iTween.MoveTo(child.gameObject,iTween.Hash("y",child.localPosition.y + 55,"time",0.5f,"easetype",iTween.EaseType.easeOutSine,"islocal",true));
					}
				}
				// The delete panel leaves after a 0.2 s delay, and its oncomplete calls
				// UnlockCoolDown to free both locks.
				iTween.MoveTo(deletePanel, iTween.Hash("y",500,"time",0.2f,"delay",0.2f, "easetype",iTween.EaseType.linear,"islocal",true,"oncomplete","UnlockCoolDown","oncompletetarget",this.gameObject));
			}
		});
	}
	/// <summary>
	/// 删除该封邮件
	/// </summary>
	/// <param name="mail">邮件</param>
	void DeleteEmail(UserEmailItem mail)
	{
		iTween.MoveTo(detialPanel, iTween.Hash("x", 1000, "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));
		float mailPos = mail.gameObject.transform.localPosition.y;
		//向数据库发送删除邮件报文
		Hashtable ht = new Hashtable();
		ht.Add("PI",Manager.Player.ID);
		ht.Add("EI",mail.emailID);
		Manager.WebServer.LoadDBCode("Player","DeleteEmail",ht,val=>
		{
			// Only the reply "1" removes the row, closes the gap and unlocks; any other reply
			// leaves the row in place.
			if(val == "1")
			{
				Destroy(mail.gameObject);
				for (int i = 0; i < grid_Email.transform.childCount; i ++)
				{
					Transform child = grid_Email.transform.GetChild(i);
					if (child.localPosition.y < mailPos)
					{
						iTween.MoveTo(child.gameObject,iTween.Hash("y",child.localPosition.y + 55,"time",0.5f,"easetype",iTween.EaseType.easeOutSine,"islocal",true));
					}
				}
				UnlockCoolDown();
			}
		});
	}

	/// <summary>
	/// Shows rows whose IsNew is false and hides the rest, clearing the unread marker on the ones
	/// shown.
	/// </summary>
	void ShowHasRead()
	{
		ChangeColor(cbo_HasRead);
		for (int i = 0, length = grid_Email.transform.childCount; i < length; i++)
		{
			UserEmailItem item = grid_Email.transform.GetChild(i).GetComponent<UserEmailItem>();
			if (item.IsNew == false)
			{
				grid_Email.transform.GetChild(i).gameObject.SetActive(true);
				item.newEmail.SetActive(false);
			}
			else
				grid_Email.transform.GetChild(i).gameObject.SetActive(false);
		}
		// The scroll bar and the two row templates are reset so the filtered list starts at the
		// top.
		emailListScollBar.scrollValue = 0.05f;
		btn_UserEmail.transform.localPosition = new Vector3(0,0,0);
		btn_SystemEmail.transform.localPosition = new Vector3(0,0,0);
	}



	/// <summary>
	/// Shows only rows whose IsNew is true.
	/// </summary>
	void ShowNotRead()
	{
		ChangeColor(cbo_NotRead);

		for (int i = 0, length = grid_Email.transform.childCount; i < length; i++)
		{
			UserEmailItem item = grid_Email.transform.GetChild(i).GetComponent<UserEmailItem>();
			if (item.IsNew == false)
				grid_Email.transform.GetChild(i).gameObject.SetActive(false);
			else grid_Email.transform.GetChild(i).gameObject.SetActive(true);
		}
		emailListScollBar.scrollValue = 0.05f;
		btn_UserEmail.transform.localPosition = new Vector3(0,0,0);
		btn_SystemEmail.transform.localPosition = new Vector3(0,0,0);
	}

	/// <summary>
	/// Only inactive rows are touched. They are shown again, and their unread marker is cleared if
	/// they are read.
	/// </summary>
	void ShowAllEmail()
	{
		ChangeColor(cbo_EmailList);
		for (int i = 0, length = grid_Email.transform.childCount; i < length; i++)
		{
			if (grid_Email.transform.GetChild(i).gameObject.activeSelf == false)
			{
				GameObject go = grid_Email.transform.GetChild(i).gameObject;
				go.SetActive(true);
				UserEmailItem item = go.GetComponent<UserEmailItem>();
				if (item.IsNew == false)
				{
					item.newEmail.SetActive(false);
				}
			}
		}
		emailListScollBar.scrollValue = 0.05f;
		btn_UserEmail.transform.localPosition = new Vector3(0,0,0);
		btn_SystemEmail.transform.localPosition = new Vector3(0,0,0);
	}

	/// <summary>
	/// All three filter tabs are greyed and then the given one is set to white, so exactly one tab
	/// looks selected when go is one of the three.
	/// </summary>
	void ChangeColor(GameObject go)
	{
		cbo_EmailList.GetComponentInChildren<UISlicedSprite>().color = new Color32(78, 78, 78, 255);
		cbo_HasRead.GetComponentInChildren<UISlicedSprite>().color = new Color32(78, 78, 78, 255);
		cbo_NotRead.GetComponentInChildren<UISlicedSprite>().color = new Color32(78, 78, 78, 255);
		go.GetComponentInChildren<UISlicedSprite>().color = new Color32(255, 255, 255, 255);
	}

	/// <summary>
	/// 刷新邮件列表，检查自己的邮件
	/// </summary>
	void CheckEmail()
	{
        WaitRota.mInstance.Show();
		//发送数据库命令，让数据库返回你的所有邮件信息
		Hashtable ht = new Hashtable();
		ht.Add("PI",Manager.Player.ID);
		Manager.WebServer.LoadDBCode("Player", "GetEmail", ht, val =>
		{
			string json = val;

			if (json != "0")
			{
				try{
				Dictionary<string,object>[] jsdata = AnalysisJson.GetArrayData(json);
				int pos = 0;//用于记录位置（大概是用于记载本封邮件在之前那些邮件的Y轴）
				for (int i = 0; i < jsdata.Length; i++)//分析处理返回来的近期邮件数据
				{
					// Types Common, System, AddFriend and Marry each build a row. AddFriend and
					// Marry also show accept and refuse; other types build nothing.
					switch ((EmailType)(int.Parse(jsdata[i]["ET"].ToString())))
					{
						case EmailType.Common: AnalysisCommonEmail(jsdata, pos, i); break;
						case EmailType.System: AnalysisSystemEmail(jsdata, pos, i,false); break;
						case EmailType.AddFriend: AnalysisSystemEmail(jsdata, pos, i,true); break;
						case EmailType.Marry: AnalysisSystemEmail(jsdata,pos,i,true);break;
						default: break;
					}
					//一个邮件条目，55个高度单位，记录这个高度
					pos += -55;
				}
				// The templates are hidden after cloning; the clones are switched on one by one
				// above.
				btn_SystemEmail.SetActive(false);
				btn_UserEmail.SetActive(false);//避免提交邮件之前显示以给予UI错误效果
				}catch(Exception)
				{
                    TextTip.mInstance.Show("数据解析出错!");
					return;//阻止下面代码的执行
				}
			}
			WaitRota.mInstance.Hide();
		});
	}


	/// <summary>
	/// 分析系统邮件.
	/// </summary>
	/// <param name="jsdata">Jsdata.</param>
	/// <param name="pos">Position.</param>
	/// <param name="i">收到的邮件所在的顺序（在列表里的位置）</param>
	/// <param name="b">是否显示接受和拒绝按钮</param>
	void AnalysisSystemEmail(Dictionary<string, object>[] jsdata, int pos, int i,bool b)//Dict--Dictionary
	{
		//实例化，并向其添加邮件列表的元件
		GameObject EmailItem = Instantiate(btn_SystemEmail) as GameObject;
		EmailItem.transform.parent = grid_Email.transform;
		EmailItem.transform.localPosition = new Vector3(0, pos, 1);
		EmailItem.transform.localScale = new Vector3(1, 1, 1);
		EmailItem.SetActive(true);
		//获取UserEmailItem脚本实例
		UserEmailItem email = EmailItem.GetComponent<UserEmailItem>();
		//邮件和这封邮件在收件箱里的位置对应起来
		email.num = i;
		email.title.text = "[" + MLocalization.instance.LocalizeByValue("系统") + "]" + jsdata[i]["T"].ToString();
		email.emailID = int.Parse(jsdata[i]["ID"].ToString());
		email.IsNew = false;
		email.newEmail.SetActive(false);
		email.gameObject = EmailItem;
		//不在基类里显示，存储到邮件列表上
		email.emailType = (EmailType)(int.Parse(jsdata[i]["ET"].ToString()));
		email.nickname = jsdata[i]["NN"].ToString();
		email.marryType = int.Parse(jsdata[i]["MT"].ToString());
		if (jsdata[i]["A"].ToString().Length > 0)
		{
			//关于temp值为1，请参见BackpackController，那里有开启关闭该项的协议
			if (jsdata[i]["G"].ToString() != "1")
				email.hasAttachment = true;
			else
				email.hasAttachment = false;
		}
		else email.hasAttachment = false;
		//判断是否为新邮件（未阅读）
		if (jsdata[i]["RED"].ToString() == "1")
			email.IsNew = false;
		else email.IsNew = true;
		//设置该新邮件可见或不可见
		if (email.IsNew)
			email.newEmail.SetActive(true);
		else email.newEmail.SetActive(false);
		//点击该邮件后，进入该邮件参数所决定的邮件详细信息面板
		UIEventListener.Get(EmailItem).onClick += delegate(GameObject ob)
		{
			CurrentEmail.currentEmail = email;
			// ReadEmail is called only for unread mail. IsNew is set true here, and ShowEmail then
			// sets it false and hides the marker.
			if (email.IsNew)
			{
				EmailHelper.ReadEmail(email.emailID);
			}
			email.IsNew = true;
            // Accept and refuse stay hidden once the player has a partner, whatever b is.
            if(Manager.Player.Partner != 0)
            {
                btn_Accept.SetActive(false);
                btn_Refuse.SetActive(false);
            }
            else
            {
                btn_Accept.SetActive(b);
                btn_Refuse.SetActive(b);
            }

			ShowEmail(jsdata, email,1);//显示详细邮件
		};
		//删除按钮控制有/无附件时
		UIEventListener.Get(email.btn_Delete).onClick += delegate(GameObject ob)
		{
			if (coolDownLock)
				return;
			coolDownLock = true;
			CurrentEmail.currentEmail = email;
			// With a pending attachment the blocker is shown and the delete panel slides in, and
			// confirming goes to ReturnEmail. Otherwise the mail is deleted directly.
			if (email.hasAttachment)
			{
				CannotClick.mInstance.Show();
				print("Collider Show");
				iTween.MoveTo(deletePanel, iTween.Hash("y",0,"time",0.2f, "easetype",iTween.EaseType.linear,"islocal",true));
			}
			else DeleteEmail(email);
		};
	}

	/// <summary>
	/// iTween oncomplete parameters call this by name, so renaming it requires updating those
	/// strings as well.
	/// </summary>
	void UnlockCoolDown()
	{
		coolDownLock = false;
		UnlockPostCoolDown();
		CannotClick.mInstance.Hide(0f);
	}

	/// <summary>
	/// 分析普通邮件
	/// </summary>
	/// <param name="jsdata">用邮件服务器返回来的数据，解析为数组</param>
	/// <param name="pos">将其放在第几个位置，位置从0开始向下排放</param>
	/// <param name="i">是第几个邮件，用于获取正确的顺序</param>
	void AnalysisCommonEmail(Dictionary<string, object>[] jsdata, int pos, int i)
	{
		//实例化
		GameObject EmailItem = Instantiate(btn_UserEmail) as GameObject;
		EmailItem.transform.parent = grid_Email.transform;
		EmailItem.transform.localPosition = new Vector3(0, pos, 1);
		EmailItem.transform.localScale = new Vector3(1, 1, 1);
		EmailItem.SetActive(true);
		//获取基类，解析邮件属性
		UserEmailItem email = EmailItem.GetComponent<UserEmailItem>();
		email.num = i;//给邮件所在位置赋值，从而将物理分布与逻辑分布对应起来
        email.title.text = jsdata[i]["T"].ToString();
		email.emailID = int.Parse(jsdata[i]["ID"].ToString());
		email.newEmail.SetActive(false);
		email.IsNew = false;
		email.emailType = (EmailType)(int.Parse(jsdata[i]["ET"].ToString()));
		email.gameObject = EmailItem;
		email.marryType = int.Parse(jsdata[i]["MT"].ToString());
		email.nickname = jsdata[i]["NN"].ToString();
		//用邮件属性决定该邮件有无附件
		if (jsdata[i]["A"].ToString().Length > 0 && jsdata[i]["G"].ToString() == "0")
			email.hasAttachment = true;
		//用邮件属性决定是新的邮件（设定邮件的状态）
		if (jsdata[i]["RED"].ToString() == "1")
			email.IsNew = false;
		else email.IsNew = true;
		//在邮件列表里显示出新的邮件
		if (email.IsNew)
			email.newEmail.SetActive(true);
		else email.newEmail.SetActive(false);
		//显示邮件详情面板
		UIEventListener.Get(EmailItem).onClick += delegate(GameObject ob)
		{
			CurrentEmail.currentEmail = email;
			// ReadEmail is called on every click, read or not.
			EmailHelper.ReadEmail(email.emailID);
			//由于只有系统邮件之中才含有该选项，因此在这直接隐藏掉
			btn_Accept.SetActive(false);
			btn_Refuse.SetActive(false);
			ShowEmail(jsdata, email,0);
		};
		//删除邮件的选项，一经选择便会查询该邮件是否含有附件，含有则要求确认删除该封邮件
		UIEventListener.Get(email.btn_Delete).onClick += delegate(GameObject ob)
		{
			if (coolDownLock)
				return;
			coolDownLock = true;
			CurrentEmail.currentEmail = email;
			// Opening the mail first via ShowEmail builds email.storageItem, which ReturnEmail
			// reads if the deletion is confirmed.
			if (email.hasAttachment)
			{ 
                //由于删除邮件的关系，需要把删除的邮件放在邮件包中才可以
                //保证物品不会丢失
                CannotClick.mInstance.Show();
                CurrentEmail.currentEmail = email;
                EmailHelper.ReadEmail(email.emailID);
                btn_Accept.SetActive(false);
                btn_Refuse.SetActive(false);
                ShowEmail(jsdata, email, 0);
				iTween.MoveTo(deletePanel, iTween.Hash("y",0,"time",0.2f, "easetype",iTween.EaseType.linear,"islocal",true));
			}
			else DeleteEmail(email);
		};
	}

	/// <summary>
	/// 显示邮件详细信息
	/// </summary>
	/// <param name="jsdata">邮件的具体信息</param>
	/// <param name="email">邮件，用于邮件的其他方法，如判断有无附件</param>
	/// <param name="emailType">判断邮件的来源</param>
	void ShowEmail(Dictionary<string, object>[] jsdata, UserEmailItem email,int emailType)
	{
		// The receive slot and the received list are cleared first so a previous mail's item does
		// not carry over.
		BackpackShow.copy_storage_Email_Recieve.ClearAllData();
		ItemsInfo.items_Recieved.Clear();
		//动作的判定条件已经修改，这里如果当前是正处于显示邮件的状态下，就不显示滑动显示框了
		//这样会造成一些问题，比如第二次查获的邮件不能显示，因此这里做了如下的问题来处理。
		Vector3 tempPos = detialPanel.transform.localPosition;
		// The panel slides in only when it is not already centred, which lets a second mail open
		// while one is showing.
		if(tempPos.x!=0)
		{
			//显示回复按钮
			btn_Reply.GetComponent<BoxCollider>().enabled = true;
			btn_Reply.GetComponentInChildren<UISlicedSprite>().color = Color.white;
			iTween.MoveTo(detialPanel, iTween.Hash("x", 0f, "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
		}
		// 0 means a user mail: the sender name is shown and reply and add-friend are enabled. Any
		// higher value shows a system label and turns both off.
		if (emailType < 1)
		{
			emailDetail.addresser.text = jsdata[email.num]["NN"].ToString();
			//显示回复按钮
			btn_Reply.GetComponent<BoxCollider>().enabled = true;
			btn_Reply.GetComponentInChildren<UISlicedSprite>().color = Color.white;
			btn_AddFriend.GetComponent<UIButtonSound>().Enable();
		}
		else
		{
			emailDetail.addresser.text = "[" + MLocalization.instance.LocalizeByValue("系统") + "]";
			btn_Reply.GetComponent<BoxCollider>().enabled = false;
			btn_Reply.GetComponentInChildren<UISlicedSprite>().color = Color.gray;
			btn_AddFriend.GetComponent<UIButtonSound>().Disable();
		}
		emailDetail.title.text = jsdata[email.num]["T"].ToString();
		emailDetail.content.text = jsdata[email.num]["C"].ToString();
		// The sender ID stored here is what add-friend and Marry later send to the server.
		emailDetail.addresserID = int.Parse(jsdata[email.num]["EF"].ToString());
		email.IsNew = false;
		email.newEmail.SetActive(false);
		// The attachment is shown only when "A" is non-empty and the row's hasAttachment flag
		// agrees.
		if (jsdata[email.num]["A"].ToString().Length > 0 && email.hasAttachment)	//如果有物品附件
		{
			if (jsdata[email.num]["G"].ToString() != "1")//检查是否已经领取过了这封邮件所带的物品附件
			{
				//当可以领取物品的时候，把按钮启用（有物品时候）
				btn_Pay.GetComponent<Collider>().enabled = true;
				btn_Pay.transform.FindChild("Background").GetComponent<UISprite>().color = Color.white;
				// This uses the '&' format built in SendEmail: index 1 is eType, 2 is ID, 3 is
				// count and 4 is typeID.
				string[] attachment = jsdata[email.num]["A"].ToString().Split('&');
				EquipmentType eType = (EquipmentType)int.Parse(attachment[1]);
				int ID = int.Parse(attachment[2]);
				int count = int.Parse(attachment[3]);
				int typeID = int.Parse(attachment[4]);

				StorageItem item = new StorageItem();
				#region Weapon_Email
				// Each region below fills the same StorageItem, choosing by which ID key the mail
				// entry carries.
				if (jsdata[email.num].ContainsKey("WI"))//判断是否解析出来的是武器
				{
					Dictionary<string, object> data = jsdata[email.num];
				
					item.storagType = StorageType.Weapon;
					item.ID = ID;
					item.EquipedOrNot = -1;
					item.gemsAttached = data["GSA"].ToString();
					item.urberStoneAttached = data["USA"].ToString();
					item.level =int.Parse( data["IL"].ToString());
					item.ID_type = typeID;
					print(item.ID_type);
					item.EffectiveTime = int.Parse(data["ETR"].ToString());
					item.type = ItemType.Equip;
					//使用typeID查询具体物品的表的信息
					DB.Model.Weapon tItem;
					// Static details come from the cached table that GetInfosFromWebServer holds,
					// matched by typeID.
					tItem = GetInfosFromWebServer.weapon.Find(p => p.ID == typeID);
					print(tItem.IconName);
					item.spriteName = tItem.IconName;
					print(item.spriteName);
					item.name = tItem.WeaponName;
					item.unlockLevel = int.Parse(tItem.UnLockLevel.ToString());
					item.Meltable = tItem.Meltable.Value;
					item.colorID = tItem.AllItemColorID;
					item.eType = EquipmentType.Weapon;
					item.Description = tItem.Description;
					//使用colorID查询物品属性，显示相应的物品类型颜色的图片
					DB.Model.AllItemColor tItem1 = GetInfosFromWebServer.allItemColor.Find(p => p.ID == item.colorID);
					item.maxLevel = tItem1.MaxLevel.Value;
					item.gemHole = tItem1.GemHole.Value;
					string[] colors = tItem1.IconBackGroundColorTint.ToString().Split('&');
					// The tint text is "r&g&b" with byte values; alpha is fixed at 255.
					item.color = new Color32(byte.Parse(colors[0]), byte.Parse(colors[1]), byte.Parse(colors[2]), 255);
					SmithyController.CalculateAblity(item);
					email.storageItem = item;
					ItemsInfo.items_Recieved.Add(item);
				}
				#endregion

				#region Equipment_Email
				if (jsdata[email.num].ContainsKey("EI"))//判断是否解析出来的是装备(头戴/身穿）
				{
					Dictionary<string, object> data = jsdata[email.num];
										
					item.storagType = StorageType.Equipment;
					item.ID = ID;
					item.EquipedOrNot = int.Parse(data["EON"].ToString());
					item.gemsAttached = data["GSA"].ToString();
					item.urberStoneAttached = data["USA"].ToString();
					item.level = int.Parse(data["IL"].ToString());
					item.ID_type = typeID;
					item.EffectiveTime = int.Parse(data["ETR"].ToString());
					item.type = ItemType.Equip;
					//使用typeID查询具体物品的表的信息
					DB.Model.Equipment tItem;
					tItem = GetInfosFromWebServer.equipment.Find(p => p.ID == typeID);
					item.spriteName = tItem.IconName;
					item.name = tItem.EquipName;
					item.unlockLevel = int.Parse(tItem.UnLockLevel.ToString());
					item.Meltable = tItem.Meltable.Value;
					item.colorID = tItem.AllItemColorID.Value;
					item.eType = eType;
					item.Description = tItem.Description;
					//使用colorID查询物品属性，显示相应的物品类型颜色的图片
					DB.Model.AllItemColor tItem1 = GetInfosFromWebServer.allItemColor.Find(p => p.ID == item.colorID);
					item.maxLevel = tItem1.MaxLevel.Value;
					item.gemHole = tItem1.GemHole.Value;
					string[] colors = tItem1.IconBackGroundColorTint.ToString().Split('&');
					item.color = new Color32(byte.Parse(colors[0]), byte.Parse(colors[1]), byte.Parse(colors[2]), 255);
					SmithyController.CalculateAblity(item);
					email.storageItem = item;
					ItemsInfo.items_Recieved.Add(item);
				}
				#endregion
				
				#region LuckCharm_Email
				if (jsdata[email.num].ContainsKey("LCI"))
				{
					item.storagType = StorageType.LuckCharm;
					item.ID = ID;
					item.ID_type = typeID;
					item.count = count;
					item.type = ItemType.LuckCharm;
					DB.Model.LuckCharm tItem = GetInfosFromWebServer.luckCharm.Find(p => p.ID == item.ID_type);
					item.name = tItem.LuckCharmName;
					item.Meltable = tItem.Meltable.Value;
					item.smeltRate = (float)tItem.PlusRate.Value;
					item.spriteName = tItem.IconName;
					item.Description = tItem.Description;
					email.storageItem = item;
					ItemsInfo.items_Recieved.Add(item);
				}
				#endregion
				
				#region UrberStone_Email
				if (jsdata[email.num].ContainsKey("USI"))
				{
					item.storagType = StorageType.CombinSton;
					item.ID = ID;
					item.ID_type = typeID;
					item.count = count;
					item.type = ItemType.CombinSton;
					DB.Model.UrberStone tItem = GetInfosFromWebServer.urberStone.Find(p => p.ID == item.ID_type);
					item.name = tItem.UrberStoneName;
					item.Meltable = tItem.Meltable.Value;
					item.smeltRate = (float)tItem.MeltingRate.Value;
					item.spriteName = tItem.IconName;
                    item.Description = tItem.Description;
                    item.Strength = (int)tItem.Strength.Value;
                    item.Dexterity = (int)tItem.Dexterity.Value;
                    item.Vitality = (int)tItem.Vitality.Value;
                    item.Luck = (int)tItem.Luck.Value;
                    item.Damage = (int)tItem.Damage.Value;
                    item.CriticalDamagePlus += (float)tItem.CriticalDamagePlus.Value;
                    item.CriticalRatePlus += (float)tItem.CriticalRatePlus.Value;
                    item.Drain += (float)tItem.Drain.Value;
                    item.AbsorbsDamage += (float)tItem.AbsorbsDamage.Value;
					
					email.storageItem = item;
					ItemsInfo.items_Recieved.Add(item);
				}
				#endregion
				
				#region GemStone_Email
				if (jsdata[email.num].ContainsKey("GSI"))
				{
					item.storagType = StorageType.GemStone;
					item.ID = ID;
					item.ID_type = typeID;
					item.count = count;
					item.type = ItemType.GemStone;
					DB.Model.GemStone tItem = GetInfosFromWebServer.gemStone.Find(p => p.ID == item.ID_type);
					item.name = tItem.GenStoneName;
					item.Meltable = tItem.Meltable.Value;
					item.smeltRate = (float)tItem.MeltingRate.Value;
					item.spriteName = tItem.IconName;
					item.Strength = tItem.Strength.Value;
					item.Dexterity = tItem.Dexterity.Value;
					item.Vitality = tItem.Vitality.Value;
					item.Luck = tItem.Luck.Value;
					item.Description = tItem.Description;
					email.storageItem = item;
					ItemsInfo.items_Recieved.Add(item);
				}
				#endregion 

				#region Power_Up_Stone_Email
                if (jsdata[email.num].ContainsKey("PUSI"))
				{
					item.storagType = StorageType.PowerUpStone;
					item.ID = ID;
					item.ID_type = typeID;
					item.count = count;
					item.type = ItemType.PowerUpStone;
					PowerUpStone tItem = GetInfosFromWebServer.powerUpStone.Find(p => p.ID == item.ID_type);
					item.name = tItem.Name;
					item.Meltable = tItem.Meltable.Value;
					item.smeltRate = (float)tItem.MeltingRate.Value;
					item.spriteName = tItem.IconName;
					item.level = (int)tItem.PowerUpStoneLevel.Value;
                    item.Description = tItem.Description;
					email.storageItem = item;
					ItemsInfo.items_Recieved.Add(item);
				}
				#endregion

				#region Functional_Props_Email
				if (jsdata[email.num].ContainsKey("FPI"))
				{
					item.storagType = StorageType.FunctionalProps;
					item.ID = ID;
					item.ID_type = typeID;
					item.count = count;
					item.type = ItemType.PowerUpStone;
					FunctionalProps tItem = GetInfosFromWebServer.functionalProps.Find(p => p.ID == item.ID_type);
					item.name = tItem.FunctionalPropsName;
					item.Meltable = tItem.Meltable;
					item.spriteName = tItem.IconName;
					item.Description = tItem.Description;
					email.storageItem = item;
					ItemsInfo.items_Recieved.Add(item);
				}
				#endregion
				
				//把取出来的邮件放入相应的邮件物品存储栏中。
				Storage s = BackpackShow.copy_storage_Email_Recieve;
				// The built item goes into the receive slot for display. "PS" and "PD" go into the
				// price fields that PayForEmail reads.
				s.AutoAddItems(ItemsInfo.items_Recieved);
				emailDetail.shellPay.text = jsdata[email.num]["PS"].ToString();
				emailDetail.diamondPay.text = jsdata[email.num]["PD"].ToString();
			}
			else
			{
				// The attachment was already collected, so the pay button is greyed and the prices
				// reset to "0".
				btn_Pay.GetComponent<Collider>().enabled = false;
				btn_Pay.transform.FindChild("Background").GetComponent<UISprite>().color = Color.gray;
				InitDetailPanel(false);
			}
		}
		else
		{
			btn_Pay.GetComponent<Collider>().enabled = false;
			btn_Pay.transform.FindChild("Background").GetComponent<UISprite>().color = Color.gray;
			InitDetailPanel(false);
		}
	}

	/// <summary>
	/// Resets the prices to "0" and empties the receive slot. The panel slides out only when isMove
	/// is true.
	/// </summary>
	void InitDetailPanel(bool isMove)
	{
		emailDetail.shellPay.text = "0";
		emailDetail.diamondPay.text = "0";
		BackpackShow.copy_storage_Email_Recieve.ClearAllData();
		if (isMove)
			iTween.MoveTo(detialPanel, iTween.Hash("x", 1000, "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
	}

	/// <summary>
	/// 是否包含某个属性.
	/// </summary>
	/// <returns><c>true</c>, if string was contained, <c>false</c> otherwise.</returns>
	/// <param name="source">Source.</param>
	/// <param name="find">Find.</param>
	static bool IsContainString(string source, string find)
	{
		// The match is exact against comma-separated parts. "a,b" contains "b", but "a, b" does
		// not because of the space. An empty source splits to one empty part, which matches an
		// empty find.
		string[] abilities = source.Split(',');
		for (int i = 0; i < abilities.Length; i++)
		{
			if (abilities[i] == find) return true;
		}
		return false;
	}



	static void AnalysisColor(DetialPanelClass detial, AllItemColor color)
	{
		// The byte components are scaled to 0..1. For example, "255&128&0" gives roughly (1,
		// 0.502, 0).
		string[] colors = color.IconBackGroundColorTint.Split('&');
		float r = float.Parse(colors[0]) / 255f;
		float g = float.Parse(colors[1]) / 255f;
		float b = float.Parse(colors[2]) / 255f;
		detial.iconBack.color = new Color(r, g, b);

	}

	void Update()
	{
		// A release after a plain click hides the friend panel by moving it off-screen; a release
		// that ends a drag keeps it open.
		if (Input.GetMouseButtonUp(0))
		{
			if (isFriendListShow && !isDrag)
			{
				friendListPanel.transform.localPosition = new Vector3(-1000, 0, 0);
			}
			isDrag = false;
		}

		// sendDetial is null until Start caches it, so the checks are skipped until then.
		if (sendDetial != null)
		{
			if (sendDetial.addresser.text.Length > 0) isAddresserEmpty = false;
			else isAddresserEmpty = true;
			if (sendDetial.title.text.Length > 0) isTitleEmpty = false;
			else isTitleEmpty = true;
			if (sendDetial.content.text.Length > 0) isContentEmpty = false;
			else isContentEmpty = true;
		}

		//基础的决定
		if (!isTitleEmpty && !isContentEmpty && !isAddresserEmpty && canSend)
		{
            // The Send button is enabled only while recipient, title and content are all non-empty
            // and canSend is true.
            btn_Send.GetComponent<UIButtonSound>().Enable();
		}
		else
		{
            btn_Send.GetComponent<UIButtonSound>().Disable();
		}
	}
}
