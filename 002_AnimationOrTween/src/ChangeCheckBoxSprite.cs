/*
 * Swaps the sprite between two named images as the checkbox state changes, resizing it to the
 * image's pixel size each time.
 */
using UnityEngine;

public class ChangeCheckBoxSprite : MonoBehaviour {
	
	public UISprite mySprite;
	public string spriteNameCheck;
	public string spriteNameUnCheck;
	public UICheckbox checkBox;

	
	// Use this for initialization
	void Start () {
		checkBox.onStateChange += CheckBoxChecked;
	}
	
	void CheckBoxChecked (bool isChecked)
	{
		if(isChecked)
		{
			mySprite.spriteName = spriteNameCheck;
			mySprite.MakePixelPerfect();
		}else{
			mySprite.spriteName = spriteNameUnCheck;
			mySprite.MakePixelPerfect();
		}
	}

}
