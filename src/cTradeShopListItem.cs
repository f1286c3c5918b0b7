/*
 * Handles buying one trade-shop slot. doBuyShopItem refuses a sold slot, reads how many of the
 * trade item the user holds and opens a confirm popup. Its OK handler checks that count against
 * the cost before BuyTradeShopItem queues two requests: the purchase, then a refresh of that
 * shop's info. ResultBuyTradeShop updates the held item count and sends a tracking event, while
 * ResultGetTradeShopInfo rebuilds the shop data. Protocol.OnFinish then unlocks the screen and
 * fires OnBuyComplete.
 */
using UnityEngine;
using LitJson;

public class cTradeShopListItem : cTradeShopListBase
{
	protected override void doBuyShopItem()
	{
		if(CheckSellComplete() == true)
		{
			Popup.Show(DataString.Get("UI_LABEL_SHOP_GOTCHA_DONTBUY_TITLE"), DataString.Get("UI_LABEL_TRADE_SHOP_SELL_COMPLETE_DESC"));
			return;
		}

		// The count is read when the popup opens and captured by the OK handler; a missing item
		// counts as zero, so any positive cost shows the lack popup.
		int exchange_item_cnt = 0;
		if(GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mForm.trade_item_no) != null)
		{
			exchange_item_cnt = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mForm.trade_item_no).mCount;
		}

		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_TradeShopBuyAsk");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUITradeShopBuyAsk comp = obj.GetComponent<cUITradeShopBuyAsk>();
		
		comp.SetData(mForm);
		comp.clickOk = delegate() {
			if(exchange_item_cnt < mForm.cost) // 구매시도시 교환할 아이템 수량 체크
			{
				Popup.Show(DataString.Get("UI_LABEL_ITEM_LACK"), DataString.Get("UI_LABEL_ITEM_LACK_DESC"));
			}
			else
			{
				BuyTradeShopItem();
			}
		};
	}

	private bool CheckSellComplete()
	{
		if(mSlotData.is_buy == 1)
		{
			return true;
		}

		return false;
	}

	private void BuyTradeShopItem()
	{
		ScreenLock.Instance.LockNetwork();
		// OnFinish runs after the queued requests; OnBuyComplete is cleared after it fires, so one
		// assignment notifies only once.
		Protocol.OnFinish = delegate(bool is_success) {
			ScreenLock.Instance.UnLock();

			Popup.Show(DataString.Get("UI_LABEL_ACHIEVE_GAIN"), DataString.Get("POPUP_ACHIEVE_REWARD_TO_MESSAGE"));
			
			if(this.OnBuyComplete != null)
			{
				this.OnBuyComplete();
				OnBuyComplete = null;
			}
		};

		// The purchase is queued before the info request, so the shop info is fetched after the
		// purchase is sent.
		Protocol.BuyTradeShop(mForm.shop_type, mForm.slot_no, mForm.slot_seq, new tNetworkReceiver(this, ResultBuyTradeShop, cNetworkManager.ERetryType.ForceRetry));
		Protocol.GetTradeShopInfo(mForm.shop_type, new tNetworkReceiver(this, ResultGetTradeShopInfo, cNetworkManager.ERetryType.ForceRetry));
	}

	private void ResultBuyTradeShop(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch(status)
		{
		case 200:
			{
				JsonData json = LitJson.JsonMapper.ToObject(res.Input);

				int slot_no = (int)json["slot_no"];
				int slot_seq = (int)json["slot_seq"];

				cItemInfo info = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(Util.ParseInt(res.ResultJson["trade_item_info_no"]));
				int use_item_cnt = Util.ParseInt(res.ResultJson["trade_item_cnt"]);
				// trade_item_cnt becomes the new held count, and the drop from the old count is
				// what gets tracked: holding 500 with 300 returned reports 200.
				int taken_item_cnt = info.mCount-use_item_cnt;
				info.mCount = use_item_cnt;

				SetTapJoy(slot_no, slot_seq, taken_item_cnt);

				next_step_callback(1);
			}
			break;
		default:
			{
				// A global error stops the queue at once with 0; any other failure shows the error
				// popup and stops only when the user presses OK.
				if(res.is_global_error == true)
				{
					next_step_callback(0);
					return;
				}

				Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				popup.clickOk = delegate() {
					next_step_callback(0);
				};
			}
			break;
		}
	}
	
	void SetTapJoy(int slot_no, int slot_seq, int use_item_cnt)
	{
		// Shop types 1 to 4 each map to their own event and currency names; any other type sends
		// nothing.
		switch(mForm.shop_type)
		{
		case 1:
			{
				TapjoyIntegration.TrackEvent("Economy", "PVP_Shop", slot_no.ToString(), slot_seq.ToString(), "PVP_CASH", use_item_cnt);
			}
			break;
		case 2:
			{
				TapjoyIntegration.TrackEvent("Economy", "Guild_Shop", slot_no.ToString(), slot_seq.ToString(), "GUILD_CASH", use_item_cnt);
			}
			break;
		case 3:
			{
				TapjoyIntegration.TrackEvent("Economy", "VIP_Shop", slot_no.ToString(), slot_seq.ToString(), "VIP_CASH", use_item_cnt);
			}
			break;
		case 4:
			{
				TapjoyIntegration.TrackEvent("Economy", "Mileage_Shop", slot_no.ToString(), slot_seq.ToString(), "MILEAGE_CASH", use_item_cnt);
			}
			break;
		}
	}

	void ResultGetTradeShopInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch(status)
		{
		case 200:
			{
				JsonData json = LitJson.JsonMapper.ToObject(res.Input);
				int shop_type = (int)json["trade_shop_type"];

				GlobalData.Instance.ShopData.Build(shop_type, res.ResultJson);

				next_step_callback(1);
			}
			break;
		default:
			{
				if(res.is_global_error == true)
				{
					next_step_callback(0);
					return;
				}

				Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				popup.clickOk = delegate() {
					next_step_callback(0);
				};
			}
			break;
		}
	}
}
