// Stand-in for the NGUI 2.x UI plug-in (not the plug-in itself): grid and table layout, and the helpers
// NGUITools and NGUIMath.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;
	public bool sorted;
	public bool hideInactive = true;

	bool mStarted;

	void Start() { mStarted = true; Reposition(); }

	void Update()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	// Puts the children in cells, row by row (or column by column), maxPerLine to a line (0: one line).
	public void Reposition()
	{
		if (!mStarted) { repositionNow = true; return; }
		List<Transform> list = NGUITools.LayoutChildren(transform, sorted, hideInactive);
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding = Vector2.zero;
	public bool sorted;
	public bool hideInactive = true;
	public bool repositionNow;

	bool mStarted;

	void Start() { mStarted = true; Reposition(); }

	void Update()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	// Lays the children downwards in rows of `columns` (0: one row); each column is as wide and each row as
	// tall as its largest child's widgets, plus the padding on both sides.
	public void Reposition()
	{
		if (!mStarted) { repositionNow = true; return; }
		List<Transform> list = NGUITools.LayoutChildren(transform, sorted, hideInactive);
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		int rows = (list.Count + cols - 1) / cols;
		var bounds = list.ConvertAll(t => NGUIMath.CalculateRelativeWidgetBounds(t));
		float[] widths = new float[cols], heights = new float[rows];
		for (int i = 0; i < list.Count; i++)
		{
			widths[i % cols] = Mathf.Max(widths[i % cols], bounds[i].size.x);
			heights[i / cols] = Mathf.Max(heights[i / cols], bounds[i].size.y);
		}
		float y = 0;
		for (int r = 0; r < rows; r++)
		{
			float x = 0;
			for (int c = 0; c < cols && r * cols + c < list.Count; c++)
			{
				int i = r * cols + c;
				Transform t = list[i];
				Bounds b = bounds[i];
				t.localPosition = new Vector3(x + padding.x - b.min.x, y - padding.y - b.max.y, t.localPosition.z);
				x += widths[c] + padding.x * 2f;
			}
			y -= heights[r] + padding.y * 2f;
		}
	}
}

public static class NGUITools
{
	// One more than the highest widget depth under the object.
	public static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) depth = Mathf.Max(depth, w.depth);
		return depth + 1;
	}

	// The first camera that draws the layer.
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (Camera cam in Camera.allCameras)
			if ((cam.cullingMask & mask) != 0) return cam;
		return null;
	}

	internal static List<Transform> LayoutChildren(Transform parent, bool sorted, bool hideInactive)
	{
		var list = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform t = parent.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorted) list.Sort((a, b) => string.Compare(a.name, b.name));
		return list;
	}
}

public static class NGUIMath
{
	// Bounds of every active widget under the transform, in the transform's own space.
	public static Bounds CalculateRelativeWidgetBounds(Transform root)
	{
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>())
		{
			Vector2 size = w.relativeSize;
			Transform t = w.cachedTransform;
			for (int i = 0; i < 4; i++)
			{
				Vector3 corner = new Vector3((i % 2 - 0.5f) * size.x, (i / 2 - 0.5f) * size.y, 0);
				Vector3 p = root.InverseTransformPoint(t.TransformPoint(corner));
				if (!any) { min = max = p; any = true; }
				else { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
			}
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}
}
