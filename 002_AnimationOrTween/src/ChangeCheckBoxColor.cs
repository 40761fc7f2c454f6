/*
 * Tints the checkbox background, and the label if one is set, to colorStart at startup, then to
 * colorChecked or colorUnchecked on every state change the checkbox reports.
 */
using UnityEngine;

public class ChangeCheckBoxColor : MonoBehaviour {
	
	public UICheckbox uiCheckbox;
	public UISprite backSprite;
	public UILabel label;
	public Color32 colorStart = new Color32(78,78,78,255);
	public Color32 colorChecked = new Color32(255,255,255,255);
	public Color32 colorUnchecked = new Color32(78,78,87,255);
	
	
	// Use this for initialization
	void Start () {
		backSprite.color = colorStart;
		if(label != null)
			label.color = colorStart;
		uiCheckbox.onStateChange += CheckboxSelect;
	}
	
	void CheckboxSelect (bool isSelect)
	{
		if(isSelect)
		{
			backSprite.color = colorChecked;
			if(label != null)
				label.color = colorChecked;	
		}else{
			backSprite.color = colorUnchecked;
			if(label != null)
				label.color = colorUnchecked;	
		}
	}

}
