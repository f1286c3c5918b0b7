/*
 * Runs a single shop purchase, for either a regular shop entry or a monthly subscription entry.
 * setData stores the entry and a completion callback. For cash items, OnBuyShopItemByCash buys
 * through InAppPurchase, and on success OnBuyShopItemWithCheckVIP sends the order id and auth key
 * to the server. The Result* handlers then update cached user, shop and VIP state, and the
 * Protocol.OnFinish handler shows result popups and a VIP level-up popup before invoking the
 * callback. BuyShopItem serves star, gold and item prices: it checks the balance first, and for
 * cash prices it opens the confirmation popup instead. purchasingNow and the two entry fields are
 * shared across these steps, so a purchase must finish before setData accepts a new entry.
 */
using System;
using UnityEngine;
using LitJson;

public class cPurchaseManager : MonoBehaviour
{
	/// <summary>
	/// Selects which of mShopData or mMonthlyData is active; GetMoneyType, IsLackMoney,
	/// ShowAskPopup and the purchase flows branch on it.
	/// </summary>
	public enum DataType
	{
		Basic = 0,
		Monthly,
	}

	/// <summary>
	/// Set when a store purchase or server verification starts. Cleared on store failure or in the
	/// verification OnFinish handler. While it is set, both setData overloads refuse a new entry,
	/// so the in-flight handlers keep reading the same data.
	/// </summary>
	bool purchasingNow = false;
	public delegate void ShopListItemDelegate();

	DataType mDataType = DataType.Basic;
	/// <summary>
	/// Each setData overload assigns only the field matching its type and leaves the other field as
	/// it was; mDataType decides which one is read.
	/// </summary>
	MetaData.tShopListData mShopData = null;
	MetaData.tMonthlyShopData mMonthlyData = null;
	
	/// <summary>
	/// Invoked after the result popups (and any VIP level-up popup) are dismissed, and passed on to
	/// the shop item popup by ShowAskPopup.
	/// </summary>
	ShopListItemDelegate BuyCompleteCallback = null;

	/// <summary>
	/// Returns false and changes nothing while a purchase is in flight, so callers must check the
	/// result. Otherwise the callback is replaced, even with null.
	/// </summary>
	public bool setData(MetaData.tShopListData _data, ShopListItemDelegate _buyCompleteCallback = null)
	{
		if (purchasingNow)
			return false;

		mDataType = DataType.Basic;
		mShopData = _data;
		BuyCompleteCallback = _buyCompleteCallback;
		return true;
	}

	public bool setData(MetaData.tMonthlyShopData _data, ShopListItemDelegate _buyCompleteCallback = null)
	{
		if (purchasingNow)
			return false;

		mDataType = DataType.Monthly;
		mMonthlyData = _data;
		BuyCompleteCallback = _buyCompleteCallback;
		return true;
	}

	/// <summary>
	/// Takes product_code from the active entry and returns silently when that entry is null or its
	/// code is empty, so nothing is locked in those cases. The store callback parses a JSON result
	/// and either continues to server verification or shows a localized error.
	/// </summary>
	public void OnBuyShopItemByCash()
	{
		string product_code = string.Empty;

		if (mDataType == DataType.Basic)
		{
			if (mShopData == null)
			{				
				return;
			}
			else
			{
				product_code = mShopData.product_code;
			}
		}
		else
		{
			if (mMonthlyData == null)
			{	
				return;
			}
			else
			{
				product_code = mMonthlyData.product_code;
			}
		}

		if (string.IsNullOrEmpty(product_code))
			return;

		// The screen is locked before the store call and unlocked first thing in the callback,
		// whatever the result.
		ScreenLock.Instance.LockNetwork();
		purchasingNow = true;

		InAppPurchase.Instance.Buy(product_code, delegate (string buy_result_json) 
		{
			ScreenLock.Instance.UnLock();

			JsonData result_json = JsonMapper.ToObject(buy_result_json);
			int result_code = (int)result_json["result_code"];

			// Both Success and Success_Handled continue to server verification, which leaves
			// purchasingNow set until its OnFinish handler clears it.
			if (result_code == (int)IAP.cResult.Success || result_code == (int)IAP.cResult.Success_Handled)
			{
				string order_id = (string)result_json["order_id"];
				string packageName = Native.GetPackageName();
				string product_id = (string)result_json["product_id"];
				string purchase_state = (string)result_json["purchase_state"];
				string auth_key = (string)result_json["auth_key"];
				// Only order_id and auth_key are handed to the server request.
				OnBuyShopItemWithCheckVIP(order_id, auth_key);
			}
			else
			{
				// On store failure both entries are dropped, so setData must be called again
				// before a retry.
				purchasingNow = false;
				mShopData = null;
				mMonthlyData = null;

				// Builds the error key from an M or P marker plus the absolute code. For example,
				// -3 gives UI_TEXT_BILLING_ERR_M3 and 5 gives UI_TEXT_BILLING_ERR_P5, while 0
				// gives P0. Keys missing from DataString fall back to the UNKNOWN text.
				string buy_error_code = "UI_TEXT_BILLING_ERR_";
				if (result_code < 0)
				{
					buy_error_code += "M";
				}
				else
				{
					buy_error_code += "P";
				}

				buy_error_code += Mathf.Abs(result_code);

				string error_msg;

				if (DataString.Contain(buy_error_code))
				{
					error_msg = DataString.Get(buy_error_code);
				}
				else
				{
					error_msg = DataString.Get("UI_TEXT_BILLING_ERR_UNKNOWN");
				}

				// Appends the raw code, so a -3 failure ends the message with a new line and
				// "(-3)".
				error_msg = LocalDefine.GetConcatString(error_msg, "\n(", result_code, ")");
				Popup.Show(DataString.Get("UI_TEXT_BILLING_ERR_TITLE"), error_msg, Popup.Type.OK);
			}
		});
	}

	/// <summary>
	/// Captures the VIP level and star count before any request is sent, so the OnFinish handler
	/// can compare them with the values the result handlers write. OnFinish is assigned before the
	/// requests below are issued. Those requests all use ForceRetry.
	/// </summary>
	public void OnBuyShopItemWithCheckVIP(string order_id, string auth_key)
	{
		// With no entry set there is nothing to verify, and the screen is not locked.
		if (mShopData == null && mMonthlyData == null) 
			return;

		int prev_vip_level = cVIPManager.Instance.GetMyVipLevel();
		int prev_star = GlobalData.Instance.UserInfo.mStar;

		ScreenLock.Instance.LockNetwork();
		purchasingNow = true;

		// Unlocks the screen and clears purchasingNow. On failure it drops the entries and returns
		// without popups or the callback.
		Protocol.OnFinish = (is_success) => {
			ScreenLock.Instance.UnLock();
			purchasingNow = false;

			if (is_success == false)
			{
				SetRemoveData();
				return;
			}

			// Records that the event reward info request has been started, so the growth package
			// branch does not request it a second time.
			bool is_connect_get_event_reward = false;
			int current_vip_level = cVIPManager.Instance.GetMyVipLevel();

			if (prev_vip_level < current_vip_level)
			{
				// In the BattleField scene the special field data is reloaded first. That call
				// replaces Protocol.OnFinish, and only its completion starts the reward info and
				// force-clear requests.
				if (SceneChanger.CurrentScene == "BattleField")
				{
					LoadSpecialFieldData(delegate {
						is_connect_get_event_reward = true;
						cVIPManager.Instance.GetEventRewardInfo(() => {
							GetForceClearInfo();
						});	
					});
				}
				else
				{				
					is_connect_get_event_reward = true;
					cVIPManager.Instance.GetEventRewardInfo(() => {
						GetForceClearInfo();
					});		
				}
			}

			//구입한 코인에 따른 리워드 등 결과 처리
			switch (mDataType)
			{
				// Regular entries branch by shop_group_no: 101 to 103 get the growth package
				// popup, 2 gets a star purchase popup, and every other group gets a generic
				// purchase notice.
				case DataType.Basic:
					if (mShopData == null) 
						return;

					// If reward info was already requested, the popup is shown now; otherwise
					// reward info is fetched first and the popup is shown once it arrives.
					if (mShopData.shop_group_no >= 101 && mShopData.shop_group_no <= 103)
					{
						if (is_connect_get_event_reward)
							ShowVIPLevelUpByGrowthLordPackage(prev_vip_level, current_vip_level, prev_star);
						else
						{
							cVIPManager.Instance.GetEventRewardInfo(() => {
								ShowVIPLevelUpByGrowthLordPackage(prev_vip_level, current_vip_level, prev_star);
							});
						}
					}
					else if (mShopData.shop_group_no == 2)
					{
						// The star gain is derived from the cached count the result handlers have
						// written. For example, 100 before and 160 now shows 60.
						int add_star = GlobalData.Instance.UserInfo.mStar - prev_star;
						Popup bug_star_popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_STAR_BUY_CMPT", "<>STAR<>", add_star));
						// Each OK handler uses the same pattern: if the VIP level rose, the
						// level-up popup is shown and the callback runs when it closes; otherwise
						// the callback runs directly.
						bug_star_popup.clickOk = delegate {
							if (prev_vip_level < current_vip_level)
							{
								ShowVipLevelUpPopup(prev_vip_level, current_vip_level, delegate { if (BuyCompleteCallback != null) BuyCompleteCallback(); });
							}
							else if (BuyCompleteCallback != null)
							{
								BuyCompleteCallback();
							}
						};
					}
					else
					{		
						// Wraps the product name in the colour markup used by the popup text.
						string highlight_product_name = LocalDefine.GetConcatString("<ffff00>", mShopData.name, "<->");	
						string buy_ment = DataString.Get("UI_TEXT_BUY_DESC");

						//add the ment when including draongorb
						if (mShopData.description.Contains(DataString.Get("UI_LABEL_SHOP_DRAGONORB")))
						{
							buy_ment += "\n";
							buy_ment += DataString.Get("UI_LABEL_DRAGONORB_TO_MESSAGE");
						}

						// Joins the highlighted name and buy_ment through the Eul_Reul variant of
						// the helper.
						string adjusted_message = LocalDefine.GetAppendJongsungCheckWord(highlight_product_name, EHangulJongsungChecker.Eul_Reul, buy_ment);

						Popup.Show(DataString.Get("UI_TITLE_NOTICE"), adjusted_message).clickOk = () => 
						{
							if (prev_vip_level < current_vip_level)
							{
								ShowVipLevelUpPopup(prev_vip_level, current_vip_level, delegate { if (BuyCompleteCallback != null) BuyCompleteCallback(); });
							}
							else if (BuyCompleteCallback != null)
							{
								BuyCompleteCallback();
							}
						};
					}
					break;
				case DataType.Monthly:
				{
					if (mMonthlyData == null) 
						return;

					// Monthly entries get the same notice as generic regular items, without the
					// dragon orb note.
					string highlight_product_name = LocalDefine.GetConcatString("<ffff00>", mMonthlyData.name, "<->");
					string message = LocalDefine.GetAppendJongsungCheckWord(highlight_product_name
						, EHangulJongsungChecker.Eul_Reul, DataString.Get("UI_TEXT_BUY_DESC"));
					Popup.Show(DataString.Get("UI_TITLE_NOTICE"), message).clickOk = delegate {
						if (prev_vip_level < current_vip_level)
						{
							ShowVipLevelUpPopup(prev_vip_level, current_vip_level, delegate { if (BuyCompleteCallback != null) BuyCompleteCallback(); });
						}
						else if (BuyCompleteCallback != null)
						{
							BuyCompleteCallback();
						}
					};
				}
					break;
				// With only Basic and Monthly defined, this branch runs only for a cast value
				// outside them; it still applies the VIP popup or callback pattern.
				default:
					if (prev_vip_level < current_vip_level)
					{
						ShowVipLevelUpPopup(prev_vip_level, current_vip_level, delegate { if (BuyCompleteCallback != null) BuyCompleteCallback(); });
					}
					else if (BuyCompleteCallback != null)
					{
						BuyCompleteCallback();
					}
					break;
			}

			// Runs as soon as the popups are shown, before any OK is pressed. The OK handlers use
			// only the captured levels and BuyCompleteCallback, not the cleared entries.
			SetRemoveData();
		};

		if (mDataType == DataType.Basic)
		{
			if(mShopData == null)
			{
				return;
			}

			// Growth packages need a single request. Other regular items send BuyShopItem with
			// quantity values of 1 and may queue list refreshes afterwards.
			if (mShopData.shop_group_no >= 101 && mShopData.shop_group_no <= 103)
			{
				Protocol.BuyGrowthLordPackage(mShopData.shop_group_no, order_id, auth_key,
					new tNetworkReceiver(this, ResultBuyGrowthUserPackage, cNetworkManager.ERetryType.ForceRetry));
			}
			else
			{
				Protocol.BuyShopItem(mShopData.shop_item_info_no, 1, 1, order_id, auth_key,
					new tNetworkReceiver(this, ResultBuyShopItem, cNetworkManager.ERetryType.ForceRetry));

				//- 월드 스토어 전용 리스트(shop_group_no:1000) 결제 완료 후 리스트 갱신하기
				if (mShopData.shop_group_no == 1000)
				{
					Protocol.GetEventShopList(new tNetworkReceiver(this, ResultEventShopList, cNetworkManager.ERetryType.ForceRetry));
				}

				//- 상점 하단 카테고리 구독형 상품의 경우 리스트 갱신하기
				if (mShopData.shop_group_no >= 10000 &&	mShopData.shop_group_no <= 19999)
				{
					Protocol.GetShopList(mShopData.shop_group_no, new tNetworkReceiver(this, ResultGetShopList, cNetworkManager.ERetryType.ForceRetry));
				}
			}
		}
		else if (mDataType == DataType.Monthly)
		{
			if (mMonthlyData == null) 
				return;
		
			// The monthly purchase also refreshes the subscription info and may claim a daily
			// reward.
			Protocol.BuyMonthlyShopItem(mMonthlyData.monthly_cash_item_info_no, order_id, auth_key, 
						new tNetworkReceiver(this, ResultBuyMonthlyShopItem, cNetworkManager.ERetryType.ForceRetry));
			//- 구독형 패키지를 구매했으면 구독형 패키지 정보 요청하기
			Protocol.GetMyMonthlyShopInfo(new tNetworkReceiver(this, ResultGetMyMonthlyShopInfo, cNetworkManager.ERetryType.ForceRetry));	
			//월정액 아이템 오늘의 리워드 수령 (미수령 일이 하루일 수도 있기 때문에)
			if (GlobalData.Instance.UserInfo.MyMonthlyShopInfoData != null)
			{
				Protocol.MonthlyShopItemDailyReward(GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.monthly_cash_item_info_no,
					new tNetworkReceiver(this, ResultMonthlyShopItemDailyReward, cNetworkManager.ERetryType.ForceRetry));
			}		
		}		
	}

	/// <summary>
	/// On errors other than global ones, a popup is shown with an OK handler that does nothing, and
	/// the queue continues with 0 without waiting for it. On success the regular and free-try
	/// entries are added, and free gacha timers are updated.
	/// </summary>
	void ResultGetShopList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;

		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}

			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate
			{
				return;
			};

			next_step_callback(0);
			return;
		}

		// Entries are passed to AddShopList; unlike ResultEventShopList, no Clear is called first.
		JsonData shop_list = res.ResultJson["list"];

		for (int i = 0; i < shop_list.Count; i++)
			GameInfo.Instance.netShopManager.AddShopList(shop_list[i]);
		
		JsonData free_shop_list = res.ResultJson["free_try_list"];

		for (int i = 0; i < free_shop_list.Count; i++)
		{
			GameInfo.Instance.netShopManager.AddFreeTryShopList(free_shop_list[i]);
			int shop_item_info_no = (int)free_shop_list[i]["shop_item_info_no"];
			int remain_free_sec = (int)free_shop_list[i]["remain_try_second"];

			// Item 10003 sets the rare hero timer in slot 0 and item 10004 sets the normal hero
			// timer in slot 1. Each stores the remaining seconds plus an absolute expiry, for
			// example now plus 3600 when 3600 seconds remain.
			switch (shop_item_info_no)
			{
				case 10003:
					GlobalData.Instance.UserInfo.mRareHeroFreeTime = (int)remain_free_sec;
					cNavNewContentManager.SetFreeGachaTime(0, GameInfo.Instance.GetCurrentUnixTime() + (int)remain_free_sec);
					cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Shop);
					break;

				case 10004:
					GlobalData.Instance.UserInfo.mNormalHeroFreeTime = (int)remain_free_sec;
					cNavNewContentManager.SetFreeGachaTime(1, GameInfo.Instance.GetCurrentUnixTime() + (int)remain_free_sec);
					cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Shop);
    				break;
			}
		}

		//- 다음에 결제 시 사돈 장군카드가 나오는 상품 아이템 번호
		if (res.ResultJson.ContainKey("shop_buy_next_step"))
			GameInfo.Instance.netShopManager.AddShopBuyNextStepList(res.ResultJson["shop_buy_next_step"]);

		next_step_callback(1);
	}

	/// <summary>
	/// Statuses 401 and 403 let the queue continue with 1 and show no popup. Other non-global
	/// errors show a popup and continue with 0 immediately.
	/// </summary>
	void ResultEventShopList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;

		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}

			if (status == 401 || status == 403)
			{
				next_step_callback(1);
				return;
			}

			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate
			{
				return;
			};

			next_step_callback(0);
			return;
		}

		JsonData list = res.ResultJson["list"];
		// The cached event list is cleared before it is rebuilt, so it matches the server list
		// exactly.
		GameInfo.Instance.netShopManager.EventShopList.Clear();
		for (int i = 0; i < list.Count; i++)
		{
			GameInfo.Instance.netShopManager.AddEventShopList(list[i]);
		}

		next_step_callback(1);
	}

	/// <summary>
	/// Shows the star gain since prev_star, which ResultBuyGrowthUserPackage has updated from
	/// current_star. On OK, if the VIP level rose, the level-up popup is followed by the
	/// Popup_Growup_Lord prefab, and the callback runs when that prefab closes; otherwise the
	/// callback runs directly.
	/// </summary>
	void ShowVIPLevelUpByGrowthLordPackage(int prev_vip_level, int current_vip_level, int prev_star)
	{
		int add_star = GlobalData.Instance.UserInfo.mStar - prev_star;
		Popup bug_star_popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_BUY_LORD_GROWTH_PACKAGE_DESC", "<>STAR<>", add_star));
		bug_star_popup.clickOk = delegate {
			if (prev_vip_level < current_vip_level)
			{
				ShowVipLevelUpPopup(prev_vip_level, current_vip_level, delegate { 
					GameObject packageInfoObj = LocalDefine.GetPopupPrefab("Popup_Growup_Lord");
					GameObject packageInfo = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, packageInfoObj);
					cUIPopupVIPLevelUp popup_vip_level = packageInfo.GetComponent<cUIPopupVIPLevelUp>() as cUIPopupVIPLevelUp;
					popup_vip_level.closedCallback = delegate {
						if (BuyCompleteCallback != null) BuyCompleteCallback();
					};
				});
			}
			else if (BuyCompleteCallback != null)
			{
				BuyCompleteCallback();
			}
		};
	}

	/// <summary>
	/// 구매파티 처리 이후 초기화 필요
	/// </summary>
	void SetRemoveData()
	{
		// BuyCompleteCallback and mDataType are left unchanged.
		mShopData = null;
		mMonthlyData = null;
	}

	/// <summary>
	/// Error popups here call the queue step with 0 only after OK is pressed, so the queue waits
	/// for the user. On success the tracking reads mMonthlyData, which is still set because
	/// SetRemoveData runs later, in OnFinish.
	/// </summary>
	void ResultBuyMonthlyShopItem(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;

		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}

			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate
			{
				next_step_callback(0);
				return;
			};

			return;
		}

		cUIRootPopup.checkAchieveAlert();

		JsonData result_json = res.ResultJson;
		cVIPManager.Instance.Build(result_json);	

		TapjoyIntegration.TrackPurchaseKRW(mMonthlyData.product_code, mMonthlyData.sale_cost);
		TapjoyIntegration.TrackEvent("Economy", "SHOP", mMonthlyData.name, mMonthlyData.product_code, "chosun", mMonthlyData.sale_cost);
		cAdjustManager.Instance.TrackEventForPriceMonthly(mMonthlyData.sale_cost);

		next_step_callback(1);
	}

	/// <summary>
	/// Replaces the cached subscription info with a new object built from the response, rather than
	/// updating the existing one.
	/// </summary>
	void ResultGetMyMonthlyShopInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;

		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}

			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate
			{
				next_step_callback(0);
				return;
			};

			return;
		}

		JsonData result_json = res.ResultJson;
		GlobalData.Instance.UserInfo.MyMonthlyShopInfoData = new MetaData.tMyMonthlyShopInfoData();
		GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.Build(result_json);

		next_step_callback(1);
	}

	//월정액 일일 검수 리워드 정보
	void ResultMonthlyShopItemDailyReward(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;

		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}

			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate
			{
				next_step_callback(0);
				return;
			};

			return;
		}

		JsonData result = res.ResultJson;
		GameInfo.Instance.netShopManager.BuildMonthlyItemDailyRewardDataList(result);

		next_step_callback(1);
	}

	/// <summary>
	/// 사용자 전용 패키지 구매
	/// </summary>
	void ResultBuyGrowthUserPackage(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;

		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			else if (status == 401) //이미 결제한 패키지
			{
				if (mShopData != null)
				{
					MetaData.tLordGrowthPackageData growth_package_data = GameInfo.Instance.netShopManager.GetGrowthPackage(mShopData.shop_group_no);

					if (growth_package_data != null)
					{
						growth_package_data.UpdateAlreadyBuy(true);
					}
				}
			}

			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate
			{
				next_step_callback(0);
				return;
			};

			return;
		}

		JsonData result_json = res.ResultJson;
		tEventRewardDatailInfo detailInfo = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.GrowthLordLevel);
		detailInfo.Parse(result_json);

		cVIPManager.Instance.Build(result_json);
		
		// This cached count is what ShowVIPLevelUpByGrowthLordPackage later compares with
		// prev_star.
		GlobalData.Instance.UserInfo.mStar = (int)result_json["current_star"];
		
		TapjoyIntegration.TrackPurchaseKRW(mShopData.product_code, mShopData.sale_cost);
		TapjoyIntegration.TrackEvent("Economy", "SHOP", mShopData.name, mShopData.product_code, "GrowthUserPackage", mShopData.sale_cost);
		cAdjustManager.Instance.TrackEventForPrice(mShopData.adjust_code, mShopData.sale_cost);	

		if (mShopData != null)
		{
			MetaData.tLordGrowthPackageData growth_package_data = GameInfo.Instance.netShopManager.GetGrowthPackage(mShopData.shop_group_no);

			if (growth_package_data != null)
			{
				growth_package_data.UpdateAlreadyBuy(true);
			}
		}

		if (result_json.ContainKey("message_list"))
		{
			JsonData message_list = result_json["message_list"];

			bool hasStarRewards = false;
			int totalStarAmount = 0;

			// Looks up each reward item type and sums the counts of star and star-coupon items.
			for (int i = 0 ; i < message_list.Count ; ++i)
			{
				int item_cnt	= (int)message_list[i]["item_cnt"];
				int item_info_no= (int)message_list[i]["item_info_no"];
			
				switch(GameData.Instance.mItems.Get(item_info_no).GetItemType())
				{
				case cItemInfo.EItemType.STAR:
				case cItemInfo.EItemType.COUPON_STAR:
					hasStarRewards = true;
					totalStarAmount += item_cnt;
					break;
				}
			}
		}

		next_step_callback(1);
	}

	/// <summary>
	/// 사용자 전용 패키지 구매 가능여부 체크
	/// </summary>
	void ResultCheckGrowthUserPackage(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;

		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}

			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate
			{
				next_step_callback(0);
				return;
			};

			return;
		}
		
		cUIRootPopup.checkAchieveAlert();

		JsonData result_json = res.ResultJson;

		bool is_already_buy = (int)result_json["is_already_buy"] == 1;

		//- 결제함. 구매 불가능
		if (mShopData != null)
		{
			MetaData.tLordGrowthPackageData growth_package_data = GameInfo.Instance.netShopManager.GetGrowthPackage(mShopData.shop_group_no);

			if (growth_package_data != null)
			{
				growth_package_data.UpdateAlreadyBuy(true);
			}
		}

		next_step_callback(1);
	}

	/// <summary>
	/// Sets the cached star count and maximum AP from the server and rebuilds VIP state. The
	/// tracking calls read mShopData, so an entry must be set.
	/// </summary>
	void ResultBuyStar(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;

		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}

			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate
			{
				next_step_callback(0);
				return;
			};
			return;
		}

		JsonData result_json = res.ResultJson;

		int current_star = (int)result_json["current_star"];
		int max_ap = (int)result_json["max_ap"];

		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		cVIPManager.Instance.Build(result_json);
		userInfo.mStar = current_star;
		userInfo.mApMax = max_ap;

		//트래킹은 tapjoy에서 담당
		TapjoyIntegration.TrackPurchaseKRW(mShopData.product_code, mShopData.sale_cost);
		TapjoyIntegration.TrackEvent("Economy", "SHOP", mShopData.name, mShopData.product_code, "KRW", mShopData.sale_cost);
		cAdjustManager.Instance.TrackEventForPrice(mShopData.adjust_code, mShopData.sale_cost);

		next_step_callback(1);
	}

	/// <summary>
	/// Replaces Protocol.OnFinish with a handler that only invokes the callback, and the callback
	/// runs whether the request succeeded or not.
	/// </summary>
	void LoadSpecialFieldData(PopupBase.ResultHandler callback)
	{
		Protocol.OnFinish = (is_success) => 
		{
			if (callback != null) callback();
		};
		Protocol.SpecialFieldData( new tNetworkReceiver(this, ResultSpecialFieldData, cNetworkManager.ERetryType.ForceRetry) );
	}

	/// <summary>
	/// Stores the field list in MetaData and builds the global special field state from the same
	/// response.
	/// </summary>
	void ResultSpecialFieldData(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;

		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}

			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate
			{
				next_step_callback(0);
				return;
			};
			return;
		}
		
		JsonData result_json = res.ResultJson;
		MetaData.SetSpecialFieldDataList(result_json["fields"]);
		GlobalData.Instance.SpecialField.Build(result_json);

		next_step_callback(1);
	}

	void GetForceClearInfo()
	{
		Protocol.DungeonForceClearInfo(new tNetworkReceiver(this, ResultGetForceClearInfo, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Non-global errors continue the queue with 1 and show no popup, so a failed force-clear
	/// refresh does not stop the steps queued after it.
	/// </summary>
	void ResultGetForceClearInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;

		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}

			next_step_callback(1);
			return;
		}

		GlobalData.Instance.UserInfo.ForceClearInfo.Build(res.ResultJson);

		next_step_callback(1);
	}

	/// <summary>
	/// Instantiates the level-up prefab under the popup event handler. callback may be null, in
	/// which case closing the popup invokes nothing.
	/// </summary>
	void ShowVipLevelUpPopup(int prev_level, int current_level, PopupBase.ResultHandler callback = null)
	{
		GameObject vipLevelUpObj= LocalDefine.GetPopupPrefab("Popup_Vip_Levelup");
		GameObject vipLevelUp	= NGUITools.AddChild (UICamera.popupEventHandler.gameObject, vipLevelUpObj);
		cUIPopupVIPLevelUp perform_vip_level= vipLevelUp.GetComponent<cUIPopupVIPLevelUp>() as cUIPopupVIPLevelUp;
		perform_vip_level.SetData(prev_level, current_level, false);
		perform_vip_level.closedCallback = callback;
	}

	/// <summary>
	/// A 414 status sets the cached entry's buy_count to its buy_count_limit before the error popup
	/// is shown. On success the handler applies currencies, shows gold and AP popups, deducts the
	/// item price, adds items, heroes and equipment, rebuilds VIP state, tracks, and increments the
	/// buy count.
	/// </summary>
	void ResultBuyShopItem(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		MetaData.tShopListData data = null;

		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			else if (status == 414 && mShopData != null)
			{
				data = GameInfo.Instance.netShopManager.GetShop(mShopData.shop_item_info_no);
				data.buy_count	= data.buy_count_limit;
			}

			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate
			{
				next_step_callback(0);
				return;
			};

			return;
		}

		cUIRootPopup.checkAchieveAlert();

		JsonData result_json = res.ResultJson;
		JsonData result = result_json["result"];

		int add_gold = (int)result["add_gold"];
		int add_star = (int)result ["add_star"];
		int add_ap = (int)result ["add_ap"];
		int add_honor = (int)result ["add_honor"];
		int add_hero_card = (int)result["add_hero_card"];

		Util.ApplyCurrency(result_json);

		JsonData items = result ["items"];
		JsonData mercenaries = result ["mercenaries"];
		JsonData equips = result ["equips"];
		JsonData mail_box = result ["mail_box"];

		if (add_gold > 0)
		{
			Popup.Show(DataString.Get("POPUP_GOLD_BUY_CMPT", "<>GOLD<>", add_gold));
		}
		if (add_ap > 0)
		{
			Popup.Show(DataString.Get("POPUP_AP_BUY_CMPT", "<>AP<>", add_ap));
		}

		//- 재화 등으로 아이템 갱신 시, 기존 아이템에서 차감 처리
		if (mShopData.money_type == Types._dCOST_TYPE_ITEM)
		{
			cItemInfo item;

			item = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mShopData.item_info_no);
			if (item != null)
				item.mCount -= mShopData.sale_cost;
		}
		
		for (int i = 0; i < items.Count; i++)
		{
			int add_count = (int)items[i]["add_count"];
			// Only rows with a positive add_count are added, using the count value from the
			// response.
			if (add_count > 0)
			{
				int item_no = (int)items[i]["item_no"];
				int item_info_no = (int)items[i]["item_info_no"];
				int count = (int)items[i]["count"];

				cItemInfo item = GlobalData.Instance.UserInfo.AddItem(item_no, item_info_no, count);
			}
		}
		for (int i = 0; i < mercenaries.Count; i++)
		{
			cHeroInfo hero = GlobalData.Instance.UserInfo.AddNewHero((int)mercenaries[i]["mercenary_no"], (int)mercenaries[i]["mercenary_info_no"]);
			// A new hero's next strengthen threshold is computed at level 0 from its strengthen
			// rate and grade.
			hero.UpgradeLevelInfo.mNextStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(0, hero.hero_data.strengthen_exp_rate, hero.hero_data.grade);
		}
		for (int i = 0; i < equips.Count; i++)
		{
			cEquipInfo equip = LocalDefine.GetEquipInfoWithJson(equips[i]);
			GlobalData.Instance.UserInfo.AddEquip( equip, true);
		}

		cVIPManager.Instance.Build(result_json);
		// Star, gold and item prices are tracked as an event labelled with the money type and item
		// number. Cash prices also send a purchase and a price event.
		switch (mShopData.money_type)
		{
			case Types._dCOST_TYPE_GOLD:
			case Types._dCOST_TYPE_STAR:
			case Types._dCOST_TYPE_ITEM:
				TapjoyIntegration.TrackEvent("Economy", "SHOP", mShopData.name, mShopData.product_code, LocalDefine.GetConcatString(mShopData.money_type, "_", mShopData.item_info_no), mShopData.sale_cost); 
				break;
			case Types._dCOST_TYPE_CASH:
				TapjoyIntegration.TrackPurchaseKRW(mShopData.product_code, mShopData.sale_cost);
				TapjoyIntegration.TrackEvent("Economy", "SHOP", mShopData.name, mShopData.product_code, "cash", mShopData.sale_cost); 
				cAdjustManager.Instance.TrackEventForPrice(mShopData.adjust_code, mShopData.sale_cost);	
				break;
		}

		// Increments the cached entry's buy count by one, matching the quantity of 1 sent in
		// BuyShopItem.
		data = GameInfo.Instance.netShopManager.GetShop(mShopData.shop_item_info_no); 
		data.AddBuyCount(1);
		next_step_callback(1);
	}

	/// <summary>
	/// Each gain is computed against the cached values before they are overwritten. For example,
	/// 100 cached stars and 130 from the server adds a 30-star fragment. Fragments are joined with
	/// ", ", and an items line is added when the items list is not empty.
	/// </summary>
	void ResultOnBuyPackage(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;

		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}

			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate
			{
				next_step_callback(0);
				return;
			};
			return;
		}

		JsonData result_json = res.ResultJson;
		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		int cur_star = Util.ParseInt(result_json["star"]);
		int cur_gold = Util.ParseInt(result_json["gold"]);
		int cur_ap = Util.ParseInt(result_json["ap"]);

		string message = DataString.Get("POPUP_PACKAGE_BUY_CMPT")+"\n";
		bool attributeSet = false;

		if (cur_star - userInfo.mStar > 0)
		{
			message += DataString.Get("UI_TEXT_REWARD_CMPT_STAR", "<>STAR<>", cur_star - userInfo.mStar);
			attributeSet = true;
		}
		if (cur_gold - userInfo.mGold > 0)
		{
			message += attributeSet ? ", " : string.Empty;
			message += DataString.Get("UI_TEXT_REWARD_CMPT_GOLD", "<>GOLD<>", cur_gold - userInfo.mGold);
			attributeSet = true;
		}
		if (cur_ap - userInfo.mAp > 0)
		{
			message += attributeSet ? ", " : string.Empty;
			message += DataString.Get("UI_TEXT_REWARD_CMPT_AP", "<>AP<>", cur_ap - userInfo.mAp);
			attributeSet = true;
		}

		JsonData items = result_json["items"];
		int itemCount = items.Count;
		if (itemCount > 0)
		{
			message = message + "\n"+DataString.Get("POPUP_PACKAGE_BUY_CMPT_ITEMS");
			attributeSet = true;
		}

		Popup.Show(message);
		// Overwriting must come after the message is built, otherwise every difference would be
		// zero.
		userInfo.mStar = cur_star;
		userInfo.mGold = cur_gold;
		userInfo.mAp = cur_ap;

		// TPJ: PuchaseProduct - KRW
		TapjoyIntegration.TrackPurchaseKRW(mShopData.product_code, mShopData.sale_cost); 
		TapjoyIntegration.TrackEvent("Economy", "SHOP", "BuyPackage", mShopData.product_code, "KRW", mShopData.sale_cost); 
		cAdjustManager.Instance.TrackEventForPrice(mShopData.adjust_code, mShopData.sale_cost);	
		next_step_callback(1);
	}

	/// <summary>
	/// setData must have been called first, because GetMoneyType dereferences the active entry. An
	/// insufficient balance opens the charge prompt. A cash price opens the confirmation popup, and
	/// every other price buys directly.
	/// </summary>
	public void BuyShopItem()
	{
		if (IsLackMoney())
		{
			AskChargeMoney();
			return;
		}

		int moneyType = GetMoneyType();

		switch (moneyType)
		{
		case Types._dCOST_TYPE_CASH:
			ShowAskPopup();
			break;
		default:
			OnBuyShopItem();
			break;
		}
	}

	/// <summary>
	/// Star prices first ask for YES/NO confirmation, showing the cost. Both paths send empty order
	/// id and auth key, because no store receipt exists. OnFinish runs the callback only on
	/// success.
	/// </summary>
	void OnBuyShopItem()
	{
		if (mShopData.money_type == Types._dCOST_TYPE_STAR)
		{
			Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_BUY_FROM_STAR", "<>STAR<>", mShopData.sale_cost), Popup.Type.YESNO);
			popup.clickOk = () => 
			{
				ScreenLock.Instance.LockNetwork();
				Protocol.OnFinish = delegate (bool is_success)
				{
					ScreenLock.Instance.UnLock();
					if (is_success && BuyCompleteCallback != null)
						BuyCompleteCallback();
				};

				Protocol.BuyShopItem(mShopData.shop_item_info_no, 1, 1, string.Empty, string.Empty, 
					new tNetworkReceiver(this, ResultBuyShopItem, cNetworkManager.ERetryType.ForceRetry));
			};
		}
		else
		{
			ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = delegate (bool is_success)
			{
				ScreenLock.Instance.UnLock();
				if (is_success && BuyCompleteCallback != null)
					BuyCompleteCallback();
			};

			Protocol.BuyShopItem(mShopData.shop_item_info_no, 1, 1, string.Empty, string.Empty, 
				new tNetworkReceiver(this, ResultBuyShopItem, cNetworkManager.ERetryType.ForceRetry));
		}
	}

	/// <summary>
	/// Monthly entries never count as lacking money. A regular entry lacks money when its balance
	/// is below sale_cost; for example, 50 stars against a cost of 60 returns true. Item prices
	/// count 0 when the item is not held, and cash or unknown types return false.
	/// </summary>
	bool IsLackMoney()
	{
		int money_type = GetMoneyType();

		if (mDataType != DataType.Basic)
			return false;

		switch (money_type)
		{
		case Types._dCOST_TYPE_STAR:
			return GlobalData.Instance.UserInfo.mStar < mShopData.sale_cost;
		case Types._dCOST_TYPE_GOLD:
			return GlobalData.Instance.UserInfo.mGold < mShopData.sale_cost;
		case Types._dCOST_TYPE_ITEM:
			int hasCount = 0;
			if (GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mShopData.item_info_no) != null)
				hasCount = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mShopData.item_info_no).mCount;
			return hasCount < mShopData.sale_cost;
		}

		return false;
	}

	/// <summary>
	/// Returns 0 when mDataType matches neither case.
	/// </summary>
	int GetMoneyType()
	{
		int money_type = 0;
		if (mDataType == DataType.Basic)
		{			
			money_type = mShopData.money_type;
		}
		else if (mDataType == DataType.Monthly)
		{
			money_type = mMonthlyData.money_type;
		}

		return money_type;
	}

	/// <summary>
	/// Star and gold open the matching charge popup, and item prices show a notice. Cash and other
	/// types do nothing.
	/// </summary>
	void AskChargeMoney()
	{
		int money_type = GetMoneyType();
		switch (money_type)
		{
		case Types._dCOST_TYPE_STAR:
			{
				LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR, false);
			}
			break;
		case Types._dCOST_TYPE_GOLD:
			{
				LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD, false);
			}
			break;
		case Types._dCOST_TYPE_ITEM:
			{
				Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_EXCHANGE_ITEM_LACK"));
			}
			break;
		}
	}

	/// <summary>
	/// Opens the purchase confirmation prefab and passes it the active entry and this class's
	/// completion callback.
	/// </summary>
	public void ShowAskPopup()
	{
		GameObject shopItemUIAsset	= LocalDefine.GetPopupPrefab("Popup_Buy_Shop_Item");
		GameObject shopItemUI		= NGUITools.AddChild(UICamera.popupEventHandler.gameObject, shopItemUIAsset);
		cUIPopupShopItem shopItem	= shopItemUI.GetComponent<cUIPopupShopItem>() as cUIPopupShopItem;

		if (mDataType == DataType.Basic)		
			shopItem.setData(mShopData, BuyCompleteCallback);
		else
			shopItem.setData(mMonthlyData, BuyCompleteCallback);
	}
}
