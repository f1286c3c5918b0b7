/*
 * Builds the mileage tab of the trade shop from the cached mileage shop info. setData runs the
 * base setup, then Init refreshes the mileage label and top bar, pairs each server slot with its
 * table form and builds the scroll view. After that, the pending net-complete callback fires once.
 * Update checks every half second how long remains until the shop changes and, once that time has
 * passed, requests shop type 4 again. The reply rebuilds the shop data and setData(null) redraws
 * everything, which a completed purchase also does.
 */
using System.Collections.Generic;

using UnityEngine;
using LitJson;

public class cUIMileageShop : cTradeShopBase {
	public UILabel mRemainTime;
	public UILabel MileagePoint;

	const int _dTAB_MILEAGE = 0;

	const int _dTAB_MAX = 1;

	float mNextUpdateTime = 0;
	/// <summary>
	/// Starts at -1 so the first expired change time triggers a request; afterwards it holds the
	/// change time already requested.
	/// </summary>
	int mRequestedChangeTime = -1;
	List<cShopData.cTradeShopInfo.cTradeShopSlotInfo> mSlotInfos = new List<cShopData.cTradeShopInfo.cTradeShopSlotInfo>();

	public override void setData(cNetShopListManager.ShoptListLoadComplete callback)
	{
		base.setData(callback);
		Init();
		
		if (mDoNetCompCallback != null)
		{
			mDoNetCompCallback();
			mDoNetCompCallback = null;
		}
	}

	// 데이터 초기화
	private void Init()
	{
		BuildUI();

		MakeTopAdd();

		// Fills mLists and mSlotInfos, which SetUIShopListItem reads when the scroll views build
		// rows.
		MakeShopInfo( _dTAB_MAX );

		// 탭 메뉴와 컨텐츠 UI 생성
		MakeScrollViews(_dTAB_MAX);
	}

	void BuildUI() 
	{
		MileagePoint.text = GlobalData.Instance.UserInfo.Mileage.ToString("#,##0");
	}

	private void MakeTopAdd()
	{
		// 원래것을 파괴하고 다시 생성한다.
		if(mTopAddObject != null)
		{
			GameObject.Destroy(mTopAddObject);
		}
		
		mTopAddObject = Util.makeTopAdd(mTopInfoParentObject, MoneyCostType.HONOR, false, true, MoneyCostType.AP);
		
		if(mTopAddObject != null)
		{
			mTopAddInfo = mTopAddObject.GetComponent<cTopAddInfo>();
		}
	}
	
	// Shop 관련
	protected override void SetUIShopListItem(UIListItem item, int type, int index)
	{
		List<cShopData.cTradeShopInfo.cTradeShopSlotInfo> tItemList = mSlotInfos;
		cTradeShopListBase tList = item.Target.GetComponent<cTradeShopListBase>();
		// Row index must match between mLists and mSlotInfos; MakeShopInfo fills both together,
		// so skipped slots keep them aligned.
		tList.setData(index, mLists[type][index], tItemList[index]);
		// A finished purchase reruns setData with no callback, rebuilding the whole list from the
		// refreshed shop data.
		tList.OnBuyComplete = delegate() {
			setData(null);
		};
	}

	private void Update()
	{
		if(mNextUpdateTime < Time.time)
		{
			mNextUpdateTime = Time.time + 0.5f;
            BuildRemainTime();
		}
	}

	protected override void MakeShopInfo(int max)
	{
		base.MakeShopInfo(max);
		mSlotInfos.Clear();

		List<cShopData.cTradeShopInfo.cTradeShopSlotInfo> tItemList = GlobalData.Instance.ShopData.MileageShopInfo.slot_list;

		for(int i = 0; i < tItemList.Count; ++i)
		{
			DataFormTradeShop slot_form = GameData.Instance.mTradeShop.GetbyMileage(tItemList[i].slot_no, tItemList[i].slot_seq);
			// A slot with no matching mileage form is dropped from both lists.
			if(slot_form != null)
			{
				mLists[_dTAB_MILEAGE].Add(slot_form);
				mSlotInfos.Add(tItemList[i]);
			}
		}
	}

	private void BuildRemainTime()
	{
		// next_change_left_sec is used as a timestamp: with 1000 stored and a current timestamp of
		// 940, 60 seconds remain.
		int remain_time = GlobalData.Instance.ShopData.MileageShopInfo.next_change_left_sec-cTime.ToTimestamp();

		if(remain_time <= 0)
		{
			// 시간리셋이 되면 호출해준다.
			// Only once per change time, so the rebuild after the reply does not ask again.
			if(mRequestedChangeTime != GlobalData.Instance.ShopData.MileageShopInfo.next_change_left_sec)
			{
				mRequestedChangeTime = GlobalData.Instance.ShopData.MileageShopInfo.next_change_left_sec;
				GetShopInfo();
			}
			mRemainTime.text = Util.GetRemainTimeByColon(remain_time);
		}
		else
		{
			mRemainTime.text = Util.GetRemainTimeByColon(remain_time);
		}
	}

	void GetShopInfo()
	{
		ScreenLock.Instance.LockNetwork();
		// This handler ignores is_success and redraws in every case.
		Protocol.OnFinish = delegate(bool is_success) {
			ScreenLock.Instance.UnLock();

			setData(null);
		};
		
		Protocol.GetTradeShopInfo(4, new tNetworkReceiver( this, ResultGetTradeShopInfo, cNetworkManager.ERetryType.ForceRetry));		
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
