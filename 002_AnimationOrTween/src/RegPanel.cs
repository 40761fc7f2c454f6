/*
 * Checks the username and password inputs, sends them to the server through WebServer.LoadDBCode
 * under a call name chosen by Manager.Player.Version, and on success hides the panel and logs in
 * with the same credentials. Awake stores the instance in mIns, and Start wires the button
 * handlers. Both buttons are disabled while a request runs. They are re-enabled on every
 * validation failure and on every reply that is not Success. HideThis copies the inputs into
 * LoginContriller's fields and calls PlayerLogin when asked to.
 */
using UnityEngine;
using System.Collections;
using System;

public class RegPanel : GamePanel
{
	public static RegPanel mIns;
	public UIPanel panel;
	public UIButtonSound btn_Submit;
	public UIButtonSound btn_Cancel;
	public UIInput input_Username;
	public UIInput input_Password;
	
	public override UIPanel Panel {
		get {
			return panel;
		}
	}
	
	void Awake ()
	{
		mIns = this;
	}
	
	#region 
	/// <summary>
	/// 让按钮变成可用或者禁用
	/// </summary>
	void EnableButtions ()
	{
		GameButton.Enable (btn_Submit);
		GameButton.Enable (btn_Cancel);
		WaitRota.mInstance.Hide ();
	}
	
	void DisableButtons ()
	{
		GameButton.Disable (btn_Submit);
		GameButton.Disable (btn_Cancel);
		WaitRota.mInstance.Hide ();
	}
	
	#endregion
	void Start ()
	{
		// Each show also shows CannotClick, and HideThis hides it again after 0.3.
		onShow += (obj) => {
			CannotClick.mInstance.Show ();
		};
		
		
		UIEventListener.Get (btn_Submit.gameObject).onClick += delegate(GameObject obj) {
			WaitRota.mInstance.Show ();
			DisableButtons ();
			//用户名和密码不能为空
			if (string.IsNullOrEmpty (input_Username.text) || string.IsNullOrEmpty (input_Password.text)) {
				TextTip.mInstance.Show ("用户名和密码不能为空!");
				EnableButtions ();
				return;		
			}
			//用户名至少需要6个字符
			if (input_Username.text.Length < 6) {
				TextTip.mInstance.Show ("用户名至少需要6个字符!");
				EnableButtions ();
				return;	
			}			
			//密码至少需要6个字符
			if (input_Password.text.Length < 6) {
				TextTip.mInstance.Show ("密码至少需要6个字符!");
				EnableButtions ();
				return;	
			}
			//向服务器发送数据,添加账号
			Hashtable infos = new Hashtable ();
			infos.Add ("U", input_Username.text);
			infos.Add ("P", input_Password.text);
			WebServer web = new WebServer ();
			web.GSAddressDBUrl = Manager.WebServer.GSAddressDBUrl;
			string RegStr = string.Empty;
			// For any other version RegStr stays empty, and the request is still sent.
			switch (Manager.Player.Version) {
			case PlayerVersion.VersionApp:
				RegStr = "RegAppAccount";
				break;
			case PlayerVersion.VersionCMN:
				RegStr = "RegCMNAccount";
				// CMN registrations add the extra keys CP and CO to the request.
				infos.Add ("CP", CMNInfo.cmn_CP);
				infos.Add ("CO", "android");
				break;
			default:
				break;
			}
			web.LoadDBCode ("Player", RegStr, infos, delegate(string val) {
				// The reply is parsed as an integer status code; a non-numeric reply throws and
				// leaves the buttons disabled.
				WebServerStatusCode wss = WebHelper.ShowResult ((WebServerStatusCode)(int.Parse (val)));
				switch (wss) {
				case WebServerStatusCode.AccountExist:
					EnableButtions ();
					TextTip.mInstance.Show ("用户名已存在!");
					break;
				case WebServerStatusCode.Success:
					HideThis (true);
					break;
				default:
					EnableButtions ();
					break;
				}
			});
		};
		UIEventListener.Get (btn_Cancel.gameObject).onClick += delegate(GameObject obj) {
			HideThis (false);
		};
	}
	
	void HideThis (bool isLoginTo)
	{
		// Cancel also reaches here, so the typed credentials are copied into the login fields
		// either way.
		Hide (new Vector3 (0, 1000, 0));
		CannotClick.mInstance.Hide (0.3f);
		LoginContriller.mInstance.UINameInput.text = input_Username.text;
		LoginContriller.mInstance.UIPwdInput.text = input_Password.text;
		EnableButtions ();
		if (isLoginTo)
			LoginContriller.mInstance.PlayerLogin ();
	}
}
