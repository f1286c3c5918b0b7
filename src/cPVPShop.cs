/*
 * Runs the PVP point trade shop screen. Each setData call rebuilds the top currency bar, refills
 * the PVP tab from the server slot list, and redraws the time left until the next shop change.
 * setData(null) runs again after a purchase, after a confirmed forced refresh, and after the
 * automatic reload that BuildRemainTime starts once the change time passes. Update redraws the
 * countdown every half second.
 */
using System.Collections.Generic;
using UnityEngine;

public class cPVPShop : cTradeShopBase
{
	/// <summary>
	/// TAB_PVP indexes the only tab's list in mLists; TAB_MAX is the tab count passed to the base
	/// list builders.
	/// </summary>
	private const int TAB_PVP = 0;
	private const int TAB_MAX = 1;

	public GameObject mEachInfoParentObject;
	private GameObject mEachInfoObject;

	public UILabel mRemainTime;
	private float mNextUpdateTime;
	/// <summary>
	/// Starts at -1, so the first expired change time always triggers a reload; afterwards it holds
	/// the change time already requested, which stops repeat requests every half second.
	/// </summary>
	private int mRequestedChangeTime = -1;
	private List<cShopData.cTradeShopInfo.cTradeShopSlotInfo> mSlotInfos = new List<cShopData.cTradeShopInfo.cTradeShopSlotInfo>();

	public override void setData( cNetShopListManager.ShoptListLoadComplete callback )
	{
		base.setData( callback );
		Init();
		
		// A completion callback held by the base class runs once per rebuild and is then cleared,
		// so later rebuilds with a null callback don't run it again.
		if( mDoNetCompCallback != null )
		{
			mDoNetCompCallback();
			mDoNetCompCallback = null;
		}
	}

	private void Init()
	{
		MakeTopAdd();
		
		MakeShopInfo( TAB_MAX );
		
		MakeScrollViews( TAB_MAX );

		BuildRemainTime();
	}


	private void MakeTopAdd()
	{
		// setData runs again after purchases and refreshes, so the previous top bar is destroyed
		// before a new one is made.
		if( mTopAddObject != null )
			GameObject.Destroy( mTopAddObject );

		mTopAddObject = Util.makeTopAdd( mTopInfoParentObject, MoneyCostType.PVP_SHOP_POINT, false, true, MoneyCostType.AP );
		
		if( mTopAddObject != null )
			mTopAddInfo = mTopAddObject.GetComponent<cTopAddInfo>();
	}
	
	private void SetEachInfo()
	{
		if( mEachInfoObject != null )
			GameObject.Destroy( mEachInfoObject );
		
		mEachInfoObject = Util.MakeEachTopAdd( mEachInfoParentObject, MoneyCostType.PVP_SHOP_POINT, true );
	}
	
	protected override void SetUIShopListItem( UIListItem item, int type, int index )
	{
		// Slot info is read by the same index as mLists; MakeShopInfo fills both lists together,
		// so skipped slots keep them aligned.
		List<cShopData.cTradeShopInfo.cTradeShopSlotInfo> lshopinfo = mSlotInfos;
		
		cTradeShopListBase Comp = item.Target.GetComponent<cTradeShopListBase>();
		Comp.setData( index, mLists[type][index], lshopinfo[index] );

		Comp.OnBuyComplete = () => { // 구매 후 목록을 새로고침한다.
			setData( null );
		};
	}

	private void Update()
	{
		if( mNextUpdateTime < Time.time )
		{
			mNextUpdateTime = Time.time + 0.5f;
			BuildRemainTime();
		}
	}

	protected override void MakeShopInfo( int max )
	{
		base.MakeShopInfo(max);
		mSlotInfos.Clear();

		List<cShopData.cTradeShopInfo.cTradeShopSlotInfo> lshopinfo = GlobalData.Instance.ShopData.PVPShopInfo.slot_list;
		for( int i = 0; i < lshopinfo.Count; ++i )
		{
			DataFormTradeShop data = GameData.Instance.mTradeShop.GetbyPVP(lshopinfo[i].slot_no, lshopinfo[i].slot_seq);
			if( data != null )
			{
				mLists[TAB_PVP].Add(data);
				mSlotInfos.Add(lshopinfo[i]);
			}
		}
	}

	private void BuildRemainTime()
	{
		// next_change_left_sec is used as an absolute timestamp: with 1000 stored and a current
		// timestamp of 940, 60 seconds remain.
		int remain_left_sec = GlobalData.Instance.ShopData.PVPShopInfo.next_change_left_sec - cTime.ToTimestamp();

		// At or past the change time the shop list is fetched again, once per change time; the
		// label still shows the clamped time until the reply rebuilds the screen.
		if( remain_left_sec <= 0 )
		{
			if( mRequestedChangeTime != GlobalData.Instance.ShopData.PVPShopInfo.next_change_left_sec )
			{
				mRequestedChangeTime = GlobalData.Instance.ShopData.PVPShopInfo.next_change_left_sec;
				GetShopInfo();
			}
			mRemainTime.text = Util.GetRemainTimeByColon( remain_left_sec );
		}
		else
		{
			mRemainTime.text = Util.GetRemainTimeByColon( remain_left_sec );
		}
	}

	private void GetShopInfo()
	{
		// The screen is rebuilt in the finish handler whether or not the request succeeded.
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = (bool is_success) => {
			
			ScreenLock.Instance.UnLock();
			setData( null );
		};
		
		GlobalData.Instance.ShopData.GetNormalShopTradeShopInfos();
	}

	void doRefresh()
	{
		ShowRefreshShopAsk();
	}

	private void ShowRefreshShopAsk()
	{
		GameObject popup = LocalDefine.GetPopupPrefab( "Popup_TradeShopRefreshAsk" );
		GameObject popupObj = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, popup );

		cUITradeShopRefreshAsk popupComponent = popupObj.GetComponent<cUITradeShopRefreshAsk>();
		popupComponent.SetData( cShopData.ShopType.PVP_SHOP );
		
		popupComponent.clickOk = () => {
			setData( null );
		};
	}
}
