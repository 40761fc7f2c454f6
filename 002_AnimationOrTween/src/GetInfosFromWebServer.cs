/*
 * Loads the game's static data tables from a JSON resource and keeps them in static lists that the
 * rest of the program reads. GetInfo asks Manager.WebServer for "InitInfo.json" and handles the
 * result in a callback. The callback unpacks the payload with JSONH and deserializes it with
 * JsonFx into a dictionary keyed by short table codes. For each table that is present, it turns
 * every row into a model object and appends it to the matching list. MarryReward rows with IDs 1
 * to 4 are also passed to AddToItemsInfo, which looks up the weapon and equipment rows parsed
 * earlier in the same callback. The loaded flag turns true only after every table has been read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using System;
using DB.Model;

/// <summary>
/// All state is static, so every instance and every caller shares the same tables. GetInfo only
/// fills them, and nothing in this class clears them.
/// </summary>
public class GetInfosFromWebServer
{
	//第一名
	public static Dictionary<string, object> RankNo_1;
	
	//转职数据
	public static Dictionary<string, object>[] T_CB;
	public static Dictionary<string, object>[] T_UL;
	public static Dictionary<string, object>[] T_G;
	public static Dictionary<string, object>[] T_D;
	
	//卖出的
	public static Dictionary<string, object>[] M_G;
	public static Dictionary<string, object>[] M_D;
	
	//回收的
	public static Dictionary<string, object>[] W_G;
	public static Dictionary<string, object>[] W_D;
	
	static	Action<string> nn;
	
	/// <summary>
	/// Each list gets one object per row of its JSON table, in the order the rows appear. GetInfo
	/// only appends, so a second call adds every row again after the first set.
	/// </summary>
	public static List<GemStone> gemStone = new List<GemStone>();
	public static List<AllItemColor> allItemColor = new List<AllItemColor>();
	public static List<Formulas> formulas = new List<Formulas>();
	public static List<Weapon> weapon = new List<Weapon>();
	public static List<UrberStone> urberStone = new List<UrberStone>();
	public static List<PlayerLevelGrowth> playerLevelGrowth = new List<PlayerLevelGrowth>();
	public static List<PowerUpStoneRate> powerUpStoneRate = new List<PowerUpStoneRate>();
	public static List<PowerUpStone> powerUpStone = new List<PowerUpStone>();
	public static List<SpecialProps> specialProps = new List<SpecialProps>();
	public static List<LuckCharm> luckCharm = new List<LuckCharm>();
	public static List<Equipment> equipment = new List<Equipment>();
	public static List<FunctionalProps> functionalProps = new List<FunctionalProps>();
	public static List<BonusProps> bonusProps = new List<BonusProps>();
	public static List<UserBaseAttributeInfo> userBaseAttributeInfo = new List<UserBaseAttributeInfo>();

	/// <summary>
	/// Task rows come from the "T" table in the payload.
	/// </summary>
	public static List<Task> taskInfo = new List<Task>();

	/// <summary>
	/// FBMonsterDetail and FBDetail rows are linked to each other through FBID, which the "FBM"
	/// table reads from its "FBI" key.
	/// </summary>
	public static List<FBMonsterDetail> fbMonsterDetail = new List<FBMonsterDetail>();
	public static List<FBDetail> fbDetail = new List<FBDetail>();

	public static List<Skill> skill= new List<Skill>();

	public static List<MarryReward> marryReward= new List<MarryReward>();

	/// <summary>
	/// FBReward rows carry an FBID as well, read from "FBI", next to a reward string and an integer
	/// experience reward.
	/// </summary>
	public static List<FBReward> fbReward = new List<FBReward>();
	public static List<VIPGrowth> vipGrowth = new List<VIPGrowth>();

	/// <summary>
	/// SociatySkill comes from the "SS" table and SociatyGrowthProgress from "SGP". The SGP rows
	/// have no ID column and are kept in payload order.
	/// </summary>
	public static List<SociatySkill> sociatySkill = new List<SociatySkill>();
	public static List<SociatyGrowthProgress> sociatyGrowthProgress = new List<SociatyGrowthProgress>();  

	/// <summary>
	/// Becomes true only when the callback reaches its end without throwing. If the payload cannot
	/// be unpacked or deserialized, or a row is missing a key or holds a value that cannot be
	/// parsed, it stays false.
	/// </summary>
	public static bool loaded = false;
	
	/// <summary>
	/// Starts an asynchronous load and returns at once, before the lists are filled. Callers should
	/// check loaded before reading them.
	/// </summary>
	public void GetInfo()
	{
		Hashtable table = new Hashtable();
		// All parsing happens inside this callback, which receives the raw resource text. The work
		// runs in a fixed order: unpack, deserialize, convert each table, and then set the flag.
		Manager.WebServer.LoadResourcesJson ("InitInfo.json", false, (string val) => 
		{
			// The wait indicator appears once the text has arrived. It is hidden only on the
			// successful path at the end.
			WaitRota.mInstance.Show();
			string info = null;
			try {
				 // JSONH.unpack turns the payload into plain JSON text. If it throws, a tip is
				 // shown and the callback returns before any list is touched.
				 info = JSONH.unpack(val);
			} catch (Exception) {
				TextTip.mInstance.Show("数据解析出错!");	
				Debug.Log("init");
				return;
			}
			
			Dictionary<string, object> inf=null;
			try {
				// The `as` cast gives null when the top-level JSON value is not an object. The
				// exception handler catches only deserializer errors. On failure the callback
				// returns early, just as it does after the unpack step.
				inf = JsonReader.Deserialize(info) as Dictionary<string,object>;
			} catch (Exception) {
				TextTip.mInstance.Show("数据解析出错!");
				Debug.Log("init 2");
				return;
			}
			
			//加载PowerUpStoneRate
			if(inf.ContainsKey("PUSR"))
			{
				// Every table must deserialize as an array of dictionaries, one per row. Any other
				// shape throws InvalidCastException here. A missing table is skipped by the
				// ContainsKey check, and its list stays as it was.
				Dictionary<string, object>[] PUSRinfo =(Dictionary<string, object>[])inf["PUSR"]	;
				for(int i = 0 ; i < PUSRinfo.Length; i++)
				{
					PowerUpStoneRate newPUSRinfo = new PowerUpStoneRate();
					// Each cell is turned into a string and parsed again. A missing key throws
					// KeyNotFoundException, and a value that does not parse throws
					// FormatException. Both end the whole callback, not just the current row.
					newPUSRinfo.ID = int.Parse(PUSRinfo[i]["ID"].ToString());
					newPUSRinfo.PowerUpStoneID = int.Parse( PUSRinfo[i]["PUSI"].ToString());
					newPUSRinfo.ItemLevel = int.Parse( PUSRinfo[i]["IL"].ToString());
					// CombineResult is stored as the raw string, with no parsing.
					newPUSRinfo.CombineResult = PUSRinfo[i]["R"].ToString();
					
					powerUpStoneRate.Add(newPUSRinfo);
				}
			}
			
			//加载PowerUpStone
			if(inf.ContainsKey("PUS"))
			{
				Dictionary<string, object>[] PUSinfo =(Dictionary<string, object>[])inf["PUS"]	;
				for(int i = 0 ; i < PUSinfo.Length; i++)
				{
					PowerUpStone newPUSinfo = new PowerUpStone();
					newPUSinfo.ID = int.Parse(PUSinfo[i]["ID"].ToString());
					newPUSinfo.PowerUpStoneLevel = int.Parse(PUSinfo[i]["PUSL"].ToString());
					newPUSinfo.Name = PUSinfo[i]["N"].ToString();
					
					newPUSinfo.Description = PUSinfo[i]["D"].ToString();
					newPUSinfo.IconName = PUSinfo[i]["IN"].ToString();
					newPUSinfo.Bind = int.Parse( PUSinfo[i]["B"].ToString());	
					// decimal.Parse and int.Parse use the current culture. Numeric text in the
					// payload is read with the device's number format.
					newPUSinfo.MeltingRate = decimal.Parse( PUSinfo[i]["MR"].ToString());
					
					
					newPUSinfo.Meltable = int.Parse(PUSinfo[i]["M"].ToString());
					newPUSinfo.PowerUpAble =  int.Parse(PUSinfo[i]["PUA"].ToString());
					newPUSinfo.InGameShopSellPrice = PUSinfo[i]["IGSSP"].ToString();
					newPUSinfo.GoldPrice = decimal.Parse( PUSinfo[i]["GP"].ToString());
					newPUSinfo.DiamondPrice = decimal.Parse(PUSinfo[i]["DP"].ToString());
					
					
					
					newPUSinfo.ShellPrice = decimal.Parse(PUSinfo[i]["SP"].ToString());
					newPUSinfo.BuyAble =  PUSinfo[i]["BA"].ToString();
					newPUSinfo.Recommend = int.Parse(PUSinfo[i]["R"].ToString());
					newPUSinfo.ShopSort = int.Parse(PUSinfo[i]["SS"].ToString());
					newPUSinfo.BagSortPriority = int.Parse(PUSinfo[i]["BSP"].ToString());
					
					powerUpStone.Add(newPUSinfo);
				}
			}
			
			
			//加载SociatySkill
			if(inf.ContainsKey("SS"))
			{
				// Inside a row, "SN" maps to SkillName. In the FBDetail table the same key maps to
				// SceneName.
				Dictionary<string, object>[] SSinfo =(Dictionary<string, object>[])inf["SS"]	;
				for(int i = 0 ; i < SSinfo.Length; i++)
				{
					SociatySkill newSSinfo = new SociatySkill();
					newSSinfo.ID = int.Parse(SSinfo[i]["ID"].ToString());
					newSSinfo.SkillName = SSinfo[i]["SN"].ToString();
					
					newSSinfo.Description = SSinfo[i]["D"].ToString();
					newSSinfo.UnlockSociatyLevel = int.Parse(SSinfo[i]["USL"].ToString());
					newSSinfo.IconName = SSinfo[i]["IN"].ToString();

					sociatySkill.Add(newSSinfo);
				}
			}
			
			//加载GemStone
			if(inf.ContainsKey("GS"))
			{
				Dictionary<string, object>[] GSinfo =(Dictionary<string, object>[])inf["GS"]	;
				for(int i = 0 ; i < GSinfo.Length; i++)
				{
					GemStone gSinfo = new GemStone();
					gSinfo.ID = int.Parse(GSinfo[i]["ID"].ToString());
					// In most item tables "N" maps to the name field. For GemStone that field is
					// GenStoneName.
					gSinfo.GenStoneName = GSinfo[i]["N"].ToString();
					
					gSinfo.GemStoneLevel = int.Parse(GSinfo[i]["GSL"].ToString());
					gSinfo.Description = GSinfo[i]["D"].ToString();
					gSinfo.Strength = int.Parse(GSinfo[i]["STR"].ToString());
					gSinfo.Dexterity = int.Parse(GSinfo[i]["DEX"].ToString());
					gSinfo.Vitality = int.Parse(GSinfo[i]["VIT"].ToString());
					
					gSinfo.Luck = int.Parse(GSinfo[i]["LUC"].ToString());
					gSinfo.IconName = GSinfo[i]["IN"].ToString();
					gSinfo.MeltingRate = decimal.Parse(GSinfo[i]["MR"].ToString());
					gSinfo.Bind = int.Parse(GSinfo[i]["B"].ToString());
					gSinfo.Meltable = int.Parse(GSinfo[i]["M"].ToString());
					
					gSinfo.PowerUpAble = int.Parse(GSinfo[i]["PUA"].ToString());
					
					gSinfo.GoldPrice = decimal.Parse(GSinfo[i]["GP"].ToString());
					gSinfo.DiamondPrice = decimal.Parse(GSinfo[i]["DP"].ToString());
					gSinfo.ShellPrice = decimal.Parse(GSinfo[i]["SP"].ToString());
					gSinfo.BuyAble = GSinfo[i]["BA"].ToString();
					
					gSinfo.Recommend = int.Parse(GSinfo[i]["R"].ToString());
					gSinfo.ShopSort= int.Parse(GSinfo[i]["SS"].ToString());
					gSinfo.BagSortPriority = int.Parse(GSinfo[i]["BSP"].ToString());

					gemStone.Add(gSinfo);
				}
			}
			
			//加载AllItemColor
			if(inf.ContainsKey("AIC"))
			{
				Dictionary<string, object>[] AICinfo =(Dictionary<string, object>[])inf["AIC"]	;
				for(int i = 0 ; i < AICinfo.Length; i++)
				{
					AllItemColor aicInfo = new AllItemColor();
					aicInfo.ID = int.Parse(AICinfo[i]["ID"].ToString());
					aicInfo.Color = AICinfo[i]["C"].ToString();
					aicInfo.GemHole = int.Parse(AICinfo[i]["GH"].ToString());
					aicInfo.MaxLevel = int.Parse(AICinfo[i]["ML"].ToString());
					aicInfo.IconBackGroundColorTint = AICinfo[i]["RGB"].ToString();
					
					allItemColor.Add(aicInfo);
				}
			}
			
			//加载Formulas
			if(inf.ContainsKey("F"))
			{
				Dictionary<string, object>[] Finfo =(Dictionary<string, object>[])inf["F"]	;
				for(int i = 0 ; i < Finfo.Length; i++)
				{
					Formulas fInfo = new Formulas();
					fInfo.ID = int.Parse(Finfo[i]["ID"].ToString());
					fInfo.FKW = Finfo[i]["FKW"].ToString();
					formulas.Add(fInfo);
				}
			}
			
			//加载SociatyGrowthProgress
			if(inf.ContainsKey("SGP"))
			{
				Dictionary<string, object>[] SGPinfo =(Dictionary<string, object>[])inf["SGP"]	;
				// A foreach over the rows has the same effect as the indexed loops in the other
				// tables. Rows are appended in payload order.
				foreach(Dictionary<string, object> S in SGPinfo)
				{
					SociatyGrowthProgress sinfo = new SociatyGrowthProgress();
					sinfo.SociatyLevel = int.Parse(S["SL"].ToString());
					sinfo.LevelUpPrestige = int.Parse(S["LUP"].ToString());

					sociatyGrowthProgress.Add(sinfo);
				}
			}			
			//加载UrberStone
			if(inf.ContainsKey("US"))
			{
				// Most UrberStone stats are parsed as decimal. Further down, DiamondPrice and
				// BuyAble are parsed as int, so a value with a fractional part in those two
				// columns throws FormatException.
				Dictionary<string, object>[] USinfo =(Dictionary<string, object>[])inf["US"]	;
				for(int i = 0 ; i < USinfo.Length; i++)
				{
					UrberStone uInfo = new UrberStone();
					uInfo.ID = int.Parse(USinfo[i]["ID"].ToString());
					uInfo.UrberStoneName = USinfo[i]["N"].ToString();
					
					uInfo.UrberStoneLevel = int.Parse(USinfo[i]["USL"].ToString());
					uInfo.Description = USinfo[i]["D"].ToString();
					uInfo.CriticalRatePlus = decimal.Parse(USinfo[i]["CRP"].ToString());
					uInfo.CriticalDamagePlus = decimal.Parse(USinfo[i]["CDP"].ToString());
					uInfo.Drain = decimal.Parse( USinfo[i]["DRA"].ToString());
					
					uInfo.AbsorbsDamage = decimal.Parse( USinfo[i]["AD"].ToString());
					uInfo.Defense = decimal.Parse(USinfo[i]["DEF"].ToString());
					uInfo.Damage = decimal.Parse(USinfo[i]["DAM"].ToString());
					uInfo.Strength = decimal.Parse( USinfo[i]["STR"].ToString());
					uInfo.Dexterity = decimal.Parse(USinfo[i]["DEX"].ToString());
					
					uInfo.Vitality = decimal.Parse(USinfo[i]["VIT"].ToString());
					uInfo.Luck = decimal.Parse(USinfo[i]["LUC"].ToString());
					uInfo.IconName = USinfo[i]["IN"].ToString();
					uInfo.MeltingRate = decimal.Parse(USinfo[i]["MR"].ToString());
					uInfo.Bind = int.Parse(USinfo[i]["B"].ToString());
					
					uInfo.Meltable = int.Parse(USinfo[i]["M"].ToString());
					uInfo.PowerUpAble = int.Parse(USinfo[i]["PUA"].ToString());
					uInfo.GoldPrice = decimal.Parse( USinfo[i]["GP"].ToString());
					uInfo.DiamondPrice = int.Parse(USinfo[i]["DP"].ToString());
					uInfo.ShellPrice = decimal.Parse(USinfo[i]["SP"].ToString());
					
					// In the GemStone, LuckCharm and prop tables BuyAble is kept as a string. Here
					// it must be an integer.
					uInfo.BuyAble = int.Parse(USinfo[i]["BA"].ToString());
					uInfo.Recommend = int.Parse(USinfo[i]["R"].ToString());
					uInfo.ShopSort = int.Parse( USinfo[i]["SS"].ToString());
					uInfo.BagSortPriority = int.Parse( USinfo[i]["BSP"].ToString());

					urberStone.Add(uInfo);
				}
			}
			
			//加载LuckCharm
			if(inf.ContainsKey("LC"))
			{
				Dictionary<string, object>[] LCinfo =(Dictionary<string, object>[])inf["LC"]	;
				for(int i = 0 ; i < LCinfo.Length; i++)
				{
					LuckCharm lInfo = new LuckCharm();
					lInfo.ID = int.Parse(LCinfo[i]["ID"].ToString());
					lInfo.LuckCharmName = LCinfo[i]["N"].ToString();
					
					lInfo.Description = LCinfo[i]["D"].ToString();
					lInfo.PlusRate = decimal.Parse( LCinfo[i]["PR"].ToString());
					lInfo.IconName = LCinfo[i]["IN"].ToString();
					lInfo.Bind = int.Parse(LCinfo[i]["B"].ToString());
					lInfo.Meltable = int.Parse(LCinfo[i]["M"].ToString());
					
					lInfo.PowerUpAble = int.Parse(LCinfo[i]["PUA"].ToString());
					lInfo.GoldPrice = decimal.Parse( LCinfo[i]["GP"].ToString());
					// The LuckCharm diamond price is parsed as int, while GoldPrice and ShellPrice
					// are parsed as decimal.
					lInfo.DiamondPrice = int.Parse(LCinfo[i]["DP"].ToString());
					lInfo.ShellPrice = decimal.Parse(LCinfo[i]["SP"].ToString());
					lInfo.BuyAble = LCinfo[i]["BA"].ToString();

					lInfo.Recommend = int.Parse(LCinfo[i]["R"].ToString());
					lInfo.ShopSort = int.Parse(LCinfo[i]["SS"].ToString());
					lInfo.BagSortPriority = int.Parse( LCinfo[i]["BSP"].ToString());

					luckCharm.Add(lInfo);
				}
			}

			//加载VIPGrowth
			if(inf.ContainsKey("VG"))
			{
				// This block reuses the variable names of the LuckCharm block. Each pair is scoped
				// to its own if-block, so the two do not clash.
				Dictionary<string, object>[] LCinfo =(Dictionary<string, object>[])inf["VG"]	;
				for(int i = 0 ; i < LCinfo.Length; i++)
				{
					VIPGrowth lInfo = new VIPGrowth();
					lInfo.ID = int.Parse(LCinfo[i]["ID"].ToString());
					lInfo.TotalExp = int.Parse(LCinfo[i]["TE"].ToString());
					
					vipGrowth.Add(lInfo);
				}
			}

			
			//加载PlayerLevelGrowth
			if(inf.ContainsKey("PLG"))
			{
				// Each PlayerLevelGrowth row supplies five integer columns: ID, per-round exp and
				// income, and running totals for income and exp.
				Dictionary<string, object>[] PLGinfo =(Dictionary<string, object>[])inf["PLG"]	;
				for(int i = 0 ; i < PLGinfo.Length; i++)
				{
					PlayerLevelGrowth pInfo = new PlayerLevelGrowth();
					pInfo.ID = int.Parse(PLGinfo[i]["ID"].ToString());
					pInfo.PerRoundExp = int.Parse(PLGinfo[i]["PRE"].ToString());
					pInfo.PerRoundIncome = int.Parse(PLGinfo[i]["PRI"].ToString());
					pInfo.TotalIncome = int.Parse(PLGinfo[i]["TI"].ToString());
					pInfo.TotalExp = int.Parse(PLGinfo[i]["TE"].ToString());

					playerLevelGrowth.Add(pInfo);
				}
			}
			
			//加载SpecialProps
			if(inf.ContainsKey("SP"))
			{
				Dictionary<string, object>[] SPinfo =(Dictionary<string, object>[])inf["SP"]	;
				for(int i = 0 ; i < SPinfo.Length; i++)
				{
					SpecialProps spInfo = new SpecialProps();
					spInfo.ID = int.Parse(SPinfo[i]["ID"].ToString());
					spInfo.SpecialPropsName = SPinfo[i]["N"].ToString();
					spInfo.IconName = SPinfo[i]["IN"].ToString();
					// SpecialProps bonuses come from the same stat keys as other tables, "STR",
					// "DEX", "VIT" and "LUC", but here they fill the *Bonus fields as decimals.
					spInfo.ExpGainBonus = decimal.Parse( SPinfo[i]["EXP"].ToString());
					spInfo.StrengthBonus = decimal.Parse( SPinfo[i]["STR"].ToString());
					spInfo.DexterityBonus = decimal.Parse(SPinfo[i]["DEX"].ToString());
					spInfo.VitalityBonus = decimal.Parse(SPinfo[i]["VIT"].ToString());
					spInfo.LuckBonus = decimal.Parse(SPinfo[i]["LUC"].ToString());
					spInfo.CriticalStrikeRate = decimal.Parse(SPinfo[i]["CSR"].ToString());
					spInfo.EffectiveTime = int.Parse(SPinfo[i]["ET"].ToString());
					spInfo.Bind = int.Parse(SPinfo[i]["B"].ToString());
					spInfo.Meltable = int.Parse(SPinfo[i]["M"].ToString());
					spInfo.PowerUpAble = int.Parse(SPinfo[i]["PUA"].ToString());
					spInfo.GoldPrice =decimal.Parse(SPinfo[i]["GP"].ToString());
					spInfo.DiamondPrice = decimal.Parse(SPinfo[i]["DP"].ToString());
					spInfo.Description = SPinfo[i]["D"].ToString();
					spInfo.ShellPrice = decimal.Parse(SPinfo[i]["SP"].ToString());
					spInfo.BuyAble = SPinfo[i]["BA"].ToString();
					spInfo.Recommend = int.Parse(SPinfo[i]["R"].ToString());
					spInfo.ShopSort = int.Parse(SPinfo[i]["SS"].ToString());
					spInfo.BagSortPriority = int.Parse( SPinfo[i]["BSP"].ToString());

					specialProps.Add(spInfo);
				}
			}

			//加载BonusProps
			if(inf.ContainsKey("BP"))
			{
				Dictionary<string, object>[] BPinfo =(Dictionary<string, object>[])inf["BP"]	;
				for(int i = 0 ; i < BPinfo.Length; i++)
				{
					BonusProps bInfo = new BonusProps();
					bInfo.ID = int.Parse(BPinfo[i]["ID"].ToString());
					bInfo.BonusPropsName = BPinfo[i]["N"].ToString();
					// "UL" is required in every BonusProps row. In FunctionalProps below it is
					// optional.
					bInfo.BonusPropsUnlockLevel = int.Parse(BPinfo[i]["UL"].ToString());
					bInfo.Description = BPinfo[i]["D"].ToString();
					bInfo.BonusPropsDetail = BPinfo[i]["BPD"].ToString();
					bInfo.BonusGold = int.Parse(BPinfo[i]["BG"].ToString());
					bInfo.BonusDiamond = int.Parse(BPinfo[i]["BD"].ToString());
					bInfo.BonusShell = int.Parse(BPinfo[i]["BS"].ToString());
					bInfo.IconName = BPinfo[i]["IN"].ToString();

					bInfo.Bind =int.Parse(BPinfo[i]["B"].ToString());
					bInfo.Meltable = int.Parse(BPinfo[i]["M"].ToString());
					bInfo.PowerUpAble = int.Parse(BPinfo[i]["PUA"].ToString());
					bInfo.GoldPrice = decimal.Parse( BPinfo[i]["GP"].ToString());
					bInfo.DiamondPrice = decimal.Parse(BPinfo[i]["DP"].ToString());
					bInfo.ShellPrice = decimal.Parse(BPinfo[i]["SP"].ToString());
					bInfo.BuyAble = BPinfo[i]["BA"].ToString();
					bInfo.Recommend = int.Parse(BPinfo[i]["R"].ToString());
					bInfo.ShopSort = int.Parse(BPinfo[i]["SS"].ToString());
					bInfo.InGameShopSellPrice= BPinfo[i]["IGSSP"].ToString();
					bInfo.BagSortPriority = int.Parse(BPinfo[i]["BSP"].ToString());
					bonusProps.Add(bInfo);
				}
			}
			//加载FunctionalProps
			if(inf.ContainsKey("FP"))
			{
				Dictionary<string, object>[] FPinfo =(Dictionary<string, object>[])inf["FP"]	;
				for(int i = 0 ; i < FPinfo.Length; i++)
				{
					FunctionalProps fInfo = new FunctionalProps();
					fInfo.ID = int.Parse(FPinfo[i]["ID"].ToString());
					fInfo.FunctionalPropsName = FPinfo[i]["N"].ToString();
					fInfo.Description = FPinfo[i]["D"].ToString();
					fInfo.FunctionalPropsTypeDetail = FPinfo[i]["FPTD"].ToString();
					fInfo.IconName = FPinfo[i]["IN"].ToString();
					fInfo.Bind = int.Parse(FPinfo[i]["B"].ToString());
					fInfo.Meltable = int.Parse( FPinfo[i]["M"].ToString());
					fInfo.PowerUpAble = int.Parse(FPinfo[i]["PUA"].ToString());
					fInfo.GoldPrice = decimal.Parse(FPinfo[i]["GP"].ToString());
					fInfo.DiamondPrice = decimal.Parse( FPinfo[i]["DP"].ToString());
					// UL is the only column checked before it is read. When a row lacks it,
					// UnlockLevel keeps the default set by the FunctionalProps constructor or
					// type.
					if(FPinfo[i].ContainsKey("UL"))
					{
						fInfo.UnlockLevel = int.Parse(FPinfo[i]["UL"].ToString());
					}
					fInfo.ShellPrice = decimal.Parse( FPinfo[i]["SP"].ToString());
					fInfo.BuyAble =FPinfo[i]["BA"].ToString();
					fInfo.Recommend = int.Parse(FPinfo[i]["R"].ToString());
					fInfo.ShopSort = int.Parse(FPinfo[i]["SS"].ToString());
					fInfo.InGameShopSellPrice = FPinfo[i]["IGSSP"].ToString();
					fInfo.BagSortPriority = int.Parse(FPinfo[i]["BSP"].ToString());

					functionalProps.Add(fInfo);
				}
			}
			
			//加载Equipment
			if(inf.ContainsKey("EQ"))
			{
				Dictionary<string, object>[] EQinfo =(Dictionary<string, object>[])inf["EQ"]	;
				for(int i = 0 ; i < EQinfo.Length; i++)
				{
					Equipment eInfo = new Equipment();
					eInfo.ID = int.Parse(EQinfo[i]["ID"].ToString());
					eInfo.EquipName = EQinfo[i]["N"].ToString();
					// "CI" links an equipment row to an AllItemColor row by ID. AddToItemsInfo
					// later follows this link.
					eInfo.AllItemColorID = int.Parse(EQinfo[i]["CI"].ToString());
					eInfo.EquipmentType = int.Parse(EQinfo[i]["EQT"].ToString());
					eInfo.Description = EQinfo[i]["D"].ToString();
					eInfo.UnLockLevel = int.Parse(EQinfo[i]["UL"].ToString());
					eInfo.Defense = decimal.Parse( EQinfo[i]["DEF"].ToString());
					eInfo.Strength = decimal.Parse( EQinfo[i]["STR"].ToString());
					// Dexterity is parsed as int, while the other equipment stats are parsed as
					// decimal. A value such as "1.5" throws FormatException here.
					eInfo.Dexterity = int.Parse(EQinfo[i]["DEX"].ToString());
					eInfo.Vitality = decimal.Parse( EQinfo[i]["VIT"].ToString());
					eInfo.Luck = decimal.Parse( EQinfo[i]["LUC"].ToString());
					eInfo.IconName =EQinfo[i]["IN"].ToString();
					eInfo.Halo =EQinfo[i]["HAL"].ToString();
					eInfo.Body =EQinfo[i]["BOD"].ToString();
					eInfo.L_Wing =EQinfo[i]["L_W"].ToString();
					eInfo.R_Wing =EQinfo[i]["R_W"].ToString();
					eInfo.Necklace_B =EQinfo[i]["N_B"].ToString();
					eInfo.L_Leg =EQinfo[i]["L_L"].ToString();
					eInfo.R_Leg =EQinfo[i]["R_L"].ToString();
					// In the equipment table "B" holds the Back part name, not the Bind flag it
					// means in the item tables. "F" and "H" hold the face and helm parts.
					eInfo.Back =EQinfo[i]["B"].ToString();
					eInfo.Face=EQinfo[i]["F"].ToString();
					eInfo.Helm =EQinfo[i]["H"].ToString();
					eInfo.Helm_Back =EQinfo[i]["H_B"].ToString();
					eInfo.Body_L_Arm =EQinfo[i]["B_L_A"].ToString();
					eInfo.L_Hand =EQinfo[i]["L_H"].ToString();
					eInfo.Body_R_Arm =EQinfo[i]["B_R_A"].ToString();
					eInfo.R_Hand =EQinfo[i]["R_H"].ToString();
					eInfo.Bone =EQinfo[i]["BON"].ToString();
					eInfo.EffectiveTime = int.Parse(EQinfo[i]["ET"].ToString());
					eInfo.Meltable = int.Parse(EQinfo[i]["M"].ToString());
					eInfo.PowerUpAble = int.Parse(EQinfo[i]["PUA"].ToString());
					eInfo.EquipEffectsUrl =EQinfo[i]["EEU"].ToString();
					eInfo.ReNewFeeGold = decimal.Parse( EQinfo[i]["RNFG"].ToString());
					eInfo.ReNewFeeDiamond = decimal.Parse( EQinfo[i]["RNFD"].ToString());
					eInfo.GoldPrice = decimal.Parse( EQinfo[i]["GP"].ToString());
					eInfo.DiamondPrice = decimal.Parse( EQinfo[i]["DP"].ToString());
					eInfo.ShellPrice = decimal.Parse( EQinfo[i]["SP"].ToString());
					eInfo.BuyAble = int.Parse(EQinfo[i]["BA"].ToString());
					eInfo.Recommend = int.Parse( EQinfo[i]["R"].ToString());
					eInfo.ShopSort = int.Parse(EQinfo[i]["SS"].ToString());
					eInfo.BagSortPriority = int.Parse(EQinfo[i]["BSP"].ToString());
					// The "PUA" column is read a second time here and written to PowerUpAble
					// again.
					eInfo.PowerUpAble = int.Parse(EQinfo[i]["PUA"].ToString());

					equipment.Add(eInfo);
				}
			}

			//加载UserBaseAttributeInfo
			if(inf.ContainsKey("UBAI"))
			{
				Dictionary<string, object>[] UBAIinfo =(Dictionary<string, object>[])inf["UBAI"]	;
				for(int i = 0 ; i < UBAIinfo.Length; i++)
				{
					UserBaseAttributeInfo uInfo = new UserBaseAttributeInfo();
					uInfo.ID = int.Parse(UBAIinfo[i]["ID"].ToString());
					// UserBaseAttributeInfo parses every stat, including HitPoint and
					// InGameMobility, as decimal.
					uInfo.Damage = decimal.Parse( UBAIinfo[i]["DAM"].ToString());
					uInfo.Defense = decimal.Parse(UBAIinfo[i]["DEF"].ToString());
					uInfo.CriticalRate = decimal.Parse(UBAIinfo[i]["CR"].ToString());
					uInfo.Strength = decimal.Parse( UBAIinfo[i]["STR"].ToString());
					uInfo.Dexterity = decimal.Parse(UBAIinfo[i]["DEX"].ToString());
					uInfo.Vitality = decimal.Parse(UBAIinfo[i]["VIT"].ToString());
					uInfo.Luck = decimal.Parse(UBAIinfo[i]["LUC"].ToString());
					uInfo.HitPoint = decimal.Parse( UBAIinfo[i]["HP"].ToString());
					uInfo.InGameMobility = decimal.Parse(UBAIinfo[i]["MOB"].ToString());

					userBaseAttributeInfo.Add(uInfo);
				}
			}
			
			//加载Task
			if(inf.ContainsKey("T"))
			{
				// Inside a task row, "T" maps to Term and "TYP" to Type. Reward, SelectReward,
				// Subset and SubsetTerm stay as raw strings.
				Dictionary<string,object>[] Tinfo =(Dictionary<string,object>[])inf["T"]	;
				for(int i = 0 ; i < Tinfo.Length; i++)
				{
					Task tInfo = new Task();
					tInfo.ID = int.Parse(Tinfo[i]["ID"].ToString());
					tInfo.BType = int.Parse(Tinfo[i]["BT"].ToString());
					tInfo.Description = Tinfo[i]["D"].ToString();
					tInfo.Name = Tinfo[i]["N"].ToString();
					// PreTask, PreLevel and MaxTerm must be integers. A row with an empty string
					// in any of them throws FormatException.
					tInfo.PreTask = int.Parse( Tinfo[i]["PT"].ToString());
					tInfo.Reward =  Tinfo[i]["R"].ToString();
					tInfo.SelectReward = Tinfo[i]["SR"].ToString();
					tInfo.Term = Tinfo[i]["T"].ToString();
					tInfo.Type = int.Parse( Tinfo[i]["TYP"].ToString());
					tInfo.Subset = Tinfo[i]["S"].ToString();
					tInfo.SubsetTerm = Tinfo[i]["ST"].ToString();
					tInfo.PreLevel = int.Parse(Tinfo[i]["PL"].ToString());
					tInfo.MaxTerm = int.Parse(Tinfo[i]["MT"].ToString());
					tInfo.Ico = Tinfo[i]["IC"].ToString();
					taskInfo.Add(tInfo);
				}
			}
			
			//加载FBDetail
			if(inf.ContainsKey("FBD"))
			{
				Dictionary<string,object>[] FBDinfo =(Dictionary<string,object>[])inf["FBD"]	;
				for(int i = 0 ; i < FBDinfo.Length; i++)
				{
					FBDetail fInfo = new FBDetail();
					fInfo.ID = int.Parse(FBDinfo[i]["ID"].ToString());
					fInfo.SceneName = FBDinfo[i]["SN"].ToString();
					// FBDetail takes its description from "DES", not from "D" as the item tables
					// do.
					fInfo.Description = FBDinfo[i]["DES"].ToString();
					fInfo.SubDes = FBDinfo[i]["SD"].ToString();
					fInfo.ICON = FBDinfo[i]["ICO"].ToString();
					fbDetail.Add(fInfo);
				}
			}
		
			//加载FBReward
			if(inf.ContainsKey("FBR"))
			{
				Dictionary<string,object>[] FBRinfo =(Dictionary<string,object>[])inf["FBR"]	;
				for(int i = 0 ; i < FBRinfo.Length; i++)
				{
					FBReward fInfo = new FBReward();
					fInfo.ID = int.Parse(FBRinfo[i]["ID"].ToString());
					fInfo.FBID = int.Parse( FBRinfo[i]["FBI"].ToString());
					// FBReward keeps Reward as an unparsed string and parses only ExpReward as an
					// integer.
					fInfo.Reward = FBRinfo[i]["R"].ToString();
					fInfo.ExpReward = int.Parse( FBRinfo[i]["ER"].ToString());
					fbReward.Add(fInfo);
				}
			}

			//加载FbMonsterDetail
			if(inf.ContainsKey("FBM"))
			{
				Dictionary<string,object>[] FBMinfo =(Dictionary<string,object>[])inf["FBM"]	;
				for(int i = 0 ; i < FBMinfo.Length; i++)
				{
					FBMonsterDetail fInfo = new FBMonsterDetail();
					fInfo.ID = int.Parse(FBMinfo[i]["ID"].ToString());
					fInfo.FBID = int.Parse(FBMinfo[i]["FBI"].ToString());
					fInfo.MName = FBMinfo[i]["MN"].ToString();
					fInfo.MPerfab = FBMinfo[i]["MP"].ToString();
					fInfo.Mkind = int.Parse(FBMinfo[i]["MK"].ToString());
					// In monster rows "D" is Damage and "S" is Speed. InGameMobility and Speed are
					// parsed as float, and the other numbers as decimal or int.
					fInfo.BirthPoint = decimal.Parse( FBMinfo[i]["BP"].ToString());
					fInfo.Damage = decimal.Parse( FBMinfo[i]["D"].ToString());
					fInfo.AbsorbsDamage = decimal.Parse( FBMinfo[i]["AD"].ToString());
					fInfo.HitPoint = decimal.Parse( FBMinfo[i]["HP"].ToString());
					fInfo.InGameMobility = float.Parse( FBMinfo[i]["IGM"].ToString());
					fInfo.Speed = float.Parse( FBMinfo[i]["S"].ToString());
					fInfo.CastFx = FBMinfo[i]["CF"].ToString();
					fInfo.HitFx = FBMinfo[i]["HF"].ToString();
					fInfo.WalkSFX = FBMinfo[i]["WS"].ToString();
					fInfo.CastSFX = FBMinfo[i]["CS"].ToString();
					fInfo.HitSFX = FBMinfo[i]["HS"].ToString();
					// MaxMount, MinMount and FullmoveNum are read from "MAX", "MIN" and "FN" as
					// integers.
					fInfo.MaxMount = int.Parse(FBMinfo[i]["MAX"].ToString());
					fInfo.MinMount = int.Parse(FBMinfo[i]["MIN"].ToString());
					fInfo.FullmoveNum = int.Parse(FBMinfo[i]["FN"].ToString());
					fbMonsterDetail.Add(fInfo);
				}
			}
				
			//加载Weapon
			if(inf.ContainsKey("W"))
			{
				Dictionary<string,object>[] Winfo =(Dictionary<string,object>[])inf["W"]	;
				for(int i = 0 ; i < Winfo.Length; i++)
				{
					Weapon wInfo = new Weapon();
					wInfo.ID = int.Parse(Winfo[i]["ID"].ToString());
					wInfo.WeaponName = Winfo[i]["N"].ToString();
					wInfo.AllItemColorID = int.Parse(Winfo[i]["CI"].ToString());
					// WeaponLevelProgression is kept as the raw string from "WLP".
					wInfo.WeaponLevelProgression = Winfo[i]["WLP"].ToString();
					wInfo.WeaponType = int.Parse(Winfo[i]["WT"].ToString());
					wInfo.Description = Winfo[i]["D"].ToString();
					wInfo.UnLockLevel = int.Parse(Winfo[i]["UL"].ToString());
					wInfo.Damage = decimal.Parse( Winfo[i]["DAM"].ToString());
					wInfo.Strength = decimal.Parse( Winfo[i]["STR"].ToString());
					wInfo.Dexterity = int.Parse(Winfo[i]["DEX"].ToString());
					wInfo.Vitality = decimal.Parse( Winfo[i]["VIT"].ToString());
					wInfo.Luck = decimal.Parse( Winfo[i]["LUC"].ToString());
					wInfo.IconName =Winfo[i]["IN"].ToString();
					// The weapon's effect and sound fields are stored as raw strings with no
					// checks. Each has its own short key, such as "WCGEU" for
					// WeaponChargeEffectUrl.
					wInfo.L_Weapon =Winfo[i]["L_W"].ToString();
					wInfo.R_Weapon =Winfo[i]["R_W"].ToString();
					wInfo.EffectiveTime = int.Parse(Winfo[i]["ET"].ToString());
					wInfo.Meltable = int.Parse(Winfo[i]["M"].ToString());
					wInfo.PowerUpAble = int.Parse(Winfo[i]["PUA"].ToString());
					wInfo.ReNewFeeGold = int.Parse(Winfo[i]["RNFG"].ToString());
					wInfo.ReNewFeeDiamond = int.Parse(Winfo[i]["RNFD"].ToString());
					wInfo.WeaponEffectsUrl =Winfo[i]["WEU"].ToString();
					wInfo.WeaponChargeEffectUrl =Winfo[i]["WCGEU"].ToString();
					wInfo.WeaponChargeSoundUrl =Winfo[i]["WCGSU"].ToString();
					wInfo.WeaponChargerReleaseEffectUrl =Winfo[i]["WCREU"].ToString();
					wInfo.WeaponChargerReleaseSoundUrl =Winfo[i]["WCRSU"].ToString();
					wInfo.WeaponCastEffectUrl =Winfo[i]["WCEU"].ToString();
					wInfo.WeaponCastSoundUrl =Winfo[i]["WCSU"].ToString();
					wInfo.WeaponHitEffectUrl =Winfo[i]["WHEU"].ToString();
					wInfo.WeaponHitSoundUrl =Winfo[i]["WHSU"].ToString();
					wInfo.WeaponUrberChargeEffectUrl =Winfo[i]["WUCGEU"].ToString();
					wInfo.WeaponUrberChargeSoundUrl =Winfo[i]["WUCGSU"].ToString();
					wInfo.WeaponUrberChargeReleaseEffectUrl =Winfo[i]["WUCREU"].ToString();
					wInfo.WeaponUrberChargeReleaseSoundUrl =Winfo[i]["WUCRSU"].ToString();
					wInfo.WeaponUrberCastEffectUrl =Winfo[i]["WUCEU"].ToString();
					wInfo.WeaponUrberCastSoundUrl =Winfo[i]["WUCSU"].ToString();
					wInfo.WeaponUrberHitEffectUrl =Winfo[i]["WUHEU"].ToString();
					wInfo.WeaponUrberHitSoundUrl =Winfo[i]["WUHSU"].ToString();
					wInfo.CraterTexUrl =Winfo[i]["CTU"].ToString();
					
					// Weapon prices and renewal fees are parsed as int. The equipment table parses
					// the same kinds of values as decimal.
					wInfo.GoldPrice = int.Parse(Winfo[i]["GP"].ToString());
					wInfo.DiamondPrice = int.Parse( Winfo[i]["DP"].ToString());
					wInfo.ShellPrice = int.Parse( Winfo[i]["SP"].ToString());
					wInfo.BuyAble = int.Parse(Winfo[i]["BA"].ToString());
					wInfo.Recommend =int.Parse(Winfo[i]["R"].ToString());
					wInfo.ShopSort = int.Parse(Winfo[i]["SS"].ToString());
					wInfo.BagSortPriority = int.Parse(Winfo[i]["BSP"].ToString());
					// "PUA" is read a second time here, just as in the equipment block.
					wInfo.PowerUpAble = int.Parse(Winfo[i]["PUA"].ToString());
					
					weapon.Add(wInfo);
				}
			}
			
			//加载Skill
			if(inf.ContainsKey("S"))
			{
				Dictionary<string,object>[] Sinfo =(Dictionary<string,object>[])inf["S"]	;
				for(int i = 0 ; i < Sinfo.Length; i++)
				{
					Skill sInfo = new Skill();
					sInfo.ID = int.Parse(Sinfo[i]["ID"].ToString());
					sInfo.Name = Sinfo[i]["N"].ToString();
					sInfo.Description = Sinfo[i]["DES"].ToString();
					// In skill rows "ST" is SkillType and "D" is Delay, while the description
					// comes from "DES".
					sInfo.SkillType = int.Parse(Sinfo[i]["ST"].ToString());
					sInfo.DamagePlus =decimal.Parse(Sinfo[i]["DP"].ToString());
					sInfo.Recover = decimal.Parse( Sinfo[i]["R"].ToString());
					sInfo.InGameMobilityCost = int.Parse(Sinfo[i]["IGMC"].ToString());
					sInfo.Delay = int.Parse(Sinfo[i]["D"].ToString());
					
					skill.Add(sInfo);
				}
			}
			
			
			//加载MarryReward
			if(inf.ContainsKey("MR"))
			{
				Dictionary<string,object>[] MRinfo =(Dictionary<string,object>[])inf["MR"]	;
				for(int i = 0 ; i < MRinfo.Length; i++)
				{
					MarryReward mInfo = new MarryReward();
					mInfo.ID = int.Parse(MRinfo[i]["ID"].ToString());
					// The "R" column holds the ring's equipment ID. AddToItemsInfo looks it up in
					// the equipment list.
					mInfo.WeddingRing = int.Parse( MRinfo[i]["R"].ToString());
					
					// WeaponReward is optional. An empty "WR" string gives null, and anything else
					// must parse as an int. For example, WR "" and ER "305" give WeaponReward null
					// and EquipReward 305.
					if(MRinfo[i]["WR"].ToString().Length>0)
					{
					mInfo.WeaponReward = int.Parse( MRinfo[i]["WR"].ToString());
					}else{
						mInfo.WeaponReward = null;
					}
					
					
					// EquipReward follows the same rule as WeaponReward: an empty "ER" string
					// gives null, and anything else must parse as an int.
					if(MRinfo[i]["ER"].ToString().Length>0)
					{
					mInfo.EquipReward = int.Parse( MRinfo[i]["ER"].ToString());
					}else{
						mInfo.EquipReward =null;
					}
					mInfo.GoldCost = int.Parse( MRinfo[i]["GC"].ToString());
					mInfo.DiamondCost = int.Parse( MRinfo[i]["DC"].ToString());
					mInfo.BroadcastTimes = int.Parse( MRinfo[i]["BT"].ToString());

					// The row is added to marryReward before the switch runs. It stays in the list
					// even if AddToItemsInfo throws afterwards.
					marryReward.Add(mInfo);


					// Only IDs 1 to 4 register items, and each passes its own ID as the marry
					// type. For example, a row with ID 3 calls AddToItemsInfo(mInfo, 3), while a
					// row with ID 5 only joins the list.
					switch(mInfo.ID)
					{
					case 1:
						AddToItemsInfo(mInfo,1);
						break;
					case 2:
						AddToItemsInfo(mInfo,2);
						break;
					case 3:
						AddToItemsInfo(mInfo,3);
						break;
					case 4:
						AddToItemsInfo(mInfo,4);
						break;
					default:
						break;
					}
				}
			}
			
			// This point is reached only after every present table has parsed. Readers waiting on
			// this flag then see complete lists.
			loaded = true;
			// The indicator shown at the start of the callback is hidden here, once all the tables
			// have been read.
			WaitRota.mInstance.Hide();
		}
		);
	}

	/// <summary>
	/// Registers the items for one marriage tier with ItemsInfo. It depends on the equipment and
	/// weapon lists already holding the IDs that p refers to, which the earlier "EQ" and "W" blocks
	/// provide. If a lookup finds no match, the ID access that follows fails.
	/// </summary>
	private static void AddToItemsInfo(MarryReward p,int marryType)
	{
		//add ring
		Equipment eq_Ring = equipment.Find(r=>r.ID == Int32.Parse(p.WeddingRing.ToString()));
		AllItemColor itemsColor = allItemColor.Find(r=>r.ID == eq_Ring.AllItemColorID);
		// The ring is always registered. The fourth argument is 1 for equipment entries and 0 for
		// the weapon entry further down. The quantity argument is 1 each time.
		ItemsInfo.mInstance.AddMarryItemByID(0,eq_Ring.ID,1,1,marryType);
		
		// A null WeaponReward means the "WR" column was empty, so no weapon is registered for this
		// tier.
		if(p.WeaponReward != null)
		{
		//add weapon
			Weapon w_Weapon = weapon.Find(r=>r.ID == Int32.Parse(p.WeaponReward.ToString()));
			// The weapon's AllItemColor row is found through AllItemColorID, which came from the
			// weapon's "CI" column.
			AllItemColor itemsColor2 = allItemColor.Find(r=>r.ID == w_Weapon.AllItemColorID);
			// The weapon is registered with 0 as the fourth argument, which sets it apart from the
			// two equipment calls.
			ItemsInfo.mInstance.AddMarryItemByID(0,w_Weapon.ID,1,0,marryType);
		}
		
		// EquipReward follows the same rule as the weapon: null means nothing is registered.
		if(p.EquipReward != null)
		{
			// The reward is looked up in the same equipment list as the ring, so a tier can give
			// two equipment entries.
			Equipment eq_Equip = equipment.Find(r=>r.ID == Int32.Parse(p.EquipReward.ToString()));
			AllItemColor itemsColor3 = allItemColor.Find(r=>r.ID == eq_Equip.AllItemColorID);
			// The equipment reward is registered with the same arguments as the ring: kind 1,
			// quantity 1, and the same marry type.
			ItemsInfo.mInstance.AddMarryItemByID(0,eq_Equip.ID,1,1,marryType);
		}
	}
}
