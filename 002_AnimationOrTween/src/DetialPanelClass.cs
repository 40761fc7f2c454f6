/*
 * Holds inspector-assigned labels, sprites and an id; there is no behaviour.
 */
using UnityEngine;

public class DetialPanelClass : MonoBehaviour {

	public int addresserID;
	public UILabel addresser;
	public UILabel title;
	public UILabel content;
	public UISprite icon;
	public UISlicedSprite iconBack;
	public UILabel shellPay;
	public UILabel diamondPay;

}
