using UnityEngine;
using System.Collections;

/// <summary>
/// The loading screen of the login scene. LoadingStart shows it while the game tables load and
/// starts the game once they have; GameStart hides it and opens the channel's sign-in through the
/// Android activity, whose answer comes back as the channel's callback message
/// (DLCallbackMessage.GetInfo for D, NdCallBackMessage.OnNdInit then GetInfo_91 for 91). The other
/// channels sign in from their own login panels.
/// </summary>
public class LoadingController : MonoBehaviour
{
	public static LoadingController my;

	private UIPanel mPanel;

	void Awake()
	{
		my = this;
		mPanel = gameObject.GetComponent<UIPanel>();
	}

	public void LoadingStart()
	{
		mPanel.enabled = true;
		StartCoroutine(Loading());
	}

	IEnumerator Loading()
	{
		while (!GetInfosFromWebServer.loaded)
		{
			yield return null;
		}
		GameStart();
	}

	public void GameStart()
	{
		mPanel.enabled = false;
		switch (Manager.Player.Version)
		{
			case PlayerVersion.Version91:
				CallActivity("initSDK_91");
				break;
			case PlayerVersion.VersionD:
				CallActivity("login_D");
				break;
		}
	}

	/// <summary>
	/// The 91 SDK is ready: its login follows.
	/// </summary>
	public void Login91()
	{
		CallActivity("NdLogin");
	}

	void CallActivity(string method)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call(method);
			}
		}
	}
}
