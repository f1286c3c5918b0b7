using UnityEngine;

/// <summary>
/// 출석 보상 아이템.
/// </summary>
public class cUIAttendanceRewardListItem : cUIRewardListItemBase
{
	/// <summary>
	/// 실패 상태 오브젝트.
	/// </summary>
	public GameObject Fail;


	/// <summary>
	/// 리워드 타입.
	/// </summary>
	private cRewardInfo.EType mType;


	/// <summary>
	/// 아이템을 초기화한다.
	/// </summary>
	/// <param name="main">listener</param>
	/// <param name="type">awardType</param>
	/// <param name="attendance_cnt">attendance_cnt</param>
	/// <param name="status">reward status</param>
	/// <param name="reward">reward</param>
	public void SetData(cPopupBaseListener main, cRewardInfo.EType type, int attendance_cnt, cRewardInfo.EStatus status, tEventRewardDatailInfo.tReward reward)
	{
		// The fields are stored first because doClick and the claim callback read them back later
		// instead of the arguments.
		mMain = main;
		mType = type;
		mAttendanceCnt = attendance_cnt;
		mStatus = status;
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
		this.SetStatus(attendance_cnt, status, reward.idx, reward.reward_status);

		// 보상 텍스트
		this.SetRewardText(string.Format(DataString.Get("UI_TEXT_ATTENDANCE_TEXT"), reward.idx));
	}


	/// <summary>
	/// 상태를 지정한다.
	/// </summary>
	/// <param name="attendance_cnt">회차 정보</param>
	/// <param name="status">상태</param>
	/// <param name="idx">목표 회차</param>
	/// <param name="reward_status">보상 상태</param>
	protected void SetStatus(int attendance_cnt, cRewardInfo.EStatus status, int idx, int reward_status)
	{
		// An ACTIVE event shows a denied entry as failed. Otherwise a denied entry shows no marker
		// at all.
		if(status == cRewardInfo.EStatus.Active)
		{
			switch(reward_status)
			{
				// 불가능 상태
			case (int)tEventRewardDatailInfo.ERewardStatus.DontAchieve:
			{
				this.Success.SetActive(false);
				this.Complete.SetActive(false);
				this.Fail.SetActive(true);

				// 버튼 비활성화.
				this.SetRewardButton(false);
			}
			break;

				// 보상 가능 상태
			case (int)tEventRewardDatailInfo.ERewardStatus.RewardWait:
			{
				this.Fail.SetActive(false);
				this.Success.SetActive(true);
				this.Complete.SetActive(false);

				// 버튼 활성화.
				this.SetRewardButton(true);
			}
			break;

				// 보상 완료 상태
			case (int)tEventRewardDatailInfo.ERewardStatus.RewardComplete:
			{
				this.Fail.SetActive(false);
				this.Success.SetActive(false);
				this.Complete.SetActive(true);

				// 버튼 비활성화.
				this.SetRewardButton(false);
			}
			break;
			}
		}
		else
		{
			// When the event is not ACTIVE, a denied entry shows none of Fail, Success or
			// Complete.
			switch(reward_status)
			{
				// 불가능 상태
			case (int)tEventRewardDatailInfo.ERewardStatus.DontAchieve:
			{
				this.Success.SetActive(false);
				this.Complete.SetActive(false);
				this.Fail.SetActive(false);

				// 버튼 비활성화.
				this.SetRewardButton(false);
			}
			break;

				// 보상 가능 상태
			case (int)tEventRewardDatailInfo.ERewardStatus.RewardWait:
			{
				this.Fail.SetActive(false);
				this.Success.SetActive(true);
				this.Complete.SetActive(false);

				// 버튼 활성화.
				this.SetRewardButton(true);
			}
			break;

				// 보상 완료 상태
			case (int)tEventRewardDatailInfo.ERewardStatus.RewardComplete:
			{
				this.Fail.SetActive(false);
				this.Success.SetActive(false);
				this.Complete.SetActive(true);

				// 버튼 비활성화.
				this.SetRewardButton(false);
			}
			break;
			}
		}
	}


	/// <summary>
	/// 버튼 클릭 시 호출되는 콜백 메서드.
	/// </summary>
	private void doClick()
	{
		// 보상 완료.
		if(mReward.RewardStaus == tEventRewardDatailInfo.ERewardStatus.RewardComplete)
		{
			// The already-claimed check comes first, so a claimed entry never reaches the count
			// check or the claim request.
			Popup.Show(DataString.Get("UI_TEXT_ALREADY_RECEIVE_REWARD"));
		}
		// 조건 미달성.
		else if(mAttendanceCnt < mReward.idx)
		{
			// For example, with a count of 3 and an entry idx of 5, the player is told they cannot
			// claim yet and no request is sent.
			Popup.Show(DataString.Get("UI_TEXT_CANNOT_RECEIVE_REWARD"));
		}
		// 보상 수령.
		else
		{
			// With no callback registered, the click does nothing.
			if(cPopupReward.RewardCallback != null)
			{
				// The popup gets the claim request. The entry is marked complete only when the
				// reported result is success.
				cPopupReward.RewardCallback (mType, mReward.idx, (is_success) =>
					{
						if(is_success == true)
						{
							mReward.reward_status = (int)tEventRewardDatailInfo.ERewardStatus.RewardComplete;
						}

						// The display is refreshed and the listener is notified on failure too, so
						// the entry falls back to the status it had before.
						this.SetStatus(mAttendanceCnt, mStatus, mReward.idx, mReward.reward_status);
						if(mMain != null)
						{
							mMain.popupBaseClick(this);
						}
					});
			}
		}
	}
}
