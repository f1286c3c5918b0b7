/*
 * Confirmation popup for a star-paid forced change of one trade shop's item list. SetData must run
 * first: it picks that shop's info from GlobalData, which the countdown, cost label and star check
 * all read. The countdown redraws every half second and closes the popup once the shop's change
 * time passes. Confirming checks the star balance, asks the server for the change, rebuilds the
 * shop data from the reply, and then calls clickOk so the caller can redraw.
 */
using LitJson;
using UnityEngine;

public class cUITradeShopRefreshAsk : PopupBase
{
	public UILabel mRemainTime;
	public UILabel mCost;

	cShopData.ShopType mShopType;
	cShopData.cTradeShopInfo mShopInfo;
	
	float mNextUpdateTime;
	
	public void SetData( cShopData.ShopType shop_type )
	{
		mShopType = shop_type;
		SetTradeShopInfo();
		
		BuildRemainTime();
		UseStarCost();
	}

	void Update()
	{
		if( mNextUpdateTime < Time.time )
		{
			mNextUpdateTime = Time.time + 0.5f;
			BuildRemainTime();
		}
	}

	private void SetTradeShopInfo()
	{
		// A shop type not listed here leaves mShopInfo as it was.
		switch(mShopType)
		{
			case cShopData.ShopType.PVP_SHOP:
				mShopInfo = GlobalData.Instance.ShopData.PVPShopInfo;
				break;
			
			case cShopData.ShopType.GUILD_SHOP:
				mShopInfo = GlobalData.Instance.ShopData.GuildShopInfo;
				break;
			
			case cShopData.ShopType.VIP_SHOP:
				mShopInfo = GlobalData.Instance.ShopData.VIPShopInfo;
				break;
			
			case cShopData.ShopType.MILEAGE_SHOP:
				mShopInfo = GlobalData.Instance.ShopData.MileageShopInfo;
				break;
			
			case cShopData.ShopType.CHALLENGE_SHOP:
				mShopInfo = GlobalData.Instance.ShopData.ChallengeShopInfo;
				break;
			
			case cShopData.ShopType.OKSAE_SHOP:
				mShopInfo = GlobalData.Instance.ShopData.OksaeShopInfo;
				break;
		}
	}

	void doRefreshShop()
	{
		// The popup closes before the check; a short balance opens the charge shop instead of
		// sending the request.
		ClosePopup();
		
		int star = mShopInfo.need_star_for_forced_change;
		if(star > GlobalData.Instance.UserInfo.mStar)
		{
			LocalDefine.ShowPopupShopCharge( cPopupCharge.CHARGE_TYPE.STAR );
			return;
		}
		
		ChangeTradeShopInfo();
	}

	void ChangeTradeShopInfo()
	{
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = ( bool is_success ) => 
		{
			ScreenLock.Instance.UnLock();
			// clickOk runs in the finish handler whether or not the request succeeded.
			if( clickOk != null )
				clickOk();
		};
		
		Protocol.ChangeTradeShopInfo( (int)mShopType, new tNetworkReceiver( this, ResultChangeTradeShopInfo, cNetworkManager.ERetryType.ForceRetry ) );
	}

	private void ResultChangeTradeShopInfo( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		int ret = res.Status;
		
		if (ret != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg( res ) ).clickOk = () => {
				next_step_callback(0);
			};
			return;
		}
		
		// The shop type to rebuild is read back from the request input rather than from mShopType.
		JsonData json = JsonMapper.ToObject( res.Input );
		
		int shop_type = (int)json["trade_shop_type"];
		
		GlobalData.Instance.ShopData.Build(shop_type, res.ResultJson);
		
		next_step_callback(1);
	}

	void doCancel()
	{
		ClosePopup();
		if (clickCancel != null)
			clickCancel();
	}

	private void BuildRemainTime()
	{
		int remain_left_sec = mShopInfo.next_change_left_sec - cTime.ToTimestamp();
		if( remain_left_sec <= 0 )
		{
			ClosePopup();
		}
		else
		{
			mRemainTime.text = Util.GetRemainTime(remain_left_sec) + DataString.Get("UI_LABEL_PLUNDER_REFRESH_LIST_DESC");
		}
	}

	private void UseStarCost()
	{
		int forced_star = mShopInfo.need_star_for_forced_change;
		mCost.text = forced_star.ToString("#,##0");
	}
}
