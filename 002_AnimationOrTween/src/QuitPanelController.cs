/*
 * Drives a quit confirmation panel: Start wires the quit button, a cancel collider, a cancel
 * button and an OK button to their handlers. Opening enables the UIPanel and slides it to local y
 * 0. Cancelling moves it to y 1000 and disables the panel from a coroutine. OK flags a self-quit,
 * then leaves the current Photon room or, with no room, loads MainScene directly.
 */
using System.Collections;
using UnityEngine;

public class QuitPanelController : MonoBehaviour
{
	public GameObject	quit_button;
	public GameObject	sprite_button;
	private bool	isGameBegin; 
	public GameObject collider_cancel;
	public GameObject button_OK;
	public GameObject button_Cancel;
	
	UIPanel mPanel;
	
	// Use this for initialization
	void Start ()
	{
		mPanel = gameObject.GetComponent<UIPanel>();
		
		UIEventListener.Get(quit_button).onClick += this.QuitButtonClick;
		UIEventListener.Get(collider_cancel).onClick += this.QuitCancel;
		UIEventListener.Get(button_Cancel).onClick += this.QuitCancel;
		UIEventListener.Get(button_OK).onClick += this.QuitOK;
	}
	
	private void QuitButtonClick(GameObject _go)
	{
		mPanel.enabled = true;
		// Linear tween over half a second, with "islocal" so y is relative to the parent.
		iTween.MoveTo(gameObject,iTween.Hash("y",0f,"time",0.5f,"easetype",iTween.EaseType.linear,"islocal",true));
	}
	
	private void QuitCancel(GameObject _go)
	{
		// A time of 0 moves the panel away at once instead of animating it.
		iTween.MoveTo(gameObject,iTween.Hash("y",1000f,"time",0f,"easetype",iTween.EaseType.linear,"islocal",true));
		// The panel is disabled after the coroutine's yield, not inside this click handler.
		StartCoroutine(SetPanelFalse());
	}
	
	private void QuitOK(GameObject _go)
	{
		if(PlayerInfo.isTutorials)
		{
			Manager.TaskManager.Trigger(0,null,sceneTaskCondition.taskCondition.tutorials_tide);//新手引导发生中途离开
			Manager.Tutorials.SerPrefs();
		}
		
		GameManager.mInstance.quiteType = GameManager.QUITETYPE.SelfQuit;
		if(PhotonNetwork.room != null)
			PhotonNetwork.LeaveRoom();
		else
			Application.LoadLevel("MainScene");
	}
	
	IEnumerator SetPanelFalse()
	{
		yield return new WaitForSeconds(0f);
		mPanel.enabled = false;
	}
}
