/*
 * Lines the text up horizontally with an anchor's viewport x once, then hides and shows the GUI
 * text forever, with each state lasting interval seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlinkText : MonoBehaviour
{	
	public float interval = 0.5F;
	public Transform textAnchor;
	
	public virtual IEnumerator Start ()
	{
		var viewX = Camera.main.WorldToViewportPoint(textAnchor.position).x;
		Vector3 position = transform.position;
		position.x = viewX;
		transform.position = position;
		while (true) {
			guiText.enabled = false;
			yield return new WaitForSeconds (interval);
			guiText.enabled = true;
			yield return new WaitForSeconds(interval);
		}
	}
}
