using UnityEngine;

/// <summary>
/// The tip popup. Show puts the localized text (and a value after it) on the label and shows the
/// label for a while, by default two seconds at the label's own place and colour. A new tip
/// replaces the one on screen; a negative time keeps the tip until the next one.
/// </summary>
public class TextTip : MonoBehaviour
{
	public static TextTip mInstance;

	public UILabel label;

	private const float ShowTime = 2f;

	private Vector3 defaultPosition;
	private Color defaultColor;

	void Awake()
	{
		mInstance = this;
		defaultPosition = label.transform.localPosition;
		defaultColor = label.color;
		label.gameObject.SetActive(false);
	}

	public void Show(string text)
	{
		Show(text, string.Empty);
	}

	public void Show(string text, string value)
	{
		Display(Localize(text) + value, defaultPosition, ShowTime, defaultColor);
	}

	public void Show(string text, int time)
	{
		Display(Localize(text), defaultPosition, time, defaultColor);
	}

	public void Show(string text, Vector3 position, float time)
	{
		Display(Localize(text), position, time, defaultColor);
	}

	public void Show(string text, Vector3 position, float time, Color32 color)
	{
		Display(Localize(text), position, time, color);
	}

	public void Show(string text, string value, Vector3 position, float time)
	{
		Display(Localize(text) + value, position, time, defaultColor);
	}

	string Localize(string text)
	{
		return MLocalization.instance.LocalizeByValue(text);
	}

	void Display(string text, Vector3 position, float time, Color color)
	{
		CancelInvoke("Hide");
		label.text = text;
		label.color = color;
		label.transform.localPosition = position;
		label.gameObject.SetActive(true);
		if (time >= 0)
		{
			Invoke("Hide", time);
		}
	}

	void Hide()
	{
		label.gameObject.SetActive(false);
	}
}
