using UnityEngine;

/// <summary>
/// The FIRE button of the battle. Show slides it up to local y 0 over half a second; Hide drops it to y -200
/// at once, so it can't be pressed while it is not the player's turn to shoot.
/// </summary>
public class FireButtonController : MonoBehaviour
{
	public static FireButtonController mInstance;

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
			mInstance.ShowButton();
		}
	}

	void ShowButton()
	{
		iTween.MoveTo(gameObject, iTween.Hash("y", 0, "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
	}

	public static void Hide()
	{
		if (mInstance)
		{
			mInstance.HideButton();
		}
	}

	void HideButton()
	{
		iTween.MoveTo(gameObject, iTween.Hash("y", -200f, "time", 0f, "easetype", iTween.EaseType.linear, "islocal", true));
	}
}
