// The host's part for the arcade game: starts the build at the boot scene, steps frames of 1/60 s with one input
// line a frame from standard input, and prints what the game shows (level, texts, time scale, opened URLs, errors).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	static string level = "";
	static int camera;
	static float timeScale = 1;
	static int urls;
	static readonly Dictionary<int, string> texts = new Dictionary<int, string>();

	// Arguments: "--web SRC URL" runs as the web player with that srcValue and absoluteURL.
	public static void Main(string[] args)
	{
		Begin(args);
		string line;
		while ((line = Console.ReadLine()) != null) Line(line);
		UnityHost.Quit();
	}

	// Loads the saved preferences and runs the boot frame.
	public static void Begin(string[] args)
	{
		UnityHost.Reset();
		Scenes.Register();
		UnityHost.PlayerPrefsPath = Environment.GetEnvironmentVariable("INVADERS_PREFS") ?? "invaders-prefs.txt";
		UnityHost.LoadPlayerPrefs();
		if (args.Length == 3 && args[0] == "--web")
			UnityHost.SetPlatform(RuntimePlatform.WindowsWebPlayer, args[1], args[2]);
		UnityHost.LogHandler = (kind, text) => { if (kind == "error" || kind == "exception") Print(kind + ": " + text); };
		UnityHost.Start("Boot");
		Step();
	}

	// One input line: the keys and buttons it names are held for its frame (or for the frames of "wait N").
	public static void Line(string line)
	{
		var tokens = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		int frames = 1;
		bool step = tokens.Length == 0;
		for (int i = 0; i < tokens.Length; i++)
		{
			string t = tokens[i];
			switch (t)
			{
				case "show": Show(); break;
				case "inspect": Inspect(string.Join(" ", tokens, i + 1, tokens.Length - i - 1)); i = tokens.Length; break;
				case "state": State(tokens[++i]); break;
				case "mouse": UnityHost.SetMousePosition(Num(tokens[++i]), Num(tokens[++i])); step = true; break;
				case "down": UnityHost.SetMouseButton((int)Num(tokens[++i]), true); step = true; break;
				case "up": UnityHost.SetMouseButton((int)Num(tokens[++i]), false); step = true; break;
				case "wait": frames = (int)Num(tokens[++i]); step = true; break;
				case "Fire1": case "Pause": case "Reset": UnityHost.SetButton(t, true); step = true; break;
				default:
					if (t.StartsWith("Horizontal=")) UnityHost.SetAxis("Horizontal", Num(t.Substring(11)));
					else UnityHost.SetKey(t, true);
					step = true;
					break;
			}
		}
		if (!step) return;
		for (int f = 0; f < frames; f++) Step();
		UnityHost.ClearInput();
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	static string F(float v) { return (Math.Abs(v) < 0.005f ? 0 : v).ToString("0.##", CultureInfo.InvariantCulture); }
	static string V(Vector3 v) { return "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")"; }
	static void Print(string s) { Console.WriteLine("[" + Time.frameCount + "] " + s); }

	static void Step()
	{
		UnityHost.Step();
		// A new main camera tells a scene load, also of the same level (Reset).
		int cam = Camera.main ? Camera.main.GetInstanceID() : 0;
		if (Application.loadedLevelName != level || cam != camera) Print("level: " + (level = Application.loadedLevelName));
		camera = cam;
		foreach (GUIText t in Object.FindObjectsOfType(typeof(GUIText)))
			if (texts.TryGetValue(t.GetInstanceID(), out var old) ? old != t.text : t.text != "")
				Print(t.name + ": " + (texts[t.GetInstanceID()] = t.text));
		if (Time.timeScale != timeScale) Print("timeScale: " + F(timeScale = Time.timeScale));
		while (urls < UnityHost.OpenedURLs.Count) Print("open url: " + UnityHost.OpenedURLs[urls++]);
	}

	// Every active object: name, world position, renderer on or off.
	static void Show()
	{
		foreach (var go in UnityHost.SceneObjects())
			if (go.activeInHierarchy)
				Console.WriteLine("  " + go.name + " " + V(go.transform.position) + (go.renderer ? go.renderer.enabled ? " renderer on" : " renderer off" : ""));
	}

	// The state of the named objects' parts.
	static void Inspect(string name)
	{
		foreach (var go in UnityHost.SceneObjects())
		{
			if (go.name != name || !go.activeInHierarchy) continue;
			var s = "  " + name + " position " + V(go.transform.position) + " rotation " + V(go.transform.eulerAngles) + " scale " + V(go.transform.localScale);
			var r = go.renderer;
			if (r)
			{
				s += " renderer " + (r.enabled ? "on" : "off");
				if (r.sharedMaterial != null)
				{
					s += " offset " + V(r.sharedMaterial.mainTextureOffset) + " alpha " + F(r.sharedMaterial.color.a);
					if (r.sharedMaterial.mainTexture is Texture2D tex)
					{
						int clear = 0;
						foreach (var c in tex.GetPixels()) if (c.a < 1) clear++;
						s += " clear texels " + clear;
					}
				}
			}
			if (go.rigidbody) s += " velocity " + V(go.rigidbody.velocity) + (go.rigidbody.isKinematic ? " kinematic" : "");
			if (go.constantForce) s += " force " + V(go.constantForce.force) + (go.constantForce.enabled ? "" : " (off)");
			if (go.audio) s += " audio " + (go.audio.clip ? go.audio.clip.name : "none") + " plays " + go.audio.playCount + " pitch " + F(go.audio.pitch) + " volume " + F(go.audio.volume);
			if (go.light) s += " light " + F(go.light.color.r);
			if (go.guiText) s += " text \"" + go.guiText.text + "\" " + (go.guiText.enabled ? "shown" : "hidden") + " alpha " + F(go.guiText.material.color.a);
			if (go.guiTexture) s += " texture " + (go.guiTexture.texture ? go.guiTexture.texture.name : "none") + " color " + F(go.guiTexture.color.r) + "," + F(go.guiTexture.color.g) + "," + F(go.guiTexture.color.b);
			if (go.camera) s += " rect " + go.camera.rect + " fog " + (RenderSettings.fog ? "on" : "off");
			Console.WriteLine(s);
		}
	}

	// The fields of the first live behaviour of a game class, and its static ones.
	static void State(string type)
	{
		var t = typeof(InvaderControl).Assembly.GetType(type);
		if (t == null) { Console.WriteLine("  no class " + type); return; }
		var target = Object.FindObjectOfType(t);
		var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Instance;
		var s = "  " + type + ":";
		foreach (var f in t.GetFields(flags))
		{
			if (!f.IsStatic && !target) continue;
			object v = f.GetValue(f.IsStatic ? null : target);
			if (v == null || v is Array || v is Object) continue;
			s += " " + f.Name + "=" + (v is float x ? F(x) : v is Vector3 p ? V(p) : v is LayerMask m ? m.value.ToString() : Convert.ToString(v, CultureInfo.InvariantCulture));
		}
		Console.WriteLine(s + " timeScale=" + F(Time.timeScale));
	}
}
