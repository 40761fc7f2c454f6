// Stand-in for the Unity engine (not the engine itself): the player loop, message dispatch, coroutines,
// Instantiate, Destroy and scene loading, doing the plain work the scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the scripts of the host's game objects without drawing anything. Step advances the
	/// clock by the given seconds and then works through the frame in this order: it destroys what
	/// is due, calls Start, steps physics, raises mouse events, sends Update, runs invokes and
	/// coroutines, sends LateUpdate and the camera render messages, runs end-of-frame coroutines,
	/// empties the destroy queue again, and finally runs any pending level load. Message methods
	/// are looked up by reflection and cached by type, name and argument. Instantiate clones a
	/// hierarchy and copies serialized fields, pointing references to objects inside the clone at
	/// their copies. Scene loading builds the level from a registered builder and then awakes
	/// everything the builder made.
	/// </summary>
	internal static class Engine
	{
		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly HashSet<Object> assets = new HashSet<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<string> sceneOrder = new List<string>();
		static readonly List<Component> pendingAwake = new List<Component>();
		internal static bool loading;
		static string pendingLevel;
		static bool pendingAdditive;
		static int pendingFrame;
		static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
		static GameObject mouseOver, mouseDownTarget;

		class InvokeEntry { public MonoBehaviour b; public string method; public float time, repeat; public int frame; }

		internal static void Reset()
		{
			foreach (var g in gameObjects.ToArray()) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
			gameObjects.Clear(); behaviours.Clear(); assets.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			scenes.Clear(); sceneOrder.Clear(); pendingAwake.Clear(); pendingOps.Clear();
			loading = false; pendingLevel = null; mouseOver = mouseDownTarget = null;
		}

		internal static void Register(GameObject g) { gameObjects.Add(g); }
		internal static void RegisterAsset(Object o) { assets.Add(o); }

		internal static List<GameObject> SceneObjects() { return gameObjects.FindAll(g => !g.destroyed); }

		internal static void Collect(GameObject root, List<GameObject> into)
		{
			into.Add(root);
			foreach (var c in root.transform.children) Collect(c.gameObject, into);
		}

		internal static void MakeAsset(GameObject root)
		{
			var all = new List<GameObject>();
			Collect(root, all);
			foreach (var g in all)
			{
				g.isAsset = true;
				gameObjects.Remove(g);
				foreach (var c in g.components)
				{
					c.isAsset = true;
					pendingAwake.Remove(c);
					if (c is MonoBehaviour mb) behaviours.Remove(mb);
					// A prefab's material is an asset too; renderer.material copies are not.
					if (c is Renderer r && r.sharedMaterial != null) r.sharedMaterial.isAsset = true;
				}
			}
		}

		// ---- components and activation ----

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(r.m_Type0) == null) AddComponent(go, r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_go = go;
			go.components.Add(c);
			if (go.isAsset) { c.isAsset = true; return c; }
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			if (loading) pendingAwake.Add(c);
			else if (go.activeInHierarchy) AwakeComponent(c);
			return c;
		}

		internal static void AwakeComponent(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			if (c is MonoBehaviour mb)
			{
				Message(mb, "Awake", null, false);
				if (mb.enabledFlag && !mb.destroyed && mb.gameObject.activeInHierarchy) Message(mb, "OnEnable", null, false);
			}
			else c.EngineAwake();
		}

		internal static void ChangeActivation(GameObject root, Action change)
		{
			var all = new List<GameObject>();
			Collect(root, all);
			var before = all.ConvertAll(g => g.activeInHierarchy);
			change();
			if (loading || root.isAsset) return;
			for (int i = 0; i < all.Count; i++)
			{
				var g = all[i];
				bool now = g.activeInHierarchy;
				if (now == before[i]) continue;
				foreach (var c in g.components.ToArray())
				{
					if (now)
					{
						if (!c.awoken) AwakeComponent(c);
						else if (c is MonoBehaviour mb && mb.enabledFlag) Message(mb, "OnEnable", null, false);
					}
					else if (c is MonoBehaviour mb && c.awoken)
					{
						if (mb.enabledFlag) Message(mb, "OnDisable", null, false);
						StopCoroutines(mb);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.awoken || b.m_go == null || !b.m_go.activeInHierarchy) return;
			if (b is MonoBehaviour mb) Message(mb, b.enabledFlag ? "OnEnable" : "OnDisable", null, false);
		}

		// ---- finding ----

		internal static List<Object> FindObjects(Type type, bool firstOnly)
		{
			var result = new List<Object>();
			if (typeof(Component).IsAssignableFrom(type))
			{
				foreach (var g in gameObjects.ToArray())
				{
					if (g.destroyed || !g.activeInHierarchy) continue;
					foreach (var c in g.components)
						if (type.IsInstanceOfType(c) && !c.destroyed) { result.Add(c); if (firstOnly) return result; }
				}
			}
			else
				foreach (var a in assets) if (type.IsInstanceOfType(a) && !a.destroyed && !a.isAsset) result.Add(a);
			return result;
		}

		internal static GameObject FindGameObject(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int i = path.IndexOf('/');
				string first = i < 0 ? path : path.Substring(0, i);
				foreach (var g in gameObjects.ToArray())
				{
					if (g.destroyed || g.transform.m_parent != null || g.name != first) continue;
					var t = i < 0 ? g.transform : g.transform.Find(path.Substring(i + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (var g in gameObjects.ToArray())
				if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		// ---- messages ----

		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, bool hasArg)
		{
			string key = type.AssemblyQualifiedName + "|" + name + "|" + hasArg;
			if (methodCache.TryGetValue(key, out var cached)) return cached;
			MethodInfo zero = null, one = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && zero == null) zero = m;
					else if (n == 1 && one == null) one = m;
				}
				if (zero != null || one != null) break;
			}
			var found = hasArg ? one ?? zero : zero ?? one;
			methodCache[key] = found;
			return found;
		}

		internal static object Call(MonoBehaviour target, MethodInfo m, object value)
		{
			var ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				object v = value;
				if (v == null && pt.IsValueType) v = Activator.CreateInstance(pt);
				else if (v != null && !pt.IsInstanceOfType(v) && v is IConvertible && typeof(IConvertible).IsAssignableFrom(pt))
					v = Convert.ChangeType(v, pt, System.Globalization.CultureInfo.InvariantCulture);
				args = new[] { v };
			}
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}

		// Calls a message method by name on one behaviour; a method that returns IEnumerator is started as a coroutine.
		internal static bool Message(MonoBehaviour b, string name, object value, bool hasArg)
		{
			var m = FindMethod(b.GetType(), name, hasArg);
			if (m == null) return false;
			var r = Call(b, m, value);
			// Here any message method that returns IEnumerator is run as a coroutine, whatever its
			// name. Unity is different: it runs only some messages, such as Start, as coroutines,
			// and it rejects Update or LateUpdate written as one.
			if (r is IEnumerator e && !b.destroyed && b.gameObject.activeInHierarchy) StartCoroutine(b, e);
			return true;
		}

		internal static bool Send(GameObject go, string name, object value, bool hasArg)
		{
			if (go == null || go.destroyed || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) any |= Message(mb, name, value, hasArg);
			return any;
		}

		// ---- coroutines and invokes ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner };
			if (routine == null || !owner || !owner.gameObject.activeInHierarchy)
			{
				if (routine != null) Debug.LogError("Coroutine couldn't be started because the game object '" + (owner ? owner.name : "") + "' is inactive!");
				co.done = true;
				return co;
			}
			co.stack.Push(routine);
			coroutines.Add(co);
			co.Run();
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var co in coroutines) if (co.owner == (object)owner) co.done = true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (co.Ready(endOfFrame)) co.Run();
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { b = b, method = method, time = Time.time + time, repeat = repeat, frame = Time.frameCount });
		}
		internal static void CancelInvoke(MonoBehaviour b, string method)
		{
			invokes.RemoveAll(i => i.b == (object)b && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (!i.b) { invokes.Remove(i); continue; }
				if (Time.frameCount <= i.frame || Time.time < i.time) continue;
				if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
				if (i.b.gameObject.activeInHierarchy) Message(i.b, i.method, null, false);
			}
		}

		// ---- Instantiate and Destroy ----

		internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var a = original.CloneAsset();
				a.name = original.name + "(Clone)";
				RegisterAsset(a);
				return a;
			}
			var map = new Dictionary<Object, Object>();
			var srcAll = new List<GameObject>();
			Collect(src, srcAll);
			var made = new List<GameObject>();
			foreach (var g in srcAll)
			{
				var ng = new GameObject(g.name) { tag = g.tag, layer = g.layer };
				ng.activeFlag = g.activeFlag;
				map[g] = ng;
				map[g.transform] = ng.transform;
				made.Add(ng);
				for (int i = 1; i < g.components.Count; i++)
				{
					var comp = g.components[i];
					if (comp.destroyed) continue;
					var nc = (Component)Activator.CreateInstance(comp.GetType(), true);
					nc.m_go = ng;
					ng.components.Add(nc);
					map[comp] = nc;
					if (nc is MonoBehaviour mb) behaviours.Add(mb);
				}
			}
			foreach (var g in srcAll)
			{
				var nt = ((GameObject)map[g]).transform;
				nt.lp = g.transform.lp; nt.lr = g.transform.lr; nt.ls = g.transform.ls;
				if (g != src) { nt.m_parent = ((GameObject)map[g.transform.m_parent.gameObject]).transform; nt.m_parent.children.Add(nt); }
			}
			foreach (var kv in map)
				if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
			var root = (GameObject)map[src];
			root.name = src.name + "(Clone)";
			root.transform.position = pos ?? src.transform.position;
			root.transform.rotation = rot ?? src.transform.rotation;
			root.transform.ls = src.transform.lossyScale;
			foreach (var ng in made)
				foreach (var c in ng.components)
				{
					if (c is Transform) continue;
					if (loading) pendingAwake.Add(c);
					else if (ng.activeInHierarchy) AwakeComponent(c);
				}
			return original is Component ? map[original] : root;
		}

		static readonly HashSet<string> engineOnlyFields = new HashSet<string> { "m_go", "children", "m_parent", "awoken", "started", "ownsMaterial" };

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly && !engineType) continue;
					if (engineType)
					{
						if (engineOnlyFields.Contains(f.Name) || f.IsInitOnly) continue;
						f.SetValue(dst, Remap(f.GetValue(src), map));
						continue;
					}
					if (!Serialized(f)) continue;
					if (DeepCopy(f.GetValue(src), f.FieldType, map, 0, out var v)) f.SetValue(dst, v);
				}
			}
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
			{
				var copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			return v;
		}

		// Copies a serialized field value the way Unity's serializer does: objects by reference (remapped into the
		// copy), arrays, lists and [Serializable] classes by value; anything else is left at its constructor value.
		static bool DeepCopy(object v, Type declared, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = v;
			if (v == null) return true;
			if (v is Object o) { result = map.TryGetValue(o, out var m) ? m : o; return true; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return true;
			if (depth > 7) return false;
			if (v is Array arr)
			{
				var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++)
					if (DeepCopy(arr.GetValue(i), t.GetElementType(), map, depth + 1, out var e)) copy.SetValue(e, i);
				result = copy;
				return true;
			}
			if (IsList(t))
			{
				var list = (IList)Activator.CreateInstance(t);
				Type et = t.GetGenericArguments()[0];
				foreach (var item in (IList)v)
					list.Add(DeepCopy(item, et, map, depth + 1, out var e) ? e : null);
				result = list;
				return true;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
			{
				object copy;
				try { copy = Activator.CreateInstance(t, true); }
				catch { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (Serialized(f) && !f.IsInitOnly && DeepCopy(f.GetValue(v), f.FieldType, map, depth + 1, out var fv)) f.SetValue(copy, fv);
				result = copy;
				return true;
			}
			return false;
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		internal static void Destroy(Object obj, float t)
		{
			if (!obj) return;
			if (obj.isAsset) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, t > 0 ? Time.time + t : float.NegativeInfinity));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject g)
			{
				var all = new List<GameObject>();
				Collect(g, all);
				foreach (var x in all)
					foreach (var c in x.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken)
						{
							if (mb.enabledFlag && x.activeInHierarchy) Message(mb, "OnDisable", null, false);
							Message(mb, "OnDestroy", null, false);
						}
				if (g.transform.m_parent != null) g.transform.m_parent.children.Remove(g.transform);
				foreach (var x in all)
				{
					foreach (var c in x.components) Forget(c);
					x.destroyed = true;
					gameObjects.Remove(x);
					if (mouseOver == x) mouseOver = null;
					if (mouseDownTarget == x) mouseDownTarget = null;
				}
				return;
			}
			if (obj is Component comp)
			{
				if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
				if (comp is MonoBehaviour mb && mb.awoken && comp.gameObject.activeInHierarchy)
				{
					if (mb.enabledFlag) Message(mb, "OnDisable", null, false);
					Message(mb, "OnDestroy", null, false);
				}
				comp.gameObject.components.Remove(comp);
				Forget(comp);
				return;
			}
			obj.destroyed = true;
			assets.Remove(obj);
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour mb)
			{
				behaviours.Remove(mb);
				StopCoroutines(mb);
				CancelInvoke(mb, null);
			}
			if (c is Collider col) Physics.Forget(col);
		}

		static void RunDestroyQueue()
		{
			var due = destroyQueue.FindAll(kv => kv.Value <= Time.time);
			destroyQueue.RemoveAll(kv => kv.Value <= Time.time);
			foreach (var kv in due) DestroyNow(kv.Key);
		}

		// ---- scenes ----

		// LoadLevel loads at the end of this frame; an async load, which streams in the background, at the end of the
		// next one, so what this frame made has started by then.
		internal static void RequestLoad(string name, bool additive, AsyncOperation op)
		{
			pendingLevel = name;
			pendingFrame = Time.frameCount + (op != null ? 1 : 0);
			pendingAdditive = additive;
			if (op != null) pendingOps.Add(op);
		}

		internal static void LoadNow(string name, bool additive)
		{
			if (!additive)
				foreach (var g in gameObjects.ToArray())
					if (!g.destroyed && g.transform.m_parent == null && !g.keepOnLoad) DestroyNow(g);
			loading = true;
			try { if (scenes.TryGetValue(name, out var build)) build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { loading = false; }
			// A level loaded on top of the others (additive) is not the loaded level.
			if (!additive)
			{
				Application.loadedLevelName = name;
				Application.loadedLevel = sceneOrder.IndexOf(name);
			}
			AwakePending();
			foreach (var mb in behaviours.ToArray())
				if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy && FindMethod(mb.GetType(), "OnLevelWasLoaded", true) != null)
					Message(mb, "OnLevelWasLoaded", sceneOrder.IndexOf(name), true);
		}

		internal static void AwakePending()
		{
			var list = pendingAwake.ToArray();
			pendingAwake.Clear();
			foreach (var c in list)
				if (!c.destroyed && !c.isAsset && c.gameObject.activeInHierarchy) AwakeComponent(c);
		}

		// ---- the frame ----

		internal static void Step(float seconds)
		{
			// What the host's input (a click between two steps) destroyed goes at the end of that input's frame, as
			// in Unity, where input is handled inside the frame: before the next frame starts anything.
			RunDestroyQueue();
			Time.frameCount++;
			Time.realtimeSinceStartup += seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;

			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (var mb in behaviours.ToArray())
					if (mb.awoken && !mb.started && !mb.destroyed && mb.enabledFlag && mb.gameObject.activeInHierarchy)
					{
						mb.started = true;
						any = true;
						Message(mb, "Start", null, false);
					}
				if (!any) break;
			}

			Physics.Simulate(Time.deltaTime);
			MouseEvents();
			ForEachStarted("Update");
			RunInvokes();
			RunCoroutines(false);
			ForEachStarted("LateUpdate");
			foreach (var cam in Camera.allCameras)
			{
				Send(cam.gameObject, "OnPreRender", null, false);
				Send(cam.gameObject, "OnPostRender", null, false);
			}
			RunCoroutines(true);
			RunDestroyQueue();
			if (pendingLevel != null && Time.frameCount >= pendingFrame)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadNow(level, pendingAdditive);
				foreach (var op in pendingOps) op.isDone = true;
				pendingOps.Clear();
			}
			Input.EndFrame();
		}

		internal static void ForEachStarted(string message)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.started && !mb.destroyed && mb.enabledFlag && mb.gameObject.activeInHierarchy)
					Message(mb, message, null, false);
		}

		static void MouseEvents()
		{
			Vector3 mp = Input.mousePosition;
			GameObject hit = null;
			var cams = new List<Camera>(Camera.allCameras);
			cams.Sort((a, b) => b.depth.CompareTo(a.depth));
			foreach (var cam in cams)
			{
				if (!cam.pixelRect.Contains(mp)) continue;
				if (Physics.Raycast(cam.ScreenPointToRay(mp), out RaycastHit h, float.PositiveInfinity, Physics.DefaultRaycastLayers)) { hit = h.collider.gameObject; break; }
			}
			if (mouseOver != hit)
			{
				if (mouseOver) Send(mouseOver, "OnMouseExit", null, false);
				mouseOver = hit;
				if (hit) Send(hit, "OnMouseEnter", null, false);
			}
			if (hit) Send(hit, "OnMouseOver", null, false);
			if (Input.GetMouseButtonDown(0) && hit) { mouseDownTarget = hit; Send(hit, "OnMouseDown", null, false); }
			else if (Input.GetMouseButton(0) && mouseDownTarget) Send(mouseDownTarget, "OnMouseDrag", null, false);
			if (Input.GetMouseButtonUp(0) && mouseDownTarget)
			{
				var target = mouseDownTarget;
				mouseDownTarget = null;
				Send(target, "OnMouseUp", null, false);
				if (hit == target) Send(target, "OnMouseUpAsButton", null, false);
			}
		}
	}
}
