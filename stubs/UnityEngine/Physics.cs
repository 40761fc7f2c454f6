// Stand-in for the Unity engine (not the engine itself): plain physics. Colliders are world axis-aligned boxes;
// rigidbodies integrate velocity, gravity and constant forces; overlaps send the trigger and collision messages.
// Physics.IgnoreCollision silences a pair for triggers as well as for collisions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Approximates physics with world axis-aligned boxes. Physics.Simulate splits a step into at
	/// most 20 substeps; each substep runs FixedUpdate, moves the awake, non-kinematic rigidbodies,
	/// and then tests every pair of live colliders. Trigger pairs get enter, stay and exit
	/// messages. Solid pairs are pushed apart along their shallowest axis and get enter and exit
	/// messages. Contact state stays in static sets, keyed by the pair's instance IDs, until Reset
	/// or Forget clears it.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool freezeRotation;
		internal bool sleeping;


		public void AddForce(Vector3 force)
		{
			if (isKinematic) return;
			sleeping = false;
			velocity += force / mass * Time.fixedDeltaTime;
		}
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddRelativeForce(Vector3 force) { AddForce(transform.rotation * force); }
		/// <summary>
		/// AddTorque divides the torque by mass, where Unity divides by the body's inertia tensor,
		/// so the same torque spins a body at a different rate than in Unity.
		/// </summary>
		public void AddTorque(Vector3 torque)
		{
			if (isKinematic) return;
			sleeping = false;
			angularVelocity += torque / mass * Time.fixedDeltaTime;
		}
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }
		public void Sleep() { velocity = angularVelocity = Vector3.zero; sleeping = true; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }
	}

	public class ConstantForce : Behaviour
	{
		public Vector3 force, relativeForce, torque, relativeTorque;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_parent) { var rb = t.gameObject.rigidbody; if (rb) return rb; }
				return null;
			}
		}
		/// <summary>
		/// Every shape is reduced to a local box. Spheres, capsules and rotated boxes therefore
		/// overlap and take ray hits by their world axis-aligned bounds, unlike Unity, which uses
		/// the true shape.
		/// </summary>
		internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.one); }
		public Bounds bounds
		{
			get
			{
				Bounds lb = LocalBox();
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 c = lb.center + Vector3.Scale(lb.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 w = transform.TransformPoint(c);
					min = Vector3.Min(min, w); max = Vector3.Max(max, w);
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Bounds LocalBox() { return new Bounds(center, size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Bounds LocalBox() { return new Bounds(center, Vector3.one * radius * 2); }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2;
		public int direction = 1;
		internal override Bounds LocalBox()
		{
			Vector3 s = Vector3.one * radius * 2;
			s[direction] = Math.Max(height, radius * 2);
			return new Bounds(center, s);
		}
	}

	/// <summary>
	/// A MeshCollider uses only the bounds box of its mesh, not its triangles as in Unity.
	/// </summary>
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		internal override Bounds LocalBox() { return sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one); }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		// The other body's GameObject: its rigidbody's when it has one, as in Unity.
		public GameObject gameObject { get { return rigidbody ? rigidbody.gameObject : collider.gameObject; } }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Collider collider { get; internal set; }
		public Vector2 textureCoord { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		static readonly HashSet<long> ignored = new HashSet<long>();
		static readonly HashSet<long> triggerContacts = new HashSet<long>();
		static readonly HashSet<long> collisionContacts = new HashSet<long>();
		static readonly Dictionary<long, KeyValuePair<Collider, Collider>> pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();

		static long Key(Collider a, Collider b)
		{
			long x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
		}

		internal static void Reset() { ignored.Clear(); triggerContacts.Clear(); collisionContacts.Clear(); pairs.Clear(); gravity = new Vector3(0, -9.81f, 0); }

		internal static void Forget(Collider c)
		{
			foreach (var kv in new List<KeyValuePair<long, KeyValuePair<Collider, Collider>>>(pairs))
				if (kv.Value.Key == (object)c || kv.Value.Value == (object)c)
				{
					pairs.Remove(kv.Key); triggerContacts.Remove(kv.Key); collisionContacts.Remove(kv.Key); ignored.Remove(kv.Key);
				}
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (!collider1 || !collider2) return;
			long k = Key(collider1, collider2);
			if (ignore) { ignored.Add(k); pairs[k] = new KeyValuePair<Collider, Collider>(collider1, collider2); }
			else ignored.Remove(k);
		}

		static List<Collider> LiveColliders()
		{
			var l = new List<Collider>();
			foreach (var g in Engine.gameObjects)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (var c in g.components)
						if (c is Collider col && col.enabled && !col.destroyed) l.Add(col);
			return l;
		}

		internal static void Simulate(float dt)
		{
			if (dt <= 0) return;
			int n = Math.Min(20, Math.Max(1, (int)Math.Ceiling(dt / Time.fixedDeltaTime - 1e-4)));
			float h = dt / n;
			for (int s = 0; s < n; s++)
			{
				Engine.ForEachStarted("FixedUpdate");
				Integrate(h);
				Contacts();
			}
		}

		static void Integrate(float h)
		{
			foreach (var g in Engine.gameObjects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				var rb = g.rigidbody;
				if (!rb || rb.isKinematic || rb.sleeping) continue;
				Vector3 accel = rb.useGravity ? gravity : Vector3.zero;
				var cf = g.constantForce;
				if (cf && cf.enabled)
				{
					accel += (cf.force + g.transform.rotation * cf.relativeForce) / rb.mass;
					rb.angularVelocity += (cf.torque + g.transform.rotation * cf.relativeTorque) / rb.mass * h;
				}
				rb.velocity += accel * h;
				if (rb.drag > 0) rb.velocity *= Math.Max(0, 1 - rb.drag * h);
				if (rb.angularDrag > 0) rb.angularVelocity *= Math.Max(0, 1 - rb.angularDrag * h);
				g.transform.position += rb.velocity * h;
				float w = rb.angularVelocity.magnitude;
				if (!rb.freezeRotation && w > 1e-6f)
					g.transform.rotation = Quaternion.AngleAxis(w * h * Mathf.Rad2Deg, rb.angularVelocity) * g.transform.rotation;
			}
		}

		static void Contacts()
		{
			var cols = LiveColliders();
			var bounds = new Dictionary<Collider, Bounds>();
			var bodies = new Dictionary<Collider, Rigidbody>();
			foreach (var c in cols) { bounds[c] = c.bounds; bodies[c] = c.attachedRigidbody; }
			var seen = new HashSet<long>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					if (a.destroyed || b.destroyed) continue;
					Rigidbody ra = bodies[a], rb = bodies[b];
					if (!ra && !rb) continue;
					if (ra && ra == rb) continue;
					if (ra && rb && ra.sleeping && rb.sleeping) continue;
					long k = Key(a, b);
					if (ignored.Contains(k)) continue;
					Bounds ba = bounds[a], bb = bounds[b];
					if (a.isTrigger || b.isTrigger)
					{
						if (Penetration(ba, bb, 0, out _, out _))
						{
							seen.Add(k);
							pairs[k] = new KeyValuePair<Collider, Collider>(a, b);
							string msg = triggerContacts.Add(k) ? "OnTriggerEnter" : "OnTriggerStay";
							SendBoth(msg, a, ra, b, rb, null, null);
						}
						continue;
					}
					bool da = ra && !ra.isKinematic, db = rb && !rb.isKinematic;
					if (!da && !db) continue;
					if (Penetration(ba, bb, 0.01f, out int axis, out float depth))
					{
						seen.Add(k);
						pairs[k] = new KeyValuePair<Collider, Collider>(a, b);
						if (depth > 0.01f) Resolve(a, ra, da, b, rb, db, ba, bb, axis, depth - 0.01f, bounds);
						// While a solid pair keeps touching, it gets only OnCollisionEnter once
						// and OnCollisionExit later. OnCollisionStay is never sent, unlike Unity,
						// which sends it each physics step.
						if (collisionContacts.Add(k))
						{
							var ca = new Collision { collider = b, rigidbody = rb };
							var cb = new Collision { collider = a, rigidbody = ra };
							SendBoth("OnCollisionEnter", a, ra, b, rb, ca, cb);
						}
					}
				}
			foreach (var k in new List<long>(triggerContacts))
				if (!seen.Contains(k) && pairs.TryGetValue(k, out var p))
				{
					triggerContacts.Remove(k);
					SendBoth("OnTriggerExit", p.Key, p.Key ? p.Key.attachedRigidbody : null, p.Value, p.Value ? p.Value.attachedRigidbody : null, null, null);
				}
			foreach (var k in new List<long>(collisionContacts))
				if (!seen.Contains(k) && pairs.TryGetValue(k, out var p))
				{
					collisionContacts.Remove(k);
					var ca = new Collision { collider = p.Value, rigidbody = p.Value ? p.Value.attachedRigidbody : null };
					var cb = new Collision { collider = p.Key, rigidbody = p.Key ? p.Key.attachedRigidbody : null };
					SendBoth("OnCollisionExit", p.Key, cb.rigidbody, p.Value, ca.rigidbody, ca, cb);
				}
		}

		static void SendBoth(string msg, Collider a, Rigidbody ra, Collider b, Rigidbody rb, Collision ca, Collision cb)
		{
			SendTo(msg, a, ra, (object)ca ?? b);
			SendTo(msg, b, rb, (object)cb ?? a);
		}

		static void SendTo(string msg, Collider self, Rigidbody body, object arg)
		{
			if (!self) return;
			Engine.Send(self.gameObject, msg, arg, true);
			if (body && body.gameObject != self.gameObject) Engine.Send(body.gameObject, msg, arg, true);
		}

		// Overlap of two boxes grown by slack; axis and depth of the smallest penetration.
		static bool Penetration(Bounds a, Bounds b, float slack, out int axis, out float depth)
		{
			axis = 0; depth = float.MaxValue;
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			for (int i = 0; i < 3; i++)
			{
				float d = Math.Min(amax[i] - bmin[i], bmax[i] - amin[i]) + slack;
				if (d <= 0) return false;
				if (d < depth) { depth = d; axis = i; }
			}
			return true;
		}

		/// <summary>
		/// Only moves the bodies apart and zeroes the velocity component that closes the gap. There
		/// is no bounce, friction or rotation from physics materials as Unity applies.
		/// </summary>
		static void Resolve(Collider a, Rigidbody ra, bool da, Collider b, Rigidbody rb, bool db, Bounds ba, Bounds bb, int axis, float depth, Dictionary<Collider, Bounds> cache)
		{
			float sign = ba.center[axis] < bb.center[axis] ? -1 : 1;
			float shareA = da && db ? 0.5f : da ? 1 : 0;
			Vector3 push = Vector3.zero;
			push[axis] = sign * depth;
			if (da)
			{
				ra.transform.position += push * shareA;
				Vector3 v = ra.velocity;
				if (v[axis] * sign < 0) { v[axis] = 0; ra.velocity = v; }
				foreach (var c in ra.GetComponentsInChildren<Collider>()) if (cache.ContainsKey(c)) cache[c] = c.bounds;
			}
			if (db)
			{
				rb.transform.position -= push * (1 - shareA);
				Vector3 v = rb.velocity;
				if (v[axis] * sign > 0) { v[axis] = 0; rb.velocity = v; }
				foreach (var c in rb.GetComponentsInChildren<Collider>()) if (cache.ContainsKey(c)) cache[c] = c.bounds;
			}
		}

		static bool RayBox(Ray ray, Bounds box, out float t, out int axis)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			axis = 0;
			Vector3 o = ray.origin, d = ray.direction, mn = box.min, mx = box.max;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < mn[i] || o[i] > mx[i]) { t = 0; return false; }
					continue;
				}
				float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) { t = 0; return false; }
			}
			t = tmin;
			return tmin >= 0;
		}

		/// <summary>
		/// The coordinate comes from where the hit point lies inside the mesh's bounding box,
		/// projected on the face most aligned with the hit axis, not from the mesh's UVs as in
		/// Unity. Other colliders give zero, as in Unity.
		/// </summary>
		static Vector2 TextureCoord(Collider c, Vector3 point, int axis)
		{
			if (!(c is MeshCollider mc)) return Vector2.zero;
			Bounds lb = mc.LocalBox();
			Vector3 p = c.transform.InverseTransformPoint(point) - lb.min, s = lb.size;
			float u0 = s.x > 0 ? p.x / s.x : 0, v0 = s.y > 0 ? p.y / s.y : 0, w0 = s.z > 0 ? p.z / s.z : 0;
			Vector3 n = Quaternion.Inverse(c.transform.rotation) * (axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward);
			float ax = Math.Abs(n.x), ay = Math.Abs(n.y), az = Math.Abs(n.z);
			if (az >= ax && az >= ay) return new Vector2(u0, v0);
			if (ax >= ay) return new Vector2(w0, v0);
			return new Vector2(u0, w0);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = distance;
			bool found = false;
			foreach (var c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (!RayBox(ray, c.bounds, out float t, out int axis) || t > best) continue;
				best = t;
				found = true;
				Vector3 point = ray.GetPoint(t);
				hitInfo = new RaycastHit { point = point, collider = c, textureCoord = TextureCoord(c, point, axis) };
			}
			return found;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(new Ray(origin, direction), out hitInfo, distance, DefaultRaycastLayers); }

		/// <summary>
		/// Tests against each collider's bounding box rather than its real shape as Unity does, so
		/// a sphere can report a collider near a box's corner that the true shape would miss.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return LiveColliders().FindAll(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
		}
	}
}
