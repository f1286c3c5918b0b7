/*
 * Shows the PVP opponent list held in GlobalData, lets the player select one, and starts a battle
 * against it. Selecting stores the target's user number and list index in GlobalData, and
 * EnterPVP, SetDamageMeterUserInfo and RequestPVPInfo read that index back. A start first builds a
 * local battle simulation; its completion callback sends the simulated win flag and a random seed
 * to the server, and only a successful reply loads the battle scene. Starts are free while play
 * count remains, cost stars after confirmation otherwise, and skip the server in the tutorial
 * case.
 */
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

public class cPopupPVPGetEnemyList : PopupBase
{
	public GameObject mTopAddInfo;
	public cPVPEnemyLeader[] mEnemyLeader;
	public cPVPEnemyLeader mEnemySelect;
	public cPVPEnemyHero[] mEnemyPartyHero;
	public UIGrid mEHeroGrid;
	public UILabel mBattleStart;
	public UILabel mEnemyLevel, mEnemyNickname, mEnemyRank;
	public GameObject SpendJewelParent;
	public UILabel JewelBattleStart;
	public UILabel JewelCost;

	List<cColosseumEnemyList.cColosseumEnemyInfo> mEnemyList;	// PVP에서 공격할 상대 리스트
	/// <summary>
	/// Timestamp before which doRefresh refuses; it starts at 0, so the first refresh is always
	/// allowed.
	/// </summary>
	int mRemainRefreshTime;
	
	/// <summary>
	/// Set just before EnterPVP and sent with the start request to mark a star-paid attempt.
	/// </summary>
	bool is_paid_star = false;

	public override void Awake()
	{
		GameObject topadd = Util.makeTopAdd( mTopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP );
		if( topadd != null )
		{
			topadd.transform.localScale = Vector3.one;
		}
		else
			Popup.Show( "TopAdd does not make Error!!" );
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(()=>
		{
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});
	}

	public void SetData()
	{
		// After the leaders are shown, the default target is the last of the first three enemies:
		// with two enemies index 1 is selected; with an empty list no selection is made and
		// GlobalData keeps its previous target index.
		mEnemyList = GlobalData.Instance.ColosseumEnemyList.list;

		SetRemainCnt();
		ShowEnemyLeader();

		// 전투에서 싸울 상대 셋팅
		if( mEnemyList.Count >= 3 )
			SetSelectEnemy( 2 );
		else if( mEnemyList.Count >= 2 )
			SetSelectEnemy( 1 );
		else if( mEnemyList.Count >= 1 )
			SetSelectEnemy( 0 );
	}

	public void SetRemainCnt()
	{
		StringBuilder str_builder = new StringBuilder();
		str_builder.Append(DataString.Get("UI_LABEL_PVP_BATTLE"));
		str_builder.Append(" ");
		str_builder.Append(GlobalData.Instance.ColosseumMyInfo.remain_play_cnt.ToString());
		str_builder.Append("/");
		// The denominator is a fixed 5: with remain_play_cnt 3 the label reads the battle text
		// followed by 3/5.
		str_builder.Append(5);

		mBattleStart.text = str_builder.ToString();
		JewelBattleStart.text = str_builder.ToString();
		JewelCost.text = GlobalData.Instance.ColosseumMyInfo.paid_play_cost.ToString("#,##0");

		// Only one start button is shown: the star-cost one when a paid play is possible, the
		// plain one otherwise.
		bool isPossiblePaidPlay = GlobalData.Instance.ColosseumMyInfo.is_possible_paid_play;

		mBattleStart.gameObject.SetActive(!isPossiblePaidPlay);
		SpendJewelParent.SetActive(isPossiblePaidPlay);
	}

	public void ShowEnemyLeader()
	{
		// idx is kept after the loop so leaders past the enemy count are hidden; mEnemyLeader
		// needs at least as many entries as mEnemyList.
		int idx;
		for( idx = 0; idx < mEnemyList.Count; ++idx )
		{
			mEnemyLeader[idx].gameObject.SetActive(true);
			mEnemyLeader[idx].SetData(mEnemyList[idx]);
		}
		for( int i = idx; i < mEnemyLeader.Length; ++i )
			mEnemyLeader[i].gameObject.SetActive(false);
	}

	//------ onClick함수
	void OnSelectEnemy1() { SetSelectEnemy( 0 ); }
	void OnSelectEnemy2() { SetSelectEnemy( 1 ); }
	void OnSelectEnemy3() { SetSelectEnemy( 2 ); }
	//------ onClick함수

	public void SetSelectEnemy( int index )
	{
		GlobalData.Instance.ColosseumTargetUserNo	 = mEnemyList[index].user_no;
		GlobalData.Instance.ColosseumTargetEnemyIndex = index;

		for( int i = 0; i < mEnemyLeader.Length; ++i )
		{
			if( mEnemyLeader[i] != null )
				mEnemyLeader[i].ActiveSelect( i == index );
		}
		mEnemySelect.SetData( mEnemyList[index] );
		mEnemyLevel.text = string.Format("LV.{0}",mEnemyList[index].level);
		mEnemyNickname.text = mEnemyList[index].nickname;
		mEnemyRank.text = mEnemyList[index].rank.ToString("#,##0");

		SetEnemyPartyHero(index);
	}

	private void SetEnemyPartyHero( int idx )
	{
		int i;
		// Shows at most as many heroes as there are hero slots; slots beyond the enemy's hero
		// count stay active but get null data.
		int iCount = Mathf.Min( mEnemyPartyHero.Length, mEnemyList[idx].mer_list.Count );

		for( i = 0; i < iCount; ++i )
		{
			mEnemyPartyHero[i].gameObject.SetActive(true);
			mEnemyPartyHero[i].SetData(mEnemyList[idx].mer_list[i]);
		}
		for( int j = i; j < mEnemyPartyHero.Length; ++j )
		{
			mEnemyPartyHero[j].gameObject.SetActive(true);
			mEnemyPartyHero[j].SetData(null);
		}

		mEHeroGrid.Reposition();
	}

	void doStartPVP()
	{
		// The tutorial check comes first, so neither the play count nor the star cost applies
		// there.
		if(IsTutorial())
		{
			GlobalData.Instance.CoreType = ECoreType.Colosseum;
			ScreenLock.Instance.LockWithoutImg();
			TutorialStart();
			return;
		}
		
		if (GlobalData.Instance.ColosseumMyInfo.remain_play_cnt <= 0)
		{
			// 무료 시도 횟수가 없으면

			int paid_cost = GlobalData.Instance.ColosseumMyInfo.paid_play_cost;

			Popup pop = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_PVP_START_PAID_STAR_DESC", "<>CNT<>", paid_cost), Popup.Type.YESNO);
			
			// The star balance is checked only when OK is clicked; if it is short, the charge shop
			// opens and no battle starts.
			pop.clickOk = () => {

				int star = GlobalData.Instance.UserInfo.mStar;
				
				if (star < paid_cost)
				{
					LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR);
				}
				else
				{
					GlobalData.Instance.CoreType = ECoreType.Colosseum;
					is_paid_star = true;
					EnterPVP();
				}
			};
		}
		else
		{
			GlobalData.Instance.CoreType = ECoreType.Colosseum;
			is_paid_star = false;
			EnterPVP();
		}
	}

	private void EnterPVP()
	{
		// Records the current Unix time under the PVP action preference key and marks the enemy
		// list as no longer held before the battle data is built.
		cCustomPrefs.SetInt(PlayerPrefsString.GetPVPActionTime(), cTime.Now_Unix);
		cColosseum_New.IsHaveEnemyList = false;
		
		// Battle start data comes from the enemy at the stored target index, so SetSelectEnemy
		// must have run first.
		LocalDefine.BattleStartData = mEnemyList[GlobalData.Instance.ColosseumTargetEnemyIndex].battleInfoJson;

		SetDamageMeterUserInfo();

		CreateSimulateData();
	}

	private void SetDamageMeterUserInfo()
	{
		int attackerLevel = GlobalData.Instance.UserInfo.LordInfo.Level;
		string attackerName = GlobalData.Instance.UserInfo.mNick;
		cDamageMeterManager.Instance.AttackerInfo.Build(attackerLevel, attackerName);

		cColosseumEnemyList.cColosseumEnemyInfo enemyInfo = mEnemyList[GlobalData.Instance.ColosseumTargetEnemyIndex];
		int defenderLevel = enemyInfo.level;
		string defenderName = enemyInfo.nickname;
		cDamageMeterManager.Instance.DefenderInfo.Build(defenderLevel, defenderName);
	}

	private void CreateSimulateData()
	{
		cPlacementGroupManager.Instance.SetCurrentGroupForSocialGroup();

		cGlobalPlacement.Instance.setGroupInfo( cPlacementGroupManager.Instance.getGroupInfo( 1 ) );

		cBattleSimulateController cSController = new cBattleSimulateController();

		// RequestPVPInfo is passed as the completion callback, so the server start request is sent
		// only after the simulation data is built.
		cSController.CreateBattleSimulateData( gameObject, cGlobalPlacement.Instance.GetLocationsHeroInfo(), RequestPVPInfo, true);
	}

	private void RequestPVPInfo()
	{
		ScreenLock.Instance.LockNetwork();
		
		// OnFinish is set before the request is sent; the play count is incremented and the battle
		// scene is loaded only on success.
		Protocol.OnFinish = (bool is_success) => 
		{
			ScreenLock.Instance.UnLock();
			if(is_success)
			{
				GlobalData.Instance.EndSimulateProtocol(true);
				GlobalData.Instance.ColosseumMyInfo.use_play_cnt++;
				SceneChanger.LoadLevelColosseum( "BattleNormal" );
			}
		};
		
		int defender_level = mEnemyList[GlobalData.Instance.ColosseumTargetEnemyIndex].level;
		int defender_rank = mEnemyList[GlobalData.Instance.ColosseumTargetEnemyIndex].rank;
		int battle_result = GlobalData.Instance.BattleSimulateDataManager.IsUserWin ? 1 : 0;
		int random_seed = cBattleRandom.GetRandomSeed();
		int attacker_level = GlobalData.Instance.UserInfo.LordInfo.Level;
		
		Protocol.NewBattleStartColosseum(
			defender_rank,
			battle_result,
			random_seed,
			attacker_level,
			defender_level,
			GlobalData.Instance.BattleSimulateDataManager.AttackerInfo, 
			GlobalData.Instance.BattleSimulateDataManager.DefenderInfo, 
			is_paid_star,
			new tNetworkReceiver( this, ResultColosseumStart, cNetworkManager.ERetryType.ForceRetry )
		);
	}

	private void ResultColosseumStart( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		int ret = res.Status;
		
		if (ret != 200)
		{
			// Global errors end the simulation as failed and continue the network queue at once;
			// other errors wait until the player dismisses the error popup.
			if (res.is_global_error)
			{
				GlobalData.Instance.EndSimulateProtocol(false);
				next_step_callback(0);
				return;
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg( res ) ).clickOk = () => {
				GlobalData.Instance.EndSimulateProtocol(false);
				next_step_callback(0);
			};
			return;
		}

		MetaData.ClearBattleReward();

		GlobalData.Instance.ColosseumCompleteResult = res.ResultJson;

		JsonData json = GlobalData.Instance.ColosseumCompleteResult;
		// The previous max_win_streak is kept in old_win_streak before it is overwritten with the
		// server's winning_streak.
		GlobalData.Instance.ColosseumMyInfo.old_win_streak = GlobalData.Instance.ColosseumMyInfo.max_win_streak;
		GlobalData.Instance.ColosseumMyInfo.max_win_streak = (int)json["winning_streak"];

		int used_star = (int)json["used_star"];
		int star = (int)json["current_star"];
		// The local star balance is replaced only when the server reports that stars were used.
		if( used_star > 0 )
			GlobalData.Instance.UserInfo.mStar = star;	
		
		next_step_callback(1);
		
		GameData.Instance.mGoogleAchievement.QueryUpdateType(2, 1);
	}
	
	private bool IsTutorial() // 신규 유저일 경우 START 튜토리얼.
	{
		// A null or empty enemy list is never a tutorial; a negative user_no on the first enemy
		// marks the tutorial case.
		if(GlobalData.Instance.ColosseumEnemyList == null) return false;
		if(GlobalData.Instance.ColosseumEnemyList.list.Count == 0) return false;
		return GlobalData.Instance.ColosseumEnemyList.list[0].user_no < 0;
	}

	private void TutorialStart()
	{
		MetaData.ClearBattleReward();

		LocalDefine.BattleStartData = cTutorialCustomFucntions.GetTutorialBattleStartData();
		
		cPlacementGroupManager.Instance.SetCurrentGroupForSocialGroup();
		
		cGlobalPlacement.Instance.setGroupInfo( cPlacementGroupManager.Instance.getGroupInfo( 1 ) );

		cBattleSimulateController cSController = new cBattleSimulateController();

		// No server request is made here: the simulation callback ends the simulation as a success
		// and loads the battle scene directly.
		cSController.CreateBattleSimulateData( 
		gameObject , cGlobalPlacement.Instance.GetLocationsHeroInfo() , 
			() => { GlobalData.Instance.EndSimulateProtocol(true); SceneChanger.LoadLevelColosseum( "BattleNormal" ); }, true );
	}

	void doRefresh()
	{
		// Refused while the cooldown runs: with mRemainRefreshTime at 1005, a request at timestamp
		// 1003 is refused and one at 1005 goes through.
		if( mRemainRefreshTime - cTime.ToTimestamp() > 0 )
		{
			Popup.Show(DataString.Get("UI_TEXT_REFRESH_IMPOSSIBLE"), DataString.Get("UI_TEXT_REFRESH_IMPOSSIBLE_DESC"));
			return;
		}

		ScreenLock.Instance.LockNetwork();

		Protocol.OnFinish = (bool is_success) => 
		{
			ScreenLock.Instance.UnLock();
			cColosseum_New.IsHaveEnemyList = true;
			// The five-second cooldown starts when the reply finishes, successful or not; the view
			// is rebuilt only on success.
			mRemainRefreshTime = 5 + cTime.ToTimestamp();
			// 새로운 상대방 정보를 받는다
			if( is_success )
				SetData();
		};

		Protocol.NewColosseumGetEnemyList( new tNetworkReceiver( this, ResultColosseumGetEnemyList, cNetworkManager.ERetryType.ForceRetry ) );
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
		
		// The new list is stored in GlobalData, where SetData reads it.
		GlobalData.Instance.ColosseumEnemyList.Build(res.ResultJson);
		
		next_step_callback(1);
	}

	void doBack()
	{
		ClosePopup();
	}

}
