/*
 * Shows the colosseum ranking screen: the player's record and win rate, a countdown to the weekly
 * reset, and two switchable scroll lists for top and friend rankings. Start fills the money bar,
 * computes the reset moment, builds all labels and lists, then selects the top tab. Update runs
 * every half second. It refreshes the countdown and, when either ranking list in GlobalData is
 * flagged for refresh, locks the screen and requests fresh data. The finish callback rebuilds both
 * lists. The network result handlers write into GlobalData and advance the request queue, while
 * mIsRankQuery keeps a second request from starting during one in flight.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Obsolete("이 컴포넌트는 사용되지 않습니다. (cColosseum_New로 대체됨.)")]
public class cColosseum : SceneManager
{
	public override void Awake()
	{
		base.Awake();

	}

	// Use this for initialization
	public override void Start ()
	{
		base.Start();

		// The money bar is filled before anything else; the calls after it must keep their order
		// because BuildRemainTime reads the mResetTime that CalcResetTime sets.
		Util.makeTopAdd(mTopInfoObject, MoneyCostType.HONOR, true, true, MoneyCostType.AP);

		CalcResetTime();

		BuildMyInfo();

		BuildRemainTime();

		BuildRankList();

		SetTab(0);

		UpdateAutoRefreshTime();
    }

	public UILabel	MyScore;
	public UILabel	MyRank;
	public UILabel	MyRecord;
	public UILabel	MyRate;

	public UISprite TopRankTabBG;
	public UISprite TopRankIcon;
	public UILabel TopRankText;

	public UISprite FriendRankTabBG;
	public UISprite FriendRankIcon;
	public UILabel FriendRankText;

	public UILabel NextAutoRefreshTime;

	public UIDraggablePanel2 TopRankScrollView;
	public UIDraggablePanel2 FriendRankScrollView;

	public GameObject mTopInfoObject;

	public UILabel RemainTime;

	/// <summary>
	/// Unix time of the next reset; it is set once by CalcResetTime and not recomputed later, so
	/// the countdown keeps aiming at the same moment for the life of the scene.
	/// </summary>
	int mResetTime;
	/// <summary>
	/// True from sending a ranking request until its finish callback runs; while true,
	/// IsRankRefresh returns false.
	/// </summary>
	bool mIsRankQuery;
	float mNextUpdateTime;
	/// <summary>
	/// 0 means the top-rank tab; any other value means the friend tab.
	/// </summary>
	int mCurrentTab;

	void Update()
	{
		// Throttles the work to at most once every 0.5 seconds of Time.time instead of every
		// frame.
		if( mNextUpdateTime < Time.time )
		{
			mNextUpdateTime = Time.time + 0.5f;	// 0.5초에 한번씩 업데이트

			BuildRemainTime();	// 초기화 시간 갱신

			if( IsRankRefresh() )	// ranking 요청
			{
				// Set before the requests go out, so the next ticks cannot start a duplicate
				// request while this one is pending.
				mIsRankQuery = true;

				ScreenLock.Instance.LockNetwork();

				cNetworkManager.RequestFinishDelegate onFinish = (bool is_success) =>
				{
					ScreenLock.Instance.UnLock();
					BuildRankList();	// list 갱신
					UpdateAutoRefreshTime();	// 자동 갱신 시간 업데이트
					mIsRankQuery = false;
				};

				// The finish callback is registered before either request is queued, and one
				// callback serves whichever of the two requests are sent.
				Protocol.OnFinish = onFinish;
				
				if (GlobalData.Instance.ColosseumTopRankList.is_refresh)
				{
					Protocol.ColosseumTopRank(new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(ResultColosseumTopRank)
					, cNetworkManager.ERetryType.ForceRetry));
				}

				if (GlobalData.Instance.ColosseumFriendRankList.is_refresh)
				{
					// Sends the user number of every friend; with no friends, the array is empty
					// and still sent.
					var list = GlobalData.Instance.UserInfo.GetFriendList();
					var friendUserNos = new int[list.Count];
					for (var i = 0; i < list.Count; ++i)
					{
						friendUserNos[i] = list[i].mUserNo;
					}

					Protocol.QueryColosseumFriendRank(friendUserNos, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(ResultColosseumFriendRank)
					, cNetworkManager.ERetryType.ForceRetry));
				}
			}
			// Runs on every half-second tick, whether or not a request was sent, so the
			// auto-refresh countdown keeps ticking.
			UpdateAutoRefreshTime();
		}
	}

	private void ResultColosseumTopRank(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int Status = res.Status;
        // Only status 200 updates the list and passes 1 to the queue. Global errors pass 0 at
        // once. Any other error shows a popup and passes 0 only when the user presses OK, so the
        // queue waits on the popup.
        if (Status != 200)
        {
            if( res.is_global_error )
            {
                next_step_callback(0);
                return;
            }

            Popup popup_ = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res));
			popup_.clickOk = () =>
			{
                next_step_callback(0);
            };
			return;
		}

		// The rank list is rebuilt from the response JSON before the queue moves on, so the finish
		// callback's BuildRankList sees the new data.
		GlobalData.Instance.ColosseumTopRankList.BuildRank(res.ResultJson);
        next_step_callback(1);
    }

	private void ResultColosseumFriendRank(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int Status = res.Status;
        // Same status handling as the top-rank handler, applied to the friend list.
        if (Status != 200)
        {
            if( res.is_global_error )
            {
                next_step_callback(0);
                return;
            }

            Popup popup_ = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res));
			popup_.clickOk = () =>
			{
                next_step_callback(0);
            };
			return;
		}

		GlobalData.Instance.ColosseumFriendRankList.BuildRank(res.ResultJson);
        next_step_callback(1);
    }

	bool IsRankRefresh()
	{
		// A refresh starts only when no query is in flight and at least one of the two lists asks
		// for one.
		return !mIsRankQuery && 
			(GlobalData.Instance.ColosseumTopRankList.is_refresh || GlobalData.Instance.ColosseumFriendRankList.is_refresh);
	}

	// 초기화 시간 계산하기
	void CalcResetTime()
	{
		// The constant packs day, hour and minute as D*10000 + H*100 + M; for example, 30930
		// splits into dayofweek 3, hour 9 and min 30.
		int reset_time = cDataUtil.GetConstant("colosseum_reset_time");

		int remain_time = reset_time;
		int dayofweek = remain_time / 10000;
		remain_time -= dayofweek * 10000;
		int hour = remain_time / 100;
		remain_time -= hour * 100;
		int min = remain_time;

		int now = GameInfo.Instance.GetCurrentUnixTime();
		// The value taken from GameInfo is replaced, so cTime.Now_Unix is the time the rest of the
		// method uses.
		now = cTime.Now_Unix;
		DateTime now_date = cTime.ToDateTime(now);

		// DayOfWeek runs from Sunday = 0, so adding 1 puts prv_day in the same 1..7 scale as
		// dayofweek (Sunday = 1).
		int prv_day = (int)now_date.DayOfWeek + 1;
		int prv_hour = now_date.Hour;
		int prv_min = now_date.Minute;
		int prv_sec = now_date.Second;

		// The difference is taken field by field with a borrow: a negative seconds, minutes or
		// hours value adds 60, 60 or 24 and takes one from the next larger field. The target's
		// seconds are always 0.
		int diff_sec = 0 - prv_sec;
		int diff_min = min - prv_min;
		if (diff_sec < 0)
		{
			diff_sec += 60;
			--diff_min;
		}

		int diff_hour = hour - prv_hour;
		if (diff_min < 0)
		{
			diff_min += 60;
			--diff_hour;
		}

		int diff_day = dayofweek - prv_day;
		if (diff_hour < 0)
		{
			diff_hour += 24;
			--diff_day;
		}

		// A negative day count wraps to the following week. Trace: now Tuesday 10:15:20 (prv_day
		// 3), target 3/09:30. Seconds -20 become 40, and minutes 15 become 14. Hours are -1, so
		// they become 23 and days drop to -1, then wrap to 6. That gives 602080 s, which is next
		// Tuesday at 09:30:00.
		if (diff_day < 0) diff_day += 7;

		int diff = diff_sec + (diff_min * 60) + (diff_hour * 3600) + (diff_day * 86400);
		mResetTime = cTime.Now_Unix + diff;
	}

	void UpdateAutoRefreshTime()
	{
		int left_sec = 0;
		if (mCurrentTab == 0)
		{
			// Seconds until the server changes this tab's ranking, clamped at 0 so a passed time
			// shows as zero instead of a negative value.
			left_sec = Mathf.Max(0, GlobalData.Instance.ColosseumTopRankList.next_change_ranking_time - cTime.Now_Unix);
		}
		else
		{
			left_sec = Mathf.Max(0, GlobalData.Instance.ColosseumFriendRankList.next_change_ranking_time - cTime.Now_Unix);
		}

		NextAutoRefreshTime.text = DataString.Get("UI_TEXT_REMAIN_TIME_COLOSSEUM", new object[]{"<>TIME<>", Util.GetRemainTime(left_sec)});
	}

	private void BuildMyInfo()
	{
        // 전적 텍스트 설정
        string str = DataString.Get("UI_TEXT_RECORD", new object[]{ "<>WIN<>", GlobalData.Instance.ColosseumMyInfo.win, "<>LOSE<>", GlobalData.Instance.ColosseumMyInfo.lose});
		// The best streak is appended in parentheses only when it is above 0.
		if (GlobalData.Instance.ColosseumMyInfo.max_win_streak > 0)
		{
			str += "(" + DataString.Get("UI_TEXT_STREAK", new object[]{ "<>STREAK<>", GlobalData.Instance.ColosseumMyInfo.max_win_streak}) + ")";
		}

		MyRecord.text = str;

		// 승률 텍스트 설정
		int winCnt = GlobalData.Instance.ColosseumMyInfo.win;
		int loseCnt = GlobalData.Instance.ColosseumMyInfo.lose;
		int totalCnt = winCnt + loseCnt;

		// With no games played, a placeholder string is shown, which avoids dividing by a zero
		// total.
		if (totalCnt == 0)
		{
			MyRate.text = DataString.Get("UI_STAGE_INFO_NEED_NOTHING", new object[] { });
		}
		else
		{
			// Win percentage with up to two decimals; for example, 2 wins and 1 loss gives 66.67%,
			// and 3 wins and 1 loss gives 75%.
			MyRate.text = ((float)winCnt / totalCnt * 100.0f).ToString("##0.##") + "%";
		}
	}

	private void BuildRemainTime()
	{
		// Remaining seconds are measured against the fixed mResetTime from CalcResetTime.
		RemainTime.text = Util.GetRemainTime(mResetTime - cTime.Now_Unix);
	}

	private void BuildRankList()
	{
		// Each list is initialised with the current item count and a callback that fills a reused
		// row by index from GlobalData. The callbacks read the list at fill time, so calling this
		// again after BuildRank shows the new data.
		TopRankScrollView.Init(GlobalData.Instance.ColosseumTopRankList.list.Count, (item, index) =>
		{
			var pRankItem = item.Target.GetComponent<cUIColosseumRankListItem>();
			pRankItem.SetData(GlobalData.Instance.ColosseumTopRankList.list[index]);
		});

		FriendRankScrollView.Init(GlobalData.Instance.ColosseumFriendRankList.list.Count, (item, index) =>
		{
			var pRankItem = item.Target.GetComponent<cUIColosseumRankListItem>();
			pRankItem.SetData(GlobalData.Instance.ColosseumFriendRankList.list[index]);
		});
	}

	void EnableTopRankTab(bool isEnable)
	{
		TopRankTabBG.spriteName = isEnable ? "pvp_ranking_tap_active" : "pvp_ranking_tap_inactive";
		TopRankIcon.spriteName = isEnable ? "pvp_ranking_tap_icon1_active" : "pvp_ranking_tap_icon1_inactive";
		TopRankText.color = isEnable ? Color.white : Color.gray;
	}

	void EnableFriendRankTab(bool isEnable)
	{
		FriendRankTabBG.spriteName = isEnable ? "pvp_ranking_tap_active" : "pvp_ranking_tap_inactive";
		FriendRankIcon.spriteName = isEnable ? "pvp_ranking_tap_icon2_active" : "pvp_ranking_tap_icon2_inactive";
		FriendRankText.color = isEnable ? Color.white : Color.gray;
	}

	void EnableTopRankList(bool isEnable)
	{
		TopRankScrollView.gameObject.SetActive(isEnable);
	}

	void EnableFriendRankList(bool isEnable)
	{
		FriendRankScrollView.gameObject.SetActive(isEnable);
	}

	/// <summary>
	/// Turns exactly one tab header and its matching list on and the other off. It then redraws the
	/// auto-refresh label, because that label depends on mCurrentTab.
	/// </summary>
	void SetTab(int index)
	{
		mCurrentTab = index;
		if (index == 0)
		{
			EnableTopRankTab(true);
			EnableFriendRankTab(false);
			EnableTopRankList(true);
			EnableFriendRankList(false);
		}
		else
		{
			EnableTopRankTab(false);
			EnableFriendRankTab(true);
			EnableTopRankList(false);
			EnableFriendRankList(true);
		}

		UpdateAutoRefreshTime();
	}

	private void ResultColosseumRestartTimeClear(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int Status = res.Status;
		// Follows the same error path as the ranking handlers; on success it copies the "star"
		// value from the response into the user's mStar before advancing the queue.
		if (Status != 200)
		{
			if( res.is_global_error )
			{
				next_step_callback(0);
				return;
			}

			Popup popup_ = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res));
			popup_.clickOk = () =>
			{
				next_step_callback(0);
			};
			return;
		}

		LitJson.JsonData jsonData = res.ResultJson;

		GlobalData.Instance.UserInfo.mStar = (int)jsonData["star"];

		next_step_callback(1);
	}

	private void doBack()
	{
		SceneChanger.LoadLevelPrev();
	}

	private void OnTopRankButton()
	{
		SetTab(0);
	}

	private void OnFriendRankButton()
	{
		SetTab(1);
	}

	private void OnGetRewardButton()
	{
	}

	private void OnRewardInfoButton()
	{
        GameObject objPopup;
        // The reward popup is created as a child of the popup event handler's object and filled
        // with the ranking type 1 reward list.
        objPopup = LocalDefine.GetPopupPrefab("Popup_FriendRaidRewardInfo"); //팝업 프리팹을 로드
        GameObject objParent = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, objPopup); //팝업매니저의 자식으로 추가

        cUIFriendRaidRewardInfo pView = objParent.GetComponent<cUIFriendRaidRewardInfo>();

        List<DataFormRankingRewardInfo> list = GameData.Instance.mRankingRewardInfo.ToListByRankingType(1); // 순위보상에서 아레나 정보 얻기

		pView.SetTitle(string.Format(DataString.Get("UI_TEXT_REWARD_TITLE"), DataString.Get("UI_TEXT_COLOSSEUM")));	// 결전의 황혼 항상 목록 출력
        pView.SetData(list);
    }
}
