/*
 * Animates an experience bar's UISlider with iTween value tweens, letting a gain past the end of
 * the bar finish it and then refill from empty. Show starts the first tween; when asked to, its
 * completion callback starts a second tween for the overflow stored in extraRate.
 */
using UnityEngine;
using System.Collections;

public class ExpSlider : MonoBehaviour {
    public UISlider exp;
	float extraRate;
	/// <summary>
	/// Caps endRate at 1 and keeps the overflow: start 0.6, end 1.3 tweens 0.6→1 over 1.5 s and
	/// leaves extraRate about 0.3; with IsExtra, ValueToExtra then receives 1.5 and tweens 0→0.3.
	/// </summary>
	public void Show(float startRate,float endRate,bool IsExtra){
        if (endRate > 1)
        {
            extraRate = endRate - 1;
            endRate = 1;
        }
		Hashtable hashPar=new Hashtable();
		if(IsExtra){
		    hashPar = iTween.Hash("from", startRate, "to", endRate, "easetype", iTween.EaseType.linear
								, "time", 1.5f, "onupdate", "OnExpIncreaseDisplayer"
								, "oncomplete", "ValueToExtra", "oncompleteparams", 1.5f, "oncompletetarget", gameObject);
		}else{
			  hashPar = iTween.Hash("from", startRate, "to", endRate, "easetype", iTween.EaseType.linear
								, "time", 1.5f, "onupdate", "OnExpIncreaseDisplayer");
		}
		
		iTween.ValueTo(gameObject, hashPar);
	}

    void OnExpIncreaseDisplayer(float newExp)
    {
        exp.sliderValue = newExp;
    }
	/// <summary>
	/// The parameter is used as the tween time, not as a wait, and nothing runs when extraRate is
	/// not positive.
	/// </summary>
	void ValueToExtra(float delay){
		print("进入Delay"+extraRate);
		if(extraRate>0){
			Hashtable hashPar = iTween.Hash("from", 0, "to", extraRate, "easetype", iTween.EaseType.linear
											, "time", delay, "onupdate", "OnExpIncreaseDisplayer");
			iTween.ValueTo(gameObject, hashPar);
		}
	}
}
