// Stand-in for the Unity engine (not the engine itself): nothing is drawn; renderers, materials, textures,
// cameras, lights, GUI elements and particles keep their state so the scripts can read it back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps rendering state without drawing anything. Textures hold a pixel array with repeat or
	/// clamp addressing, and materials hold named colours, textures and offsets. A renderer copies
	/// its shared material on the first read of material. Cameras map points between world,
	/// viewport and screen from their transform and the screen size.
	/// </summary>
	public class Texture : Object
	{
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
	}
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { Resize(width, height); Engine.RegisterAsset(this); }
		public int width { get; set; }
		public int height { get; set; }
		public bool Resize(int w, int h)
		{
			width = w; height = h;
			pixels = new Color[w * h];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
			return true;
		}
		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat) { x = ((x % width) + width) % width; y = ((y % height) + height) % height; }
			else { x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1); }
			return y * width + x;
		}
		public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color c) { pixels[Index(x, y)] = c; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
		public int appliedCount { get; private set; }
		/// <summary>
		/// Apply only counts calls in appliedCount; unlike Unity, it uploads nothing to the GPU.
		/// </summary>
		public void Apply() { appliedCount++; }
		internal override Object CloneAsset() { var t = (Texture2D)base.CloneAsset(); t.pixels = (Color[])pixels.Clone(); return t; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material() { colors["_Color"] = Color.white; Engine.RegisterAsset(this); }
		public Material(Material source) : this()
		{
			name = source.name;
			foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
			foreach (var kv in source.offsets) offsets[kv.Key] = kv.Value;
			foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
		}
		internal override Object CloneAsset() { return new Material(this); }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } }
		public Color GetColor(string n) { return colors.TryGetValue(n, out var c) ? c : Color.clear; }
		public void SetColor(string n, Color c) { colors[n] = c; }
		public Texture GetTexture(string n) { return textures.TryGetValue(n, out var t) ? t : null; }
		public void SetTexture(string n, Texture t) { textures[n] = t; }
		public Vector2 GetTextureOffset(string n) { return offsets.TryGetValue(n, out var v) ? v : Vector2.zero; }
		public void SetTextureOffset(string n, Vector2 offset) { offsets[n] = offset; }
	}

	public class Mesh : Object
	{
		public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
		public Mesh() { Engine.RegisterAsset(this); }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material m_shared;
		bool ownsMaterial;
		public Material sharedMaterial { get { return m_shared; } set { m_shared = value; ownsMaterial = false; } }
		// The first read makes this renderer's own copy of the shared material, named "<name> (Instance)".
		public Material material
		{
			get
			{
				if (m_shared != null && !ownsMaterial)
				{
					var copy = new Material(m_shared) { name = m_shared.name + " (Instance)" };
					m_shared = copy;
					ownsMaterial = true;
				}
				return m_shared;
			}
			set { m_shared = value; ownsMaterial = true; }
		}
	}
	public class MeshRenderer : Renderer { }

	public class Projector : Behaviour
	{
		public Material material;
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public bool orthographic;
		public float orthographicSize = 5;
		public float depth;
		public int cullingMask = -1;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get
			{
				foreach (var c in allCameras) if (c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }
		public static Camera[] allCameras
		{
			get
			{
				var l = Engine.FindObjects(typeof(Camera), false).ConvertAll(o => (Camera)o);
				l.RemoveAll(c => !c.enabled);
				return l.ToArray();
			}
		}
		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}
		public float aspect { get { Rect p = pixelRect; return p.height > 0 ? p.width / p.height : 1; } }
		float HalfHeight(float depth) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth; }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hh = HalfHeight(l.z == 0 ? 1e-6f : l.z);
			return new Vector3(0.5f + l.x / (hh * aspect) * 0.5f, 0.5f + l.y / hh * 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float hh = HalfHeight(v.z);
			Vector3 l = new Vector3((v.x * 2 - 1) * hh * aspect, (v.y * 2 - 1) * hh, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect p = pixelRect;
			return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect p = pixelRect;
			return new Vector3((s.x - p.x) / p.width, (s.y - p.y) / p.height, s.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			if (orthographic)
				return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
	}

	public class GUIElement : Behaviour { }

	public class GUIText : GUIElement
	{
		public string text = "";
		Material m_material;
		public Material material { get { return m_material ?? (m_material = new Material { name = "Font Material" }); } }
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float maxSize = 0.1f;
		public float maxEnergy = 3;
		public float maxEmission = 50;
	}

	public class AnimationClip : Object { public float length; }

	public class Animation : Behaviour
	{
		/// <summary>
		/// Play returns true and plays nothing for any name, whereas Unity returns false when no
		/// clip of that name can be played.
		/// </summary>
		public bool Play(string animation) { return true; }
	}
}
