// The host's start of the client: the server stand-ins on this machine and the player's first frame, as the D
// channel's Android build starts. Used by the example and the tests.
using System;
using System.IO;
using LocalServers;
using UnityEngine;

public sealed class Servers : IDisposable
{
	// Both null when the servers run elsewhere (the web API at CLIENT_WEB_SERVER names its Photon server).
	public readonly WebApiServer Web;
	public readonly PhotonServer Photon;
	public readonly string Url;

	public Servers() : this(null) { }

	// The Photon stand-in on two free ports of this machine (the game connection and the chat connection) and the web
	// API stand-in on a third, with the game tables of the data folder, whose server list names them at its own host;
	// or none, and the web API at webApiUrl.
	public Servers(string webApiUrl)
	{
		Url = webApiUrl;
		if (webApiUrl != null) return;
		Photon = new PhotonServer();
		int portM = Photon.Serve(), portC = Photon.Serve();
		Web = WebApiServer.Start(portC, portM);
		Web.TablesFile = Path.Combine(Host.DataFolder(), "InitInfo.json");
		Web.Photon = Photon;
		Url = Web.Url;
		// This process's own client reaches the Photon server in process.
		Photon.Listen(new Uri(Url).Authority, portM);
		Photon.Listen(new Uri(Url).Authority, portC);
	}

	public void Dispose()
	{
		if (Photon != null) Photon.Stop();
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
