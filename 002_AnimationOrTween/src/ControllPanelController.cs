using UnityEngine;

/// <summary>
/// The battle's bottom control panel (skills and force gauge) under BottomAnchor. Show slides it up to local
/// y 0 over half a second; Hide drops it to y -200 at once, out of sight and out of reach.
/// </summary>
public class ControllPanelController : MonoBehaviour
{
	public static ControllPanelController mInstance;

	void Awake()
	{
		mInstance = this;
	}

	/// <summary>
	/// Does nothing until an instance has run Awake.
	/// </summary>
	public static void Show()
	{
		if (mInstance)
		{
			mInstance.ShowPanel();
		}
	}

	void ShowPanel()
	{
		iTween.MoveTo(gameObject, iTween.Hash("y", 0, "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
	}

	public static void Hide()
	{
		if (mInstance)
		{
			mInstance.HidePanel();
		}
	}

	void HidePanel()
	{
		iTween.MoveTo(gameObject, iTween.Hash("y", -200f, "time", 0f, "easetype", iTween.EaseType.linear, "islocal", true));
	}
}
