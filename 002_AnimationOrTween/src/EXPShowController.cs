/*
 * Shows experience progress from a fraction: SetEXPShow(0.25f) labels "25%" and fills a quarter of
 * the slider.
 */
using UnityEngine;

public class EXPShowController : MonoBehaviour {
	
	public static EXPShowController mInstance;
	public UISlider slider_EXP;
	public UILabel label_EXP;
	
	// Use this for initialization
	void Awake () {
		mInstance=this;
	}
	
	
	public void SetEXPShow(float _rate)
	{
		label_EXP.text=_rate*100+"%";
		slider_EXP.sliderValue=_rate;
	}
	public void ExpChange()
	{
		
	}
}
