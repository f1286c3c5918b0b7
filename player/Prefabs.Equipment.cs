// The equipment area's screens: the inventory, its item and equipment popups, the hero detail's equipment popups.
using System;
using UnityEngine;

public static partial class Prefabs
{
	static partial void FillEquipment()
	{
		Popup("UI/Popup_Inventory", go =>
		{
			// One tab of each kind (cUIInventory.TapType 1..5): its root, its tab images, its list, its empty mark and its "new" mark;
			// the equipment tab has its own rows.
			const int tabs = (int)cUIInventory.TapType.Equip;
			cUIInventory inventory = go.GetComponent<cUIInventory>();
			UIDraggablePanel2[] lists = Items<UIDraggablePanel2>(go, "List", tabs);
			Rows(lists, typeof(cUIInventoryListItem));
			Row(lists[tabs - 1], typeof(cUIInventoryEquipListItem));
			inventory.ScrollView = lists;
			inventory.TypeParents = Children(go, "Type", tabs);
			for (int i = 0; i < tabs; i++) lists[i].transform.parent = inventory.TypeParents[i].transform;
			inventory.NonePiece = Children(go, "NonePiece", tabs);
			inventory.NewIcon = Children(go, "NewIcon", tabs);
			inventory.TapActive = new cUIInventory.cTapActive[tabs];
			for (int i = 0; i < tabs; i++)
				inventory.TapActive[i] = new cUIInventory.cTapActive { ActiveImg = Child(go, "Active" + i), InActiveImg = Child(go, "InActive" + i) };
			SortMenu(inventory.SortMenu);
		}, typeof(cUIInventory));
		Popup("UI/Popup_SellItem", typeof(cUIInventorySellItem));
	}

	// A sort menu's item template and its background widget.
	static void SortMenu(cUISortMenu menu)
	{
		menu.MenuPrefab = Template(menu.transform, typeof(cUISortMenuItem));
		if (menu.ActiveBackground.GetComponent<UIWidget>() == null) menu.ActiveBackground.AddComponent<UIWidget>();
	}
}
