/*
 * Fills a gauge from the dander value. When full, it shows a full marker, starts a TweenScale
 * pulse and enables the collider; below full, these are reset and switched off.
 */
using UnityEngine;

public class StrokeController : MonoBehaviour
{
	public static StrokeController mInstance;
	
	public UIFilledSprite uIFilledSprite;
	
	public UISprite sprite_Full;
	
	private float _dander;
	public float dander
	{
		set{
			_dander = value;
			// The fill gets the value as passed; only the stored value is clamped to the range 0
			// to 1, so 1.3 reads back as 1.
			uIFilledSprite.fillAmount = value;
			if(_dander >= 1)
			{
				sprite_Full.enabled = true;
				// Starting the tween only while it is off keeps repeated full values from
				// restarting it.
				if(!tweenScale.enabled)
				{
					transform.localScale = new Vector3(1,1,1);
					tweenScale.enabled = true;
					collider.enabled = true;
				}
			
				_dander = 1;
			}
			else
			{
				sprite_Full.enabled = false;
				if(transform.localScale.x != 1)
				{
					transform.localScale = new Vector3(1,1,1);
				}
				
				if(tweenScale.enabled)
				{
					tweenScale.enabled = false;
					collider.enabled = false;
				}
				if(_dander <= 0)
				{
					_dander = 0;
				}	
			}
		}
		get{
			return _dander;
		}
	}
	
	private TweenScale tweenScale;
	// Use this for initialization
	void Awake ()
	{
		mInstance = this;
		tweenScale = gameObject.GetComponent<TweenScale>();
		
		// Runs after tweenScale is fetched, because the setter uses it.
		dander = 0;
	}
}
