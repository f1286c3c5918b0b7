/*
 * Popup offering to continue a battle. On Awake it shows the user's star count against the
 * continue price and adds one row per obtained reward, in wave order. Continue locks the screen
 * and sends a request whose handler stores the new star count. The finish callback then unlocks
 * the screen and, on success, fires clickOk and closes; Give up fires clickCancel and closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIBattleContinuePopup : PopupBase
{
	public GameObject HeroPrefab;
	public GameObject ItemPrefab;
	public UIImageFont MyDragonBall;
	public UIImageFont NeedDragonBall;
	public UIGrid Grid;

	public override void Awake()
	{
		base.Awake();
		BuildUI();
		MakeBattleReward();
	}

	private void BuildUI()
	{
		MyDragonBall.number = GlobalData.Instance.UserInfo.mStar.ToString();
		NeedDragonBall.number = cDataUtil.GetConstant("battle_continue_price").ToString();
	}

	private void MakeBattleReward()
	{
		List<MetaData.cBattleReward> datas = MetaData.GetBattleRewards();
		// Sorts the returned list in place by ascending wave number, so grid rows follow wave
		// order.
		datas.Sort( (x, y) => x.WaveNo.CompareTo( y.WaveNo ) );

		for( int i = 0; i < datas.Count; i++ ) {
			if( !datas[ i ].IsObtain ) {
				continue;
			}

			// Any reward that is not an item reward gets the hero prefab, whose SetData casts it
			// to a hero reward.
			GameObject prefab = datas[ i ] is MetaData.cBattleRewardItem ? ItemPrefab : HeroPrefab;
			var obj = NGUITools.AddChild( Grid.gameObject, prefab );
			obj.GetComponent<cUIBattleContinueBase>().SetData( datas[ i ] );
		}
		// Positions all rows added above in one pass after the loop.
		Grid.Reposition();
	}

	private void OnContinueButton()
	{
		RequestContinue();
	}
	
	private void OnGiveupButton()
	{
		if( this.clickCancel != null ) {
			this.clickCancel();
		}
		ClosePopup();
	}

	private void RequestContinue()
	{
		ScreenLock.Instance.LockNetwork();

		// Set before sending so it is in place for the reply; the lock is always released, and on
		// failure the popup stays open.
		Protocol.OnFinish = ( bool is_success ) => {
			ScreenLock.Instance.UnLock();

			if( is_success ) {
				if( this.clickOk != null ) {
					this.clickOk();
				}
				ClosePopup();
			}
		};
		Protocol.BattleContinueNormal( GlobalData.Instance.BattleNo,
		                               GlobalData.Instance.FieldType,
		                               new tNetworkReceiver( this,
		                                                     new cNetworkManager.ResultDelegate( ResultContinue ),
		                                                     cNetworkManager.ERetryType.ForceRetry ) );
	}

	private void ResultContinue( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		int status = res.Status;	// ステータス取得
		
		if( status != 200 ) {
			// ステータスチェックが失敗したらネットワークエラー

			if( res.is_global_error ) {
				next_step_callback( 0 );
				return;
			}
			Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ),
			                   DataString.GetNetErrMsg( res ),
			                   Popup.Type.OK ).clickOk = () => {
				next_step_callback( 0 );
			};
			return;
		}
		
		// 結果のJSONを取得
		LitJson.JsonData json = res.ResultJson;
		// The star count comes from the server reply rather than from subtracting the price
		// locally.
		int star = (int)json[ "star" ];
		GlobalData.Instance.UserInfo.mStar = star;

		next_step_callback( 1 );
	}
}
