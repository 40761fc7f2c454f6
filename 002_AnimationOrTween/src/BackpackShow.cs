/*
 * Connects the backpack, outgoing-mail and incoming-mail storages to double-click handlers and
 * fills the backpack with stone items. Awake stores the static instance, and Start sets the static
 * copies of the two mail storages. A double-click on the backpack or on the send slot first
 * empties send slot 0: its item goes back to the item list, the diamond and shell pay fields reset
 * to "0", and the backpack gets its stones again when storage_Type is 2. After that, a backpack
 * item with a count above 1 opens a count panel, and a single item goes through OneItemReplace.
 */
using UnityEngine;
using LitJson;
public class BackpackShow : MonoBehaviour
{
	
	public UICheckbox checkBox_Stone;
	public Storage storage_Backpack_Equip;//装备
	/// <summary>
	/// 2 selects the stone list, and SetEmailSendNull reloads the backpack only while it holds that
	/// value.
	/// </summary>
	public int storage_Type=2;
	public Storage storage_Email_Send;//邮件发送的东西
	public Storage storage_Email_Recive;
	public static Storage copy_storage_Email_Send;
	public static Storage copy_storage_Email_Recieve;
	public static BackpackShow mInstance;
	void Awake()
	{
		mInstance=this;
	}
	void Start ()
	{
		checkBox_Stone.onStateChange+=StoneClick;
		
		storage_Backpack_Equip.AutoAddItems(ItemsInfo.items_Stone);
		//当双击时添加一个事件
		storage_Backpack_Equip.GetComponent<Storage>().onDoubleClick+=BackpackDoubleClick;
		storage_Email_Send.GetComponent<Storage>().onDoubleClick+=EmailSendDoubleClick;
		storage_Email_Recive.GetComponent<Storage>().onDoubleClick+=EmailReciveDoubleClick;
		
		copy_storage_Email_Send=storage_Email_Send;
		copy_storage_Email_Recieve=storage_Email_Recive;
		AudioController.PlayMusic("S_Hall01");
	}
	//点击合成石
	public void StoneClick(bool isClick)
	{
		if(isClick)
		{
			storage_Type=2;
			storage_Backpack_Equip.AutoAddItems(ItemsInfo.items_Stone);
		}
	}
	//双击背包时的时候执行的事件
	public void BackpackDoubleClick(StorageSlot ss)
	{
		SetEmailSendNull();
		if(ss.myItem.count > 1)
		{
			CountPanelController.Show(ss.myItem.count,AtlasManager.GetIconAtlas(),ss.myItem.spriteName,ss.gameObject);
		}else{
			ss.OneItemReplace();
		}
	}
	//双击删掉发送邮件中的物品
	public void EmailSendDoubleClick(StorageSlot ss)
	{
		SetEmailSendNull();
	}
	public void EmailReciveDoubleClick(StorageSlot ss)
	{
		
	}
	//恢复金钱数量和销毁物品
	private void SetEmailSendNull()
	{
		if(storage_Email_Send.solts[0].myItem != null)
		{
			EmailSceneController.mInstance.sendDetial.diamondPay.text="0";
			EmailSceneController.mInstance.sendDetial.shellPay.text="0";
			ItemsInfo.mInstance.AutoAdd(storage_Email_Send.solts[0].myItem);
			if(storage_Type==2)
			{
				storage_Backpack_Equip.AutoAddItems(ItemsInfo.items_Stone);
			}
			storage_Email_Send.SetAllNull();
		}
	}

}
