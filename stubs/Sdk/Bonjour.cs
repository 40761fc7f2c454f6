// Stand-in for the PP (iOS) SDK bridge: a plain sign-in and payment stand-in. It answers the way the SDK does, by a
// message to the receiver object (PPManager's U3D_* methods). Sign-in succeeds only for an account the host set;
// a payment answers "unpaid" unless a test's own call sets paid.
using System.Collections.Generic;
using UnityEngine;

public static class Bonjour
{
	// The name of the game object the SDK reports to.
	public static string receiver = "PPManager";
	// The signed-in PP account; null: nobody signs in.
	public static string userId, userName;
	public static bool paid;
	public static bool centerShown { get; private set; }
	// Every order passed to exchangeGoods, as "price|billNo|billTitle|roleId|zoneId".
	public static readonly List<string> orders = new List<string>();

	static void Send(string method, string value)
	{
		var go = GameObject.Find(receiver);
		if (go != null) go.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}

	public static void showLoginView() { if (userId != null) Send("U3D_loginCallBack", userId); }
	public static void currentUserId() { Send("U3D_currentUserId", userId ?? ""); }
	public static void currentUserName() { Send("U3D_currentUserName", userName ?? ""); }
	public static void showCenterView() { centerShown = true; }
	public static void exchangeGoods(float price, string billNo, string billTitle, string roleId, int zoneId)
	{
		orders.Add(price + "|" + billNo + "|" + billTitle + "|" + roleId + "|" + zoneId);
		Send("U3D_payResultCallBack", paid ? "paid" : "unpaid");
	}
}
