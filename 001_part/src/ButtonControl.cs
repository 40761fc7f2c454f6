/*
 * Clicking presses the button and its shadow down, plays the button's audio and scrolls a control
 * text across the screen, fading it in and out. Meanwhile the insert-coin text is moved out of
 * view. Releasing raises the button and shadow again. OnMouseDown stops any running coroutines
 * before starting ScrollText, so a repeated click restarts the scroll. Hovering recolours the
 * cursor texture.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ButtonControl : MonoBehaviour {
	public float scrollspeed = 0.1f;
	public Color highlightColor;
	public Color normalColor;
	public GUITexture mouseCursor;
	public GameObject buttonshadow;
	public GUIText insertcoin;
	public GUIText controltext;
	public float startPos = 0.65f;
	public float endPos = -2.65f;
	
	public void  OnMouseDown (){
		audio.Play();
		StopAllCoroutines();
		transform.Translate(Vector3.up*-.055f);
		buttonshadow.transform.Translate(Vector3.right*-.03f,Space.Self);
		StartCoroutine(ScrollText());
	}

	public void  OnMouseUp (){
		transform.Translate(Vector3.up*+.055f);
		buttonshadow.transform.Translate(Vector3.right*+.03f,Space.Self);
	}
	
	public void  OnMouseOver (){
		mouseCursor.color = highlightColor;
	}
	
	public void  OnMouseExit (){
		mouseCursor.color = normalColor;
	}
	
	public IEnumerator  ScrollText (){
		mouseCursor.color = normalColor;
		Vector3 coinPos = insertcoin.transform.position;
		coinPos.y = -1;
		insertcoin.transform.position = coinPos;
		controltext.gameObject.active = true;
		StartCoroutine(Fade(0,1,.4f));
		var isFading = false;
		// The text's x runs from startPos down to endPos at scrollspeed units per second. With the
		// defaults, 3.3 units at 0.1 per second take about 33 seconds of game time.
		for (float i = startPos; i > endPos; i-=Time.deltaTime*scrollspeed){
			Vector3 textPos = controltext.transform.position;
			textPos.x = i;
			controltext.transform.position = textPos;
			// The fade-out starts once x is within 0.35 of endPos. The flag makes sure it starts
			// only once, and its 1-second fade fits inside the remaining 3.5 seconds of scrolling.
			if (i < endPos+.35f && !isFading){
				StartCoroutine(Fade(1,0,1));
				isFading = true;
			}
			yield return null;
		}
		coinPos = insertcoin.transform.position;
		coinPos.y = 0.3f;
		insertcoin.transform.position = coinPos;
		controltext.gameObject.active = false;
	}

	public IEnumerator  Fade (float start,float end,float fadespeed){
		// i grows by deltaTime/fadespeed, so the fade lasts about fadespeed seconds. The loop
		// exits before i reaches 1, so the last alpha set is just short of end.
		for (float i = 0.0f; i < 1.0f; i += Time.deltaTime/fadespeed){
			var c1 = Mathf.Lerp(start,end,i);
			Color tempcolor = controltext.material.color;
			tempcolor.a = c1;
			controltext.material.color = tempcolor;
			yield return null;
		}
	}
}
