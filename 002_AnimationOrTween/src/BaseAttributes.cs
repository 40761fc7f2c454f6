/*
 * Static store for the player's level, VIP state, currencies and experience, plus the display text
 * built from them. UpdateAttributes is the single entry that changes gold, diamonds, shells and
 * experience under a lock. After that it refreshes whichever money and experience panels currently
 * exist, then calls CheckRate, which promotes UserLevel and VIPLevel against the growth tables
 * that GetInfosFromWebServer holds. Compact strings for large amounts are produced by dividing by
 * fixed powers of ten and appending a localized unit word. Timer-dependent values such as
 * ExtraMobility and DoubleExpIconName read GameTimer.mInstance, so they need that instance to
 * exist.
 */
using UnityEngine;
using System.Text;
using DB.Model;
using System;

public class BaseAttributes
{
    private static int userLevel;
    private static int extraMobility=0;

    public static int UserLevel
    {
        // Reads are capped at 60, but the setter stores any value, so the backing field can hold
        // more than 60.
        get { return userLevel > 60 ? 60 : userLevel; }
        set { userLevel = value; }
    }

    /// <summary>
    /// VIP等级缓存（避免频繁访问VIPRemain）
    /// </summary>
    public static int VIPLevel { get; set; }

    /// <summary>
    /// vip销魂加成值
    /// </summary>
    public static float VIPMeltingPlusRate { get; set; }

    public static int VIPExp { get; set; }

    public static int VIPTimeRemain { get; set; }

    public static int ExtraMobilityItemID { get; set; }

    /// <summary>
    /// Appends "_S" to the icon name of the special prop whose ID matches ExtraMobilityItemID; any
    /// ID of 0 or less yields null.
    /// </summary>
    public static string ExtraMobilityIconName
    {
        get
        {
            if (ExtraMobilityItemID > 0)
            {
                SpecialProps sp = GetInfosFromWebServer.specialProps.Find(r => r.ID == ExtraMobilityItemID);
                return sp.IconName + "_S";
            }
            else
            {
                return null;
            }
        }

    }

    /// <summary>
    /// Gives an icon only while VIP time remains and the level is 1 to 3; every other case returns
    /// null.
    /// </summary>
    public static string VIPIconName
    {
        get
        {
            if (VIPTimeRemain > 0)
            {
                switch (VIPLevel)
                {
                    case 1:
                        return "GUI_Icon_VipLS";
                    case 2:
                        return "GUI_Icon_VipMS";
                    case 3:
                        return "GUI_Icon_VipTS";
                    default:
                        break;
                }
            }
            return null;
        }

    }

    public static string DoubleExpIconName
    {
        get
        {
            if (GameTimer.mInstance.IsDoubleExpTimerRun)
            {
                return "GUI_Icon_DoubleExpS";
            }
            else
            {
                return null;
            }
        }

    }


    /// <summary>
    /// Gives the fraction of the way from the previous level's total experience to the current
    /// level's, rounded to 4 decimals; at level 60 it is always 1. Example: Exp 150, previous total
    /// 100, current total 300 gives (150-100)/(300-100) = 0.25. At level 1 the previous total is
    /// taken as 0.
    /// </summary>
    public static double ExpProgress
    {
        get
        {
            if (UserLevel >= 60)
            {
                return 1;
            }
            float currentPLG = (int)GetInfosFromWebServer.playerLevelGrowth.Find(r => r.ID == UserLevel).TotalExp.Value;
            float lastPLG = 0;
            if (UserLevel > 1)
            {
                lastPLG = (int)GetInfosFromWebServer.playerLevelGrowth.Find(r => r.ID == UserLevel - 1).TotalExp.Value;
            }
            Debug.Log("Exp"+Exp+" lastPLG "+lastPLG+" currentPLG "+currentPLG);
            float result = (Exp - lastPLG) / (currentPLG - lastPLG);

            return Convert.ToDouble(Math.Round(result, 4));
        }
    }

    /// <summary>
    /// While the extra-mobility timer runs, the getter returns the stored bonus and the setter
    /// ignores writes, so the value cannot change mid-timer; otherwise reads give 0 and writes are
    /// stored.
    /// </summary>
    public static int ExtraMobility
    {
        get
        {
			if(GameTimer.mInstance.IsExtraMoblityTimeRemainRun){
            	return extraMobility;
			}
			return 0;
        }
        set
        {
			if(GameTimer.mInstance.IsExtraMoblityTimeRemainRun){
				return;
			}
            extraMobility = value;
        }
    }

    private static int _gold;   //玩家金币

    /// <summary>
    /// Below 100,000 the exact number is shown. Up to 9,999,999 it is divided by 10,000, so 250,000
    /// becomes "25" plus the localized unit. Up to 99,999,999 it is divided by 10,000,000, so
    /// 12,345,678 becomes "1" plus that tier's unit. Above that it is divided by 100,000,000.
    /// Integer division drops the remainder.
    /// </summary>
    public static string GoldString
    {
        get
        {
            StringBuilder sb = new StringBuilder();
            if (_gold < 100000)
            {
                sb.Append(_gold.ToString());
            }
            else if (_gold < 10000000)
            {
                sb.Append((_gold / 10000).ToString());
                sb.Append(MLocalization.instance.LocalizeByValue("万"));
            }
            else if (_gold < 100000000)
            {
                sb.Append((_gold / 10000000).ToString());
                sb.Append(MLocalization.instance.LocalizeByValue("千万"));
            }
            else
            {
                sb.Append((_gold / 100000000).ToString());
                sb.Append(MLocalization.instance.LocalizeByValue("亿"));
            }
            return sb.ToString();
        }
    }
	
	private static float _mflag;
    /// <summary>
    /// Applies the same tiers as GoldString to any float. Below 100,000 the float's own ToString is
    /// used, so fractions appear. Higher tiers cast to int before dividing. The argument is kept in
    /// the static _mflag.
    /// </summary>
    public static string GetString(float flag)
    {
		_mflag = flag;
        StringBuilder sb = new StringBuilder();
        if (_mflag < 100000)
        {
            sb.Append(_mflag.ToString());
        }
        else if (_mflag < 10000000)
        {
            sb.Append(((int)_mflag / 10000).ToString());
            sb.Append(MLocalization.instance.LocalizeByValue("万"));
        }
        else if (_mflag < 100000000)
        {
            sb.Append(((int)_mflag / 10000000).ToString());
            sb.Append(MLocalization.instance.LocalizeByValue("千万"));
        }
        else
        {
            sb.Append(((int)_mflag / 100000000).ToString());
            sb.Append(MLocalization.instance.LocalizeByValue("亿"));
        }
        return sb.ToString();
    }

    public static int Gold
    {
        get { return _gold; }
    }


    private static int _diamond;  //玩家星钻

    public static string DiamondString
    {
        get
        {
            StringBuilder sb = new StringBuilder();
            if (_diamond < 100000)
            {
                sb.Append(_diamond.ToString());
            }
            else if (_diamond < 10000000)
            {
                sb.Append((_diamond/ 10000).ToString());
                sb.Append(MLocalization.instance.LocalizeByValue("万"));
            }
            else if (_diamond < 100000000)
            {
                sb.Append((_diamond / 10000000).ToString());
                sb.Append(MLocalization.instance.LocalizeByValue("千万"));
            }
            else
            {
                sb.Append((_diamond / 100000000).ToString());
                sb.Append(MLocalization.instance.LocalizeByValue("亿"));
            }
            return sb.ToString();
        }
    }

    public static int Diamond
    {
        get { return _diamond; }
    }

    private static int _shell;    //玩家贝壳

    public static string ShellString
    {
        get
        {
            StringBuilder sb = new StringBuilder();
            if (_shell < 100000)
            {
                sb.Append(_shell.ToString());
            }
            else if (_shell < 10000000)
            {
                sb.Append((_shell / 10000).ToString());
                sb.Append(MLocalization.instance.LocalizeByValue("万"));
            }
            else if (_shell < 100000000)
            {
                sb.Append((_shell / 10000000).ToString());
                sb.Append(MLocalization.instance.LocalizeByValue("千万"));
            }
            else
            {
                sb.Append((_shell / 100000000).ToString());
                sb.Append(MLocalization.instance.LocalizeByValue("亿"));
            }
            return sb.ToString();
        }
    }

    public static int Shell
    {
        get { return _shell; }
    }

    private static int _exp;

    public static int Exp
    {
        get { return _exp; }
        set { _exp = value; }
    }

    /// <summary>
    /// Shared lock object that serializes changes to the currency and experience fields.
    /// </summary>
    private static object lockNum = 0;
    /// <summary>
    /// 更新玩家金币、星钻、贝壳、经验
    /// </summary>
    public static void UpdateAttributes(int gold, int diamond, int shell, int exp, bool isSet = false)
    {
        // Level is captured before the change so a level-up can be detected at the end.
        int lastUserLevl = UserLevel;
        float doubleExpTime = 1;
        lock (lockNum)
        {
            if (_gold + gold < 0 || _diamond + diamond < 0 || _shell + shell < 0)
            {
                TextTip.mInstance.Show("你的货币不足!");
            }
            // The multiplier starts at 2 while double-experience time runs, and the guild skill
            // bonus is added on top. Example: exp 100 with the timer on and ExpPlus 0.1 gives
            // (int)(2.1 * 100) = 210.
            if (GameTimer.mInstance.IsDoubleExpTimerRun)
                doubleExpTime = 2;

            if (!isSet)
            {
				if(Manager.Player.SociatyId!=0){
                    doubleExpTime = doubleExpTime + (float)Manager.Player.SociatySkillPlus.ExpPlus;
                }
                _gold += gold;
                _diamond += diamond;
                _shell += shell;
                // Experience stops accumulating once level 60 is reached.
                if (UserLevel < 60)
                {
					_exp += (int)(doubleExpTime * exp);
				}
            }
            else
            {
                _gold = gold;
                _diamond = diamond;
                _shell = shell;
                _exp = exp;
            }

            Manager.TaskManager.LevelTrigger();
        }

        // Spending diamonds (a negative delta) adds the amount spent to VIPExp, so -50 diamonds
        // gives +50 VIP experience.
        if (diamond < 0)
        {
            VIPExp -= diamond;
            if (VIPSceneController.mInstance != null)
            {
                VIPSceneController.mInstance.RefreshVIPExpSlider(false);
            }
        }

        if (BackpackController.mInstance != null)
        {
            BackpackController.mInstance.RefreshMoney();
        }

        if (SmithyPanelController.mInstance != null)
        {
            SmithyPanelController.mInstance.RefreshMoney();
        }

        if (EXPShowController.mInstance != null)
        {
            EXPShowController.mInstance.SetEXPShow((float)ExpProgress);
        }

        // Must run before the level comparison below, because it is what raises UserLevel.
        CheckRate();

        int lastUL2 = UserLevel;
        if (lastUL2 > lastUserLevl && LevelUpAni.mIns!= null)
        {
            LevelUpAni.mIns.Show();
        }
    }

    /// <summary>
    /// Keeps raising the level while the current level's TotalExp is at or below Exp, stopping at
    /// 60, and fires task trigger 0 for each level gained. VIPLevel is raised the same way against
    /// VIPExp, up to 3. A large gain can cross several levels in one call.
    /// </summary>
    private static void CheckRate()
    {
        PlayerLevelGrowth plg = GetInfosFromWebServer.playerLevelGrowth.Find(r => r.ID == UserLevel);
        while ( UserLevel < 60 && plg.TotalExp <= Exp)
        {
            UserLevel++;

            plg = GetInfosFromWebServer.playerLevelGrowth.Find(r => r.ID == UserLevel);
            Manager.TaskManager.Trigger(0);
        }

        VIPGrowth vg = GetInfosFromWebServer.vipGrowth.Find(r => r.ID == VIPLevel);
        while (VIPLevel < 3 && vg.TotalExp <= VIPExp)
        {
            VIPLevel++;
            vg = GetInfosFromWebServer.vipGrowth.Find(r => r.ID == VIPLevel);
        }

    }
}
