// The host's part for the artillery game client: starts the web API and Photon server stand-ins on this machine (or,
// with CLIENT_WEB_SERVER set, uses that web API and the Photon server its server list names), boots the D channel's
// Android build at "LoginScene" and steps frames of 1/60 s at the pace of real time, so that two runs share one
// clock. Between frames it takes one command a line from standard input:
//   login <id> <name>        the user signs in on the channel SDK's page
//   click <object path>      a tap on the object (waits up to 10 s for it to appear); a part Name#N of the path is
//                            the N-th child of that name, e.g. of rows cloned from one template
//   type <object path> <text> typing into the input field, the text is the last word (waits alike)
//   press <object path>      a finger down on the object, held (waits alike); release <object path> lifts it
//   drag <object path> <dx> <dy> a finger down on the object moves that many screen pixels and lifts
//   wait <seconds>           lets the game run
//   show [object path]       every active object (under that path), every label text and sprite name
//   server <setting> <value> sets a setting of the web API stand-in this run started (NewRoleCourse, NewRoleGold...)
// It prints the loaded level, tips, message boxes, a battle's shots (the bullet the camera follows) and its win or
// lose banner, label texts, panels and checkboxes that change and the calls the game makes on the phone's activity.
// At the end of the input the game runs 5 s more; when the game quits, the app closes and the run ends.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	static Device device;
	static GameObject selected;
	static string level = "";
	static bool tipShown, boxShown;
	static string banner = "";
	static GameObject shot;
	static int deviceCalls;
	static readonly Dictionary<int, string> texts = new Dictionary<int, string>();
	static readonly Dictionary<int, (string now, int frames, string shown)> panels = new Dictionary<int, (string now, int frames, string shown)>();
	static readonly Dictionary<int, bool> checks = new Dictionary<int, bool>();
	static Servers servers;
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double nextFrame;

	public static void Main(string[] args)
	{
		string url = Environment.GetEnvironmentVariable("CLIENT_WEB_SERVER");
		servers = new Servers(string.IsNullOrEmpty(url) ? null : url);
		// The notice board's text (Object/Notice), as the servers' operator posts it.
		if (servers.Web != null) servers.Web.Notice = "欢迎来到 " + servers.Web.ServerName + "!";
		// The smithy's rolls are seeded, so that a run repeats (with this seed a run's first compose and first smelt
		// succeed).
		if (servers.Web != null) servers.Web.Random = new System.Random(18);
		Console.WriteLine("web API at " + servers.Url + (servers.Web == null ? "" :
			", Photon at 127.0.0.1 ports " + servers.Web.PhotonPortM + ", " + servers.Web.PhotonPortC));
		UnityHost.LogHandler = (kind, text) => { if (kind == "error" || kind == "exception") Print(kind + ": " + text); };
		device = Host.Boot(servers.Url);
		Look();
		// The game runs on while no command has come.
		var lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string read;
			while ((read = Console.ReadLine()) != null) lines.Add(read);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();
		while (!lines.IsCompleted && !device.Closed)
		{
			if (lines.TryTake(out string line)) Line(line);
			else Step();
		}
		if (device.Closed) Print("the game quit: the app is closed");
		else
		{
			Run(5);
			UnityHost.Quit();
		}
		servers.Dispose();
	}

	static void Line(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) { Step(); return; }
		switch (words[0])
		{
			case "login":
				if (words.Length < 3) { Console.WriteLine("login <id> <name>"); return; }
				device.SignIn(words[1], words[2]);
				Step();
				break;
			case "click":
				var target = Find(line.Trim().Substring(5).Trim());
				if (target == null || Untouchable(target)) return;
				target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				Select(target);
				target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				Step();
				break;
			case "type":
				int space = line.Trim().LastIndexOf(' ');
				var input = space > 5 ? Find(line.Trim().Substring(5, space - 5).Trim()) : null;
				if (input == null) return;
				input.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
				input.SendMessage("OnInput", line.Trim().Substring(space + 1), SendMessageOptions.DontRequireReceiver);
				input.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
				Step();
				break;
			case "press":
			case "release":
				var held = Find(line.Trim().Substring(words[0].Length).Trim());
				if (held == null || Untouchable(held)) return;
				held.SendMessage("OnPress", words[0] == "press", SendMessageOptions.DontRequireReceiver);
				if (words[0] == "press") Select(held);
				Step();
				break;
			case "drag":
				string[] parts = line.Trim().Split(' ');
				var dragged = parts.Length > 3 ? Find(string.Join(" ", parts, 1, parts.Length - 3)) : null;
				if (dragged == null || Untouchable(dragged)) return;
				dragged.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				dragged.SendMessage("OnDrag", new Vector2(float.Parse(parts[parts.Length - 2], CultureInfo.InvariantCulture),
					float.Parse(parts[parts.Length - 1], CultureInfo.InvariantCulture)), SendMessageOptions.DontRequireReceiver);
				dragged.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				Step();
				break;
			case "server":
				var setting = servers.Web == null || words.Length < 3 ? null : servers.Web.GetType().GetField(words[1]);
				if (setting == null) { Console.WriteLine("server <setting> <value>: a setting of the web API this run started"); return; }
				setting.SetValue(servers.Web, Convert.ChangeType(words[2], setting.FieldType, CultureInfo.InvariantCulture));
				break;
			case "wait":
				Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "show":
				Show(line.Trim().Substring(4).Trim());
				break;
			default:
				Console.WriteLine("commands: login <id> <name>, click <path>, type <path> <text>, press <path>, release <path>, drag <path> <dx> <dy>, wait <seconds>, show [path], server <setting> <value>");
				break;
		}
	}

	// The object at the path once it is there and has run a frame, as a user waits for a button to show.
	static GameObject Find(string path)
	{
		for (int i = 0; i < 600; i++)
		{
			var go = path.Contains("#") ? At(path) : GameObject.Find(path);
			if (go != null) { Step(); return go; }
			Step();
		}
		Console.WriteLine("no object " + path);
		return null;
	}

	// As NGUI does, the object a finger goes down on is selected: the one selected before hears OnSelect(false).
	static void Select(GameObject target)
	{
		if (selected == target) return;
		if (selected != null) selected.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
		selected = target;
		target.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
	}

	// The active object at a path whose parts may be Name#N, the N-th child of that name.
	static GameObject At(string path)
	{
		Transform at = null;
		foreach (string part in path.Split('/'))
		{
			int hash = part.LastIndexOf('#');
			string name = hash < 0 ? part : part.Substring(0, hash);
			int n = hash < 0 ? 1 : int.Parse(part.Substring(hash + 1));
			var among = at == null ? UnityHost.SceneObjects().FindAll(g => g.transform.parent == null).ConvertAll(g => g.transform) : new List<Transform>(at.Cast<Transform>());
			at = among.FindAll(t => t.name == name).ElementAtOrDefault(n - 1);
			if (at == null) return null;
		}
		return at.gameObject.activeInHierarchy ? at.gameObject : null;
	}

	// A tap misses an object whose collider is off.
	static bool Untouchable(GameObject go)
	{
		if (go.collider == null || go.collider.enabled) return false;
		Console.WriteLine(PathOf(go.transform) + " takes no taps now");
		return true;
	}

	static void Run(float seconds)
	{
		for (int i = (int)Math.Ceiling(seconds * 60 - 1e-3); i > 0; i--) Step();
	}

	static void Print(string s) { Console.WriteLine("[" + Time.frameCount + "] " + s); }

	// One frame, then the wait until the next one is due; a frame that ran late moves the schedule on.
	static void Step()
	{
		UnityHost.Step();
		Look();
		nextFrame += 1.0 / 60;
		double now = clock.Elapsed.TotalSeconds;
		if (nextFrame > now) Thread.Sleep(TimeSpan.FromSeconds(nextFrame - now));
		else if (now - nextFrame > 0.25) nextFrame = now;
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	// What changed on screen since the last frame.
	static void Look()
	{
		if (Application.loadedLevelName != level) Print("level: " + (level = Application.loadedLevelName));
		for (; deviceCalls < UnityHost.AndroidCalls.Count; deviceCalls++)
		{
			var call = UnityHost.AndroidCalls[deviceCalls];
			if (call.Target.EndsWith(".currentActivity")) Print("device: " + call.Member + "(" + string.Join(", ", call.Args) + ")");
		}
		var tip = TextTip.mInstance;
		bool tipNow = tip != null && tip.label.gameObject.activeInHierarchy;
		if (tipNow && (!tipShown || texts.TryGetValue(tip.label.GetInstanceID(), out var old) && old != tip.label.text))
			Print("tip: " + tip.label.text);
		tipShown = tipNow;
		var box = Manager.MassageBox as MassageController;
		bool boxNow = box != null && box.GetComponent<UIPanel>().enabled;
		if (boxNow && !boxShown)
		{
			string text = box.LabelGO.GetComponent<UILabel>().text;
			Print("message box: " + (box.UILabel2.text == "" ? text : text == "" ? box.UILabel2.text : box.UILabel2.text + " / " + text));
		}
		boxShown = boxNow;
		var over = GameOverShowController.mInstance;
		string bannerNow = over != null ? over.sprite.spriteName : "";
		if (bannerNow != banner && bannerNow != "") Print("banner: " + bannerNow);
		banner = bannerNow;
		if (TBDragOrbit.Weapon != shot && TBDragOrbit.Weapon != null && TBDragOrbit.Weapon.layer == 2)
			Print("shot: " + TBDragOrbit.Weapon.name + " from " + TBDragOrbit.Weapon.transform.position);
		shot = TBDragOrbit.Weapon;
		foreach (UILabel label in Object.FindObjectsOfType(typeof(UILabel)))
		{
			int id = label.GetInstanceID();
			bool seen = texts.TryGetValue(id, out var was);
			texts[id] = label.text;
			if (seen ? was == label.text : label.text == "") continue;
			if (box != null && label.transform.IsChildOf(box.transform) || tip != null && label == tip.label) continue;
			Print(PathOf(label.transform) + ": " + label.text.TrimEnd('\n').Replace("\n", " / "));
		}
		Panels();
	}

	// Panels that turn on or off or come to another place or size, once they have stayed so for 10 frames (the
	// first such state of each is where it starts), and checkboxes that are checked or cleared.
	static void Panels()
	{
		foreach (UIPanel panel in Object.FindObjectsOfType(typeof(UIPanel)))
		{
			var t = panel.transform;
			string now = (panel.enabled ? "on" : "off") + " at " + t.localPosition + (t.localScale == Vector3.one ? "" : " scaled " + t.localScale);
			panels.TryGetValue(panel.GetInstanceID(), out var seen);
			seen = now == seen.now ? (now, seen.frames + 1, seen.shown) : (now, 0, seen.shown);
			if (seen.frames == 10 && now != seen.shown)
			{
				if (seen.shown != null) Print(PathOf(t) + ": panel " + now);
				seen.shown = now;
			}
			panels[panel.GetInstanceID()] = seen;
		}
		foreach (UICheckbox box in Object.FindObjectsOfType(typeof(UICheckbox)))
		{
			if (checks.TryGetValue(box.GetInstanceID(), out var was) && was != box.isChecked) Print(PathOf(box.transform) + (box.isChecked ? ": [x]" : ": [ ]"));
			checks[box.GetInstanceID()] = box.isChecked;
		}
	}

	// Every active object (under the path, if one is given), each label's text and each sprite's name.
	static void Show(string under)
	{
		foreach (var go in UnityHost.SceneObjects())
		{
			if (!go.activeInHierarchy || go.hideFlags != HideFlags.None || !PathOf(go.transform).StartsWith(under)) continue;
			var label = go.GetComponent<UILabel>();
			var sprite = go.GetComponent<UISprite>();
			Console.WriteLine("  " + PathOf(go.transform) + (label != null ? ": \"" + label.text + "\"" : "") + (sprite != null && sprite.spriteName != "" ? " (" + sprite.spriteName + ")" : ""));
		}
	}
}
