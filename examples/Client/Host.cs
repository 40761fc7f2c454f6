// The host's start of the client: the server stand-ins on this machine and the player's first frame, as the D
// channel's Android build starts. Used by the example and the tests.
using System;
using System.IO;
using LocalServers;
using UnityEngine;

public sealed class Servers : IDisposable
{
	// The Photon ports the server list names: the game (master) connection and the chat connection.
	public const int PortM = 5055, PortC = 5056;

	// Null when the web API runs elsewhere (CLIENT_WEB_SERVER).
	public readonly WebApiServer Web;
	public readonly PhotonServer Photon = new PhotonServer();
	public readonly string Url;

	public Servers() : this(null) { }

	// The web API stand-in on a free port (or the one at webApiUrl), and the Photon stand-in at the host the server
	// list names, the web API's own.
	public Servers(string webApiUrl)
	{
		if (webApiUrl == null) Web = WebApiServer.Start(PortC, PortM);
		Url = Web != null ? Web.Url : webApiUrl;
		string host = new Uri(Url).Authority;
		Photon.Listen(host, PortM);
		Photon.Listen(host, PortC);
	}

	public void Dispose()
	{
		Photon.Stop();
		if (Web != null) Web.Stop();
	}
}

public static class Host
{
	// The folder of InitInfo.json and FilterString.Json: CLIENT_DATA_URL, else 002_AnimationOrTween above this program.
	public static string DataFolder()
	{
		string set = Environment.GetEnvironmentVariable("CLIENT_DATA_URL");
		if (!string.IsNullOrEmpty(set)) return set;
		var dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (dir != null && !File.Exists(Path.Combine(dir.FullName, "002_AnimationOrTween", "InitInfo.json"))) dir = dir.Parent;
		return dir == null ? Directory.GetCurrentDirectory() : Path.Combine(dir.FullName, "002_AnimationOrTween");
	}

	// Points the client's settings at the web API and the data folder, then starts the player on the phone: Android,
	// the data where the asset update puts it (the persistent data path), the boot scene loaded.
	public static Device Boot(string webApiUrl)
	{
		string data = DataFolder();
		Environment.SetEnvironmentVariable("CLIENT_WEB_SERVER", webApiUrl);
		Environment.SetEnvironmentVariable("CLIENT_DATA_URL", data);
		UnityHost.Reset();
		UnityHost.SetPlatform(RuntimePlatform.Android, null, null);
		UnityHost.SetPersistentDataPath(data);
		var device = new Device();
		Scenes.Register();
		UnityHost.Start("LoginScene");
		return device;
	}
}
