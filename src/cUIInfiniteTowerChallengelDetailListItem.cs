/*
 * Fills the detail panel for one infinite-tower stage and drives its ready and reset buttons.
 * SetData looks the stage up in GameData and, relative to the user's current_stage_id, shows the
 * enemy lord and party (stored clear records below it, the live target at it, placeholders above
 * it), the rewards, the ready-button state and the rank range. OnReadyButton runs a chain of
 * checks before GotoChallengeTeamLobby, which past max_stage_id buys an extra floor with stars
 * over the network before loading the lobby scene. OnResetButton queues a reset and an info
 * refresh whose handlers rewrite the shared GlobalData progress, then OnResetCallback runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class cUIInfiniteTowerChallengelDetailListItem : MonoBehaviour 
{
	public UILabel Title;
	public UIDraggablePanel2 EnemyHeroListView;
	public cUIInfiniteTowerRewardItem[] Rewards;
	public GameObject ReadyButton;
	public GameObject CantReadyButton;
	public GameObject ResetButton;
	public UILabel ResetCount;
	public GameObject NoEnemyParent;

	// target
	public GameObject EnemyLordParent;
	public UITexture EnemyThumbNail;
	public UILabel EnemyLevel;
	public UILabel EnemyNickName;
	public GameObject EnemyGuildParent;
	public GameObject EnemyNoGuildParent;
	public UITexture EnemyGuildIcon;
	public UILabel EnemyGuildName;
	public GameObject UnknownEnemyLord;

	public UILabel Difficulty;

	public GameObject ClearMark;
	public GameObject NormalReady;
	public GameObject CostReady;
	public UILabel ReadyCost;
	public GameObject NoReward;

	/// <summary>
	/// Stage on display; OnReadyButton and GotoChallengeTeamLobby compare it with the current
	/// progress.
	/// </summary>
	int mStageID;
	/// <summary>
	/// Run after the reset request queue finishes, whether or not it succeeded.
	/// </summary>
	public cBattleControllerLoader.VoidDelegate OnResetCallback;

	/// <summary>
	/// A stage missing from the table hides the panel and skips everything else, though mStageID is
	/// still updated.
	/// </summary>
	public void SetData ( int stage_id )
	{
		mStageID = stage_id;
		DataFormInfiniteChallenge form = GameData.Instance.mInfiniteChallenge.Get( stage_id );
		if( form == null )
		{
			this.gameObject.SetActive( false );
			return;
		}

		Title.text = form.stage_name;
		this.gameObject.SetActive( true );	
		SetEnemyLord( form.stage_id );
		SetEnemyList( form.stage_id );
		SetReward( form.reward_info );
		SetReadyButton( form.stage_id );

		if( ResetButton != null && ResetButton.activeSelf )
		{
			tInfiniteChallengelInfo info = GlobalData.Instance.UserInfo.InfiniteChallengeInfo;
			// Fills today_reset_cnt into the text's "<>BATTLE_COUNT<>" slot, and only when
			// ResetButton exists and is active.
			ResetCount.text = DataString.Get( "UI_FRIEND_RAID_BATTLE_COUNT" , "<>BATTLE_COUNT<>" , info.today_reset_cnt );
		}

		SetDifficulty( form.stage_id );

	}

	/// <summary>
	/// Lower stages read the record saved when they were cleared and return early, leaving the lord
	/// widgets untouched, when there is no record or no target_info. The current stage reads the
	/// live target. Higher stages show the unknown-lord placeholder.
	/// </summary>
	void SetEnemyLord (  int stage_id )
	{
		tInfiniteChallengelInfo info = GlobalData.Instance.UserInfo.InfiniteChallengeInfo;
		if( stage_id < info.current_stage_id )
		{
			LitJson.JsonData challengers = info.GetHeroListWithClearStage( stage_id );
			if( challengers == null )
				return;

			int leader_id = ( int )challengers[ "leader_mercenary_info_no" ];
			// The costume field is optional; 0 stands in when the key is absent.
			int leader_costume_id = 0;
			if( challengers.ContainKey( "leader_costume_info_no" ) )
				leader_costume_id = ( int )challengers[ "leader_costume_info_no" ];
			if( !challengers.ContainKey( "target_info" ) )
				return;
			JsonData target = challengers[ "target_info" ];
			int lv = (int)target[ "level" ];
			string nickname = ( string )target[ "nick_name" ];
			string guild_name = ( string )target[ "guild_name" ];
			int guild_icon = ( int )target[ "guild_icon" ];

			EnemyLordParent.SetActive( true );
			UnknownEnemyLord.SetActive( false );
			EnemyThumbNail.mainTexture = Util.getFaceTex( leader_id , leader_costume_id );
			EnemyLevel.text = LocalDefine.GetConcatString("Lv", lv );
			EnemyNickName.text = nickname;
			// A null or empty guild name shows the no-guild group instead of name and icon.
			if( string.IsNullOrEmpty( guild_name ) )
			{
				EnemyGuildParent.SetActive( false );
				EnemyNoGuildParent.SetActive( true );
			}
			else
			{
				EnemyGuildParent.SetActive( true );
				EnemyNoGuildParent.SetActive( false );
				EnemyGuildName.text = guild_name;
				EnemyGuildIcon.mainTexture = Util.getGuildSymbolTex( guild_icon );
			}
		}
		else if( stage_id == info.current_stage_id )
		{
			// Here the target record is read without null or key checks, so it must contain
			// target_info and the leader fields or the casts throw.
			var jd = info.GetHeroListWithTarget();
			var jdtarget = jd["target_info"];

			int leader_id = (int)jd[ "leader_mercenary_info_no" ];
			int lv = (int)jdtarget[ "level" ];
			string nickname = ( string )jdtarget[ "nick_name" ];
			string guild_name = ( string )jdtarget[ "guild_name" ];
			int guild_icon = ( int )jdtarget[ "guild_icon" ];

			int leader_costume_id = 0;
			if( jd.ContainKey( "leader_costume_info_no" ) )
				leader_costume_id = ( int )jd[ "leader_costume_info_no" ];

			EnemyLordParent.SetActive( true );
			UnknownEnemyLord.SetActive( false );
			EnemyThumbNail.mainTexture = Util.getFaceTex( leader_id , leader_costume_id );
			EnemyLevel.text = LocalDefine.GetConcatString("Lv", lv );
			EnemyNickName.text = nickname;
			if( string.IsNullOrEmpty( guild_name ) )
			{
				EnemyGuildParent.SetActive( false );
				EnemyNoGuildParent.SetActive( true );
			}
			else
			{
				EnemyGuildParent.SetActive( true );
				EnemyNoGuildParent.SetActive( false );
				EnemyGuildName.text = guild_name;
				EnemyGuildIcon.mainTexture = Util.getGuildSymbolTex( guild_icon );
			}

		}
		else
		{
			EnemyLordParent.SetActive( false );
			UnknownEnemyLord.SetActive( true );
		}
	}

	/// <summary>
	/// Cleared stages list the saved enemy party or show the no-enemy placeholder when no record
	/// exists; higher stages always show the placeholder; the current stage lists the live party
	/// with HP.
	/// </summary>
	void SetEnemyList ( int stage_id )
	{
		tInfiniteChallengelInfo info = GlobalData.Instance.UserInfo.InfiniteChallengeInfo;
		if( stage_id < info.current_stage_id )
		{
			LitJson.JsonData challengers = GlobalData.Instance.UserInfo.InfiniteChallengeInfo.GetHeroListWithClearStage( stage_id );
			if( challengers == null )
			{
				EnemyHeroListView.gameObject.SetActive( false );
				NoEnemyParent.SetActive( true );
			}
			else
			{
				NoEnemyParent.SetActive( false );
				EnemyHeroListView.gameObject.SetActive( true );
				LitJson.JsonData mercenary_info = challengers[ "mercenary_list" ];
				int leader_hero_no = ( int )challengers[ "leader_mercenary_no" ];
				EnemyHeroListView.Init( mercenary_info.Count , ( UIListItem item , int index ) =>
				{
					cUIInfiniteTowerChallengeEnemyInfo enemy = item.Target.GetComponent<cUIInfiniteTowerChallengeEnemyInfo>();
					LitJson.JsonData data = mercenary_info[ index ];
					int mercenary_no	 = ( int )data[ "mercenary_no" ];
					int mercenary_info_no = ( int )data[ "mercenary_info_no" ];
					int lv = ( int )data[ "level" ];
					int fv = ( int )data[ "strengthen" ];

					int costume_info_no = 0;
					if( data.ContainKey( "costume_info_no" ) )
						costume_info_no = ( int )data[ "costume_info_no" ];

					// The leader is matched by comparing mercenary_no with leader_mercenary_no;
					// cleared enemies get a 0 HP fraction and false for the flag the current stage
					// fills from hp == 0.
					enemy.SetMonster( mercenary_info_no , lv , fv , mercenary_no == leader_hero_no , 0f , false, costume_info_no );
				});
			}
		}
		else if( stage_id > info.current_stage_id )
		{
			EnemyHeroListView.gameObject.SetActive( false );
			NoEnemyParent.SetActive( true );
		}
		else
		{
			EnemyHeroListView.gameObject.SetActive( true );
			LitJson.JsonData data = GlobalData.Instance.UserInfo.InfiniteChallengeInfo.GetHeroListWithTarget();
			// The leader is found by scanning for is_leader == 1; with several marked the last one
			// wins, and with none the id stays 0 so no member is flagged.
			int leader_hero_no = 0;

			LitJson.JsonData party_info = data[ "mercenary_list" ];
			for( int i = 0 ; i < party_info.Count ; ++i )
			{
				if( ( int )party_info[ i ][ "is_leader" ] == 1 )
				{
					leader_hero_no = ( int )party_info[ i ][ "mercenary_no" ];
				}
			}
				
			// An empty party shows the no-enemy placeholder while the list view stays active with
			// zero items.
			NoEnemyParent.SetActive( party_info.Count <= 0 );
			EnemyHeroListView.Init( party_info.Count , ( UIListItem item , int index ) =>
			{
				cUIInfiniteTowerChallengeEnemyInfo enemy = item.Target.GetComponent<cUIInfiniteTowerChallengeEnemyInfo>();
				LitJson.JsonData member = party_info[ index ];
				int mercenary_no =  ( int )member[ "mercenary_no" ];
				int mercenary_info_no =  ( int )member[ "mercenary_info_no" ];
				int lv = ( int )member[ "level" ];
				int fv = ( int )member[ "strengthen" ];
				int hp = ( int )member[ "hp" ];
				// max_hp defaults to 1 when absent; with hp 3000 and max_hp 6000 the bar fraction
				// is 0.5.
				int max_hp = 1;
				if( member.ContainKey( "max_hp" ) )
					max_hp = ( int )member[ "max_hp" ];

				int costume_info_no = 0;
				if( member.ContainKey( "costume_info_no" ) )
					costume_info_no = ( int )member[ "costume_info_no" ];

				// Negative hp becomes 1 of 1, a full bar and not dead; hp of exactly 0 gives
				// fraction 0 and sets the dead flag.
				if( hp < 0 )
				{
					hp = 1; max_hp = 1;
				}
				enemy.SetMonster( mercenary_info_no , lv , fv , mercenary_no == leader_hero_no , hp / (float)max_hp , hp == 0, costume_info_no );
			});
		}
	}

	/// <summary>
	/// Fills one slot per reward entry, so Rewards must be at least as long as reward_data;
	/// NoReward shows when the first entry's type is 0, so the array must not be empty.
	/// </summary>
	void SetReward ( DataFormInfiniteChallenge.tRewardData[] reward_data )
	{
		for( int i = 0 ; i < reward_data.Length ; i++ )
		{
			Rewards[ i ].SetReward( reward_data[ i ] );
		}
		NoReward.SetActive( reward_data[0].type == 0 );
	}

	/// <summary>
	/// Cleared stages and status 9 show the disabled button with the clear mark; the current stage
	/// shows the ready button, with a star-cost variant beyond max_stage_id; higher stages show the
	/// disabled button without the mark.
	/// </summary>
	void SetReadyButton ( int stage_id )
	{
		tInfiniteChallengelInfo info = GlobalData.Instance.UserInfo.InfiniteChallengeInfo;
		bool current_clear = stage_id < info.current_stage_id;
		bool current_stop = stage_id == info.current_stage_id;
		if( current_clear || info.status == 9 )
		{
			ReadyButton.SetActive( false );
			CantReadyButton.SetActive( true );
			ClearMark.SetActive( true );
		}
		else if( current_stop )
		{
			ReadyButton.SetActive( true );
			CantReadyButton.SetActive( false );
			ClearMark.SetActive( false );

			if( stage_id > info.max_stage_id )
			{
				NormalReady.SetActive( false );
				CostReady.SetActive( true );
				int cnt = info.curr_add_floor;
				// Cost comes from shop entry 116 at index curr_add_floor and is formatted with
				// thousands separators, 1500 becoming "1,500"; a null lookup leaves the label's
				// previous text.
				MetaData.cNetShopItemInfo cost_form = MetaData.GetNetShopInfo( 116 , cnt );
				if( cost_form != null )
				{
					ReadyCost.text = cost_form.sale_cost.ToString( "#,##0" );
				}
					
			}
			else
			{
				NormalReady.SetActive( true );
				CostReady.SetActive( false );
			}
	
		}
		else
		{
			ReadyButton.SetActive( false );
			CantReadyButton.SetActive( true );
			ClearMark.SetActive( false );
		}
	}

	void SetDifficulty ( int stage_id )
	{
		DataFormInfiniteChallenge data = GameData.Instance.mInfiniteChallenge.Get( stage_id );
		// A negative end_rank selects the single-rank text filled with start_rank; otherwise the
		// range text gets both ranks.
		if( data.end_rank < 0 )
		{
			Difficulty.text = string.Format( DataString.Get( "UI_TEXT_INFINITE_CHALLENGE_DIFFICULTY2" ) , data.start_rank );
		}
		else
		{
			Difficulty.text = string.Format( DataString.Get( "UI_TEXT_INFINITE_CHALLENGE_DIFFICULTY1" ) , data.start_rank , data.end_rank );
		}
	}

	void OnReadyButton ()
	{
		// Checks run in order and each stops with a popup: play time, expiry (OK returns to the
		// Lobby scene), status 7, status 9, then a stage before or after the current one.
		if( !GlobalData.Instance.UserInfo.InfiniteChallengeInfo.IsPossiblePlayTime )
		{
			Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ) , DataString.Get( "UI_TEXT_INFINITE_CHALLENGE_IMPOSSIBLE_PLAY_TIME" ) );
			return;
		}

		if( GlobalData.Instance.UserInfo.InfiniteChallengeInfo.IsExpireDate )
		{
			Popup popup = Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ) , DataString.Get( "POPUP_ALERT_CLOSE_INFINITE_CHALLGE" ) );
			popup.clickOk = () =>
			{
				SceneChanger.LoadLevel( "Lobby" );
			};
			return;
		}

		if( GlobalData.Instance.UserInfo.InfiniteChallengeInfo.status == 7 )
		{
			Popup.Show( DataString.Get( "UI_TEXT_INFINITE_YOU_ARE_STOPPED" ) );
			return;
		}

		if( GlobalData.Instance.UserInfo.InfiniteChallengeInfo.status == 9 )
		{
			Popup.Show( DataString.Get( "UI_TEXT_INFINITE_YOU_ARE_ALL_CLEAR" ) );
			return;
		}

		if( mStageID < GlobalData.Instance.UserInfo.InfiniteChallengeInfo.current_stage_id )
		{	
			Popup.Show( DataString.Get("UI_TEXT_INFINITE_ALREADY_CLEAR") );
			return;
		}
		else if( mStageID > GlobalData.Instance.UserInfo.InfiniteChallengeInfo.current_stage_id )
		{
			Popup.Show( DataString.Get("UI_TEXT_INFINITE_NOT_YET_CLEAR") );
			return;
		}

        // point stays 0 when the user holds no challenge shop point item.
        int point = 0;
        cItemInfo item_info = GlobalData.Instance.UserInfo.GetItemByItemType(cItemInfo.EItemType.CHALLENGE_SHOP_POINT);
        if (item_info != null)
        {
            point = item_info.mCount;
        }

        // At 80 or more points the player must confirm with a yes/no popup before going on; below
        // that the lobby opens directly.
        if (point >= 80)
        {
			Popup popup = Popup.Show( DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_INFINITE_CHALLENGE_SHOP_MAX_POINT_ASK_GOTO_BATTLE", "<>CNT<>", 80), Popup.Type.YESNO);
			popup.clickOk = () =>
			{
				GotoChallengeTeamLobby();
			};
            return;
        }

		GotoChallengeTeamLobby();
    }

	/// <summary>
	/// Within max_stage_id this only sets the core type and loads the lobby scene. Beyond it, the
	/// floor cost is checked against the star balance; too few stars opens the star charge popup,
	/// otherwise a confirmation sends the add-floor request and the lobby loads only when the queue
	/// reports success.
	/// </summary>
	void GotoChallengeTeamLobby ()
	{
		// 만약 현재 스테이지가 max_stage보다 크면 층을 추가해준다.
		if( mStageID > GlobalData.Instance.UserInfo.InfiniteChallengeInfo.max_stage_id )
		{
			int cnt = GlobalData.Instance.UserInfo.InfiniteChallengeInfo.curr_add_floor;
			MetaData.cNetShopItemInfo net_shop_info = MetaData.GetNetShopInfo( 116 , cnt );
			if( GlobalData.Instance.UserInfo.mStar < net_shop_info.sale_cost )
			{
				LocalDefine.ShowPopupShopCharge( cPopupCharge.CHARGE_TYPE.STAR , false );
				return;
			}
			Popup popup = Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ) , DataString.Get( "UI_TEXT_INFINITE_CHALLENGE_ASK_ADD_FLOOR" ,  "<>CNT<>" , net_shop_info.sale_cost ) , Popup.Type.YESNO );
			popup.clickOk = () =>
			{
				ScreenLock.Instance.LockNetwork();
				// OnFinish is assigned before the request is sent so it is in place when the queue
				// completes.
				Protocol.OnFinish = ( bool is_success ) =>
				{
					ScreenLock.Instance.UnLock();
					if( is_success )
					{
						GlobalData.Instance.CoreType = ECoreType.InfiniteChallenge;
						SceneChanger.LoadLevel( "InfiniteChallengeLobby" );
					}
				};
				Protocol.InfiniteChallengeAddFloor( net_shop_info.product_code , new tNetworkReceiver( this , ResultInfiniteChallengeAddFloor , cNetworkManager.ERetryType.ForceRetry ) );
			};
		}
		else
		{
			GlobalData.Instance.CoreType = ECoreType.InfiniteChallenge;
			SceneChanger.LoadLevel( "InfiniteChallengeLobby" );
		}
	}

	/// <summary>
	/// Non-200 results report 0 at once for global errors, or after the error popup's OK otherwise;
	/// success writes the new star balance and floor data from the response, then reports 1.
	/// </summary>
	void ResultInfiniteChallengeAddFloor (tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status=res.Status;
		if(status!=200)
		{
			if( res.is_global_error )
			{
				next_step_callback(0);
				return;
			}
			Popup popup = Popup.ShowUpFader(  DataString.Get("NETWORK_ERROR_NOTICE") , DataString.GetNetErrMsg(res))  ; 
			popup.clickOk = () => {
				next_step_callback(0);
				return;
			};
			return;
		}

		JsonData json_data=res.ResultJson;
		GlobalData.Instance.UserInfo.mStar = ( int )json_data["star"];
		GlobalData.Instance.UserInfo.InfiniteChallengeInfo.UpdateAddFloorDataByJson( json_data );
		next_step_callback(1);
	}

	/// <summary>
	/// Refuses when today_reset_cnt is 0 or below; otherwise, after confirmation, it locks the
	/// screen and sends the reset and the info fetch, and OnFinish unlocks and runs OnResetCallback
	/// regardless of is_success.
	/// </summary>
	void OnResetButton ()
	{
		tInfiniteChallengelInfo info = GlobalData.Instance.UserInfo.InfiniteChallengeInfo;
		if( info.today_reset_cnt  <= 0 )
		{
			Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ) , DataString.Get( "UI_TEXT_INFINITE_CHALLENGE_RESET_IMPOSSIBLE" ) );
			return;
		}

		Popup popup = Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ) , DataString.Get( "UI_TEXT_INFINITE_CHALLENGE_ASK_RESET" ) , Popup.Type.YESNO );
		popup.clickOk = () =>
		{
			ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = ( bool is_success ) =>
			{
				ScreenLock.Instance.UnLock();
				if( OnResetCallback != null )
					OnResetCallback();
			};
			Protocol.InfiniteChallengeReset( new tNetworkReceiver(this,ResultInfiniteChallengeReset, cNetworkManager.ERetryType.ForceRetry ) );
			// The info response's handler replaces the whole progress object, so the panel's next
			// SetData reads the refreshed state.
			Protocol.InfiniteChallengeInfo( new tNetworkReceiver(this,ResultInfiniteChallengeInfo, cNetworkManager.ERetryType.ForceRetry ) );
		};
	}

	void ResultInfiniteChallengeReset ( tResult res ,cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if( status != 200 )
		{
			if( res.is_global_error )
			{
				next_step_callback(0);
				return;
			}
			Popup popup = Popup.ShowUpFader(  DataString.Get("NETWORK_ERROR_NOTICE") , DataString.GetNetErrMsg(res))  ; 
			popup.clickOk = () => {
				next_step_callback(0);
				return;
			};
			return;
		}

		// A successful reset sets InfiniteChallengeHP to 10000 on every hero the user owns.
		List<cHeroInfo> heros = GlobalData.Instance.UserInfo.GetAllHeros();
		for( int i = 0 ; i < heros.Count ; ++i )
		{
			heros[ i ].status.InfiniteChallengeHP = 10000;
		}

		next_step_callback( 1 );
	}

	void ResultInfiniteChallengeInfo(tResult res , cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if( status != 200 )
		{
			if( res.is_global_error )
			{
				next_step_callback(0);
				return;
			}
			Popup popup = Popup.ShowUpFader(  DataString.Get("NETWORK_ERROR_NOTICE") , DataString.GetNetErrMsg(res))  ; 
			popup.clickOk = () => {
				next_step_callback(0);
				return;
			};
			return;
		}

		// A fresh progress object replaces the old one rather than updating it, so the methods
		// above, which fetch it anew on each call, see the new data.
		GlobalData.Instance.UserInfo.InfiniteChallengeInfo = new tInfiniteChallengelInfo();
		GlobalData.Instance.UserInfo.InfiniteChallengeInfo.GetWithJsonData( res.ResultJson );
		next_step_callback( 1 );
	}
}
