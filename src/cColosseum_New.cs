/*
 * Runs the colosseum lobby screen. It shows rank, record, streak, item count and remaining plays
 * from GlobalData.Instance.ColosseumMyInfo, refreshes the daily countdown, and routes buttons to
 * popups and server requests. Each request follows one pattern: lock the screen, assign
 * Protocol.OnFinish, then send a request. The request's Result handler stores the response into a
 * GlobalData structure and calls next_step_callback with 1 on success or 0 on failure. OnFinish,
 * which receives a success flag, then unlocks the screen and opens the popup. The start button
 * checks tutorial completion, saves the party, then runs the startPVP gates before showing a
 * cached or freshly fetched enemy list.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class cColosseum_New : cUIHeroManagementBaseByScene
{
	public UILabel MyRank;				//내 순위
	public UILabel MyRecord;			//내 기록
	public UILabel MyStreak;			//연승
	public UILabel MyBopae;				//보유보패
	public UILabel MyRemainPVPCnt;		//남은 PVP 도전 횟수.
	public UILabel DayRemainTime;		//일간 남은 시간.

	private int mPlaceType = 0;
	
	const int dTYPE_BASIC	= 0;		// BASIC
	const int dTYPE_SET_LEADER	= 1;		// 대표용병 설정

	private int mResetTime = 0;
	private float mNextUpdateTime = 0;
	
	private bool Is_SetLeader = false;

	/// <summary>
	/// Static, so the value outlives this component instance; RevertCurrentGroup resets it to
	/// false.
	/// </summary>
	private static bool mIsSetSocialGroup = false;
	public static bool IsSetCurrSocialGroup
	{
		get{return mIsSetSocialGroup;}
		set{mIsSetSocialGroup = value;}
	}

	/// <summary>
	/// Static cache flag. It is set true once an enemy-list fetch returns entries and cleared by
	/// startPVP when the cached list is empty, so a later start reuses the cached list instead of
	/// fetching again.
	/// </summary>
	private static bool mIsHaveEnemyList = false;
	public static bool IsHaveEnemyList
	{
		get{return mIsHaveEnemyList;}
		set{mIsHaveEnemyList = value;}
	}

    /// <summary>
    /// Collects party groups for several content types into one dictionary, then hands it to the
    /// controller with the Social group at index 0 selected.
    /// </summary>
    protected override void ManagementSetData()
    {
        Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> party_data = new Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]>();

        MakePartyDataWithMission(party_data);
        MakePartyDataWithSocial(party_data);
        MakePartyDataWithNewLand(party_data);
        MakePartyDataWithInfiniteOrdeal(party_data);
        MakePartyDataWithInfiniteChallenge(party_data);

        HeroManagementController.SetData(cUIHeroManagementController.tHeroManagementGroupData.EType.Social, 0, party_data, null);
    }

    public override void Start()
    {
        base.Start();
        GlobalData.Instance.CoreType = ECoreType.Colosseum;

        ManagementSetData();
        BuildMyInfo();
        BuildRemainTime();
			
		// The screen stays locked until LocalDefine.WaitFrameDrop runs its callback, which unlocks
		// the screen and calls CreateFinished, so input is blocked during setup.
		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(()=>
		{
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});
	}

	public override void Update()
	{
		base.Update();
		
		// Throttles the countdown refresh to once per 0.5 seconds of Time.time instead of every
		// frame; mNextUpdateTime starts at 0, so the first Update refreshes at once.
		if (this.mNextUpdateTime < Time.time)
        {
            this.mNextUpdateTime = Time.time + 0.5f;

            this.BuildRemainTime();
        }
	}
	
	private void BuildMyInfo()
	{
		cColosseumMyInfo info = GlobalData.Instance.ColosseumMyInfo;

		// A rank of 0 is shown with a placeholder string instead of a rank number.
		if(info.rank == 0)
		{
			this.MyRank.text = DataString.Get("UI_STAGE_INFO_NEED_NOTHING");
		}
		else
		{
			// DataString.Get is given token and value pairs, here the rank under the "<>RANK<>"
			// token.
			this.MyRank.text = DataString.Get("UI_TEXT_RANK" , new object[]{ "<>RANK<>" , info.rank});
		}
		
		this.MyRecord.text = DataString.Get("UI_TEXT_RECORD" , new object[]{ "<>WIN<>" , info.win,
																			 "<>LOSE<>" , info.lose});
		this.MyStreak.text = DataString.Get("UI_TEXT_STREAK" , new object[]{ "<>STREAK<>" , info.max_win_streak});

		int iCount = 0;
		// Count of the item with info number 60001, left at 0 when the user has none; the lookup
		// runs twice, once to test and once to read.
		if(GlobalData.Instance.UserInfo.GetItemByItemInfoNo(60001) != null )
			iCount = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(60001).mCount;

		this.MyBopae.text =iCount.ToString();

		// Displays remaining plays over a fixed 5, e.g. 3 remaining renders as "3/5".
		this.MyRemainPVPCnt.text = LocalDefine.GetConcatString(info.remain_play_cnt , "/" , 5);
	}
	
	/// <summary>
	/// Subtracts the seconds elapsed since pvp_ctime from pvp_today_left_second. For example, 3600
	/// seconds left at pvp_ctime with 600 elapsed shows 3000 seconds. At zero or below, the
	/// calculating label is shown instead.
	/// </summary>
	private void BuildRemainTime()
	{
		int iNowTime = cTime.ToTimestamp();
		
		int iTime = iNowTime - GlobalData.Instance.ColosseumMyInfo.pvp_ctime;

		int iNextTime = GlobalData.Instance.ColosseumMyInfo.pvp_today_left_second;
		int iRestartTime = GlobalData.Instance.ColosseumMyInfo.pvp_restart_left_second;

		if( iNextTime - iTime <= 0 )
		{
			this.DayRemainTime.text = DataString.Get("UI_LABEL_PVP_CALCULATE");	//계산중
		}
		else
		{
			this.DayRemainTime.text = Util.GetRemainTimeByOne(iNextTime - iTime);
		}
	}

	/// <summary>
	/// On failure the scene goes back after the callback runs, at once for a global error or after
	/// the OK popup otherwise; on status 200 the response rebuilds ColosseumMyInfo.
	/// </summary>
	private void ResultColosseumMyInfo( tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int iStatus = res.Status;
		if (iStatus != 200) // 성공 = 200 , 실패
		{
			if ( res.is_global_error )
			{
				next_step_callback(0);
				SceneChanger.LoadLevelPrev(); 
			}
			else
			{
				//에러메시지
				Popup popup = Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE") , DataString.GetNetErrMsg(res) , Popup.Type.OK);
				popup.clickOk = delegate()
				{
					next_step_callback(0);
					SceneChanger.LoadLevelPrev(); 
				};
			}
			return;
		}

		GlobalData.Instance.ColosseumMyInfo.Build(res.ResultJson);

		next_step_callback(1);
	}

	/// <summary>
	/// Same arithmetic as BuildRemainTime: true while today's remaining seconds minus the seconds
	/// since pvp_ctime is still above zero.
	/// </summary>
	private bool IsPossiblePVP_Today()
	{
		int iNowTime = cTime.ToTimestamp();
		
		int iTime = iNowTime - GlobalData.Instance.ColosseumMyInfo.pvp_ctime;
		
		int iNextTime = GlobalData.Instance.ColosseumMyInfo.pvp_today_left_second;
		
		if( iNextTime - iTime <= 0 )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// True once the restart cooldown has run out. For example, with a 300-second cooldown, 300 or
	/// more seconds since pvp_ctime returns true and 299 returns false.
	/// </summary>
	private bool isPossiblePVP_Restart()
	{
		int iNowTime = cTime.ToTimestamp();
		
		int iTime = iNowTime - GlobalData.Instance.ColosseumMyInfo.pvp_ctime;
		
		int iRestartTime = GlobalData.Instance.ColosseumMyInfo.pvp_restart_left_second;
		
		if( iRestartTime - iTime <= 0 )
		{
			return true;
		}
		return false;
	}
	
	private void doShowRankInfo()
	{
		// Fetches only when the cached top-rank list is flagged for refresh; otherwise the popup
		// opens straight from the cached data with no request.
		if( GlobalData.Instance.ColosseumTopRankList.is_refresh )	//서버에서 갱신
		{
			ScreenLock.Instance.LockNetwork();
			
			// OnFinish is assigned before the request is sent, and the popup opens only when the
			// request succeeded.
			Protocol.OnFinish = delegate(bool is_success)
			{
				ScreenLock.Instance.UnLock();
				
				if(is_success)
				{
					GameObject popup = LocalDefine.GetPopupPrefab( "Popup_PVPRankInfo" );
					GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
					
					cPopupPVPRankInfo infoPopup = obj.GetComponent<cPopupPVPRankInfo>();
					infoPopup.setData();
				}
			};
			
			Protocol.ColosseumTopRank( new tNetworkReceiver( this, ResultColosseumTopRank, cNetworkManager.ERetryType.ForceRetry) );
		}
		else
		{
			GameObject popup = LocalDefine.GetPopupPrefab( "Popup_PVPRankInfo" );
			GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
			
			cPopupPVPRankInfo infoPopup = obj.GetComponent<cPopupPVPRankInfo>();
			infoPopup.setData();
		}
	}

	/// <summary>
	/// Same status handling as the other handlers, but a failure stays on this screen; on success
	/// the top-rank list is rebuilt.
	/// </summary>
	private void ResultColosseumTopRank( tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int iStatus = res.Status;
		if (iStatus != 200) // 성공 = 200 , 실패
		{
			if ( res.is_global_error )
			{
				next_step_callback(0);
			}
			else
			{
				//에러메시지
				Popup popup = Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE") , DataString.GetNetErrMsg(res) , Popup.Type.OK);
				popup.clickOk = delegate()
				{
					next_step_callback(0);
				};
			}
			return;
		}
		
		GlobalData.Instance.ColosseumTopRankList.BuildRank(res.ResultJson);
		
		next_step_callback(1);
	}
	
	/// <summary>
	/// Always requests the history, whereas the rank view uses its cache unless it is flagged for
	/// refresh.
	/// </summary>
	private void doShowHistory()
	{
		ScreenLock.Instance.LockNetwork();

		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			
			if(is_success)
			{
				GameObject popup = LocalDefine.GetPopupPrefab( "Popup_PVPHistory" );
				GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
				
				cPopupPVPHistory infoPopup = obj.GetComponent<cPopupPVPHistory>();
				infoPopup.setData();
			}
		};

		Protocol.BattleHistory(new tNetworkReceiver( this, ResultBattleHistory, cNetworkManager.ERetryType.ForceRetry), 
		                       3, GlobalData.Instance.UserInfo.mUserNo, 1, 20, 0);
	}

	private void ResultBattleHistory( tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int iStatus = res.Status;
		if (iStatus != 200) // 성공 = 200 , 실패
		{
			if ( res.is_global_error )
			{
				next_step_callback(0);
			}
			else
			{
				//에러메시지
				Popup popup = Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE") , DataString.GetNetErrMsg(res) , Popup.Type.OK);
				popup.clickOk = delegate()
				{
					next_step_callback(0);
				};
			}
			return;
		}
		
		GlobalData.Instance.ColosseumHistoryList.BuildHistoryList(res.ResultJson);
		
		next_step_callback(1);
	}
	
	private void doShowRewardInfo()
	{
		GameObject popup = LocalDefine.GetPopupPrefab( "Popup_PVPRewardInfo" );
		
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
		
		cPVPRewardInfo infoPopup = obj.GetComponent<cPVPRewardInfo>();
		infoPopup.SetData(1);
	}

    /// <summary>
    /// On success, copies the star balance and four play-count fields from the response; each key
    /// must be present as an integer for the JsonData casts to succeed.
    /// </summary>
    private void ResultColosseumVipPlayCountBuy(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int iStatus = res.Status;
		if (iStatus != 200) // 성공 = 200 , 실패
		{
			if ( res.is_global_error )
			{
				next_step_callback(0);
			}
			else
			{
				//에러메시지
				Popup popup = Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE") , DataString.GetNetErrMsg(res) , Popup.Type.OK);
				popup.clickOk = delegate()
				{
					next_step_callback(0);
				};
			}
			return;
		}

		JsonData json = res.ResultJson;

		//보유 별 수
		GlobalData.Instance.UserInfo.mStar = (int)json["star"];

		//해당 도전 수
		GlobalData.Instance.ColosseumMyInfo.max_play_cnt = (int)json["max_play_cnt"];
		GlobalData.Instance.ColosseumMyInfo.use_play_cnt = (int)json["use_play_cnt"];
		GlobalData.Instance.ColosseumMyInfo.max_vip_play_cnt = (int)json["max_vip_play_cnt"];
		GlobalData.Instance.ColosseumMyInfo.add_vip_play_cnt = (int)json["add_vip_play_cnt"];
	    
        next_step_callback(1);
	}

	private void PVPRestartTimeClear()
	{
		ScreenLock.Instance.LockNetwork();

		// The cooldown is cleared on the client and a new opponent fetch starts only when the
		// request succeeded.
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if (!is_success)
				return;

			// Zeroing the cooldown makes isPossiblePVP_Restart return true. Restamping pvp_ctime
			// to now also resets the elapsed time that both countdown checks subtract.
			GlobalData.Instance.ColosseumMyInfo.pvp_restart_left_second = 0;
			GlobalData.Instance.ColosseumMyInfo.pvp_ctime = cTime.ToTimestamp();

			GlobalData.Instance.ColosseumTargetUserNo = 0;
			GlobalData.Instance.CoreType = ECoreType.Colosseum;

			// GetPVPEnemyList assigns a new Protocol.OnFinish, so it is called last, after this
			// handler's own updates.
			GetPVPEnemyList();
		};
		
		Protocol.ColosseumRestartTimeClear(new tNetworkReceiver( this, ResultColosseumRestartTimeClear, cNetworkManager.ERetryType.ForceRetry) );
	
	}

	/// <summary>
	/// Only the star balance is read from a successful response.
	/// </summary>
	private void ResultColosseumRestartTimeClear( tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int iStatus = res.Status;
		if (iStatus != 200) // 성공 = 200 , 실패
		{
			if ( res.is_global_error )
			{
				next_step_callback(0);
			}
			else
			{
				//에러메시지
				Popup popup = Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE") , DataString.GetNetErrMsg(res) , Popup.Type.OK);
				popup.clickOk = delegate()
				{
					next_step_callback(0);
				};
			}
			return;
		}
		
		JsonData json = res.ResultJson;
		
		//보유 별 수
		GlobalData.Instance.UserInfo.mStar = (int)json["star"];

		next_step_callback(1);
	}


	/// <summary>
	/// Builds a local tutorial enemy list instead of fetching one, then opens the same enemy-list
	/// popup used in normal play.
	/// </summary>
	private void TutorialStart()
	{
		MakeTutorialEnemyList();
		GameObject popup = LocalDefine.GetPopupPrefab( "Popup_PVPGetEnemyList" );
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
		
		cPopupPVPGetEnemyList infoPopup = obj.GetComponent<cPopupPVPGetEnemyList>();
		infoPopup.SetData();
	}

	private void MakeTutorialEnemyList()
	{
		GlobalData.Instance.ColosseumEnemyList.BuildTutorial();
	}


	/// <summary>
	/// Only instantiates the restart popup; nothing on it is configured here.
	/// </summary>
	private void ShowRestartAskPopup()
	{
		GameObject popup = LocalDefine.GetPopupPrefab( "Popup_PVPRestartTime" );
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
	}

	private void GetPVPEnemyList()
	{
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			
			if(is_success)
			{
				// A missing or empty list shows a notice and leaves IsHaveEnemyList unchanged, so
				// the next start fetches again.
				if(GlobalData.Instance.ColosseumEnemyList == null 
				   || GlobalData.Instance.ColosseumEnemyList.list == null 
				   || GlobalData.Instance.ColosseumEnemyList.list.Count == 0)
				{
					Popup popup = Popup.Show(DataString.Get("UI_TEXT_COLOSSEUM_ENEMY_EMPTY"));
					return;
				}

				IsHaveEnemyList = true;

				ShowPVPEnemyList();
			}
		};
		
		Protocol.NewColosseumGetEnemyList(new tNetworkReceiver( this, ResultColosseumGetEnemyList, cNetworkManager.ERetryType.ForceRetry) );
	}

	private void ResultColosseumGetEnemyList( tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int iStatus = res.Status;
		if (iStatus != 200) // 성공 = 200 , 실패
		{
			if ( res.is_global_error )
			{
				next_step_callback(0);
			}
			else
			{
				//에러메시지
				Popup popup = Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE") , DataString.GetNetErrMsg(res) , Popup.Type.OK);
				popup.clickOk = delegate()
				{
					next_step_callback(0);
				};
			}
			return;
		}

		GlobalData.Instance.ColosseumEnemyList.Build(res.ResultJson);
		
		next_step_callback(1);
	}

	private void ShowPVPEnemyList()
	{
		GameObject popup = LocalDefine.GetPopupPrefab( "Popup_PVPGetEnemyList" );
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
		
		cPopupPVPGetEnemyList infoPopup = obj.GetComponent<cPopupPVPGetEnemyList>();
		infoPopup.SetData();
	}

	/// <summary>
	/// Saves all parties first and loads the Lobby scene only if the save succeeded; on failure the
	/// screen stays.
	/// </summary>
	void doBack()
	{
		HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, (bool is_success) => 
		{
			if(is_success)
				SceneChanger.LoadLevel("Lobby");
		});
	}

	/// <summary>
	/// Restores the placement group index and clears the static social-group flag together.
	/// </summary>
	private void RevertCurrentGroup()
	{
		cPlacementGroupManager.Instance.RevertCurrentGroupIndex();
		IsSetCurrSocialGroup = false;
	}
	

	private void OnColosseumStartButton()
	{
		// The tutorial path is taken only while neither tutorial 11106 nor 11107 is complete; once
		// either is complete, the normal save-then-start path runs.
		if( !cTutorialManager.Instance.IsCompleteTutorial(11106) && !cTutorialManager.Instance.IsCompleteTutorial(11107) )
		{
			TutorialStart();
		}
		else
		{
			HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, (bool is_success) => 
			{
				if(is_success)
					startPVP();
			});
		}
	}

	/// <summary>
	/// Runs its checks in order, and each failing check shows its own message and stops. The checks
	/// are: daily window closed, rank 1, no free plays and no paid option, then an active restart
	/// cooldown, which opens the ask popup. Only after all pass is the enemy list shown or fetched.
	/// </summary>
	private void startPVP()
	{
		if(!IsPossiblePVP_Today())
		{
			Popup.Show(DataString.Get("UI_LABEL_PVP_IMPOSSIBLE"), DataString.Get("UI_LABEL_PVP_CALCULATE_DESC"));
			return;
		}

		cColosseumMyInfo info = GlobalData.Instance.ColosseumMyInfo;
		
		if(info.rank == 1)
		{
			Popup.Show(DataString.Get("UI_LABEL_PVP_IMPOSSIBLE"), DataString.Get("UI_LABEL_PVP_IMPOSSIBLE_DESC1"));
			return;
		}

		if(info.remain_play_cnt <= 0 && info.is_possible_paid_play == false)
		{
			Popup.Show(DataString.Get("UI_LABEL_PVP_IMPOSSIBLE"), DataString.Get("UI_LABEL_PVP_IMPOSSIBLE_DESC2"));
			return;
		}

		if(!isPossiblePVP_Restart())
		{
			ShowRestartAskPopup();
			return;
		}

		// ColosseumEnemyList and its list are read without null checks here, so both must exist;
		// an empty list clears the flag so a fresh list is fetched.
		if(GlobalData.Instance.ColosseumEnemyList.list.Count == 0)
			IsHaveEnemyList = false;

		if( IsHaveEnemyList )
		{
			ShowPVPEnemyList();
		}
		else
		{
			GetPVPEnemyList();
		}
	}

	/// <summary>
	/// Loads the normal shop's trade info, then opens the shop on its PVP tab. BuildMyInfo is set
	/// as the shop's prevCloseCallback, so the labels are rebuilt from GlobalData.
	/// </summary>
	private void OnGetRewardButton()
	{
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = delegate(bool is_success)
		{
 			ScreenLock.Instance.UnLock();
			
			if(is_success)
			{
					ScreenLock.Instance.UnLock();
					GameObject popup = LocalDefine.GetPopupPrefab( "Popup_Shop_Normal" );
					GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
					obj.transform.localPosition = Vector3.zero;
					cUINormalShop shopPopup = obj.GetComponent<cUINormalShop>();
					shopPopup.SetData(cUINormalShop.ETabType.Pvp);
					shopPopup.prevCloseCallback = BuildMyInfo;
			}
		};
		
		GlobalData.Instance.ShopData.GetNormalShopTradeShopInfos();
	}
	
	/// <summary>
	/// Saves parties, then opens hero management on the Social group at index 0, the same group
	/// ManagementSetData selects.
	/// </summary>
	private void OnTeamBatchButton()
	{
		HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, (bool is_success) => 
		{
			if(is_success)
				cUIHeroManagement.MakeHeroManagement(cUIHeroManagementController.tHeroManagementGroupData.EType.Social, 0);
		});
	}

	private void OnRewardInfoButton()
	{
		GameObject popup = LocalDefine.GetPopupPrefab("Popup_FriendRaidRewardInfo");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
		cUIFriendRaidRewardInfo rewardinfo = obj.GetComponent<cUIFriendRaidRewardInfo>();
		
		List<DataFormRankingRewardInfo> list = GameData.Instance.mRankingRewardInfo.ToListByRankingType(1);
		
		// The title is the reward-title format string with the colosseum label inserted.
		rewardinfo.SetTitle(string.Format(DataString.Get("UI_TEXT_REWARD_TITLE"), DataString.Get("UI_TEXT_COLOSSEUM")));
		rewardinfo.SetData(list);
	}

}
