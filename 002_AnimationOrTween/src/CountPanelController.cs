/*
 * Runs one shared panel that either asks how many of an item to use or shows a gold price. A
 * static Show overload fills the panel and slides it in. OK or Cancel slides it out and sends
 * noticeMethod to the object passed to Show, which reads the static currentCount. Start must have
 * run first, because every static entry point does nothing while mInstance is null. A CannotClick
 * overlay covers the screen while the panel is open.
 */
using UnityEngine;
using System.Collections;
using DB.Model;
using System.Collections.Generic;

public class CountPanelController : MonoBehaviour
{
    public UILabel label_count1;
    public UILabel label_count2;
    public UISlider slider;
    public UISprite sprite;
	public GameObject button_ok;
	public GameObject button_cancel;
    /// <summary>
    /// The value the notified object reads: the slider count, the gold amount from the price
    /// overload, or 0 after Cancel.
    /// </summary>
    public static int currentCount = 1;
    public int maxCount = 100;
    public static CountPanelController mInstance;
    public GameObject noticeGo;
    public string noticeMethod = "OnCountPanelFinish";
    public int currenSoltNum = 0;
    private static int smeltGold;//合金费用

    void Start()
    {
        mInstance = this;
        if (CannotClick.mInstance != null)
        {
            CannotClick.mInstance.Hide();
        }
        slider.onValueChange += SliderChange;
		
        UIEventListener.Get(button_ok).onClick += ButtonOKClick;
		UIEventListener.Get(button_cancel).onClick += ButtonCancelClick;
    }
	
	void ButtonOKClick(GameObject go)
	{
		ShowPanel(false);
        noticeGo.SendMessage(noticeMethod, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Cancel reports 0 and also clears StorageSlot.storageSlotLock, which OK leaves unchanged.
	/// </summary>
	void ButtonCancelClick(GameObject go)
	{
		ShowPanel(false);
		currentCount = 0;
        noticeGo.SendMessage(noticeMethod, SendMessageOptions.DontRequireReceiver);
        StorageSlot.storageSlotLock = false;
	}
    void SliderChange(float vl)
    {
        // Convert.ToInt16 rounds to the nearest integer, with halves going to even. Example:
        // maxCount 10 and slider 0.25 give 2.5, which becomes 2; slider 0 gives 0.
        currentCount = System.Convert.ToInt16(maxCount * vl);
        label_count2.text = currentCount.ToString();
    }
	
	void ShowPanel(bool isShow)
	{
		if(isShow)
		{
            currentCount = 1;
			// Local y 0 brings the panel into view, and y -1000 parks it out of view.
			iTween.MoveTo(gameObject,iTween.Hash("y", 0.0f, "time", 0.5f, "easetype", "easeInOutBack","islocal",true));
            StartCoroutine(ShowCollider(true));
		}else
		{
			iTween.MoveTo(gameObject,iTween.Hash("y", -1000f, "time", 0.5f, "easetype","easeInOutBack","islocal",true));
            StartCoroutine(ShowCollider(false));
		}
		
	}
    /// <summary>
    /// When opening, the overlay appears after a zero-second wait; when closing, it is removed only
    /// after 0.5 s, the length of the slide-out tween.
    /// </summary>
    IEnumerator ShowCollider(bool isShow)
    {
        if (isShow)
        {
            yield return new WaitForSeconds(0);
            if (CannotClick.mInstance != null)
            {
                CannotClick.mInstance.Show();
            }
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            if (CannotClick.mInstance != null)
            {
                CannotClick.mInstance.Hide();
            }
        }
    }
    public static void Hide()
    {
        if (mInstance)
        {
            mInstance.ShowPanel(false);
        }
    }
    /// <summary>
    /// Slider mode. Example: maxCount 25 under Intensify is capped to 10, and the slider starts at
    /// 1/10 = 0.1, so the count shows 1.
    /// </summary>
    public static void Show(int maxCount, UIAtlas atlas, string spriteName, GameObject go, int cSoltNum = 0)
    {
        if (mInstance)
        {
			mInstance.ShowPanel(true);
            currentCount = 1;
            //换灵时 最大数量为10个
            if (SmithyController.currentFunction != SmithyFunctionType.Intensify)
            {
                mInstance.maxCount = maxCount;
            }
            else
            {
                if (maxCount > 10)
                {
                    mInstance.maxCount = 10;
                }
                else
                {
                    mInstance.maxCount = maxCount;
                }
            }
            mInstance.sprite.atlas = atlas;
            mInstance.sprite.spriteName = spriteName;
            mInstance.sprite.MakePixelPerfect();
            mInstance.noticeGo = go;
            mInstance.currenSoltNum = cSoltNum;
            mInstance.slider.gameObject.SetActive(true);
            // Dividing as double keeps 1/maxCount from being integer division, which would give 0
            // for any maxCount above 1.
            mInstance.slider.sliderValue = (float)(1 / (double)mInstance.maxCount);
            mInstance.label_count1.transform.localPosition = new Vector3(60, 74, -1);
            mInstance.label_count1.text = "数量:";
            mInstance.label_count2.text = currentCount.ToString();
            mInstance.label_count2.transform.localPosition = new Vector3(73, 72, -1);
        }
    }

    /// <summary>
    /// Price mode hides the slider, shows the fourth argument as the gold cost and copies it into
    /// currentCount and smeltGold; currenSoltNum is left as it was.
    /// </summary>
    public static void Show(UIAtlas atlas, string spriteName, GameObject go, int cSoltNum)
    {
        if (mInstance)
        {
            mInstance.ShowPanel(true);
            mInstance.sprite.atlas = atlas;
            mInstance.sprite.spriteName = spriteName;
            mInstance.sprite.MakePixelPerfect();
            mInstance.slider.gameObject.SetActive(false);
            mInstance.label_count1.transform.localPosition = new Vector3(28, 40, -1);
            mInstance.label_count1.text = "需金币:";
            mInstance.label_count2.enabled = true;
            smeltGold = cSoltNum;
            mInstance.label_count2.text = "" + cSoltNum;
            mInstance.label_count2.transform.localPosition = new Vector3(40, 40, -1);
            currentCount = cSoltNum;
            mInstance.noticeGo = go;
        }
    }
}
