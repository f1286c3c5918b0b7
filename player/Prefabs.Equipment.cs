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

		// A new piece shown (made, built up, exchanged): its ten lines of stats and options, its two sockets.
		Popup("UI/Popup_RoulleteEquip", go =>
		{
			cRoulleteEquip equip = go.GetComponent<cRoulleteEquip>();
			equip.mStates = Items<UILabel>(go, "State", 10);
			equip.mSlots = Children(go, "Slot", 2);
		}, typeof(cRoulleteEquip));
		Prefab("UI/Popup_Equiment_Buildup", typeof(cPopupEquipBuildupPlay), typeof(UIPanel));

		// A socket tried: the piece's icon and stats (three options, two extra options), each socket's effect, the clips it plays
		// (the first a second long, then the outcome for the first or second socket).
		Popup("UI/Popup_Socket_Equip_Result", go =>
		{
			cPopupHeroDetailAddSocketResult result = go.GetComponent<cPopupHeroDetailAddSocketResult>();
			result._statusDesc.lbl_Additive = Items<UILabel>(go, "Additive", 3);
			result._statusDesc.lbl_ExtraAdditive = Items<UILabel>(go, "ExtraAdditive", 2);
			result.eff_Slot = Children(go, "SlotEffect", 2);
			Animation anim = go.GetComponent<Animation>();
			foreach (string clip in new[] { "", "_Success1", "_Success2", "_Failure1", "_Failure2" })
				anim.AddClip(new AnimationClip { length = 1f }, "Popup_Socket_Equip_Result" + clip);
		}, typeof(cPopupHeroDetailAddSocketResult), typeof(Animation));

		// Jewels: the piece with its stat lines, each socket's three button states (filled, empty, closed) and button groups (two
		// sockets, the emperor socket); the jewels of the bag, those checked for sale; the questions before a jewel goes in or out.
		Popup("UI/Popup_Jewel", go =>
		{
			Deep(go, 1);
			cPopupEquipInsertJewel jewel = go.GetComponent<cPopupEquipInsertJewel>();
			cUIEquipJewelBase piece = jewel.mEquipBase;
			piece.mStatus = Items<UILabel>(piece.gameObject, "Status", 10);
			piece.mSprSlot1_Buttons = Children(piece.gameObject, "Slot1Button", 3);
			piece.mSprSlot2_Buttons = Children(piece.gameObject, "Slot2Button", 3);
			piece.mSprEmperorSlot_Buttons = Children(piece.gameObject, "EmperorSlotButton", 3);
			piece.mJewelButtonGrids = Inline<cUIEquipJewelBase.ButtonsRoot>(piece.gameObject, "Buttons", 3);
			Row(jewel.mScrollView, typeof(cUIJewelListItem));
			Row(jewel.mSellCheckItemBase.mScrollView, typeof(cUISellCheckJewelListItem));
		}, typeof(cPopupEquipInsertJewel));
		Popup("UI/Popup_equipJewel", typeof(cPopupAskInsertJewel));
		Popup("UI/Popup_ChangeJewel", typeof(cPopupAskInsertJewel));
		Popup("UI/Popup_EquipDischargeJewel", typeof(cPopupAskDischargeJewel));

		// A piece of the bag tapped: its sockets, then enchant, build-up, jewels, sockets, sale.
		Popup("UI/Popup_InventoryItemTouchByEquip", go => SlotInfo(go.GetComponent<cUIInventoryItemTouchByEquip>().SlotInfo), typeof(cUIInventoryItemTouchByEquip));
		Popup("UI/Popup_HeroDetailEquip", go =>
		{
			// Enchant, build-up and socket panels over one list of pieces to choose from; five material icons.
			Deep(go, 2);
			cPopupHeroDetailEquip equip = go.GetComponent<cPopupHeroDetailEquip>();
			UnityEngine.Object.DestroyImmediate(equip.mHeroDetailEquip.mHeroDetailEquipEnchant.gameObject);
			equip.mHeroDetailEquip.mHeroDetailEquipEnchant = equip.mHeroDetailEquipEnchant;
			Row(equip.mHeroDetailEquip.mScrollView, typeof(cEquipChoice_New));
			Row(equip.mHeroDetailEquipEnchant.mBaseScrollView, typeof(cEquipBaseList));
			SortMenu(equip.mHeroDetailEquip.SortMenu);
			equip.mHeroDetailEquipEnchant.mMaterialEquip = Inline<cUIEquipIcon>(equip.mHeroDetailEquipEnchant.gameObject, "Material", 5);
			equip.mHeroDetailEquipSocket._targetUI = Inline<cUIEquipIcon>(equip.mHeroDetailEquipSocket.gameObject, "Target", 1)[0];
			equip.mHeroDetailEquipSocket._mtrlUI = Inline<cUIEquipIcon>(equip.mHeroDetailEquipSocket.gameObject, "Drill", 1)[0];
		}, typeof(cPopupHeroDetailEquip));
		Popup("UI/Popup_HeroDetailEquip_Upgrade", go =>
		{
			// The result of each of the five materials: its icon, where its effect plays, the effects of success and failure; the
			// piece's lines of stats (five stats, three options, two extra options).
			cPopupEquipEnchantResult result = go.GetComponent<cPopupEquipEnchantResult>();
			result.mStateList = Items<UILabel>(go, "State", 10);
			result.mMaterialIcon = Inline<cUIResultEquip>(go, "Material", 5);
			result.mMaterialEffect_pos = Children(go, "EffectPos", 5);
			result.mMat_success = Template(go.transform, typeof(cEquipEffectState));
			result.mMat_fail = Template(go.transform, typeof(cEquipEffectState));
		}, typeof(cPopupEquipEnchantResult));
	}

	// A sort menu's item template and its background widget.
	static void SortMenu(cUISortMenu menu)
	{
		menu.MenuPrefab = Template(menu.transform, typeof(cUISortMenuItem));
		if (menu.ActiveBackground.GetComponent<UIWidget>() == null) menu.ActiveBackground.AddComponent<UIWidget>();
	}

	// A piece's two sockets and its emperor socket, each shown empty, filled or closed.
	static void SlotInfo(cUIUpgradeEquipItemSlotInfo info)
	{
		info.Slots = Inline<cUIUpgradeEquipItemSlotInfo.SlotCollection>(info.gameObject, "Slot", 2);
	}

	// count instances of a [Serializable] group of widgets, each widget a blank child of the prefab.
	static T[] Inline<T>(GameObject go, string name, int count) where T : new()
	{
		T[] items = new T[count];
		for (int i = 0; i < count; i++)
		{
			items[i] = new T();
			foreach (System.Reflection.FieldInfo f in typeof(T).GetFields())
				if (f.FieldType == typeof(GameObject)) f.SetValue(items[i], Child(go, name + i + f.Name));
				else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(items[i], Child(go, name + i + f.Name).AddComponent(f.FieldType));
		}
		return items;
	}
}
