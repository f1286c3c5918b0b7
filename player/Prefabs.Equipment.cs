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
		Popup("UI/Popup_Multiple_Sales_Eq", go =>
		{
			// The choices of the auto-sale: grades 1..6, kinds weapon/armour/accessory, specials normal..legend.
			cUIAutoSellEquip sell = go.GetComponent<cUIAutoSellEquip>();
			sell.CheckGrade = Items<UIToggle>(go, "Grade", 6);
			sell.CheckType = Items<UIToggle>(go, "Type", 3);
			sell.CheckSpecial = Items<UIToggle>(go, "Special", 4);
		}, typeof(cUIAutoSellEquip));

		// What a tap on an item of the inventory opens.
		Popup("UI/Popup_InventoryItemTouchByHeroPiece", go =>
		{
			// A tooltip for the leader skill, two active and two passive skills.
			cUIInventoryItemTouchByHeroPiece touch = go.GetComponent<cUIInventoryItemTouchByHeroPiece>();
			touch.ToolTipParents = Children(go, "ToolTip", 5);
			touch.ToolTipTitle = Items<UILabel>(go, "ToolTipTitle", 5);
			touch.ToolTips = Items<UILabel>(go, "ToolTipText", 5);
			touch.ItemCount = Items<UILabel>(go, "ItemCount", 1);
		}, typeof(cUIInventoryItemTouchByHeroPiece));
		Popup("UI/Popup_InventoryItemTouchByMaterialStrengthenStone", typeof(cUIInventoryItemTouchByMaterialStrengthenStone));

		// What an exchange gives: an item, or a hero shown with its combo sets and its five stats before and after.
		Popup("UI/Popup_Reward_Get", typeof(cUIPopupRewardItem), typeof(Animation));
		Popup("UI/Popup_RoulleteCharacter", go =>
		{
			cRoulleteCharacter hero = go.GetComponent<cRoulleteCharacter>();
			hero.mHeroComboSet = Items<cHeroComboSet>(go, "ComboSet", 2);
			hero.PreStatus = Items<UILabel>(go, "PreStatus", 5);
			hero.CurrStatus = Items<UILabel>(go, "CurrStatus", 5);
		}, typeof(cRoulleteCharacter));
	}

	// A sort menu's item template and its background widget.
	static void SortMenu(cUISortMenu menu)
	{
		menu.MenuPrefab = Template(menu.transform, typeof(cUISortMenuItem));
		if (menu.ActiveBackground.GetComponent<UIWidget>() == null) menu.ActiveBackground.AddComponent<UIWidget>();
	}
}
