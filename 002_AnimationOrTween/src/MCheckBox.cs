using UnityEngine;

/// <summary>
/// The game's checkbox, a copy of NGUI's UICheckbox that starts unchecked. A click toggles it and
/// shows or hides checkSprite; boxes under the same radioButtonRoot form a group in which checking
/// one unchecks the others and a checked one stays checked when clicked. tw is the tween that
/// goes with the box, switched on and off by its owner.
/// </summary>
public class MCheckBox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public UISprite checkSprite;
	public UITweener tw;
	public Transform radioButtonRoot;
	public OnStateChange onStateChange;

	private bool mChecked;

	void Start()
	{
		if (checkSprite != null) checkSprite.alpha = 0f;
	}

	void OnClick()
	{
		if (enabled) Set(radioButtonRoot != null || !mChecked);
	}

	void Set(bool state)
	{
		if (mChecked == state) return;
		if (radioButtonRoot != null && state)
		{
			foreach (MCheckBox cb in radioButtonRoot.GetComponentsInChildren<MCheckBox>(true))
			{
				if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
			}
		}
		mChecked = state;
		if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
		if (onStateChange != null) onStateChange(state);
	}
}
