/*
 * Shows and refreshes the smithy's surrounding UI. Start fills the gold, diamond and shell labels
 * from BaseAttributes. Show re-enables the panels and checks the intensify box, and Hide empties
 * the active work storage through SmithyController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DB.Model;
public class SmithyPanelController : MonoBehaviour
{
	public List<UIPanel> panels;
	
	public List<UIDraggablePanel> dragPanels;
	
	public static SmithyPanelController mInstance;

	public List<GameObject> listShow;
	
	public List<GameObject> listHide;
	
	public UICheckbox intensifyCheckBox;

	public UILabel gold;
	
	public UILabel diamond;
	
	public UILabel shell;

	void Start ()
	{	
		BackpackController.CheckMOrderPost();

		WaitRota.mInstance.Hide();
		
		mInstance = this;

		// These lookups replace any labels set in the Inspector, so listShow[0] must have children
		// named Gold, Diamond and Shell.
		gold=listShow[0].transform.FindChild("Gold").GetComponent<UILabel>();
		diamond=listShow[0].transform.FindChild("Diamond").GetComponent<UILabel>();
		shell=listShow[0].transform.FindChild("Shell").GetComponent<UILabel>();
		
		gold.text=BaseAttributes.GoldString;
		diamond.text=BaseAttributes.DiamondString;
		shell.text=BaseAttributes.ShellString;
	}
	
	public void Show()
	{		

		foreach(var up in panels)
		{
			up.enabled=true;
		}	

		foreach(var ud in dragPanels)
		{
			ud.enabled=true;
		}
		
		foreach(var go in listShow)
		{
			go.SetActiveRecursively(true);
		}

		// Checking this box fires its state-change event, which SmithyController handles by
		// selecting the intensify function.
		intensifyCheckBox.isChecked=true;
	}

	public void RefreshMoney() 
	{
		gold.text=BaseAttributes.GoldString;
		diamond.text=BaseAttributes.DiamondString;
		shell.text=BaseAttributes.ShellString;
	}

	public void Hide()
	{
		SmithyController.mInstance.Clear();
	}

	IEnumerator HideMe()
	{
		// Waits 0.2 seconds before disabling the panels and deactivating everything in listHide.
		yield return new WaitForSeconds(0.2f);
		foreach(var up in panels)
		{
			up.enabled=false;
		}

		foreach(var ud in dragPanels)
		{
			ud.enabled=false;
		}
		
		foreach(var go in listHide)
		{
			go.SetActiveRecursively(false);
		}
	}
}
