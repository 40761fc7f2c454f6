// Stand-in for the iTween tweening library: MoveTo/MoveFrom, ScaleTo/ScaleFrom, RotateTo and ValueTo really change
// their value frame by frame with the easing named, then send "oncomplete" as iTween does. Only the arguments the
// game passes are read (time, delay, easetype, islocal, position/scale or x/y/z, from/to as numbers, onupdate,
// oncomplete, oncompletetarget, oncompleteparams, looptype, looktarget); a new tween of a kind replaces a running one.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only ten of iTween's easing curves and two of its loop types exist here; iTween also has a
	/// plain loop type and many more curves.
	/// </summary>
	public enum EaseType { linear, easeInCubic, easeOutCubic, easeInOutQuart, easeOutSine, easeOutExpo, easeInBack, easeOutBack, easeInOutBack, easeOutBounce }
	public enum LoopType { none, pingPong }

	enum Kind { Move, Scale, Rotate, Value }

	Kind kind;
	bool reverse;
	Hashtable args;
	bool started;
	float delay, time, elapsed;
	EaseType ease;
	LoopType loop;
	bool local;
	Vector3 start, end;
	float valueFrom, valueTo;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable(args.Length / 2);
		// An odd count silently drops the last key here, whereas iTween logs an error and returns
		// null.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, false); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, true); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, false); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, true); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, false); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value, false); }

	static void Launch(GameObject target, Hashtable args, Kind kind, bool reverse)
	{
		var clean = new Hashtable();
		foreach (DictionaryEntry e in args) clean[e.Key.ToString().ToLowerInvariant()] = e.Value;
		foreach (var old in target.GetComponents<iTween>())
			if (old.kind == kind && old.args != null) Destroy(old);
		var t = target.AddComponent<iTween>();
		t.kind = kind;
		t.reverse = reverse;
		t.args = clean;
		t.time = clean.Contains("time") ? Convert.ToSingle(clean["time"]) : 1f;
		t.delay = clean.Contains("delay") ? Convert.ToSingle(clean["delay"]) : 0f;
		t.local = clean.Contains("islocal") && (bool)clean["islocal"];
		t.ease = EaseType.easeOutExpo;
		if (clean["easetype"] is EaseType et) t.ease = et;
		else if (clean["easetype"] is string s && Enum.TryParse(s, true, out EaseType parsed)) t.ease = parsed;
		t.loop = clean["looptype"] is LoopType lt ? lt : LoopType.none;
	}

	void Begin()
	{
		started = true;
		switch (kind)
		{
			case Kind.Move:
				start = local ? transform.localPosition : transform.position;
				end = Target(start, args["position"] is Transform tr ? tr.position : args["position"]);
				break;
			case Kind.Scale:
				start = transform.localScale;
				end = Target(start, args["scale"]);
				break;
			case Kind.Rotate:
				start = local ? transform.localEulerAngles : transform.eulerAngles;
				end = Target(start, null); // the game gives the angles as x, y and z
				for (int i = 0; i < 3; i++) end[i] = start[i] + (((end[i] - start[i] + 180f) % 360f + 360f) % 360f - 180f);
				break;
			case Kind.Value:
				valueFrom = Convert.ToSingle(args["from"]);
				valueTo = Convert.ToSingle(args["to"]);
				break;
		}
		if (reverse) { var s = start; start = end; end = s; }
	}

	// The end: the vector given (else the current one), with the x, y and z given put in.
	Vector3 Target(Vector3 current, object given)
	{
		Vector3 v = given is Vector3 g ? g : current;
		if (args.Contains("x")) v.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) v.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) v.z = Convert.ToSingle(args["z"]);
		return v;
	}

	void Update()
	{
		if (args == null) { Destroy(this); return; }
		if (!started)
		{
			delay -= Time.deltaTime;
			if (delay > 0) return;
			Begin();
		}
		elapsed += Time.deltaTime;
		float p = time > 0 ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(Ease(ease, p));
		if (p < 1f) return;
		if (loop == LoopType.pingPong)
		{
			elapsed = 0;
			var s = start; start = end; end = s;
			var f = valueFrom; valueFrom = valueTo; valueTo = f;
			return;
		}
		var done = args;
		args = null;
		Destroy(this);
		if (done["oncomplete"] is string method)
			(done["oncompletetarget"] as GameObject ?? gameObject).SendMessage(method, done["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
	}

	void Apply(float t)
	{
		if (args["looktarget"] is Transform look) transform.LookAt(look);
		Vector3 v = start + (end - start) * t;
		switch (kind)
		{
			case Kind.Move:
				if (local) transform.localPosition = v; else transform.position = v;
				break;
			case Kind.Scale:
				transform.localScale = v;
				break;
			case Kind.Rotate:
				if (local) transform.localEulerAngles = v; else transform.eulerAngles = v;
				break;
			case Kind.Value:
				if (args["onupdate"] is string method) SendMessage(method, valueFrom + (valueTo - valueFrom) * t, SendMessageOptions.DontRequireReceiver);
				break;
		}
	}

	static float Ease(EaseType type, float t)
	{
		const float s = 1.70158f;
		switch (type)
		{
			case EaseType.linear: return t;
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: t -= 1; return t * t * t + 1;
			case EaseType.easeInOutQuart: if (t < 0.5f) return 8 * t * t * t * t; t -= 1; return 1 - 8 * t * t * t * t;
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2);
			case EaseType.easeInBack: return t * t * ((s + 1) * t - s);
			case EaseType.easeOutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
			case EaseType.easeInOutBack:
				{
					const float s2 = s * 1.525f;
					t *= 2;
					if (t < 1) return 0.5f * (t * t * ((s2 + 1) * t - s2));
					t -= 2;
					return 0.5f * (t * t * ((s2 + 1) * t + s2) + 2);
				}
			case EaseType.easeOutBounce:
				if (t < 1 / 2.75f) return 7.5625f * t * t;
				if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
			default: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
		}
	}
}
