/*
 * Popup shown while the PVP restart cooldown runs. Every half second it redraws the remaining time
 * and a star cost of one star per started 180 seconds left; when the time reaches zero it closes
 * and fetches a fresh enemy list. Paying asks the server to clear the cooldown, and on success the
 * local cooldown fields are reset before the same enemy-list fetch, which ends by opening the
 * enemy list popup.
 */
using LitJson;
using UnityEngine;

public class cUIPVPRestartAsk : PopupBase
{
	public UILabel mRemainTime;
	public UILabel mCost;
	public UILabel mVIPDesc;

	/// <summary>
	/// Seconds of cooldown bought by one star.
	/// </summary>
	int	FORCED_STAR_PVP_SEC_BY_ONE_STAR	{ get { return 180; } }
	float mNextUpdateTime;
	
	int mUseCost;

	void Start()
	{
		BuildRemainTime();

		SetVIPUI();
	}

	void Update()
	{
		if( mNextUpdateTime < Time.time )
		{
			mNextUpdateTime = Time.time + 0.5f;
			BuildRemainTime();
			UseStarCost();
		}
	}

	void SetVIPUI()
	{
		int level = cVIPManager.Instance.GetMyVipLevel();

		// The VIP description is hidden at VIP level 0 and otherwise reads like (VIP 3 followed by
		// the bonus text).
		mVIPDesc.gameObject.SetActive( ( level != 0 ) );

		int vip_value = cVIPManager.Instance.GetVipBonusMaxCount( cVIPManager.EType.ColosseumRemainTime );
		string bonus_text = string.Format( DataString.Get( "UI_TEXT_VIP_TYPE_9_DESC" ), vip_value );
		mVIPDesc.text = LocalDefine.GetConcatString( "(VIP ", level, " ", bonus_text, ")" );
	}

	void doRestartTime()
	{
		// The popup closes before the star check, so a short balance leaves only the charge shop
		// open.
		ClosePopup();

		int star = GlobalData.Instance.UserInfo.mStar;
		if(star < mUseCost)
		{
			LocalDefine.ShowPopupShopCharge( cPopupCharge.CHARGE_TYPE.STAR );
			return;
		}

		PVPRestartTimeClear();
	}

	void doCancel()
	{
		ClosePopup();
		if (clickCancel != null)
			clickCancel();
	}

	private void PVPRestartTimeClear()
	{	// Network
		ScreenLock.Instance.LockNetwork();

		// Local cooldown is zeroed only in the finish handler, and only when the request
		// succeeded.
		Protocol.OnFinish = ( bool is_success ) =>
		{
			ScreenLock.Instance.UnLock();
			if( !is_success )
				return;
			GlobalData.Instance.ColosseumMyInfo.pvp_restart_left_second = 0;
			GlobalData.Instance.ColosseumMyInfo.pvp_ctime = cTime.ToTimestamp();
			// The stored target user is cleared because the enemy list is fetched again.
			GlobalData.Instance.ColosseumTargetUserNo = 0;
			GlobalData.Instance.CoreType = ECoreType.Colosseum;
			GetPVPEnemyList();

		};
		Protocol.ColosseumRestartTimeClear(new tNetworkReceiver(this, ResultColosseumRestartTimeClear, cNetworkManager.ERetryType.ForceRetry));
	}

	private void ResultColosseumRestartTimeClear( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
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

		JsonData responseJson = res.ResultJson;
		// The star balance is replaced with the server's value before the queue continues.
		GlobalData.Instance.UserInfo.mStar = (int)responseJson["star"];

		next_step_callback(1);
	}

	private void GetPVPEnemyList()
	{
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = ( bool is_success ) => 
		{
			ScreenLock.Instance.UnLock();
			// The enemy list popup is opened in the finish handler whether or not the fetch
			// succeeded.
			cColosseum_New.IsHaveEnemyList = true;

			GameObject popup = LocalDefine.GetPopupPrefab( "Popup_PVPGetEnemyList" );
			GameObject popupObj = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, popup );
			cPopupPVPGetEnemyList spvp = popupObj.GetComponent<cPopupPVPGetEnemyList>();
			spvp.SetData();
		};

		Protocol.NewColosseumGetEnemyList(new tNetworkReceiver(this, ResultColosseumGetEnemyList, cNetworkManager.ERetryType.ForceRetry));			
	}

	private void ResultColosseumGetEnemyList( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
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
		GlobalData.Instance.ColosseumEnemyList.Build(res.ResultJson);

		next_step_callback(1);
	}

	private void BuildRemainTime()
	{
		// Remaining time is the stored cooldown minus the time since pvp_ctime: 600 stored,
		// pvp_ctime 1000 and now 1300 leave 300 seconds.
		int restart_ctime = cTime.ToTimestamp() - GlobalData.Instance.ColosseumMyInfo.pvp_ctime;
		int restart_sec = GlobalData.Instance.ColosseumMyInfo.pvp_restart_left_second;
		int remain_left_sec = restart_sec - restart_ctime;
		if( remain_left_sec <= 0 )
		{
			ClosePopup();
			GetPVPEnemyList();
		}
		else
		{
			mRemainTime.text = Util.GetRemainTime(remain_left_sec) + DataString.Get("UI_LABEL_PVP_RESTART_TIME");
		}
	}

	private void UseStarCost()
	{
		int restart_ctime = cTime.ToTimestamp() - GlobalData.Instance.ColosseumMyInfo.pvp_ctime;
		int restart_sec = GlobalData.Instance.ColosseumMyInfo.pvp_restart_left_second;
		int remain_left_sec = restart_sec - restart_ctime;
		
		// Rounded up per started 180 seconds: 400 seconds left gives 2.22, so 3 stars, shown as
		// -3.
		mUseCost = Mathf.CeilToInt( ((float)remain_left_sec / FORCED_STAR_PVP_SEC_BY_ONE_STAR) );
		mCost.text = mUseCost.ToString("-#,##0");
	}

}
