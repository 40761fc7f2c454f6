// The store's scenes as the editor holds them: "StoreScene" (the game tables' products on their tabs, the cart, the
// count dialog) and "VIPScene" (the VIP packages and their help); and the shared UI's pay panel, with the one pack of
// diamonds it sells, and the cursor an item's icon flies on.
using UnityEngine;

public static partial class Scenes
{
	// Part of the shared UI.
	static void PayPanel(Transform ui)
	{
		var pay = Script<PayPanelController>(ui, "PayPanel", p =>
		{
			p.gameObject.AddComponent<UIPanel>().enabled = false;
			var pack = Row(p.transform, "Pack").AddComponent<PayItem>();
			pack.ID = 10001;
			pack.RMB = 6;
			pack.DiamondMount = 60;
			pack.GetComponentInChildren<UILabel>().text = "60钻石";
			p.btn_Pay = Button(p.transform, "Pay");
		});
		pay.transform.localPosition = new Vector3(0, 800, -200);
		var cursor = Obj("Cursor_DontDestroy", ui);
		cursor.AddComponent<ItemCursor>().icon = Part<UISprite>(cursor.transform, "Icon");
	}

	// An item's icon: the collider, the colour behind and the picture.
	static void Icon(Transform parent)
	{
		var ico = Obj("Ico", parent);
		ico.AddComponent<BoxCollider>();
		Part<UISlicedSprite>(ico.transform, "IcoBack");
		Part<UIFilledSprite>(ico.transform, "Ico");
	}

	// A tab's grid in its scrolling panel.
	static GameObject TabGrid(Transform parent, string name)
	{
		var panel = Obj(name + "Panel", parent);
		panel.AddComponent<UIPanel>();
		panel.AddComponent<UIDraggablePanel>();
		return Part<UIGrid>(panel.transform, name + "Grid").gameObject;
	}

	static void StoreScene()
	{
		var ui = UIRoot();
		Script<CannotClick>(ui, "CannotClick", c => c.collider = Button(c.transform, "Collider"));

		// The cart, its line template and the count dialog.
		var cart = Obj("Cart", ui).AddComponent<CartController>();
		var items = Obj("Items", cart.transform);
		items.AddComponent<UIPanel>();
		cart.Grid = Part<UIGrid>(items.transform, "Grid").gameObject;
		cart.BuyBut = Button(cart.transform, "Buy");
		cart.Money1 = Part<UILabel>(cart.transform, "Gold").gameObject;
		cart.Money2 = Part<UILabel>(cart.transform, "Diamond").gameObject;
		cart.Money3 = Part<UILabel>(cart.transform, "Shell").gameObject;
		var line = Obj("CartItem", cart.transform).AddComponent<CartItem>();
		Icon(line.transform);
		Part<UILabel>(line.transform, "Label");
		line.button = Button(line.transform, "Delete");
		line.Cartgo = cart.gameObject;
		cart.CopyGo = line.gameObject;

		var dialog = Obj("CartDialog", ui).AddComponent<CartDialogController>();
		dialog.Cartgo = cart.gameObject;
		dialog.OK = Button(dialog.transform, "OK");
		dialog.Cancel = Button(dialog.transform, "Cancel");
		dialog.Slider = Slider(dialog.transform, "Slider").gameObject;
		dialog.Ico = Part<UIFilledSprite>(dialog.transform, "Ico").gameObject;
		Part<UILabel>(dialog.transform, "Count");
		Part<UILabel>(dialog.transform, "Label");
		Part<UIFilledSprite>(dialog.transform, "MoneyIco");
		dialog.transform.localPosition = new Vector3(0, 500, 0);

		// The products' tabs and the cell template each product is cloned from.
		var products = Script<ProductsController>(ui, "Products", p =>
		{
			p.RecommendGrid = TabGrid(p.transform, "Recommend");
			p.PropGrid = TabGrid(p.transform, "Prop");
			p.EquipGrid = TabGrid(p.transform, "Equip");
			p.WeaponGrid = TabGrid(p.transform, "Weapon");
			p.ConvertGrid = TabGrid(p.transform, "Convert");
			p.wGrid = p.WeaponGrid.GetComponent<UIGrid>();
			p.scrollBar = Part<UIScrollBar>(p.transform, "ScrollBar");
			var cell = Obj("Product", p.transform).AddComponent<ProductController>();
			cell.gameObject.AddComponent<UIDragPanelContents>();
			Icon(cell.transform);
			Part<UILabel>(cell.transform, "Label");
			Part<UILabel>(cell.transform, "Name");
			Part<UISlicedSprite>(cell.transform, "MoneyIco");
			cell.Button = Button(cell.transform, "Button");
			cell.Cartgo = cart.gameObject;
			cell.CartDialoggo = dialog.gameObject;
			p.Copygo = cell.gameObject;
		});
		cart.StoreGO = Script<StoreController>(ui, "Store", s =>
		{
			s.Cartgo = cart.gameObject;
			s.Productgo = products.gameObject;
			s.RecommendGrid = products.RecommendGrid;
			s.PropGrid = products.PropGrid;
			s.EquipGrid = products.EquipGrid;
			s.WeaponGrid = products.WeaponGrid;
			s.ConvertGrid = products.ConvertGrid;
			s.Money1GO = Part<UILabel>(s.transform, "Gold").gameObject;
			s.Money2GO = Part<UILabel>(s.transform, "Diamond").gameObject;
			s.Money3GO = Part<UILabel>(s.transform, "Shell").gameObject;
		}).gameObject;

		// The tab buttons, and the list of weapon or equipment kinds the weapon and equipment tabs open.
		Script<CartMenusController>(ui, "Menus", m =>
		{
			m.ProductsGo = products.gameObject;
			m.productsController = products;
			m.RecommendButton = Tab(m.transform, "Recommend");
			m.PropButton = Tab(m.transform, "Prop");
			m.EquipButton = Tab(m.transform, "Equip");
			m.WeaponButton = Tab(m.transform, "Weapon");
			m.ConvertButton = Tab(m.transform, "Convert");
			m.RecommendGrid = products.RecommendGrid;
			m.PropGrid = products.PropGrid;
			m.EquipGrid = products.EquipGrid;
			m.WeaponGrid = products.WeaponGrid;
			m.ConverGrid = products.ConvertGrid;
			m.varietyGO = Obj("Kinds", m.transform);
			m.typeDragPanel = Part<UIPanel>(m.varietyGO.transform, "Panel");
			m.typeUIGrid = Part<UIGrid>(m.typeDragPanel.transform, "Grid");
			m.varietyScrollBar = Part<UIScrollBar>(m.varietyGO.transform, "ScrollBar");
			var kind = Obj("Kind", null);
			kind.AddComponent<BoxCollider>();
			var row = kind.AddComponent<GoodType>();
			row.typeName = Part<UILabel>(kind.transform, "Label");
			row.mRadioButton = kind.AddComponent<UICheckbox>();
			m.prefabGoodType = UnityHost.Prefab(kind);
		});
	}

	static void VIPScene()
	{
		var ui = UIRoot();
		var help = Script<VIPHelpController>(ui, "Help", h => h.btn_Help = Button(ui, "HelpButton"));
		Script<CannotClick>(ui, "CannotClick", c =>
		{
			c.collider = Button(c.transform, "Collider");
			c.helpPanel = help.gameObject;
		});
		Script<VIPSceneController>(ui, "VIP", v =>
		{
			v.bagV1 = Button(v.transform, "bagV1");
			v.bagV2 = Button(v.transform, "bagV2");
			v.bagV3 = Button(v.transform, "bagV3");
			v.btn_Exchange = Button(v.transform, "Exchange");
			var slider = Part<UISlider>(v.transform, "vipExpSlider");
			slider.gameObject.AddComponent<ExpSlider>().exp = slider;
			v.vipExpSlider = slider;
			v.infoTable = Part<UITable>(v.transform, "infoTable");
			// A reward of a package: its icon and how many.
			var thing = Obj("SimpleThing", null).AddComponent<SimpleThing>();
			thing.icon = Part<UISprite>(thing.transform, "Icon");
			thing.mount = Part<UILabel>(thing.transform, "Mount");
			v.simpleThingPrefab = UnityHost.Prefab(thing.gameObject);
		});
	}
}
