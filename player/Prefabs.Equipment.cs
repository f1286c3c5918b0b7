// The equipment area's screens: the inventory, its item and equipment popups, the hero detail's equipment popups.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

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
			SceneTable.FillPlaceholders(inventory);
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
		// A material: a row for each stage that drops it. A jewel.
		Popup("UI/Popup_InventoryItemTouchByMaterialEquip", go => Row(go.GetComponent<cUIInventoryItemTouchByMaterialEquip>().mScrollView, typeof(cMonBookGetInfoBtn),
			typeof(UIButton)), typeof(cUIInventoryItemTouchByMaterialEquip));
		Popup("UI/Popup_InventoryItemTouchByJewel", typeof(cUIInventoryItemTouchByJewel));
		// A piece's info (a long touch on a piece, a reward), its sockets shown for a friend's piece; a piece of the monster book.
		Popup("UI/Popup_CommonEquipItemInfo", go => SlotInfo(go.GetComponent<cUICommonEquipItemInfo>().SlotInfo), typeof(cUICommonEquipItemInfo));
		Popup("UI/Popup_MonBookEquipItemInfo", go => Deep(go, 1), typeof(cUIMonBookEquipItemPopup));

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
			// Each socket's widgets in its group, the one the screen shows (the two sockets, else the emperor socket).
			foreach (GameObject w in new[] { piece.mSprSlot1_Icon.gameObject, piece.ActiveJewelParent1, piece.JewelName1.gameObject, piece.mLblSlot1_Desc.gameObject,
				piece.NoneActiveJewel1.gameObject, piece.mSprSlot2_Icon.gameObject, piece.ActiveJewelParent2, piece.JewelName2.gameObject,
				piece.mLblSlot2_Desc.gameObject, piece.NoneActiveJewel2.gameObject }.Concat(piece.mSprSlot1_Buttons).Concat(piece.mSprSlot2_Buttons))
				w.transform.parent = piece.NormalSocketParent.transform;
			foreach (GameObject w in new[] { piece.mSprEmperorSlot_Icon.gameObject, piece.ActiveEmperorJewelParent, piece.EmperorJewelName.gameObject,
				piece.mLblEmperorSlot_Desc.gameObject, piece.NoneActiveEmperorJewel.gameObject }.Concat(piece.mSprEmperorSlot_Buttons))
				w.transform.parent = piece.EmperorSocketParent.transform;
			Row(jewel.mScrollView, typeof(cUIJewelListItem));
			Row(jewel.mSellCheckItemBase.mScrollView, typeof(cUISellCheckJewelListItem));
		}, typeof(cPopupEquipInsertJewel));
		Popup("UI/Popup_equipJewel", typeof(cPopupAskInsertJewel));
		Popup("UI/Popup_ChangeJewel", typeof(cPopupAskInsertJewel));
		Popup("UI/Popup_EquipDischargeJewel", go => Caption(go.GetComponent<cPopupAskDischargeJewel>().lbl_PlayerDragonOrb, "UI_LABEL_DRAGON_ORB"),
			typeof(cPopupAskDischargeJewel));

		// Making: the choice of what to make; the recipes of each group (weapon, armour, accessory) with its tabs and a tab
		// of each kind, the recipe's piece and three items; the making's play before the new piece shows.
		Popup("UI/Popup_ChoiceMakeRecipe", typeof(cUIChoiceMakeRecipe));
		Popup("UI/Popup_ProductEquip", go =>
		{
			Deep(go, 1);
			cPopupProductEquip make = go.GetComponent<cPopupProductEquip>();
			make.mScrollView = Items<UIDraggablePanel2>(go, "List", 3);
			Rows(make.mScrollView, typeof(cUIEquipRecipeListItem));
			make.mTabsObject = Children(go, "Tab", 6);
			make.mRecipeBase.mLblStatus = Items<UILabel>(make.mRecipeBase.gameObject, "Status", 10);
			make.TapItemParent = Children(go, "Kinds", 3);
			int[] kinds = { 0, 1, 2, 3, 4, 5, 6, 10, 11, 12, 13, 14, 15, 16, 20, 21, 22, 23 };
			make.TapItem = new cUIEquipProductTapItem[kinds.Length];
			for (int i = 0; i < kinds.Length; i++)
			{
				make.TapItem[i] = Items<cUIEquipProductTapItem>(make.TapItemParent[kinds[i] / 10], "Kind", 1)[0];
				make.TapItem[i].KindType = (DataFormEquip.EKindType)kinds[i];
			}
		}, typeof(cPopupProductEquip));
		Prefab("UI/Popup_Equiment_Making", typeof(cPopupEquipMakingPlay), typeof(UIPanel));
		// Making jewels and stones: the two tabs (jewels, upgrade stones) with their lists, the four indexes of the stones (all,
		// weapon, armour, accessory), the recipe's piece and three items.
		Popup("UI/Popup_ProductJewelStone", go =>
		{
			Deep(go, 1);
			cUIProductJewelStone make = go.GetComponent<cUIProductJewelStone>();
			Row(make.JewelStoneScrollView, typeof(cUIRecipeListItem));
			Row(make.UpgradeStoneScrollView, typeof(cUIRecipeListItem));
			make.RecipeMatItem = Items<cUIEquipRecipeMaterialItem>(go, "MatItem", 3);
			make.TabActiveList = Children(go, "TabActive", 2);
			make.TabDeactiveList = Children(go, "TabDeactive", 2);
			make.IndexActiveList = Children(go, "IndexActive", 4);
			make.IndexDeactiveList = Children(go, "IndexDeactive", 4);
		}, typeof(cUIProductJewelStone));

		// A line of evolution: a row a recipe (its piece and two items), then the piece it ends in.
		Popup("UI/Popup_EquipEvolution", go =>
		{
			UIDraggablePanel2 list = go.GetComponent<cUIEquipEvolution>().ScrollView;
			Row(list, typeof(cUIEquipEvolutionListItem));
			cUIEquipEvolutionListItem row = list.Template.GetComponent<cUIEquipEvolutionListItem>();
			row.MatItem = new cUIEquipEvolutionListItem.cUIMatItem[2];
			SceneTable.FillPlaceholders(row);
		}, typeof(cUIEquipEvolution));

		// What the hero detail's equipment part (HeroDetailEquipment, which the detail's entry in Prefabs.Heroes.cs calls) opens: a
		// piece's choices, putting it on an empty slot or in place of another (each piece's ten stat lines and sockets), taking it
		// off, selling it.
		Popup("UI/Popup_UpgradeEquipItem", go => SlotInfo(go.GetComponent<cUIUpgradeEquipItemPopup>().mSlotInfo), typeof(cUIUpgradeEquipItemPopup));
		Popup("UI/Popup_EmptyChangeEquipItem", go => SlotInfo(go.GetComponent<cUIEmptyChangeEquipItemPopup>().mSlotInfo), typeof(cUIEmptyChangeEquipItemPopup));
		Popup("UI/Popup_ChangeEquipItem", go => go.GetComponent<cUIChangeEquipItemPopup>().SpecialType = Items<UILabel>(go, "SpecialType", 2), typeof(cUIChangeEquipItemPopup));
		Popup("UI/Popup_EquipItem_Release", go => Caption(go.GetComponent<cUIAskEquipItemRelease>().MyStar, "UI_LABEL_STAR"), typeof(cUIAskEquipItemRelease));
		Popup("UI/Popup_AskSellEquipItem", typeof(cUIAskUpgradeEquipItemPopup));

		// The emperor socket of a legend piece: the drills to choose from.
		Popup("UI/Popup_AddEmperorSocket", go => Row(go.GetComponent<cUIAddEmperorSocket>().ScrollView, typeof(cEquipChoice_New)), typeof(cUIAddEmperorSocket));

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
			MenuLock(equip.mProductEquipBtn, MakeEquipLock);
		}, typeof(cPopupHeroDetailEquip));
		Popup("UI/Popup_HeroDetailEquip_Upgrade", go =>
		{
			// The result of each of the five materials: its icon, where its effect plays, the effects of success and failure; the
			// piece's lines of stats (five stats, three options, two extra options).
			cPopupEquipEnchantResult result = go.GetComponent<cPopupEquipEnchantResult>();
			result.mStateList = Items<UILabel>(go, "State", 10);
			result.mMaterialEffect_pos = Children(go, "EffectPos", 5);
			result.mMat_success = Template(go.transform, typeof(cEquipEffectState));
			result.mMat_fail = Template(go.transform, typeof(cEquipEffectState));
		}, typeof(cPopupEquipEnchantResult));
	}

	// The hero detail's equipment, its panels wired a level further: the list of the bag's pieces; what a change of
	// equipment redraws (the heroes to compare, the stat graph's five corners and its line and point at each).
	public static void HeroDetailEquipment(GameObject go)
	{
		cHeroDetail detail = go.GetComponent<cHeroDetail>();
		foreach (MonoBehaviour panel in new MonoBehaviour[] { detail.mHeroDetailInfo, detail.mHeroDetailLayout, detail.mHeroDetailEquip, detail.mHeroDetailEquipEnchant,
			detail.mHeroDetailEquipLayout, detail.mHeroDetailEquipMerge, detail.mHeroDetailEquipSocket })
			Deep(panel.gameObject, 1);
		Row(detail.mHeroDetailInfo.EquipScrollView, typeof(cUIEquipChoiceRenewal));
		Row(detail.mHeroDetailEquip.mScrollView, typeof(cEquipChoice_New));
		UnityEngine.Object.DestroyImmediate(detail.mHeroDetailEquip.mHeroDetailEquipEnchant.gameObject);
		detail.mHeroDetailEquip.mHeroDetailEquipEnchant = detail.mHeroDetailEquipEnchant;
		Row(detail.mHeroDetailLayout.mScrollView, typeof(cHeroCompareList));
		StatusGraph(detail.mStatusGraph);
	}

	// A stat graph: its five corners, and the line and point it draws at each.
	static void StatusGraph(cUIStatusGraph graph)
	{
		graph.MaxPositions = Children(graph.gameObject, "Max", cUIStatusGraph.STATUS_COUNT).Select(c => c.transform).ToArray();
		graph.TargetPrefab = Template(graph.transform, typeof(cUIStatusGraphTargetWidgets));
		cUIStatusGraphTargetWidgets target = graph.TargetPrefab.GetComponent<cUIStatusGraphTargetWidgets>();
		target.Lines = Items<UISprite>(graph.TargetPrefab, "Line", cUIStatusGraph.STATUS_COUNT);
		target.Points = Items<UISprite>(graph.TargetPrefab, "Point", cUIStatusGraph.STATUS_COUNT);
	}

	// The prefab's own text before a label that its script fills with ": " and a count (the dragon orbs, the stars held): the
	// caption with the label under it.
	static void Caption(UILabel count, string key)
	{
		UILabel caption = Child(count.transform.parent.gameObject, "Caption").AddComponent<UILabel>();
		caption.text = DataString.Get(key);
		count.transform.parent = caption.transform;
	}

	// A piece's two sockets and its emperor socket, each shown empty, filled or closed.
	static void SlotInfo(cUIUpgradeEquipItemSlotInfo info)
	{
		info.Slots = new cUIUpgradeEquipItemSlotInfo.SlotCollection[2];
		SceneTable.FillPlaceholders(info);
	}
}
