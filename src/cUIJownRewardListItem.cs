using UnityEngine;

/// <summary>
/// 출석 보상 아이템.
/// </summary>
public class cUIJownRewardListItem : cUIRewardListItemBase
{
	/// <summary>
	/// 실패 상태 오브젝트.
	/// </summary>
	public GameObject Fail;


	/// <summary>
	/// 아이템을 초기화한다.
	/// </summary>
	/// <param name="main">listener</param>
	/// <param name="attendance_cnt">회차 정보</param>
	/// <param name="status">보상 상태</param>
	/// <param name="reward">보상 정보</param>
	public override void SetData(cPopupBaseListener main, int attendance_cnt, cRewardInfo.EStatus status, tEventRewardDatailInfo.tReward reward)
	{
		// 설정.
		base.SetData (main,attendance_cnt, status, reward);

		// 상태
		this.SetStatus(attendance_cnt, status, reward.idx, reward.reward_status);

		// 보상 텍스트
		this.SetRewardText(string.Format(DataString.Get("UI_TEXT_JOWN_REWARD_TEXT"), reward.idx));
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
		// An ACTIVE event shows a denied entry as failed and shows a possible entry as claimable
		// whatever the count.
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
			// When the event is not ACTIVE, a denied entry shows no marker, and a possible entry
			// is claimable only once the count reaches idx.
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
				// For example, a count of 3 against an idx of 5 hides Success and disables the
				// button, even though the status says possible.
				this.Success.SetActive((attendance_cnt >= idx));
				this.Complete.SetActive(false);

				// 버튼 활성화.
				this.SetRewardButton((attendance_cnt >= idx));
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
			// A count below idx blocks the claim whatever the reward status is.
			Popup.Show(DataString.Get("UI_TEXT_CANNOT_RECEIVE_REWARD"));
		}
		// 보상 수령.
		else
		{
			if(cPopupReward.RewardCallback != null)
			{
				// The entry is marked complete only on a reported success. The refresh and the
				// listener notification happen in both cases.
				cPopupReward.RewardCallback (cRewardInfo.EType.JownAttendance, mReward.idx, (is_success) =>
					{
						if(is_success == true)
						{
							mReward.reward_status = (int)tEventRewardDatailInfo.ERewardStatus.RewardComplete;
						}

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
