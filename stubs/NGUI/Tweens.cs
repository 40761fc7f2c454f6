// Stand-in for the NGUI 2.x UI plug-in (not the plug-in itself): tweens. An enabled tween moves its value
// from `from` to `to` over `duration` seconds of game time, once or back and forth.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;

	float mFactor;
	bool mForward = true;

	void Update()
	{
		float step = duration > 0f ? 1f / duration : 1000f;
		mFactor += (mForward ? step : -step) * Time.deltaTime;
		if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mForward = !mForward; }
			else if (mFactor < 0f) { mFactor = -mFactor - Mathf.Floor(-mFactor); mForward = !mForward; }
		}
		if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor);
			enabled = false;
		}
		else OnUpdate(mFactor);
	}

	// Sets the value at the factor (0: from, 1: to) along the way.
	protected abstract void OnUpdate(float factor);

	// Plays from where the tween stands towards `to` (forward) or `from`.
	public void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
	}

	// Puts the value back at the start of the current direction.
	public void Reset()
	{
		mFactor = mForward ? 0f : 1f;
		OnUpdate(mFactor);
	}

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mFactor = 0f;
		comp.mForward = true;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	// The alpha of the widget on this object, or else of its panel.
	public float alpha
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p.alpha : 0f;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) { w.alpha = value; return; }
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) p.alpha = value;
		}
	}

	protected override void OnUpdate(float factor) { alpha = from * (1f - factor) + to * factor; }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		if (duration <= 0f) { comp.OnUpdate(1f); comp.enabled = false; }
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor) { transform.localScale = from * (1f - factor) + to * factor; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		if (duration <= 0f) { comp.OnUpdate(1f); comp.enabled = false; }
		return comp;
	}
}

// The game only switches it on and off; no scene gives it colours to move between.
public class TweenColor : MonoBehaviour
{
}
