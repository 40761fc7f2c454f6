// Stand-in for the Unity engine (not the engine itself): the host's side. What the Unity player does around the
// scripts (load the scenes the build holds, run frames, read the devices) is done here by the example or test.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static partial class UnityHost
	{
		public static readonly List<string> Errors = new List<string>();
		public static readonly List<string> Logs = new List<string>();
		// Receives every log line (kind, text); the example prints them, tests read Errors and Logs.
		public static Action<string, string> LogHandler;
		public static string PlayerPrefsPath;

		// Clears every object, scene, input and setting, as a fresh start of the player.
		public static void Reset()
		{
			Engine.Reset();
			Physics.Reset();
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
			Time.frameCount = 0;
			Time.timeScale = 1;
			ClearInput();
			Input.mousePos = Vector3.zero;
			Array.Clear(Input.mouse, 0, 3); Array.Clear(Input.lastMouse, 0, 3);
			Input.lastButtons.Clear(); Input.lastKeys.Clear();
			PlayerPrefs.values.Clear();
			Application.platform = RuntimePlatform.WindowsPlayer;
			Application.srcValue = Application.absoluteURL = Application.loadedLevelName = "";
			Application.loadedLevel = -1;
			Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin");
			Application.openedURLs.Clear();
			Screen.width = 1024; Screen.height = 768; Screen.showCursor = true;
			Random.seed = 0;
			Errors.Clear(); Logs.Clear();
			ResetDevice();
		}

		// ---- scenes and frames ----
		public static void RegisterScene(string name, Action build)
		{
			Engine.scenes[name] = build;
			if (!Engine.sceneOrder.Contains(name)) Engine.sceneOrder.Add(name);
		}
		// Loads the first scene of the build at once.
		public static void Start(string firstScene) { Engine.LoadNow(firstScene, false); }
		// Builds objects outside a scene load the way a scene holds them: Awake runs once the build is done.
		public static void Build(Action build)
		{
			Engine.loading = true;
			try { build(); } finally { Engine.loading = false; }
			Engine.AwakePending();
		}
		// Turns an object (and its children) into a prefab asset: outside the scene, copied by Instantiate.
		public static GameObject Prefab(GameObject go) { Engine.MakeAsset(go); return go; }
		public static void Step() { Step(1f / 60f); }
		public static void Step(float seconds)
		{
			WWW.CompletePending();
			Engine.Step(seconds);
		}
		public static void Frames(int count) { for (int i = 0; i < count; i++) Step(); }
		// Steps frames for this many real seconds.
		public static void Run(float seconds) { Frames((int)Math.Ceiling(seconds * 60 - 1e-3)); }
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Step(); }
			return condition();
		}
		// The player quits: OnApplicationQuit reaches every behaviour.
		public static void Quit()
		{
			foreach (var mb in Engine.behaviours.ToArray())
				if (mb.awoken && !mb.destroyed) Engine.Message(mb, "OnApplicationQuit", null, false);
			SavePlayerPrefs();
		}
		public static List<GameObject> SceneObjects() { return Engine.SceneObjects(); }

		// ---- input, set for the frames that follow ----
		public static void DefineAxis(params string[] names) { foreach (var n in names) Input.definedAxes.Add(n); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void SetButton(string name, bool held) { if (held) Input.buttons.Add(name); else Input.buttons.Remove(name); }
		public static void SetKey(string name, bool held) { if (held) Input.keys.Add(name); else Input.keys.Remove(name); }
		public static void SetMousePosition(float x, float y) { Input.mousePos = new Vector3(x, y, 0); }
		public static void SetMouseButton(int button, bool held) { Input.mouse[button] = held; }
		public static void ClearInput() { Input.axes.Clear(); Input.buttons.Clear(); Input.keys.Clear(); }
		// Holds a button or key for one frame.
		public static void Press(string buttonOrKey)
		{
			bool button = Input.definedAxes.Contains(buttonOrKey);
			if (button) SetButton(buttonOrKey, true); else SetKey(buttonOrKey, true);
			Step();
			if (button) SetButton(buttonOrKey, false); else SetKey(buttonOrKey, false);
		}

		// ---- the player's settings ----
		public static void SetPlatform(RuntimePlatform platform, string srcValue, string absoluteURL)
		{
			Application.platform = platform;
			Application.srcValue = srcValue ?? "";
			Application.absoluteURL = absoluteURL ?? "";
		}
		public static void SetPersistentDataPath(string path) { Application.persistentDataPath = path; }
		public static void Seed(int seed) { Random.seed = seed; }
		public static IReadOnlyList<string> OpenedURLs { get { return Application.openedURLs; } }

		// ---- PlayerPrefs on disk: one line a key, "type<TAB>key<TAB>value" ----
		public static void SavePlayerPrefs()
		{
			if (string.IsNullOrEmpty(PlayerPrefsPath)) return;
			var sb = new StringBuilder();
			foreach (var kv in PlayerPrefs.values)
			{
				string type = kv.Value is int ? "int" : "string";
				string value = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(PlayerPrefsPath, sb.ToString());
		}
		public static void LoadPlayerPrefs()
		{
			if (string.IsNullOrEmpty(PlayerPrefsPath) || !File.Exists(PlayerPrefsPath)) return;
			foreach (var line in File.ReadAllLines(PlayerPrefsPath))
			{
				var parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				if (parts[0] == "int") PlayerPrefs.values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else PlayerPrefs.values[key] = value;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c); }
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}

		internal static void Write(string kind, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			if (kind == "error" || kind == "exception") Errors.Add(text); else Logs.Add(text);
			LogHandler?.Invoke(kind, text);
		}
	}
}
