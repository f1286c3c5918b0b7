/*
 * Runs the newer mileage shop popup for shop group 201. Start builds the top bar, fetches the
 * group's list, draws the mileage labels and accumulated-mileage gauge, and builds the scroll
 * view. Each row's purchase callback redraws the labels and rebuilds the scroll view. Update
 * checks the third entry's reset time every half second; once it has run out, it requests the
 * group list again and redraws on success. OnReceiveAccumMileageGift claims the accumulated
 * mileage reward when at least 65,000 remain and redraws after the server reply.
 */
using System.Collections.Generic;
using LitJson;

public class cUIMileageShopNew : PopupBase
{
	public UnityEngine.GameObject TopAdd;
	public UIDraggablePanel2 MileageScrollView;
	public UILabel MileagePoint;
	
	public UILabel RemainTime;
	
	public UILabel AccumMileage;
	public UISlider RemainAccumMileageGage;
	public UILabel RemainAccumMileage;
	
	public UnityEngine.GameObject ReceiveAccumGift;
	public UnityEngine.GameObject NoneReceiveAccumGift;

	/// <summary>
	/// Fetched once in Start; later refreshes redraw from this same list object.
	/// </summary>
	List<MetaData.tShopListData> mMileageShopList;
	float mNextUpdateTime = 0;

	void Start()
	{
		Util.makeTopAdd(TopAdd, MoneyCostType.HONOR, true, true, MoneyCostType.AP);

		mMileageShopList = GameInfo.Instance.netShopManager.GetShopGroupList(201);

		BuildUI();
		MakeScrollView();
	}

	void Update()
	{
		if(mNextUpdateTime < UnityEngine.Time.time)
		{
			mNextUpdateTime = UnityEngine.Time.time + 0.5f;
			BuildRemainTime();
		}
	}
	
	void BuildUI() 
	{
		MileagePoint.text = GlobalData.Instance.UserInfo.Mileage.ToString("#,##0");
		
		AccumMileage.text = GlobalData.Instance.UserInfo.AccumMileageData.accum_mileage.ToString("#,##0");
		int remainMileage = GlobalData.Instance.UserInfo.AccumMileageData.remain_accum_mileage;
		// The gauge fills toward 65,000: 32,500 remaining gives 0.5, and anything above 65,000
		// clamps to 1.
		float remainPercent = UnityEngine.Mathf.Clamp01(remainMileage / 65000f);
		RemainAccumMileageGage.value = remainPercent;
		RemainAccumMileage.text = LocalDefine.GetConcatString(new object[] { "<07fa46>", remainMileage.ToString("#,##0"), "<->/", 65000.ToString("#,##0") });
		bool receiveGift = GlobalData.Instance.UserInfo.AccumMileageData.is_possible_receive_gift;
		ReceiveAccumGift.SetActive(receiveGift);
		NoneReceiveAccumGift.SetActive(!receiveGift);
	}

	void MakeScrollView()
	{
		// Each row reads its entry by index and gets RefreshUI as its purchase callback.
		MileageScrollView.Init(mMileageShopList.Count, (item, index) => {
			var comp = item.Target.GetComponent<cUIShopListItemBase>();
			comp.SetData(mMileageShopList[index]);
			comp.BuyCompleteCallback = RefreshUI;
		});
	}
	
	void RefreshUI() 
	{
		BuildUI();
		MakeScrollView();
	}

	void BuildRemainTime()
	{
		// Runs only when the list has at least four entries, and takes the reset time from the
		// third entry, index 2.
		if(mMileageShopList.Count <= 3)
			return;

		bool isHaveResetTime = mMileageShopList[2].is_have_reset_time;
		if(isHaveResetTime == false)
			return;

		int remain_time = mMileageShopList[2].remain_reset_seconds;
		
		// A request is made on each half-second tick while the time is not positive; RefreshUI
		// runs only when that request succeeds.
		if(remain_time <= 0)
		{
			// 시간리셋이 되면 호출해준다.
			GetShopListInfo();
			RemainTime.text = Util.GetRemainTimeByColon(remain_time);
		}
		else
		{
			RemainTime.text = Util.GetRemainTimeByColon(remain_time);
		}
	}

	void GetShopListInfo() 
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success) {
			ScreenLock.Instance.UnLock();
			if (is_success) 
			{
				RefreshUI();
			}
		};

		Protocol.GetShopList(201, new tNetworkReceiver(this, ResultGetShopList, cNetworkManager.ERetryType.ForceRetry));
	}

	void ResultGetShopList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch(status)
		{
		case 200:
			{
				JsonData shop_list_json = res.ResultJson["list"];
				// Each entry of list and free_try_list is handed to the shop manager.
				for(int i = 0; i < shop_list_json.Count; ++i)
				{
					GameInfo.Instance.netShopManager.AddShopList(shop_list_json[i]);
				}
				
				JsonData free_try_list_json = res.ResultJson["free_try_list"];
				for(int i = 0; i < free_try_list_json.Count; ++i)
				{
					GameInfo.Instance.netShopManager.AddFreeTryShopList(free_try_list_json[i]);
					
					int shop_item_info_no = (int)free_try_list_json[i]["shop_item_info_no"];
					int remain_time = (int)free_try_list_json[i]["remain_try_second"];
					// Two shop item numbers also store their free-try seconds on the user and
					// schedule the shop's free-gacha time at now plus those seconds; other entries
					// are only added.
					switch(shop_item_info_no)
					{
					case 10003:
						GlobalData.Instance.UserInfo.mRareHeroFreeTime = remain_time;
						cNavNewContentManager.SetFreeGachaTime(0, GameInfo.Instance.GetCurrentUnixTime() + remain_time);
						cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Shop);
						break;
					case 10004:
						GlobalData.Instance.UserInfo.mNormalHeroFreeTime = remain_time;
						cNavNewContentManager.SetFreeGachaTime(1, GameInfo.Instance.GetCurrentUnixTime() + remain_time);
						cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Shop);
						break;
					}
				}
				
				if(res.ResultJson.ContainKey("shop_buy_next_step"))
				{
					GameInfo.Instance.netShopManager.AddShopBuyNextStepList(res.ResultJson["shop_buy_next_step"]);
				}
				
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
				
				// Unlike the other handlers here, a non-global error still continues with 1 and
				// shows no popup.
				next_step_callback(1);
			}
			break;
		}
	}
	
	void OnReceiveAccumMileageGift()
	{
		int remainMileage = GlobalData.Instance.UserInfo.AccumMileageData.remain_accum_mileage;
		// This is the same 65,000 threshold the gauge uses; below it, only a notice is shown and
		// no request is sent.
		if(remainMileage < 65000)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_ACCUM_MILEAGE_LACK"));
			return;
		}

		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success) {
			ScreenLock.Instance.UnLock();
			if (is_success) 
			{
				BuildUI();
				Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_ACCUM_MILEAGE_RECEIVE_REWARD"));
			}
		};
		
		Protocol.BuyAccumMileageReward(new tNetworkReceiver( this, ResultBuyAccumMileageReward, cNetworkManager.ERetryType.ForceRetry));		
	}

	void ResultBuyAccumMileageReward(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch(status)
		{
		case 200:
			{
				// The reply rebuilds AccumMileageData, which BuildUI then reads in OnFinish.
				GlobalData.Instance.UserInfo.AccumMileageData.Build(res.ResultJson);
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
