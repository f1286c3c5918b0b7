/*
 * Drives the equipment-crafting popup: three category lists (weapon, armor, accessory) each show
 * one equip kind's recipes at a time, beside a detail panel for the chosen recipe. After Awake,
 * setData loads the Sword, Helmet and Ring lists, builds the sort menu, selects the first weapon
 * recipe and wires the kind tap items. Tapping a kind swaps that category's list and re-sorts it
 * when its recorded sort differs from the menu. The sort callbacks sort whichever category the
 * active tab names, using the comparers nested here. Crafting checks gold and materials locally,
 * then sends a request under a network screen lock, and on success applies the server result to
 * inventory and gold.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class cPopupProductEquip : PopupBase {

	public GameObject mTopAddInfo;

	/// <summary>
	/// Indexed by category: 0 weapon, 1 armor, 2 accessory, matching TapItemParent and the three
	/// recipe lists.
	/// </summary>
	public UIDraggablePanel2[] mScrollView;
	/// <summary>
	/// Six tab objects: for category k (0 to 2), entry k is on only while that tab is active, and
	/// entry 3+k is on for every tab except its own.
	/// </summary>
	public GameObject[] mTabsObject;
	/// <summary>
	/// Each category list is the dictionary's own list for the kind last loaded, not a copy, so
	/// sorting it also reorders the cached list for that kind.
	/// </summary>
	private List<DataFormEquipRecipe> mWeaponEquipRecipeList;
	private List<DataFormEquipRecipe> mArmorEquipRecipeList;
	private List<DataFormEquipRecipe> mAccessoryEquipRecipeList;

	public cUIEquipRecipeBase mRecipeBase;
	public cUIEquipRecipeMaterialEquip mRecipeMatEquip;
	/// <summary>
	/// Three material item slots; updateEquipRecipe passes each slot its position 0, 1 or 2.
	/// </summary>
	public cUIEquipRecipeMaterialItem[] mRecipeMatItem = new cUIEquipRecipeMaterialItem[3];
	public UILabel mLblCost;

	public UIGrid mMatGrid;

	public GameObject[] TapItemParent;
	public cUIEquipProductTapItem[] TapItem;
	public GameObject mAlignShow;
	public UILabel mLblAlignEquipType;
	public cUISortMenu SortMenu;
	/// <summary>
	/// Chooses which of the three lists the sort menu callbacks sort; only the doTab methods set
	/// it.
	/// </summary>
	private cEquipInfo.EType mEquipTapType;

	/// <summary>
	/// Row objects returned by the scroll view's Init; SetActiveRecipeListItem walks them to
	/// refresh the selection highlight.
	/// </summary>
	private List<UIListItem> mWeaponRecipeListItem = new List<UIListItem>();
	private List<UIListItem> mArmorRecipeListItem = new List<UIListItem>();
	private List<UIListItem> mAccessoryRecipeListItem = new List<UIListItem>();


	/// <summary>
	/// Handed to the result popup after a successful craft of an item or an equip.
	/// </summary>
	private cPopupEquipMakingPlay.showHeroDetailEquipDelegate mCallback;

	/// <summary>
	/// Recipes grouped by (int)kind type, built once on first use and then reused.
	/// </summary>
	private Dictionary<int, List<DataFormEquipRecipe>> mEquipRecipeBaseDic;
	/// <summary>
	/// Holds the sort name and direction last applied to each kind's cached list, so ReSortingList
	/// can skip sorting when nothing changed.
	/// </summary>
	private Dictionary<DataFormEquip.EKindType, cSortNameAlign> mKindTapSort = new Dictionary<DataFormEquip.EKindType, cSortNameAlign>();


	/// <summary>
	/// Mutable pair of sort menu name and direction, updated in place through SetData.
	/// </summary>
	private class cSortNameAlign
	{
		public string SortName;
		public cUISortMenu.EAlign Align;

		public cSortNameAlign(string sort_name, cUISortMenu.EAlign align)
		{
			SortName = sort_name;
			Align = align;
		}
		
		public void SetData(string sort_name, cUISortMenu.EAlign align)
		{
			SortName = sort_name;
			Align = align;
		}
	}

	public override void Awake()
	{
		// Set before base.Awake() runs.
		mbUseDarkBG = false;

		base.Awake();
		
		// Make TopAdd
		GameObject AddTop = Util.makeTopAdd(mTopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
		if (AddTop != null)
		{
			AddTop.transform.localScale = Vector3.one;
		}
		else
		{
			// Reports the failure and continues, so the rest of Awake still runs without the top
			// bar.
			Popup.Show("TopAdd does not make Error!!");
		}
		
		// Clears the detail panel and material slots, because no recipe is selected until setData
		// runs.
		updateEquipRecipe(null);
		mLblCost.text = string.Empty;
	}

	/// <summary>
	/// Order matters here: all three lists must be loaded before BuildSortMenu and UpdateList touch
	/// them. InitKindTypeSortInfo must also run before any tap item fires OnEquipListRecipe,
	/// because mKindTapSort is empty until then and its indexer would throw.
	/// </summary>
	public void setData(cPopupEquipMakingPlay.showHeroDetailEquipDelegate callback)
	{
		mCallback = callback;

		// Loads one kind per category: Sword for weapons, Helmet for armor, Ring for accessories.
		MakeEquipBaseList(DataFormEquip.EKindType.Sword);
		MakeEquipBaseList(DataFormEquip.EKindType.Helmet);
		MakeEquipBaseList(DataFormEquip.EKindType.Ring);

		BuildSortMenu();
		UpdateList(true);

		// When there are no weapon recipes, nothing is selected and the panel stays cleared from
		// Awake.
		if(mWeaponEquipRecipeList.Count > 0)
		{
			updateEquipRecipe(mWeaponEquipRecipeList[0]);
			SetActiveRecipeListItem();
		}

		doTabWeapon();

		SetCallback();

		InitKindTypeSortInfo();
	}

	/// <summary>
	/// Records the starting sort state for each of the 18 kinds; every kind a tap item can send
	/// needs an entry, or the dictionary indexer in ReSortingList throws.
	/// </summary>
	private void InitKindTypeSortInfo()
	{
		mKindTapSort.Clear();
		// Only Sword, the list that BuildSortMenu sorted on the weapon tab, starts out marked as
		// crafting-order ascending; the other kinds start with no sort name so their first tap
		// sorts them.
		mKindTapSort.Add(DataFormEquip.EKindType.Sword, new cSortNameAlign(DataString.Get("UI_LABEL_EQUIP_ALIGN_MAKING"), cUISortMenu.EAlign.Ascending));
		mKindTapSort.Add(DataFormEquip.EKindType.Sabre, new cSortNameAlign(string.Empty, cUISortMenu.EAlign.Ascending));
		mKindTapSort.Add(DataFormEquip.EKindType.Axe, new cSortNameAlign(string.Empty, cUISortMenu.EAlign.Ascending));
		mKindTapSort.Add(DataFormEquip.EKindType.Pendulum, new cSortNameAlign(string.Empty, cUISortMenu.EAlign.Ascending));
		mKindTapSort.Add(DataFormEquip.EKindType.Spear, new cSortNameAlign(string.Empty, cUISortMenu.EAlign.Ascending));
		mKindTapSort.Add(DataFormEquip.EKindType.Bow, new cSortNameAlign(string.Empty, cUISortMenu.EAlign.Ascending));
		mKindTapSort.Add(DataFormEquip.EKindType.Fan, new cSortNameAlign(string.Empty, cUISortMenu.EAlign.Ascending));
		mKindTapSort.Add(DataFormEquip.EKindType.Helmet, new cSortNameAlign(string.Empty, cUISortMenu.EAlign.Ascending));
		mKindTapSort.Add(DataFormEquip.EKindType.Hat, new cSortNameAlign(string.Empty, cUISortMenu.EAlign.Ascending));
		mKindTapSort.Add(DataFormEquip.EKindType.Mail, new cSortNameAlign(string.Empty, cUISortMenu.EAlign.Ascending));
		mKindTapSort.Add(DataFormEquip.EKindType.Dress, new cSortNameAlign(string.Empty, cUISortMenu.EAlign.Ascending));
		mKindTapSort.Add(DataFormEquip.EKindType.Glove, new cSortNameAlign(string.Empty, cUISortMenu.EAlign.Ascending));
		mKindTapSort.Add(DataFormEquip.EKindType.Shield, new cSortNameAlign(string.Empty, cUISortMenu.EAlign.Ascending));
		mKindTapSort.Add(DataFormEquip.EKindType.Shoes, new cSortNameAlign(string.Empty, cUISortMenu.EAlign.Ascending));
		mKindTapSort.Add(DataFormEquip.EKindType.Ring, new cSortNameAlign(string.Empty, cUISortMenu.EAlign.Ascending));
		mKindTapSort.Add(DataFormEquip.EKindType.Earring, new cSortNameAlign(string.Empty, cUISortMenu.EAlign.Ascending));
		mKindTapSort.Add(DataFormEquip.EKindType.Necklace, new cSortNameAlign(string.Empty, cUISortMenu.EAlign.Ascending));
		mKindTapSort.Add(DataFormEquip.EKindType.Bracelet, new cSortNameAlign(string.Empty, cUISortMenu.EAlign.Ascending));
	}

	/// <summary>
	/// Every tap item reports a kind to OnEquipListRecipe, whichever category it belongs to.
	/// </summary>
	private void SetCallback()
	{
		for (int i = 0; i < TapItem.Length; i++)
		{
			TapItem[i].TouchItemCallback = OnEquipListRecipe;
		}
	}

	/// <summary>
	/// Menu entries map to SortMenuMakingEquip, SortMenuGrade, SortMenuRare and SortMenuName; entry
	/// 0 (crafting order) starts selected.
	/// </summary>
	private void BuildSortMenu()
	{
		cUISortMenu.tSortData[] menu_list = new cUISortMenu.tSortData[] {
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_EQUIP_ALIGN_MAKING"), SortMenuMakingEquip),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_GRADE"), SortMenuGrade),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_RARE"), SortMenuRare),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_NAME"), SortMenuName)
			};
		SortMenu.MakeMenu(menu_list, 0);
	}

	/// <summary>
	/// Replaces the category list that matches kind_type with the cached list for that kind. Kinds
	/// outside the three groups change nothing. A kind with no key in the dictionary makes the
	/// indexer throw KeyNotFoundException.
	/// </summary>
	private void MakeEquipBaseList(DataFormEquip.EKindType kind_type)
	{
		if(mEquipRecipeBaseDic == null)
		{
			mEquipRecipeBaseDic = GameData.Instance.mEquipRecipe.ToEquipRecipeDicByKindType();
		}
		
		switch(kind_type)
		{
		case DataFormEquip.EKindType.Sword: case DataFormEquip.EKindType.Sabre: case DataFormEquip.EKindType.Axe: case DataFormEquip.EKindType.Pendulum:
		case DataFormEquip.EKindType.Spear: case DataFormEquip.EKindType.Bow: case DataFormEquip.EKindType.Fan: 
			mWeaponEquipRecipeList = mEquipRecipeBaseDic[(int)kind_type];
			break;
		case DataFormEquip.EKindType.Helmet: case DataFormEquip.EKindType.Hat: case DataFormEquip.EKindType.Mail: case DataFormEquip.EKindType.Dress:
		case DataFormEquip.EKindType.Glove: case DataFormEquip.EKindType.Shield: case DataFormEquip.EKindType.Shoes: 
			mArmorEquipRecipeList = mEquipRecipeBaseDic[(int)kind_type];
			break;
		case DataFormEquip.EKindType.Ring: case DataFormEquip.EKindType.Earring: case DataFormEquip.EKindType.Necklace: 
		case DataFormEquip.EKindType.Bracelet:
			mAccessoryEquipRecipeList = mEquipRecipeBaseDic[(int)kind_type];
			break;
		}
	}

	/// <summary>
	/// Swaps in the tapped kind's list, sorts it only if needed, then rebuilds all three scroll
	/// views. The selected recipe and scroll position are left unchanged.
	/// </summary>
	private void OnEquipListRecipe(DataFormEquip.EKindType kind_type)
	{
		MakeEquipBaseList(kind_type);
		ReSortingList(kind_type);
		UpdateList();
	}

	/// <summary>
	/// Example: the menu shows crafting order ascending and Helmet is first tapped with an empty
	/// recorded name. The names differ, so the menu sorts again and records that pair for Helmet. A
	/// second Helmet tap with the same menu state skips the sort.
	/// </summary>
	private void ReSortingList(DataFormEquip.EKindType kind_type)
	{
		string menu_name = SortMenu.Data[SortMenu.SelectedMenuIndex].MenuName;
		cUISortMenu.EAlign align = SortMenu.Align;

		if(menu_name != mKindTapSort[kind_type].SortName || align != mKindTapSort[kind_type].Align)
		{
			// Goes through the sort menu rather than calling a comparer directly, so the currently
			// selected menu entry and direction are the ones applied.
			SortMenu.ReSortMenu();
			mKindTapSort[kind_type].SetData(menu_name, align);
		}
	}

	/// <summary>
	/// Rebuilds each non-empty scroll view with a fill delegate that binds the row at a given
	/// index. is_first also scrolls each view back to the top.
	/// </summary>
	private void UpdateList(bool is_first = false)
	{
		// An empty category leaves its scroll view and item list untouched.
		if(mWeaponEquipRecipeList.Count > 0)
		{
			// The delegate reads mWeaponEquipRecipeList when a row is filled, not when Init is
			// called, so rows always show the list currently held in the field.
			mWeaponRecipeListItem = mScrollView[0].Init(mWeaponEquipRecipeList.Count, delegate(UIListItem item, int index)
			{
				cUIEquipRecipeListItem recipe_item = item.Target.GetComponent<cUIEquipRecipeListItem>();
				recipe_item.setData(this, mWeaponEquipRecipeList[index]);

				// Rows are marked selected or not only while a recipe is selected; with none,
				// their select state is left as setData leaves it.
				if(mRecipeBase.Form != null)
				{
					bool is_select = (mRecipeBase.Form == recipe_item.Form);
					recipe_item.ActiveSelect(is_select);
				}
			});

			if(is_first)
			{
				mScrollView[0].ScrollRatio = 0.0f;
			}
		}
			
		if(mArmorEquipRecipeList.Count > 0)
		{
			mArmorRecipeListItem = mScrollView[1].Init(mArmorEquipRecipeList.Count, delegate(UIListItem item, int index)
			{
				cUIEquipRecipeListItem recipe_item = item.Target.GetComponent<cUIEquipRecipeListItem>();
				recipe_item.setData(this, mArmorEquipRecipeList[index]);

				if(mRecipeBase.Form != null)
				{
					bool is_select = (mRecipeBase.Form == recipe_item.Form);
					recipe_item.ActiveSelect(is_select);
				}
			});

			if(is_first)
			{
				mScrollView[1].ScrollRatio = 0.0f;
			}
		}

		if(mAccessoryEquipRecipeList.Count > 0)
		{
			mAccessoryRecipeListItem = mScrollView[2].Init(mAccessoryEquipRecipeList.Count, delegate(UIListItem item, int index)
			{
				cUIEquipRecipeListItem recipe_item = item.Target.GetComponent<cUIEquipRecipeListItem>();
				recipe_item.setData(this, mAccessoryEquipRecipeList[index]);

				if(mRecipeBase.Form != null)
				{
					bool is_select = (mRecipeBase.Form == recipe_item.Form);
					recipe_item.ActiveSelect(is_select);
				}
			});

			if(is_first)
			{
				mScrollView[2].ScrollRatio = 0.0f;
			}
		}
	}

	
	public void doBack()
	{
		ClosePopup();
	}

	/// <summary>
	/// User prefs are saved before the popup closes; closedCallback runs after base.ClosePopup and
	/// is optional.
	/// </summary>
	public override void ClosePopup()
	{
		cCustomPrefs.Save_UserData ();

		// Close
		base.ClosePopup ();
		
		if (closedCallback != null)
		{
			closedCallback();
		}
	}

	/// <summary>
	/// Checks run in this order: a recipe is selected, gold, material 1, then materials 2 and 3.
	/// The first failure shows a popup and stops. Example: cost 1500 with 1200 gold stops at the
	/// gold check.
	/// </summary>
	public void doProductEquip()
	{
		DataFormEquipRecipe recipe_form = mRecipeBase.Form;
		if(recipe_form == null)
			return;

		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		
		if(userInfo.mGold < recipe_form.make_equip_cost)
		{
			Popup.Show(DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_GOLD"));
			return;
		}

		// For an equip material, the check is only that a base equip was chosen in the material
		// slot; its count is not checked here.
		if(recipe_form.material_1_target_type == Types.REWARD_TYPE_EQUIP)
		{
 			if(mRecipeMatEquip.EquipInfo == null)
			{
				Popup.Show(DataString.Get("UI_LABEL_PRODUCT_EQUIP_FAIL"), DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_EQUIP_BASE"));
				return;
			}
		}
		else
		{
			if(!hasMatItem(GlobalData.Instance.UserInfo.GetItemByItemInfoNo(recipe_form.material_1_info_no), recipe_form.material_1_cnt))
			{
				Popup.Show(DataString.Get("UI_LABEL_PRODUCT_EQUIP_FAIL"), DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_MATERIAL"));
				return;
			}
		}
		
		// Materials 2 and 3 are optional: an info no of 0 or less means the slot is unused.
		if(recipe_form.material_2_item_info_no > 0)
		{
			if(!hasMatItem(GlobalData.Instance.UserInfo.GetItemByItemInfoNo(recipe_form.material_2_item_info_no), recipe_form.material_2_item_info_no_cnt))
			{
				Popup.Show(DataString.Get("UI_LABEL_PRODUCT_EQUIP_FAIL"), DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_MATERIAL"));
				return;
			}
		}
		
		if(recipe_form.material_3_item_info_no > 0)
		{
			if(!hasMatItem(GlobalData.Instance.UserInfo.GetItemByItemInfoNo(recipe_form.material_3_item_info_no), recipe_form.material_3_item_info_no_cnt))
			{
				Popup.Show(DataString.Get("UI_LABEL_PRODUCT_EQUIP_FAIL"), DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_MATERIAL"));
				return;
			}
		}

		// A recipe whose material 1 is an item passes a null equip here, which productEquip sends
		// as 0.
		productEquip(mRecipeMatEquip.EquipInfo);
	}

	/// <summary>
	/// Null (the item is not owned) counts as missing. Otherwise owning exactly need_cnt is enough:
	/// need 3 and have 3 returns true.
	/// </summary>
	public bool hasMatItem(cItemInfo item_info, int need_cnt)
	{
		if(item_info == null)
			return false;
		
		if(item_info.mCount < need_cnt)
			return false;
		
		return true;
	}

	public void doEquipItemDetail()
	{

	}

	/// <summary>
	/// Only switches which views are visible and which list the sort callbacks act on; the lists,
	/// selection and scroll positions stay as they are.
	/// </summary>
	public void doTabWeapon()
	{
		mEquipTapType = cEquipInfo.EType.Weapon;

		mTabsObject[0].SetActive(true);
		mTabsObject[1].SetActive(false);
		mTabsObject[2].SetActive(false);
		mTabsObject[3].SetActive(false);
		mTabsObject[4].SetActive(true);
		mTabsObject[5].SetActive(true);

		mScrollView[0].gameObject.SetActive(true);
		mScrollView[1].gameObject.SetActive(false);
		mScrollView[2].gameObject.SetActive(false);

		TapItemParent[0].SetActive(true);
		TapItemParent[1].SetActive(false);
		TapItemParent[2].SetActive(false);
	}

	public void doTabArmor()
	{
		mEquipTapType = cEquipInfo.EType.Armor;

		mTabsObject[0].SetActive(false);
		mTabsObject[1].SetActive(true);
		mTabsObject[2].SetActive(false);
		mTabsObject[3].SetActive(true);
		mTabsObject[4].SetActive(false);
		mTabsObject[5].SetActive(true);

		mScrollView[0].gameObject.SetActive(false);
		mScrollView[1].gameObject.SetActive(true);
		mScrollView[2].gameObject.SetActive(false);

		TapItemParent[0].SetActive(false);
		TapItemParent[1].SetActive(true);
		TapItemParent[2].SetActive(false);
	}

	void doTabAccessory()
	{
		mEquipTapType = cEquipInfo.EType.Accessory;

		mTabsObject[0].SetActive(false);
		mTabsObject[1].SetActive(false);
		mTabsObject[2].SetActive(true);
		mTabsObject[3].SetActive(true);
		mTabsObject[4].SetActive(true);
		mTabsObject[5].SetActive(false);

		mScrollView[0].gameObject.SetActive(false);
		mScrollView[1].gameObject.SetActive(false);
		mScrollView[2].gameObject.SetActive(true);

		TapItemParent[0].SetActive(false);
		TapItemParent[1].SetActive(false);
		TapItemParent[2].SetActive(true);
	}

	/// <summary>
	/// Opens the evolution popup only when the selected recipe rewards exactly one equip. The base
	/// make info no serves only as a gate here: 0 or less shows a notice instead of the popup.
	/// </summary>
	private void OnEquipEvoInfo()
	{
		if(mRecipeBase.Form == null)
			return;
		
		List<DataFormRewardItemInfo> form = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(mRecipeBase.Form.reward_info_no);
		if(form.Count != 1)
			return;
		
		if(form[0].item_type_no != Types.REWARD_TYPE_EQUIP)
			return;
		
		int make_info_no = GameData.Instance.mEquipRecipe.GetBaseEquipMakeInfoNo(form[0].item_info_no);
		if(make_info_no <= 0)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_EVOLUTION_NONE_DATA"));
			return;
		}
		
		GameObject prefab =  LocalDefine.GetPopupPrefab("Popup_EquipEvolution");
		// The popup is parented under the popup event handler's object and is given the rewarded
		// equip's info no.
		GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIEquipEvolution evoItem = popup.GetComponent<cUIEquipEvolution>();
		evoItem.SetData(form[0].item_info_no);
	}

	/// <summary>
	/// Entry point for a recipe row; each row receives this popup through setData. It fills the
	/// panel, then refreshes the highlight in all three lists.
	/// </summary>
	public void setEquipMake(cUIEquipRecipeListItem item)
	{
		updateEquipRecipe(item.Form);
		SetActiveRecipeListItem();
	}

	/// <summary>
	/// Visits every row of all three lists, not just the visible tab. Rows that are null, that lack
	/// the component, that have no form or that have index -1 are skipped. With no recipe selected,
	/// every remaining row is unmarked.
	/// </summary>
	private void SetActiveRecipeListItem()
	{
		for(int i = 0; i < mWeaponRecipeListItem.Count; ++i)
		{
			if(mWeaponRecipeListItem[i] != null)
			{
				cUIEquipRecipeListItem recipe_item = mWeaponRecipeListItem[i].Target.GetComponent<cUIEquipRecipeListItem>();
				
				if(recipe_item == null)
					continue;
				
				if(recipe_item.Form == null || recipe_item.ListItem.Index == -1)
					continue;
				
				if(mRecipeBase.Form != null)
				{
					bool is_select = (mRecipeBase.Form == recipe_item.Form);
					recipe_item.ActiveSelect(is_select);
				}
				else
				{
					recipe_item.ActiveSelect(false);
				}
			}
		}

		for(int i = 0; i < mArmorRecipeListItem.Count; ++i)
		{
			if(mArmorRecipeListItem[i] != null)
			{
				cUIEquipRecipeListItem recipe_item = mArmorRecipeListItem[i].Target.GetComponent<cUIEquipRecipeListItem>();
				
				if(recipe_item == null)
					continue;
				
				if(recipe_item.Form == null || recipe_item.ListItem.Index == -1)
					continue;
				
				if(mRecipeBase.Form != null)
				{
					bool is_select = (mRecipeBase.Form == recipe_item.Form);
					recipe_item.ActiveSelect(is_select);
				}
				else
				{
					recipe_item.ActiveSelect(false);
				}
			}
		}

		for(int i = 0; i < mAccessoryRecipeListItem.Count; ++i)
		{
			if(mAccessoryRecipeListItem[i] != null)
			{
				cUIEquipRecipeListItem recipe_item = mAccessoryRecipeListItem[i].Target.GetComponent<cUIEquipRecipeListItem>();
				
				if(recipe_item == null)
					continue;
				
				if(recipe_item.Form == null || recipe_item.ListItem.Index == -1)
					continue;
				
				if(mRecipeBase.Form != null)
				{
					bool is_select = (mRecipeBase.Form == recipe_item.Form);
					recipe_item.ActiveSelect(is_select);
				}
				else
				{
					recipe_item.ActiveSelect(false);
				}
			}
		}
	}

	/// <summary>
	/// Null clears the base panel, the material equip slot, the three item slots and the cost label
	/// together. The grid is repositioned after the slots are updated.
	/// </summary>
	private void updateEquipRecipe(DataFormEquipRecipe form)
	{
		mRecipeBase.setData(form);
		mRecipeMatEquip.setData(form);
		mRecipeMatItem[0].setData(form, 0);
		mRecipeMatItem[1].setData(form, 1);
		mRecipeMatItem[2].setData(form, 2);
		mMatGrid.Reposition();

		if(form == null)
			mLblCost.text = string.Empty;
		else
			mLblCost.text = Util.getValueWithCommaToString(form.make_equip_cost);
	}

	/// <summary>
	/// OnFinish must be set before the request is sent. It unlocks the screen on every outcome and
	/// rebuilds the lists only on success. ResultProductEquip handles the server reply, and
	/// ForceRetry is the receiver's retry type.
	/// </summary>
	private void productEquip(cEquipInfo equip)
	{
		// 제작 행동 시간 갱신
		cCustomPrefs.SetInt(PlayerPrefsString.GetEquipMakeActionTime(), cTime.Now_Unix);
		
		
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			
			if (is_success)
			{
				UpdateList(); 
			}
		};
		
		// 요청.
		Protocol.EquipProduct(mRecipeBase.Form.equip_make_info_no, (equip == null) ? 0 : equip.mEquipNo, new tNetworkReceiver(this, ResultProductEquip, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Passes 1 to next_step_callback after a 200 reply and 0 after any failure, and shows a
	/// different message for each failure group.
	/// </summary>
	void ResultProductEquip(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int nRet = res.Status;
		switch (nRet)
		{
		case 200:
			{
				cUIRootPopup.checkAchieveAlert();

				// 응답으로 받은 item_info를 유저의 보유 아이템 리스트에 넣어준다.
				cUserInfo userInfo = GlobalData.Instance.UserInfo;
				
				// 제작에 필요한 장비 개수를 장착해제 시켜야한다.
				if(mRecipeMatEquip != null && mRecipeMatEquip.EquipInfo != null)
				{
					// Material removal reads the slots before updateEquipRecipe(null) clears them;
					// reversing these steps would leave nothing to remove.
					userInfo.RemoveEquip(mRecipeMatEquip.EquipInfo.mEquipNo);
				}
				
				// 제작에 필요한 아이템 제거
				if(mRecipeMatItem != null)
				{
					for(int i = 0; i < mRecipeMatItem.Length; ++i)
					{
						if(mRecipeMatItem[i].ItemInfo == null)
							continue;
						
						int nItemNo = mRecipeMatItem[i].ItemInfo.mItemNo;
						int nNeedMatCount = mRecipeMatItem[i].NeedMaterialCnt;
						
						// Removes each filled slot's required count, not the user's whole stack.
						userInfo.RemoveItem(nItemNo, nNeedMatCount);
					}
				}

				// The panel is cleared, so mRecipeBase.Form is null and a further doProductEquip
				// call returns at once until a recipe is chosen again.
				updateEquipRecipe(null);

				LitJson.JsonData json = res.ResultJson;
				int nTargetType = (int)json["target_type"];
				int nTargetNo = (int)json["target_no"];
				int nTargetInfoNo = (int)json["target_info_no"];
				int nItemSocketCnt = (int)json["item_socket_cnt"];
				// extra_additive_nos is a copy of the shared INIT_EXTRA_ADDITIVE array, so the two
				// writes below change only this craft.
				int[] extra_additive_nos = (int[])cEquipInfo.INIT_EXTRA_ADDITIVE.Clone();
				if(json.ContainKey("extra_additive_info_no1"))
					extra_additive_nos[0] = (int)json["extra_additive_info_no1"];
				if(json.ContainKey("extra_additive_info_no2"))
					extra_additive_nos[1] = (int)json["extra_additive_info_no2"];
				int nGold = (int)json["gold"];

				// 골드 수정
				userInfo.mGold = nGold;

				switch(nTargetType)
				{
				case Types.REWARD_TYPE_ITEM://item
					cItemInfo itemInfo = new cItemInfo(nTargetNo, nTargetInfoNo, true);
					// For an item reward, item_socket_cnt serves as the item count, both for the
					// popup copy and for the amount added to inventory.
					itemInfo.mCount = nItemSocketCnt;

					userInfo.AddItemAddCount(nTargetNo, nTargetInfoNo, nItemSocketCnt);

					// The result popup opens only when the item's form resolved; the count is
					// added either way.
					if(itemInfo.mForm != null)
					{
						GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Equiment_Making");
						GameObject popup_obj = GameObject.Instantiate(prefab) as GameObject;
						cPopupEquipMakingPlay popup_making = popup_obj.GetComponent<cPopupEquipMakingPlay>();
						popup_making.SetDataByItem(itemInfo, mCallback);
					}
					break;
				case Types.REWARD_TYPE_EQUIP: // equip
					DataFormEquip equipInfo = GameData.Instance.mEquip.Get(nTargetInfoNo);
					// With an unknown equip info no no equip is added, and the queue still advances.
					if(equipInfo == null)
						break;
					var equip = new cEquipInfo(nTargetNo, equipInfo, 0, 0, 0, nItemSocketCnt, cEquipInfo.INIT_SOCKET_ITEMS, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, extra_additive_nos);

					userInfo.AddEquip(nTargetNo, nTargetInfoNo, 0, 0, 0, nItemSocketCnt, cEquipInfo.INIT_SOCKET_ITEMS, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, extra_additive_nos);
					if(equip != null)
					{
						GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Equiment_Making");
						GameObject popup_obj = GameObject.Instantiate(prefab) as GameObject;
						cPopupEquipMakingPlay popup_making = popup_obj.GetComponent<cPopupEquipMakingPlay>();
						popup_making.setData(equip, mCallback);
					}
					break;
				case Types.REWARD_TYPE_HERO: // demi
					// A hero reward is added with no result popup.
					userInfo.AddNewHero(nTargetNo, nTargetInfoNo);
					break;
				}
			}
			break;
		default:
			// A global error returns 0 without showing any message from this popup.
			if( res.is_global_error )
			{
				next_step_callback(0);
				return;
			}
			
			// 401 and 402 share the missing base equip message, and 405 shows the no-gold message.
			// Any other status shows a network error whose OK button loads the previous scene.
			if (nRet == 401 || nRet == 402)
			{
				Popup.Show(DataString.Get("UI_LABEL_PRODUCT_EQUIP_FAIL"), DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_EQUIP_BASE"));
			}
			else if(nRet == 405)
			{
			 	Popup.Show(DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_GOLD"));
			}
			else 
			{
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate() {
					SceneChanger.LoadLevelPrev();
				};
			}
			next_step_callback(0);
			return;
		}
		
		next_step_callback(1);
	}

	/// <summary>
	/// Each menu callback sorts the active tab's list in place with a new comparer and rebuilds the
	/// views. It does not update mKindTapSort, so the next tap on that kind may sort it again.
	/// </summary>
	private void SortMenuMakingEquip(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		switch(mEquipTapType)
		{
		case cEquipInfo.EType.Weapon:
			mWeaponEquipRecipeList.Sort(new CompareMakingEquip(align));
			break;
		case cEquipInfo.EType.Armor:
			mArmorEquipRecipeList.Sort(new CompareMakingEquip(align));
			break;
		case cEquipInfo.EType.Accessory:
			mAccessoryEquipRecipeList.Sort(new CompareMakingEquip(align));
			break;
		}

		UpdateList();
	}

	private void SortMenuGrade(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		switch(mEquipTapType)
		{
		case cEquipInfo.EType.Weapon:
			mWeaponEquipRecipeList.Sort(new CompareGrade(align));
			break;
		case cEquipInfo.EType.Armor:
			mArmorEquipRecipeList.Sort(new CompareGrade(align));
			break;
		case cEquipInfo.EType.Accessory:
			mAccessoryEquipRecipeList.Sort(new CompareGrade(align));
			break;
		}

		UpdateList();
	}

	private void SortMenuRare(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		switch(mEquipTapType)
		{
		case cEquipInfo.EType.Weapon:
			mWeaponEquipRecipeList.Sort(new CompareRare(align));
			break;
		case cEquipInfo.EType.Armor:
			mArmorEquipRecipeList.Sort(new CompareRare(align));
			break;
		case cEquipInfo.EType.Accessory:
			mAccessoryEquipRecipeList.Sort(new CompareRare(align));
			break;
		}

		UpdateList();
	}

	private void SortMenuName(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		switch(mEquipTapType)
		{
		case cEquipInfo.EType.Weapon:
			mWeaponEquipRecipeList.Sort(new CompareName(align));
			break;
		case cEquipInfo.EType.Armor:
			mArmorEquipRecipeList.Sort(new CompareName(align));
			break;
		case cEquipInfo.EType.Accessory:
			mAccessoryEquipRecipeList.Sort(new CompareName(align));
			break;
		}

		UpdateList();
	}

	#region Sorting Compare Classs
	/// <summary>
	/// List.Sort is not stable, so order among recipes that compare equal is not fixed. Each
	/// comparer keeps state between calls, which is why each sort creates a new one.
	/// </summary>
	public abstract class CompareBase : IComparer<DataFormEquipRecipe>
	{
		cUISortMenu.EAlign mAlign;
		/// <summary>
		/// Reset to true on every Compare. CompareImpl clears it when either recipe's reward is not
		/// exactly one equip, and DefaultCompare then returns 0, so such recipes compare equal to
		/// any other.
		/// </summary>
		protected bool mIsRewardEquip = true;
		protected List<DataFormRewardItemInfo> reward_item_data_list1;
		protected List<DataFormRewardItemInfo> reward_item_data_list2;
		
		public CompareBase(cUISortMenu.EAlign align)
		{
			mAlign = align;
		}
		
		/// <summary>
		/// Ascending passes the result through. Descending flips its sign and reduces it to ±1, so
		/// -3 becomes 1. Any other align passes it through unchanged.
		/// </summary>
		protected int ParseAlign(int ret)
		{
			switch (mAlign)
			{
			case cUISortMenu.EAlign.Ascending:
				return ret;
				
			case cUISortMenu.EAlign.Descending:
				if (ret < 0)
					return 1;
				else if (ret > 0)
					return -1;
				else
					return 0;
				
			default:
				return ret;
			}
		}
		
		protected abstract int CompareImpl(DataFormEquipRecipe s1, DataFormEquipRecipe s2);
		
		public int Compare(DataFormEquipRecipe s1, DataFormEquipRecipe s2)
		{
			mIsRewardEquip = true;

			int ret = CompareImpl(s1, s2);
			if (ret != 0)
				return ret;
			else
				return DefaultCompare(s1, s2);
		}
		
		/// <summary>
		/// Tie-break chain for two single-equip rewards: grade, then special, then name, then equip
		/// info no, each following the chosen direction. Only two recipes for the same equip info
		/// no come out equal.
		/// </summary>
		protected int DefaultCompare(DataFormEquipRecipe s1, DataFormEquipRecipe s2)
		{
			if(mIsRewardEquip == false)
				return 0;

			reward_item_data_list1 = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(s1.reward_info_no);
			if(reward_item_data_list1.Count != 1)
				return 0;
			if(reward_item_data_list1[0].item_type_no != Types.REWARD_TYPE_EQUIP)
				return 0;

			reward_item_data_list2 = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(s2.reward_info_no);
			if(reward_item_data_list2.Count != 1)
				return 0;
			if(reward_item_data_list2[0].item_type_no != Types.REWARD_TYPE_EQUIP)
				return 0;

			DataFormEquip equip_form1 = GameData.Instance.mEquip.Get(reward_item_data_list1[0].item_info_no);
			DataFormEquip equip_form2 = GameData.Instance.mEquip.Get(reward_item_data_list2[0].item_info_no);

			if(equip_form1.mGrade != equip_form2.mGrade)
				return ParseAlign(equip_form1.mGrade.CompareTo(equip_form2.mGrade));

			if(equip_form1.mSpecial != equip_form2.mSpecial)
				return ParseAlign(equip_form1.mSpecial.CompareTo(equip_form2.mSpecial));

			if(equip_form1.mName != equip_form2.mName)
				return ParseAlign(equip_form1.mName.CompareTo(equip_form2.mName));
			
			return ParseAlign(equip_form1.mEquipInfoNo.CompareTo(equip_form2.mEquipInfoNo));
		}
	}

	public class CompareMakingEquip : CompareBase
	{
		public CompareMakingEquip(cUISortMenu.EAlign align)
			: base(align)
		{
		}

		/// <summary>
		/// Craftable recipes always come before uncraftable ones: -1 or 1 is returned without
		/// ParseAlign, so direction affects only the tie-breaks that follow.
		/// </summary>
		protected override int CompareImpl(DataFormEquipRecipe s1, DataFormEquipRecipe s2)
		{
			reward_item_data_list1 = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(s1.reward_info_no);
			if(reward_item_data_list1.Count != 1 || reward_item_data_list1[0].item_type_no != Types.REWARD_TYPE_EQUIP)
			{
				mIsRewardEquip = false;
				return 0;
			}

			reward_item_data_list2 = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(s2.reward_info_no);
			if(reward_item_data_list2.Count != 1 || reward_item_data_list2[0].item_type_no != Types.REWARD_TYPE_EQUIP)
			{
				mIsRewardEquip = false;
				return 0;
			}

			bool is_possible1 = IsPossibleMakeEquip(s1);
			bool is_possible2 = IsPossibleMakeEquip(s2);

			if (is_possible1)
			{
				if (is_possible2)
					return 0;
				else
					return -1;
			}
			else
			{
				if (is_possible2)
					return 1;
				else
					return 0;
			}
		}

		/// <summary>
		/// Counts owned equips of the material's info no, unlike doProductEquip, which only needs a
		/// chosen base equip. Gold is not checked here.
		/// </summary>
		private bool IsPossibleMakeEquip(DataFormEquipRecipe form)
		{
			if(form == null)
				return false;

			cUserInfo userInfo = GlobalData.Instance.UserInfo;

			if(form.material_1_target_type == Types.REWARD_TYPE_EQUIP)
			{
				if(userInfo.GetEquipCount(form.material_1_info_no) < form.material_1_cnt)
					return false;
			}
			else
			{
				if(!HasMaterialItem(userInfo.GetItemByItemInfoNo(form.material_1_info_no), form.material_1_cnt))
					return false;
			}

			// As in doProductEquip, materials 2 and 3 are checked only when their info no is above 0.
			if(form.material_2_item_info_no > 0 && !HasMaterialItem(userInfo.GetItemByItemInfoNo(form.material_2_item_info_no), form.material_2_item_info_no_cnt))
				return false;

			if(form.material_3_item_info_no > 0 && !HasMaterialItem(userInfo.GetItemByItemInfoNo(form.material_3_item_info_no), form.material_3_item_info_no_cnt))
				return false;

			return true;
		}

		private bool HasMaterialItem(cItemInfo item_info, int need_cnt)
		{
			if(item_info == null)
				return false;

			if(item_info.mCount < need_cnt)
				return false;

			return true;
		}
	}
	
	public class CompareGrade : CompareBase
	{
		public CompareGrade(cUISortMenu.EAlign align)
			: base(align)
		{
		}

		/// <summary>
		/// Equal grades fall through to DefaultCompare, which compares grade again and then moves
		/// on to special, name and info no.
		/// </summary>
		protected override int CompareImpl(DataFormEquipRecipe s1, DataFormEquipRecipe s2)
		{
			List<DataFormRewardItemInfo> reward_list1 = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(s1.reward_info_no);
			if(reward_list1.Count != 1 || reward_list1[0].item_type_no != Types.REWARD_TYPE_EQUIP)
			{
				mIsRewardEquip = false;
				return 0;
			}

			List<DataFormRewardItemInfo> reward_list2 = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(s2.reward_info_no);
			if(reward_list2.Count != 1 || reward_list2[0].item_type_no != Types.REWARD_TYPE_EQUIP)
			{
				mIsRewardEquip = false;
				return 0;
			}

			DataFormEquip equip_form1 = GameData.Instance.mEquip.Get(reward_list1[0].item_info_no);
			DataFormEquip equip_form2 = GameData.Instance.mEquip.Get(reward_list2[0].item_info_no);

			return ParseAlign(equip_form1.mGrade.CompareTo(equip_form2.mGrade));
		}
	}

	public class CompareRare : CompareBase
	{
		public CompareRare(cUISortMenu.EAlign align)
			: base(align)
		{
		}

		/// <summary>
		/// Sorts on the equip form's mSpecial value; ties fall through to DefaultCompare.
		/// </summary>
		protected override int CompareImpl(DataFormEquipRecipe s1, DataFormEquipRecipe s2)
		{
			List<DataFormRewardItemInfo> reward_list1 = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(s1.reward_info_no);
			if(reward_list1.Count != 1 || reward_list1[0].item_type_no != Types.REWARD_TYPE_EQUIP)
			{
				mIsRewardEquip = false;
				return 0;
			}

			List<DataFormRewardItemInfo> reward_list2 = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(s2.reward_info_no);
			if(reward_list2.Count != 1 || reward_list2[0].item_type_no != Types.REWARD_TYPE_EQUIP)
			{
				mIsRewardEquip = false;
				return 0;
			}
			
			DataFormEquip equip_form1 = GameData.Instance.mEquip.Get(reward_list1[0].item_info_no);
			DataFormEquip equip_form2 = GameData.Instance.mEquip.Get(reward_list2[0].item_info_no);

			return ParseAlign(equip_form1.mSpecial.CompareTo(equip_form2.mSpecial));
		}
	}
	
	public class CompareName : CompareBase
	{
		public CompareName(cUISortMenu.EAlign align)
			: base(align)
		{
		}
		
		/// <summary>
		/// string.CompareTo uses the current culture, so name order can differ between device
		/// languages.
		/// </summary>
		protected override int CompareImpl(DataFormEquipRecipe s1, DataFormEquipRecipe s2)
		{
			List<DataFormRewardItemInfo> reward_list1 = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(s1.reward_info_no);
			if(reward_list1.Count != 1 || reward_list1[0].item_type_no != Types.REWARD_TYPE_EQUIP)
			{
				mIsRewardEquip = false;
				return 0;
			}

			List<DataFormRewardItemInfo> reward_list2 = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(s2.reward_info_no);
			if(reward_list2.Count != 1 || reward_list2[0].item_type_no != Types.REWARD_TYPE_EQUIP)
			{
				mIsRewardEquip = false;
				return 0;
			}

			DataFormEquip equip_form1 = GameData.Instance.mEquip.Get(reward_list1[0].item_info_no);
			DataFormEquip equip_form2 = GameData.Instance.mEquip.Get(reward_list2[0].item_info_no);

			return ParseAlign(equip_form1.mName.CompareTo(equip_form2.mName));
		}
	}
	#endregion
}
