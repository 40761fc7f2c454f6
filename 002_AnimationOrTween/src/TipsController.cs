/*
 * Shows a player-action popup at the mouse and wires its add-friend, email, chat and profile
 * buttons. These act on the player ID that rank entries store in SingleCurrentButton.
 */
using UnityEngine;

public class TipsController : MonoBehaviour
{
	public GameObject friendTips;
	public GameObject add;
	public GameObject email;
	public GameObject chat;
	public GameObject profile;
	static GameObject myGO;
	
	static bool isShow = false;
	static bool flagShow;
	
	void Start ()
	{
		// Show is static and moves this object, so it works only after some instance's Start has
		// run.
		myGO = gameObject;
		
		UIEventListener.Get (add).onClick = delegate(GameObject obj) {
			ContactHelper.AddFriend (Manager.Player.ID, int.Parse (SingleCurrentButton.currentPlayerID));
		};
		UIEventListener.Get (email).onClick = delegate(GameObject obj) {
			EmailSceneController.comeFromOtherScene = true;
			WaitRota.mInstance.Show ();
			Application.LoadLevelAsync ("EmailScene");
		};
		UIEventListener.Get (chat).onClick = delegate(GameObject obj) {
			UpButtonsController.ShowChatPanel (true);
		};
		UIEventListener.Get (profile).onClick = delegate(GameObject obj) {
			PlayerShow.mInstance.Initial (int.Parse (SingleCurrentButton.currentPlayerID), null);
			PlayerShow.mInstance.transform.localPosition = new Vector3 (0, 0, -10);
		};
	}
	
	public static void Show ()
	{
		flagShow = true;
		isShow = true;
		// Offsets the mouse position by half the screen, making it relative to the center. On an
		// 800x600 screen, a mouse at (500, 400) gives (100, 100).
		myGO.transform.localPosition = new Vector3 (Input.mousePosition.x - Screen.width / 2, Input.mousePosition.y - Screen.height / 2, Input.mousePosition.z - 5.0f);
		print (Input.mousePosition.x);
	}
	
	void Update ()
	{
		// The first left press after Show moves friendTips to x 500 and clears the flag.
		if (Input.GetMouseButtonDown (0)) {
			if (flagShow) {
				friendTips.transform.localPosition = new Vector3 (500, 0, 0);	
			}
			flagShow = false;
		}
	}
}
