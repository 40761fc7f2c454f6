/*
 * Draws a whole number with one or two digit sprites and, after Show, changes it by one each
 * second, up or down. Setting ctime redraws the digits, and reaching exactly 0 stops the count and
 * raises onCountOver. isInGame picks between two sets of sprite offsets, and Stop hides both
 * sprites and ends the tick coroutine.
 */
using System.Collections;
using UnityEngine;

public class CountDown : MonoBehaviour
{
	private int _ctime;
	public UISprite sprite_0;
	public UISprite sprite_1;
    
	private bool isCount;

    public static CountDown mInstance;

	public bool isInGame;

	public  delegate void CountOverHandler();
	public event CountOverHandler onCountOver;
	public int ctime
	{
		get
		{
			return this._ctime;
		}
		set
		{
			this._ctime = value;
			// Values 0–9 use sprite_0 alone. Negative values change no sprite, and values of 10 or
			// more are drawn only while isCount is true.
			if (value < 10)
			{
				if (_ctime >= 0)
				{
					sprite_0.enabled = true;
					sprite_1.enabled = false;
					if (isInGame) 
					{
						sprite_0.transform.localPosition = new Vector3 (11.78653f,0,0);
					}
					else
					{
						sprite_0.transform.localPosition = new Vector3 (0,38.5f,0);
					}
					sprite_0.spriteName = "GUI_Font_Num" + value;
				}
				// Only an exact 0 ends the count, so counting up from 1 never fires onCountOver.
				// Show(true, 0) fires it at once, and the loop started afterwards exits because
				// isCount is false.
				if (_ctime == 0)
				{
					isCount = false;
					Stop();
					if (onCountOver != null)
					{
						onCountOver();
					}
				}
			}
			else if (isCount)
			{
				sprite_0.enabled = true;
				sprite_1.enabled = true;
				if (isInGame) 
				{
					sprite_0.transform.localPosition = new Vector3 (-1.153603f,0,0);
				}
				else
				{
					sprite_0.transform.localPosition = new Vector3 (-28,38.5f,0);
				}
				// Splits into tens and units, e.g. 37 gives sprites "GUI_Font_Num3" and
				// "GUI_Font_Num7".
				int temp1 = value / 10;
				int temp2 = value % 10;
				sprite_0.spriteName = "GUI_Font_Num" + temp1;
				sprite_1.spriteName = "GUI_Font_Num" + temp2;
			}
			sprite_0.MakePixelPerfect();
			sprite_1.MakePixelPerfect();
		}
	}

	void Awake()
    {
        mInstance = this;
	}
	
	public void Show(bool _isAdd,int _begin)
	{
		// isCount must be true before ctime is set, or a start value of 10 or more would not be
		// drawn.
		isCount = true;
		ctime = _begin;
		// Cancels any earlier tick loop so two coroutines never change ctime together.
		StopAllCoroutines ();
		StartCoroutine(StartCount(_isAdd));
	}

	public void Stop()
	{
		StopAllCoroutines ();
		sprite_0.enabled = false;
		sprite_1.enabled = false;
	}
	IEnumerator StartCount(bool _isAdd)
	{
		while(isCount)
		{
			yield return new WaitForSeconds(1f);
			if (_isAdd)
			{
				ctime++;
			}
			else
			{
				ctime--;
			}
		}
	}
}
