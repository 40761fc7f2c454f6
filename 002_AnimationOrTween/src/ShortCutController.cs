/*
 * Runs a slide-out shortcut menu that switches scenes. Scene buttons leave any Photon room, start
 * an async load stored in the shared async field, and call OnArrowClick to close the menu. Update
 * clears async once the load is done and hides the whole panel during tutorials and startup
 * scenes. OnArrowClick toggles isMenuShow, slides the menu and turns the arrow with iTween, and
 * its completion callback syncs the black backdrop.
 */
using UnityEngine;
using System.Collections;

public class ShortCutController : MonoBehaviour
{
	public GameObject blackBackground;
	public GameObject menu;
	public GameObject btn_Smithy;
	public GameObject btn_QuickGame;
	public GameObject btn_Lobby;
	public GameObject btn_Rank;
	public GameObject btn_FB;
	public GameObject btn_Draw;
	public GameObject btn_Arrow;
	public bool isMenuShow = false;
	/// <summary>
	/// Set in Awake so other scripts can reach this instance before Start runs.
	/// </summary>
	public static ShortCutController mInstance;
	
	AsyncOperation async;
	UIPanel myPanel;

	void Awake ()
	{
		mInstance = this;	
	}
	
	void Start ()
	{
		myPanel = this.gameObject.GetComponent<UIPanel> ();
		blackBackground.SetActiveRecursively (false);
		UIEventListener.Get (btn_Arrow).onClick += delegate(GameObject obj) {
			StartCoroutine (OnArrowClick (btn_Arrow));
		};
		UIEventListener.Get (btn_Draw).onClick += delegate(GameObject obj) {
			if (Application.loadedLevelName != "TreasureHuntScene") {
				if (PhotonNetwork.room != null) {
					LittleRoomController.LeaveRoomReset ();
				}
				async = Application.LoadLevelAsync ("TreasureHuntScene");
				StartCoroutine (OnArrowClick (btn_Arrow));
				WaitRota.mInstance.Show ();
			}
		};
		UIEventListener.Get (btn_FB).onClick += delegate(GameObject obj) {
			if (Application.loadedLevelName != "FBScene") {
				if (PhotonNetwork.room != null) {
					LittleRoomController.LeaveRoomReset ();
				}
				async = Application.LoadLevelAsync ("FBScene");
				StartCoroutine (OnArrowClick (btn_Arrow));
			}
		};
		UIEventListener.Get (btn_Lobby).onClick += delegate(GameObject obj) {
			if (Application.loadedLevelName != "LobbyScene") {
				if (PhotonNetwork.room != null) {
					LittleRoomController.LeaveRoomReset ();
				}
				async = Application.LoadLevelAsync ("LobbyScene");
				StartCoroutine (OnArrowClick (btn_Arrow));
				WaitRota.mInstance.Show ();
			}
		};
		UIEventListener.Get (btn_QuickGame).onClick += delegate(GameObject obj) {
			// Outside the lobby with no room, this loads the lobby and creates a room once it
			// exists. Inside the lobby, a room is created only when the lobby status is plain
			// lobby. Every other case shows a text tip instead.
			if (Application.loadedLevelName != "LobbyScene" && PhotonNetwork.room == null) {
				if (PhotonNetwork.room != null) {
					LittleRoomController.LeaveRoomReset ();
				}
				async = Application.LoadLevelAsync ("LobbyScene");
				StartCoroutine (OnArrowClick (btn_Arrow));
				StartCoroutine (YieldJoinRoom ());
				WaitRota.mInstance.Show ();
			} else if (Application.loadedLevelName == "LobbyScene") {
				if (LobbyController.sceneStatus == SceneStatus.lobby) {
					if (PhotonNetwork.room != null) {
						LittleRoomController.LeaveRoomReset ();
					}
					StartCoroutine (OnArrowClick (btn_Arrow));
					StartCoroutine (YieldJoinRoom ());
					WaitRota.mInstance.Show ();	
				} else {
					TextTip.mInstance.Show ("您已在房间中!");	
				}
			}  else {
				TextTip.mInstance.Show ("您已在房间中!");	
			}
		};
		UIEventListener.Get (btn_Rank).onClick += delegate(GameObject obj) {
			if (Application.loadedLevelName != "RankScene") {
				if (PhotonNetwork.room != null) {
					LittleRoomController.LeaveRoomReset ();
				}
				async = Application.LoadLevelAsync ("RankScene");
				StartCoroutine (OnArrowClick (btn_Arrow));
				WaitRota.mInstance.Show ();
			}
		};
		UIEventListener.Get (btn_Smithy).onClick += delegate(GameObject obj) {
			if (Application.loadedLevelName != "SmithyScene") {
				if (PhotonNetwork.room != null) {
					LittleRoomController.LeaveRoomReset ();
				}
				async = Application.LoadLevelAsync ("SmithyScene");
				StartCoroutine (OnArrowClick (btn_Arrow));
				WaitRota.mInstance.Show ();
			}
		};
	}
	
	/// <summary>
	/// Polls once a frame until the lobby scene's LobbyController instance exists, then triggers
	/// its create-room click.
	/// </summary>
	IEnumerator YieldJoinRoom ()
	{
		while (LobbyController.mInstance == null) { 
			yield return 1;	
		}
		LobbyController.mInstance.CreatRoomButtonClick (LobbyController.mInstance.gameObject);
	}
	
	IEnumerator OnArrowClick (GameObject obj)
	{
		// While a scene load is pending the toggle waits 0.3 s; otherwise it waits zero seconds
		// before acting.
		if (async != null) {
			yield return new WaitForSeconds (0.3f);
		} else {
			yield return new WaitForSeconds (0);
		}
		isMenuShow = !isMenuShow;
		// Closed state puts the menu at local x -1000 and the arrow at 0 degrees; opening uses x
		// 300 and 180 degrees. While the menu is open, a backdrop click toggles it again.
		int pos = -1000;
		int rotate = 0;
		if (isMenuShow) {
			UIEventListener.Get (blackBackground).onClick = delegate(GameObject back) {
				StartCoroutine (OnArrowClick (btn_Arrow));
			};
			pos = 300;
			rotate = 180;
		}
		iTween.MoveTo (menu, iTween.Hash ("x", pos, "time", 0.2, "easetype", iTween.EaseType.linear, "islocal", true, "oncomplete", "HideBlackBackground", "oncompleteparams", isMenuShow, "oncompletetarget", gameObject)); 
		iTween.RotateTo (obj, iTween.Hash ("z", rotate, "time", 0.2, "easetype", iTween.EaseType.linear, "islocal", true));
	}
	
	/// <summary>
	/// Reads isMenuShow rather than its argument, so the backdrop ends up active only when the menu
	/// is open.
	/// </summary>
	void HideBlackBackground (bool b)
	{
		blackBackground.SetActiveRecursively (isMenuShow);
	}
	
	public void Hide ()
	{
		gameObject.SetActiveRecursively (false);	
	}
	
	/// <summary>
	/// Re-activates the panel but keeps the backdrop off until the menu is opened.
	/// </summary>
	public void Show ()
	{
		gameObject.SetActiveRecursively (true);		
		blackBackground.SetActiveRecursively (false);
	}
	
	void Update ()
	{
		// Every frame, tutorials and the listed startup scenes push the panel to x -1000 and
		// disable its UIPanel. Everywhere else it sits at x -400.
		if (PlayerInfo.isTutorials
			|| Application.loadedLevelName == "MainScene"
			|| Application.loadedLevelName == "LoginScene"
			|| Application.loadedLevelName == "GameLoading"
			|| Application.loadedLevelName == "CreateNewRoleScene") {
			gameObject.transform.localPosition = new Vector3 (-1000, 0, -10);	
			myPanel.enabled = false;
		} else {
			myPanel.enabled = true;	
			gameObject.transform.localPosition = new Vector3 (-400, 0, -10);
		}
		
		// Dropping the finished operation lets OnArrowClick skip its 0.3 s wait next time.
		if (async != null) {
			if (async.isDone) {
				async = null;	
			}	
		}
	}
}
