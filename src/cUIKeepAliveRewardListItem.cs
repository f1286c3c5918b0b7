using System;
using UnityEngine;

/// <summary>
/// 접속 유지 보상 아이템.
/// </summary>
public class cUIKeepAliveRewardListItem : cUIRewardListItemBase, IObserver
{
	/// <summary>
	/// 콜백 함수 대리자.
	/// </summary>
	public delegate void UpdateDelegate();
	public UpdateDelegate UpdateCallback;

	/// <summary>
	/// 진행상태 표시 막대.
	/// </summary>
	public UIProgressBar Progress;

	/// <summary>
	/// 진행상태 텍스트.
	/// </summary>
	public UILabel ProgressText;


	/// <summary>
	/// 아이템을 초기화한다.
	/// </summary>
	/// <param name="reward">보상 정보</param>
	/// <param name="main">listener</param>
	public void SetData(cPopupBaseListener main, tEventRewardDatailInfo.tReward reward)
	{
		// The reward idx counts minutes. Every use multiplies it by 60 to get seconds, so an idx
		// of 30 means 1800 seconds.
		mMain = main;
		mReward = reward;

		// Reward icon
		if(reward.IsMultiReward)
		{
			this.SetMultiRewardIcon();
		}
		else
		{
			this.SetRewardIcon(reward.target_type, reward.target_info_no, reward.target_cnt, reward.icon_sprite_name);
		}

		// 상태
		this.SetStatus((reward.idx * 60), reward.reward_status);

		// 보상 텍스트
		this.SetRewardText(string.Format(DataString.Get("UI_TEXT_KEEP_ALIVE_REWARD_TEXT"), reward.idx));
	}


	/// <summary>
	/// 상태를 지정한다.
	/// </summary>
	/// <param name="limit_seconds">목표시간(단위: 초)</param>
	/// <param name="reward_status">보상 상태</param>
	protected void SetStatus(int limit_seconds, int reward_status)
	{
		// The elapsed time is the current Unix time minus the value returned by the manager. It is
		// recomputed on every call, so each refresh advances the bar.
		int elapsedSeconds = GameInfo.Instance.GetCurrentUnixTime() - cNewDateCheckManager.Instance.GetElapsedKeepAliveTime();

		// The ratio is clamped to 0..1. For example, 900 seconds out of 1800 gives 0.5, and 2400
		// out of 1800 gives 1.
		float progress = Mathf.Clamp01((float)elapsedSeconds / limit_seconds);

		// For a status not listed below, the text stays empty and the bar keeps the clamped ratio.
		string progressText = string.Empty;

		switch(reward_status)
		{
		// A denied status alone does not block the claim. Once the time is reached, the entry
		// shows as claimable with a full bar.
		case (int)tEventRewardDatailInfo.ERewardStatus.DontAchieve:
			if(elapsedSeconds < limit_seconds)
			{
				this.Success.SetActive(false);
				this.Complete.SetActive(false);

				// 버튼 비활성화.
				this.SetRewardButton(false);

				// The remaining time shown is the limit minus the elapsed seconds. For example,
				// 1800 minus 900 leaves 900 seconds.
				progressText = string.Format(DataString.Get("UI_TEXT_REMAIN_TEXT"), Util.GetRemainTime(limit_seconds - elapsedSeconds));
			}
			else
			{
				this.Success.SetActive((elapsedSeconds >= limit_seconds));
				this.Complete.SetActive(false);

				// 버튼 활성화.
				this.SetRewardButton((elapsedSeconds >= limit_seconds));

				progress = 1f;

				progressText = "100%";
			}
			break;

		// A possible or complete entry always shows a full bar, whatever the elapsed time.
		case (int)tEventRewardDatailInfo.ERewardStatus.RewardWait:
			this.Success.SetActive(true);
			this.Complete.SetActive(false);

			// 버튼 활성화.
			this.SetRewardButton(true);

			progress = 1f;
			
			progressText = "100%";
			break;

		case (int)tEventRewardDatailInfo.ERewardStatus.RewardComplete:
			this.Success.SetActive(false);
			this.Complete.SetActive(true);

			// 버튼 비활성화.
			this.SetRewardButton(false);

			progress = 1f;

			progressText = "100%";
			break;
		}

		// 진행상황 갱신.
		this.Progress.value = progress;

		// 진행상황 텍스트 갱신.
		this.ProgressText.text = progressText;
	}


	/// <summary>
	/// 상태 정보를 갱신한다.
	/// </summary>
	public void UpdateStatus()
	{
		this.SetStatus((mReward.idx * 60), mReward.reward_status);
	}


	#region IObserver
	/// <summary>
	/// Each notification from the subject re-runs the status, which keeps the countdown and bar
	/// current while the popup is open.
	/// </summary>
	public void UpdateSubject(cSubjectParam param)
	{
		UpdateStatus();
	}
	#endregion


	/// <summary>
	/// 버튼 클릭 시 호출되는 콜백 메서드.
	/// </summary>
	private void doClick()
	{
		// 보상 완료.
		if(mReward.RewardStaus == tEventRewardDatailInfo.ERewardStatus.RewardComplete)
		{
			Popup.Show(DataString.Get("UI_TEXT_ALREADY_RECEIVE_REWARD"));
		}
		// 시간 경과 미달.
		else
		{
			// The claim check uses the same elapsed formula as SetStatus, so the button state and
			// the click result agree.
			int elapsedSeconds = GameInfo.Instance.GetCurrentUnixTime() - cNewDateCheckManager.Instance.GetElapsedKeepAliveTime();

			// Only a denied entry whose time has not been reached is refused. A possible entry is
			// sent without checking the time.
			if(mReward.RewardStaus == tEventRewardDatailInfo.ERewardStatus.DontAchieve && elapsedSeconds < (mReward.idx * 60))
			{
				Popup.Show(DataString.Get("UI_TEXT_CANNOT_RECEIVE_REWARD"));
			}
			// 보상 수령.
			else
			{
				if(cPopupReward.RewardCallback != null)
				{
					// The entry is marked complete only on a reported success. UpdateStatus
					// redraws the bar and the listener is notified in both cases.
					cPopupReward.RewardCallback (cRewardInfo.EType.KeepAlive, mReward.idx, (is_success) =>
						{
							if(is_success == true)
							{
								mReward.reward_status = (int)tEventRewardDatailInfo.ERewardStatus.RewardComplete;
							}

							this.UpdateStatus();
							if(mMain != null)
							{
								mMain.popupBaseClick(this);
							}
						});
				}
			}
		}
	}
}
