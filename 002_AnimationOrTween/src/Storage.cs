/*
 * Holds a fixed-size list of item entries paired by index with slot components, so items[i] is
 * shown by the slot numbered i. Awake pads the list with nulls and can build the slots from a
 * prefab. Most setters change an entry, push it to the slot's myItem, redraw the slot and raise
 * onItemChange. SellItem and ItemDateChange also send Store requests to the web server.
 * targetStorage is set from outside, and SmithyController calls its Clear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using DB.Model;

public class Storage : MonoBehaviour
{
	public List<StorageItem> items=new List<StorageItem>();

	public List<StorageSlot>  solts;

	public int maxItemCount=50;

	public bool isRealStorage=true;

	public bool targetStorageStill=false;

	public Storage targetStorage;

	public StorageItem midItem = new StorageItem();

	public GameObject soltPrefeb;
	
	public UIGrid soltParent;

	public int weaponSoltNum=5;
	
	public bool isAuto;

	public bool isprint;
	
	void Awake()
	{
		// Pads items with nulls up to maxItemCount (50 by default), so every slot index has an
		// entry.
		while(items.Count<maxItemCount)
		{
			items.Add(null);
		}
		
		if(isAuto)
		{
			int i=0;
			// Builds slots until solts reaches maxItemCount, numbering each new one from a counter
			// starting at 0 and linking it back to this storage.
			while(solts.Count<maxItemCount)
			{
				GameObject go=GameObject.Instantiate (soltPrefeb) as GameObject;
				
				StorageSlot ss=go.GetComponent<StorageSlot>();
				
				ss.storage=this;
				
				go.transform.parent=soltParent.transform;
				
				// Setting the parent keeps the world transform, so scale is reset to 1 and z to 0
				// relative to the grid; Reposition then lays the grid out.
				go.transform.localScale=new Vector3(1f,1f,1f);

                go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0);
				
				ss.number=i;
				
				solts.Add(ss);

				i++;
			}
			soltParent.Reposition();
		}
	}
	
	#region events
	public delegate void EventHandler(GameObject e,StorageItem it);
	
	public event EventHandler onItemChange;

    public void SetAllNull()
    { 
		for (int i = 0; i < items.Count; i++) {
            items [i] = null;
            solts [i].myItem = null;
			solts[i].RenewUI();
		}
    }
	// buy item used this
    public void ClearAllData()
    {
		// Unlike SetAllNull, this also raises onItemChange with null. Both expect solts to be at
		// least as long as items.
		for (int i = 0; i < items.Count; i++) {
			items [i] = null;
			solts [i].myItem = null;
			solts[i].RenewUI();
		}
		OnItemChange (null);
	}
	
	void OnItemChange(StorageItem it)
	{
		if(onItemChange!=null)
		{
			onItemChange(gameObject,it);
		}
	}
	
	public delegate void SlotHandler(StorageSlot ss);
	
	public event SlotHandler onDoubleClick;

	public delegate void SlotSelectHandler(StorageSlot si, bool b);
	
	public event SlotSelectHandler onSlotSelect;
	
	
	public void OnSlotSelect(StorageSlot si, bool b)
	{
		if(onSlotSelect != null)
		{
			onSlotSelect(si, b);
			
		}
	}
	
    public void Clear()
    {
        // Only occupied slots are cleared, then one change event is raised for the whole storage.
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] != null)
            {
                solts[i].ClearImmediately();
            }
        }
        OnItemChange(null);
    }

	
	public void OnDoubleClick(StorageSlot ss)
	{
		if(onDoubleClick!=null)
		{
			onDoubleClick(ss);
		}
	}

	
	#endregion
	
	public StorageItem GetItem(int num)
	{
		// Returns null for an index past the end of the list.
		return num<items.Count?items[num]:null;
	}
	
	public StorageItem Replace(int num,StorageItem item)
	{
		// Returns the item it displaced. For an index at or past maxItemCount nothing changes and
		// the given item is returned, so the caller keeps it.
		if(num<maxItemCount)
		{
			StorageItem ret=items[num];
			
			items[num]=item;
			
			solts[num].myItem = item;
			
			solts[num].RenewUI();
			
			OnItemChange(item);
			
			return ret;
		}
		else
		{
			return item;
		}
	}
	
	//auto add and check
	public void AutoAdd(StorageItem item)
	{
		// Puts the item into the first empty slot, in solts order, whose soltType equals the
		// item's type; if none matches, the item is not stored.
		foreach(var a in solts)
		{
			if (items[a.number]!=null) {
				print(items[a.number].name+"+"+a.number);
			}
			if(items[a.number]==null&&item.type==a.soltType)
			{
				items[a.number]=item;
				
				solts[a.number].myItem = item;

				solts[a.number].RenewUI();
				
				OnItemChange(item);

				print(a.number + "fuckkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkk" + this.name + item.count);

				break;
			}
		}
	}
	
	public void AutoAddItems(List<StorageItem> ls)
	{
		// The two shared ItemsInfo lists are compacted first. items then refers to the given list
		// itself, so later changes through this storage also change that list, and no change event
		// is raised.
		if (ls == ItemsInfo.items_Equipment || ls == ItemsInfo.items_Stone) {
            ls = ItemNullSort(ls);
		}
		items = ls;
		foreach(var a in solts)
		{
			solts[a.number].myItem = items[a.number];
            solts[a.number].DisableUI();
            solts[a.number].RenewUI();
		}
	}

    public static List<StorageItem> ItemNullSort(List<StorageItem> ls)
    {
        // Bubble passes move each null one step toward the end, working in place, and non-null
        // entries keep their order. Example: [A, null, B] becomes [A, B, null]. The same list is
        // returned.
        List<StorageItem> _ls = ls;
        for (int i = 0; i < _ls.Count - 1; i++)
        {
            for (int j = 0; j < _ls.Count - i - 1; j++)
            {
                if (ls[j] == null)
                {
                    StorageItem temp = _ls[j];
                    _ls[j] = _ls[j + 1];
                    _ls[j + 1] = temp;
                }
            }
        }
        return _ls;
    }

	//add
	public StorageItem SetItem(int num, StorageItem item)
	{
		// An out-of-range index stores nothing and returns null.
		if(num < items.Count)
		{
			items[num] = item;
			
			solts[num].myItem = item;
			
			solts[num].RenewUI();
			
			OnItemChange(item);

			return item;
		}
		else
		{
			return null;
		}
	}

	public void SellItem(StorageItem _si, int _count)
	{
		// Selling the whole stack or more empties the slot; otherwise the count drops, so 5 with 2
		// sold leaves 3. The server request below is sent either way.
		if (_si.SoltPosition < items.Count) {

			//sale
			if (_count >= _si.count) {
				items[_si.SoltPosition] = null;
				
				solts[_si.SoltPosition].myItem = null;
				
				solts[_si.SoltPosition].RenewUI();
				
				OnItemChange(null);

			} else {
				/// other sale
				_si.count-= _count;
				items[_si.SoltPosition] = _si;
				
				solts[_si.SoltPosition].myItem = _si;
				
				solts[_si.SoltPosition].RenewUI();
				
				OnItemChange(_si);

			}
		}

		//DB 管理NET
		Hashtable p=new Hashtable();
		
		p.Add("PI", Manager.Player.ID);

		ItemType currType = ItemType.Equip;

		// Equip items are reported as Equip or Equip_Other according to their storage type; other
		// types are sent unchanged.
		if (_si.type == ItemType.Equip) {
			if (_si.storagType == StorageType.Weapon) {
				
				currType=ItemType.Equip;
			}
			else if(_si.storagType == StorageType.Equipment)
			{
				currType=ItemType.Equip_Other;
			}
		} else {
			
			currType=_si.type;
		}

		p.Add("IT", (int)(currType));
		
		p.Add("M",_count);
		
		p.Add("II",_si.ID);
		Debug.Log(Manager.Player.ID+"+"+_si.type+"+"+_si.ID);
		// The server reply is only logged.
		Manager.WebServer.LoadDBCode("Store","Sale",p,x => {
			Debug.Log("SellItem+"+x);
		});		
		
	}

	public void ItemDateChange(StorageItem _si, int day)
	{
		//DB 管理NET
		Hashtable p=new Hashtable();
		p.Add("PI", Manager.Player.ID);
		
		ItemType currType = ItemType.Equip;
		
		if (_si.type == ItemType.Equip) {
			if (_si.storagType == StorageType.Weapon) {
				
				currType=ItemType.Equip;
			}
			else if(_si.storagType == StorageType.Equipment)
			{
				currType=ItemType.Equip_Other;
			}
		}

		p.Add("IT", (int)(currType));
		
		p.Add("II",_si.ID);
		
		//add超时时间
		p.Add("D", day);

		Debug.Log(Manager.Player.ID+"+"+_si.type+"+"+_si.ID+"-----------day:"+day);
		// EffectiveTime grows, the slot redraws and the event fires only when the server answers
		// "1"; any other reply shows a different tip.
		Manager.WebServer.LoadDBCode("Store","Renew",p,x => {

			if( x=="1")
			{
				_si.EffectiveTime+=day;
				solts[_si.SoltPosition].RenewUI();
				
				OnItemChange(_si);
				TextTip.mInstance.Show("续费成功！");
			}
			else
			{
				TextTip.mInstance.Show("钱不够或者没更新成功！");

			}
		});

	}
	
	/// <summary>
	/// Works like SetItem, but the slot redraws after the given delay through a coroutine run on
	/// this component.
	/// </summary>
	public StorageItem SetItem(int num, StorageItem item , float delay)
	{
		if(num < items.Count)
		{
			items[num] = item;
			
			solts[num].myItem = item;
			
			StartCoroutine(solts[num].RenewUI(delay));
			
			OnItemChange(item);

			return item;
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// The Inlay variants update the entry and its slot without raising onItemChange.
	/// </summary>
	public void InlaySetItem(int num, StorageItem item)
	{
		if(num < items.Count)
		{
			items[num] = item;
			
			solts[num].myItem = item;

			solts[num].RenewUI();
		}
	}
	
	public void InlaySetItem(int num, StorageItem item , float delay)
	{
		if(num < items.Count)
		{
			items[num] = item;
			
			solts[num].myItem = item;
			
			StartCoroutine(solts[num].RenewUI(delay));
		}
	}
		

	/// <summary>
	/// Sets the stack count on the stored item without redrawing the slot; the change event fires
	/// even when num is out of range.
	/// </summary>
	public StorageItem SetItem(int num,StorageItem item,int count)
	{
		if(num<items.Count)
		{
			items[num]=item;
			
			items[num].count=count;
		}
		
		OnItemChange(item);
		
		return item;
	}
	
	/// <summary>
	/// Adds to the stack count and raises onItemChange without redrawing the slot.
	/// </summary>
	public void AddCount(int num, int _count)
	{
		Debug.Log(num + "+" + _count);
		
		items[num].count+= _count;
		
		OnItemChange(items[num]);
	}
}
