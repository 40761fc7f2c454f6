// The bag's scene as the editor holds it: "BackPack" with BackpackController (the wear grid, one slot a kind of gear,
// the bag's grid with its equipment and stone tabs, the avatar's place, the stats, the money, the status icons and the
// exp bar) and the timers' displays (the energy bar, the double exp and the extra mobility left); and the shared UI's
// item tips (sell and renew) with the count dialog of a sale, and the wear grid of the other player's card.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// The gear each slot of a wear grid takes, in the order of ItemsInfo's worn list.
	static readonly EquipmentType[] wearKinds =
	{
		EquipmentType.HelMet, EquipmentType.HandGuard, EquipmentType.Ring, EquipmentType.Ring, EquipmentType.Cloth, EquipmentType.Shoes,
		EquipmentType.Necklace, EquipmentType.Ornament, EquipmentType.Weapon, EquipmentType.SecondWeapon, EquipmentType.Fashion, EquipmentType.WeddingRing,
	};

	// The slots of the worn gear, named after their kind (the second ring's is Ring#2).
	static Storage WearGrid(Transform parent)
	{
		var storage = Obj("Wear", parent).AddComponent<Storage>();
		storage.maxItemCount = wearKinds.Length;
		storage.targetStorageStill = true;
		storage.solts = new List<StorageSlot>();
		foreach (var kind in wearKinds)
		{
			var slot = Slot(storage.transform, kind.ToString(), ItemType.Equip);
			slot.eType = kind;
			slot.storage = storage;
			slot.number = storage.solts.Count;
			storage.solts.Add(slot);
		}
		return storage;
	}

	// Part of the shared UI: the tips of a clicked item, its sections' labels, its gem and urber stone icons, the sell
	// and renew buttons (Main8/ButtomS, Main8/ButtomX); and the count dialog that sells part of a stack.
	static void ItemTips(Transform ui)
	{
		Script<Tips>(ui, "Tips", t =>
		{
			for (int n = 1; n <= 8; n++) typeof(Tips).GetField("Main" + n).SetValue(t, Obj("Main" + n, t.transform));
			foreach (var f in typeof(Tips).GetFields())
			{
				if (f.FieldType != typeof(GameObject) || f.GetValue(t) != null || f.Name.Length < 6 || !f.Name.StartsWith("M")) continue;
				var section = t.transform.Find("Main" + f.Name[4]);
				f.SetValue(t, f.Name.EndsWith("Line") ? Obj(f.Name, section) : Part<UILabel>(section, f.Name).gameObject);
			}
			t.ButtomS = Button(t.Main8.transform, "ButtomS");
			t.ButtomX = Button(t.Main8.transform, "ButtomX");
			t.Icos = new UISlicedSprite[6];
			for (int i = 0; i < 6; i++) t.Icos[i] = Part<UISlicedSprite>(t.Main2.transform, "Gem" + (i + 1));
			t.Ico = Part<UISlicedSprite>(t.Main3.transform, "Ico");
			t.hlines = new Transform[0];
		});
		var panel = Obj("MessageCountPanel", ui);
		panel.AddComponent<UIPanel>().enabled = false;
		var count = Script<MessageCount>(panel.transform, "MessageCount", m =>
		{
			m.uiSlider = Slider(m.transform, "uiSlider");
			m.OK = Button(m.transform, "OK");
			m.Cancel = Button(m.transform, "Cancel");
		});
		count.transform.localPosition = new Vector3(0, 800, 0);
	}

	// A tab of a radio group.
	static UICheckbox RadioTab(Transform parent, string name, bool on)
	{
		var tab = Tab(parent, name).AddComponent<UICheckbox>();
		tab.radioButtonRoot = parent;
		tab.startsChecked = on;
		return tab;
	}

	static void BackPack()
	{
		var ui = UIRoot();
		Script<CannotClick>(ui, "CannotClick", c => c.collider = Button(c.transform, "Collider"));
		var slot = UnityHost.Prefab(Slot(null, "Slot", ItemType.Equip).gameObject);
		Script<BackpackController>(ui, "Backpack", b =>
		{
			b.storage_Wear = WearGrid(b.transform);
			b.storage_Backpack_Equip = BagGrid(b.transform, "Bag", slot);
			b.storage_Wear.targetStorage = b.storage_Backpack_Equip;
			b.storage_Backpack_Equip.targetStorage = b.storage_Wear;
			b.storage_Backpack_Equip.targetStorageStill = true;
			var tabs = Obj("Tabs", b.transform).transform;
			b.checkBox_Equip = RadioTab(tabs, "Equipment", true);
			b.checkBox_Stone = RadioTab(tabs, "Stone", false);
			b.StatusIcons = Obj("StatusIcons", b.transform);
			Part<UISprite>(b.StatusIcons.transform, "Icon_VIP").gameObject.SetActive(false);
			Part<UISprite>(b.StatusIcons.transform, "Icon_DoubleExp").gameObject.SetActive(false);
			b.statusIconController = Script<StatusIconController>(b.StatusIcons.transform, "Sociaty");
			b.expShowController = Script<EXPShowController>(b.transform, "Exp");
			b.dragge_panel = Part<UIDraggablePanel>(b.transform, "Drag");
			// The tutorial's hook on the bag's grid (its first slot's double click).
			Script<TutorialsBackPack>(ui, "TutorialsBackPack", t => t.GO = b.storage_Backpack_Equip.gameObject);
		});
		// The timers: the energy, the double exp and the extra mobility left.
		var timers = Obj("Timers", ui).transform;
		Script<EnergyController>(timers, "Energy").gameObject.AddComponent<BoxCollider>();
		Script<DoubleExpController>(timers, "DoubleExp");
		Script<ExtraMobilityController>(timers, "ExtraMobility");
	}
}
