/*
 * Confirms releasing an equipped item from the hero held in cHeroDetail.mHero, at a fixed cost of
 * RELEASE_COST stars, and sends the request. SetData stores the item and fills the labels, so it
 * must run before a release starts. DoReleaseEquip registers Protocol.OnFinish before sending the
 * request; when the request finishes, that handler unlocks the screen and, on success, closes the
 * popup and calls ReleaseSuccessCallback. ResultReleaseEquip applies the server reply to local
 * data and passes 1 or 0 on to the network queue.
 */
using UnityEngine;


public class cUIAskEquipItemRelease : PopupBase
{
	public const int RELEASE_COST = 100;

	public delegate void EquipItemReleaseDelegate();
	public EquipItemReleaseDelegate ReleaseSuccessCallback;
	public UILabel AskDesc;
	public UILabel Cost;
	public UILabel MyStar;
	
	private cEquipInfo mEquipInfo;
	
	public void SetData(cEquipInfo equip_info)
	{
		mEquipInfo = equip_info;
		UpdateUI();
	}
	
	private void UpdateUI()
	{
		AskDesc.text = DataString.Get("UI_LABEL_EQUIP_ITEM_RELEASE_TEXT", new object[]{"<>COST<>", RELEASE_COST});
		Cost.text = LocalDefine.GetConcatString(new object[]{ "-", RELEASE_COST, } );
		MyStar.text = LocalDefine.GetConcatString(new object[]{ ": ", GlobalData.Instance.UserInfo.mStar.ToString( "#,##0" ), } );
	}
	
	private void DoReleaseEquip()
	{
		// With too few stars the star charge shop opens instead, nothing is sent and the screen is
		// never locked.
		if(GlobalData.Instance.UserInfo.mStar < RELEASE_COST)
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR, false);
			return;
		}
		
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = (bool is_success) => {
			ScreenLock.Instance.UnLock();
			if(is_success)
			{
				ClosePopup();
				
				if(ReleaseSuccessCallback != null)
				{
					ReleaseSuccessCallback();
				}
			}
		};

		Protocol.EquipRelease( cHeroDetail.mHero.hero_no, mEquipInfo.mEquipNo, mEquipInfo.form.mType, new tNetworkReceiver( this, ResultReleaseEquip, cNetworkManager.ERetryType.ForceRetry ) );
	}

	void ResultReleaseEquip( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		switch( res.Status )
		{
		case 200:
			{
				// The star count is taken from the server reply rather than subtracting
				// RELEASE_COST locally.
				GlobalData.Instance.UserInfo.mStar = Util.ParseInt( res.ResultJson[ "current_star" ] );
				
				// The item goes back to the user's own equipment and is then taken off the hero.
				GlobalData.Instance.UserInfo.AddEquip( mEquipInfo, false );
				cHeroDetail.mHero.RemoveEquip( mEquipInfo );
				
				next_step_callback( 1 );
			}
			break;
		default:
			{
				// Global errors pass 0 on at once; any other failure waits until the player closes
				// the error popup.
				if( res.is_global_error )
				{
					next_step_callback( 0 );
				}
				else
				{
					Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ), DataString.GetNetErrMsg( res ), Popup.Type.OK ).clickOk = () => {
						next_step_callback( 0 );
					};
				}
			}
			break;
		}
	}
}
