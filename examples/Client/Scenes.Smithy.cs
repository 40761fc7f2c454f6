// The smithy's scene as the editor holds it, so far as its compose tab's quick buy reaches: "SmithyScene" with
// SmithyController and the bag's equipment and stone grids, the money panel, the compose tab (ComposeController on its
// three slots: the combine water, the urber stone, the gear) and the quick-buy panel.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// A grid of the bag, of slots cloned from the slot prefab.
	static Storage BagGrid(Transform parent, string name, GameObject slot)
	{
		var storage = Obj(name, parent).AddComponent<Storage>();
		storage.isAuto = true;
		storage.soltPrefeb = slot;
		storage.solts = new List<StorageSlot>();
		storage.soltParent = Part<UIGrid>(storage.transform, "Grid");
		return storage;
	}

	static StorageSlot Slot(Transform parent, string name, ItemType type)
	{
		var slot = Script<StorageSlot>(parent, name, s => s.soltType = type);
		slot.gameObject.AddComponent<BoxCollider>();
		return slot;
	}

	static void SmithyScene()
	{
		var ui = UIRoot();
		var slot = UnityHost.Prefab(Slot(null, "Slot", ItemType.Equip).gameObject);
		Script<SmithyController>(ui, "Smithy", s =>
		{
			s.weaponStorage = BagGrid(s.transform, "EquipmentGrid", slot);
			s.stoneStorage = BagGrid(s.transform, "StoneGrid", slot);
			var compose = Script<ComposeController>(s.transform, "ComposePanel", c =>
			{
				var storage = c.gameObject.AddComponent<Storage>();
				storage.maxItemCount = 3;
				storage.solts = new List<StorageSlot>();
				foreach (var type in new[] { ItemType.CombinWater, ItemType.CombinSton, ItemType.Equip })
				{
					var ss = Slot(c.transform, "Intensify_Button" + (storage.solts.Count + 1), type);
					ss.storage = storage;
					ss.number = storage.solts.Count;
					storage.solts.Add(ss);
				}
				c.button = Button(c.transform, "Button").AddComponent<UIButton>();
				c.button.gameObject.AddComponent<UIButtonSound>();
				c.checkbox0 = Obj("checkbox0", c.transform).AddComponent<MCheckBox>();
				c.checkbox1 = Obj("checkbox1", c.transform).AddComponent<MCheckBox>();
				c.checkbox2 = Obj("checkbox2", c.transform).AddComponent<MCheckBox>();
				c.quickBuyButton = Button(c.transform, "QuickBuy");
			});
			s.panelCompose = compose.gameObject;
			s.storage_Compose = compose.GetComponent<Storage>();
			// The compose tab, made after the controller so that its first state reaches the controller's handler.
			var tab = Tab(s.transform, "Compose").AddComponent<UICheckbox>();
			tab.startsChecked = false;
			s.checkboxCompose = tab;
		});
		Script<SmithyPanelController>(ui, "SmithyPanel", p =>
		{
			var money = Obj("Money", p.transform);
			Part<UILabel>(money.transform, "Gold");
			Part<UILabel>(money.transform, "Diamond");
			Part<UILabel>(money.transform, "Shell");
			p.listShow = new List<GameObject> { money };
			p.listHide = new List<GameObject>();
			p.panels = new List<UIPanel>();
			p.dragPanels = new List<UIDraggablePanel>();
		});
		var fast = Script<FastCartController>(ui, "FastCart", f =>
		{
			f.OK = Button(f.transform, "OK");
			f.Cancel = Button(f.transform, "Cancel");
			f.GIco1 = Button(f.transform, "GIco1");
			Part<UISprite>(f.GIco1.transform, "SpriteSelect");
			f.GIco2 = Button(f.transform, "GIco2");
			Part<UISprite>(f.GIco2.transform, "SpriteSelect");
		});
		fast.transform.localPosition = new Vector3(0, 800, 0);
	}
}
