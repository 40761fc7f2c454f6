// Stand-in for the Unity engine (not the engine itself): time, input, application, preferences, screen, log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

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
		public static float GetAxis(string axisName) { Check(axisName); return axes.TryGetValue(axisName, out var v) ? v : buttons.Contains(axisName) ? 1 : 0; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		public static bool GetButton(string buttonName) { Check(buttonName); return buttons.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { Check(buttonName); return buttons.Contains(buttonName) && !lastButtons.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { Check(buttonName); return !buttons.Contains(buttonName) && lastButtons.Contains(buttonName); }
		internal static string KeyName(KeyCode k)
		{
			if (k >= KeyCode.A && k <= KeyCode.Z) return ((char)k).ToString();
			if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return ((char)k).ToString();
			switch (k)
			{
				case KeyCode.Escape: return "escape";
				case KeyCode.Space: return "space";
				case KeyCode.Return: return "return";
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.RightArrow: return "right";
				default: return k.ToString().ToLowerInvariant();
			}
		}
		public static bool GetKey(string name) { return keys.Contains(name); }
		public static bool GetKeyDown(string name) { return keys.Contains(name) && !lastKeys.Contains(name); }
		public static bool GetKeyUp(string name) { return !keys.Contains(name) && lastKeys.Contains(name); }
		public static bool GetKey(KeyCode key) { return GetKey(KeyName(key)); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(KeyName(key)); }
		public static bool GetKeyUp(KeyCode key) { return GetKeyUp(KeyName(key)); }
		public static bool GetMouseButton(int button) { return mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return mouse[button] && !lastMouse[button]; }
		public static bool GetMouseButtonUp(int button) { return !mouse[button] && lastMouse[button]; }
		public static Vector3 mousePosition { get { return mousePos; } }
		public static bool anyKeyDown { get { return keys.Count > 0 && !lastKeys.SetEquals(keys) || GetMouseButtonDown(0); } }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		public static bool showCursor { get; set; } = true;
		public static bool lockCursor { get; set; }
		public static int sleepTimeout { get; set; }
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1 : 0; } }
		public bool allowSceneActivation { get; set; } = true;
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsPlayer;
		public static string srcValue { get; internal set; } = "";
		public static string absoluteURL { get; internal set; } = "";
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static string persistentDataPath { get; internal set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin");
		public static string dataPath { get { return persistentDataPath; } }
		public static bool isEditor { get { return false; } }
		public static bool isLoadingLevel { get { return false; } }
		public static int levelCount { get { return Engine.sceneOrder.Count; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; }
		internal static readonly List<string> openedURLs = new List<string>();
		internal static bool quitRequested;

		public static void OpenURL(string url) { openedURLs.Add(url); }
		public static void Quit() { quitRequested = true; }
		public static void LoadLevel(string name) { Engine.RequestLoad(name, false, null); }
		public static void LoadLevel(int index) { Engine.RequestLoad(Engine.sceneOrder[index], false, null); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true, null); }
		public static AsyncOperation LoadLevelAsync(string name) { var op = new AsyncOperation(); Engine.RequestLoad(name, false, op); return op; }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { var op = new AsyncOperation(); Engine.RequestLoad(name, true, op); return op; }
		// Every registered level is fully streamed in this stand-in.
		public static bool CanStreamedLevelBeLoaded(string name) { return Engine.scenes.ContainsKey(name); }
		public static bool CanStreamedLevelBeLoaded(int index) { return index >= 0 && index < Engine.sceneOrder.Count; }
		public static float GetStreamProgressForLevel(string name) { return CanStreamedLevelBeLoaded(name) ? 1 : 0; }
		public static float GetStreamProgressForLevel(int index) { return CanStreamedLevelBeLoaded(index) ? 1 : 0; }
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		public static void Save() { UnityHost.SavePlayerPrefs(); }
	}

	public static class Debug
	{
		public static void Log(object message) { UnityHost.Write("log", message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { UnityHost.Write("warning", message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { UnityHost.Write("error", message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { UnityHost.Write("exception", exception); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void Break() { }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static Color ambientLight { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
