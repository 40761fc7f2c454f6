/*
 * Clicking this object greys the three assigned labels, then whitens the first UILabel found on it
 * or its children, so that label alone stands out.
 */
using UnityEngine;

public class CheckBoxItemClass : MonoBehaviour {

	public UILabel emailList;
	public UILabel notRead;
	public UILabel hasRead;
	Color unclick = Color.gray;
	Color click = Color.white;

	void OnClick(){
        emailList.color = unclick;
        notRead.color = unclick;
        hasRead.color = unclick;

		UILabel checkBox = this.gameObject.GetComponentInChildren<UILabel>();

        checkBox.color = click;

	}

}
