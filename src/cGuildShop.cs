/*
 * Builds the guild shop screen on top of cTradeShopBase. setData rebuilds the top currency bar,
 * loads the server's guild slot list into a single tab and its scroll view, and refreshes the
 * countdown label. Each visible row pairs a table entry in mLists with the server slot at the same
 * index in mSlotList. Update redraws the countdown every half second, and once the change time
 * passes it requests the shop list again; that request's completion calls setData to rebuild
 * everything. Buying an item or confirming a refresh also ends in setData.
 */
using System.Collections.Generic;
using UnityEngine;
using static cGuildDataInfo;

public class cGuildShop : cTradeShopBase
{
	/// <summary>
	/// This is the index of the only tab, and _dTAB_MAX is the tab count passed to the base
	/// builders.
	/// </summary>
	private const int _dTAB_GUILDPAE = 0;
	private const int _dTAB_MAX = 1;

	public GameObject mEachInfoParentObject;
	private GameObject mEachInfoObject;

	public UILabel mRemainTime;
	private float mNextUpdateTime = 0.0f;
	private List<cShopData.cTradeShopInfo.cTradeShopSlotInfo> mSlotList = new List<cShopData.cTradeShopInfo.cTradeShopSlotInfo>();
	/// <summary>
	/// Holds the change time for which a reload was last requested, so an expired countdown asks
	/// the server once per value rather than every half second.
	/// </summary>
	private int mRequestedChangeSec = int.MinValue;
	public override void setData(cNetShopListManager.ShoptListLoadComplete callback = null)
	{
		base.setData(callback);

		// UI 셋팅
		Init();

		// The completion callback is cleared after it runs, so later rebuilds after a purchase or
		// reload don't run it again.
		if(mDoNetCompCallback != null)
		{
			mDoNetCompCallback();
			mDoNetCompCallback = null;
		}
	}

	void Init()
	{
		MakeTopAdd();
		MakeShopInfo(_dTAB_MAX);
		MakeScrollViews(_dTAB_MAX);

		BuildRemainTime();
	}
	void MakeTopAdd()
	{
		// The old bar is destroyed first because setData runs again after every purchase and
		// reload; without this the bars would stack.
		if (mTopAddObject != null)
		{
			Destroy(mTopAddObject);
		}

		mTopAddObject = Util.makeTopAdd(mTopInfoParentObject, MoneyCostType.GUILD_SHOP_POINT, false, true, MoneyCostType.AP);
		if (mTopAddObject != null)
		{
			mTopAddInfo = mTopAddObject.GetComponent<cTopAddInfo>();
		}
	}

	void SetEachInfo()
	{
		if (mEachInfoObject != null)
		{
			Destroy(mEachInfoObject);
		}

		mEachInfoObject = Util.MakeEachTopAdd(mEachInfoParentObject, MoneyCostType.GUILD_SHOP_POINT, true);
	}

	protected override void SetUIShopListItem(UIListItem item, int type, int index)
	{
		List<cShopData.cTradeShopInfo.cTradeShopSlotInfo> data = GlobalData.Instance.ShopData.GuildShopInfo.slot_list;

		cTradeShopListBase sub = item.Target.GetComponent<cTradeShopListBase>();
		sub.setData(index, mLists[type][index], mSlotList[index]);
		sub.OnBuyComplete = () => {			
			setData();
		};
	}
	
	void Update()
	{
		if(mNextUpdateTime < Time.time)
		{
			// Limits BuildRemainTime to twice a second. mNextUpdateTime starts at 0, so the first
			// frame runs it.
			mNextUpdateTime = Time.time + 0.5f;
			BuildRemainTime();
		}
	}
	
	protected override void MakeShopInfo(int max)
	{
		base.MakeShopInfo(max);

		// 길드 상점은 서버에서 주는 리스트만 처리한다.
		List<cShopData.cTradeShopInfo.cTradeShopSlotInfo> data = GlobalData.Instance.ShopData.GuildShopInfo.slot_list;
		// Entries with no matching table row are skipped, and their slots are kept in mSlotList
		// so the indexes in SetUIShopListItem stay paired.
		mSlotList.Clear();
		// Only slots with a table row are added, to tab 0 of mLists and to mSlotList together, so
		// row i in SetUIShopListItem reads the matching entry from both lists.
		for(int i = 0; i < data.Count; i++)
		{
			DataFormTradeShop formData = GameData.Instance.mTradeShop.GetbyGuild(data[i].slot_no, data[i].slot_seq);
			if(formData != null)
			{
				mLists[_dTAB_GUILDPAE].Add(formData);
				mSlotList.Add(data[i]);
			}
		}
	}
	void BuildRemainTime()
	{
		// next_change_left_sec is compared with the current timestamp, so it acts as the moment of
		// the next change; for example, 1000 against a timestamp of 1005 gives -5.
		int remain_time = GlobalData.Instance.ShopData.GuildShopInfo.next_change_left_sec - cTime.ToTimestamp();
		if (remain_time <= 0)
		{
			// Requests only once per change time: later ticks with the same expired value skip the
			// request but keep showing the non-positive remainder.
			if (mRequestedChangeSec != GlobalData.Instance.ShopData.GuildShopInfo.next_change_left_sec)
			{
				mRequestedChangeSec = GlobalData.Instance.ShopData.GuildShopInfo.next_change_left_sec;
				GetShopInfo();
			}
			mRemainTime.text = Util.GetRemainTimeByColon(remain_time);
		}
		else
			mRemainTime.text = Util.GetRemainTimeByColon(remain_time);
	}
	

	void GetShopInfo()
	{
		ScreenLock.Instance.LockNetwork();
		// OnFinish is set before sending, and it unlocks the screen and rebuilds the shop whether
		// or not the request succeeded.
		Protocol.OnFinish = delegate(bool is_success) {
			ScreenLock.Instance.UnLock();			
			setData();
		};
		GlobalData.Instance.ShopData.GetNormalShopTradeShopInfos();
	}

	void doRefresh()
	{

		ShowRefreshShopAsk();

	}

	void ShowRefreshShopAsk()
	{
		GameObject popup_obj = LocalDefine.GetPopupPrefab("Popup_TradeShopRefreshAsk");		
		GameObject instance_popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_obj);

		cUITradeShopRefreshAsk shop_refresh_ask = instance_popup.GetComponent<cUITradeShopRefreshAsk>();
		shop_refresh_ask.SetData(cShopData.ShopType.GUILD_SHOP);
		shop_refresh_ask.clickOk = () => {			
			setData();
		};
	}
}
