// The smithy's scene as the editor holds it: "SmithyScene" with SmithyController, the bag's equipment and stone grids,
// the four function tabs and their panels (intensify: four power-up stones, a luck charm and the gear; inlay,
// InlayController: six gem sockets and the gear; compose, ComposeController: the combine water, the urber stone and the
// gear; smelt, SmeltController: four like items and the outcome), the money panel, the help, the count panel, the
// effects and the success or failure tips, and the quick-buy panel.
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

	// A smithy panel's storage: its slots, Intensify_Button1 on, take these kinds.
	static Storage WorkGrid(GameObject panel, params ItemType[] kinds)
	{
		var storage = panel.AddComponent<Storage>();
		storage.maxItemCount = kinds.Length;
		storage.solts = new List<StorageSlot>();
		foreach (var type in kinds)
		{
			var ss = Slot(panel.transform, "Intensify_Button" + (storage.solts.Count + 1), type);
			ss.storage = storage;
			ss.number = storage.solts.Count;
			storage.solts.Add(ss);
		}
		return storage;
	}

	static void SmithyScene()
	{
		var ui = UIRoot();
		var slot = UnityHost.Prefab(Slot(null, "Slot", ItemType.Equip).gameObject);
		var help = Script<SmithyHelpController>(ui, "Help", h => h.btn_Help = Button(ui, "HelpButton"));
		Script<CannotClick>(ui, "CannotClick", c =>
		{
			c.collider = Button(c.transform, "Collider");
			c.helpPanel = help.gameObject;
		});
		UICheckbox intensifyTab = null;
		Script<SmithyController>(ui, "Smithy", s =>
		{
			s.weaponStorage = BagGrid(s.transform, "EquipmentGrid", slot);
			s.stoneStorage = BagGrid(s.transform, "StoneGrid", slot);
			s.weaponStorage.targetStorageStill = s.stoneStorage.targetStorageStill = true;
			s.panelIntensify = Obj("IntensifyPanel", s.transform);
			s.storage_Intensify = WorkGrid(s.panelIntensify, ItemType.PowerUpStone, ItemType.PowerUpStone, ItemType.PowerUpStone,
				ItemType.PowerUpStone, ItemType.LuckCharm, ItemType.Equip);
			// The gem sockets are shut till a piece of gear shows its holes; a click on one picks it.
			var inlay = Script<InlayController>(s.transform, "InlayPanel", c =>
			{
				c.storage = WorkGrid(c.gameObject, ItemType.GemStone, ItemType.GemStone, ItemType.GemStone, ItemType.GemStone,
					ItemType.GemStone, ItemType.GemStone, ItemType.Equip);
				c.midSolt = 6;
				for (int i = 0; i < 6; i++)
				{
					var socket = c.storage.solts[i].gameObject.AddComponent<MCheckBox>();
					socket.radioButtonRoot = c.transform;
					typeof(InlayController).GetField("checkBox" + i).SetValue(c, socket);
					c.storage.solts[i].isActive = false;
				}
				c.button = Button(c.transform, "Button").AddComponent<UIButton>();
			});
			s.panelInlay = inlay.gameObject;
			s.storage_Inlay = inlay.storage;
			var compose = Script<ComposeController>(s.transform, "ComposePanel", c =>
			{
				WorkGrid(c.gameObject, ItemType.CombinWater, ItemType.CombinSton, ItemType.Equip);
				c.button = Button(c.transform, "Button").AddComponent<UIButton>();
				c.button.gameObject.AddComponent<UIButtonSound>();
				c.checkbox0 = Obj("checkbox0", c.transform).AddComponent<MCheckBox>();
				c.checkbox1 = Obj("checkbox1", c.transform).AddComponent<MCheckBox>();
				c.checkbox2 = Obj("checkbox2", c.transform).AddComponent<MCheckBox>();
				c.quickBuyButton = Button(c.transform, "QuickBuy");
			});
			s.panelCompose = compose.gameObject;
			s.storage_Compose = compose.GetComponent<Storage>();
			// The smelt's outcome slot takes no item from the bag.
			var smelt = Script<SmeltController>(s.transform, "SmeltPanel", c =>
			{
				WorkGrid(c.gameObject, ItemType.All, ItemType.All, ItemType.All, ItemType.All, ItemType.Other);
				c.button = Button(c.transform, "Button").AddComponent<UIButton>();
				c.button.gameObject.AddComponent<UIButtonSound>();
			});
			s.panelSmelt = smelt.gameObject;
			s.storage_Smelt = smelt.GetComponent<Storage>();
			// The tabs, made after the controller so that their first state reaches its handlers.
			intensifyTab = s.checkboxIntensify = RadioTab(s.transform, "Intensify", true);
			s.checkboxInlay = RadioTab(s.transform, "Inlay", false);
			s.checkboxCompose = RadioTab(s.transform, "Compose", false);
			s.checkboxSmelt = RadioTab(s.transform, "Smelt", false);
			s.draggabel_Equipment = s.weaponStorage.gameObject.AddComponent<UIDraggablePanel>();
			s.draggabel_Stone = s.stoneStorage.gameObject.AddComponent<UIDraggablePanel>();
			// The tutorial's hooks: the intensify panel's button, the smelt and inlay tabs.
			Script<TutorialsSmithyScene>(ui, "TutorialsSmithyScene", t =>
			{
				t.GO2 = Button(s.panelIntensify.transform, "Button");
				t.GO3 = s.checkboxSmelt.gameObject;
				t.GO4 = s.checkboxInlay.gameObject;
			});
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
			p.intensifyCheckBox = intensifyTab;
		});
		var count = Script<CountPanelController>(ui, "CountPanel", c =>
		{
			c.slider = Slider(c.transform, "slider");
			c.button_ok = Button(c.transform, "OK");
			c.button_cancel = Button(c.transform, "Cancel");
		});
		count.transform.localPosition = new Vector3(0, -1000, 0);
		// The effects a panel's slots show while the server works and after (the prefabs' names are what HideEffect
		// looks for), and the tips of success and failure.
		Script<SmithyEffectController>(ui, "Effects", e =>
		{
			e.effect_Success = UnityHost.Prefab(Obj("Smith_Success", null));
			e.effect_Fail = UnityHost.Prefab(Obj("Smith_Fail", null));
			e.effect_Wait_Stone = UnityHost.Prefab(Obj("Smith_wait_01", null));
			e.effect_Wait_Equip = UnityHost.Prefab(Obj("Smith_wait_02", null));
			e.noColorCollider = Button(e.transform, "NoColorCollider");
			e.noColorCollider.SetActive(false);
		});
		Script<SmithyTipsController>(ui, "SmithyTips");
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
