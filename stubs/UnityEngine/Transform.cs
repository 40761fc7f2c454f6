// Stand-in for the Unity engine (not the engine itself): the transform tree.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;
		internal Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_parent == null ? lp : m_parent.TransformPoint(lp); }
			set { lp = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? lr : m_parent.rotation * lr; }
			set { lr = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return m_parent == null ? ls : Vector3.Scale(m_parent.lossyScale, ls); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Engine.ChangeActivation(gameObject, () => Reparent(p, worldPositionStays));
		}
		void Reparent(Transform p, bool worldPositionStays)
		{
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 wsc = lossyScale;
			if (m_parent != null) m_parent.children.Remove(this);
			m_parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				if (p != null)
				{
					Vector3 ps = p.lossyScale;
					ls = new Vector3(ps.x != 0 ? wsc.x / ps.x : 0, ps.y != 0 ? wsc.y / ps.y : 0, ps.z != 0 ? wsc.z / ps.z : 0);
				}
				else ls = wsc;
			}
		}

		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_parent) if (t == p) return true; return false; }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				Transform found = null;
				foreach (var c in t.children) if (c.name == part && !c.destroyed) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = lr * Vector3.Scale(ls, p) + lp;
			return m_parent == null ? local : m_parent.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = m_parent == null ? p : m_parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(lr) * (local - lp);
			return new Vector3(ls.x != 0 ? v.x / ls.x : 0, ls.y != 0 ? v.y / ls.y : 0, ls.z != 0 ? v.z / ls.z : 0);
		}

		public void Translate(Vector3 translation) { position += rotation * translation; }
		/// <summary>
		/// The Space argument is ignored, so the move is always along the object's own axes; in
		/// Unity, Space.World moves along world axes.
		/// </summary>
		public void Translate(Vector3 translation, Space relativeTo) { Translate(translation); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		public void Rotate(Vector3 eulers) { lr = lr * Quaternion.Euler(eulers); }
		/// <summary>
		/// The Space argument is ignored, so the turn is always about local axes; in Unity,
		/// Space.World turns about world axes.
		/// </summary>
		public void Rotate(Vector3 eulers, Space relativeTo) { Rotate(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }
	}
}
