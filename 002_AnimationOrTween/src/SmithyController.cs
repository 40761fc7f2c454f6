/*
 * Drives the smithy screen. It loads the player's equipment and stone lists into two browse
 * storages. Four checkboxes switch between the intensify, inlay, compose and smelt panels, and
 * both browse storages are pointed at the work storage of whichever function is checked. A
 * singleton set in Awake lets other scripts reach the controller, and the static currentFunction
 * records the active function. Leaving through any top-bar or shortcut button empties the active
 * work storage first. The static CalculateAblity recomputes an equipment item's stats from the
 * downloaded formula, base item, gem and rune tables.
 */
using UnityEngine;
using System.Linq;
using DB.Model;
using System;

/// <summary>
/// Function picked by the checkboxes; None is -1, so the four real functions take the values 0 to
/// 3.
/// </summary>
public enum SmithyFunctionType
{
	None = -1,
	Intensify,
	Inlay,
	Compose,
	Smelt
};

public class SmithyController: MonoBehaviour
{

	public UIAtlas weaponAtlas;

	// weapon storage
	public Storage weaponStorage;

	// stone storage
	public Storage stoneStorage;

	// right property
	public Storage propertyStorage;

	// wear item
	public Storage equipedStorage;

	public Storage storage_Intensify;

	public Storage storage_Inlay;

	public Storage storage_Compose;

	public Storage storage_Smelt;

	public Storage storage_Equip;

	public static SmithyController mInstance;

	/// <summary>
	/// Static, so it is shared and read through the type; Start resets it to Intensify and each
	/// checkbox handler overwrites it when its box becomes checked.
	/// </summary>
	public static SmithyFunctionType currentFunction;

	public UICheckbox checkboxIntensify;
	public UICheckbox checkboxInlay;
	public UICheckbox checkboxCompose;
	public UICheckbox checkboxSmelt;

	private Collider collider_CBIntensify;
	private Collider collider_CBInlay;
	private Collider collider_CBCompose;
	private Collider collider_CBSmelt;

	public GameObject panelIntensify;
	public GameObject panelInlay;
	public GameObject panelCompose;
	public GameObject panelSmelt;

	public int currentStoneNumber;
	
	public int currentWeaponNumber;

	public Transform intensifyRadio;

	public UIDraggablePanel draggabel_Equipment;

	public UIDraggablePanel draggabel_Stone;

	private bool _checkBoxCanCheck  = true;

	/// <summary>
	/// Setting this also enables or disables all four checkbox colliders so they stop taking
	/// clicks, and while it is false the handlers return at once. The colliders are only looked up
	/// in Start, so set this after Start has run.
	/// </summary>
	public bool checkBoxCanCheck 
	{
		get
		{
			return _checkBoxCanCheck;            
		}
		set
		{
			_checkBoxCanCheck = value;
			collider_CBIntensify.enabled = value;
			collider_CBInlay.enabled = value;
			collider_CBCompose.enabled = value;
			collider_CBSmelt.enabled = value;
		}
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// Set in Awake so the reference exists before any Start runs.
		mInstance = this;
	}
	
	private void Start()
	{
		AudioController.PlayMusic("S_Smithy");
		BackgroundController.ShowBackground();

		currentFunction = SmithyFunctionType.Intensify;

		if (checkboxIntensify) {

			// Each checkbox is optional; an unassigned one gets no handler and leaves its collider
			// field null.
			checkboxIntensify.onStateChange += CheckboxIntensifyCheck;
			collider_CBIntensify = checkboxIntensify.transform.GetComponent<Collider>();
		}

		if (checkboxInlay) { 

			checkboxInlay.onStateChange += CheckboxInlayCheck;
			collider_CBInlay = checkboxInlay.transform.GetComponent<Collider>();
		}

		if (checkboxCompose) {

			checkboxCompose.onStateChange += CheckboxComposeCheck;			
			collider_CBCompose = checkboxCompose.transform.GetComponent<Collider>();			
		}

		if (checkboxSmelt) {

			checkboxSmelt.onStateChange += CheckboxSmeltCheck;			
			collider_CBSmelt = checkboxSmelt.transform.GetComponent<Collider>();			
		}

		// Every navigation button on the top bar and the shortcut bar gets OnSceneChange, so the
		// active work storage is emptied before the player leaves.
		if (UpButtonsController.mInstance != null) {

			if(UpButtonsController.mInstance.d_PayButton)
			{
				UIEventListener.Get(UpButtonsController.mInstance.d_PayButton).onClick+=OnSceneChange;
			}	
			
			
			if(UpButtonsController.mInstance.d_ShopButton)
			{
				UIEventListener.Get(UpButtonsController.mInstance.d_ShopButton).onClick+=OnSceneChange;
			}
			
			if(UpButtonsController.mInstance.d_BagButton)
			{
				UIEventListener.Get(UpButtonsController.mInstance.d_BagButton).onClick+=OnSceneChange;
			}
			
			if(UpButtonsController.mInstance.d_MailButton)
			{
				UIEventListener.Get(UpButtonsController.mInstance.d_MailButton).onClick+=OnSceneChange;
			}	
			
			if(UpButtonsController.mInstance.d_BackButton)
			{
				UIEventListener.Get(UpButtonsController.mInstance.d_BackButton).onClick+=OnSceneChange;
			}
		}
		
		if(ShortCutController.mInstance != null)
		{
			if (ShortCutController.mInstance.btn_Draw) {
				UIEventListener.Get (ShortCutController.mInstance.btn_Draw).onClick += OnSceneChange;
			}	
			
			if (ShortCutController.mInstance.btn_FB) {
				UIEventListener.Get (ShortCutController.mInstance.btn_FB).onClick += OnSceneChange;
			}	
			
			if (ShortCutController.mInstance.btn_Lobby) {
				UIEventListener.Get (ShortCutController.mInstance.btn_Lobby).onClick += OnSceneChange;
			}	
			
			if (ShortCutController.mInstance.btn_QuickGame) {
				UIEventListener.Get (ShortCutController.mInstance.btn_QuickGame).onClick += OnSceneChange;
			}	
			
			if (ShortCutController.mInstance.btn_Rank) {
				UIEventListener.Get (ShortCutController.mInstance.btn_Rank).onClick += OnSceneChange;
			}	
			
			if (ShortCutController.mInstance.btn_Smithy) {
				UIEventListener.Get (ShortCutController.mInstance.btn_Smithy).onClick += OnSceneChange;
			}		
		} 

		// AutoAddItems compacts these two shared lists so their empty entries move to the end.
		weaponStorage.AutoAddItems(ItemsInfo.items_Equipment);
		stoneStorage.AutoAddItems(ItemsInfo.items_Stone);
	}

	private void OnSceneChange(GameObject go)
	{
		Clear ();
	}

	#region Instance methods

	/// <summary>
	/// Empties each assigned storage through Storage.ClearAllData, which also raises its change
	/// event; an unassigned reference is skipped through Unity's object-to-bool check.
	/// </summary>
	public void ClearAllData()
	{
		if (weaponStorage) {
			
			weaponStorage.ClearAllData ();
		}

		if (stoneStorage) {
			
			stoneStorage.ClearAllData ();
		}
		
		if (propertyStorage) {
			
			propertyStorage.ClearAllData();
		}

		if (storage_Intensify) {
			
			storage_Intensify.ClearAllData();
		}

		if(storage_Inlay)
		{
			storage_Inlay.ClearAllData();
		}

		if (storage_Compose) {
			
			storage_Compose.ClearAllData();
		}

		if(storage_Smelt)
		{
			storage_Smelt.ClearAllData();
		}
	}
	
	/// <summary>
	/// Empties only the storage that the browse lists currently target, which is the active
	/// function's work storage set by SetStorageTarget; nothing happens when no target is set.
	/// </summary>
	public void Clear()
	{	
		if (weaponStorage.targetStorage != null) {
			weaponStorage.targetStorage.Clear ();
		}
	}
	
	/// <summary>
	/// All four handlers follow one pattern. When checked, a handler records the function, shows
	/// its panel and retargets the browse storages; when unchecked, it hides the panel and clears
	/// the target storage.
	/// </summary>
	private void CheckboxIntensifyCheck(bool isCheck)
	{
		if(checkBoxCanCheck == false) return;
		if(isCheck)
		{
			currentFunction = SmithyFunctionType.Intensify;
			panelIntensify.SetActiveRecursively(true);
			SetStorageTarget(storage_Intensify);
		}
		else
		{
			panelIntensify.SetActiveRecursively(false);
			Clear();
		}
	}

	private void CheckboxInlayCheck(bool isCheck)
	{
		if(checkBoxCanCheck == false) return;
		if(isCheck)
		{
			currentFunction = SmithyFunctionType.Inlay;
			panelInlay.SetActiveRecursively(true);
			SetStorageTarget (storage_Inlay);			
		}
		else
		{
			panelInlay.SetActiveRecursively(false);
			Clear();
		}
	}

	private void CheckboxComposeCheck(bool isCheck)
	{
		if(checkBoxCanCheck == false) return;
		if(isCheck)
		{
			currentFunction = SmithyFunctionType.Compose;
			panelCompose.SetActiveRecursively(true);
			// Compose and Smelt retarget only when their storage is assigned; otherwise the
			// previous target stays in place.
			if (storage_Compose) {
				SetStorageTarget (storage_Compose);
			}
		}
		else
		{
			panelCompose.SetActiveRecursively(false);
			Clear();
		}
	}

	private void CheckboxSmeltCheck(bool isCheck)
	{
		if(checkBoxCanCheck == false) return;
		if(isCheck)
		{
			currentFunction = SmithyFunctionType.Smelt;
			panelSmelt.SetActiveRecursively(true);
			if (storage_Smelt) {
				SetStorageTarget (storage_Smelt);
			}
		}
		else
		{
			panelSmelt.SetActiveRecursively(false);
			Clear();
		}
	}

	/// <summary>
	/// Calculates the ablity.Set Equip Attribute
	/// </summary>
	public static void CalculateAblity(StorageItem si)
	{
		#region  set data
		// Only items of type Equip are recomputed, and any other type is left unchanged. Weapons
		// use formula row 2 and get Damage; other equipment uses row 8 and gets Defence.
		if(si.type == ItemType.Equip)
		{
			if(si.eType == EquipmentType.Weapon)
			{

				// Only the first formula row with this ID is used. Its FKW text is split on '&':
				// index 0 scales Damage (or Defence), and indexes 1 to 4 scale Strength,
				// Dexterity, Vitality and Luck.
				var formulasW = from p in GetInfosFromWebServer.formulas where p.ID == 2 select p;
				string fkwW = null;
				foreach (var a in formulasW) {
					fkwW = a.FKW;
					break;
				}

				string [] argsW = fkwW.Split ('&');
			
				var weaponInfore = from p in GetInfosFromWebServer.weapon where p.ID == si.ID_type select p;
				foreach (var b in weaponInfore) {
					// Each stat is the base value times the factor raised to the item level,
					// truncated toward zero. Example: base Strength 10, factor 1.1, level 2 gives
					// 10 × 1.21 = 12.1, stored as 12; at level 0 the base value is kept.
					si.Strength = (int)(((float)b.Strength) * Math.Pow (float.Parse (argsW [1]), si.level));
					si.Dexterity = (int)(((float)b.Dexterity) * Math.Pow (float.Parse (argsW [2]), si.level));
					si.Vitality = (int)(((float)b.Vitality) * Math.Pow (float.Parse (argsW [3]), si.level));
					si.Luck = (int)(((float)b.Luck) * Math.Pow (float.Parse (argsW [4]), si.level));
					// The bonus fields are reset here, so the gem and rune passes below add onto
					// zero; only the first matching base row is applied.
					si.Damage_UrberStone = 0;
					si.CriticalDamagePlus = 0f;
					si.CriticalRatePlus = 0;
					si.Drain = 0;
					si.AbsorbsDamage = 0;
					si.Damage = (float)(((float)b.Damage) * Math.Pow (float.Parse (argsW [0]), si.level));

					si.Defence = 0;
					si.StrengthAdd = 0;
					si.DexterityAdd = 0;
					si.VitalityAdd = 0;
					si.LuckAdd = 0;
					break;
				}
			}
			else
			{
				var formulasE = from p in GetInfosFromWebServer.formulas where p.ID == 8 select p;
				string fkwE = null;
				foreach (var a in formulasE) {
					fkwE = a.FKW;
					break;
				}
				string [] argsE = fkwE.Split ('&');

				var equipInfore = from p in GetInfosFromWebServer.equipment where p.ID == si.ID_type select p;
				foreach (var b in equipInfore) {
					si.Strength = (int)(((float)b.Strength) * Math.Pow (float.Parse (argsE [1]), si.level));
					si.Dexterity = (int)(((float)b.Dexterity) * Math.Pow (float.Parse (argsE [2]), si.level));
					si.Vitality = (int)(((float)b.Vitality) * Math.Pow (float.Parse (argsE [3]), si.level));
					si.Luck = (int)(((float)b.Luck) * Math.Pow (float.Parse (argsE [4]), si.level));
					si.Damage_UrberStone = 0;
					si.CriticalDamagePlus = 0;
					si.CriticalRatePlus = 0;
					si.Drain = 0;
					si.AbsorbsDamage = 0;
					si.Damage = 0;

					// Equipment takes Defence from factor index 0 and has its Damage set to 0.
					si.Defence = (float)(((float)b.Defense) * Math.Pow (float.Parse (argsE [0]), si.level));
					si.StrengthAdd = 0;
					si.DexterityAdd = 0;
					si.VitalityAdd = 0;
					si.LuckAdd = 0;
					break;
				}

			}

			//计算宝石镶嵌加成
			var str = si.gemsAttached.Split ('&');
			// Each '&'-separated entry of gemsAttached is a gem ID, and "0" marks an empty hole.
			// For example "12&0&0&0&0&0" adds gem 12's stats once; a repeated ID is added once per
			// occurrence.
			foreach(var id in str)
			{
				if(id=="0")
					continue;
				var _ID = int.Parse(id);
				var gemInfo = from p in GetInfosFromWebServer.gemStone where p.ID == _ID select p;
				foreach (var a in gemInfo) {
					si.StrengthAdd+=(int)(a.Strength);
					si.DexterityAdd+=(int)(a.Dexterity);
					si.VitalityAdd+=(int)(a.Vitality);
					si.LuckAdd+=(int)(a.Luck);
					break;
				}
			}

			//计算符文镶嵌加成
			var _IDU = int.Parse(si.urberStoneAttached);
			// urberStoneAttached holds one rune ID, with 0 meaning none. A rune adds the four stat
			// bonuses plus the damage, critical, drain and absorb extras.
			if (_IDU != 0) {
				var urberInfo = from p in GetInfosFromWebServer.urberStone where p.ID == _IDU select p;
				foreach (var a in urberInfo) {

					si.StrengthAdd+=(int)(a.Strength);
					si.DexterityAdd+=(int)(a.Dexterity);
					si.VitalityAdd+=(int)(a.Vitality);
					si.LuckAdd+=(int)(a.Luck);
					si.Damage_UrberStone+=(float)(a.Damage);					
					si.CriticalDamagePlus+=(float)(a.CriticalDamagePlus);
					si.CriticalRatePlus+=(float)(a.CriticalRatePlus);
					si.Drain+=(float)(a.Drain);
					si.AbsorbsDamage+=(float)(a.AbsorbsDamage);
					break;
				}
			}
		}
		#endregion
	}
	
	/// <summary>
	/// Both browse storages share one target, which is the storage Clear later empties.
	/// </summary>
	public void SetStorageTarget(Storage tag)
	{
		weaponStorage.targetStorage = tag;
		stoneStorage.targetStorage = tag;
	}
	
	/// <summary>
	/// Ignores the given item's own data and reloads a whole list. Equip and Equip_Other reload the
	/// weapon storage from items_Equipment; every other type reloads the stone storage from
	/// items_Stone.
	/// </summary>
	public void AddItemToStorage (StorageItem _si)
	{
		if (_si.type == ItemType.Equip || _si.type == ItemType.Equip_Other ) {
		
			mInstance.weaponStorage.AutoAddItems(ItemsInfo.items_Equipment);
		
		}else
		{

			mInstance.stoneStorage.AutoAddItems(ItemsInfo.items_Stone);
		}
	}
	
	/// <summary>
	/// Turns scrolling of the equipment and stone lists on or off together.
	/// </summary>
	public void SetDrageAble(bool _isEnabel)
	{
		draggabel_Equipment.enabled=_isEnabel;
		draggabel_Stone.enabled=_isEnabel;
	}
	
	#endregion
}
