/*
 * A quantity picker popup. Show stores the maximum, the unit price and a callback, resets the
 * count to 1, enables the parent UIPanel and slides the popup in. Moving the slider maps its value
 * to a count from 1 to Max and updates the count and total labels. OK and Cancel both hide the
 * popup and pass true or false, with the current count, to the callback.
 */
using UnityEngine;
using System;

public class MessageCount : MonoBehaviour
{
    public GameObject OK;
    public GameObject Cancel;
    public UISlider uiSlider;
    public UILabel UiPrice;
    public UILabel Count;
    float Price;
    public static MessageCount my;

    public int Max;
    float sum;
	
	Action<bool,int> Handler;
	int no = 1;
	
	void Start()
	{
        my = this;
        UIEventListener.Get(OK).onClick += OK_OnClick;
        UIEventListener.Get(Cancel).onClick += Cancel_OnClick;

        uiSlider.onValueChange = delegate(float val)
        {
            if (uiSlider.sliderValue == 0 || Max == 1)
            {
                no = 1;
            }
            else if (uiSlider.sliderValue == 1)
            {
                no = Max;
            }
            else
            {
                // Convert.ToInt16 rounds to nearest, ties to even. With Max 10, a slider value of
                // 0.34 gives 3, and 0.35 gives 3.5, which rounds to 4.
                no = Convert.ToInt16(Max * uiSlider.sliderValue / 1);
            }
            // Small slider values can round to zero. For example, Max 3 at 0.1 gives 0.3, which
            // rounds to 0 and is raised to 1.
            if (no == 0)
            {
                no = 1;
            }
            sum = Price * no;
            Count.text = no.ToString();
            UiPrice.text = BaseAttributes.GetString(sum);
        };
	}
	
	public void Show(int max,float price, Action<bool,int> act)
	{
        this.transform.parent.GetComponent<UIPanel>().enabled = true;
        no = 1;
        uiSlider.sliderValue = 0;
		Price = price;
		Max = max;
		Handler = act;
	    // Shows the unit price, which matches the reset count of 1.
	    UiPrice.text = BaseAttributes.GetString(price);
        iTween.MoveTo(this.gameObject, iTween.Hash("y", 0, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
	}
   

    void OK_OnClick(GameObject go)
    {
        this.transform.parent.GetComponent<UIPanel>().enabled = false;
        iTween.MoveTo(this.gameObject, iTween.Hash("y", 800, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
        if (Handler != null)
            Handler(true, no);
    }

    void Cancel_OnClick(GameObject go)
    {
        this.transform.parent.GetComponent<UIPanel>().enabled = false;
        iTween.MoveTo(this.gameObject, iTween.Hash("y", 800, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
        // Cancel still reports the current count, with false as the first argument.
        if (Handler != null)
            Handler(false, no);
    }
}
