/*
 * Runs a three-slot inlay panel: slot 2 (midSolt) holds the gear, slot 1 the stone and slot 0 the
 * protection item. Each change in the Storage runs CheckStatus and CheckRate, which set
 * composeState and rate, and both setters redraw the button, sliders and label right away. In
 * Inlay state the button sends a Combining request. In Remove state it opens a count panel priced
 * by MoneyCost, and RemoveStone then sends RemoveUrberStone. StorageSlot.storageSlotLock is set on
 * each click and cleared by the success handlers and by the RemoveUrberStone callback, and further
 * clicks are ignored while it is set.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using LitJson;
using System.Collections.Generic;
using DB.Model;
// 该脚本作用：合成中控制各种状态并显示成功和失败
public class ComposeController : MonoBehaviour {

	/// <summary>
	/// Index of the gear slot. Several methods use the literal 2 for the same slot, so the two must
	/// agree.
	/// </summary>
	public int midSolt =2;
	private Storage storage;//容器中物品
	/// <summary>
	/// "0" means no stone is attached. Otherwise it holds the stone ID string of the gear that was
	/// last in the middle slot. It decides whether removing the gear also clears the stone slot,
	/// and whether a click on the gear slot enters Remove mode.
	/// </summary>
	public string lastUrberStoneAttached="0";
	private InlayState _composeState;
	//合成按钮
	public UIButton button;
	//合成字样
	public UILabel uiSprite;
	//按钮背景
	public UISprite buttonBack;
	//成功选项
	public MCheckBox checkbox0;
	//继续选项
	public MCheckBox checkbox1;
	//保护选项
	public MCheckBox checkbox2;
	public UISlider backSlider;
	public UISlider aheadSlider;
	//vip强化加成
	public UILabel label_vip;
	//强化概率
	public UILabel label_Rate;
	private float _rate;
	//合成石摘除的钱
	int urberStoneRemoveCost;
	//快捷购买按钮
	public GameObject quickBuyButton;
	public UISprite sprite_quick;
	public UILabel label_quick;
	//计算强化概率
	public float rate
	{
		get
		{
			return _rate;
		}
		set
		{
			_rate=value;
			// Zero clears both sliders and the label. Otherwise the front slider shows the base
			// rate and the back slider adds the VIP bonus.
			if(value == 0f)
			{
				backSlider.sliderValue=0f;
				aheadSlider.sliderValue=0f;
				label_Rate.text="0%+0%=0%";
			}else{
				aheadSlider.sliderValue=value;
				backSlider.sliderValue=value+BaseAttributes.VIPMeltingPlusRate;
				// Example: value 0.5 with VIP 0.125 and smithy 0.125 is rounded to 4 places and
				// scaled by 100, giving "50%+25%=75%".
				label_Rate.text=System.Math.Round(value,4)*100+"%+"+System.Math.Round(BaseAttributes.VIPMeltingPlusRate+Manager.Player.SociatySkillPlus.SmithyPlus, 4)*100+"%="+System.Math.Round(value+BaseAttributes.VIPMeltingPlusRate+Manager.Player.SociatySkillPlus.SmithyPlus, 4)*100+"%";
			}

		}
	
		
	}
	//检查容器的四个状态
	public InlayState composeState
	{
		get
		{
			return _composeState;
		}
		set
		{
			// Every assignment repaints the button through ButtonChange.
			_composeState=value;
			ButtonChange(_composeState);
		}
	}

	// Use this for initialization
	void Start () {
		storage=this.transform.GetComponent<Storage>();
		this.transform.GetComponent<Storage>().onItemChange+=OnItemChange;
		UIEventListener.Get(button.gameObject).onClick+=ComposeClick;
		//成功选项对象
		checkbox0.onStateChange+=CheckBox0;
		//继续选项
		checkbox1.onStateChange+=CheckBox1;
		//保护对象
		checkbox2.onStateChange+=CheckBox2;
		
		// Starts disabled with a zero rate, so the button and sliders are greyed out before any
		// item arrives.
		composeState=InlayState.Disable;
		rate=0f;
		
		label_vip.text=System.Math.Round(BaseAttributes.VIPMeltingPlusRate+Manager.Player.SociatySkillPlus.SmithyPlus,4)*100+"%";
		
		// Slots other than the gear slot stay inactive until gear is placed and ShowWeaponSolt
		// turns them on.
		foreach(StorageSlot ss in storage.solts)
		{
			if(ss.number!=midSolt)
			{
				ss.canDoubleClick=true;
				ss.isActive=false;
			}
		}
		// If the gear slot is clicked while the button is disabled and the gear carries a stone,
		// the panel switches to Remove mode and the button becomes the green remove button.
		UIEventListener.Get(storage.solts[midSolt].gameObject).onClick+=(GameObject obj)=>{
			if(composeState==InlayState.Disable && lastUrberStoneAttached!="0")
			{
				print("lastUrberStoneAttached" + lastUrberStoneAttached);
				composeState=InlayState.Remove;
				ButtonChange(InlayState.Remove);
				
			}
		};
		
		UIEventListener.Get(quickBuyButton).onClick=(GameObject go)=>{
			FastCartController.my.Show(3,storage);
		};
	}
	//合成石倒计时完成执行的函数
	private  void OnCountPanelFinish()
	{
		if(CountPanelController.currentCount == 0)
		{
			print("取消");
		}else{
			RemoveStone();
			print("ok");
		}
	}
	//按下合成按钮的函数
	public  void ComposeClick(GameObject go)
	{
		// Ignores the click while an earlier request still holds the shared slot lock.
		if(StorageSlot.storageSlotLock)
			return;
		StorageSlot.storageSlotLock=true;
		switch(composeState)
		{
			case InlayState.Inlay:
				SmithyEffectController.mInstance.ShowEffect(SmithyEffectType.Wait_Stone,this.storage.gameObject,new string[]{"Intensify_Button1","Intensify_Button2"});
				SmithyEffectController.mInstance.ShowEffect(SmithyEffectType.Wait_Equip,this.storage.gameObject,new string[]{"Intensify_Button3"});
				Compose();
				break;
			case InlayState.Remove:
				urberStoneRemoveCost=MoneyCost();
				CountPanelController.Show(AtlasManager.GetIconAtlas(),storage.items[midSolt].spriteName,this.gameObject,urberStoneRemoveCost);
				break;
		}
	}
	
	//摘除合成石所花费的晶币
	private int MoneyCost()
	{
		 // Only the first formula with ID 9 is used. Its FKW holds '&'-separated values v0..v5,
		 // and the cost is v0*v1*(v2+s*v3)^(v4/(s+v5)), where s is the stone's smeltRate. Example:
		 // values 1,100,1,1,2,1 with s=1 give 100*2^1 = 200.
		 IEnumerable<Formulas> m=GetInfosFromWebServer.formulas.Where(p => p.ID==9);
		 string formulaValue=null;
		 foreach (Formulas temp in m)
		 {
		    formulaValue=temp.FKW;
		    break;
		 }
		 string[] values=formulaValue.Split('&');
		 float result=(float.Parse(values[0]) )*float.Parse(values[1])*Mathf.Pow((float.Parse(values[2])+storage.items[1].smeltRate*float.Parse(values[3]))  ,float.Parse(values[4])/(storage.items[1].smeltRate +float.Parse(values[5]) )    );
		// Rounded to the nearest int. The same figure is later compared with the server reply and
		// deducted.
		return System.Convert.ToInt32(result);
	}
	//花去一定晶币摘除合成石
	private void RemoveStone()
	{
		Hashtable json=new Hashtable();
		// Sends the gear ID, the item type and the stone's type ID.
		json.Add("PlayerID",Manager.Player.ID);
		json.Add("U_ItemID",storage.items[2].ID);
		int itemType=0;
		// Every eType except Other is sent as equipment (1), and Other is sent as a prop (0).
		if(storage.items[2].eType != EquipmentType.Other)
		{
			itemType=1;
		}
		//物品类型(0:道具,1:装备)
		json.Add("ItemType",itemType);
		json.Add("T_UrberStoneID",storage.items[1].ID_type);
		print(Manager.Player.ID + "+" +storage.items[2].ID+ "+" +itemType + "++" + storage.items[1].ID);
		Manager.WebServer.LoadDBCode("Equipment","RemoveUrberStone",json,delegate(string val){
			print(val);
			
			print("RemoveStone");
			// "-1" means not enough gold. Any other reply is taken as the cost the server charged.
			if(val != "-1")
			{
				print("RemoveStoneSuccess");
				// A reply that differs from the locally computed cost throws, which skips
				// RemoveStoneSuccess and the lock release below.
				if(urberStoneRemoveCost.ToString()!=val)
				{
					throw new System.Exception("合成石拆除费用不一致！");
				}
				RemoveStoneSuccess();
				if(EventController.mInstance!=null)
				{
					EventController.mInstance.Smithy("RemoveUrberStone","RUSTrue");
				}
			}else{
				TextTip.mInstance.Show("金币不足!");
				if(EventController.mInstance!=null)
				{
					EventController.mInstance.Smithy("RemoveUrberStone","RUSFalse");
				}
			}
			StorageSlot.storageSlotLock=false;
		});
	}
	//拆除成功后的操作
	private void RemoveStoneSuccess()
	{
		//操作存储容器
		storage.solts[0].canDoubleClick=true;
		// Reopens slot 0 for a new protection item and frees slot 1 so the stone can be dragged
		// again.
		storage.solts[0].isActive=true;
		
		storage.solts[1].canDoubleClick=true;
		storage.solts[1].Clear();
		// If slot 1 still holds an item after Clear, it is tagged as coming from the backpack.
		if(storage.solts[1].myItem!=null)
		{
			storage.solts[1].myItem.Source="backpack";
		}
		//存储容器恢复状态
		storage.solts[1].DisableUI();
		//物品合成属性恢复
		storage.items[2].urberStoneAttached="0";
		//重新计算属性值
		SmithyController.CalculateAblity(storage.items[midSolt]);
		//重新计算玩家晶币
		BaseAttributes.UpdateAttributes(-1*urberStoneRemoveCost,0,0,0,false);
		//刷新卡片上晶币的显示
		if(SmithyPanelController.mInstance!=null)
		{
			SmithyPanelController.mInstance.RefreshMoney();
		}
		StorageSlot.storageSlotLock=false;
	}
	
	
	//开始合成物品的具体操作
	private void Compose()
	{
		Hashtable json=new Hashtable();
		json.Add("PlayerID",Manager.Player.ID);
		//物品ID
		json.Add("ItemID",storage.items[2].ID);
		int itemType=0;
		if(storage.items[2].eType != EquipmentType.Other)
		{
			itemType=1;
		}
		//物品类型(0:道具，1：装备)
		json.Add("ItemType",itemType);
		//保护Value,没有使用为0，使用为1
		json.Add("FunctionalPropsID",storage.items[0].ID_type);
		//合成石ID
		json.Add("UrberStoneID",storage.items[1].ID_type);
		
		//合成需要的备括:玩家ID，物品ID，物品类型促(道具值为0,装备为1),功能类ID（从道具中拖入的功能类道具属性对应的ID），合成石ID
		Manager.WebServer.LoadDBCode("Equipment","Combining",json,delegate(string val){
			// The task trigger fires on every reply, success or not.
			Manager.TaskManager.Trigger(0,"3",10);
			// Only "1" counts as success. Any other reply takes the failure path, which empties
			// slot 0 and shows the quick-buy button again.
			if(val=="1")
			{
				if(EventController.mInstance!=null)
				{
					EventController.mInstance.Smithy("Compose","ComposeTrue");
				}
				// The wait effects are hidden after 1 second and the result effect after 3.5
				// seconds.
				StartCoroutine(SmithyEffectController.mInstance.ShowEffect(SmithyEffectType.Success,this.storage.gameObject,1F,new string[]{"Intensify_Button3"}));
				StartCoroutine(SmithyEffectController.mInstance.HideEffect(SmithyEffectType.Wait_Equip,this.storage.gameObject,1F));
				StartCoroutine(SmithyEffectController.mInstance.HideEffect(SmithyEffectType.Wait_Stone,this.storage.gameObject,1F));
				StartCoroutine(SmithyEffectController.mInstance.HideEffect(SmithyEffectType.Success,this.storage.gameObject,3.5f));
				//成功
				ComposeSuccess();
			}else{
				StartCoroutine(SmithyEffectController.mInstance.ShowEffect(SmithyEffectType.Fail,this.storage.gameObject,1F,new string[]{"Intensify_Button3"}));
				StartCoroutine(SmithyEffectController.mInstance.HideEffect(SmithyEffectType.Wait_Equip,this.storage.gameObject,1F));
				StartCoroutine(SmithyEffectController.mInstance.HideEffect(SmithyEffectType.Wait_Stone,this.storage.gameObject,1F));
				StartCoroutine(SmithyEffectController.mInstance.HideEffect(SmithyEffectType.Fail,this.storage.gameObject,3.5f));
				//清空容器
				storage.InlaySetItem(0,null);
				ButtonChange(InlayState.Disable);
				composeState=InlayState.Disable;
				if(EventController.mInstance!=null)
				{
					EventController.mInstance.Smithy("Compose","ComposeFalse");
				}
				SetQuickButton(true);
				
			}
		});
		
	}
	//合成成功的操作
	private void ComposeSuccess()
	{
		// Stores the stone's type ID as a string on the gear and copies it into
		// lastUrberStoneAttached, so later item changes and gear-slot clicks see that a stone is
		// attached.
		storage.items[2].urberStoneAttached=storage.items[1].ID_type+string.Empty;
		lastUrberStoneAttached=storage.items[2].urberStoneAttached;
		// Locks the stone in place and tags it "shop", so it is not treated as a backpack item.
		storage.solts[1].canDoubleClick=false;
		storage.solts[1].myItem.Source="shop";
		composeState=InlayState.Disable;
		storage.InlaySetItem(0,null);
		//摘除按钮禁用
		storage.solts[0].isActive=false;
		//重新计算属性值
		SmithyController.CalculateAblity(storage.items[midSolt]);
		StorageSlot.storageSlotLock=false;
	}
	
	//检查是否能合成
	private void CheckRate()
	{
		// A rate is computed only when all three slots are filled.
		if(storage.items[0]!=null&&storage.items[1]!=null&&storage.items[2]!=null)
		{
			//计算本次合成的概率
			 IEnumerable<Formulas> m=GetInfosFromWebServer.formulas.Where(p => p.ID==7);
			 string formulaValue=null;
			 foreach (Formulas temp in m)
			 {
			    formulaValue=temp.FKW;
			    break;
			 }
			 string[] values=formulaValue.Split('&');
			 // Example with formula 7: smeltRate 0.5, v0=0.6 and v1=0.1 give a rate of 0.4.
			 rate=storage.items[1].smeltRate*float.Parse(values[0])+float.Parse(values[1]);
		}else{
			rate=0f;
		}
	}
	private void CheckBox0(bool isC)
	{
		if(isC)
		{
			print("CheckBox0");
		}
	}
	//当继续选项改变的时候
	private void CheckBox1(bool isC)
	{
		// Does nothing without a stone in slot 1.
		if(storage.items[1] != null)
		{
			if(isC)
			{
				print(storage.items[1].smeltRate);
				
				//判断合成石上镶嵌的合成石发生改变(从0变成某个合成石)
				if(!storage.solts[1].canDoubleClick && storage.items[2] != null)
				{
					if(storage.items[2].urberStoneAttached!="0")
					{
						composeState=InlayState.Remove;
					}
					
				}else{
					CheckStatus();
				}
			}else{
				CheckStatus();
			}
		}
	}
	private void CheckBox2(bool isC)
	{
		if(isC)
		{
			print("CheckBox2");
		}
	}
	
	//按钮状态切换
	void ButtonChange(InlayState state)
	{
		// Disable shows the inlay label in grey on an orange, disabled button. Inlay shows the
		// same label in white and enables the button. Remove shows the remove label on a green
		// background.
		switch(state)
		{
			case InlayState.Disable:
				uiSprite.text="镶嵌";
				uiSprite.MakePixelPerfect();
				buttonBack.spriteName="GUI_Botton_Orange";
				button.isEnabled=false;
				uiSprite.color=Color.gray;
				break;
			case InlayState.Inlay:
				button.isEnabled=true;
				uiSprite.text="镶嵌";
				uiSprite.color=Color.white;
				buttonBack.spriteName="GUI_Botton_Orange";
				buttonBack.color=Color.white;
				uiSprite.MakePixelPerfect();
				break;
			case InlayState.Remove:
				button.isEnabled=true;
				uiSprite.text="摘除";
				uiSprite.color=Color.white;
				buttonBack.spriteName="GUI_Botton_Green";
				buttonBack.color=Color.white;
				uiSprite.MakePixelPerfect();
				break;
		}
	}
	private void OnItemChange(GameObject go,StorageItem item)
	{
		// These run first, so the state and rate already reflect the new contents before the slot
		// handling below.
		CheckStatus();
		CheckRate();
		
		
		if(storage.items[midSolt]!=null)
		{
			if(item != null)
			{
				if(item.type==ItemType.Equip)
				{
					print(lastUrberStoneAttached + "-----------");
					// New gear with no stone attached: slots holding other non-gear items are
					// emptied.
					if(lastUrberStoneAttached=="0")//如果在添加之前没有镶嵌石头清除存储容器中的物品
					{
						foreach(StorageSlot ss in storage.solts)
						{
							if(ss.myItem!=null)
							{
								if(ss.myItem.type!=ItemType.Equip)
								{
									print(ss.myItem.name);
									ss.canDoubleClick=true;
									ss.ClearImmediately();
								}
							}
							
						}
					}
					// Turns on the side slots, then puts any attached stone into slot 1 as a
					// locked display item.
					ShowWeaponSolt(storage.items[midSolt]);
					ShowStones(storage.items[midSolt]);
				}
			}
			// Updated only after the check above, so that check sees the value from the previous
			// gear.
			lastUrberStoneAttached=storage.items[midSolt].urberStoneAttached;
			print(lastUrberStoneAttached+"********");
			// Quick buy is offered only when there is no protection item and the gear has no
			// stone.
			if(storage.items[0]==null&&storage.items[midSolt].urberStoneAttached=="0")
			{
				SetQuickButton(true);
			}else{
				SetQuickButton(false);
			}
		}else{
			SetQuickButton(false);
			foreach(StorageSlot ss in storage.solts)
			{
				ss.canDoubleClick=true;
				if(ss.number!=midSolt)
				{
					ss.isActive=false;
				}
				if(storage.items[ss.number]!=null)//检查存储容器中的物品是否全部为null
				{
					// When the panel is disabled and a stone is still remembered, the stone slot
					// is cleared through InlaySetItem with the extra argument instead of
					// ClearImmediately.
					if(composeState==InlayState.Disable && lastUrberStoneAttached != "0")
					{
						storage.InlaySetItem(1,null,1);
					}else{
						ss.ClearImmediately();
					}
					ss.DisableUI();
					
				}
			}
		}
		//按钮可点击可不可点击
		if(storage.items[0]==null||storage.items[1]==null||storage.items[2]==null)
		{
			GameButton.Disable(button.GetComponent<UIButtonSound>());
		}else{
			GameButton.Enable(button.GetComponent<UIButtonSound>());
		}
		
	}
	//刷新物品
	private void ShowWeaponSolt(StorageItem ss)
	{
		//显示中间的3个数据表格
		if(ss.urberStoneAttached=="0")//判断指否没有镶嵌石头
		{
			// Slot 0 is active only while the gear has no stone. Slot 1 is active in both cases.
			storage.solts[0].isActive=true;
			//两边2个表格恢复可点击
			storage.solts[1].isActive=true;
			
		}else{
			storage.solts[0].isActive=false;
			storage.solts[1].isActive=true;
		}
	}
	//只显示合成石
	private void ShowStones(StorageItem it)
	{
		//创建一个合成石物体
		if(it.urberStoneAttached!="0")
		{		
			// Builds a display item from the first UrberStone record with the attached ID. If
			// there is no match, the item keeps only its ID, count, source and storage type.
			int _ID=int.Parse(it.urberStoneAttached);
			IEnumerable<UrberStone> m=GetInfosFromWebServer.urberStone.Where(p => p.ID==_ID);
			StorageItem st=new StorageItem();
			st.Source="shop";
			st.storagType=StorageType.CombinSton;
			st.count=1;
			st.ID_type=_ID;
	         foreach (UrberStone temp in m)
	         {
				st.spriteName=temp.IconName;
				st.type=ItemType.CombinSton;
				st.smeltRate=(float)temp.MeltingRate.Value;
				st.Meltable=temp.Meltable.Value;
				st.name=temp.UrberStoneName;
				st.Meltable=temp.Meltable.Value;
				st.smeltRate=(float)temp.MeltingRate.Value;
				st.spriteName=temp.IconName;
				st.Description=temp.Description;
				
				//基本属性
				st.Strength = (int)temp.Strength.Value;
				st.Dexterity = (int)temp.Dexterity.Value;
				st.Vitality = (int)temp.Vitality.Value;
				st.Luck = (int)temp.Luck.Value;
			    st.Damage = (int)temp.Damage.Value;
				
				//高级属性
				st.CriticalDamagePlus += (float)temp.CriticalDamagePlus.Value;
				st.CriticalRatePlus += (float)temp.CriticalRatePlus.Value;
				st.Drain += (float)temp.Drain.Value;
				st.AbsorbsDamage += (float)temp.AbsorbsDamage.Value;
				
				
				
				// Only the first matching record is used.
				break;
	         }
			
			//把合成石放入存储器
			storage.InlaySetItem(1,st);
			//合成石不可拖动
			storage.solts[1].canDoubleClick=false;
		}else{
			
			// A gear without a stone leaves slot 1 empty.
			storage.InlaySetItem(1,null);
		}
	}
	
	//检查合成的状态
	private void CheckStatus()
	{
		// Inlay requires every entry to be non-null, and the first null sets Disable. An empty
		// list sets neither, so the state stays as it was.
		int a=0;
		foreach(StorageItem item in storage.items)
		{
			//当list中只要有一个元素为null的时候
			if(item==null)
			{
				composeState=InlayState.Disable;
				break;
			}else{
				a++;
				if(a==storage.items.Count)
				{
					composeState=InlayState.Inlay;
				}
			}
			
		}
		
		
		
	}
	
	private void SetQuickButton(bool _is)
	{
		// The collider, sprite and label are switched together, so a hidden button also cannot be
		// clicked.
		quickBuyButton.collider.enabled=_is;
		sprite_quick.enabled=_is;
		label_quick.enabled=_is;
	}
}
