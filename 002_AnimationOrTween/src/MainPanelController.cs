/*
 * Slides UI panels in and out with iTween local-position tweens. A panel counts as shown at
 * coordinate 0 and as hidden at an offset such as 800 on x or y. The static Show* entry points
 * pick one screen to show and send the others away. Some hides pass HideComplete as the iTween
 * callback, so the panel is deactivated only once it has finished sliding out. All static calls go
 * through mInstance and do nothing until Start has set it.
 */
using UnityEngine;

public class MainPanelController : MonoBehaviour
{
	public static MainPanelController mInstance = null;
	
	public GameObject mainPanel;
	public GameObject shopPanel;
	public GameObject lobbyPanel;
	public GameObject roomPanel;
	public GameObject smithyPanel;
	public GameObject chatPanel;
	public GameObject socialPanel;
	public GameObject backpackPanel;
	
	public GameObject lobby_RightPanel;
	public GameObject lobby_LeftTopPanel;
	
	public GameObject room_LeftPanel;
	public GameObject room_MiddlePanel;
	public GameObject room_RightPanel;

	public GameObject lotteryDraw_Panel;
	/// <summary>
	/// mInstance is set in Start, not Awake, so a static Show* call made from another object's
	/// Awake, or from any code that runs before this Start, is silently ignored.
	/// </summary>
	private void Start()
	{
		mInstance = this;
	}
	
	/// <summary>
	/// 显示背包界面
	/// </summary>
	private void ShowBackpackPanel(bool isShow)
	{
		if(isShow)
		{
			// Showing is skipped when x is exactly 0, so the panel is not re-initialized or
			// tweened twice. The comparison is exact, so a panel stopped mid-slide at, say, x=400
			// gets a new tween.
			if(backpackPanel.transform.localPosition.x != 0)
			{
				// The panel is activated before the tween so it is visible while it slides.
				// BackpackController.Initial runs every time the panel is brought in from
				// off-screen.
				backpackPanel.SetActiveRecursively(true);
				BackpackController.mInstance.Initial();
				iTween.MoveTo(backpackPanel, iTween.Hash("x", 0.0f, "time", 0.5f,
				                                "easetype", iTween.EaseType.easeInOutBack, "islocal", true));
			}
		}
		else
		{
			if(backpackPanel.transform.localPosition.x != 800)
			{
				// After 0.5s iTween calls HideComplete on this gameObject with backpackPanel as
				// its argument, so the panel is deactivated only after it reaches x=800.
				iTween.MoveTo(backpackPanel, iTween.Hash("x", 800.0f, "time", 0.5f,
				                                "easetype", iTween.EaseType.easeInOutBack, "islocal", true, "oncomplete", "HideComplete",
				                                "oncompletetarget", gameObject, "oncompleteparams", backpackPanel));
			}
		}
	}
	
	/// <summary>
	/// 缓动结束后的回调
	/// </summary>
	/// <param name="go">缓动物体</param>
	private void HideComplete(GameObject go)
	{
		// A GameObject named "Lobby_RightPanel" stays active; any other object passed in is
		// deactivated along with its children.
		if(go.name !="Lobby_RightPanel")
		{
			go.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// 显示主界面
	/// </summary>
	/// <param name="isShow">是否显示</param>
	private void ShowMainPanel(bool isShow)
	{
		if(isShow)
		{
			// The main panel is only moved and never deactivated, so it stays active while it is
			// off-screen.
			if(mainPanel.transform.localPosition.x != 0)
			{
				iTween.MoveTo(mainPanel, iTween.Hash("x", 0.0f, "time", 0.5f,
				                                "easetype", iTween.EaseType.easeInOutBack, "islocal", true));
			}
		}
		else
		{
			if(mainPanel.transform.localPosition.x != 800)
			{
				iTween.MoveTo(mainPanel, iTween.Hash("x", 800.0f, "time", 0.5f,
				                                "easetype", iTween.EaseType.easeInOutBack, "islocal", true));
			}
		}
	}
	
	private void ShowShopPanel(bool isShow)
	{
		if(isShow)
		{
			// The shop slides vertically: it is shown at y=0 and hidden at y=800.
			if(shopPanel.transform.localPosition.y != 0)
			{
				shopPanel.SetActiveRecursively(true);
				Manager.StoreManager.isShow = true;
				iTween.MoveTo(shopPanel, iTween.Hash("y", 0.0f, "time", 0.5f,
				                                "easetype", iTween.EaseType.easeInOutBack, "islocal", true));
			}
		}
		else
		{
			if(shopPanel == null)
			{
				Debug.Log("FUCK!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
			}
			if(shopPanel.transform.localPosition.y != 800)
			{
				iTween.MoveTo(shopPanel, iTween.Hash("y", 800.0f, "time", 0.5f,
				                                "easetype", iTween.EaseType.easeInOutBack, "islocal", true, "oncomplete", "HideComplete",
				                                "oncompletetarget", gameObject, "oncompleteparams", shopPanel));
			}
		}
	}
	
	private void ShowSmithyPanel(bool isShow)
	{
		if(isShow)
		{
			if(smithyPanel.transform.localPosition.x != 0)
			{
				// Show is called before the slide-in begins. In the hide branch, Hide is called
				// right after the slide-out starts, not when it finishes.
				SmithyPanelController.mInstance.Show();
				iTween.MoveTo(smithyPanel, iTween.Hash("x", 0.0f, "time", 0.5f,
				                                "easetype", iTween.EaseType.easeInOutBack, "islocal", true));
			}
		}
		else
		{
			if(smithyPanel.transform.localPosition.x != 800)
			{
				iTween.MoveTo(smithyPanel, iTween.Hash("x", 800.0f, "time", 0.5f,
				                                "easetype", iTween.EaseType.easeInOutBack, "islocal", true));
				SmithyPanelController.mInstance.Hide();
			}
		}
	}
	
	public void ShowLobby(bool isShow, float _time)
	{
		// A Unity object tests false when it is unassigned or destroyed. In that case the whole
		// method does nothing.
		if(lobby_RightPanel)
		{
			if(isShow)
			{
				if(lobby_RightPanel.transform.localPosition.x != -111.641f)
				{
					// Both lobby parts move together over _time: the right panel to (0, 27) and
					// the top-left panel to (296.285, -243.457). The hide branch sends them to
					// x=800 (y 39.66796) and x=3000.
					iTween.MoveTo(lobby_RightPanel, iTween.Hash("x", 0, "y",27f, "time", _time, "easetype", "easeInOutBack", "islocal", true));
					iTween.MoveTo(lobby_LeftTopPanel, iTween.Hash("x", 296.285f, "y", -243.457f, "time", _time, "easetype", "easeInOutBack", "islocal", true));
				}
			}
			else
			{
				if(lobby_RightPanel.transform.localPosition.x != 800)
				{
					iTween.MoveTo(lobby_RightPanel, iTween.Hash("x", 800.0f, "y",39.66796f, "time", _time, "easetype", "easeInOutBack", "islocal", true));
					iTween.MoveTo(lobby_LeftTopPanel, iTween.Hash("x", 3000.0f, "y", -243.457f, "time", _time, "easetype", "easeInOutBack", "islocal", true));
				}
			}
		}
	}
	
	public void ShowRoom(bool isShow, float _time)
	{
		if(room_LeftPanel)
		{
			if(isShow)
			{
				if(room_LeftPanel.transform.localPosition.y != 0)
				{
					// This runs only on the path where the room is actually brought in, that is,
					// when its left panel is not already at y=0.
					if(PlayerInfo.isTutorials)//如果进入教程就把位置初始化
					{
						Manager.Tutorials.SerPrefs();
					}
					// The left and middle parts slide on y and the right part slides on x. Hiding
					// sends them to y=800, y=-800 and x=800. Only room_LeftPanel's position
					// decides whether any of them move.
					iTween.MoveTo(room_LeftPanel, iTween.Hash("y", 0, "time", _time, "easetype", "easeInOutBack", "islocal", true));
					iTween.MoveTo(room_MiddlePanel, iTween.Hash("y", 0, "time", _time, "easetype", "easeInOutBack", "islocal", true));
					iTween.MoveTo(room_RightPanel, iTween.Hash("x", 0, "time", _time, "easetype", "easeInOutBack", "islocal", true));
				}
			}
			else
			{
				if(room_LeftPanel.transform.localPosition.y != 800)
				{
					iTween.MoveTo(room_LeftPanel, iTween.Hash("y", 800, "time", _time, "easetype", "easeInOutBack", "islocal", true));
					iTween.MoveTo(room_MiddlePanel, iTween.Hash("y", -800, "time", _time, "easetype", "easeInOutBack", "islocal", true));
					iTween.MoveTo(room_RightPanel, iTween.Hash("x", 800, "time", _time, "easetype", "easeInOutBack", "islocal", true));
				}
				
			}
		}
	}
	
	/// <summary>
	/// Shows the shop and sends away the main, smithy, lobby and room panels, each over 1 second.
	/// The backpack is left as it is.
	/// </summary>
	public static void ShowShop()
	{
		if(mInstance)
		{
			mInstance.ShowShopPanel(true);
			mInstance.ShowMainPanel(false);
			mInstance.ShowSmithyPanel(false);
			mInstance.ShowLobby(false, 1.0f);
			mInstance.ShowRoom(false, 1.0f);
		}
	}
	
	public static void ShowSmithy()
	{
		if(mInstance)
		{
			mInstance.ShowShopPanel(false);
			mInstance.ShowMainPanel(false);
			mInstance.ShowSmithyPanel(true);
			mInstance.ShowLobby(false, 1.0f);
			mInstance.ShowRoom(false, 1.0f);
			
			mInstance.ShowBackpackPanel(false);
		}
	}
	
	public static void ShowMain()
	{
		if(mInstance)
		{
			mInstance.ShowShopPanel(false);
			mInstance.ShowMainPanel(true);
			mInstance.ShowSmithyPanel(false);
			mInstance.ShowLobby(false, 1.0f);
			mInstance.ShowRoom(false, 1.0f);
			mInstance.ShowBackpackPanel(false);
		}
	}
	
	/// <summary>
	/// ShowLobby and ShowRoom only swap the lobby and the room with each other; all other panels
	/// keep their state.
	/// </summary>
	public static void ShowLobby()
	{
		if(mInstance)
		{
			mInstance.ShowLobby(true, 1.0f);
			mInstance.ShowRoom(false, 1.0f);			
		}
	}
	
	public static void ShowRoom()
	{
		if(mInstance)
		{
			mInstance.ShowLobby(false, 1.0f);
			mInstance.ShowRoom(true, 1.0f);			
		}
	}

	//无动画快速进入
	public static void ShowLittleRoom()
	{
		if(mInstance)
		{
			// Same moves as ShowRoom, but with a tween time of 0 instead of 1 second.
			mInstance.ShowLobby(false, 0.0f);
			mInstance.ShowRoom(true, 0.0f);			
		}
	}
	
	public static void ShowBackpack(bool isShow)
	{
		if(mInstance)
		{
			// Hiding touches only the backpack. Showing first sends every other main screen away,
			// then brings the backpack in.
			if(!isShow)
			{
				mInstance.ShowBackpackPanel(false);
				return;
			}
			mInstance.ShowShopPanel(false);
			mInstance.ShowMainPanel(false);
			mInstance.ShowSmithyPanel(false);
			mInstance.ShowLobby(false, 1.0f);
			mInstance.ShowRoom(false, 1.0f);
			mInstance.ShowBackpackPanel(true);
		}
	}
	
	/// <summary>
	/// The chat, social and lottery panels do not check their current position, so each call starts
	/// a new tween even if the panel is already in place.
	/// </summary>
	private void ShowChatPanel(bool isShow)
	{
		if(isShow)
		{
			chatPanel.SetActiveRecursively(true);
			iTween.MoveTo(chatPanel, iTween.Hash("y", 0.0f, "time", 0.5f,
			                                "easetype", iTween.EaseType.easeInOutBack, "islocal", true));
		}
		else
		{
			iTween.MoveTo(chatPanel, iTween.Hash("y", 800.0f, "time", 0.5f,
			                                "easetype", iTween.EaseType.easeInOutBack, "islocal", true, "oncomplete", "HideComplete",
			                                "oncompletetarget", gameObject, "oncompleteparams", chatPanel));
			
		}
	}
	
	public static void ShowChat(bool isShow)
	{
		if(mInstance)
		{
			mInstance.ShowChatPanel(isShow);
		}
	}
	
	private void ShowSocial(bool isShow)
	{
		if(isShow)
		{
			socialPanel.SetActiveRecursively(true);
			iTween.MoveTo(socialPanel, iTween.Hash("x", 0.0f, "time", 0.5f,
			                                "easetype", iTween.EaseType.easeInOutBack, "islocal", true));
		}
		else
		{
			iTween.MoveTo(socialPanel, iTween.Hash("x", 800.0f, "time", 0.5f,
			                                "easetype", iTween.EaseType.easeInOutBack, "islocal", true, "oncomplete", "HideComplete",
			                                "oncompletetarget", gameObject, "oncompleteparams", socialPanel));
			
		}
	}
	
	public static void ShowSocialPanel(bool isShow)
	{
		if(mInstance)
		{
			mInstance.ShowSocial(isShow);
		}
	}

	/// <summary>
	/// Unlike the other panels, this one has no static wrapper, so callers need a reference to the
	/// controller, for example through mInstance.
	/// </summary>
	public void ShowLotteryDraw(bool isShow)
	{
		if(isShow)
		{
			lotteryDraw_Panel.SetActiveRecursively(true);
			iTween.MoveTo(lotteryDraw_Panel, iTween.Hash("x", 0.0f, "time", 0.5f,
			                                "easetype", iTween.EaseType.easeInOutBack, "islocal", true));
		}
		else
		{
			iTween.MoveTo(lotteryDraw_Panel, iTween.Hash("x", 800.0f, "time", 0.5f,
			                                "easetype", iTween.EaseType.easeInOutBack, "islocal", true, "oncomplete", "HideComplete",
			                                "oncompletetarget", gameObject, "oncompleteparams", lotteryDraw_Panel));			
		}
	}
}
