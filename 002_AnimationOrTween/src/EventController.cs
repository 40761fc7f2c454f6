/*
 * Forwards gameplay analytics events (shop purchases, VIP buys, smithy results, battle results and
 * tutorial steps) to the static MTA_Binding methods, which pass them on to the Android activity.
 * Awake stores the component in mInstance so other scripts can call it, and Start initializes the
 * native side. Each public method returns early when the player version is iOS, so nothing is sent
 * on that version. Tutorial turns a numeric step into a "number=label" string before sending it.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventController : MonoBehaviour 
{
	/// <summary>
	/// 需要监控的事件 
	/// EventController.mInstance.Shop();
	/// 事件名字写在每个判断里进来
	/// </summary>
	public static EventController mInstance;

	/// <summary>
	/// 计数器
	/// </summary>
	private static Dictionary<string, int> eventPostCounter;

	void Awake () 
	{
		// mInstance is null until this Awake runs, so callers must not use it before the object is
		// loaded.
		mInstance = this;
	}

	void Start()
	{
		// Start runs after Awake, so mInstance is already set when native initialization happens.
		MTA_Binding.InitMTA();
	}

	/// <summary>
	/// 积分商城
	/// </summary>
	public void Shop(string[] name, string[] price, string[] type, string[] count)
	{
		// Same guard in every method: on the iOS version the call ends here without reaching
		// MTA_Binding.
		if(Manager.Player.Version == PlayerVersion.VersionIOS)
			return;
		MTA_Binding.ShopEvent(name, price, type, count);
	}

	/// <summary>
	/// 购买VIP
	/// </summary>
	/// <param name="price">价格</param>
	/// <param name="isSucces">是否购买成功</param>
	public void BuyVIP(string price, string isSucces)
	{
		if(Manager.Player.Version == PlayerVersion.VersionIOS)
			return;
		MTA_Binding.BuyVIPEvent(price, isSucces);
	}

	/// <summary>
	/// 锻造屋
	/// </summary>
	/// <param name="type">类型</param>
	/// <param name="isSuccess">是否成功</param>
	public void Smithy(string type, string isSuccess)
	{
		if(Manager.Player.Version == PlayerVersion.VersionIOS)
			return;
		MTA_Binding.SmithyEvent(type, isSuccess);
	}

	/// <summary>
	/// 战斗
	/// </summary>
	/// <param name="type">战斗结果类型</param>
	public void Battle(string type)
	{
		if(Manager.Player.Version == PlayerVersion.VersionIOS)
			return;
		MTA_Binding.BattleEvent(type);
	}

	/// <summary>
	/// 新手引导
	/// </summary>
	/// <param name="index">步骤序号</param>
	public void Tutorial(int index)
	{
		if(Manager.Player.Version == PlayerVersion.VersionIOS)
			return;
		// Example: index 3 becomes "3=完成调整角度攻击", which is both printed and sent as the event
		// value.
		string type = TutorialString(index);
		print("index"+type);
		MTA_Binding.TutorialEvent(type);
	}

	private string TutorialString(int index)
	{
		// The switch matches on the decimal text of the index. That is why 100 matches "100", and
		// why a negative index such as -1 becomes "-1" and falls to the default case.
		string str = index.ToString();
		switch(str)
		{
			case "0":
			str = str + "=完成进入教程";
			break;
			case "1":
			str = str + "=完成走到指定位置";
			break;
			case "2":
			str = str + "=完成蓄力攻击";
			break;
			case "3":
			str = str + "=完成调整角度攻击";
			break;
			case "4":
			str = str + "=完成使用技能攻击";
			break;
			case "5":
			str = str + "=完成使用技能攻击";
			break;
			case "6":
			str = str + "=完成使用技能攻击";
			break;
			case "7":
			str = str + "=完成使用大招";
			break;
			case "8":
			str = str + "=返回主界面";
			break;
			case "9":
			str = str + "=完成第一次胜利";
			break;
			case "10":
			str = str + "=完成武装起来";
			break;
			case "11":
			str = str + "=武装起来奖励领取";
			break;
			case "12":
			str = str + "=取下武器进行强化";
			break;
			case "13":
			str = str + "=双击选择强化装备";
			break;
			case "14":
			str = str + "=双击选择强化石";
			break;
			case "15":
			str = str + "=强化按钮按下";
			break;
			case "16":
			str = str + "=强化奖励领取";
			break;
			case "17":
			str = str + "=点击熔炼";
			break;
			case "18":
			str = str + "=选择斧头1";
			break;
			case "19":
			str = str + "=选择斧头2";
			break;
			case "20":
			str = str + "=选择斧头3";
			break;
			case "21":
			str = str + "=选择斧头4";
			break;
			case "22":
			str = str + "=熔炼按钮按下";
			break;
			case "23":
			str = str + "=领取熔炼奖励";
			break;
			case "24":
			str = str + "=点击镶嵌";
			break;
			case "25":
			str = str + "=双击镶嵌武器";
			break;
			case "26":
			str = str + "=双击镶嵌宝石";
			break;
			case "27":
			str = str + "=点击镶嵌按钮";
			break;
			case "28":
			str = str + "=点击领取镶嵌奖励";
			break;
			case "29":
			str = str + "=点击装备武器";
			break;
			case "30":
			str = str + "=点击挑战副本";
			break;
			case "31":
			str = str + "=点击副本开始";
			break;
			case "32":
			str = str + "=点击领取副本奖励";
			break;
			case "33":
			str = str + "=点击装备腰带";
			break;
			case "34":
			str = str + "=点击装备鞋子";
			break;
			case "35":
			str = str + "=进入教程";
			break;
			case "36":
			str = str + "=点击返回";
			break;
			case "37":
			str = str + "=PVP开始按钮";
			break;
			case "38":
			str = str + "=完成PVP";
			break;
			case "100":
			str = str + "=跳过教程";
			break;
			// Any index without a case, for example 39 or 99, still gets its number kept in front:
			// "39=未知".
			default:
			str = str + "=未知";
			break;
			
		}
		return str;
	}
}
