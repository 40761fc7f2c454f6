// Stand-in for the UC (9game) Android SDK bridge: a plain sign-in and payment stand-in. Sign-in hands out the
// session id the host set (none: empty); a payment does nothing: no pay result ever reaches the game, so nothing
// is paid.

public static class UCGameSdk
{
	// The session id of the signed-in account; set by the host or a test.
	public static string sid = "";

	public static void login(bool enableGameAccount, string gameAccountTitle) { }
	public static string getSid() { return sid; }
	public static void pay(bool allowContinuousPay, float amount, int serverId, string roleId, string roleName, string grade, string customInfo) { }
	public static void showFloatButton(float x, float y, bool visible) { }
	public static void exitSDK() { }
}
