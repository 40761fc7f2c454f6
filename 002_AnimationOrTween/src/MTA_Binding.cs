/*
 * Static bridge from C# to the Android host activity. Each sending method gets
 * UnityPlayer.currentActivity through JNI and calls a Java method on it by name, with the same
 * arguments it was given. The using blocks dispose the Java class and activity references after
 * every call, so none is kept between events. TrackPageViewBegin, TrackPageViewEnd and BuyEvent
 * have empty bodies and send nothing.
 */
using UnityEngine;

public class MTA_Binding
{
	/// <summary>
	/// 初始化MTA
	/// </summary>
	public static void InitMTA()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				Debug.Log("initMTA");
				// The host activity must define a method named initMTA. Call looks it up by that
				// exact name at run time.
				activity.Call("initMTA");
			}
		}
	}
	
	public static void TrackPageViewBegin(string _page)
	{
	}
	
	public static void TrackPageViewEnd(string _page)
	{
	}	
	
	public static void BuyEvent(string name, string price)
	{
	}
	
	/// <summary>
	/// 积分商城
	/// </summary>
	public static void ShopEvent(string[] name, string[] price, string[] type, string[] count)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				Debug.Log("DEV---------------shopEvent");
				// The four arrays are passed as four separate arguments in this order, so the Java
				// shopEvent must accept four parameters matching them.
				activity.Call("shopEvent", name, price, type, count);
			}
		}
	}
	
	/// <summary>
	/// 购买VIP
	/// </summary>
	/// <param name="price">价格</param>
	/// <param name="isSuccess">是否购买成功</param>
	public static void BuyVIPEvent(string price, string isSuccess)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				activity.Call("buyVIPEvent", price, isSuccess);
			}
		}
	}
	
	/// <summary>
	/// 锻造屋
	/// </summary>
	/// <param name="type">类型</param>
	/// <param name="isSuccess">是否成功</param>
	public static void SmithyEvent(string type, string isSuccess)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				activity.Call("smithyEvent", type, isSuccess);
			}
		}
	}
	
	/// <summary>
	/// 战斗事件
	/// </summary>
	/// <param name="type">类型</param>
	public static void BattleEvent(string type)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				activity.Call("battleEvent", type);
			}
		}
	}
	
	/// <summary>
	/// The parameter is a formatted label such as "9=完成第一次胜利", built by
	/// EventController.TutorialString, and not a bare number.
	/// </summary>
	public static void TutorialEvent(string index)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				activity.Call("tutorialEvent", index);
			}
		}
	}
}
