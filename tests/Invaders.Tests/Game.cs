// Shared helpers: start the example's scenes on the engine stand-in and drive them as a player would.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
	// A fresh player (the game's statics as a new process has them) with the build's scenes, started at the given scene.
	public static void Start(string scene, int seed = 1, System.Action setup = null)
	{
		GameManager.highscore = 0;
		GameManager.instance = null;
		InvaderControl.iDirection = 0;
		InvaderControl.playerCanMove = InvaderControl.levelEnded = PlayerMove.missileInFlight = false;
		CursorControl.handPos = Vector3.zero;
		CursorControl.diffX = CursorControl.diffY = 0;
		UnityHost.Reset();
		UnityHost.Seed(seed);
		Scenes.Register();
		setup?.Invoke();
		UnityHost.Start(scene);
	}

	// MainGame, run until the base can move (board built, StartPlayer called).
	public static InvaderControl Play(int seed = 1)
	{
		Start("MainGame", seed);
		var ic = Object.FindObjectOfType<InvaderControl>();
		Assert.True(UnityHost.RunUntil(() => InvaderControl.playerCanMove, 400));
		UnityHost.Step();
		return ic;
	}

	public static T Get<T>(object o, string field)
	{
		return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
	}
	public static void Set(object o, string field, object value)
	{
		o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
	}

	public static List<GameObject> Named(string name) { return UnityHost.SceneObjects().FindAll(g => g.name == name && g.activeInHierarchy); }
	public static GameObject One(string name) { var l = Named(name); return l.Count > 0 ? l[0] : null; }
	public static List<GameObject> Invaders() { return UnityHost.SceneObjects().FindAll(g => g.name == "10" || g.name == "20" || g.name == "30"); }
	public static string Text(string name) { return One(name).guiText.text; }

	// Holds Horizontal toward x until the base gets there.
	public static void MoveBaseTo(float x)
	{
		var b = One("base");
		while (Mathf.Abs(b.transform.position.x - x) > 0.15f)
		{
			UnityHost.SetAxis("Horizontal", Mathf.Clamp((x - b.transform.position.x) * 5, -1, 1));
			UnityHost.Step();
		}
		UnityHost.ClearInput();
	}

	// A missile fired from just below a target, as PlayerMove fires it.
	public static GameObject MissileUnder(GameObject target)
	{
		var m = (Rigidbody)Object.Instantiate(Scenes.missile.rigidbody, target.transform.position - new Vector3(0, 1.6f, 0), Quaternion.identity);
		m.velocity = new Vector3(0, 10, 0);
		PlayerMove.missileInFlight = true;
		return m.gameObject;
	}

	// A bomb dropped just above a target, as InvaderControl drops it.
	public static GameObject BombOn(GameObject target)
	{
		var b = (GameObject)Object.Instantiate(Scenes.bomb, target.transform.position + new Vector3(0, 1.6f, 0), Quaternion.identity);
		b.rigidbody.velocity = new Vector3(0, -10, 0);
		return b;
	}

	// Shoots the given invader with a missile from below and steps until the missile is gone.
	public static void Shoot(GameObject target)
	{
		var m = MissileUnder(target);
		Assert.True(UnityHost.RunUntil(() => !m, 30));
	}

	// Title: the screen pixel over a point of the table, and a mouse button pressed or released for a frame.
	public static void Mouse(Vector3 tablePoint)
	{
		UnityHost.SetMousePosition(768 + tablePoint.x * 192, 384 + tablePoint.z * 192);
		UnityHost.Step();
	}
	public static void Button(bool down) { UnityHost.SetMouseButton(0, down); UnityHost.Step(); }
}
