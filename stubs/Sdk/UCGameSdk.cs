// Stand-in for the UC (9game) Android SDK bridge: a plain sign-in and payment stand-in. Sign-in hands out the
// session id the host set (none: empty); a payment is only recorded: no pay result ever reaches the game, so
// nothing is paid.
using System.Collections.Generic;

public static class UCGameSdk
{
	// The session id of the signed-in account; set by the host or a test.
	public static string sid = "";
	public static bool loginShown { get; private set; }
	public static bool floatButtonVisible { get; private set; }
	public static bool exited { get; private set; }
	// Every payment asked for, as "amount|serverId|roleId|roleName|grade|customInfo".
	public static readonly List<string> payments = new List<string>();

	public static void login(bool enableGameAccount, string gameAccountTitle) { loginShown = true; }
	public static string getSid() { return sid; }
	public static void pay(bool allowContinuousPay, float amount, int serverId, string roleId, string roleName, string grade, string customInfo)
	{
		payments.Add(amount + "|" + serverId + "|" + roleId + "|" + roleName + "|" + grade + "|" + customInfo);
	}
	public static void showFloatButton(float x, float y, bool visible) { floatButtonVisible = visible; }
	public static void exitSDK() { exited = true; }
}
