/*
 * Builds a friend list popup from ContactController.Friends, colours each name by user level,
 * stores the clicked name in selected, and moves the popup aside when the mouse is released
 * without a drag. Show puts the panel at zero height, tweens its height back to full, clears old
 * rows, adds one item per friend and then has UIGrid lay them out. Update checks each left-button
 * release. The isDrag flag, set by any row's onDrag, stops the popup from closing on that release
 * and is then cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendList : MonoBehaviour
{
	
	public GameObject mInstance;
	public GameObject btn_UserFriendItem;
	public GameObject grid_Friend;
	public string selected;
	bool isDrag = false;
	bool isFriendListShow = false;

	void Start ()
	{
		mInstance = gameObject;
	}
	
	public void Show ()
	{
		mInstance.transform.localPosition = new Vector3 (-260, 160, -1);
		// Height starts at 0 so the iTween scale to 1 unfolds the panel vertically over 0.2
		// seconds.
		mInstance.transform.localScale = new Vector3 (1, 0, 1);
		
		
		iTween.ScaleTo (mInstance.gameObject, iTween.Hash ("y", 1f, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack, "islocal", true));
		if (grid_Friend.transform.childCount != 0) {
			// Children are removed last to first and detached before Destroy, which only runs at
			// frame end, so Reposition sees only the new rows.
			for (int i = grid_Friend.transform.childCount - 1; i >= 0; i--) {	
				Transform child = grid_Friend.transform.GetChild (i);
				child.parent = null;
				Destroy (child.gameObject);
			}	
		}
		List<Dictionary<string,object>> jArray = ContactController.Friends;
		for (int i = 0; i < jArray.Count; i++) {
			GameObject go = Instantiate (btn_UserFriendItem) as GameObject;
			go.transform.parent = grid_Friend.transform;
			go.transform.parent.parent.localPosition = new Vector3 (0, 0, -2);
			go.transform.localScale = new Vector3 (1, 1, 1);
			go.transform.localPosition = new Vector3 (0, 0, 0);
			UILabel username = go.GetComponentInChildren<UILabel> ();
			username.text = jArray [i] ["NN"].ToString ();
			// The level is read with int.Parse, so a non-numeric value throws and the remaining
			// rows are not built; for example, level 25 gets the third colour band.
			username.color = GetUserLevelColor (int.Parse (jArray [i] ["UL"].ToString ()));
			UIEventListener.Get (go).onDrag += delegate(GameObject obj, Vector2 v2) {
				isDrag = true;
			};
			UIEventListener.Get (go).onClick += delegate(GameObject obj) {
				// The closure captures this row's label, so selected holds the name of the row
				// that was clicked.
				selected = username.text;
			};
		}
		grid_Friend.GetComponent<UIGrid> ().Reposition ();
		isFriendListShow = true;
	}
	
	Color GetUserLevelColor (int userLevel)
	{
		if (userLevel <= 10) {
			return Color.grey;	
		} else if (userLevel <= 20) {
			return Color.yellow;	
		} else if (userLevel <= 30) {
			return new Color32 (255, 215, 0, 255);	
		} else if (userLevel <= 40) {
			return new Color32 (255, 69, 0, 255);	
		} else if (userLevel <= 50) {
			return new Color32 (153, 50, 204, 255);	
		} else {
			return new Color32 (255, 20, 147, 255);	
		}
	}
	
	void Update ()
	{
		if (Input.GetMouseButtonUp (0)) {
			// Closing works only after Show has run once; nothing here resets isFriendListShow.
			if (isFriendListShow && !isDrag) {
				mInstance.transform.localPosition = new Vector3 (-500, 0, 0);
			}
			isDrag = false;
		}
	}
}
