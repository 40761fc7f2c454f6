/*
 * Swaps this object's sprite between two names, depending on which lobby checkbox is selected.
 * Start subscribes to both checkboxes, and only selection events change the sprite. Unselecting is
 * ignored, so the sprite keeps the last chosen name.
 */
using UnityEngine;

public class SpriteChange : MonoBehaviour {

    UISprite mySprite;
    
    public string spriteName1;
    public string spriteName2;
    
	// Use this for initialization
	void Start () {
        // Requires a UISprite on this same object.
        mySprite = transform.GetComponent<UISprite>();
        UIEventListener.Get(LobbyController.checkboxRoom).onSelect += RoomCheckBoxChecked;
        UIEventListener.Get(LobbyController.checkboxOnlinePlayer).onSelect += PlayerCheckBoxChecked;
    }

    void RoomCheckBoxChecked(GameObject go, bool isChecked)
    {
        if(isChecked)
        {
            mySprite.spriteName = spriteName1;
			mySprite.MakePixelPerfect();
        }
    }

    void PlayerCheckBoxChecked(GameObject go, bool isChecked)
    {
        if(isChecked)
        {
            mySprite.spriteName = spriteName2;
			mySprite.MakePixelPerfect();
        }
    }
}
