/*
 * On click, sends a Player/Recharge request with the player ID, input text and popup selection
 * under keys PI, R and T. It logs one line when the server replies "1" and another for any other
 * reply.
 */
using UnityEngine;
using System.Collections;

public class Recharge : MonoBehaviour
{
	public UIInput input;
	public UIPopupList moneyType;
	void Start ()
	{
		WaitRota.mInstance.Hide ();
	}
	
	void OnClick ()
	{
		Debug.Log (moneyType.selection);
		
		System.Collections.Hashtable infos = new System.Collections.Hashtable ();
		infos.Add ("PI", Manager.Player.ID);
		infos.Add ("R", input.text);
		infos.Add ("T", moneyType.selection);
		Manager.WebServer.LoadDBCode ("Player", "Recharge", infos, delegate(string val) {
			if (val == "1") {
				Debug.Log ("-----------DEV---------充值成功！");	
			} else {	
				Debug.Log ("----------DEV----------充值失败！");
			}
		});	
	}
}
