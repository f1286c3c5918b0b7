/*
 * Home land detail popup that shows the player's land level, experience, buffs, stored resources,
 * posted heroes and hired mercenary, with buttons that open related popups. Start remembers the
 * current placement group, builds the UI and holds a screen lock until a frame-drop wait ends.
 * BuildUI switches to the social group to draw the heroes, and ClosePopup switches back to the
 * remembered group. BuildUI runs again on resume and when the upgrade or hero management popups
 * close. Update refreshes the reward timer every frame.
 */
using static Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;

public class cUIHomeLandDetailInfo : PopupBase
{
	/// <summary>
	/// Label and gauge pair for one stored resource; it is serializable so it can be set up in the
	/// Unity inspector.
	/// </summary>
	[Serializable]
	public class cUIHomeLandResourceInfo
	{
		public UILabel Amount;
		public UISlider AmountSlider;
	}

	public UILabel Name;
	public UILabel Level;
	public UISprite LandIcon;
	public UILabel expLabel;
	public UISlider expSlider;
	public UILabel HaveLandCnt;
	public UILabel RewardRemainTime;
	public UILabel RewardRemainTime2;
	public UISlider RewardRemainBar;

	public cUILandHireSoldierInfo HireSoldierInfo;
	public cUILandBuffInfo[] Buff;
	public cUILandHeroInfo[] Heros;
	public cUILandHeroInfo Mercenary;
	public UILabel[] ResourceGain;
    public cUIHomeLandResourceInfo[] HaveResourceInfo;

	public GameObject BuyMercenary;
	public UILabel RemainSoldierCount;

	/// <summary>
	/// Group index that was active when the popup opened, restored on close.
	/// </summary>
	int m_nPreGroupIndex = 0;

	void Start()
	{
		m_nPreGroupIndex = cPlacementGroupManager.Instance.GetCurrentGroupIndex();

		BuildUI();

		// Input stays blocked until the frame-drop wait finishes; then the lock is released and
		// CreateFinished runs.
		ScreenLock.Instance.LockWithoutImg(); 
			
		LocalDefine.WaitFrameDrop(
			delegate()
			{
				ScreenLock.Instance.UnLock();
				CreateFinished(); 
		});

		// The hire list starts hidden and is shown only by OnHireSoldierButton after a successful
		// query.
		HireSoldierInfo.gameObject.SetActive(false);
		HireSoldierInfo.OnBuyButtonCallback = HireSoldierBuyCallback;
	}

	public override void ClosePopup( )
	{
		// The saved index is converted with GetClientToServerSortNo before it is set, and this
		// happens before the base close runs.
		cPlacementGroupManager.Instance.setCurrentGroupIndex(cPlacementGroupManager.GetClientToServerSortNo(m_nPreGroupIndex));
		base.ClosePopup();
	}

	void BuildUI()
	{
		Name.text = LocalDefine.GetConcatString( GlobalData.Instance.UserInfo.mNick," ",DataString.Get("UI_LABEL_HOMELAND") );

		cNewLandMyInfo my_info = cNewLandManager.Instance.NewLandMyInfo;
		
		Level.text = LocalDefine.GetConcatString("Lv ",my_info.m_baseInfo.home_land_level);

		int max_land = GameData.Instance.mHomeLandInfo.GetLandCount(cNewLandManager.Instance.MyHomeLandInfo.home_land_level);
		// Owned lands against the maximum for the current level, with color tags, for example 3/5.
		HaveLandCnt.text = LocalDefine.GetConcatString("<ffb900>",my_info.m_landInfo.land_list.Count.ToString(),"<e1f3fd>/", max_land.ToString());
		
		Buff[0].SetData(cUILandBuffInfo.EType.Attack, my_info.m_baseInfo.attack_plus_level);
		Buff[1].SetData(cUILandBuffInfo.EType.Defence, my_info.m_baseInfo.defense_plus_level);
		Buff[2].SetData(cUILandBuffInfo.EType.HP, my_info.m_baseInfo.hp_plus_level);

		int max_level = GameData.Instance.mHomeLandInfo.GetMaxLevel();
		// At or above the top level the bar is full and labelled MAX, so no next level is looked
		// up.
		if(my_info.m_baseInfo.home_land_level >= max_level)
		{
			expLabel.text = "MAX";
			expSlider.value = 1;
		}
		else
		{
			DataFormHomeLandInfo current_home_land_info = GameData.Instance.mHomeLandInfo.Get(my_info.m_baseInfo.home_land_level);
			DataFormHomeLandInfo next_home_land_info = GameData.Instance.mHomeLandInfo.Get(my_info.m_baseInfo.home_land_level+1);

			// Progress is measured within the current level. With 100 points needed for this
			// level, 300 for the next and 150 held, the label reads 50 / 200 and the bar shows
			// 0.25.
			int total_point = next_home_land_info.need_level_up_point - current_home_land_info.need_level_up_point;
			int my_point = my_info.level_up_point - current_home_land_info.need_level_up_point;

			expLabel.text = LocalDefine.GetConcatString(my_point," / ",total_point);
			expSlider.value = (float)my_point/(float)total_point;
		}


		int amount = 0;
		UISprite forward_sprite = null;
		DataFormHomeLandUpgradeInfo mining_info = GameData.Instance.mHomeLandUpgradeInfo.Get( (int)DataFormHomeLandInfo.UpgradeTypeNo.MINING ); 
		// The mining bonus percent is the upgrade value times the levels above 1. For example,
		// value 5 at level 3 gives +10%, and level 1 gives 0.
		int mining_amount = (mining_info.value * (cNewLandManager.Instance.MyHomeLandInfo.mining_plus_level-1));
		
		for (int i = 0; i < 4; i++)
		{
			// Slots 0 to 3 map to resource types 1 to 4.
			amount = my_info.GetAllStorageAmount((NewLandDefine.LandResourceType)(i+1));
            HaveResourceInfo[i].Amount.text = LocalDefine.GetConcatString(amount.ToString(), "/", my_info.m_baseInfo.GetMaxItemStorage());
            // The fill is the stored amount divided by the storage cap.
            HaveResourceInfo[i].AmountSlider.value = (float)amount / my_info.m_baseInfo.GetMaxItemStorage();

			forward_sprite = HaveResourceInfo[i].AmountSlider.foregroundWidget.gameObject.GetComponent<UISprite>();
			// The gauge sprite steps by amount: below 1199, below 2399, below 4799, and anything
			// higher.
			if(amount < 1199)
			{
				forward_sprite.spriteName = "gage_07";
			}
			else if(amount < 2399)
			{
				forward_sprite.spriteName = "gage_06";
			}
			else if(amount < 4799)
			{
				forward_sprite.spriteName = "gage_05";
			}
			else
			{
				forward_sprite.spriteName = "gage_03";
			}
			
			// Per-minute production text, followed by the shared mining bonus percent.
			string per_min = string.Format( DataString.Get("UI_TEXT_MINING_PER_MINUTE"), my_info.GetAllPerMinProduction((NewLandDefine.LandResourceType)(i+1)));
			ResourceGain[i].text = string.Format("<07FA46>{0} <FFFCA5> +{1}%",per_min,mining_amount);
		}

		forward_sprite = HaveResourceInfo[4].AmountSlider.foregroundWidget.gameObject.GetComponent<UISprite>();
		if(amount < 1199)
		{
			forward_sprite.spriteName = "gage_07";
		}
		else if(amount < 2399)
		{
			forward_sprite.spriteName = "gage_06";
		}
		else if(amount < 4799)
		{
			forward_sprite.spriteName = "gage_05";
		}
		else
		{
			forward_sprite.spriteName = "gage_03";
		}

		for(int i=0;i<Heros.Length;i++)
		{
			// Every hero slot is cleared first, so positions with no hero show as empty.
			Heros[i].SetEmptyShowBack();
		}			
		
		//소셜그룹으로 강제 전환 후 드로우
		cPlacementGroupManager.Instance.SetCurrentGroupForSocialGroup();
		// Group 1 is refreshed and its heroes read after the forced switch.
		cPlacementGroupManager.Instance.getGroupInfo(1).updateList();
		List<cHeroInfo> list = cPlacementGroupManager.Instance.getGroupHeroInfoList(1);

		for (int i = 0; i < list.Count; i++)
		{
			// The grid position is turned into a slot index, so Heros needs a slot for every index
			// this can return.
			int pos = LocalDefine.GetHeroPositionBySequence(list[i].position.x, list[i].position.y);
			Heros[pos].SetHero(list[i].hero_info_no, list[i].LevelInfo.Level, list[i].UpgradeLevelInfo.mCurrStrengthenLevel, list[i].IsLeader,false, list[i].CostumeInfo.costume_info_no);
		}



		SetMercenary();
	}

	void SetMercenary()
	{
		List<tNewLandHireSoldierInfo> hire_soldier_list = cNewLandManager.Instance.NewLandMyInfo.m_landInfo.GetHomeLandHireSoldierInfo();

		// When there is no hired soldier, or the soldier has no hero data, the buy button is shown
		// and the mercenary slot and counter are hidden.
		if(hire_soldier_list.Count == 0 || hire_soldier_list[0].hero_info == null)
		{
			BuyMercenary.SetActive(true);
			Mercenary.SetEmpty();

			Mercenary.gameObject.SetActive(false);
			RemainSoldierCount.gameObject.SetActive(false);
		}
		else
		{
			RemainSoldierCount.gameObject.SetActive(true);

			BuyMercenary.SetActive(false);			
			Mercenary.gameObject.SetActive(true);
			Mercenary.SetHero(hire_soldier_list[0].hero_info.hero_info_no, hire_soldier_list[0].hero_info.LevelInfo.Level, hire_soldier_list[0].hero_info.UpgradeLevelInfo.mCurrStrengthenLevel, true,false, hire_soldier_list[0].hero_info.CostumeInfo.costume_info_no);
			// Remaining uses over MAX_SOLDIER_COUNT.
			RemainSoldierCount.text = LocalDefine.GetConcatString("<FFCC00>", hire_soldier_list[0].left_use_cnt,"<FFFFFF>/"+NewLandDefine.MAX_SOLDIER_COUNT);
		}
	}

	/// <summary>
	/// Called from the hire list; opens a confirmation popup for the chosen soldier.
	/// </summary>
	void HireSoldierBuyCallback(tNewLandRegisteredHireSoldierInfo hire_soldier_info)
	{
		GameObject prefrab = LocalDefine.GetPopupPrefab("Popup_Plunder_Buy_Mercenary");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefrab);
		cUIPopupNewLandHireSoldierAsk ui = obj.GetComponent<cUIPopupNewLandHireSoldierAsk>();

		ui.SetData(hire_soldier_info);

		ui.clickCancel = delegate() { ui.ClosePopup(); };
		ui.clickOk = delegate() 
		{ 
			// The cost depends on the hero grade and is checked against gold only when OK is
			// pressed.
			int Cost = cNewLandManager.Instance.DataInfo.GetHireSoldierCostByGold(hire_soldier_info.hero.hero_data.grade);

			if(GlobalData.Instance.UserInfo.mGold < Cost)
			{
				// Not enough gold opens the gold charge shop and leaves the confirmation open.
				LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);
			}
			else
			{
				//!!!구매 
				cNewLandManager.Instance.QueryHireSoldier(GlobalData.Instance.UserInfo.mUserNo, hire_soldier_info.hire_soldier_seq, true, 
				                                          (cNewLandManager.EResult result)=>
				{
					// Only on success is the mercenary slot redrawn, the hire list refreshed and
					// hidden, and the confirmation closed; on failure everything stays as it was.
					if(result == cNewLandManager.EResult.Success)
					{
						SetMercenary();

						HireSoldierInfo.SetData(cNewLandManager.Instance.GetRegisteredHireSoldierList());
						ui.ClosePopup();
						HireSoldierInfo.gameObject.SetActive(false);
					}
				});
			}
		};
	}

	void OnHireSoldierButton()
	{
		// Hiring needs guild membership, and a guild number of 0 or less counts as none.
		if(GlobalData.Instance.UserInfo.mGuildNo <= 0)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"),DataString.Get("UI_ALERT_YOU_MUST_JOIN_THE_GUILD"));
			return;
		}

		cNewLandManager.Instance.QueryGetRegisteredHireSoldierList
		(
			(cNewLandManager.EResult result)=>
			{ 
				// The list is shown only after the server query succeeds.
				if(result == cNewLandManager.EResult.Success)
				{
					HireSoldierInfo.gameObject.SetActive(true);
					HireSoldierInfo.SetData(cNewLandManager.Instance.GetRegisteredHireSoldierList());
				} 
			}
		);
	}

    public override void Update() 
	{ 
		UpdateRewardRemainTime();
	}

	void UpdateRewardRemainTime()
	{
		// Once the elapsed reward seconds reach the reward period, both labels say the reward can
		// be received and the bar is full.
		if(cNewLandManager.Instance.NewLandMyInfo.current_home_land_reward_sec >= cNewLandManager.Instance.NewLandMyInfo.home_land_reward_sec)
		{
			RewardRemainTime2.text = RewardRemainTime.text = DataString.Get("UI_LABEL_RECEIVE_REWARD_POSSIBLE");
			RewardRemainBar.value = 1.0f;
		}
		else
		{
			// Otherwise the bar is elapsed time over the period and the text shows the remainder;
			// 900 of 3600 seconds gives 0.25 and 2700 seconds left.
			RewardRemainBar.value = Mathf.Min(1,(float)cNewLandManager.Instance.NewLandMyInfo.current_home_land_reward_sec/(float)cNewLandManager.Instance.NewLandMyInfo.home_land_reward_sec);

			int sec = cNewLandManager.Instance.NewLandMyInfo.home_land_reward_sec-cNewLandManager.Instance.NewLandMyInfo.current_home_land_reward_sec;

			RewardRemainTime2.text = RewardRemainTime.text = Util.GetRemainTime(sec);
		}
	}

	void OnProvokeMessage()
	{
		GameObject prefrab = LocalDefine.GetPopupPrefab("Popup_Message_Input");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefrab);
		cUIPopupNewLandNameChange ui = obj.GetComponent<cUIPopupNewLandNameChange>();
		// The input popup opens with the current provocation message.
		ui.SetDataByProvocationMessage(cNewLandManager.Instance.DataInfo.provocation_message, true);
		ui.OnNameChangeCallback = delegate(string provocation_message) 
		{
			cNewLandManager.Instance.QuerySetProvocationMessage(provocation_message, (cNewLandManager.EResult result)=>
				{
					if(result == cNewLandManager.EResult.Success)
					{
						// The cached message is updated only after the server accepts it, and the
						// input popup closes when the notice is confirmed.
						cNewLandManager.Instance.DataInfo.provocation_message = provocation_message;
						
						Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NEWLAND_SET_PROVOCATION_MESSAGE_SUCCESS")).clickOk = delegate()
						{
							ui.ClosePopup();
						};
					}
				});
		};
	}

	void OnResourceExchangeByWater()
	{
		ShowResourceExchange(NewLandDefine.LandResourceType.water);
	}
	
	void OnResourceExchangeByFire()
	{
		ShowResourceExchange(NewLandDefine.LandResourceType.fire);
	}

	void OnResourceExchangeByWood()
	{
		ShowResourceExchange(NewLandDefine.LandResourceType.wood);
	}

	void OnResourceExchangeByDark()
	{
		ShowResourceExchange(NewLandDefine.LandResourceType.none);	
	}

	void OnResourceExchangeByGold()
	{		
	}

	void OnRewardInfo()
	{		
		GameObject popup_raid_reward_prefab = LocalDefine.GetPopupPrefab("Popup_FriendRaidRewardDetail");
		GameObject popup_object = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_raid_reward_prefab);
		cUIFriendRaidRewardDetail friendRaidRewardPopup = popup_object.GetComponent<cUIFriendRaidRewardDetail>();
		friendRaidRewardPopup.MakeDarkBG();

		cNewLandMyInfo my_info = cNewLandManager.Instance.NewLandMyInfo;
		DataFormHomeLandInfo home_land_info = GameData.Instance.mHomeLandInfo.Get(my_info.m_baseInfo.home_land_level);
		
		// Lists the three reward items defined for the current home land level.
		int[] item_info_no_list = new int[]{ home_land_info.reward_type1_item_info_no, home_land_info.reward_type2_item_info_no, home_land_info.reward_type3_item_info_no};
		friendRaidRewardPopup.SetRewardListData( DataString.Get("UI_TEXT_NEWLAND_LAND_REWARD"), item_info_no_list, DataString.Get("UI_LABEL_HOMELAND_GROW_UP_LEVEL_GET_REWARD_DESC"));
	}

	void ShowResourceExchange(NewLandDefine.LandResourceType resource_type)
	{
		GameObject prefrab = LocalDefine.GetPopupPrefab("Popup_Inventory_Exchange_New");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefrab);
		cUIPopupNewLandItemExchange ui = obj.GetComponent<cUIPopupNewLandItemExchange>();
		ui.SetData(resource_type);
	}

	void OnMainUpgrade()
	{
		GameObject upgradePrefab = LocalDefine.GetPopupPrefab("Popup_Plunder_Main_Upgrade");
		GameObject upgradeObj = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, upgradePrefab );
		cUIPopupMainUpgrade ui = upgradeObj.GetComponent<cUIPopupMainUpgrade>();
		// BuildUI runs again when the upgrade popup closes, so the level and buffs redraw.
		ui.prevCloseCallback = BuildUI;
	}

	void OnChangePostingHeroButton()
	{
		cUIHeroManagement herocard = cUIHeroManagement.MakeHeroManagement(cUIHeroManagementController.tHeroManagementGroupData.EType.Social);
		// Redraws after hero management closes so the posted social group is drawn again.
		herocard.prevCloseCallback = delegate() {BuildUI();};
	}

	protected override void onResume()
	{
		base.onResume();

		// Returning to this popup rebuilds it from current data.
		BuildUI();
	}
}
