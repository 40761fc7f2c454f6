/*
 * On Start, sets the assigned scroll bar's value to 0, if one is assigned.
 */
using UnityEngine;

public class ScrollBarSet : MonoBehaviour {

    public UIScrollBar uiScroBar;
    
	void Start () {
        if(uiScroBar)
        {
            uiScroBar.scrollValue = 0;
        }
	}
}
