/*
 * VIP level reward row. It sets itself up the same way as the VIP daily row, compares the current
 * VIP level with the reward index, and sends claims as VipLevel.
 */
using UnityEngine;

/// <summary> VIP 보상 UI. </summary>
public class cUIVipLevelRewardListItem : cUIRewardListItemBase
{
	//=============================================================================
	// public

	public void SetData (cPopupBaseListener main, tEventRewardDatailInfo.tReward reward)
	{
        // This overload does not set mAttendanceCnt or mStatus, and nothing in this class reads
        // them.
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

	protected void SetStatus (int level, int reward_status)
	{
        // Read on every call, so a redraw after a claim uses the level at that moment.
        int my_level = cVIPManager.Instance.GetMyVipLevel();
        switch (reward_status)
		{
			case (int)tEventRewardDatailInfo.ERewardStatus.DontAchieve:
                // For example, VIP 5 on a level-5 reward counts as reached and lights the button,
                // while VIP 4 keeps Success, Complete and the button off.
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
            int level = cVIPManager.Instance.GetMyVipLevel();

            // 지금 받을 수 없음.
            if (mReward.RewardStaus == tEventRewardDatailInfo.ERewardStatus.DontAchieve && level < mReward.idx)
            {
                Popup.Show(DataString.Get("UI_TEXT_CANNOT_RECEIVE_REWARD"));
                return;
            }
        }

        // A null RewardCallback ends the click without feedback.
        if (cPopupReward.RewardCallback != null)
        {
            cPopupReward.RewardCallback(cRewardInfo.EType.VipLevel, mReward.idx, (is_success) =>
                {
                    // Only success marks the reward complete; the row is redrawn and mMain is
                    // notified in both outcomes.
                    if (is_success)
                    {
                        mReward.reward_status = (int)tEventRewardDatailInfo.ERewardStatus.RewardComplete;
                    }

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
