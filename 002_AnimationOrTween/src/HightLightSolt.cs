/*
 * In each fixed step the sprite is shown while the watched slot holds an item, and it is changed
 * only when that state flips.
 */
using UnityEngine;

public class HightLightSolt : MonoBehaviour {
	public StorageSlot solt;
	public bool isNull;
	public bool current;
	public UISprite uisprite;

	void FixedUpdate () {
		isNull=solt.myItem ==null;
		if(current!=isNull)
		{
			current=isNull;
			uisprite.enabled=!isNull;
			
		}
	}
}
