// Stand-in for the PP (iOS) SDK bridge: a plain sign-in and payment stand-in. It answers the way the SDK does, by a
// message to the "PPManager" object (its U3D_* methods). Sign-in succeeds only for an account the host set;
// a payment always answers "unpaid".
using UnityEngine;

public static class Bonjour
{
	// The signed-in PP account; null: nobody signs in.
	public static string userId, userName;

	static void Send(string method, string value)
	{
		var go = GameObject.Find("PPManager");
		if (go != null) go.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}

	public static void showLoginView() { if (userId != null) Send("U3D_loginCallBack", userId); }
	public static void currentUserId() { Send("U3D_currentUserId", userId ?? ""); }
	public static void currentUserName() { Send("U3D_currentUserName", userName ?? ""); }
	public static void showCenterView() { }
	public static void exchangeGoods(float price, string billNo, string billTitle, string roleId, int zoneId)
	{
		Send("U3D_payResultCallBack", "unpaid");
	}
}
