/*
 * Runs the popup where the player picks a crafting recipe from one of two tabbed scroll lists and
 * sends a production request. SetData loads the recipe lists from GameData, builds the sort menu
 * and scroll views, and selects the first jewel recipe; the lists must be loaded before any
 * refresh reads them. Clicking a row goes through SetRecipeMake into BuildUIEquipRecipe, which
 * fills the reward and material panels. RecipeRewardInfo.RecipeData is the shared current
 * selection that every later step reads. The production button checks gold and materials locally,
 * then calls the server, and ResultProductEquip updates the user's inventory and opens a result
 * popup before the lists are reloaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class cUIProductJewelStone : PopupBase
{
	public GameObject TopAddInfo;

	public UIDraggablePanel2 JewelStoneScrollView;
	public UIDraggablePanel2 UpgradeStoneScrollView;

	public cUIRecipeRewardInfo RecipeRewardInfo;
	public cUIEquipRecipeMaterialEquip RecipeMatEquip;
	public cUIEquipRecipeMaterialItem[] RecipeMatItem;
	
	public UILabel Cost;
	public UIGrid MatGrid;

	public GameObject[] TabActiveList;
	public GameObject[] TabDeactiveList;

	public GameObject JewelStoneTapGroup;
	public GameObject UpgradeStoneTapGroup;
	
	public cUISortMenu SortMenu;

	public GameObject[] IndexActiveList;
	public GameObject[] IndexDeactiveList;

	/// <summary>
	/// Recipe lists loaded from GameData by InitUIData. The first feeds the jewel tab, and
	/// GetUpgradeStoneList chooses among the other four by the index filter.
	/// </summary>
	List<DataFormEquipRecipe> mJewelStoneList;
	List<DataFormEquipRecipe> mUpgradeStoneList;
	List<DataFormEquipRecipe> mFragmentOfSunList;
	List<DataFormEquipRecipe> mStoneOfMoonList;
	List<DataFormEquipRecipe> mAccesoryMaterialList;

	/// <summary>
	/// Row objects returned by the scroll views' Init, which SetActiveRecipeListItem walks to move
	/// the highlight. They are replaced only when the matching list is non-empty.
	/// </summary>
	List<UIListItem> mJewelStoneListItem = new List<UIListItem>();
	List<UIListItem> mUpgradeStoneListItem = new List<UIListItem>();


	public enum TAP_TYPE
	{
		JEWEL_STONE = 0,
		UPGRADE_STONE,
		COUNT,
	}
	TAP_TYPE mCurrentTapType;

	/// <summary>
	/// Values index IndexActiveList and IndexDeactiveList and pick the list in GetUpgradeStoneList;
	/// the filter only matters on the upgrade-stone tab.
	/// </summary>
	public enum INDEX_TYPE
	{
		ALL = 0,
		WEAPON,
		ARMOR,
		ACCESSORY,
	}
	INDEX_TYPE mCurrentIndexType;

	cPopupEquipMakingPlay.showHeroDetailEquipDelegate mCallback = null;

	public override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Resets to the jewel tab and the ALL filter, then builds the UI. InitUIData must run before
	/// RefreshScrollList and the first BuildUIEquipRecipe, since both read the loaded lists. With
	/// no jewel recipes, the panels are cleared through a null recipe.
	/// </summary>
	public void SetData( cPopupEquipMakingPlay.showHeroDetailEquipDelegate callback)
	{
		mCallback = callback;
		mCurrentTapType = TAP_TYPE.JEWEL_STONE;
		mCurrentIndexType = INDEX_TYPE.ALL;

		Init();

		InitUIData();

		InitSortMenu();

		RefreshScrollList(true);

		if(mJewelStoneList.Count > 0)
		{
			BuildUIEquipRecipe(mJewelStoneList[0]);
			
			SetActiveRecipeListItem();
		}
		else
		{
			BuildUIEquipRecipe(null);
		}

		RefreshTab();
		RefreshIndex();
	}

	public void doBack()
	{
		ClosePopup();

		if(closedCallback != null)
			closedCallback();
	}

	/// <summary>
	/// Called after a successful production. It loads the lists from GameData again, asks the sort
	/// menu to re-sort, and rebinds the scroll views without resetting their scroll ratio.
	/// </summary>
	void OnEquipListRecipe()
	{
		InitUIData();
		SortMenu.ReSortMenu();
		RefreshScrollList();
	}

	void Init()
	{
		mbUseDarkBG = false;
		
		// Builds the header currency bar from TopAddInfo. A null result only shows an error popup,
		// and setup continues.
		GameObject top_add_info = Util.makeTopAdd( TopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);

		if(top_add_info != null)
		{
			top_add_info.transform.localScale = Vector3.one;
		}
		else
		{
			Popup.Show( "TopAdd does not make Error!!");
		}
	}

	void InitSortMenu()
	{
		cUISortMenu.tSortData[] sort_list = {
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_EQUIP_ALIGN_MAKING"), SortMenuMakingPossible),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_NAME"), SortMenuName),
		};
		SortMenu.MakeMenu(sort_list);
	}

	void InitUIData()
	{
		mJewelStoneList = GameData.Instance.mEquipRecipe.ToListByDivisionType(DataEquipRecipe.EDivisionType.JewelStone);
		mUpgradeStoneList = GameData.Instance.mEquipRecipe.GetUpgradeStoneList();
		mFragmentOfSunList = GameData.Instance.mEquipRecipe.ToListByDivisionType(DataEquipRecipe.EDivisionType.FragmentOfSun);
		mStoneOfMoonList = GameData.Instance.mEquipRecipe.ToListByDivisionType(DataEquipRecipe.EDivisionType.StoneOfMoon);
		mAccesoryMaterialList = GameData.Instance.mEquipRecipe.ToListByDivisionType(DataEquipRecipe.EDivisionType.AccessoryMaterial);
	}

	/// <summary>
	/// Maps the index filter to one of the four upgrade-side lists; for example, WEAPON returns
	/// mFragmentOfSunList. The stored list itself is returned, so sorting it elsewhere shows here.
	/// </summary>
	List<DataFormEquipRecipe> GetUpgradeStoneList()
	{
		List<DataFormEquipRecipe> recipeList = new List<DataFormEquipRecipe>();

		switch(mCurrentIndexType)
		{
		case INDEX_TYPE.ALL:			recipeList = mUpgradeStoneList;	break;
		case INDEX_TYPE.WEAPON:			recipeList = mFragmentOfSunList;	break;
		case INDEX_TYPE.ARMOR:			recipeList = mStoneOfMoonList;	break;
		case INDEX_TYPE.ACCESSORY:		recipeList = mAccesoryMaterialList;	break;
		}

		return recipeList;
	}

	/// <summary>
	/// Rebinds both scroll views to their current lists. An empty list skips Init, which leaves
	/// that view and its row list as they were. When is_first is set, each bound view's ScrollRatio
	/// is also reset to 0.
	/// </summary>
	void RefreshScrollList( bool is_first = false )
	{
		if (mJewelStoneList.Count > 0)
		{
			mJewelStoneListItem = JewelStoneScrollView.Init(mJewelStoneList.Count, OnChangeScrollJewelStone);
			if (is_first)
			{
				JewelStoneScrollView.ScrollRatio = 0f;
			}
		}

		List<DataFormEquipRecipe> recipeList = GetUpgradeStoneList();

		if (recipeList.Count > 0)
		{
			mUpgradeStoneListItem = UpgradeStoneScrollView.Init(recipeList.Count, OnChangeScrollUpgradeStone);
			if (is_first)
			{
				UpgradeStoneScrollView.ScrollRatio = 0f;
			}
		}
	}

	/// <summary>
	/// Row-fill callback from the jewel scroll view. It binds the recipe at index to the reused
	/// row, hooks the row's click to SetRecipeMake, and highlights it only when it equals the
	/// panel's current recipe. An index past the list end leaves the row unchanged.
	/// </summary>
	void OnChangeScrollJewelStone(UIListItem item, int index)
	{
		if(this.gameObject == null)
			return;
		
		if(mJewelStoneList == null)
			return;
		
		if(index >= mJewelStoneList.Count)
			return;
		
		cUIRecipeListItem recipeItem = item.Target.GetComponent<cUIRecipeListItem>();
		if(recipeItem != null)
		{
			recipeItem.SetData( mJewelStoneList[ index ]);
			recipeItem.SetRecipeCallback = SetRecipeMake;
			
			if(RecipeRewardInfo.RecipeData != null)
			{
				if( RecipeRewardInfo.RecipeData == recipeItem.RecipeData)
					recipeItem.ActiveSelect(true);
				else
					recipeItem.ActiveSelect(false);
			}
		}
	}

	/// <summary>
	/// Works like OnChangeScrollJewelStone, but takes the recipe from the list the current filter
	/// selects, so a filter change followed by RefreshScrollList refills rows from the new list.
	/// </summary>
	void OnChangeScrollUpgradeStone(UIListItem item, int index)
	{
		if(this.gameObject == null)
			return;
		
		if(mJewelStoneList == null)
			return;

		List<DataFormEquipRecipe> recipeList = GetUpgradeStoneList();

		if(index >= recipeList.Count)
			return;
		
		cUIRecipeListItem recipeItem = item.Target.GetComponent<cUIRecipeListItem>();
		if(recipeItem != null)
		{
			recipeItem.SetData(recipeList[ index ]);
			recipeItem.SetRecipeCallback = SetRecipeMake;
			
			if(RecipeRewardInfo.RecipeData != null)
			{
				if( RecipeRewardInfo.RecipeData == recipeItem.RecipeData)
					recipeItem.ActiveSelect(true);
				else
					recipeItem.ActiveSelect(false);
			}
		}
	}

	/// <summary>
	/// Checks everything locally before sending and stops at the first failure with a popup. The
	/// order is gold against make_equip_cost, then the first material, then the second and third
	/// materials, which are checked only when their info numbers are above 0.
	/// </summary>
	void OnProductJewelStone()
	{
		DataFormEquipRecipe form_data = RecipeRewardInfo.RecipeData;
		if(form_data == null)
			return;

		cUserInfo UserInfo = GlobalData.Instance.UserInfo;
		if(UserInfo.mGold < form_data.make_equip_cost)
		{
			Popup.Show( DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_GOLD"));
			return;
		}

		// With target type 2, the first material is an equipment piece that must be chosen in
		// RecipeMatEquip. Otherwise it is an item whose owned count must reach material_1_cnt.
		if(form_data.material_1_target_type == 2)
		{
			if(RecipeMatEquip.EquipInfo == null)
			{
				Popup.Show( DataString.Get("UI_LABEL_PRODUCT_EQUIP_FAIL"), DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_EQUIP_BASE"));
				return;
			}
		}
		else
		{
			if(!hasMatItem(GlobalData.Instance.UserInfo.GetItemByItemInfoNo(form_data.material_1_info_no), form_data.material_1_cnt))
			{
				Popup.Show( DataString.Get("UI_LABEL_PRODUCT_EQUIP_FAIL"), DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_MATERIAL"));
				return;
			}
		}

		if(form_data.material_2_item_info_no > 0)
		{
			if(!hasMatItem(GlobalData.Instance.UserInfo.GetItemByItemInfoNo(form_data.material_2_item_info_no), form_data.material_2_item_info_no_cnt))
			{
				Popup.Show( DataString.Get("UI_LABEL_PRODUCT_EQUIP_FAIL"), DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_MATERIAL"));
				return;
			}
		}

		if(form_data.material_3_item_info_no > 0)
		{
			if(!hasMatItem(GlobalData.Instance.UserInfo.GetItemByItemInfoNo(form_data.material_3_item_info_no), form_data.material_3_item_info_no_cnt))
			{
				Popup.Show( DataString.Get("UI_LABEL_PRODUCT_EQUIP_FAIL"), DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_MATERIAL"));
				return;
			}
		}

		ProductJewelStone(RecipeMatEquip.EquipInfo);
	}


	/// <summary>
	/// An owned count equal to the need passes: mCount 5 with need_cnt 5 returns true, while 4
	/// returns false. A missing item counts as not enough.
	/// </summary>
	public bool hasMatItem( cItemInfo item_info, int need_cnt)
	{
		if(item_info == null)
			return false;

		if(item_info.mCount < need_cnt)
			return false;

		return true;
	}

	public void OnTabJewelStone()
	{
		mCurrentTapType = TAP_TYPE.JEWEL_STONE;
		RefreshTab();
		RefreshIndex();
	}

	public void OnTabUpgradeStone()
	{
		mCurrentTapType = TAP_TYPE.UPGRADE_STONE;
		RefreshTab();
		RefreshIndex();
	}

	/// <summary>
	/// Activates only the active marker at the current tab's index and the inactive markers at
	/// every other index, then shows that tab's scroll view. Null entries are skipped.
	/// </summary>
	void RefreshTab()
	{
		for (int i = 0; i < TabActiveList.Length; ++i)
		{
			if (TabActiveList[i] != null)
			{
				if (i == (int)mCurrentTapType)
					TabActiveList[i].SetActive(true);
				else
					TabActiveList[i].SetActive(false);
			}
		}
		
		for (int i = 0; i < TabDeactiveList.Length; ++i)
		{
			if (TabDeactiveList[i] != null)
			{
				if (i == (int)mCurrentTapType)
					TabDeactiveList[i].SetActive(false);
				else
					TabDeactiveList[i].SetActive(true);
			}
		}

		switch(mCurrentTapType)
		{
		case TAP_TYPE.JEWEL_STONE:
			JewelStoneScrollView.gameObject.SetActive(true);
			UpgradeStoneScrollView.gameObject.SetActive( false);
			break;

		case TAP_TYPE.UPGRADE_STONE:
			JewelStoneScrollView.gameObject.SetActive( false);
			UpgradeStoneScrollView.gameObject.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Swaps the filter button groups by tab. The filter markers are updated only while the
	/// upgrade-stone tab is current, and switching to that tab calls this again to sync them.
	/// </summary>
	void RefreshIndex()
	{
		switch(mCurrentTapType)
		{
		case TAP_TYPE.JEWEL_STONE:
			JewelStoneTapGroup.SetActive(true);
			UpgradeStoneTapGroup.SetActive(false);
			break;

		case TAP_TYPE.UPGRADE_STONE:
			JewelStoneTapGroup.SetActive(false);
			UpgradeStoneTapGroup.SetActive(true);

			for (int i = 0; i < IndexActiveList.Length; ++i)
			{
				if (IndexActiveList[i] != null)
				{
					if (i == (int)mCurrentIndexType)
						IndexActiveList[i].SetActive(true);
					else
						IndexActiveList[i].SetActive(false);
				}
			}
			
			for (int i = 0; i < IndexDeactiveList.Length; ++i)
			{
				if (IndexDeactiveList[i] != null)
				{
					if (i == (int)mCurrentIndexType)
						IndexDeactiveList[i].SetActive(false);
					else
						IndexDeactiveList[i].SetActive(true);
				}
			}
			break;
		}
	}

	void OnClickIndexAll()
	{
		mCurrentIndexType = INDEX_TYPE.ALL;
		
		RefreshIndex();
		RefreshScrollList();
	}
	
	void OnClickIndexWeapon()
	{
		mCurrentIndexType = INDEX_TYPE.WEAPON;
		
		RefreshIndex();
		RefreshScrollList();
	}
	
	void OnClickIndexArmor()
	{
		mCurrentIndexType = INDEX_TYPE.ARMOR;
		
		RefreshIndex();
		RefreshScrollList();
	}
	
	void OnClickIndexAccessoryMaterial()
	{
		mCurrentIndexType = INDEX_TYPE.ACCESSORY;
		
		RefreshIndex();
		RefreshScrollList();
	}

	/// <summary>
	/// Opens the evolution popup only when the selected recipe rewards exactly one entry and its
	/// item_type_no is 2. A base making number of 0 or less shows a notice instead.
	/// </summary>
	void OnEquipEvoInfo()
	{
		if(RecipeRewardInfo.RecipeData == null)
			return;

		List<DataFormRewardItemInfo> reward_data = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(RecipeRewardInfo.RecipeData.reward_info_no);

		if(reward_data.Count != 1)
			return;

		if(reward_data[0].item_type_no != 2)
			return;

		int mEquipMakingInfoNo = GameData.Instance.mEquipRecipe.GetBaseEquipMakeInfoNo(reward_data[0].item_info_no);

		if(mEquipMakingInfoNo <= 0)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_EVOLUTION_NONE_DATA"));
			return;
		}

		GameObject MainLnk = LocalDefine.GetPopupPrefab("Popup_EquipEvolution");
		GameObject Popup_EquipEvolution = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, MainLnk);
		cUIEquipEvolution CurUI = Popup_EquipEvolution.GetComponent<cUIEquipEvolution>();
		CurUI.SetData(reward_data[0].item_info_no);
	}

	/// <summary>
	/// Click handler given to every list row. It fills the panels, then recomputes the highlight on
	/// the rows of both lists so only the row matching the new recipe stays selected.
	/// </summary>
	public void SetRecipeMake( DataFormEquipRecipe recipe_data)
	{
		BuildUIEquipRecipe(recipe_data);

		SetActiveRecipeListItem();
	}

	/// <summary>
	/// Walks both row lists and skips rows with no component, no recipe data, or a ListItem.Index
	/// of -1. With no recipe selected, every remaining row is unhighlighted.
	/// </summary>
	void SetActiveRecipeListItem()
	{
		for(int i=0;i<mJewelStoneListItem.Count;++i)
		{
			if(mJewelStoneListItem[i] == null)
				continue;

			cUIRecipeListItem RecipeListitem = mJewelStoneListItem[i].Target.GetComponent<cUIRecipeListItem>();

			if(RecipeListitem == null)
				continue;

			if(RecipeListitem.RecipeData == null || RecipeListitem.ListItem.Index == -1)
				continue;

			if(RecipeRewardInfo.RecipeData != null)
			{
				bool is_active = RecipeRewardInfo.RecipeData == RecipeListitem.RecipeData;
				RecipeListitem.ActiveSelect(is_active);
			}
			else
			{
				RecipeListitem.ActiveSelect(false);
			}
		}

		for(int i=0;i<mUpgradeStoneListItem.Count;++i)
		{
			if(mUpgradeStoneListItem[i] == null)
				continue;
			
			cUIRecipeListItem RecipeListitem = mUpgradeStoneListItem[i].Target.GetComponent<cUIRecipeListItem>();
			
			if(RecipeListitem == null)
				continue;
			
			if(RecipeListitem.RecipeData == null || RecipeListitem.ListItem.Index == -1)
				continue;
			
			if(RecipeRewardInfo.RecipeData != null)
			{
				bool is_active = RecipeRewardInfo.RecipeData == RecipeListitem.RecipeData;
				RecipeListitem.ActiveSelect(is_active);
			}
			else
			{
				RecipeListitem.ActiveSelect(false);
			}
		}
	}

	/// <summary>
	/// Pushes one recipe, or null to clear, into the reward panel, the equipment slot and exactly
	/// three material slots, so RecipeMatItem needs at least three elements. MatGrid is
	/// repositioned after the slots change.
	/// </summary>
	void BuildUIEquipRecipe(DataFormEquipRecipe form)
	{
		RecipeRewardInfo.SetData(form);
		RecipeMatEquip.setData(form);
		RecipeMatItem[0].setData(form, 0);
		RecipeMatItem[1].setData(form, 1);
		RecipeMatItem[2].setData(form, 2);

		MatGrid.Reposition();
		
		if(form == null)
			Cost.text = string.Empty;
		else
			Cost.text = Util.getValueWithCommaToString( form.make_equip_cost);
	}

	/// <summary>
	/// Locks the screen for the request. OnFinish, set before EquipProduct is called, unlocks it
	/// and reloads the lists through OnEquipListRecipe when the request succeeded.
	/// </summary>
	void ProductJewelStone( cEquipInfo equip)
	{
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			
			if(is_success==true)
			{
				OnEquipListRecipe();
			}
		};
		
		// EquipInfo may be null for item-based recipes; 0 is then sent as the equipment number.
		Protocol.EquipProduct(RecipeRewardInfo.RecipeData.equip_make_info_no, (equip == null)? 0 : equip.mEquipNo, new tNetworkReceiver(this, ResultProductEquip, cNetworkManager.ERetryType.ForceRetry));
	}
	
	/// <summary>
	/// Server result handler. On a non-200 status it shows a popup matching the code, except for
	/// global errors, and advances the queue with 0. On success it updates the local inventory to
	/// match the server and opens the result popup.
	/// </summary>
	void ResultProductEquip(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status_code = res.Status;
		
		if(status_code != 200)
		{
			if(res.is_global_error == true)
			{
				next_step_callback(0);
				return;
			}
			
			if(status_code == 401 || status_code == 402)	// 제작시도 실패
			{
				Popup.Show( DataString.Get("UI_LABEL_PRODUCT_EQUIP_FAIL"), DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_EQUIP_BASE"));
			}
			else if(status_code == 405)						// 골드 모지람
			{
				Popup.Show( DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_GOLD"));
			}
			else
			{
				// Any other failure shows an error fader whose OK button returns to the previous
				// scene.
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res)).clickOk = delegate()
				{
					SceneChanger.LoadLevelPrev();
				};
			}
			
			next_step_callback(0);
			return;
		}

		cUIRootPopup.checkAchieveAlert ();

		// Consumed materials are removed before BuildUIEquipRecipe(null) below passes null to the
		// same panels, because the equipment and item numbers are read from those panels.
		cUserInfo UserInfo = GlobalData.Instance.UserInfo;

		if(RecipeMatEquip != null)
		{
			if(RecipeMatEquip.EquipInfo != null)
			{
				UserInfo.RemoveEquip(RecipeMatEquip.EquipInfo.mEquipNo);
			}
		}

		if(RecipeMatItem != null)
		{
			for(int i=0;i<RecipeMatItem.Length;++i)
			{
				if(RecipeMatItem[i].ItemInfo == null)
					continue;

				int RemoveItemNo = RecipeMatItem[i].ItemInfo.mItemNo;
				int RemoveItemCnt = RecipeMatItem[i].NeedMaterialCnt;

				UserInfo.RemoveItem(RemoveItemNo, RemoveItemCnt);
			}
		}

		BuildUIEquipRecipe(null);

		LitJson.JsonData ResultJson = res.ResultJson;

		int target_type = (int)ResultJson["target_type"];
		int target_no = (int)ResultJson["target_no"];
		int target_info_no = (int)ResultJson["target_info_no"];
		
		int item_socket_cnt = (int)ResultJson["item_socket_cnt"];
		// The defaults are cloned so that writing slots 0 and 1 from the response leaves the
		// shared INIT_EXTRA_ADDITIVE array unchanged.
		int[] additive_info_nos = (int[])cEquipInfo.INIT_EXTRA_ADDITIVE.Clone();

		if(ResultJson.ContainKey("extra_additive_info_no1"))
			additive_info_nos[0] = (int)ResultJson["extra_additive_info_no1"];

		if(ResultJson.ContainKey("extra_additive_info_no2"))
			additive_info_nos[1] = (int)ResultJson["extra_additive_info_no2"];
		
		// Gold is overwritten with the server's value rather than reduced locally by the cost.
		int user_currency = (int)ResultJson["gold"];
		UserInfo.mGold = user_currency;

		switch(target_type)
		{
		// The amount in item_socket_cnt is added to the user's stock and also shown in the result
		// popup through a new cItemInfo.
		case Types.REWARD_TYPE_ITEM:
			cItemInfo item_info = new cItemInfo(target_no, target_info_no, true);
			item_info.mCount = item_socket_cnt;
			UserInfo.AddItemAddCount(target_no, target_info_no, item_socket_cnt);

			if(item_info.mForm != null)
			{
				GameObject MainLnk = LocalDefine.GetPopupPrefab("Popup_Equiment_Making");
				GameObject Popup_Equiment_Making = GameObject.Instantiate(MainLnk) as GameObject;
				cPopupEquipMakingPlay CurUI = Popup_Equiment_Making.GetComponent<cPopupEquipMakingPlay>();
				CurUI.SetDataByItem(item_info, mCallback);
			}
			break;
		case Types.REWARD_TYPE_EQUIP:		// 장비
			// The equipment is built twice from the same socket count and additive numbers: once
			// as a cEquipInfo for the result popup, and once in the user's equipment through
			// AddEquip.
			DataFormEquip form = GameData.Instance.mEquip.Get(target_info_no);
			if(form == null)
				return;

			cEquipInfo equip = new cEquipInfo(target_no, form, 0, 0, 0, item_socket_cnt, cEquipInfo.INIT_SOCKET_ITEMS,0,0,cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, additive_info_nos, true);
			UserInfo.AddEquip(target_no, target_info_no, 0, 0, 0, item_socket_cnt, cEquipInfo.INIT_SOCKET_ITEMS, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, additive_info_nos, true );


			if(equip != null)
			{
				GameObject MainLnk = LocalDefine.GetPopupPrefab("Popup_Equiment_Making");
				GameObject Popup_Equiment_Making = GameObject.Instantiate(MainLnk) as GameObject;
				cPopupEquipMakingPlay CurUI = Popup_Equiment_Making.GetComponent<cPopupEquipMakingPlay>();
				CurUI.setData(equip, mCallback);
			}
			break;

		case Types.REWARD_TYPE_HERO:
			UserInfo.AddNewHero(target_no, target_info_no);
			break;
		}
		 
		next_step_callback(1);
	}

	/// <summary>
	/// Sorts all five lists, not only the visible one, so switching tab or filter keeps the chosen
	/// order.
	/// </summary>
	void SortMenuMakingPossible(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mJewelStoneList.Sort(new CompareMakingPossible(align));
		mUpgradeStoneList.Sort(new CompareMakingPossible(align));
		mFragmentOfSunList.Sort(new CompareMakingPossible(align));
		mStoneOfMoonList.Sort(new CompareMakingPossible(align));
		mAccesoryMaterialList.Sort(new CompareMakingPossible(align));
		
		RefreshScrollList();
	}
	
	void SortMenuName(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mJewelStoneList.Sort(new CompareName(align));
		mUpgradeStoneList.Sort(new CompareName(align));
		mFragmentOfSunList.Sort(new CompareName(align));
		mStoneOfMoonList.Sort(new CompareName(align));
		mAccesoryMaterialList.Sort(new CompareName(align));
		
		RefreshScrollList();
	}

	/// <summary>
	/// Comparer base. CompareImpl orders by its own key, and a tie falls back to make_name order
	/// with the direction applied by ParseAlign.
	/// </summary>
	public abstract class CompareBase : IComparer<DataFormEquipRecipe>
	{
		cUISortMenu.EAlign mAlign;
		protected abstract int CompareImpl(DataFormEquipRecipe s1, DataFormEquipRecipe s2);
		
		public CompareBase(cUISortMenu.EAlign align)
		{
			mAlign = align;
		}
		
		/// <summary>
		/// Descending flips the sign and reduces it to ±1, so a CompareTo result of -3 becomes 1.
		/// Any other align value passes ret through unchanged.
		/// </summary>
		protected int ParseAlign(int ret)
		{
			switch(mAlign)
			{
			case cUISortMenu.EAlign.Ascending: return ret;
			case cUISortMenu.EAlign.Descending:
				if (ret < 0)
					return 1;
				else if (ret > 0)
					return -1;
				return 0;
			default: return ret;
			}
		}
		
		public int Compare(DataFormEquipRecipe s1, DataFormEquipRecipe s2)
		{
			int ret = CompareImpl(s1, s2);
			if (ret != 0)
				return ret;
			
			return DefaultCompare(s1, s2);
		}
		
		protected int DefaultCompare(DataFormEquipRecipe s1, DataFormEquipRecipe s2)
		{
			return ParseAlign(s1.make_name.CompareTo(s2.make_name));
		}
	}
	
	/// <summary>
	/// Makeable recipes sort before unmakeable ones. This result does not pass through ParseAlign,
	/// so both directions keep makeable recipes first, and only the name order within each group is
	/// reversed.
	/// </summary>
	public class CompareMakingPossible : CompareBase
	{
		public CompareMakingPossible(cUISortMenu.EAlign align) : base(align)
		{}
		
		protected override int CompareImpl(DataFormEquipRecipe s1, DataFormEquipRecipe s2)
		{
			bool is_make1 = IsPossibleMake(s1);
			bool is_make2 = IsPossibleMake(s2);

			if(is_make1)
			{
				if(is_make2)
					return 0;
				else
					return -1;
			}
			else
			{
				if(is_make2)
					return 1;
				else
					return 0;
			}
		}

		/// <summary>
		/// Uses the same rules as cUIRecipeListItem. The first material of target type 2 counts
		/// owned equipment against material_1_cnt rather than a selected piece, and materials 2 and
		/// 3 are checked only when their info numbers are above 0.
		/// </summary>
		bool IsPossibleMake( DataFormEquipRecipe mForm)
		{			
			if(mForm == null)
				return false;
			
			if(mForm.material_1_target_type == 2)
			{
				int EquipCount = GlobalData.Instance.UserInfo.GetEquipCount(mForm.material_1_info_no);
				if(EquipCount < mForm.material_1_cnt)
					return false;
			}
			else
			{
				if(!HasMaterialItem(GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mForm.material_1_info_no), mForm.material_1_cnt))
					return false;
			}

			if(mForm.material_2_item_info_no > 0)
			{
				if(!HasMaterialItem(GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mForm.material_2_item_info_no), mForm.material_2_item_info_no_cnt))
					return false;
			}
			
			if(mForm.material_3_item_info_no > 0)
			{
				if(!HasMaterialItem(GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mForm.material_3_item_info_no), mForm.material_3_item_info_no_cnt))
					return false;
			}
			
			return true;
		}
		
		bool HasMaterialItem( cItemInfo item_info, int need_cnt)
		{
			if(item_info == null)
				return false;
			
			if(item_info.mCount < need_cnt)
				return false;
			
			return true;
		}
	}
	
	public class CompareName : CompareBase
	{
		public CompareName(cUISortMenu.EAlign align) : base(align)
		{}
		
		protected override int CompareImpl(DataFormEquipRecipe s1, DataFormEquipRecipe s2)
		{
			return ParseAlign( s1.make_name.CompareTo(s2.make_name));
		}
	}
}
