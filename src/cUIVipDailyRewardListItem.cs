/*
 * VIP daily reward row. Its own two-argument SetData stores only mMain and mReward and draws the
 * icon. The status is based on the current VIP level instead of attendance, and claims go through
 * cPopupReward.RewardCallback as VipDaily.
 */
using UnityEngine;

/// <summary> VIP 보상 UI. </summary>
public class cUIVipDailyRewardListItem : cUIRewardListItemBase {

    public GameObject			Fail;

	//=============================================================================
	// public
    
	public void SetData (cPopupBaseListener main, tEventRewardDatailInfo.tReward reward)
	{
        mMain = main;
        mReward = reward;

        if (reward.IsMultiReward)
        {
            SetMultiRewardIcon();
        }
        else
        {
            SetRewardIcon(reward.target_type,
                          reward.target_info_no, 
                          reward.target_cnt,
                          reward.icon_sprite_name
                          );
        }

        SetStatus(reward.idx, reward.reward_status);
        SetRewardText(string.Format(DataString.Get("UI_TEXT_VIP_LEVEL_REWARD_TEXT"), reward.idx));
    }

	/// <summary>
	/// level is the reward index. A DontAchieve reward becomes claimable once the VIP level reaches
	/// it: VIP 4 on a level-3 reward shows Success with a lit button, while VIP 2 shows nothing.
	/// RewardWait is always claimable, and unknown statuses change nothing.
	/// </summary>
	protected void SetStatus (int level, int reward_status)
	{
        int my_level = cVIPManager.Instance.GetMyVipLevel();
        switch (reward_status)
		{
			case (int)tEventRewardDatailInfo.ERewardStatus.DontAchieve:
                if (my_level < level)
                {
                    Success.SetActive(false);
                    Complete.SetActive(false);
                    SetRewardButton(false);
                }
                else
                {
                    Success.SetActive(true);
                    Complete.SetActive(false);
                    SetRewardButton(true);
                }
				break;

			case (int)tEventRewardDatailInfo.ERewardStatus.RewardWait:
				Success.SetActive(true);
				Complete.SetActive(false);
				SetRewardButton(true);
                break;

			case (int)tEventRewardDatailInfo.ERewardStatus.RewardComplete:
				Success.SetActive(false);
				Complete.SetActive(true);
				SetRewardButton(false);
				break;
		}
	}

	private void doClick ()
	{
        // 일수령 중 받은 보상
        if (mReward.RewardStaus == tEventRewardDatailInfo.ERewardStatus.RewardComplete)
        {
            Popup.Show(DataString.Get("UI_TEXT_ALREADY_RECEIVE_REWARD"));
            return;
        }
        else
        {
            // Refused only when the reward is still DontAchieve and the VIP level is below idx; a
            // RewardWait reward goes through at any level.
            int level = cVIPManager.Instance.GetMyVipLevel();

            // 지금 받을 수 없음.
            if (mReward.RewardStaus == tEventRewardDatailInfo.ERewardStatus.DontAchieve && level < mReward.idx)
            {
                Popup.Show(DataString.Get("UI_TEXT_CANNOT_RECEIVE_REWARD"));
                return;
            }
        }

        // Without a registered callback, the click ends here silently.
        if (cPopupReward.RewardCallback != null)
        {
            cPopupReward.RewardCallback(cRewardInfo.EType.VipDaily, mReward.idx, (is_success) =>
            {
                if (is_success)
                {
                    mReward.reward_status = (int)tEventRewardDatailInfo.ERewardStatus.RewardComplete; // 당일수령은 성공했어도 이벤트에서 받는 상태값으로 변경
                }

                // Reads the VIP level again, so the redraw reflects the level at this moment even
                // when the claim failed.
                SetStatus(mReward.idx, mReward.reward_status);

                if (mMain != null)
                {
                    mMain.popupBaseClick(this);
                }
            }
            );
        }
	}
}
