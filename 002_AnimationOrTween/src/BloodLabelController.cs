using UnityEngine;

/// <summary>
/// Floating blood numbers over fighters and monsters. Show puts a copy of the label over the target with the
/// value ("-75"; a gain shows "+30"), half as big again and yellow for a critical hit, lets it rise and fade
/// for showTime seconds and then removes it. Each call shows its own number, so several hits stack.
/// </summary>
public class BloodLabelController : MonoBehaviour
{
	public static BloodLabelController mInstance;

	public UILabel labelPrefab;
	public Camera uiCamera;
	public float showTime = 1f;

	void Awake()
	{
		mInstance = this;
	}

	void Start()
	{
		if (!uiCamera)
		{
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
	}

	public void Show(int _blood, bool _isCritical, Transform _target)
	{
		UILabel _label = Instantiate(labelPrefab) as UILabel;
		_label.transform.parent = transform;
		_label.transform.localScale = labelPrefab.transform.localScale * (_isCritical ? 1.5f : 1f);
		_label.text = _blood > 0 ? "+" + _blood : _blood.ToString();
		_label.color = _isCritical ? Color.yellow : labelPrefab.color;

		// Starts 1.2 world units above the target, on whole UI units, then rises 50 units as it fades.
		Vector3 _v = Camera.mainCamera.WorldToViewportPoint(_target.position + new Vector3(0, 1.2f, 0));
		_label.transform.position = uiCamera.ViewportToWorldPoint(_v);
		_v = _label.transform.localPosition;
		_v.x = Mathf.RoundToInt(_v.x);
		_v.y = Mathf.RoundToInt(_v.y);
		_v.z = 0;
		_label.transform.localPosition = _v;
		iTween.MoveTo(_label.gameObject, iTween.Hash("y", _v.y + 50, "time", showTime, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
		TweenAlpha.Begin(_label.gameObject, showTime, 0);
		Destroy(_label.gameObject, showTime);
	}
}
