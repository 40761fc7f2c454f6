// Stand-in for the NGUI 2.x UI plug-in (not the plug-in itself): widgets, atlas, panel and root.
// Nothing is drawn; each widget keeps its state (color, depth, text, sprite, fill) so the scripts can read it back.
using System.Text.RegularExpressions;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;
	[SerializeField] Material mMat;
	[SerializeField] int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Material material { get { return mMat; } set { mMat = value; } }
	public Transform cachedTransform { get { return transform; } }
	// Size of the widget in its own transform's units; the transform's scale gives it its pixel size.
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	// Snaps the position to whole pixels; the placeholder art has no pixel size, so the scale stays.
	public void MakePixelPerfect()
	{
		Vector3 p = cachedTransform.localPosition;
		cachedTransform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Outline }

	[SerializeField] string mText = "";
	public int lineWidth;
	public Effect effectStyle = Effect.None;
	// The game's addition: set before a text that must be shown as given.
	public bool justSetText;

	public string text { get { return mText; } set { mText = value ?? ""; } }

	// Printed size in characters (one character = one unit of the font size the scale gives): the longest
	// line and the number of lines, after colour codes are dropped and lines are wrapped at lineWidth.
	public override Vector2 relativeSize
	{
		get
		{
			string plain = Regex.Replace(mText, @"\[[0-9a-fA-F]{6}\]|\[-\]", "");
			float size = cachedTransform.localScale.x;
			int perLine = lineWidth > 0 && size > 0 ? Mathf.Max(1, (int)(lineWidth / size)) : 0;
			int width = 0, lines = 0;
			foreach (string line in plain.Split('\n'))
			{
				int n = line.Length;
				lines += perLine == 0 || n == 0 ? 1 : (n + perLine - 1) / perLine;
				width = Mathf.Max(width, perLine == 0 ? n : Mathf.Min(n, perLine));
			}
			return new Vector2(width, lines);
		}
	}
}

public class UIAtlas : MonoBehaviour
{
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName = "";
}

public class UISlicedSprite : UISprite
{
	// Left, bottom, right and top border of the sprite in pixels; the placeholder art has none.
	public Vector4 border { get { return new Vector4(0, 0, 0, 0); } }
}

public class UIFilledSprite : UISprite
{
	[SerializeField] float mFillAmount = 1f;
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
}

public class UIPanel : MonoBehaviour
{
	// Centre x, y and size x, y of the clipping rectangle.
	public Vector4 clipRange;
	public float alpha = 1f;
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}
