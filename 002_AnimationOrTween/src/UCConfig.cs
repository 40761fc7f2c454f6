using UnityEngine;
/// <summary>
/// Process-wide static settings; every reader sees the same values for the lifetime of the app.
/// </summary>
public static class UCConfig 
{
	/// <summary>
	/// Debuging.
	/// </summary>
	public static bool debugMode = false;
	
	public static bool enableLogout = false;

	public static bool inited = false;
	public static int initRetryTimes = 0;
	public static bool logined = false;

	public static int cpid = 0;
	public static int gameid = 0;
	public static int serverid = 0; 	
  	public static string servername = "ChinaNet";

	public static int logLevel = 2; // Log level: 1-Debug, 2-Release
    public static int orientation = 1;  //游戏的横竖屏显示 0-landscape, 1-portrait
	public static bool enablePayHistory = true; //关闭支付历史,true为启用, false为不启用。
}
