using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The web API client. LoadDBCode posts the values as form fields to GSAddressDBUrl/page/method
/// (the page part is left out when empty) and hands the reply text to the callback. Data files are
/// read from LocalhostUrl, a folder or a URL. Requests run as coroutines of Manager.MainThread.
/// The addresses start from the settings CLIENT_WEB_SERVER and CLIENT_DATA_URL.
/// </summary>
public class WebServer : IWebServer
{
	public static bool debugModel = false;
	public static bool isInit = false;
	public static bool isUpdate = false;
	public static string LocalhostUrl = Environment.GetEnvironmentVariable("CLIENT_DATA_URL") ?? Application.dataPath;

	private string gsAddressDBUrl = Environment.GetEnvironmentVariable("CLIENT_WEB_SERVER") ?? string.Empty;
	private float loadObjectProcess = 1;

	public string GSAddressDBUrl
	{
		get
		{
			return gsAddressDBUrl;
		}
		set
		{
			gsAddressDBUrl = value;
		}
	}

	public float LoadObjectProcess
	{
		get
		{
			return loadObjectProcess;
		}
	}

	public void LoadDBCode(string page, string method, Hashtable postvalue, Action<string> result)
	{
		string url = gsAddressDBUrl.TrimEnd('/') + (string.IsNullOrEmpty(page) ? string.Empty : "/" + page) + "/" + method;
		WWWForm form = new WWWForm();
		if (postvalue != null)
		{
			foreach (DictionaryEntry de in postvalue)
			{
				form.AddField(de.Key.ToString(), de.Value == null ? string.Empty : de.Value.ToString());
			}
		}
		// A null result: the reply is not read (Player/ReadEmail).
		Manager.MainThread.StartCoroutine(Request(url, form, false, (WWW www) => { if (result != null) result(www.text); }));
	}

	public void LoadResourcesJson(string reletivePath, bool showProccess, Action<string> handler)
	{
		Manager.MainThread.StartCoroutine(Request(LocalUrl(reletivePath), null, showProccess, (WWW www) => handler(www.text)));
	}

	/// <summary>
	/// Only text files can be read this way: the file comes back as a TextAsset named after it,
	/// and any other T gets null.
	/// </summary>
	public void LoadResources<T>(string reletivePath, bool showProccess, Action<T> handler) where T : UnityEngine.Object
	{
		Manager.MainThread.StartCoroutine(Request(LocalUrl(reletivePath), null, showProccess, (WWW www) =>
		{
			TextAsset asset = new TextAsset();
			asset.text = www.text;
			asset.name = System.IO.Path.GetFileNameWithoutExtension(reletivePath);
			handler(asset as T);
		}));
	}

	private static string LocalUrl(string reletivePath)
	{
		string url = LocalhostUrl.TrimEnd('/', '\\') + "/" + reletivePath;
		return url.Contains("://") ? url : new Uri(System.IO.Path.GetFullPath(url)).AbsoluteUri;
	}

	/// <summary>
	/// Posts the form, or reads the URL when there is none. A request that fails is logged and its
	/// callback is not called.
	/// </summary>
	private IEnumerator Request(string url, WWWForm form, bool showProccess, Action<WWW> done)
	{
		WWW www = form == null ? new WWW(url) : new WWW(url, form);
		while (!www.isDone)
		{
			if (showProccess)
			{
				loadObjectProcess = www.progress;
			}
			yield return null;
		}
		if (showProccess)
		{
			loadObjectProcess = 1;
		}
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError(www.url + ": " + www.error);
			yield break;
		}
		done(www);
	}
}
