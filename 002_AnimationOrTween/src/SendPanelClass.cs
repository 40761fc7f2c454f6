/*
 * Holds inspector-assigned input fields, a label, sprites and an id; there is no behaviour.
 */
using UnityEngine;

public class SendPanelClass : MonoBehaviour {

	public int addresserID;
	public UIInput addresser;
	public UIInput title;
	public UILabel mount;
	public UIInput content;
	public UISprite icon;
	public UISlicedSprite iconBack;
	public UIInput shellPay;
	public UIInput diamondPay;
}
