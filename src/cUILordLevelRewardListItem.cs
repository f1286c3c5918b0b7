using UnityEngine;

/// <summary>
/// 영주 레벨 보상 아이템.
/// </summary>
public class cUILordLevelRewardListItem : cUIRewardListItemBase
{
	/// <summary>
	/// 아이템을 초기화한다.
	/// </summary>
	/// <param name="reward">보상 정보</param>
	/// <param name="main">listener</param>
	public void SetData(cPopupBaseListener main, tEventRewardDatailInfo.tReward reward)
	{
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
		this.SetStatus(reward.idx, reward.reward_status);

		// 보상 텍스트
		this.SetRewardText(string.Format(DataString.Get("UI_TEXT_LORD_LEVEL_REWARD_TEXT"), reward.idx));
	}


	/// <summary>
	/// 상태를 지정한다.
	/// </summary>
	/// <param name="level">목표 레벨</param>
	/// <param name="reward_status">보상 상태</param>
	protected void SetStatus(int level, int reward_status)
	{
		// The level is read live on every call, so a refresh after the player levels up can turn a
		// denied entry claimable.
		int currentLevel = GlobalData.Instance.UserInfo.LordInfo.Level;

		switch(reward_status)
		{
		// A denied status alone does not block the claim. Once the current level reaches the
		// target, the entry shows as claimable.
		case (int)tEventRewardDatailInfo.ERewardStatus.DontAchieve:
			// 레벨 조건을 달성하지 못한 상태.
			if(currentLevel < level)
			{
				this.Success.SetActive(false);
				this.Complete.SetActive(false);

				// 버튼 비활성화.
				this.SetRewardButton(false);
			}
			// 레벨이 조건을 달성한 상태.
			else
			{
				this.Success.SetActive(true);
				this.Complete.SetActive(false);

				// 버튼 활성화.
				this.SetRewardButton(true);
			}
			break;


		// A possible status is claimable without checking the level.
		case (int)tEventRewardDatailInfo.ERewardStatus.RewardWait:
			this.Success.SetActive(true);
			this.Complete.SetActive(false);

			// 버튼 활성화.
			this.SetRewardButton(true);
			break;


		case (int)tEventRewardDatailInfo.ERewardStatus.RewardComplete:
			this.Success.SetActive(false);
			this.Complete.SetActive(true);

			// 버튼 비활성화.
			this.SetRewardButton(false);
			break;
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
			Popup.Show(DataString.Get("UI_TEXT_ALREADY_RECEIVE_REWARD"));
		}
		// 레벨 미달.
		else
		{
			int currentLevel = GlobalData.Instance.UserInfo.LordInfo.Level;

			// Only a denied entry below the target level is refused. For example, a denied entry
			// with level 10 against an idx of 10 is still sent as a claim.
			if(mReward.RewardStaus == tEventRewardDatailInfo.ERewardStatus.DontAchieve && currentLevel < mReward.idx)
			{
				Popup.Show(DataString.Get("UI_TEXT_CANNOT_RECEIVE_REWARD"));
			}
			// 보상 수령.
			else
			{
				if(cPopupReward.RewardCallback != null)
				{
					// The entry is marked complete only on a reported success. The refresh and the
					// listener notification happen in both cases.
					cPopupReward.RewardCallback (cRewardInfo.EType.LordLevel, mReward.idx, (is_success) =>
						{
							if(is_success == true)
							{
								mReward.reward_status = (int)tEventRewardDatailInfo.ERewardStatus.RewardComplete;
							}

							this.SetStatus(mReward.idx, mReward.reward_status);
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
