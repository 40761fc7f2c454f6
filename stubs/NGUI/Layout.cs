// Stand-in for the NGUI 2.x UI plug-in (not the plug-in itself): grid and table layout, and the helpers
// NGUITools and NGUIMath.
using UnityEngine;

// What UIGrid and UITable share: a layout asked for before Start waits for it, and repositionNow lays the
// children out on the next Update. The active children go side by side along one row, in their order.
public abstract class UILayout : MonoBehaviour
{
	public bool repositionNow;

	bool mStarted;

	void Start() { mStarted = true; Reposition(); }

	void Update()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	public void Reposition()
	{
		if (!mStarted) { repositionNow = true; return; }
		float x = 0;
		foreach (Transform t in transform)
			if (t.gameObject.activeSelf) x = Place(t, x);
	}

	// Puts the child at x along the row and gives the x of the next one.
	protected abstract float Place(Transform t, float x);
}

public class UIGrid : UILayout
{
	// Cells of NGUI's default width, 200.
	protected override float Place(Transform t, float x)
	{
		t.localPosition = new Vector3(x, 0, t.localPosition.z);
		return x + 200f;
	}
}

public class UITable : UILayout
{
	// Each child as wide as its widgets, its widgets' top left corner at the row's top.
	protected override float Place(Transform t, float x)
	{
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
		t.localPosition = new Vector3(x - b.min.x, -b.max.y, t.localPosition.z);
		return x + b.size.x;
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
