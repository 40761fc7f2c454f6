// Stand-in for the Unity engine (not the engine itself): time, input, application, preferences, screen, log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, IPhonePlayer = 8, Android = 11 }

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1;
		/// <summary>
		/// Fixed at 0.02 and read-only in this stub, whereas Unity lets scripts set the physics
		/// step.
		/// </summary>
		public static float fixedDeltaTime { get; } = 0.02f;
	}

	public enum KeyCode { Escape = 27, K = 107 }

	public static class Input
	{
		// Axes and buttons the input manager defines; the host may add more.
		internal static readonly HashSet<string> definedAxes = new HashSet<string> { "Horizontal", "Vertical", "Fire1", "Fire2", "Fire3", "Jump", "Mouse X", "Mouse Y", "Submit", "Cancel" };
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly HashSet<string> buttons = new HashSet<string>(), lastButtons = new HashSet<string>();
		internal static readonly HashSet<string> keys = new HashSet<string>(), lastKeys = new HashSet<string>();
		internal static readonly bool[] mouse = new bool[3], lastMouse = new bool[3];
		internal static Vector3 mousePos;

		internal static void EndFrame()
		{
			lastButtons.Clear(); lastButtons.UnionWith(buttons);
			lastKeys.Clear(); lastKeys.UnionWith(keys);
			Array.Copy(mouse, lastMouse, 3);
		}

		static void Check(string name)
		{
			if (!definedAxes.Contains(name)) throw new ArgumentException("Input Axis " + name + " is not setup.");
		}
		/// <summary>
		/// Gives the host's raw value, or 1 for a held button, with no smoothing; Unity eases
		/// keyboard axes toward their target over several frames.
		/// </summary>
		public static float GetAxis(string axisName) { Check(axisName); return axes.TryGetValue(axisName, out var v) ? v : buttons.Contains(axisName) ? 1 : 0; }
		public static bool GetButtonDown(string buttonName) { Check(buttonName); return buttons.Contains(buttonName) && !lastButtons.Contains(buttonName); }
		// Unity's key names: "escape", "k".
		static string KeyName(KeyCode k) { return k.ToString().ToLowerInvariant(); }
		/// <summary>
		/// An unknown key name gives false here, whereas Unity throws an ArgumentException.
		/// </summary>
		public static bool GetKeyDown(string name) { return keys.Contains(name) && !lastKeys.Contains(name); }
		public static bool GetKeyUp(string name) { return !keys.Contains(name) && lastKeys.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(KeyName(key)); }
		public static bool GetKeyUp(KeyCode key) { return GetKeyUp(KeyName(key)); }
		public static bool GetMouseButton(int button) { return mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return mouse[button] && !lastMouse[button]; }
		public static bool GetMouseButtonUp(int button) { return !mouse[button] && lastMouse[button]; }
		public static Vector3 mousePosition { get { return mousePos; } }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		public static bool showCursor { get; set; } = true;
		public static int sleepTimeout { get; set; }
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Only 0 or 1 in this stub; Unity reports fractional progress while a load runs.
		/// </summary>
		public float progress { get { return isDone ? 1 : 0; } }
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsPlayer;
		public static string srcValue { get; internal set; } = "";
		public static string absoluteURL { get; internal set; } = "";
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		/// <summary>
		/// Points at a folder under the system temp path; dataPath below returns this same folder,
		/// unlike Unity, where dataPath is the game's own data folder.
		/// </summary>
		public static string persistentDataPath { get; internal set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin");
		public static string dataPath { get { return persistentDataPath; } }
		internal static readonly List<string> openedURLs = new List<string>();

		/// <summary>
		/// Only records the URL for the host to read; Unity hands it to the system browser.
		/// </summary>
		public static void OpenURL(string url) { openedURLs.Add(url); }
		// The player quits: OnApplicationQuit reaches every behaviour, PlayerPrefs are saved and the device closes the app.
		public static void Quit()
		{
			UnityHost.Quit();
			UnityHost.AppClosed?.Invoke();
		}
		public static void LoadLevel(string name) { Engine.RequestLoad(name, false, null); }
		public static AsyncOperation LoadLevelAsync(string name) { var op = new AsyncOperation(); Engine.RequestLoad(name, false, op); return op; }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { var op = new AsyncOperation(); Engine.RequestLoad(name, true, op); return op; }
		// Every registered level is fully streamed in this stand-in.
		public static bool CanStreamedLevelBeLoaded(string name) { return Engine.scenes.ContainsKey(name); }
		public static float GetStreamProgressForLevel(string name) { return CanStreamedLevelBeLoaded(name) ? 1 : 0; }
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
	}

	public static class Debug
	{
		public static void Log(object message) { UnityHost.Write("log", message); }
		public static void LogWarning(object message) { UnityHost.Write("warning", message); }
		public static void LogError(object message) { UnityHost.Write("error", message); }
		public static void LogException(Exception exception) { UnityHost.Write("exception", exception); }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
