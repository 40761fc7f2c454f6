/*
 * Shows one text tip at a time: the static Show forwards to the singleton, which stops any running
 * tip coroutine and starts a new one. Each tip sets its sprite to full alpha, waits for the delay,
 * then fades the sprite out with TweenAlpha over the given time.
 */
using UnityEngine;
using System.Collections;

public class TextureTipController : MonoBehaviour
{
	public UISprite sprite_ahead;
	public UISprite sprite_back;
	
	public static TextureTipController mInstance;
	
	void Awake()
	{
		mInstance = this;
	}
	
	public static void Show(TextureType _tt,float _time,float _delayTime)
	{
		if(mInstance != null)
		{
			mInstance.ShowT(_tt,_time,_delayTime);
		}
	}
	
	void ShowT(TextureType _tt,float _time,float _delayTime)
	{
		// A newer tip cuts off the pending wait of the one before.
		StopAllCoroutines();
		StartCoroutine(ShowTexture(_tt,_time,_delayTime));
	}
	
	IEnumerator ShowTexture(TextureType _tt,float _time,float _delayTime)
	{
		if(_tt == TextureType.BestShoot)
		{
			// Only this type shows the back sprite; the other types hide it.
			sprite_back.enabled = true;
			
			// Alpha is reset to 255 because the previous tip's fade ends at 0.
			sprite_ahead.color = new Color32(255, 255, 255, 255);
			sprite_back.color = new Color32(255, 255, 255, 255);
			
			sprite_ahead.spriteName = "GUI_Font_Achieve_BestShot";
			sprite_ahead.MakePixelPerfect();
			sprite_back.MakePixelPerfect();
			
			yield return new WaitForSeconds(_delayTime);
			
			// Fades to alpha 0 over _time seconds; the sprites stay enabled.
			TweenAlpha.Begin(sprite_back.gameObject,_time,0);
			TweenAlpha.Begin(sprite_ahead.gameObject,_time,0);
		}
		else if(_tt == TextureType.Miss)
		{
			sprite_ahead.color = new Color32(255, 255, 255, 255);
			sprite_back.enabled = false;
			
			sprite_ahead.spriteName = "GUI_Font_Achieve_OKShot";
			sprite_ahead.MakePixelPerfect();
			
			yield return new WaitForSeconds(_delayTime);
			
			TweenAlpha.Begin(sprite_ahead.gameObject,_time,0);
		}
		else if(_tt == TextureType.BadShoot)
		{
			sprite_ahead.color = new Color32(255, 255, 255, 255);
			sprite_back.enabled = false;
					
			sprite_ahead.spriteName = "GUI_Font_Achieve_Miss";
			sprite_ahead.MakePixelPerfect();
			
			yield return new WaitForSeconds(_delayTime);
			
			TweenAlpha.Begin(sprite_ahead.gameObject,_time,0);
		}
		else if(_tt == TextureType.YourTurn)
		{
			sprite_ahead.color = new Color32(255, 255, 255, 255);
			sprite_back.enabled = false;
					
			sprite_ahead.spriteName = "GUI_Font_YourTurn";
			sprite_ahead.MakePixelPerfect();
			
			yield return new WaitForSeconds(_delayTime);
			
			// TextureType values not handled above show nothing.
			TweenAlpha.Begin(sprite_ahead.gameObject,_time,0);
		}
			
	}
}
