/*
 * Shows the renewal offer for a monthly shop item and runs the purchase follow-up. SetData stores
 * the tMonthlyShopData and builds the title, a description listing up to three renewal bonus
 * items, and the price. OnBuyMonthlyReward opens the shop purchase popup with this data and
 * ClosePopup as its callback. OnBuyMonthlyRewardWithCheckVIP records the VIP level and queues the
 * buy, monthly-info and daily-reward requests; its Protocol.OnFinish delegate closes the popup
 * and, when the VIP level rose, reloads force-clear info and shows a level-up popup. The Result
 * handlers share one pattern: a non-200 global error passes 0, other failures show an error popup
 * whose OK passes 0, and success builds state and passes 1.
 */
using System;
using UnityEngine;

public class cUIMonthlyRewardReBuy : PopupBase
{
	private MetaData.tMonthlyShopData mData = null;
	
	public UILabel Title;
	public UILabel Desc;
	public UISprite CostIcon;
	public UILabel Cost;
	
	public void SetData(MetaData.tMonthlyShopData data)
	{
		mData = data;
		BuildUI();
	}
	
	private void BuildUI()
	{
		Title.text = LocalDefine.GetConcatString(mData.name, " ", DataString.Get("UI_LABEL_REFRESH"));
		Desc.text = GetDesc();
		CostIcon.spriteName = "cs_shop_won";
		CostIcon.MakePixelPerfect();
		// "#,##0" groups thousands, so a sale_cost of 33000 shows as 33,000 with the current
		// culture's separator.
		Cost.text = mData.sale_cost.ToString("#,##0");
	}
	
	private string GetDesc()
	{
		string return_string = string.Empty;
		if (!string.IsNullOrEmpty(return_string))
			return_string = LocalDefine.GetConcatString(return_string, "\n");
		// The bonus string is built once for the check and again for the text; if there are no
		// valid bonuses, the description stays empty.
		if (!string.IsNullOrEmpty(GetRenewalBonusItemString()))
			return_string = LocalDefine.GetConcatString(return_string, DataString.Get("UI_TEXT_MONTHLY_RENEWAL_BONUS_DESC", "<>ITEM<>", GetRenewalBonusItemString()));
		
		return return_string;
	}
	
	private string GetRenewalBonusItemString()
	{
		string return_string = string.Empty;
		// Each call appends to the running string, so bonuses are listed in the order 1, 2, 3, and
		// a skipped bonus leaves no stray separator.
		return_string = GetSomethingItemString(return_string, mData.renewal_bonus1, mData.renewal_bonus1_cnt);
		return_string = GetSomethingItemString(return_string, mData.renewal_bonus2, mData.renewal_bonus2_cnt);
		return_string = GetSomethingItemString(return_string, mData.renewal_bonus3, mData.renewal_bonus3_cnt);
		return return_string;
	}
	
	private string GetSomethingItemString(string return_string, int bonus_info_no, int bonus_cnt)
	{
		// A bonus is added only when both the id and the count are positive and the item exists.
		// For example, bonus_cnt 2 with item_amount 5 adds the item name with a count of 10.
		if (bonus_info_no > 0 && bonus_cnt > 0)
		{
			DataFormItem item = GameData.Instance.mItems.Get(bonus_info_no);
			if (item != null)
			{
				// ", " is inserted only when an earlier bonus was already written.
				if (!string.IsNullOrEmpty(return_string))
					return_string = LocalDefine.GetConcatString(return_string, ", ");
				int item_count = bonus_cnt * item.item_amount;
				return_string = LocalDefine.GetConcatString(return_string, item.name, " ", DataString.Get("UI_COUNT_TEXT", "<>COUNT<>", item_count));
			}
		}
		
		return return_string;
	}
	
	private void OnBuyMonthlyReward()
	{
		GameObject goPopupBlock = LocalDefine.GetPopupPrefab("Popup_Buy_Shop_Item");
		GameObject goPopup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, goPopupBlock);
		cUIPopupShopItem cPopupBlock = goPopup.GetComponent<cUIPopupShopItem>();
		cPopupBlock.setData(mData, ClosePopup);
	}
	
	private void OnBuyMonthlyRewardWithCheckVIP(string order_id, string auth_key)
	{
		// Captured before the requests so that the OnFinish delegate can compare it with the level
		// after cVIPManager.Build runs in ResultBuyMonthlyShopItem.
		int prev_vip_level = cVIPManager.Instance.GetMyVipLevel();
		
		ScreenLock.Instance.LockNetwork();
		// OnFinish is set before the requests are queued; it unlocks the screen in every case and
		// stops there on failure.
		Protocol.OnFinish = delegate (bool is_success) {
			ScreenLock.Instance.UnLock();
			if (is_success == false)
				return;
			
			int vip_level = cVIPManager.Instance.GetMyVipLevel();
			if (prev_vip_level < vip_level)
			{
				if (SceneChanger.CurrentScene == "BattleField")
				{
					// In the BattleField scene, special field data is reloaded first and
					// force-clear info is requested only from its callback; LoadSpecialFieldData
					// replaces Protocol.OnFinish with its own delegate to run that callback.
					LoadSpecialFieldData( delegate() {
						cVIPManager.Instance.GetEventRewardInfo(GetForceClearInfo);
					});
				}
				else
				{
					cVIPManager.Instance.GetEventRewardInfo(GetForceClearInfo);
				}
			}
			
			// The popup closes in both branches; only a level rise adds the VIP level-up popup
			// with the old and new levels.
			if (prev_vip_level < vip_level)
			{
				ClosePopup();
				ShowVipLevelUpPopup(prev_vip_level, vip_level);
			}
			else
			{
				ClosePopup();
			}
		};
		Protocol.BuyMonthlyShopItem(mData.monthly_cash_item_info_no, order_id, auth_key, new tNetworkReceiver(this, ResultBuyMonthlyShopItem, cNetworkManager.ERetryType.ForceRetry));
		Protocol.GetMyMonthlyShopInfo(new tNetworkReceiver(this, ResultGetMyMonthlyShopInfo, cNetworkManager.ERetryType.ForceRetry));
		// The existing monthly info is checked when this method runs; if it is null, no daily
		// reward request is queued.
		if (GlobalData.Instance.UserInfo.MyMonthlyShopInfoData != null)
		{
			Protocol.MonthlyShopItemDailyReward(GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.monthly_cash_item_info_no, new tNetworkReceiver(this, ResultMonthlyShopItemDailyReward, cNetworkManager.ERetryType.ForceRetry));
		}
	}
	
	private void ShowVipLevelUpPopup(int prev_level, int current_level)
	{
		GameObject goMsg = LocalDefine.GetPopupPrefab("Popup_Vip_Levelup");
		GameObject goPopup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, goMsg);
		cUIPopupVIPLevelUp _cUIVIPLevelUp = goPopup.GetComponent<cUIPopupVIPLevelUp>();
		_cUIVIPLevelUp.SetData(prev_level, current_level, false);
	}
	
	
	private void LoadSpecialFieldData(ResultHandler callback)
	{
		// Replaces any OnFinish already set and runs the callback whether or not the request
		// succeeded.
		Protocol.OnFinish = delegate (bool is_success) {
			if (callback != null)
				callback();
		};
		Protocol.SpecialFieldData(new tNetworkReceiver(this, ResultSpecialFieldData, cNetworkManager.ERetryType.ForceRetry));
	}
	
	private void ResultSpecialFieldData(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int http_result = res.Status;
		if (http_result != 200)
		{
			// A global error passes 0 with no popup; other failures wait for the user's OK before
			// passing 0.
			if (res.is_global_error == true)
			{
				next_step_callback(0);
				return;
			}
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => {
				next_step_callback(0);
			};
			return;
		}
		
		LitJson.JsonData json = res.ResultJson;
		
		// The "fields" node goes to MetaData, while the whole response builds GlobalData's
		// SpecialField.
		MetaData.SetSpecialFieldDataList(json["fields"]);
		GlobalData.Instance.SpecialField.Build(json);
		
		next_step_callback(1);
	}
	
	private void GetForceClearInfo()
	{
		Protocol.DungeonForceClearInfo(new tNetworkReceiver(this, ResultGetForceClearInfo, cNetworkManager.ERetryType.ForceRetry));
	}
	
	private void ResultGetForceClearInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int http_result = res.Status;
		if (http_result != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback(0);
				return;
			}
			// Here a non-global failure shows no popup and passes 1, the same as success, but
			// ForceClearInfo is left as it was.
			next_step_callback(1);
			return;
		}
		
		LitJson.JsonData json = res.ResultJson;
		GlobalData.Instance.UserInfo.ForceClearInfo.Build(json);
		
		next_step_callback(1);
	}
	
	private void ResultBuyMonthlyShopItem(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int http_result = res.Status;
		if (http_result != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback(0);
				return;
			}
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => {
				next_step_callback(0);
			};
			return;
		}
		
		// The achievement alert check runs on success before the VIP data is rebuilt from the
		// response.
		cUIRootPopup.checkAchieveAlert();
		
		LitJson.JsonData json = res.ResultJson;
		// The VIP level that OnFinish compares against comes from this Build.
		cVIPManager.Instance.Build(json);
		
		next_step_callback(1);
	}
	
	private void ResultGetMyMonthlyShopInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int http_result = res.Status;
		if (http_result != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback(0);
				return;
			}
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => {
				next_step_callback(0);
			};
			return;
		}
		
		LitJson.JsonData json = res.ResultJson;
		// A new object replaces the old one before Build, so no field of the previous info carries
		// over.
		GlobalData.Instance.UserInfo.MyMonthlyShopInfoData = new MetaData.tMyMonthlyShopInfoData();
		GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.Build(json);
		
		next_step_callback(1);
	}
	
	private void ResultMonthlyShopItemDailyReward(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int http_result = res.Status;
		if (http_result != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback(0);
				return;
			}
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => {
				next_step_callback(0);
			};
			return;
		}
		
		LitJson.JsonData json = res.ResultJson;
		GameInfo.Instance.netShopManager.BuildMonthlyItemDailyRewardDataList(json);
		
		next_step_callback(1);
	}
}
