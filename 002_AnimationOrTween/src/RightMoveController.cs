/*
 * Slides its object in or out along local x through a singleton set in Awake: Show tweens to x 0
 * over half a second, Hide moves to x 500 with no animation time, and both static calls do nothing
 * when no instance exists.
 */
using UnityEngine;

public class RightMoveController : MonoBehaviour
{
	public static RightMoveController mInstance;
	
	// Use this for initialization
	void Awake ()
	{
		mInstance = this;
	}
	
	public static void Show()
	{
		if(mInstance)
			mInstance.ShowPanel();
	}
	
	void ShowPanel()
	{
    	iTween.MoveTo(gameObject,iTween.Hash("x",0,"time",0.5f,"easetype",iTween.EaseType.linear,"islocal",true));
	}
	
	public static void Hide()
	{
		if(mInstance)
			mInstance.HidePanel();
	}
	
	void HidePanel()
	{
		iTween.MoveTo(gameObject,iTween.Hash("x",500f,"time",0f,"easetype",iTween.EaseType.linear,"islocal",true));
	}
}
