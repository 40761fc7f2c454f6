// Stand-in for the Unity engine (not the engine itself): objects, game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1 }
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	/// <summary>
	/// Unlike Unity, which also defines Space.World as 0, this stub defines only Self.
	/// </summary>
	public enum Space { Self = 1 }

	public class Object
	{
		static int nextId;
		int instanceId = ++nextId;
		string m_name = "";
		internal bool destroyed;
		// A prefab or other asset: outside every scene, never updated, copied by Instantiate.
		internal bool isAsset;
		public HideFlags hideFlags;

		public virtual string name { get { return m_name; } set { m_name = value; } }
		public int GetInstanceID() { return instanceId; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object x ? this == x : o == null && !this; }
		public override int GetHashCode() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal virtual Object CloneAsset() { var c = (Object)MemberwiseClone(); c.instanceId = ++nextId; c.destroyed = false; c.isAsset = false; return c; }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null, null); }
		public static void Destroy(Object obj) { Engine.Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DestroyObject(Object obj) { Engine.Destroy(obj, 0); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		/// <summary>
		/// Given a child object, this marks the root of its hierarchy so the whole tree survives a
		/// load, whereas Unity honours DontDestroyOnLoad only for root objects and their
		/// components.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keepOnLoad = true;
		}
		public static Object FindObjectOfType(Type type) { var all = Engine.FindObjects(type, true); return all.Count > 0 ? all[0] : null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjects(type, false).ToArray(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool keepOnLoad;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			var t = new Transform();
			t.m_go = this;
			t.awoken = true;
			components.Add(t);
			Engine.Register(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_parent)
					if (!t.gameObject.activeFlag) return false;
				return !destroyed;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			Engine.ChangeActivation(this, () => activeFlag = value);
		}
		public void SetActiveRecursively(bool value)
		{
			var all = new List<GameObject>();
			Engine.Collect(this, all);
			Engine.ChangeActivation(this, () => { foreach (var g in all) g.activeFlag = value; });
		}

		public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }
		public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public T[] GetComponents<T>() where T : class { return components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => c as T).ToArray(); }
		public Component GetComponentInChildren(Type type)
		{
			var l = GetComponentsInChildren(type, false);
			return l.Length > 0 ? l[0] : null;
		}
		public T GetComponentInChildren<T>() where T : class { return GetComponentInChildren(typeof(T)) as T; }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var result = new List<Component>();
			var all = new List<GameObject>();
			Engine.Collect(this, all);
			foreach (var g in all)
				if (includeInactive || g.activeInHierarchy)
					foreach (var c in g.components) if (type.IsInstanceOfType(c) && !c.destroyed) result.Add(c);
			return result.ToArray();
		}
		public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => c as T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value, value != null) && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			// The options argument is ignored here, so a missing receiver is never reported,
			// whereas Unity logs an error when RequireReceiver is given and no object up the chain
			// has the method.
			for (Transform t = transform; t != null; t = t.m_parent) Engine.Send(t.gameObject, methodName, value, value != null);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ConstantForce constantForce { get { return GetComponent<ConstantForce>(); } }

		public static GameObject Find(string name) { return Engine.FindGameObject(name); }
		/// <summary>
		/// A tag that is not defined simply matches nothing and gives an empty array in this stub,
		/// unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.SceneObjects().FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject m_go;
		internal bool awoken;
		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go == null ? null : m_go.transform; } }
		public override string name { get { return m_go == null ? base.name : m_go.name; } set { if (m_go != null) m_go.name = value; } }
		public string tag { get { return m_go.tag; } set { m_go.tag = value; } }

		// Called once, when the component first becomes active in the scene (engine components play on awake and so on).
		internal virtual void EngineAwake() { }

		public Component GetComponent(Type type) { return m_go.GetComponent(type); }
		public T GetComponent<T>() where T : class { return m_go.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : class { return m_go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : class { return m_go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return m_go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return m_go.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_go.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { m_go.SendMessageUpwards(methodName, value, options); }

		public Renderer renderer { get { return m_go.renderer; } }
		public Rigidbody rigidbody { get { return m_go.rigidbody; } }
		public Collider collider { get { return m_go.collider; } }
		public AudioSource audio { get { return m_go.audio; } }
		public ParticleEmitter particleEmitter { get { return m_go.particleEmitter; } }
		public GUIText guiText { get { return m_go.guiText; } }
		public GUITexture guiTexture { get { return m_go.guiTexture; } }
		public Light light { get { return m_go.light; } }
		public ConstantForce constantForce { get { return m_go.constantForce; } }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeTime;
		internal int yieldFrame;
		internal bool done;

		internal void Run()
		{
			while (!done)
			{
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); done = true; return; }
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				wait = y;
				yieldFrame = Time.frameCount;
				if (y is WaitForSeconds w) resumeTime = Time.time + w.seconds;
				return;
			}
		}

		internal bool Ready(bool endOfFrame)
		{
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (Time.frameCount <= yieldFrame) return false;
			switch (wait)
			{
				case WaitForSeconds _: return Time.time >= resumeTime;
				case Coroutine c: return c.done;
				case AsyncOperation a: return a.isDone;
				case WWW w: return w.isDone;
				default: return true;
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.FindMethod(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)Engine.Call(this, m, value);
			return routine == null ? null : Engine.StartCoroutine(this, routine);
		}
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
