/*
 * Shows this panel by moving it to the local origin and starting the shared CountDown, and hides
 * it by moving it to y 500 and stopping that countdown.
 */
using UnityEngine;

public class TimeAndPassController : MonoBehaviour
{
	public static TimeAndPassController mInstance;
	
	// Use this for initialization
	void Awake ()
	{
		mInstance = this;
	}
	
	public void Show()
	{
		transform.localPosition = new Vector3(0,0,0);
		
		if(CountDown.mInstance)
		{
			// The turn length is the room's "turnTime" property, which must be an int; otherwise
			// 30 is used. A current Photon room is required.
			if(PhotonNetwork.room.customProperties.ContainsKey("turnTime"))
			{
				CountDown.mInstance.Show(false,(int)PhotonNetwork.room.customProperties["turnTime"]);
			}
			else
			{
				CountDown.mInstance.Show(false,30);
			}
		}
	}
	
	public void Hide()
	{
		transform.localPosition = new Vector3(0,500,0);
		// Expects CountDown.mInstance to exist.
		CountDown.mInstance.Stop();
	}
}
