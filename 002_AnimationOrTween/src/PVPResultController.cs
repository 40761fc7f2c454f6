/*
 * Runs the end-of-match PVP result screen: it fills in experience bars and reward text for both
 * teams, then lets each player flip one of the brand cards for an extra reward. Show(groupWin,
 * groupLose) is the entry point. It counts players, works out each team's average level and the
 * per-round income and experience, calls ShowExpSlider for every occupied slot, and then starts
 * the auto-pick and return timers. A card pick, whether clicked, chosen at random or arriving as a
 * Photon RPC, always goes through PlayerChooseBrand. That method locks the brand against reuse,
 * rolls the reward and hands it to MasterClientReturnResultReward, which credits the local player,
 * reports to the web server and flips the card with iTween callbacks. Fields set in Show, such as
 * playerCount, iAmWin and the per-round values, are read by the reward code, so Show must run
 * before any pick.
 */
using System;
using UnityEngine;
using System.Collections;
using DB.Number;
using System.Collections.Generic;
using DB.Model;

/// <summary>
/// Both Awake and Show(ResultGroup, ResultGroup) overwrite the static mInstance, so other code
/// reaches whichever instance was created last.
/// </summary>
public class PVPResultController : Photon.MonoBehaviour
{
    /// <summary>
    /// Hidden and disabled in Start, and turned back on only when ShowExpSlider reaches the local
    /// player's own row.
    /// </summary>
    public UIPanel anchorTopLeft;

    /// <summary>
    /// BrandList
    /// </summary>
    public GameObject brands;
    /// <summary>
    /// Its UIPanel is switched on by Show and off by Hide; Hide also parks the panel at x = -1000
    /// to move it off-screen.
    /// </summary>
    public GameObject panel;
    /// <summary>
    /// 本方玩家
    /// </summary>
    public GameObject exp_WinGroup;
    /// <summary>
    /// 对方玩家
    /// </summary>
    public GameObject exp_LoseGroup;
    /// <summary>
    /// 奖励面板，收获的金币，获得的经验等等    
    /// </summary>
    public GameObject labelGroup;
    /// <summary>
    /// The template for the pick countdown. Show clones it into copy_CountDown, and a card click
    /// hides this template object.
    /// </summary>
    public GameObject countDown;
    public GameObject midAnchor;
    public GameObject go_GroupWinPos;
    public GameObject go_GroupLosePos;
    public GameObject btn_Quit;
    public GameObject blackBack;
    public UISprite ss_Win;
    public UISprite ss_Lose;

    public UILabel fixedReward;
    /// <summary>
    /// 游戏是否结束
    /// 
    /// 由GameMgr进行赋值,避免在游戏未结束时开启结算界面
    /// </summary>
    [HideInInspector]
    public bool gameEnd = false;

    /// <summary>
    /// Both are set only inside Show(groupWin, groupLose), so AutoChooseBrand and the isInit branch
    /// of the reward method need Show to have run first.
    /// </summary>
    CountDown countDownScript;
    GameObject copy_CountDown;

    /// <summary>
    /// Integer average level of each team, or 1 when a team has no players. Each is sent to the
    /// server as "AL" for the opposite side.
    /// </summary>
    int avg_Level_win = 0;
    int avg_Level_lose = 0;

    /// <summary>
    /// The groups passed to Show. SettleNullPlayer reads the winner group's player IDs from here.
    /// </summary>
    ResultGroup win = null;
    ResultGroup lose = null;

    /// <summary>
    /// Brand numbers already claimed, kept as strings. PlayerChooseBrand checks and adds to it
    /// under lock (obj), and its Count is compared with playerCount to detect that every player has
    /// picked.
    /// </summary>
    private List<string> brandsTaken;
    private BrandItem[] brandItems;
    /// <summary>
    /// Set once the local player has picked, either by click or by AutoChooseBrand, so later clicks
    /// are ignored.
    /// </summary>
    private bool youTaken = false;

    /// <summary>
    /// isShow is set in Show and never cleared in the code shown.
    /// </summary>
    public bool isShow = false;
    public static PVPResultController mInstance;

    /// <summary>
    /// Total players across both teams, summed in Show. It drives the 1.5^(playerCount/2 - 1)
    /// reward multiplier and the all-picked check.
    /// </summary>
    int playerCount = 0;
    int robotCount = 0;
    /// <summary>
    /// Per-round gold and experience for each side. Winners take the values from the losing team's
    /// average-level row, and losers take them from the winning team's row.
    /// </summary>
    int win_PerRoundIncome = 0;
    int lose_PerRoundIncome = 0;

    int win_PerRoundExp = 0;
    int lose_PerRoundExp = 0;

    /// <summary>
    /// True when the local player's nickname appears in the winning group, as worked out in Show.
    /// </summary>
    bool iAmWin = false;
    /// <summary>
    /// Counts calls to Show(groupWin, groupLose), and the guard there lets the screen be built only
    /// once per instance.
    /// </summary>
    int showTime = 0;

    /// <summary>
    /// 品牌ICON图集
    /// </summary>
    public UIAtlas uiatlas;
    /// <summary>
    /// Resumes Photon's message queue so that queued RPCs such as PlayerChooseBrand get delivered
    /// to this scene.
    /// </summary>
    void Awake()
    {
        PhotonNetwork.isMessageQueueRunning = true;
        mInstance = this;
    }

    /// <summary>
    /// Hides the local reward anchor until ShowExpSlider fills it, and wires a click handler onto
    /// every BrandItem under brands.
    /// </summary>
    void Start()
    {
        anchorTopLeft.gameObject.SetActive(false);
        anchorTopLeft.enabled = false;

        brandsTaken = new List<string>();
        // The array is cached here and reused by the reward and auto-pick code. Brands added to
        // the hierarchy after Start are not wired or tracked.
        brandItems = brands.transform.GetComponentsInChildren<BrandItem>();

        for (int i = 0; i < brandItems.Length; i++)
		{
			brandItems[i].taken = false;
		    // Each click handler runs only the first time, because of the youTaken guard. It hides
		    // the countdown and picks the clicked card's brandNumber for the local player ID.
		    UIEventListener.Get(brandItems[i].gameObject).onClick += (go) =>
	        {
	            if (youTaken)
	            {
	                return;
	            }

	            youTaken = true;
				countDown.gameObject.SetActive(false);
	            PlayerChooseBrand(go.GetComponent<BrandItem>().brandNumber.ToString(), Manager.Player.ID.ToString());
			};
		}

		// The result panel stays disabled until Show enables it.
		panel.GetComponent<UIPanel>().enabled = false;
    }

    /// <summary>
    /// The iTween oncomplete callback after a card has turned to 90 degrees (edge-on). It expects
    /// [card object, icon sprite name, reward text, label index], swaps the face to the reward
    /// icon, then rotates back to 0 and chains ShowLabelText.
    /// </summary>
    void ShowThing(object[] _obj)
    {
        GameObject _gameObject = _obj[0] as GameObject;
        string _spriteName = _obj[1] as string;
        string _str = _obj[2] as string;
        int? _labelIndex = _obj[3] as int?;

        // Changing the sprites while the card is edge-on makes the face change invisible during
        // the flip.
        _gameObject.transform.FindChild("Background").GetComponent<UISlicedSprite>().spriteName = "GUI_Icon_Lottery_Card_2";
        //物品名 图标名
        UISprite label = _gameObject.transform.FindChild("Front").GetComponent<UISprite>();
        label.atlas = this.uiatlas;
        label.spriteName = _spriteName;
        label.MakePixelPerfect();
        label.transform.localPosition = new Vector3(0, -20, -1);

        // Passed on to ShowLabelText as [text, label index]. The index is the brand number, so
        // brand 3 writes into "Label3" under labelGroup.
        object[] parametorAAA = new object[2] { _str, _labelIndex };
        iTween.RotateTo(_gameObject, iTween.Hash("y", 0,
        "time", 0.2f, "easetype", iTween.EaseType.easeInOutQuart, "islocal", true
        , "oncomplete", "ShowLabelText", "oncompleteparams", parametorAAA, "oncompletetarget", this.gameObject
        ));

        // Disabling the collider stops a revealed card from being clicked again.
        _gameObject.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    ///  加载显示 ResultPVPLabel的字符串
    /// </summary>
    /// <param name="param"></param>
    void ShowLabelText(object[] param)
    {
        // Reads the [text, index] pair built in ShowThing. The text is an empty string rather than
        // null for an unknown reward, so in that case the label is still shown, just with no text.
        string _str = param[0] as string;
        int? _labelIndex = param[1] as int?;
        if (_str != null)
        {
            // labelGroup needs one child named "Label" plus the brand number for every brand, or
            // FindChild returns null here.
            GameObject obj = labelGroup.transform.FindChild("Label" + _labelIndex).gameObject;
            obj.SetActive(true);
            obj.GetComponent<UILabel>().text = _str;
        }
    }
    /// <summary>
    /// Rounds to the nearest int and makes sure the result is at least 1. Convert.ToInt32 rounds
    /// halves to even, so 1.5 becomes 2 and 2.5 becomes 2; an income of 10 at 5% is 0.5, which
    /// rounds to 0 and is then raised to 1.
    /// </summary>
    int CheckGold(double gold)
    {
        int temp = Convert.ToInt32(gold);
        if (temp > 0)
        {
            return temp;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Applies one rolled reward to brand brandId for playerID. The reward is revealed for
    /// everyone, but gold, shell and the server report happen only when playerID is the local
    /// player. isInit "1" means every player has now picked.
    /// </summary>
    [RPC]
    private void MasterClientReturnResultReward(string reward, string brandId, string playerID, string isInit)
    {
        //计算可以得到的奖励
        int _totalRewardGold = 0;

        // The request sent with "Player"/"PVPBalance". Keys: PI is the player ID, W is 1 for a
        // win, AL is the opposing average level, R is the reward code 1 to 8, PC is playerCount
        // and MAG is the experience multiplier.
        Hashtable _ht = new Hashtable();
        _ht.Add("PI", Manager.Player.ID);

        int nullID1;
        int nullID2;
        int nullID3;
        int nullID4;
        // Empty winner slots come back as 0, so the check below matches only real IDs.
        SettleNullPlayer(out nullID1, out nullID2, out nullID3, out nullID4);

        // Win status comes from the local ID being in the win group. Winners earn from
        // win_PerRoundIncome and losers from lose_PerRoundIncome.
        if (nullID1 == Manager.Player.ID || nullID2 == Manager.Player.ID || nullID3 == Manager.Player.ID || nullID4 == Manager.Player.ID)
        {
            _ht.Add("W", 1);//赢了，记
            _ht.Add("AL", avg_Level_lose);//赢了，记输方的平均等级
            _totalRewardGold = win_PerRoundIncome;
        }
        else 
        {
            _ht.Add("W", 0);
            _ht.Add("AL", avg_Level_win);
            _totalRewardGold = lose_PerRoundIncome;
        }

        int brandID = int.Parse(brandId);

        // reward is the int value of a PVPBrandReward, as produced by PlayerChooseBrand.
        PVPBrandReward enum_Reward = (PVPBrandReward)int.Parse(reward);
        // Only the first matching brand that is not yet taken is handled, and the break ends the
        // loop. A second call for the same brand finds it taken and does nothing apart from the
        // isInit check.
        for (int i = 0; i < brandItems.Length; i++)
        {
            if (!brandItems[i].taken && brandItems[i].brandNumber == brandID)
            {
                brandItems[i].taken = true;

                string _spriteName = string.Empty;
                string _str = string.Empty;
                int _goldAdd = 0;
                int _shellAdd = 0;
                switch (enum_Reward)
                {
                    case PVPBrandReward.Percent_5:
                        _spriteName = "I_O_GLS";
                        // Percentage rewards are taken from the side's per-round income. For
                        // example, an income of 100 at Percent_10 gives CheckGold(10.0) = 10.
                        _goldAdd = CheckGold(_totalRewardGold * 0.05);
                        _str = _goldAdd + MLocalization.instance.LocalizeByValue("金币");
                        _ht.Add("R", 1);
                        break;
                    case PVPBrandReward.Percent_10:
                        _spriteName = "I_O_GLS";
                        _goldAdd = CheckGold(_totalRewardGold * 0.10);
                        _str = _goldAdd + MLocalization.instance.LocalizeByValue("金币");
                        _ht.Add("R", 2);
                        break;
                    case PVPBrandReward.Percent_15:
                        _spriteName = "I_O_G";
                        _goldAdd = CheckGold(_totalRewardGold * 0.15);
                        _str = _goldAdd + MLocalization.instance.LocalizeByValue("金币");
                        _ht.Add("R", 3);
                        break;
                    case PVPBrandReward.Percent_20:
                        _spriteName = "I_O_G";
                        _goldAdd = CheckGold(_totalRewardGold * 0.20);
                        _str = _goldAdd + MLocalization.instance.LocalizeByValue("金币");
                        _ht.Add("R", 4);
                        break;
                    case PVPBrandReward.Percent_25:
                        _spriteName = "I_O_GL";
                        _goldAdd = CheckGold(_totalRewardGold * 0.25);
                        _str = _goldAdd + MLocalization.instance.LocalizeByValue("金币");
                        _ht.Add("R", 5);
                        break;
                    case PVPBrandReward.PowerUpStone_1:
                        _spriteName = "I_PUS_1";
                        _str = "1" + MLocalization.instance.LocalizeByValue("级强化灵石");
                        _ht.Add("R", 6);
                        break;
                    case PVPBrandReward.PowerUpStone_2:
                        _spriteName = "I_PUS_5";
                        _str = "2" + MLocalization.instance.LocalizeByValue("级强化灵石");
                        _ht.Add("R", 7);
                        break;
                    case PVPBrandReward.Shell:
                        _spriteName = "I_O_Shell";
                        _shellAdd = 1;
                        _str = "1" + MLocalization.instance.LocalizeByValue("贝壳");
                        _ht.Add("R", 8);
                        break;
                    default:
                        break;
                }

                //玩家数，玩家数越多，获得金币越多
                int additionGold = Convert.ToInt32(_totalRewardGold * Math.Pow(1.5, (playerCount / 2) - 1));

                // additionGold above uses integer division in the exponent: 2 players give 1.5^0 =
                // 1, 4 give 1.5, 6 give 2.25 and 8 give 3.375. With an income of 100 and 4 players
                // it is 150.
                object[] _parametor = new object[4] { brandItems[i].gameObject, _spriteName, _str, int.Parse(brandId) };
                float percent = 1f;
                // Only the picker's own client credits rewards and reports to the server, even
                // though every client reveals the card.
                if (playerID == Manager.Player.ID.ToString())
                {
                    if (iAmWin)
                    {
                        if (Manager.Player.SociatyId != 0)
                        {
                            percent += Manager.Player.SociatySkillPlus.GoldPlus;
                        }
                        // For a winner the rate is 1 plus the guild GoldPlus. Example: Percent_10
                        // gives 10, plus 1 × 150 makes 160 gold.
                        _goldAdd += (int)(percent * additionGold);
                    }
                    else
                    {
                        // Losers get 20% of the player-count bonus plus any guild GoldPlus. With
                        // additionGold 150 and no guild, 30 is added to the percentage gold.
                        percent = 0.2f;
                        if (Manager.Player.SociatyId != 0)
                        {
                            percent += Manager.Player.SociatySkillPlus.GoldPlus;
                        }
                        _goldAdd += (int)(additionGold * percent);
                    }

                    // The credited gold never drops below 1, even for non-gold rewards where
                    // _goldAdd started at 0.
                    if (_goldAdd < 1)
                    {
                        _goldAdd = 1;
                    }
                    // Passes the gold and shell amounts worked out above to
                    // BaseAttributes.UpdateAttributes.
                    BaseAttributes.UpdateAttributes(_goldAdd, 0, _shellAdd, 0, false);
                    _ht.Add("PC", playerCount);
                    // MAG is 1, or 2 while the double-experience timer runs, plus the guild
                    // ExpPlus when the player is in a guild.
                    float mag = 1f;
                    if (GameTimer.mInstance.IsDoubleExpTimerRun)
                    {
                        mag = 2f;
                    }
                    if (Manager.Player.SociatyId != 0)
                    {
                        mag += Manager.Player.SociatySkillPlus.ExpPlus;
                    }

                    _ht.Add("MAG", mag);
                    // The server reply is parsed as an int. A positive value with a power-up-stone
                    // reward is passed to ItemsInfo.AutoAddByID; other rewards ignore the reply.
                    Manager.WebServer.LoadDBCode("Player", "PVPBalance", _ht, (val) =>
                    {
                        if (int.Parse(val) > 0)
                        {
                            if (enum_Reward == PVPBrandReward.PowerUpStone_1 ||
                            enum_Reward == PVPBrandReward.PowerUpStone_2)
                            {
                                ItemsInfo.mInstance.AutoAddByID(int.Parse(val), 1, 1, 3);
                            }
                        }
                    });
                }

                // First half of the flip: the card turns to y = 90 and then ShowThing continues
                // the chain on this object.
                iTween.RotateTo(brandItems[i].gameObject, iTween.Hash("y", 90,
                            "time", 0.2f, "easetype", iTween.EaseType.easeInOutQuart, "islocal", true
                            , "oncomplete", "ShowThing", "oncompleteparams", _parametor, "oncompletetarget", this.gameObject
                            ));

                break;
            }
        }

        // When the last player has picked, the countdown clone is stopped and the scene returns
        // after 2 seconds instead of waiting out the 10-second timer from Show.
        if (isInit == "1")
        {
			countDownScript.Stop();
			copy_CountDown.SetActive(false);
            StartCoroutine(Init(2f));//结算界面倒数2秒
        }
    }

    /// <summary>
    /// Returns the four winner-slot player IDs, using 0 for empty slots.
    /// </summary>
    private void SettleNullPlayer(out int player1_ID,out int  player2_ID,out int  player3_ID ,out int  player4_ID)
    {
          
         player1_ID = win.Player1 == null ? 0 : win.Player1.PlayerID;
         player2_ID = win.Player2 == null ? 0 : win.Player2.PlayerID;
         player3_ID = win.Player3 == null ? 0 : win.Player3.PlayerID;
         player4_ID = win.Player4 == null ? 0 : win.Player4.PlayerID;
    }
	
	/// <summary>
	/// Picks a free brand for playerID when no choice was made. It tries up to 8 random draws and
	/// then falls back to the lowest free number from 1 to 8. If every number is taken, nothing is
	/// picked.
	/// </summary>
	[RPC]
	private void RandomChooseBrand(string playerID)
	{
		int count = 0;
		bool result = false;
		while (count < 8)
		{
			count++;
			// The int overload of Random.Range excludes its upper bound, so draws are 1 to 7 and
			// brand 8 can only be reached by the ordered scan below.
			int brandNumber = UnityEngine.Random.Range(1, 8);
			lock (obj)
			{
				if (!brandsTaken.Contains(brandNumber.ToString()))
				{
					result = true;
					PlayerChooseBrand(brandNumber.ToString(), playerID);
					break;
				}
			}
		}

		if (!result)
		{
			for (int i = 1; i <= 8; i++)
			{
				if (!brandsTaken.Contains(i.ToString()))
				{
					PlayerChooseBrand(i.ToString(), playerID);
					break;
				}
			}
		}
	}

    /// <summary>
    /// Lock object shared by RandomChooseBrand and PlayerChooseBrand around brandsTaken.
    /// </summary>
    object obj = 0;
    /// <summary>
    /// Every pick path ends here. The check-and-add under the lock means each brand number is
    /// claimed at most once, and a duplicate request returns without rolling a reward.
    /// </summary>
    [RPC]
    private void PlayerChooseBrand(string brandId, string playerID)
    {
        lock (obj)
        {
            if (brandsTaken.Contains(brandId))
            {
                return;
            }
            brandsTaken.Add(brandId);
        }
		// The roll is 0 to 100 against cumulative thresholds. The chances are Shell 1.22%,
		// PowerUpStone_2 3.04%, PowerUpStone_1 5.22%, Percent_25 7.65%, Percent_20 11.30%,
		// Percent_15 16.16%, Percent_10 22.24% and Percent_5 33.17%. For example, a roll of 50 is
		// not below 44.59 but is below 66.83, so it gives Percent_10.
		float seed = UnityEngine.Random.Range(0f, 1f) * 100f;
        PVPBrandReward enumTemp = PVPBrandReward.Shell;

		if (seed < 1.22f)
		{
			enumTemp = PVPBrandReward.Shell;
		}
		else if (seed < 4.26f)
		{
            enumTemp = PVPBrandReward.PowerUpStone_2;
		}
		else if (seed < 9.48f)
		{
            enumTemp = PVPBrandReward.PowerUpStone_1;
		}
		else if (seed <  17.13f)
		{
            enumTemp = PVPBrandReward.Percent_25;
		}
		else if (seed < 28.43f)
		{
            enumTemp = PVPBrandReward.Percent_20;
		}
		else if (seed < 44.59f)
		{
            enumTemp = PVPBrandReward.Percent_15;
		}
		else if (seed < 66.83f)
		{
            enumTemp = PVPBrandReward.Percent_10;
		}
		else
		{
            enumTemp = PVPBrandReward.Percent_5;
		}

		int enumInt = (int)enumTemp;

		// The round is marked complete when the number of claimed brands equals playerCount.
		// playerCount must be above 0, so a pick before Show has counted players never completes
		// it.
		int isInit = 0;
		if(playerCount > 0 && playerCount == brandsTaken.Count)
		{
			isInit = 1;
		}
		// The reward is applied on this client with a direct local call.
		MasterClientReturnResultReward(enumInt.ToString(), brandId, playerID.ToString(), isInit.ToString());
    }

    /// <summary>
    /// Returns the level reached with currentExp. Each row's TotalExp is the cumulative experience
    /// needed to leave that level, and the result is capped at 60. Example: start 5, exp 1200, row
    /// 5 at 1000 and row 6 at 1500 gives 6. It needs a playerLevelGrowth row for every level it
    /// passes through.
    /// </summary>
    int LevelUp(int currentLevel, int currentExp)
    {
        int tempLevel = currentLevel;
        while (tempLevel < 60)
        {
            print("level:" + tempLevel + "---------CurrentExp:" + currentExp);
            DB.Model.PlayerLevelGrowth _model = GetInfosFromWebServer.playerLevelGrowth.Find(r => r.ID == tempLevel);
            if (currentExp < _model.TotalExp)
            {
                break;
            }
            else
            {
                tempLevel += 1;
            }
        }
        return tempLevel;
    }

    /// <summary>
    /// The iTween oncomplete for the level-up badge; it starts that badge's fade-out.
    /// </summary>
    void LevelUpFadeOut(GameObject obj)
    {
        obj.GetComponent<LevelUpFadeOut>().FadeOut();
    }

    /// <summary>
    /// 相对于上一等级的值
    /// </summary>
    /// <param name="exp"></param>
    /// <param name="nickname"></param>
    /// <param name="currentLevel"></param>
    /// <param name="currentExp"></param>
    /// <param name="isDoubleExp"></param>
    /// <param name="isWin"></param>
    public void ShowExpSlider(Transform exp, string nickname, int currentLevel, int currentExp, bool isDoubleExp, bool isWin)
    {
        // Fills one player's row. The gain is the per-round experience times the
        // 1.5^(playerCount/2 - 1) multiplier, at full rate for winners and 20% for losers. The bar
        // is animated as the fraction of progress through the level.
        float offset = 0;
		float rate =1f;
        if(isWin)
		{
			offset = win_PerRoundExp;
		}
        else
        {
            rate = 0.2f;
			offset = lose_PerRoundExp;
        }
		print ("KLM---------------WIN" + win_PerRoundExp + "--------LOSE" + lose_PerRoundExp);

        float from = 0;
        float to = 0;
        // The nickname and level label colours come from GetPlayerInfos.GetLabelColor for the
        // level.
        exp.FindChild("Nickname").GetComponent<UILabel>().color = GetPlayerInfos.GetLabelColor(currentLevel);
        exp.FindChild("Nickname").GetComponent<UILabel>().text = nickname;
        GameObject levelUp = exp.FindChild("LevelUp").gameObject;

		// Example: win_PerRoundExp 200 with 4 players gives 1 × 200 × 1.5 = 300, and a loser would
		// get 60.
		int additionExp = Convert.ToInt32(rate * offset * Math.Pow(1.5, (playerCount / 2) - 1));
        int level = LevelUp(currentLevel, currentExp + additionExp);
        UILabel en = exp.FindChild("Level").GetComponent<UILabel>();
        en.text = "LV" + level;
        en.color = GetPlayerInfos.GetLabelColor(level);
        // The rows for the new level and the level below bound the bar. At level 1 there is no
        // lower row, which is why level 1 is handled separately below.
        DB.Model.PlayerLevelGrowth _modelLevel = GetInfosFromWebServer.playerLevelGrowth.Find(r => r.ID == (level));
        DB.Model.PlayerLevelGrowth _modelLevelStart = GetInfosFromWebServer.playerLevelGrowth.Find(r => r.ID == (level - 1));
		

        print(level);
        // On a level-up the bar starts empty and fills to the progress inside the new level, and
        // the LevelUp badge rises 20 units before fading.
        if (level > currentLevel)//升级
        {
            exp.gameObject.SetActive(true);
            iTween.MoveTo(levelUp, iTween.Hash("y", 20,
            "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuart, "islocal", true
            , "oncomplete", "LevelUpFadeOut", "oncompleteparams", levelUp.gameObject, "oncompletetarget", this.gameObject
            ));

            from = 0;
            // Example: level 5 with exp 900 gains 300 and reaches 6. With row 5 at 1000 and row 6
            // at 1500, to = (1200 - 1000) / 500 = 0.4.
            to = (currentExp + additionExp - (float)_modelLevelStart.TotalExp.Value) / ((float)_modelLevel.TotalExp.Value - (float)_modelLevelStart.TotalExp.Value);

            exp.GetComponent<ExpSlider>().Show(from, to, true);
        }
        else //不升级
        {
            // Without a level-up the bar moves within the same level. Example: rows 4 = 600 and 5
            // = 1000, exp 900 plus 50 gives from 0.75 and to 0.875.
            if (currentLevel > 1)//1级以上，可以计算起评点
            {
                from = (currentExp - (float)_modelLevelStart.TotalExp.Value) / ((float)_modelLevel.TotalExp.Value - (float)_modelLevelStart.TotalExp.Value);
                to = (currentExp + additionExp - (float)_modelLevelStart.TotalExp.Value) / ((float)_modelLevel.TotalExp.Value - (float)_modelLevelStart.TotalExp.Value);
            }
            else  //为1级
            {
				// At level 1 the fraction is measured from zero against level 1's TotalExp.
				if(level>= 60)
				{
					to = 1 - 0.00001f;
				}
				else
				{
                	from = currentExp / (float)_modelLevel.TotalExp.Value;
                	to = (currentExp + additionExp) / (float)_modelLevel.TotalExp.Value;
				}
            }
            exp.GetComponent<ExpSlider>().Show(from, to, false);
        }
        // Only the local player's row credits experience and builds the reward summary text.
        if (nickname == Manager.Player.NeckName)
        {
            anchorTopLeft.gameObject.SetActive(true);
            anchorTopLeft.enabled = true;
            int temp = 0;
            if (iAmWin)
            {
                temp = win_PerRoundIncome;
            }
            else
            {
                temp = lose_PerRoundIncome;
            }
            // The plain additionExp is what gets credited here; the doubling and guild rates below
            // change only the summary text.
            BaseAttributes.UpdateAttributes(0, 0, 0, additionExp, false);
            int _gold = 0;
            // Gold for the summary is the side's per-round income times the player-count
            // multiplier, truncated to an int. Losers then see 20% of it through the 0.2 gold
            // rate.
            _gold += (int)(temp * Math.Pow(1.5, (playerCount / 2) - 1));

           
            System.Text.StringBuilder _sb = new System.Text.StringBuilder();
            _sb.Append(MLocalization.instance.LocalizeByValue("本局获得奖励") + ":");
            // The four branches differ in their base experience rate (2 while double experience
            // runs) and gold rate (0.2 for losers). CheckSociaty adds the guild bonuses.
            // [00ff00]…[-] is NGUI colour markup.
            if (iAmWin)
            {

                if (GameTimer.mInstance.IsDoubleExpTimerRun)
                {
                    float bonusExp = 2;
                    float bonusGold = 1f;
                    string bonusText = CheckSociaty(ref bonusExp, ref bonusGold);
                    // In the double-experience format {0} is the experience and {1} the guild tag.
                    // In the plain format the order is reversed.
                    _sb.AppendFormat("[00ff00]{0}("+  MLocalization.instance.LocalizeByValue("双倍") +"){1}[-] Exp   {2}"+ MLocalization.instance.LocalizeByValue("金币"),
                        (int)(bonusExp * additionExp),
                        bonusText,
                        (int)(bonusGold * _gold));
                }
                else
                {
                    float bonusExp = 1;
                    float bonusGold = 1f;
                    string bonusText = CheckSociaty(ref bonusExp, ref bonusGold);
                    _sb.AppendFormat("{0}{1}Exp   {2}"+ MLocalization.instance.LocalizeByValue("金币"),
                        bonusText,
                        (int)(bonusExp * additionExp), 
                         (int)(bonusGold * _gold));
                }
            }
            else
            {
                if (GameTimer.mInstance.IsDoubleExpTimerRun)
                {
                    float bonusExp = 2f;
                    float bonusGold = 0.2f;
                    string bonusText = CheckSociaty(ref bonusExp, ref bonusGold);
                    _sb.AppendFormat("[00ff00]{0}("+ MLocalization.instance.LocalizeByValue("双倍") +"){1}[-] Exp   {2}"+ MLocalization.instance.LocalizeByValue("金币"),
                        (int)(bonusExp * additionExp), 
                        bonusText,
                        (int)(_gold * bonusGold));
                }
                else
                {
                    float bonusExp = 1f;
                    float bonusGold = 0.2f;
                    string bonusText = CheckSociaty(ref bonusExp, ref bonusGold);
                    _sb.AppendFormat("{0}{1}Exp   {2}"+ MLocalization.instance.LocalizeByValue("金币"),
                        bonusText,
                        (int)(bonusExp * additionExp), 
                        (int)(_gold * bonusGold));
                }
            }
            fixedReward.text = _sb.ToString();
        }
    }

    /// <summary>
    /// Adds the player's guild ExpPlus and GoldPlus to the given rates and returns a green
    /// localized guild tag. Without a guild the rates are left unchanged and the tag is empty.
    /// </summary>
    private static string CheckSociaty(ref float expRate, ref float goldRate)
    {
        string bonusText = string.Empty;
        if (Manager.Player.SociatyId != 0)
        {
            expRate = expRate + Manager.Player.SociatySkillPlus.ExpPlus;
            goldRate = goldRate + Manager.Player.SociatySkillPlus.GoldPlus;
            bonusText = "[00ff00](" + MLocalization.instance.LocalizeByValue("公会加成") + ")[-]";
        }
        return bonusText;
    }

    /// <summary>
    /// Enables the panel and puts it back at the origin that Hide moved it away from.
    /// </summary>
    public void Show()
    {
        panel.GetComponent<UIPanel>().enabled = true;
        panel.transform.localPosition = new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// Gives a robot a random experience value inside its level band. The lower bound is the
    /// previous level's TotalExp (0 at level 1), and the upper bound, this level's TotalExp, is
    /// excluded.
    /// </summary>
    int GetRandomExp(int UserLevel)
    {
        int max = (int)GetInfosFromWebServer.playerLevelGrowth.Find(r => r.ID == UserLevel).TotalExp;
        int min = 0;
        if (UserLevel > 1)
        {
            min = (int)GetInfosFromWebServer.playerLevelGrowth.Find(r => r.ID == UserLevel - 1).TotalExp;
        }
        return UnityEngine.Random.Range(min, max);
    }
    /// <summary>
    /// 显示结算面板
    /// 
    /// 无效的调用过滤
    /// </summary>
    /// <param name="groupWin"></param>
    /// <param name="groupLose"></param>
    public void Show(ResultGroup groupWin, ResultGroup groupLose)
    {
        // Only the first call builds the screen, so later calls with other groups are ignored.
        if (showTime > 0)
        {
            return;
        }
        btn_Quit.SetActive(false);
		blackBack.GetComponent<BoxCollider>().enabled = true;
        // The clone sits under midAnchor at (300, 150, -21) and is driven by AutoChooseBrand.
        showTime++;

        //显示面板
        isShow = true;
        panel.GetComponent<UIPanel>().enabled = true;
        win = groupWin;
        lose = groupLose;

        //倒计时
        copy_CountDown = Instantiate(countDown) as GameObject;
        copy_CountDown.transform.parent = midAnchor.transform;
        copy_CountDown.transform.localScale = new Vector3(1, 1, 1);
        copy_CountDown.transform.localPosition = new Vector3(300, 150, -21);
        countDownScript = copy_CountDown.GetComponent<CountDown>();

        //赢了的一方
        Transform exp_1 = exp_WinGroup.transform.FindChild("Player1");
        Transform exp_2 = exp_WinGroup.transform.FindChild("Player2");
        Transform exp_3 = exp_WinGroup.transform.FindChild("Player3");
        Transform exp_4 = exp_WinGroup.transform.FindChild("Player4");

        //输方
        Transform exp_1_lose = exp_LoseGroup.transform.FindChild("Player1");
        Transform exp_2_lose = exp_LoseGroup.transform.FindChild("Player2");
        Transform exp_3_lose = exp_LoseGroup.transform.FindChild("Player3");
        Transform exp_4_lose = exp_LoseGroup.transform.FindChild("Player4");
        // Players are counted and levels averaged for both teams before any row is filled, because
        // ShowExpSlider reads playerCount and the per-round values.
        iAmWin = false;
        int _count = 0;
        int levelSum = 0;
        if (groupWin.Player1 != null)
        {
            _count++;
            levelSum += groupWin.Player1.CurrentLevel;
            iAmWin |= CheckNickname(groupWin.Player1.Nickname);
        }
        if (groupWin.Player2 != null)
        {
            _count++;
            levelSum += groupWin.Player2.CurrentLevel;
            iAmWin |= CheckNickname(groupWin.Player2.Nickname);
        }
        if (groupWin.Player3 != null)
        {
            _count++;
            levelSum += groupWin.Player3.CurrentLevel;
            iAmWin |= CheckNickname(groupWin.Player3.Nickname);
        }
        if (groupWin.Player4 != null)
        {
            _count++;
            levelSum += groupWin.Player4.CurrentLevel;
            iAmWin |= CheckNickname(groupWin.Player4.Nickname);
        }
        if (_count > 0)
        {
            playerCount += _count;
            // levelSum / _count is integer division, so levels 10 and 11 average to 10.
            avg_Level_win = Convert.ToInt32(levelSum / _count);
        }
        else
        {
            avg_Level_win = 1;
        }

		_count = 0;
        levelSum = 0;
        if (groupLose.Player1 != null)
        {
            _count++;
            levelSum += groupLose.Player1.CurrentLevel;
        }
        if (groupLose.Player2 != null)
        {
            _count++;
            levelSum += groupLose.Player2.CurrentLevel;
        }
        if (groupLose.Player3 != null)
        {
            _count++;
            levelSum += groupLose.Player3.CurrentLevel;
        }
        if (groupLose.Player4 != null)
        {
            _count++;
            levelSum += groupLose.Player4.CurrentLevel;
        }
        if (_count > 0)
        {
            playerCount += _count;
            avg_Level_lose = Convert.ToInt32(levelSum / _count);
        }
        else
        {
            avg_Level_lose = 1;
        }

        // Each team's average level selects a playerLevelGrowth row, and these rows must exist.
        DB.Model.PlayerLevelGrowth _modelLevel_Win = GetInfosFromWebServer.playerLevelGrowth.Find(r => r.ID == avg_Level_win);
        DB.Model.PlayerLevelGrowth _modelLevel_Lose = GetInfosFromWebServer.playerLevelGrowth.Find(r => r.ID == avg_Level_lose);

        // Rewards are cross-assigned: winners use the losers' average-level row, so beating a
        // stronger team gives more. For example, winners averaging 10 and losers averaging 8 means
        // winners get row 8's PerRoundIncome.
        win_PerRoundIncome = (int)_modelLevel_Lose.PerRoundIncome;
        lose_PerRoundIncome = (int)_modelLevel_Win.PerRoundIncome;

        win_PerRoundExp = (int)_modelLevel_Lose.PerRoundExp;
        lose_PerRoundExp = (int)_modelLevel_Win.PerRoundExp;
        // Robots get a random in-level experience value before their bar is drawn, so the bar has
        // a starting point. Empty slots hide their row.
        if (groupWin.Player1 != null)
        {
            if (groupWin.Player1.IsRobot)
            {
                robotCount++;
                groupWin.Player1.CurrentExp = GetRandomExp(groupWin.Player1.CurrentLevel);
            }
            ShowExpSlider(exp_1, win.Player1.Nickname, win.Player1.CurrentLevel, win.Player1.CurrentExp, win.Player1.IsDoubleExp, true);
        }
        else
        {
            exp_1.gameObject.SetActive(false);
        }
        if (groupWin.Player2 != null)
        {
            if (groupWin.Player2.IsRobot)
            {
                robotCount++;
                groupWin.Player2.CurrentExp = GetRandomExp(groupWin.Player2.CurrentLevel);
            }
            ShowExpSlider(exp_2, win.Player2.Nickname, win.Player2.CurrentLevel, win.Player2.CurrentExp, win.Player2.IsDoubleExp, true);
        }
        else
        {
            exp_2.gameObject.SetActive(false);
        }
        if (groupWin.Player3 != null)
        {
            if (groupWin.Player3.IsRobot)
            {
                robotCount++;
                groupWin.Player3.CurrentExp = GetRandomExp(groupWin.Player3.CurrentLevel);
            }
            ShowExpSlider(exp_3, win.Player3.Nickname, win.Player3.CurrentLevel, win.Player3.CurrentExp, win.Player3.IsDoubleExp, true);
        }
        else
        {
            exp_3.gameObject.SetActive(false);
        }
        if (groupWin.Player4 != null)
        {
            if (groupWin.Player4.IsRobot)
            {
                robotCount++;
                groupWin.Player4.CurrentExp = GetRandomExp(groupWin.Player4.CurrentLevel);
            }
            ShowExpSlider(exp_4, win.Player4.Nickname, win.Player4.CurrentLevel, win.Player4.CurrentExp, win.Player4.IsDoubleExp, true);
        }
        else
        {
            exp_4.gameObject.SetActive(false);
        }
        //输方Info
        if (groupLose.Player1 != null)
        {
            if (groupLose.Player1.IsRobot)
            {
                robotCount++;
                groupLose.Player1.CurrentExp = GetRandomExp(groupLose.Player1.CurrentLevel);
            }
            ShowExpSlider(exp_1_lose, lose.Player1.Nickname, lose.Player1.CurrentLevel, lose.Player1.CurrentExp, lose.Player1.IsDoubleExp, false);
        }
        else
        {
            exp_1_lose.gameObject.SetActive(false);
        }
        if (groupLose.Player2 != null)
        {
            if (groupLose.Player2.IsRobot)
            {
                robotCount++;
                groupLose.Player2.CurrentExp = GetRandomExp(groupLose.Player2.CurrentLevel);
            }
            ShowExpSlider(exp_2_lose, lose.Player2.Nickname, lose.Player2.CurrentLevel, lose.Player2.CurrentExp, lose.Player2.IsDoubleExp, false);
        }
        else
        {
            exp_2_lose.gameObject.SetActive(false);
        }
        if (groupLose.Player3 != null)
        {
            if (groupLose.Player3.IsRobot)
            {
                robotCount++;
                groupLose.Player3.CurrentExp = GetRandomExp(groupLose.Player3.CurrentLevel);
            }
            ShowExpSlider(exp_3_lose, lose.Player3.Nickname, lose.Player3.CurrentLevel, lose.Player3.CurrentExp, lose.Player3.IsDoubleExp, false);
        }
        else
        {
            exp_3_lose.gameObject.SetActive(false);
        }
        if (groupLose.Player4 != null)
        {
            if (groupLose.Player4.IsRobot)
            {
                robotCount++;
                groupLose.Player4.CurrentExp = GetRandomExp(groupLose.Player4.CurrentLevel);
            }
            ShowExpSlider(exp_4_lose, lose.Player4.Nickname, lose.Player4.CurrentLevel, lose.Player4.CurrentExp, lose.Player4.IsDoubleExp, false);
        }
        else
        {
            exp_4_lose.gameObject.SetActive(false);
        }
        // gameEnd is set only after every row has been filled.
        gameEnd = true;

		panel.transform.localPosition = new Vector3(0f, 0f, -20f);
        // Avatars are placed with the local player's team at the first transform, whichever side
        // won.
        if (PlayerAvartarStore.mInstance != null)
        {
            if (iAmWin)
            {
                PlayerAvartarStore.mInstance.Show(go_GroupWinPos.transform, go_GroupLosePos.transform);
            }
            else
            {
                PlayerAvartarStore.mInstance.Show(go_GroupLosePos.transform, go_GroupWinPos.transform);
            }
        }
        BrandItem[] brandst = brands.transform.GetComponentsInChildren<BrandItem>();
        for (int i = 0; i < brandst.Length; i++)
        {
            // MoveFrom slides each brand card in from local x = 0 to its placed position over one
            // second.
            iTween.MoveFrom(brandst[i].gameObject, iTween.Hash("x", 0,
                            "time", 1f, "easetype", iTween.EaseType.easeInOutQuart, "islocal", true));
        }
        //用真的选择Controller
        StartCoroutine(AutoChooseBrand());

        //做个时间控制
        StartCoroutine(Init());
    }

    /// <summary>
    /// The local player is matched by nickname against Manager.Player.NeckName, not by ID.
    /// </summary>
    private bool CheckNickname(string nickname)
    {
        if (nickname == Manager.Player.NeckName)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 没有选择时使用，随机选择
    /// </summary>
    /// <returns></returns>
    public IEnumerator AutoChooseBrand()
    {
        //开启右上角倒计时动画
        copy_CountDown.SetActive(true);
        // Runs the countdown clone for 4 and waits 3 seconds. A click in that window sets youTaken
        // and skips the auto-pick.
        countDownScript.Show(false, 4);
        yield return new WaitForSeconds(3f);
        // youTaken is set before the extra one-second wait, so clicks during that second are
        // already ignored.
        if (!youTaken)
        {
            youTaken = true;
            //禁用点击
            for (int i = 0; i < brandItems.Length; i++)
            {
                brandItems[i].gameObject.GetComponent<BoxCollider>().enabled = false;
            }

            yield return new WaitForSeconds(1f);
            // The random pick goes through the same PlayerChooseBrand path as a click.
            RandomChooseBrand(Manager.Player.ID.ToString());

            //关闭右上角倒计时动画
			countDownScript.Stop();
			copy_CountDown.SetActive(false);
        }
    }

    /// <summary>
    /// 隐藏结算面板
    /// </summary>
    public void Hide()
    {
        // Parks the panel off-screen at x = -1000 and disables it.
        panel.GetComponent<UIPanel>().enabled = false;
        panel.transform.localPosition = new Vector3(-1000, 0, 0);
    }

    /// <summary>
    /// 10秒后返回,
    /// 自动返回
    /// </summary>
    /// <returns></returns>
    public IEnumerator Init()
    {
        // Always returns to the room 10 seconds after Show, even if not every player has picked.
        yield return new WaitForSeconds(10f);
        GameManager.mInstance.BackLittleRoom();
    }

    /// <summary>
    /// 延后返回
    /// </summary>
    /// <param name="delay"></param>
    /// <returns></returns>
    public IEnumerator Init(float delay)
    {
        // Used once every player has picked, to return after a shorter delay.
        yield return new WaitForSeconds(delay);
        GameManager.mInstance.BackLittleRoom();
    }
}
/// <summary>
/// One team of up to four players. A null slot means empty: Show skips it and SettleNullPlayer
/// reads it as ID 0.
/// </summary>
public class ResultGroup
{
    public ResultPlayer Player1
    {
        get;
        set;
    }
    public ResultPlayer Player2
    {
        get;
        set;
    }
    public ResultPlayer Player3
    {
        get;
        set;
    }
    public ResultPlayer Player4
    {
        get;
        set;
    }
    public bool Win
    { 
        get; 
        set; 
    }

    public int FBID { get; set; }
}
/// <summary>
/// One player's result data. Show overwrites CurrentExp for robots with a random in-level value
/// before drawing the bar.
/// </summary>
public class ResultPlayer
{
    public int PlayerID
    {
        get;
        set;
    }
    public string Nickname
    {
        get;
        set;
    }
    public int CurrentLevel
    {
        get;
        set;
    }
    public int CurrentExp
    {
        get;
        set;
    }
    public int Group
    {
        get;
        set;
    }
    public bool IsRobot
    {
        get;
        set;
    }
    public bool IsDoubleExp
    {
        get;
        set;
    }
}

public class CMNInfo
{
    /// <summary>
    /// As a static field, cmn_CP starts at 0 and keeps its value for the whole process.
    /// </summary>
    public static int cmn_CP = 0;
}
