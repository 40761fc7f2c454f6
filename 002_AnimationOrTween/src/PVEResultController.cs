/*
 * Runs the end-of-dungeon result screen for a Photon room. Show lists each party member's
 * experience gain, awards this client's share and, on the master client, posts the balance to the
 * web server. After a win it runs up to three timed card-flip rounds, and rounds 2 and 3 cost 5
 * and 10 diamonds. A click or the 6-second timeout calls PlayerChooseBrand, which rolls a reward
 * slot and hands it to MasterClientReturnResultReward to flip the card and report the pick. Round
 * state lives in shared fields (brandRound, brandsTaken, rewardTaken, youTaken, takeBrandLock),
 * Start must have run before Show, and the flow ends in LoadFBScene, which leaves the room and
 * loads FBScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DB.Model;
using System.Text;
using JsonFx.Json;
using LitJson;
using System.Linq;
using System;
/// <summary>
/// Photon.MonoBehaviour subclass; mInstance holds the most recently awakened instance.
/// </summary>
public class PVEResultController: Photon.MonoBehaviour
{
    public GameObject btn_face;
    public GameObject btn_Chat;
    public GameObject blackBack;
    public static PVEResultController mInstance;
    public GameObject panel;
    public GameObject exp_Group;
    public UISlicedSprite ss_Win;
    public GameObject brands;
    public GameObject midAnchor;
    public UILabel fixedReward;
    public GameObject countDown;
    public GameObject GroupPos;
    /// <summary>
    /// Card components found under brands in Start; ShowLabelText indexes this array by brandNumber
    /// minus 1, so card n must sit at position n-1.
    /// </summary>
    private BrandItem[] brandItems;
    private GameObject copy_CountDown;
    private CountDown countDownScript;
    /// <summary>
    /// True once the local player has picked a card in the current round; each round coroutine
    /// resets it to let one more pick through.
    /// </summary>
    private bool youTaken;
    /// <summary>
    /// Boxed 0 used only as the target of the lock statements around brandsTaken.
    /// </summary>
    private System.Object obj = 0;
    /// <summary>
    /// Card numbers already picked, kept as strings; PlayerChooseBrand rejects a repeat and
    /// RandomChooseBrand skips them.
    /// </summary>
    private List<string> brandsTaken;
    /// <summary>
    /// Player IDs of picks made in rounds 2 and 3; an empty list after round 2 ends the flipping.
    /// </summary>
    private List<string> secondTakenPlayers;
    /// <summary>
    /// Reward entries of this dungeon, split on ';' from its reward row; each is "Type:value" and
    /// the index rolled by PlayerChooseBrand selects one.
    /// </summary>
    private string[] rewardItems;
    private int FBID;
    private ResultGroup playerGroup;
    private FBReward reward;
    /// <summary>
    /// Current flip round, 1 to 3; it decides the diamond cost and which coroutine follows a pick.
    /// </summary>
    private int brandRound;
    /// <summary>
    /// Number of non-null players counted in Show; the shown and awarded experience is divided by
    /// it.
    /// </summary>
    private int playerCount;
    /// <summary>
    /// Picks made in each round; PlayerChooseBrand sends isInit "1" whenever any of these counters
    /// equals exactly 1.
    /// </summary>
    private int firstBrandTakenCount;
    private int secondBrandTakenCount;
    private int thirdBrandTakenCount;
    /// <summary>
    /// Reward indexes already handed out, so no two cards reveal the same entry.
    /// </summary>
    private List<int> rewardTaken;
    /// <summary>
    /// Guards Show against filling the screen twice.
    /// </summary>
    public bool isShow = false;
    public GameObject btn_Quit;
    public UIAtlas uiatlas;
    /// <summary>
    /// Re-enables Photon message processing and registers this instance as mInstance.
    /// </summary>
    void Awake()
    {
        PhotonNetwork.isMessageQueueRunning = true;
		mInstance=this;
    }
    void Start()
    {
		brandRound=1;
        brandsTaken = new List<string>();
        secondTakenPlayers = new List<string>();
		rewardTaken = new List<int>();
        brandItems = brands.transform.GetComponentsInChildren<BrandItem>();
        for (int i = 0; i < brandItems.Length; i++)
        {
            brandItems[i].taken = false;
            UIEventListener.Get(brandItems[i].gameObject).onClick += (obj) =>
            {
                // takeBrandLock is set by PlayerChooseBrand and cleared by ShowLabelText when the
                // flip animation ends, so clicks during a flip are dropped.
                if (takeBrandLock)
                {
                    return;
                }
                if (youTaken)
                {
                    return;
                }
                youTaken = true;

                // Round 1 is free; round 2 charges 5 diamonds and round 3 charges 10 through
                // UpdateAttributes' second argument after checking the balance. The same amount is
                // sent as DM in MasterClientReturnResultReward.
                switch (brandRound)
                {
                    case 2:
                        if (BaseAttributes.Diamond < 5)
                        {
                            TextTip.mInstance.Show("钻石不足,请去充值!");
                            takeBrandLock = false;
                            return;
                        }
                        BaseAttributes.UpdateAttributes(0, -5, 0, 0, false);
                        break;
                    case 3:
                        if (BaseAttributes.Diamond < 10)
                        {
                            TextTip.mInstance.Show("钻石不足,请去充值!");
                            takeBrandLock = false;
                            return;
                        }
                        BaseAttributes.UpdateAttributes(0, -10, 0, 0, false);
                        break;
                    default:
                        break;
                }

                // Picks the clicked card for the local player using the card's own number.
                string brand = obj.GetComponent<BrandItem>().brandNumber.ToString();
				int pid=Manager.Player.ID;
                PlayerChooseBrand(brand, pid.ToString());
            };
        }
        // The result panel stays disabled until Show enables it.
        panel.GetComponent<UIPanel>().enabled = false;

    }

    /// <summary>
    /// Fills the result screen for a finished group. The chat and face buttons and the quit button
    /// are blocked and the background collider is enabled while it shows.
    /// </summary>
    public void Show(ResultGroup group)
    {
        if(isShow){
            return;
        }
        isShow=true;
        btn_Chat.GetComponent<BoxCollider>().enabled = false;
        btn_face.GetComponent<BoxCollider>().enabled = false;
		btn_Quit.SetActive(false);
        blackBack.GetComponent<BoxCollider>().enabled = true;
        // The countdown copy is made once and reused by every round coroutine and by BackFBScene,
        // so those need Show to have run first.
        if (copy_CountDown == null)
        {
            copy_CountDown = Instantiate(countDown) as GameObject;
            copy_CountDown.transform.parent = midAnchor.transform;
            copy_CountDown.transform.localScale = new Vector3(1, 1, 1);
			copy_CountDown.transform.localPosition = new Vector3(-345, 130, -41);
            countDownScript = copy_CountDown.GetComponent<CountDown>();
        }
		playerGroup=group;
        panel.GetComponent<UIPanel>().enabled = true;
        FBID = group.FBID;
		
		print(FBID);
        // Reward row for this dungeon; its Reward and ExpReward feed the exp sliders and the card
        // rounds.
        reward = GetInfosFromWebServer.fbReward.Find(r => r.FBID == FBID);


        panel.transform.localPosition = new Vector3(0, 0, -40);
        var player1 = exp_Group.transform.FindChild("Player1");
        var player2 = exp_Group.transform.FindChild("Player2");
        var player3 = exp_Group.transform.FindChild("Player3");
        var player4 = exp_Group.transform.FindChild("Player4");
        var sb = new StringBuilder();
        // Each present player adds to playerCount and to the comma-separated ID list; an absent
        // slot hides its row.
        if (group.Player1 != null)
        {
            playerCount++;
            sb.Append(group.Player1.PlayerID + ",");
            ShowExpSlider(player1, group.Player1.Nickname, group.Player1.CurrentLevel, group.Player1.CurrentExp, group.Player1.IsDoubleExp);
        }
        else
        {
            player1.gameObject.SetActive(false);
        }
        if (group.Player2 != null)
        {
            playerCount++;
            sb.Append(group.Player2.PlayerID + ",");
            ShowExpSlider(player2, group.Player2.Nickname, group.Player2.CurrentLevel, group.Player2.CurrentExp, group.Player2.IsDoubleExp);
        }
        else
        {
            player2.gameObject.SetActive(false);
        }
        if (group.Player3 != null)
        {
            playerCount++;
            sb.Append(group.Player3.PlayerID + ",");
            ShowExpSlider(player3, group.Player3.Nickname, group.Player3.CurrentLevel, group.Player3.CurrentExp, group.Player3.IsDoubleExp);
        }
        else
        {
            player3.gameObject.SetActive(false);
        }
        if (group.Player4 != null)
        {
            playerCount++;
            sb.Append(group.Player4.PlayerID + ",");
            ShowExpSlider(player4, group.Player4.Nickname, group.Player4.CurrentLevel, group.Player4.CurrentExp, group.Player4.IsDoubleExp);
        }
        else
        {
            player4.gameObject.SetActive(false);
        }
        // Drops the trailing comma, e.g. "12,34," becomes "12,34"; at least one player must be
        // present or Remove gets a negative start and throws.
        sb.Remove(sb.Length-1,1);

		if(PlayerAvartarStore.mInstance!=null){
			PlayerAvartarStore.mInstance.Show(GroupPos.transform,null);
		}
        // A loss hides all cards and returns after 5 seconds without any reward.
        if (!group.Win)
        {
            for (var i = 0; i < brandItems.Length; i++)
            {
                brandItems[i].gameObject.SetActive(false);
            }

            StartCoroutine(BackFBScene(5));
        }
        else 
        {
            // 胜利
            rewardItems = reward.Reward.Split(';');

            if (group.Win)
            {
                ss_Win.spriteName = "GUI_Font_Win";
            }
            else
            {
                ss_Win.spriteName = "GUI_Font_Lose";
            }

			// The guild bonus adds ExpPlus to a base rate of 1; e.g. rate 1.5, ExpReward 300 and 3
			// players give (int)(450/3) = 150 EXP. The double-exp timer only changes the label
			// text, not this amount.
			float rate=1.0f;
			string extraRateTip=string.Empty;
            if (GameTimer.mInstance.IsDoubleExpTimerRun)
			{
				if(Manager.Player.SociatyId!=0){
					rate+=Manager.Player.SociatySkillPlus.ExpPlus;
					extraRateTip="[00ff00]("+MLocalization.instance.LocalizeByValue("公会加成")+")[-]";
				}
                fixedReward.text = MLocalization.instance.LocalizeByValue("本局获得奖励") + "："+extraRateTip+"[00ff00]"+(int)(rate*reward.ExpReward.Value / playerCount) + "(" + MLocalization.instance.LocalizeByValue("双倍") + ")[-] EXP";
			}
			else
			{
				if(Manager.Player.SociatyId!=0){
					rate+=Manager.Player.SociatySkillPlus.ExpPlus;
					extraRateTip="[00ff00]("+MLocalization.instance.LocalizeByValue("公会加成")+")[-]";
				}
                fixedReward.text = MLocalization.instance.LocalizeByValue("本局获得奖励") + "：" + extraRateTip +(int)(rate*reward.ExpReward.Value / playerCount) + " EXP";
			}
            // Each client awards its own share through UpdateAttributes' fourth argument.
            BaseAttributes.UpdateAttributes(0, 0, 0, (int)(rate*reward.ExpReward.Value / playerCount), false);
            // Only the master client posts the balance, with PI as the joined ID list, FBI as the
            // dungeon ID and NE from CheckFBCost for the current difficulty.
            if (PhotonNetwork.isMasterClient)
            {
                var properties = new Hashtable();
                print(sb.ToString());
                properties.Add("PI", sb.ToString());
                properties.Add("FBI", FBID);

                properties.Add("NE", GameTimer.mInstance.CheckFBCost(FBController.difficulty));
                Manager.WebServer.LoadDBCode("Player", "PVEBalance", properties, (val) => {
                    print("90090909090:"+val);
                });
            }
			
			// Starts the 6-second first round and, separately, a 35-second fallback return;
			// StopAllCoroutines in MasterClientReturnResultReward cancels the fallback once a pick
			// arrives with isInit "1".
			StartCoroutine(AutoChooseBrand(6));
			
			StartCoroutine(FinalBack(35));
        }

    }

	/// <summary>
	/// Leaves for FBScene after delay unless stopped earlier.
	/// </summary>
	IEnumerator FinalBack(float delay){
		yield return new WaitForSeconds(delay);
		LoadFBScene();
	}
	
	
    /// <summary>
    /// Opens round 3 for 10 seconds only if someone picked in round 2, otherwise returns after 5
    /// seconds. After the 10-second window it returns regardless.
    /// </summary>
    IEnumerator ThirdChooseBrand()
    {
		brandRound=3;
		print(secondTakenPlayers.Count);
        if (secondTakenPlayers.Count > 0)
        {
			youTaken=false;
            print("开始第三次翻牌");
            countDownScript.Stop();
            countDownScript.Show(false, 10);
            TextTip.mInstance.Show("开始第三次翻牌");
            // Only cards not yet flipped become clickable again.
            for (int i = 0; i < brandItems.Length; i++)
            {
                if (!brandItems[i].taken)
                {
                    brandItems[i].GetComponent<BoxCollider>().enabled = true;
                }
            }
        }
        else
        {
            print("没人继续翻牌，直接返回");
            StartCoroutine(BackFBScene(5));
        }
        yield return new WaitForSeconds(10);
        StartCoroutine(BackFBScene(5));
    }
    /// <summary>
    /// Opens round 2 for 10 seconds with every unflipped card clickable and youTaken reset;
    /// afterwards round 3 follows only when secondTakenPlayers holds a pick.
    /// </summary>
    IEnumerator SecondChooseBrand(float delay)
    {
		youTaken=false;
        countDownScript.Stop();
        countDownScript.Show(false, 10);
        TextTip.mInstance.Show("开始第二次翻牌");

        // brandRound is set before the first yield, so a caller that checks it right after
        // StartCoroutine already sees 2.
        brandRound = 2;
        for (int i = 0; i < brandItems.Length; i++)
        {
            if (!brandItems[i].taken)
            {
                brandItems[i].GetComponent<BoxCollider>().enabled = true;
            }
        }
        yield return new WaitForSeconds(10);
        countDownScript.Stop();
        if (secondTakenPlayers.Count > 0)
        {
            StartCoroutine(ThirdChooseBrand());
        }
        else
        {
            StartCoroutine(BackFBScene(5));
        }
        

    }
    /// <summary>
    /// Animates one player's experience bar for a gain of ExpReward, doubled when IsDoubleExp is
    /// set, using cumulative TotalExp from the level-growth table. If LevelUp reports a higher
    /// level, the level-up label slides up and the bar fills from 0 within the new level.
    /// </summary>
    public void ShowExpSlider(Transform exp, string nickname, int currentLevel, int currentExp, bool IsDoubleExp)
    {
        float startRate = 0;
        float endRate = 0;
        int currentGetExp = 0;
        int ratio = 1;
        if (IsDoubleExp)
        {
            ratio = 2;
        }
        currentGetExp = ratio * reward.ExpReward.Value;
        
		Color32 labelColor=GetPlayerInfos.GetLabelColor(currentLevel);
		UILabel mNickname=exp.FindChild("Nickname").GetComponent<UILabel>();
		UILabel mLevel=exp.FindChild("Level").GetComponent<UILabel>();
		mNickname.color=labelColor;
		mNickname.text = nickname;
		
		GameObject levelUpLabel=exp.FindChild("LevelUp").gameObject;
		int level=LevelUp(currentLevel,currentExp);
		mLevel.text = "LV"+level;
		mLevel.color=labelColor;
		PlayerLevelGrowth playerLevel=GetInfosFromWebServer.playerLevelGrowth.Find(r=>r.ID==level);
		PlayerLevelGrowth playerOriGrowth=GetInfosFromWebServer.playerLevelGrowth.Find(r=>r.ID==(level-1));
		if(level>currentLevel){
			exp.gameObject.SetActive(true);
			// 最终位置
			iTween.MoveTo(levelUpLabel, iTween.Hash("y",20,"time", 0.5f, "easetype", iTween.EaseType.linear,"islocal", true,
													"oncomplete", "LevelUpFadeOut", "oncompleteparams",levelUpLabel.gameObject,"oncompletetarget",gameObject));
			startRate=0;
			// Bar fraction is progress inside the new level: currentExp 900, gain 200 and rows 5
			// and 6 with totals 1000 and 1500 give (1100-1000)/(1500-1000) = 0.2.
			endRate=(currentExp+currentGetExp-(float)playerOriGrowth.TotalExp)/((float)playerLevel.TotalExp-(float)playerOriGrowth.TotalExp);
			exp.GetComponent<ExpSlider>().Show(startRate,endRate,true);
		}else {
			// Level 60 is the cap, so the bar is drawn as almost full.
			if(currentLevel>=60){
				startRate=0.9999f;
				endRate=0.99999f;
			}else if(currentLevel>1){
				 startRate=(currentExp-(float)playerOriGrowth.TotalExp)/((float)playerLevel.TotalExp-(float)playerOriGrowth.TotalExp);
				 endRate=(currentExp+currentGetExp-(float)playerOriGrowth.TotalExp)/((float)playerLevel.TotalExp-(float)playerOriGrowth.TotalExp);
			}else{
				startRate=((float)currentExp)/(float)playerLevel.TotalExp;
				endRate=(currentExp+currentGetExp)/(float)playerLevel.TotalExp;
			}
			exp.GetComponent<ExpSlider>().Show(startRate,endRate,false);
		}
        
    }
	/// <summary>
	/// iTween oncomplete callback from ShowExpSlider; starts the fade on the level-up label.
	/// </summary>
	void LevelUpFadeOut(GameObject obj){
		obj.GetComponent<LevelUpFadeOut>().FadeOut();
	}
	
    /// <summary>
    /// Walks up from currentLevel while the row for the level has TotalExp at or below ExpReward
    /// plus currentExp, stopping at 60. E.g. currentLevel 5, currentExp 900, ExpReward 200: row 5
    /// total 1000 is not above 1100 so level becomes 6; row 6 total 1500 is, so 6 is returned.
    /// </summary>
    int LevelUp(int currentLevel,int currentExp){
		int level=currentLevel;
		print("level:"+level+"------CurrentExp:"+currentExp);
		while(level<60){
			PlayerLevelGrowth plg=GetInfosFromWebServer.playerLevelGrowth.Find(r=>r.ID==level);
			if(plg.TotalExp>(reward.ExpReward+currentExp)){
				break;
			}
			level++;
		}
		return level;
	}
	
    /// <summary>
    /// Locks all cards and hides the countdown at once, then waits delay seconds before leaving.
    /// </summary>
    IEnumerator BackFBScene(float delay)
    {
        foreach (var brand in brandItems)
        {
            brand.GetComponent<BoxCollider>().enabled = false;
        }

        countDownScript.Stop();
        copy_CountDown.SetActive(false);
        yield return new WaitForSeconds(delay);
        print("BackFBScene delay");

        LoadFBScene();
    }

    /// <summary>
    /// Tutorial players first fire the task manager trigger and save tutorial prefs, then the
    /// client leaves the Photon room and loads FBScene asynchronously.
    /// </summary>
    void LoadFBScene()
    {
        if (PlayerInfo.isTutorials)//完成未完成之前退出 不算做完成
        {
            Manager.TaskManager.Trigger(0, null,17);
            Manager.Tutorials.SerPrefs();
        }
        PhotonNetwork.LeaveRoom();
        print("LoadFBScene");
        Application.LoadLevelAsync("FBScene");
    }
    /// <summary>
    /// Runs the first round's countdown; when delay runs out it locks all cards and, if the local
    /// player has not picked, picks a random card for them.
    /// </summary>
    public IEnumerator AutoChooseBrand(float delay)
    {
        copy_CountDown.SetActive(true);
        countDownScript.Show(false, 6);
        #region wait
        yield return new WaitForSeconds(delay);
        #endregion
        countDownScript.Stop();
        for (var i = 0; i < brandItems.Length; i++)
        {
            brandItems[i].gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        if (!youTaken)
        {
            youTaken = true;
            RandomChooseBrand(Manager.Player.ID.ToString());
        }
		
        // If the random pick above went through the isInit path, SecondChooseBrand has already set
        // brandRound to 2 in its first synchronous step, so round 2 is not started twice here.
        if (brandRound == 1)
        {
            StartCoroutine(SecondChooseBrand(10));
        }
    }

    /// <summary>
    /// Tries up to 8 random card numbers from 1 to 7, since Range's int upper bound is exclusive,
    /// then falls back to the lowest free number from 1 to 8. If every card is taken, nothing is
    /// picked.
    /// </summary>
    [RPC]
    void RandomChooseBrand(string playerID)
    {
        int c1 = 0;
        bool IsAssigned = false;
        while (c1 < 8)
        {
            c1++;
            int brandId = UnityEngine.Random.Range(1, 8);
            lock (obj)
            {
                if (!brandsTaken.Contains(brandId.ToString()))
                {
                    IsAssigned = true;
                    PlayerChooseBrand(brandId.ToString(), playerID);
                    break;
                }
            }
        }
        if (!IsAssigned)
        {
            for (var b = 1; b <= 8; b++)
            {
                if (!brandsTaken.Contains(b.ToString()))
                {
                    PlayerChooseBrand(b.ToString(), playerID);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Held from a pick until ShowLabelText finishes the flip, blocking card clicks meanwhile.
    /// </summary>
    bool takeBrandLock=false;
    /// <summary>
    /// Records the card and rolls Random.Range(1, 100), which yields 1 to 99: 1–3 gives index 11,
    /// 4–8 gives 10, 9–15 gives 9, and so on down to 46–50 giving 1, while 51–99 (49 of 99 rolls)
    /// gives 0. A card number already in brandsTaken returns early.
    /// </summary>
    [RPC]
    void PlayerChooseBrand(string brandId, string playerID)
    {
		takeBrandLock=true;
        lock (obj)
        {
            if (brandsTaken.Contains(brandId))
            {
                return;
            }
            brandsTaken.Add(brandId);
        }
        int result = UnityEngine.Random.Range(1, 100);
        int index;
		if (result >0 && result <=3)
		{
			index=11;
		}
		else if(result >3 && result<=8)
		{
		    index=10;
		}
		else if (result>8 && result <= 15)
		{
		    index=9;
		}
        else if (result >15 && result <=18)
        {
			index=8;
        }
		else if(result >18 && result<=20)
		{

		    index=7;
		}
		else if (result >20 && result <=25)
		{
		    index=6;
		}
		else if (result >25 && result<=30)
		{
		    index=5;
		}
        else if (result >30 && result <= 35)
		{
		    index=4;
		}
        else if (result > 35 && result<=40)
		{
		    index=3;
		}
        else if (result >40 && result <= 45)
		{
		    index=2;
		}
        else if (result>45 && result<=50)
		{
		    index=1;
		}
		else{
			index=0;
		}
		// A taken index moves down one at a time; from 1 or 0 it scans upward to the first free
		// one. E.g. with 1, 2 and 3 taken, a roll of 3 goes 3, 2, 1 and then scans up to 4.
		while(rewardTaken.Contains(index)){
			if(index>1){
				index--;
			}else{
				for(;rewardTaken.Contains(index);index++);
				break;
			}
		}
		rewardTaken.Add(index);
		
		// fl is 1 when any round counter equals exactly 1; e.g. the first pick of round 1 raises
		// firstBrandTakenCount to 1, so the receiver moves the flow to the next round.
		int fl=0;
		switch(brandRound){
			case 1:{firstBrandTakenCount++;}break;
			case 2:{secondBrandTakenCount++;}break;
			case 3:{thirdBrandTakenCount++;}break;
			default:break;
		}
		if(firstBrandTakenCount==1||secondBrandTakenCount==1||thirdBrandTakenCount==1){
			fl=1;
		}
        MasterClientReturnResultReward(index.ToString(), brandId, playerID,fl.ToString());
    }
    /// <summary>
    /// Reveals the reward on the chosen card, reports the local player's pick to the web server
    /// and, when isInit is "1", moves on to the next stage. reward is the index into rewardItems
    /// and brandId the card number.
    /// </summary>
    [RPC]
    void MasterClientReturnResultReward(string reward, string brandId, string playerID,string isInit)
    {
        int playerID1, playerID2, playerID3, playerID4;
        #region Calc
        var brandIdInt = int.Parse(brandId);
        int resultInt = int.Parse(reward);

        SettleNullPlayer(out playerID1, out playerID2, out playerID3, out playerID4);



        #endregion
        
        // Picks made after round 1 are remembered so the round coroutines know whether anyone is
        // still flipping.
        if (brandRound > 1)
        {
            print("Add Player");
            secondTakenPlayers.Add(playerID);
        }


        for (var i = 0; i < brandItems.Length; i++)
        {
            if (!brandItems[i].taken)
            {
                if (brandItems[i].brandNumber == brandIdInt)
                {
                    brandItems[i].taken = true;
                    string iconName = string.Empty;
					string itemName=string.Empty;
					
					// Each entry is "Type:value"; for Gold the value is an amount added at once,
					// and for other types it is an ID looked up in the matching table for icon and
					// name.
					string[] result=rewardItems[resultInt].Split(new char[]{':'},StringSplitOptions.RemoveEmptyEntries);
					switch(result[0]){
						case "Gold":{
							// The gold icon depends on the slot: index 0, 1–2, or 3 and up.
							if(resultInt<1){
								iconName="I_O_GL";
							}else if(resultInt<3){
								iconName="I_O_G";
							}else{
								iconName="I_O_GLS";
							}
							itemName=result[1]+MLocalization.instance.LocalizeByValue("金币");
							BaseAttributes.UpdateAttributes(int.Parse(result[1]), 0, 0, 0, false);
							}break;
						case "Weapon":{
							Weapon weapon = GetInfosFromWebServer.weapon.Find(r => r.ID == int.Parse(result[1]));
							iconName=weapon.IconName;
							itemName=weapon.WeaponName;
							}break;
						case "Equip":
							{
								Equipment equipment = GetInfosFromWebServer.equipment.Find(r => r.ID == int.Parse(result[1]));
								iconName = equipment.IconName;
								itemName = equipment.EquipName;
							} break;
						case "PowerUpStone":
							{
								PowerUpStone powerUpStone = GetInfosFromWebServer.powerUpStone.Find(r => r.ID == int.Parse(result[1]));
								iconName = powerUpStone.IconName;
								itemName = powerUpStone.Name;
							} break;
                        case "Gemstone":
                            {
                                GemStone gemStone = GetInfosFromWebServer.gemStone.Find(r => r.ID == int.Parse(result[1]));
                                iconName = gemStone.IconName;
                                itemName = gemStone.GenStoneName;
                            } break;
                        case "LuckCharm":
                            {
                                LuckCharm luckCharm = GetInfosFromWebServer.luckCharm.Find(r => r.ID == int.Parse(result[1]));
                                iconName = luckCharm.IconName;
                                itemName = luckCharm.LuckCharmName;
                            } break;
						case "FunctionalProps":{
							FunctionalProps functionalProps=GetInfosFromWebServer.functionalProps.Find(r=>r.ID==int.Parse(result[1]));
							iconName=functionalProps.IconName;
							itemName=functionalProps.FunctionalPropsName;
							}break;
						case "SpecialProps":{
							SpecialProps specialProps=GetInfosFromWebServer.specialProps.Find(r=>r.ID==int.Parse(result[1]));
							iconName=specialProps.IconName;
							itemName=specialProps.SpecialPropsName;
							}break;
						case "UrberStone":{
							UrberStone urberStone=GetInfosFromWebServer.urberStone.Find(r=>r.ID==int.Parse(result[1]));
							iconName=urberStone.IconName;
							itemName=urberStone.UrberStoneName;
							}break;
						default:break;
						
					}
					print(brandItems[i].gameObject +"|"+iconName+"|"+itemName+"|"+brandIdInt);	
					
                    // Turns the card to 90 degrees in 0.2 s; iTween then sends ShowThing to this
                    // object with the card, icon, name and number, so the face is swapped while
                    // the card is edge-on.
                    object[] objs = new object[]{brandItems[i].gameObject,iconName, itemName, brandIdInt}; 
                    iTween.RotateTo(brandItems[i].gameObject, iTween.Hash("y", 90, "time", 0.2f, "easetype", iTween.EaseType.linear,"islocal", true,
                                                                          "oncomplete", "ShowThing","oncompleteparams",objs,"oncompletetarget",this.gameObject));
                }
            }
        }
		// Only the picking client reports: PI, FBI, BI as the reward index and DM as the round's
		// diamond cost. A reply of "-1" shows the not-enough-diamonds tip; otherwise it is read as
		// three comma-separated numbers and passed to AutoAddByID unless the second is 12.
		if(Manager.Player.ID.ToString()==playerID){
			Hashtable ht=new Hashtable();
			ht.Add("PI",Manager.Player.ID);
			ht.Add("FBI",FBID);
			ht.Add("BI",resultInt);
            switch (brandRound)
            {
                case 2:
                    ht.Add("DM", 5);
                    break;
                case 3:
                    ht.Add("DM", 10);
                    break;
                default:
                    break;
            }
			print(ht.ToStringFull());
			Manager.WebServer.LoadDBCode("Player","PVETakeBrand",ht,delegate(string val){
				if(val!="-1"){
					string[] resArr=val.Split(',');
					if(int.Parse(resArr[1])!=12){
					ItemsInfo.mInstance.AutoAddByID(int.Parse(resArr[0]),int.Parse(resArr[2]),1,int.Parse(resArr[1]));
					}
				}else{
					TextTip.mInstance.Show("钻石不足,请去充值!");
				}
			});
			
		}

        // StopAllCoroutines cancels the running timer, whether AutoChooseBrand's or a round's, and
        // the 35-second FinalBack before the next stage starts.
        if (isInit == "1")
        {
            print("isInit");
            StopAllCoroutines();
			
            #region CheckBrandRound


            // Round 1 leads to round 2, round 2 to round 3, and round 3 to the return after 5
            // seconds.
            switch (brandRound)
            {
                case 1:// First brand mode
                    print("第二次翻牌");
                    StartCoroutine(SecondChooseBrand(10));
                    

                    break;
                case 2:
                    print("第三次翻牌");
                    StartCoroutine(ThirdChooseBrand());
                    break;
                case 3:
                    print("结束");
                    StartCoroutine(BackFBScene(5));
                    break;
                default:
                    break;
            }
            #endregion
        }
    }
    /// <summary>
    /// Second half of the flip: sets the flipped background and the reward icon from uiatlas, turns
    /// the card back to 0 degrees and disables its click. iTween then sends ShowLabelText with the
    /// name and card number.
    /// </summary>
    void ShowThing(object[] _obj)
    {
        GameObject obj=_obj[0] as GameObject;
        string iconName = _obj[1] as string;
        string itemName = _obj[2] as string;
        // _obj[3] was boxed from an int, so the as int? cast recovers it.
        int? brandId = _obj[3] as int?;
        obj.transform.FindChild("Background").GetComponent<UISlicedSprite>().spriteName = "GUI_Icon_Lottery_Card_2";

        var itemSprite = obj.transform.FindChild("Front").GetComponent<UISprite>();
        itemSprite.atlas = uiatlas;
        itemSprite.spriteName = iconName;
        itemSprite.transform.localPosition=new Vector3(0,-20,-1);
        itemSprite.MakePixelPerfect();
        object[] objs = new object[] { itemName, brandId };
        iTween.RotateTo(obj, iTween.Hash("y", 0, "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true,
                                                             "oncomplete", "ShowLabelText","oncompleteparams",objs,"oncompletetarget",this.gameObject));
        obj.GetComponent<BoxCollider>().enabled = false;
    }
    /// <summary>
    /// Writes the item name under the card found at brandItems[brandId - 1] and releases
    /// takeBrandLock so the next click is accepted. A null name leaves the label hidden but still
    /// releases the lock.
    /// </summary>
    void ShowLabelText(object[] param)
    {
        string itemName = param[0] as string;
        int? brandId=param[1] as int?;
        if (itemName != null)
        {
            var label = brandItems[brandId.Value-1].transform.FindChild("Label").gameObject;
            label.SetActive(true);
            label.GetComponent<UILabel>().text = itemName;
        }
		takeBrandLock=false;
    }
    /// <summary>
    /// Outputs each slot's player ID, or 0 for an empty slot.
    /// </summary>
    private void SettleNullPlayer(out int player1_ID, out int player2_ID, out int player3_ID, out int player4_ID)
    {
        player1_ID = playerGroup.Player1 == null ? 0 : playerGroup.Player1.PlayerID;
        player2_ID = playerGroup.Player2 == null ? 0 : playerGroup.Player2.PlayerID;
        player3_ID = playerGroup.Player3 == null ? 0 : playerGroup.Player3.PlayerID;
        player4_ID = playerGroup.Player4 == null ? 0 : playerGroup.Player4.PlayerID;
    }

    void FindReward(string type,int typeIdOrMount)
    {
        switch (type)
        {
            case "Gold":
                break;
            case "Equip":
                break;
            case "PowerUpStone":
                break;
            case "Weapon":
                break;
            case "Gemstone":
	             break;
			case "LuckCharm":
				break;
            default:
                break;
        }
    }
}
/// <summary>
/// One flippable card: brandNumber (1 to 8 for RandomChooseBrand) identifies it, and taken marks it
/// as flipped so later rounds keep its collider off.
/// </summary>
public class BrandItem : MonoBehaviour
{
    public int brandNumber;
    public bool taken;
}
