/*
 * Sets up audio and avatar state when the scene starts, and loads the player's backpack from the
 * web server into the shared item lists. GetInformation clears ItemsInfo and calls GetResource,
 * which resets the position counters and calls GetStorageInf. That method requests the baggage
 * and, in its callback, turns each JSON section (weapons, equipment, luck charms, special,
 * functional, urber, gem and power-up stones) into StorageItem objects. Each item is completed
 * from the static tables in GetInfosFromWebServer and passed to ItemsInfo.mInstance.AutoAdd. The
 * static bagLoaded and rankLoaded flags decide whether the backpack response starts loading
 * MainScene. GetLabelColor maps a level to one of the colors that Start copies into a static list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DB.Model;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// 获取玩家信息
/// </summary>
public class GetPlayerInfos : MonoBehaviour
{
		/// <summary>
		/// GetLabelColor reads indices 0 through 6 of this list through const_ColorList, so it must
		/// hold at least seven colors.
		/// </summary>
		public List<Color32> colorList = new List<Color32> ();

		/// <summary>
		/// Assigned in Start. Until then GetInformation does nothing.
		/// </summary>
		public static GetPlayerInfos mInstance = null;
		/// <summary>
		/// Running slot position for stackable items. It is shared by the LCI, SPI, FPI, USI, GSI
		/// and PUSI sections in that order, so positions continue from one section into the next.
		/// </summary>
		int currentStoneNumber;
		/// <summary>
		/// Running slot position for weapons and then equipment. It only advances for items whose
		/// EquipedOrNot is -1.
		/// </summary>
		int currentWeaponNumber;
		/// <summary>
		/// Static alias of colorList so the static GetLabelColor can reach it. It is null until
		/// Start runs, so only levels -2 and -3 work before then.
		/// </summary>
		public static List<UnityEngine.Color32> const_ColorList;

		void Start()
		{
				mInstance = this;
				// Passes the PlayerInfo weapon and equipment ownership data to AvartarController
				// before music and sound settings are applied.
				AvartarController.InitialAvartarHas (PlayerInfo.weaponHas, PlayerInfo.equipmentHas);
				AudioController.PlayMusic ("S_Map03");
				CheckSoundOn ();
				// Copies the reference, not the contents, so later changes to colorList are also
				// seen by GetLabelColor.
				const_ColorList = colorList;
				// A value of -1 is Unity's SleepTimeout.NeverSleep, which keeps the device screen
				// on while the game runs.
				Screen.sleepTimeout = -1;
		}

		/// <summary>
		/// Levels -2 and -3 get fixed orange and blue colors. Every other level picks a band: below
		/// 10 is index 0, then one index per ten levels up to 49, 50–54 is index 5, and 55 or more
		/// is index 6. For example, 37 gives index 3, 52 gives index 5 and -1 gives index 0.
		/// </summary>
		public static Color32 GetLabelColor(int _level)
		{
				Color32 data = new Color32();
				if (_level == -2) 
				{
						data = new Color32(255,164,0,255);
				} 
				else if(_level == -3) 
				{
						data = new Color32(0,95,255,255);
				} 
				else if (_level < 10) 
				{
						data = const_ColorList[0];
				} 
				else if (_level >= 10 && _level < 20) 
				{
						data = const_ColorList[1];
				} 
				else if (_level >= 20 && _level < 30) 
				{
						data = const_ColorList[2];
				} 
				else if (_level >= 30 && _level < 40) 
				{
						data = const_ColorList[3];
				} 
				else if (_level >= 40 && _level < 50) 
				{
						data = const_ColorList[4];
				} 
				else if (_level >= 50 && _level < 55) 
				{
						data = const_ColorList[5];
				}  
				else if (_level >= 55) 
				{
						data = const_ColorList[6];
				}
				return data;
		}

		/// <summary>
		/// 获取背包信息
		/// </summary>
		void GetStorageInf(int id)
		{
				// The progress text is shown only while the login scene is loaded. The progress
				// step at the end of the callback runs in every scene.
				if (Application.loadedLevelName == "LoginScene") 
				{
						ProgressInfo.mInstance.Show("正在获取背包信息…");
				}

				var param = new Hashtable();
				param.Add("PlayerID",id);
				print(id);

				// A fresh WebServer that takes its database address from the shared
				// Manager.WebServer.
				var serv = new WebServer() 
				{
						GSAddressDBUrl = Manager.WebServer.GSAddressDBUrl,
				};
				// Everything below runs in the response callback. val is the JSON text of the
				// player's baggage.
				serv.LoadDBCode("Player", "GetBaggage", param, val => {

						// If the response is not a JSON object, dict is null and no items are
						// added. The flag check and the progress step below still run.
						var dict = JsonReader.Deserialize(val) as Dictionary<string, object>;
						if (dict != null) {

								if(dict.ContainsKey("WI"))
								{
									// Each section is an array of objects with short keys: ID, EON
									// (equipped flag), GSA and USA (attachment strings), IL
									// (level), WI (type id) and ETR (effective time).
									Dictionary<string, object>[] WI = dict["WI"] as Dictionary<string, object> [];

									for (int i = 0; i < WI.Length; i++) {

											StorageItem tempItem = new StorageItem ();
											tempItem.storagType = StorageType.Weapon;
											tempItem.ID = int.Parse (WI[i]["ID"].ToString());
											tempItem.EquipedOrNot = int.Parse (WI[i]["EON"].ToString());
											tempItem.gemsAttached=WI[i]["GSA"].ToString();
											tempItem.urberStoneAttached=WI[i]["USA"].ToString();
											tempItem.level = int.Parse(WI[i]["IL"].ToString());

									         tempItem.ID_type = int.Parse(WI[i]["WI"].ToString());
											tempItem.EffectiveTime = int.Parse(WI[i]["ETR"].ToString());
											tempItem.type = ItemType.Equip;
											

									
											// Looks up the weapon definition by type id. The break
											// keeps only the first match, and with no match the
											// display fields stay unset.
											var weaponInf = GetInfosFromWebServer.weapon.Where(p=>p.ID==tempItem.ID_type);
											foreach(var cur in weaponInf)
											{
													tempItem.spriteName = cur.IconName;
													tempItem.name = cur.WeaponName;
													tempItem.unlockLevel= int.Parse(cur.UnLockLevel.ToString());
													// Items at level 12 or higher are marked as not
													// power-up-able whatever the table says.
													tempItem.PowerUpAble = tempItem.level<12?(int)cur.PowerUpAble:0;
													tempItem.Meltable = (int)cur.Meltable;
													tempItem.colorID = cur.AllItemColorID;
													tempItem.eType = 	EquipmentType.Weapon;
													// Only an equipped weapon updates PlayerInfo's
													// current weapon type and sprite.
													if(tempItem.EquipedOrNot == 1)
													{
															PlayerInfo._weaponType = ((int)cur.WeaponType).ToString();
															PlayerInfo.weaponSprite = cur.L_Weapon; 
													}		
													tempItem.Description = cur.Description;
													break;
											}
											
										    var color = GetInfosFromWebServer.allItemColor.Where(p=>p.ID == tempItem.colorID);
											foreach(var cur in color)
											{
											        tempItem.maxLevel = (int)cur.MaxLevel;
													tempItem.gemHole = (int)cur.GemHole;
													
													// The tint is stored as "R&G&B". For example,
													// "255&128&0" becomes Color32(255,128,0,255), always
													// with full alpha.
													string[] s=cur.IconBackGroundColorTint.ToString().Split(new char[]{'&'});
													tempItem.color = new Color32(Byte.Parse(s[0]), Byte.Parse(s[1]), Byte.Parse(s[2]), 255);
													break;
											}		
											tempItem.pos = currentWeaponNumber;
								
											
											// Runs after the definition and color lookups have
											// filled the item, and before the item is added.
											SmithyController.CalculateAblity(tempItem);
											// Both branches add the item. Only unequipped items
											// (-1) advance the counter, so an equipped item shares
											// its pos with the next unequipped item.
											if(tempItem.EquipedOrNot == -1)
											{
													ItemsInfo.mInstance.AutoAdd(tempItem);
													currentWeaponNumber++;
											}
											else{
													ItemsInfo.mInstance.AutoAdd(tempItem);
											}
									}
								}
							
								// Equipment uses the same currentWeaponNumber counter, so its
								// positions continue after the weapons.
								if(dict.ContainsKey("EI"))
								{
									Dictionary<string, object>[] EI = dict["EI"] as Dictionary<string, object> [];
									
									for (int i = 0; i < EI.Length; i++) {
											
											StorageItem tempItem = new StorageItem ();
											tempItem.storagType = StorageType.Equipment;
											tempItem.Source = "backpack";
											tempItem.ID = int.Parse (EI[i]["ID"].ToString());
											tempItem.EquipedOrNot = int.Parse (EI[i]["EON"].ToString());
											tempItem.gemsAttached=EI[i]["GSA"].ToString();
											tempItem.urberStoneAttached=EI[i]["USA"].ToString();
											tempItem.level = int.Parse(EI[i]["IL"].ToString());
											tempItem.ID_type = int.Parse(EI[i]["EI"].ToString());
											tempItem.EffectiveTime = int.Parse(EI[i]["ETR"].ToString());
											tempItem.type = ItemType.Equip;
											
											var equipInf = GetInfosFromWebServer.equipment.Where(p=>p.ID == tempItem.ID_type);
											
											foreach(var cur in equipInf)
											{
													tempItem.spriteName = cur.IconName;
													tempItem.name = cur.EquipName;
													tempItem.unlockLevel = int.Parse(cur.UnLockLevel.ToString());
													tempItem.Meltable = (int)cur.Meltable;
													tempItem.colorID = (int)cur.AllItemColorID;
													// The table stores the equipment type as a number,
													// which is converted to the EquipmentType enum by
													// value.
													tempItem.eType = (EquipmentType)Enum.ToObject(typeof(EquipmentType), int.Parse(cur.EquipmentType.ToString()));
													tempItem.Description = cur.Description;
													tempItem.PowerUpAble =tempItem.level<12? (int)cur.PowerUpAble:0;
													break;
											}
											
											var color = GetInfosFromWebServer.allItemColor.Where(p=>p.ID == tempItem.colorID);
											
											foreach(var cur in color)
											{		
													tempItem.maxLevel = (int)cur.MaxLevel;
													tempItem.gemHole = (int)cur.GemHole;
													string[] s=cur.IconBackGroundColorTint.ToString().Split(new char[]{'&'});
													tempItem.color = new Color32(Byte.Parse(s[0]), Byte.Parse(s[1]), Byte.Parse(s[2]), 255);
													break;
											}
											
											tempItem.pos = currentWeaponNumber;
											
											SmithyController.CalculateAblity(tempItem);
											
											if(tempItem.EquipedOrNot == -1)
											{
													ItemsInfo.mInstance.AutoAdd(tempItem);
													currentWeaponNumber++;
											}
											else{
											
													ItemsInfo.mInstance.AutoAdd(tempItem);
											}
											
									}
								}
								
								// Stackable items carry their quantity in key M, and their pos
								// comes from currentStoneNumber, which advances for every item.
								if(dict.ContainsKey("LCI"))
								{
									
									Dictionary<string, object>[] LCI = dict["LCI"] as Dictionary<string, object> [];
									
									for (int i = 0; i < LCI.Length; i++) 
									{
											StorageItem tempItem = new StorageItem ();
											tempItem.storagType = StorageType.LuckCharm;
											tempItem.Source = "backpack";
											tempItem.ID = int.Parse (LCI[i]["ID"].ToString());
											tempItem.ID_type = int.Parse(LCI[i]["LCI"].ToString());
											tempItem.count = int.Parse(LCI[i]["M"].ToString());
											tempItem.pos = currentStoneNumber;
											tempItem.type = ItemType.LuckCharm;
											
											var curLuckCharm = GetInfosFromWebServer.luckCharm.Where(p=>p.ID == tempItem.ID_type);
											foreach(var cur in curLuckCharm)
											{
													tempItem.name = cur.LuckCharmName;
													tempItem.Meltable = (int)cur.Meltable;
													// The luck charm's PlusRate is stored in the item's
													// smeltRate field.
													tempItem.smeltRate =(float)cur.PlusRate.Value;
													tempItem.spriteName = cur.IconName;
													tempItem.Description = cur.Description;
													break;
											}
											
											ItemsInfo.mInstance.AutoAdd(tempItem);
											
											currentStoneNumber++;
									}
								}

								if(dict.ContainsKey("SPI"))
								{
										
										Dictionary<string, object>[] SPI = dict["SPI"] as Dictionary<string, object> [];
										
										for (int i = 0; i < SPI.Length; i++) 
										{
												
												StorageItem tempItem = new StorageItem ();
												tempItem.Source = "backpack";
												tempItem.ID = int.Parse (SPI[i]["ID"].ToString());
												tempItem.ID_type = int.Parse(SPI[i]["SPI"].ToString());
												tempItem.count = int.Parse(SPI[i]["M"].ToString());
												tempItem.pos = currentStoneNumber;
												tempItem.type = ItemType.SpecialProps;
												tempItem.storagType = StorageType.SpecialProps;
												// List.Find returns the first SpecialProps whose ID
												// matches the type id.
												var curLuckCharm = GetInfosFromWebServer.specialProps.Find(delegate(DB.Model.SpecialProps r) {return r.ID == tempItem.ID_type;});
												tempItem.name = curLuckCharm.SpecialPropsName;
												tempItem.Meltable = (int)curLuckCharm.Meltable;
												tempItem.spriteName = curLuckCharm.IconName;
												tempItem.Description = curLuckCharm.Description;
												
												ItemsInfo.mInstance.AutoAdd(tempItem);
												
												currentStoneNumber++;
										}
								}

								if(dict.ContainsKey("FPI"))
								{
									
										Dictionary<string, object>[] FPI = dict["FPI"] as Dictionary<string, object> [];
										
										for (int i = 0; i < FPI.Length; i++) 
										{
												
												StorageItem tempItem = new StorageItem ();
												tempItem.Source = "backpack";
												tempItem.ID = int.Parse (FPI[i]["ID"].ToString());
												tempItem.ID_type = int.Parse(FPI[i]["FPI"].ToString());
												tempItem.count = int.Parse(FPI[i]["M"].ToString());
												tempItem.pos = currentStoneNumber;
												// Functional props with type id 1 or 2 get their own
												// item and storage types. Any other id is a generic
												// functional prop. For example, id 2 becomes
												// CombinWater.
												switch(tempItem.ID_type)
												{
												        case 1:
												                tempItem.type = ItemType.ExplorsionSton;
												                tempItem.storagType = StorageType.ExplorsionSton;
												                break;
												        case 2:
												                tempItem.type = ItemType.CombinWater;
												                tempItem.storagType = StorageType.CombinWater;
												                break;
												        default:
												                tempItem.type = ItemType.FunctionalProps;
												                tempItem.storagType = StorageType.FunctionalProps;
												        break;

												}
										
														
												var curFunctionalProps = GetInfosFromWebServer.functionalProps.Where(p=>p.ID == tempItem.ID_type);
												foreach(var cur in curFunctionalProps)
												{
														tempItem.name = cur.FunctionalPropsName;
														tempItem.Meltable = cur.Meltable;
														tempItem.spriteName = cur.IconName;	
														tempItem.Description = cur.Description;
														break;
												}
												
												ItemsInfo.mInstance.AutoAdd(tempItem);
												
												currentStoneNumber++;
										}
								}
								
								
								if(dict.ContainsKey("USI"))
								{
									
									Dictionary<string, object>[] USI = dict["USI"] as Dictionary<string, object> [];
									
									for (int i = 0; i < USI.Length; i++) 
									{										
											StorageItem tempItem = new StorageItem ();
											tempItem.Source = "backpack";
											// Urber stones are stored and typed as CombinSton.
											tempItem.storagType = StorageType.CombinSton;
											tempItem.ID = int.Parse (USI[i]["ID"].ToString());
											tempItem.ID_type = int.Parse(USI[i]["USI"].ToString());
											tempItem.count = int.Parse(USI[i]["M"].ToString());
											tempItem.pos = currentStoneNumber;
											tempItem.type = ItemType.CombinSton;
											
											var curUrberStone = GetInfosFromWebServer.urberStone.Where(p=>p.ID == tempItem.ID_type);

											foreach(var cur in curUrberStone)
											{
													tempItem.name = cur.UrberStoneName;
													tempItem.Meltable = (int)cur.Meltable;
													tempItem.smeltRate =(float)cur.MeltingRate.Value;
													tempItem.spriteName = cur.IconName;
													tempItem.Description = cur.Description;
													// Copies the stone's attribute bonuses onto the
													// item. The critical, drain and absorb values are
													// added to the item's current fields rather than
													// assigned.
													tempItem.Strength=(int)cur.Strength.Value;
													tempItem.Dexterity=(int)cur.Dexterity.Value;
													tempItem.Vitality=(int)cur.Vitality.Value;
													tempItem.Luck=(int)cur.Luck.Value;
													tempItem.Damage=(int)cur.Damage.Value;
													tempItem.CriticalDamagePlus += (float)cur.CriticalDamagePlus.Value;
													tempItem.CriticalRatePlus += (float)cur.CriticalRatePlus.Value;
													tempItem.Drain += (float)cur.Drain.Value;
													tempItem.AbsorbsDamage += (float)cur.AbsorbsDamage.Value;
													break;
											}
											
											ItemsInfo.mInstance.AutoAdd(tempItem);
											
											currentStoneNumber++;
									}
								}
								
								if(dict.ContainsKey("GSI"))
								{
									
									Dictionary<string, object>[] GSI = dict["GSI"] as Dictionary<string, object> [];
									
									for (int i = 0; i < GSI.Length; i++) 
									{
											
											StorageItem tempItem = new StorageItem ();
											tempItem.Source = "backpack";
											tempItem.storagType = StorageType.GemStone;
											tempItem.ID = int.Parse (GSI[i]["ID"].ToString());
											tempItem.ID_type = int.Parse(GSI[i]["GSI"].ToString());
											tempItem.count = int.Parse(GSI[i]["M"].ToString());
											tempItem.pos = currentStoneNumber;
											tempItem.type = ItemType.GemStone;
											
											var curGemStone = GetInfosFromWebServer.gemStone.Where(p=>p.ID == tempItem.ID_type);
											
											foreach(var cur in curGemStone)
											{
													tempItem.name = cur.GenStoneName;
													tempItem.Meltable = (int)cur.Meltable;
													tempItem.smeltRate =(float)cur.MeltingRate.Value;
													tempItem.spriteName = cur.IconName;
													tempItem.Strength=cur.Strength.Value;
													tempItem.Dexterity=cur.Dexterity.Value;
													tempItem.Vitality=cur.Vitality.Value;
													tempItem.Luck=cur.Luck.Value;
													tempItem.Description = cur.Description;
													break;
											}
											ItemsInfo.mInstance.AutoAdd(tempItem);
											
											currentStoneNumber++;
									}
								}

								if(dict.ContainsKey("PUSI"))
								{
									
									// Power-up stones take their level from the table's
									// PowerUpStoneLevel, not from the response.
									Dictionary<string, object>[] GSI = dict["PUSI"] as Dictionary<string, object> [];
									
									for (int i = 0; i < GSI.Length; i++) 
									{
											
											StorageItem tempItem = new StorageItem ();
											tempItem.Source = "backpack";
											tempItem.storagType = StorageType.PowerUpStone;
											tempItem.ID = int.Parse (GSI[i]["ID"].ToString());
											tempItem.ID_type = int.Parse(GSI[i]["PUSI"].ToString());
											tempItem.count = int.Parse(GSI[i]["M"].ToString());
											tempItem.pos = currentStoneNumber;
											tempItem.type = ItemType.PowerUpStone;
											
											var curGemStone = GetInfosFromWebServer.powerUpStone.Where(p=>p.ID == tempItem.ID_type);
											
											foreach(var cur in curGemStone)
											{
													tempItem.name = cur.Name;
													tempItem.Meltable = cur.Meltable.Value;
													tempItem.smeltRate =(float)cur.MeltingRate.Value;
													tempItem.spriteName = cur.IconName;
													tempItem.level = cur.PowerUpStoneLevel.Value;
													tempItem.Description = cur.Description;
													break;
											}
											ItemsInfo.mInstance.AutoAdd(tempItem);
											
											currentStoneNumber++;
									}
								}
						}
				// If rankLoaded is already set when the backpack arrives, loading MainScene starts
				// here. Otherwise bagLoaded records that the backpack is done.
				if(rankLoaded)		
				{
						StartCoroutine(DelayLoadScene());
				}
				else
				{
						bagLoaded=true;
				}
				
				// Advances the progress bar once per baggage response, whether or not it parsed.
				ProgressInfo.mInstance.AddProgressValue();
			});
		}

		/// <summary>
		/// Set by the first limited call to GetResource, so later limited calls on this instance
		/// skip the fetch.
		/// </summary>
		bool limitOnce = false;

		/// <summary>
		/// Shows the loading text, then yields via WaitForSeconds(0), which waits until the next
		/// frame. It then starts the asynchronous MainScene load and shows the WaitRota indicator.
		/// </summary>
		private IEnumerator DelayLoadScene()
		{
				ProgressInfo.mInstance.Show("正在加载场景…");
				yield return new WaitForSeconds(0);
				Application.LoadLevelAsync("MainScene");
				WaitRota.mInstance.Show();
		}
		
		/// <summary>
		/// 获取相关资源
		/// </summary>
		void GetResource(bool _isLimite)
		{
				// An unlimited call always fetches and never sets limitOnce. A limited call
				// fetches only the first time. For example, GetResource(true) twice fetches once,
				// while GetResource(false) twice fetches twice.
				if (!_isLimite || (_isLimite && !limitOnce)) 
				{
						if (_isLimite) 
						{
								limitOnce = true;
						}
						// Both position counters restart at 0 for each fetch, because ItemsInfo
						// was just cleared by GetInformation.
						currentStoneNumber = 0;
						currentWeaponNumber = 0;
						GetStorageInf (Manager.Player.ID);
				}
		}

		/// <summary>
		/// Static flags that record whether the backpack and rank loads have finished. They are not
		/// reset here.
		/// </summary>
		public static bool bagLoaded = false;
		public static bool rankLoaded = false;
		/// <summary>
		/// Entry point used from static context. The lists are cleared before GetResource decides
		/// whether to fetch, so a repeated limited call leaves them empty.
		/// </summary>
		public static void GetInformation(bool _isLimite)
		{
				if(mInstance)
				{
						ItemsInfo.mInstance.ClearAllList();
						mInstance.GetResource (_isLimite);
				}
		}

		/// <summary>
		/// Plays the named clip through AudioController.
		/// </summary>
		public void PlaySound(string _s)
		{
				AudioController.Play (_s);
		}

		/// <summary>
		/// On first run, seeds both IsSoundOn and IsShake as "True". Any stored value other than
		/// "True" mutes global volume, and "True" sets it to 100.
		/// </summary>
		public void CheckSoundOn()
		{
				if(!PlayerPrefs.HasKey("IsSoundOn"))
				{
						PlayerPrefs.SetString("IsSoundOn","True");
						PlayerPrefs.SetString("IsShake","True");
				}
				if(PlayerPrefs.GetString("IsSoundOn")=="True")
				{
						AudioController.SetGlobalVolume (100);
				}
				else 
				{
						AudioController.SetGlobalVolume (0);
				}
		}
}
