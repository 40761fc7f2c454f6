/*
 * Extension methods for UIButtonSound buttons that edit the button's visuals and click handlers in
 * one call. Enable and Disable switch the BoxCollider and tint the first UISprite found on the
 * object or its children, and do nothing at all when the button has no BoxCollider. The
 * ChangeButton overloads set text, and optionally a sprite, then either replace the
 * UIEventListener click handlers or add to them.
 */
using UnityEngine;
using System;

public static class GameButton 
{
	/// <summary>
	/// The sprite goes white only when a BoxCollider exists, so the tint tracks clickability.
	/// </summary>
	public static void Enable(this UIButtonSound btn)
	{
		var box = btn.GetComponent<BoxCollider>();
		if(box!=null)
		{
			box.enabled = true;
            UISprite s = btn.GetComponentInChildren<UISprite>();
            if (s != null)
            {
                s.color = Color.white;
            }
		}
	}
	
	/// <summary>
	/// Turns the collider off and grays the sprite, so the button stops getting clicks and looks
	/// inactive.
	/// </summary>
	public static void Disable(this UIButtonSound btn)
	{
		var box = btn.GetComponent<BoxCollider>();
		if(box!=null)
		{
			box.enabled = false;
            UISprite s = btn.GetComponentInChildren<UISprite>();
            if (s != null)
            {
                s.color = Color.gray;
            }
		}
	}

	public static void ChangeText(this UIButtonSound btn,string text)
	{
		var label = btn.GetComponentInChildren<UILabel>();
		if(label!=null)
		{
			label.text = text;
		}
	}

	/// <summary>
	/// Returns null when neither the object nor its children carry a UILabel.
	/// </summary>
	public static string GetText(this UIButtonSound btn)
	{
		var label = btn.GetComponentInChildren<UILabel>();
		if(label!=null)
		{
			return label.text;
		}
		return null;
	}

    public static void ChangeSprite(this UIButtonSound btn, string spriteName)
	{
		var sprite = btn.GetComponentInChildren<UISprite>();
		if(sprite!=null)
		{
			sprite.spriteName = spriteName;
		}
	}
    
	/// <summary>
	/// Assigning rather than adding discards every handler already on onClick.
	/// </summary>
	public static void ReplaceOnClick(this UIButtonSound btn,Action<GameObject> action){
        UIEventListener.Get(btn.gameObject).onClick = (obj) => {
			action(obj);
		};
	}
	
	public static void AddOnClick(this UIButtonSound btn,Action<GameObject> action){
        UIEventListener.Get(btn.gameObject).onClick +=  (obj) => {
			action(obj);
		};
	}
	
	/// <summary>
	/// isReplace true drops earlier click handlers; false keeps them and adds this one.
	/// </summary>
	public static void ChangeButton(this UIButtonSound btn,string text,Action<GameObject> action,bool isReplace){
		ChangeText(btn,text);
		ReplaceAction(btn,action,isReplace);
	}
	
	public static void ChangeButton(this UIButtonSound btn,string text,string spriteName,Action<GameObject> action,bool isReplace){
        ChangeSprite(btn,spriteName);
		ChangeText(btn,text);
		ReplaceAction(btn,action,isReplace);
	}
	
	private static void ReplaceAction(UIButtonSound btn,Action<GameObject> action,bool isReplace){
		if(isReplace){
			ReplaceOnClick(btn,action);
		}else{
			AddOnClick(btn,action);
		}
	}
}
