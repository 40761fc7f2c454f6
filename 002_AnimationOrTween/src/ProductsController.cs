/*
 * Fills and switches the tabs of an NGUI shop list from item tables held in GetInfosFromWebServer.
 * Show picks one of five grid objects and makes it the only one visible. On the first visit to a
 * tab, Show calls Load. Load walks every item table, keeps the rows SelectedType accepts for that
 * tab, builds one ProductController from Copygo per kept row, and caches the list under the tab
 * stored in Type. Later visits to the Equip and Weapon tabs reuse the cached list and only toggle
 * item visibility by sub-type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DB.Model;
using System.Linq;
using System;
/// <summary>
/// Holds one cached list of product items per tab. A null list means that tab has not been loaded
/// yet.
/// </summary>
public class ProductsController : MonoBehaviour {
	/// <summary>
	/// Template that Load copies for every product item. Load reads its ProductController and
	/// UIDragPanelContents components from each copy without null checks, so the template must
	/// carry both.
	/// </summary>
	public GameObject Copygo;
	/// <summary>
	/// The five tab containers. ChangeGrid turns exactly one of them on. Load looks up a
	/// UIDraggablePanel on each grid's parent.
	/// </summary>
	public GameObject RecommendGrid;
	public GameObject EquipGrid;
	public GameObject WeaponGrid;
	public GameObject PropGrid;
	public GameObject ConvertGrid;

    /// <summary>
    /// UIGrid of the grid currently being filled or filtered. Load sets repositionNow on it and the
    /// Equip and Weapon filters call Reposition on it, so it must be assigned before either runs.
    /// </summary>
    private UIGrid grid;
	/// <summary>
	/// Set back to 0 at the end of every Show, so a newly shown tab starts scrolled to its
	/// beginning.
	/// </summary>
	public UIScrollBar scrollBar;

	/// <summary>
	/// Per-tab caches, filled at the end of Load according to the Type field. Each stays null until
	/// its tab has loaded once, and Show tests exactly that to decide whether to call Load.
	/// </summary>
	List<ProductController> RommendList;
	List<ProductController> PropList;
	List<ProductController> EquipList;
	List<ProductController> WeaponList;
	List<ProductController> ConvertList;
	
	/// <summary>
	/// Distinct weapon and equipment sub-types seen while loading, kept in first-seen order. They
	/// are collected from every tab that loads, not only Weapon and Equip. Start replaces both with
	/// empty lists, so Load must not run before Start or the Contains calls would meet a null list.
	/// </summary>
	public List<WeaponType> weaponTypes;
	public List<EquipmentType> equipTypes;
	/// <summary>
	/// Separate from grid; Update flags this grid for re-layout on every frame.
	/// </summary>
	public UIGrid wGrid;

	public SelectType selectType = SelectType.Rommend;
	
	/// <summary>
	/// Tab recorded by the latest Show. Load reads it at its end to choose which cache receives the
	/// new list, so Show sets it before calling Load.
	/// </summary>
	private SelectType Type;
	/// <summary>
	/// Parent grid object for the items Load creates. Show points it at the tab's grid before
	/// calling Load, and each new item's draggable panel is looked up on its parent.
	/// </summary>
	private GameObject ThisGrid;
	
	
	/// <summary>
	/// Static handle to the instance, set in Awake. If several instances wake, it points at the
	/// last one.
	/// </summary>
	public static ProductsController mIns;
	
	void Awake(){
		mIns = this;
	}
	/// <summary>
	/// Runs after Awake. Creating the lists here discards any contents assigned in the Inspector.
	/// </summary>
	private void Start(){
		weaponTypes = new List<WeaponType>();
		equipTypes = new List<EquipmentType>();
	}
	
	/// <summary>
	/// Hides all five tab grids and then shows the one given. The order matters: the target is one
	/// of the five, so hiding after showing would leave every tab hidden.
	/// </summary>
	void ChangeGrid(GameObject grid){
		RecommendGrid.SetActive(false);
		EquipGrid.SetActive(false);
		PropGrid.SetActive(false);
		WeaponGrid.SetActive(false);	
		ConvertGrid.SetActive(false);
		grid.SetActive(true);
	}
	
	/// <summary>
	/// Sets NGUI's repositionNow on wGrid every frame, so that grid lays its children out again on
	/// its next update whenever items are added, shown or hidden.
	/// </summary>
	void Update(){
		wGrid.repositionNow = true;
	}
	
	/// <summary>
	/// Switches to the tab for type, then either loads it or filters it. goodType is read only by
	/// the Equip and Weapon cases, and only once those tabs are cached. action is handed to Load,
	/// so it is called only when a load happens and never on a cached visit.
	/// </summary>
	public void Show (SelectType type, SGoodType goodType,Action<bool> action){
		Type = type;
		switch (type) {
		case SelectType.Rommend:
			ChangeGrid(RecommendGrid);
			// First visit: pointing ThisGrid and grid at the recommend grid makes Load create its
			// items there. Assigning RommendList at the end of Load makes this test false on later
			// visits.
			if(RommendList == null){
				RecommendGrid.SetActive(true);
				ThisGrid = RecommendGrid;
				grid = ThisGrid.GetComponent<UIGrid>();
				Load("Recommend",action);
			}
			break;
		case SelectType.Prop:
			ChangeGrid(PropGrid);
			if(PropList == null){
				ThisGrid = PropGrid;
				grid = ThisGrid.GetComponent<UIGrid>();
				Load("Prop",action);
			}
			break;
		case SelectType.Equip:
			ChangeGrid(EquipGrid);
			// Unlike the other cases, the equip grid becomes current on every visit, so the
			// Reposition call below always acts on it.
			ThisGrid = EquipGrid;
			grid = ThisGrid.GetComponent<UIGrid>();
			if(EquipList == null){
				Load("Equip",action);
			}else{
				// Filters the cached list by sub-type. A filter value X shows only items whose
				// eType is X and hides the rest, while All shows every item. Load set eType from
				// each equipment row's EquipmentType number through Enum.ToObject.
				if(goodType.EquipType != EquipmentType.All){
					foreach(ProductController item in EquipList){
						if(goodType.EquipType == item._StorageItem.eType){
							item.gameObject.SetActive(true);
						}else{
							item.gameObject.SetActive(false);
						}
					}
				}else{
					foreach(ProductController item in EquipList){
						item.gameObject.SetActive(true);
					}
				}
				// Lays the grid out again after the visibility changes.
				grid.Reposition();
			}
			break;
		case SelectType.Weapon:
			ChangeGrid(WeaponGrid);
			if(WeaponList == null){
				ThisGrid = WeaponGrid;
				grid = ThisGrid.GetComponent<UIGrid>();
				Load("Weapon",action);
			}else{
				// Load stored the weapon's WeaponType cast to int in W_E_Type, so this comparison
				// uses the same numbering on both sides. For example, a filter value of 3 shows
				// only the items stored with W_E_Type 3 and hides all others.
				if(goodType.WeaponType != WeaponType.All){
					foreach(ProductController item in WeaponList){
						if((int)goodType.WeaponType == item._StorageItem.W_E_Type){
							item.gameObject.SetActive(true);
						}else{
							item.gameObject.SetActive(false);
						}
					}
				}else{
					foreach(ProductController item in WeaponList){
						item.gameObject.SetActive(true);
					}
				}
				grid.Reposition();
			}
			break;
		case SelectType.Convert:
			ChangeGrid(ConvertGrid);
			if(ConvertList == null){
				ThisGrid = ConvertGrid;
				grid = ThisGrid.GetComponent<UIGrid>();
				Load("Convert",action);
			}
			break;
		}
		scrollBar.scrollValue = 0;
	}
	
	/// <summary>
	/// Decides whether one catalog row belongs on a tab: model is the tab name passed to Load, and
	/// cutmodel names the table the row came from. Every accepted row needs buyAble equal to 1. On
	/// top of that, Recommend needs the Recommend flag at 1, and Prop takes every table except
	/// "weapon" and "equipment". Equip and Weapon take only their own table, and Convert takes rows
	/// from any table whose shell price is non-zero. Any other model returns false.
	/// </summary>
	bool SelectedType(string model,string cutmodel, int buyAble,int Recommend, int shell){
		if(model == "Recommend"){
			if(buyAble ==1 && Recommend == 1){
				return true;
			}else{
				return false;
			}
		}else if(model == "Prop"){
			if(buyAble == 1 && cutmodel != "weapon"&& cutmodel != "equipment"){
				return true;
			}else{
				return false;
			}
		}else if(model == "Equip"){
			if(buyAble ==1 && cutmodel == "equipment"){
				return true;
			}else{
				return false;
			}
		}else if(model == "Weapon"){
			if(buyAble ==1 && cutmodel == "weapon"){
				return true;
			}else{
				return false;
			}
		}else if(model == "Convert"){
			// For example, a buyable gem stone with shell price 0 is rejected here, while one
			// priced 50 shells is accepted. A missing shell price arrives as 0, because callers
			// substitute "0" before parsing.
			if(buyAble == 1 && shell !=0 ){
				return true;
			}else{
				return false;
			}
		}else{
			return false;
		}
	}
	void ControllerUI(){
	}
	void Bind(){
		GameObject go = Manager.CreateGameObject (Copygo,ThisGrid);
		go.transform.localPosition = new Vector3(0,0,0);
		UIDragPanelContents panelContents = go.GetComponent<UIDragPanelContents>();
		panelContents.draggablePanel = ThisGrid.transform.parent.GetComponent<UIDraggablePanel>();
		ProductController productController = go.GetComponent<ProductController>();
	}
	/// <summary>
	/// Builds the items for one tab in a single pass over eight item tables, in this order:
	/// weapons, equipment, power-up stones, special props, luck charms, functional props, urber
	/// stones and gem stones. Items are created in that order. Each accepted row becomes a copy of
	/// Copygo carrying its name, icon, prices, pay currency and a StorageItem filled from the row.
	/// The finished list is then cached under Type, and action, if given, is called with true.
	/// </summary>
	void Load(string method,Action<bool> action) {
		// Collects every item created in this call; it becomes the tab's cache at the end.
		List<ProductController>	_pController	= new List<ProductController>();
		for (int i = 0; i < GetInfosFromWebServer.weapon.Count; ++i)  {
			Weapon currentItem = GetInfosFromWebServer.weapon[i];
			// The shell price argument maps a missing value to 0 by parsing "0", so a weapon
			// without a shell price never passes the Convert test. BuyAble.Value requires the flag
			// to be present.
			if (SelectedType(method, "weapon", currentItem.BuyAble.Value, (int)currentItem.Recommend, int.Parse(currentItem.ShellPrice.HasValue ? currentItem.ShellPrice.ToString() : "0"))) {
				int GoldPrice = 0;
                int DiamondPrice = 0;
                int ShellPrice = 0;
				// Casting a nullable to int throws when it has no value, so every accepted row
				// needs its gold, diamond and shell prices present. The zero initialisers above
				// are always overwritten.
				GoldPrice = (int)currentItem.GoldPrice;
                DiamondPrice = (int)currentItem.DiamondPrice;
                ShellPrice = (int)currentItem.ShellPrice;
				GameObject go = Manager.CreateGameObject (Copygo,ThisGrid);
				// Placed at the origin; the grid's repositioning decides the real position.
				go.transform.localPosition = new Vector3(0,0,0);
				UIDragPanelContents panelContents = go.GetComponent<UIDragPanelContents>();
                // Linking the item to the UIDraggablePanel on the grid's parent lets a drag that
                // starts on an item scroll the panel.
                panelContents.draggablePanel = ThisGrid.transform.parent.GetComponent<UIDraggablePanel>();
				ProductController productController = go.GetComponent<ProductController>();
				productController.ID = currentItem.ID;
				productController.Name = currentItem.WeaponName;
				productController.FlagType = "Weapon";
				productController.IcoName = currentItem.IconName;
				// Looks up the row's colour entry by AllItemColorID and uses only the first match.
				// If there is no match, color keeps whatever the copied item already had.
				IEnumerable<AllItemColor> wi_c = GetInfosFromWebServer.allItemColor.Where(p => p.ID == currentItem.AllItemColorID);
				foreach (AllItemColor nei in wi_c){
					// The tint is stored as three '&'-separated byte values. For example,
					// "255&128&0" becomes Color32(255,128,0,255), with alpha forced to 255. A part
					// outside 0 to 255, or fewer than three parts, throws.
					string[] icbcTint = nei.IconBackGroundColorTint.ToString().Split('&');
					productController.color = new Color32(byte.Parse(icbcTint[0]), byte.Parse(icbcTint[1]), byte.Parse(icbcTint[2]),255);
					break;
				}
				productController.price.Gold = GoldPrice;
				productController.price.Diamond = DiamondPrice;
				productController.price.Shell = ShellPrice;
				// Chooses the currency used for buying. On the Convert tab, a non-empty, non-zero
				// shell price selects Shell. On other tabs diamond wins over gold, so a row priced
				// 20 diamonds and 500 gold sells for diamonds. A null nullable prints as an empty
				// string, which is why both empty and "0" count as no price. If no branch matches,
				// BuyType keeps the copied value.
				if (method == "Convert" && currentItem.ShellPrice.ToString() != string.Empty && currentItem.ShellPrice.ToString() != "0") {
				    productController.BuyType = BuyType.Shell;
				} else if (method != "Convert") {
				    if (currentItem.DiamondPrice.ToString() != string.Empty && currentItem.DiamondPrice.ToString() != "0") {
				        productController.BuyType = BuyType.Diamand;
				    } else if (currentItem.GoldPrice.ToString() != string.Empty && currentItem.GoldPrice.ToString() != "0") {
				        productController.BuyType = BuyType.Gold;
				    }
				}
				// Each item gets its own StorageItem marked as coming from the shop. The stats go
				// through ToString and then Parse, so each must be present and hold a number of
				// the target type.
				productController._StorageItem = new StorageItem();
				productController._StorageItem.Source = "shop";
				productController._StorageItem.unlockLevel = (int)currentItem.UnLockLevel;
				productController._StorageItem.colorID = currentItem.AllItemColorID;
				// W_E_Type keeps the raw weapon sub-type number that the Weapon tab filter
				// compares against; eType is EquipmentType.Weapon for every weapon.
				productController._StorageItem.W_E_Type = (int)currentItem.WeaponType;
				productController._StorageItem.eType = EquipmentType.Weapon;
				productController._StorageItem.storagType = StorageType.Weapon;
				productController._StorageItem.name = productController.Name;
				productController._StorageItem.Description = currentItem.Description.ToString();
				productController._StorageItem.Dexterity = int.Parse(currentItem.Dexterity.ToString());
				productController._StorageItem.EffectiveTime = int.Parse(currentItem.EffectiveTime.ToString());
				productController._StorageItem.Luck = int.Parse(currentItem.Luck.ToString());
				productController._StorageItem.Meltable = int.Parse(currentItem.Meltable.ToString());
				productController._StorageItem.PowerUpAble = int.Parse(currentItem.PowerUpAble.ToString());
				productController._StorageItem.Strength = int.Parse(currentItem.Strength.ToString());
				productController._StorageItem.Vitality = int.Parse(currentItem.Vitality.ToString());
				productController._StorageItem.Damage = float.Parse(currentItem.Damage.ToString());
				productController._StorageItem.ID_type = currentItem.ID;
				_pController.Add(productController);
				// Records each weapon sub-type once, in first-seen order. Weapons of types 2, 1, 2
				// leave the list as [2, 1].
				WeaponType weaponType = (WeaponType)currentItem.WeaponType;
				if (!weaponTypes.Contains(weaponType)) {
				    weaponTypes.Add(weaponType);
				}
			}
		}
		for (int i = 0; i < GetInfosFromWebServer.equipment.Count; ++i) {
			Equipment currentItem = GetInfosFromWebServer.equipment[i];
			// Same flow as the weapon loop, but prices and most stats are read through .Value, so
			// each must be present for an accepted row.
			if (SelectedType(method,"equipment", currentItem.BuyAble.Value, (int)currentItem.Recommend, int.Parse(currentItem.ShellPrice.HasValue ? currentItem.ShellPrice.ToString() : "0"))) {
				int GoldPrice = 0;
                int DiamondPrice = 0;
                int ShellPrice = 0;
                GoldPrice = (int)currentItem.GoldPrice.Value;
                DiamondPrice = (int)currentItem.DiamondPrice.Value;
                ShellPrice = (int)currentItem.ShellPrice.Value;
				GameObject go = Manager.CreateGameObject(Copygo,ThisGrid);
				go.transform.localPosition = new Vector3(0,0,0);
				UIDragPanelContents panelContents = go.GetComponent<UIDragPanelContents>();
				panelContents.draggablePanel = ThisGrid.transform.parent.GetComponent<UIDraggablePanel>();
				ProductController productController = go.GetComponent<ProductController>();
				productController.ID = currentItem.ID;
				productController.Name = currentItem.EquipName;
				productController.FlagType = "Equipment";
				productController.IcoName = currentItem.IconName;
				IEnumerable<AllItemColor> ei_c = GetInfosFromWebServer.allItemColor.Where(p => p.ID == currentItem.AllItemColorID);
				foreach(AllItemColor nei in ei_c){
					string[] icbcTint = nei.IconBackGroundColorTint.ToString().Split('&');
					productController.color = new Color32(byte.Parse(icbcTint[0]), byte.Parse(icbcTint[1]), byte.Parse(icbcTint[2]),255);
					break;
				}
				productController.price.Gold = GoldPrice;
				productController.price.Diamond = DiamondPrice;
				productController.price.Shell = ShellPrice;
				if (method == "Convert" && currentItem.ShellPrice.ToString() != string.Empty && currentItem.ShellPrice.ToString() != "0") {
						productController.BuyType = BuyType.Shell;
				} else if (method != "Convert") {
				    if (currentItem.DiamondPrice.ToString() != string.Empty && currentItem.DiamondPrice.ToString() != "0") {
				        productController.BuyType = BuyType.Diamand;
				    } else if (currentItem.GoldPrice.ToString() != string.Empty && currentItem.GoldPrice.ToString() != "0") {
				        productController.BuyType = BuyType.Gold;
				    }
				}
				productController._StorageItem = new StorageItem();
				productController._StorageItem.Source = "shop";
				productController._StorageItem.unlockLevel = (int)currentItem.UnLockLevel.Value;
				productController._StorageItem.colorID = currentItem.AllItemColorID.Value;
				// W_E_Type and eType both come from the same EquipmentType number. eType is the
				// field the Equip tab filter in Show compares. Enum.ToObject accepts a number that
				// has no named member without throwing.
				productController._StorageItem.W_E_Type = (int)currentItem.EquipmentType.Value;
				productController._StorageItem.eType = (EquipmentType)Enum.ToObject(typeof(EquipmentType),int.Parse(currentItem.EquipmentType.ToString()));
				productController._StorageItem.storagType = StorageType.Equipment;
				productController._StorageItem.name = productController.Name;
				productController._StorageItem.Description = currentItem.Description.ToString();
				productController._StorageItem.Dexterity = int.Parse(currentItem.Dexterity.ToString());
				productController._StorageItem.EffectiveTime = int.Parse(currentItem.EffectiveTime.ToString());
				productController._StorageItem.Luck = int.Parse(currentItem.Luck.ToString());
				productController._StorageItem.Meltable = int.Parse(currentItem.Meltable.ToString());
				productController._StorageItem.PowerUpAble = int.Parse(currentItem.PowerUpAble.ToString());
				productController._StorageItem.Strength = int.Parse(currentItem.Strength.ToString());
				productController._StorageItem.Vitality = int.Parse(currentItem.Vitality.ToString());
				productController._StorageItem.Defence = float.Parse(currentItem.Defense.ToString());
				productController._StorageItem.ID_type = currentItem.ID;
				_pController.Add(productController);
				// Records each equipment sub-type once, the same way weaponTypes is filled above.
				EquipmentType equipType = (EquipmentType)currentItem.EquipmentType.Value;
				if (!equipTypes.Contains(equipType)) {
				    equipTypes.Add(equipType);
				}
			}
		}
		// Power-up stones start the six tables that are neither weapons nor equipment. Every
		// buyable row from these tables lands on the Prop tab.
		for (int i = 0; i < GetInfosFromWebServer.powerUpStone.Count; ++i)  {
			PowerUpStone currentItem = GetInfosFromWebServer.powerUpStone[i];
			// These tables store BuyAble as text, so it is parsed here; a non-numeric value throws
			// and stops the whole load.
			if (SelectedType(method, "powerUpStone", int.Parse(currentItem.BuyAble), (int)currentItem.Recommend, int.Parse(currentItem.ShellPrice.HasValue ? currentItem.ShellPrice.ToString() : "0"))) {
				int GoldPrice = 0;
                int DiamondPrice = 0;
                int ShellPrice = 0;
                GoldPrice = (int)currentItem.GoldPrice.Value;
                DiamondPrice = (int)currentItem.DiamondPrice.Value;
                ShellPrice = (int)currentItem.ShellPrice.Value;
				GameObject go = Manager.CreateGameObject(Copygo,ThisGrid);
				go.transform.localPosition = new Vector3(0,0,0);
				UIDragPanelContents panelContents = go.GetComponent<UIDragPanelContents>();
				panelContents.draggablePanel = ThisGrid.transform.parent.GetComponent<UIDraggablePanel>();
				ProductController productController = go.GetComponent<ProductController>();
				productController.ID = currentItem.ID;
				productController.Name = currentItem.Name;
				productController.FlagType = "PowerUpStone";
				productController.IcoName = currentItem.IconName;
				productController.price.Gold = GoldPrice;
				productController.price.Diamond = DiamondPrice;
				productController.price.Shell = ShellPrice;
				if (method == "Convert" && currentItem.ShellPrice.ToString() != string.Empty && currentItem.ShellPrice.ToString() != "0") {
				    productController.BuyType = BuyType.Shell;
				} else if (method != "Convert") {
				    if (currentItem.DiamondPrice.ToString() != string.Empty && currentItem.DiamondPrice.ToString() != "0") {
				        productController.BuyType = BuyType.Diamand;
				    } else if (currentItem.GoldPrice.ToString() != string.Empty && currentItem.GoldPrice.ToString() != "0") {
				        productController.BuyType = BuyType.Gold;
				    }
				}
				productController._StorageItem = new StorageItem();
				productController._StorageItem.Source = "shop";
				// Power-up stones get no colour and no combat stats. Only the shop fields, the
				// meltable and power-up flags and the description are filled.
				productController._StorageItem.storagType = StorageType.PowerUpStone;
				productController._StorageItem.name = productController.Name;
				productController._StorageItem.Meltable = int.Parse(currentItem.Meltable.ToString());
				productController._StorageItem.PowerUpAble = int.Parse(currentItem.PowerUpAble.ToString());
				productController._StorageItem.Description = currentItem.Description.ToString();
				productController._StorageItem.ID_type = currentItem.ID;
				_pController.Add(productController);
			}
		}
		// Special props, luck charms and functional props follow the power-up stone pattern. They
		// differ only in the name field and the storage type they are given.
		for (int i = 0; i < GetInfosFromWebServer.specialProps.Count; ++i) {
			SpecialProps currentItem = GetInfosFromWebServer.specialProps[i];
			if (SelectedType(method, "specialProps", int.Parse(currentItem.BuyAble), (int)currentItem.Recommend, int.Parse(currentItem.ShellPrice.HasValue ? currentItem.ShellPrice.ToString() : "0"))) {
				int GoldPrice = 0;
                int DiamondPrice = 0;
                int ShellPrice = 0;
                GoldPrice = (int)currentItem.GoldPrice.Value;
                DiamondPrice = (int)currentItem.DiamondPrice.Value;
                ShellPrice = (int)currentItem.ShellPrice.Value;
				GameObject go = Manager.CreateGameObject(Copygo,ThisGrid);
				go.transform.localPosition = new Vector3(0,0,0);
				UIDragPanelContents panelContents = go.GetComponent<UIDragPanelContents>();
				panelContents.draggablePanel = ThisGrid.transform.parent.GetComponent<UIDraggablePanel>();
				ProductController productController = go.GetComponent<ProductController>();
				productController.ID = currentItem.ID;
				productController.Name = currentItem.SpecialPropsName;
				productController.IcoName = currentItem.IconName;
				productController.FlagType = "SpecialProps";
				productController.price.Gold = GoldPrice;
				productController.price.Diamond = DiamondPrice;
				productController.price.Shell = ShellPrice;
				if (method == "Convert" && currentItem.ShellPrice.ToString() != string.Empty && currentItem.ShellPrice.ToString() != "0") {
				    productController.BuyType = BuyType.Shell;
				} else if (method != "Convert") {
				    if (currentItem.DiamondPrice.ToString() != string.Empty && currentItem.DiamondPrice.ToString() != "0") {
				        productController.BuyType = BuyType.Diamand;
				    } else if (currentItem.GoldPrice.ToString() != string.Empty && currentItem.GoldPrice.ToString() != "0") {
				        productController.BuyType = BuyType.Gold;
				    }
				}
				productController._StorageItem = new StorageItem();
				productController._StorageItem.Source = "shop";
				productController._StorageItem.storagType = StorageType.SpecialProps;
				productController._StorageItem.name = productController.Name;
				productController._StorageItem.Meltable = int.Parse(currentItem.Meltable.ToString());
				productController._StorageItem.PowerUpAble = int.Parse(currentItem.PowerUpAble.ToString());
				productController._StorageItem.Description = currentItem.Description;
				productController._StorageItem.ID_type = currentItem.ID;
				_pController.Add(productController);
			}
		}
		for (int i = 0; i < GetInfosFromWebServer.luckCharm.Count; ++i) {
			LuckCharm currentItem = GetInfosFromWebServer.luckCharm[i];
			if (SelectedType(method, "luckCharm", int.Parse(currentItem.BuyAble), (int)currentItem.Recommend,int.Parse(currentItem.ShellPrice.HasValue ? currentItem.ShellPrice.ToString() : "0"))) {
				int GoldPrice = 0;
                int DiamondPrice = 0;
                int ShellPrice = 0;
                GoldPrice = (int)currentItem.GoldPrice.Value;
                DiamondPrice = (int)currentItem.DiamondPrice.Value;
                ShellPrice = (int)currentItem.ShellPrice.Value;
				GameObject go = Manager.CreateGameObject(Copygo,ThisGrid);
				go.transform.localPosition = new Vector3(0,0,0);
				UIDragPanelContents panelContents = go.GetComponent<UIDragPanelContents>();
				panelContents.draggablePanel = ThisGrid.transform.parent.GetComponent<UIDraggablePanel>();
				ProductController productController = go.GetComponent<ProductController>();
				productController.ID = currentItem.ID;
				productController.Name = currentItem.LuckCharmName;
				productController.FlagType = "LuckCharm";
				productController.IcoName = currentItem.IconName;
				productController.price.Gold = GoldPrice;
				productController.price.Diamond = DiamondPrice;
				productController.price.Shell = ShellPrice;
				if (method == "Convert" && currentItem.ShellPrice.ToString() != string.Empty && currentItem.ShellPrice.ToString() != "0") {
				    productController.BuyType = BuyType.Shell;
				} else if (method != "Convert") {
				    if (currentItem.DiamondPrice.ToString() != string.Empty && currentItem.DiamondPrice.ToString() != "0") {
				        productController.BuyType = BuyType.Diamand;
				    } else if (currentItem.GoldPrice.ToString() != string.Empty && currentItem.GoldPrice.ToString() != "0") {
				        productController.BuyType = BuyType.Gold;
				    }
				}
				productController._StorageItem = new StorageItem();
				productController._StorageItem.Source = "shop";
				productController._StorageItem.storagType = StorageType.LuckCharm;
				productController._StorageItem.name = productController.Name;
				productController._StorageItem.Meltable = int.Parse(currentItem.Meltable.ToString());
				productController._StorageItem.PowerUpAble = int.Parse(currentItem.PowerUpAble.ToString());
				productController._StorageItem.Description = currentItem.Description.ToString();
				productController._StorageItem.ID_type = currentItem.ID;
				_pController.Add(productController);
			}
		}
		for (int i = 0; i < GetInfosFromWebServer.functionalProps.Count; ++i) {
			FunctionalProps currentItem = GetInfosFromWebServer.functionalProps[i];
			if (SelectedType(method, "functionalProps", int.Parse(currentItem.BuyAble), (int)currentItem.Recommend, int.Parse(currentItem.ShellPrice.HasValue ? currentItem.ShellPrice.ToString() : "0"))) {
				int GoldPrice = 0;
                int DiamondPrice = 0;
                int ShellPrice = 0;
                GoldPrice = (int)currentItem.GoldPrice.Value;
                DiamondPrice = (int)currentItem.DiamondPrice.Value;
                ShellPrice = (int)currentItem.ShellPrice.Value;
				GameObject go = Manager.CreateGameObject(Copygo,ThisGrid);
				go.transform.localPosition = new Vector3(0,0,0);
				UIDragPanelContents panelContents = go.GetComponent<UIDragPanelContents>();
				panelContents.draggablePanel = ThisGrid.transform.parent.GetComponent<UIDraggablePanel>();
				ProductController productController = go.GetComponent<ProductController>();
				productController.ID = currentItem.ID;
				productController.Name = currentItem.FunctionalPropsName;
				productController.FlagType = "FunctionalProps";
				productController.IcoName = currentItem.IconName;
				productController.price.Gold = GoldPrice;
				productController.price.Diamond = DiamondPrice;
				productController.price.Shell = ShellPrice;
				if (method == "Convert" && currentItem.ShellPrice.ToString() != string.Empty && currentItem.ShellPrice.ToString() != "0") {
				    productController.BuyType = BuyType.Shell;
				} else if (method != "Convert") {
				    if (currentItem.DiamondPrice.ToString() != string.Empty && currentItem.DiamondPrice.ToString() != "0") {
				        productController.BuyType = BuyType.Diamand;
				    } else if (currentItem.GoldPrice.ToString() != string.Empty && currentItem.GoldPrice.ToString() != "0") {
				        productController.BuyType = BuyType.Gold;
				    }
				}
				productController._StorageItem = new StorageItem();
				productController._StorageItem.Source = "shop";
				productController._StorageItem.storagType = StorageType.Property;
				productController._StorageItem.name = productController.Name;
				productController._StorageItem.Meltable = int.Parse(currentItem.Meltable.ToString());
				productController._StorageItem.PowerUpAble = int.Parse(currentItem.PowerUpAble.ToString());
				productController._StorageItem.Description = currentItem.Description.ToString();
				productController._StorageItem.ID_type = currentItem.ID;
				_pController.Add(productController);
			}
		}
		for (int i = 0; i < GetInfosFromWebServer.urberStone.Count; ++i) {
			UrberStone currentItem = GetInfosFromWebServer.urberStone[i];
			// Urber stones hold BuyAble as a number, so it is cast rather than parsed.
			if (SelectedType(method, "urberStone", (int)currentItem.BuyAble, (int)currentItem.Recommend, int.Parse(currentItem.ShellPrice.HasValue ? currentItem.ShellPrice.ToString() : "0"))) {
				int GoldPrice = 0;
                int DiamondPrice = 0;
                int ShellPrice = 0;
                GoldPrice = (int)currentItem.GoldPrice.Value;
                DiamondPrice = (int)currentItem.DiamondPrice.Value;
                ShellPrice = (int)currentItem.ShellPrice.Value;
				GameObject go = Manager.CreateGameObject(Copygo,ThisGrid);
				go.transform.localPosition = new Vector3(0,0,0);
				UIDragPanelContents panelContents = go.GetComponent<UIDragPanelContents>();
				panelContents.draggablePanel = ThisGrid.transform.parent.GetComponent<UIDraggablePanel>();
				ProductController productController = go.GetComponent<ProductController>();
				productController.ID = currentItem.ID;
				productController.Name = currentItem.UrberStoneName;
				productController.IcoName = currentItem.IconName;
				productController.FlagType = "UrberStone";
				productController.price.Gold = GoldPrice;
				productController.price.Diamond = DiamondPrice;
				productController.price.Shell = ShellPrice;
				if (method == "Convert" && currentItem.ToString() != string.Empty && currentItem.ShellPrice.ToString() != "0") {
				    productController.BuyType = BuyType.Shell;
				} else if (method != "Convert") {
				    if (currentItem.DiamondPrice.ToString() != string.Empty && currentItem.DiamondPrice.ToString() != "0") {
				        productController.BuyType = BuyType.Diamand;
				    } else if (currentItem.GoldPrice.ToString() != string.Empty && currentItem.GoldPrice.ToString() != "0") {
				        productController.BuyType = BuyType.Gold;
				    }
				}
				// Urber stones carry the fullest stat set of the stone tables, including critical,
				// drain, absorb and defence values. Each is read through .Value, so it must be
				// present. Meltable is set to 0 rather than read from the row.
				productController._StorageItem = new StorageItem();
				productController._StorageItem.Source = "shop";
				productController._StorageItem.storagType = StorageType.CombinSton;
				productController._StorageItem.name = productController.Name;
				productController._StorageItem.Meltable = 0;
				productController._StorageItem.PowerUpAble = int.Parse(currentItem.PowerUpAble.ToString());
				productController._StorageItem.Description = currentItem.Description.ToString();
				productController._StorageItem.smeltRate = float.Parse(currentItem.PowerUpAble.ToString());
				productController._StorageItem.Strength = (int)currentItem.Strength.Value;
				productController._StorageItem.Dexterity = (int)currentItem.Dexterity.Value;
				productController._StorageItem.Vitality =  (int)currentItem.Vitality.Value;
				productController._StorageItem.Luck = (int)currentItem.Luck.Value;//幸运
				productController._StorageItem.Damage = (int)currentItem.Damage.Value;//伤害
				productController._StorageItem.CriticalDamagePlus = (float)currentItem.CriticalDamagePlus.Value;
				productController._StorageItem.CriticalRatePlus = (float)currentItem.CriticalRatePlus.Value;
				productController._StorageItem.Drain = (float)currentItem.Drain.Value;
				productController._StorageItem.AbsorbsDamage =(float)currentItem.AbsorbsDamage.Value;
				productController._StorageItem.Defence = (float)currentItem.Defense.Value;
				productController._StorageItem.ID_type = currentItem.ID;
				_pController.Add(productController);
			}
		}
		for (int i = 0; i < GetInfosFromWebServer.gemStone.Count; ++i) {
			GemStone currentItem = GetInfosFromWebServer.gemStone[i];
			if (SelectedType(method, "gemStone", int.Parse(currentItem.BuyAble), (int)currentItem.Recommend, int.Parse(currentItem.ShellPrice.HasValue ? currentItem.ShellPrice.ToString() : "0"))) {
				int GoldPrice = 0;
				int DiamondPrice = 0;
                int ShellPrice = 0;
                GoldPrice = (int)currentItem.GoldPrice.Value;
                DiamondPrice = (int)currentItem.DiamondPrice.Value;
                ShellPrice = (int)currentItem.ShellPrice.Value;
				GameObject go = Manager.CreateGameObject(Copygo,ThisGrid);
				go.transform.localPosition = new Vector3(0,0,0);
				UIDragPanelContents panelContents = go.GetComponent<UIDragPanelContents>();
				panelContents.draggablePanel = ThisGrid.transform.parent.GetComponent<UIDraggablePanel>();
				ProductController productController = go.GetComponent<ProductController>();
				productController.ID = currentItem.ID;
				productController.Name = currentItem.GenStoneName;
				productController.IcoName = currentItem.IconName;
				// Gem stones are the only rows that also set TipsTxt, which is taken from their
				// description.
				productController.TipsTxt = currentItem.Description;
				productController.FlagType = "GemStone";
				productController.price.Gold = GoldPrice;
				productController.price.Diamond = DiamondPrice;
				productController.price.Shell = ShellPrice;
				if (method == "Convert" && currentItem.ShellPrice.ToString() != string.Empty && currentItem.ShellPrice.ToString() != "0") {
				    productController.BuyType = BuyType.Shell;
				} else if (method != "Convert") {
				    if (currentItem.DiamondPrice.ToString() != string.Empty && currentItem.DiamondPrice.ToString() != "0") {
				        productController.BuyType = BuyType.Diamand;
				    } else if (currentItem.GoldPrice.ToString() != string.Empty && currentItem.GoldPrice.ToString() != "0") {
				        productController.BuyType = BuyType.Gold;
				    }
				}
				productController._StorageItem = new StorageItem();
				productController._StorageItem.Source = "shop";
				productController._StorageItem.storagType = StorageType.Stone;
				productController._StorageItem.name = productController.Name;
				productController._StorageItem.Strength = currentItem.Strength.Value;
				productController._StorageItem.Dexterity = currentItem.Dexterity.Value;
				productController._StorageItem.Meltable = int.Parse(currentItem.Meltable.ToString());
				productController._StorageItem.Luck = int.Parse(currentItem.Luck.ToString());
				productController._StorageItem.PowerUpAble = int.Parse(currentItem.PowerUpAble.ToString());
				productController._StorageItem.Description = currentItem.Description.ToString();
				productController._StorageItem.Vitality = int.Parse(currentItem.Vitality.ToString());
				productController._StorageItem.ID_type = currentItem.ID;
				_pController.Add(productController);
			}
		}
		// Asks NGUI to lay out the current grid on its next update, now that all items exist.
		grid.repositionNow = true;
		RecommendGrid.SetActive(true);
		EquipGrid.SetActiveRecursively(false);
		PropGrid.SetActiveRecursively(false);
		ConvertGrid.SetActiveRecursively(false);	
		WeaponGrid.SetActiveRecursively(false);
		// Stores the new list in the cache for the tab Show recorded in Type. From then on, Show
		// skips Load for that tab, and for Equip and Weapon it filters this list instead.
		switch(Type) {
			case SelectType.Rommend:
			RommendList = _pController;
			break;
			case SelectType.Prop:
			PropList = _pController;
			break;
			case SelectType.Equip:
			EquipList = _pController;
			break;
			case SelectType.Weapon:
			WeaponList = _pController;
			break;
			case SelectType.Convert:
			ConvertList = _pController;
			break;
		}
		// The callback always receives true. It is reached only if every parse above succeeded.
		if(action!=null)
			action(true);


	}
}
