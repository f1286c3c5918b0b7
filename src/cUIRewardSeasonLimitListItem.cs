/*
 * Season-limited attendance reward row. Unlike the other attendance rows, it overrides the
 * five-argument SetData, so the reward type passed in is kept in rewardType and used for the
 * claim. The four-argument SetData is not overridden, so calling it skips SetStatus and the row
 * text. The status indicators and claim flow otherwise match the other attendance rows.
 */
using UnityEngine;

public class cUIRewardSeasonLimitListItem : cUIRewardListItemBase
{
    public GameObject			Fail;

	//=============================================================================
	// public

	public override void SetData (cPopupBaseListener main, int attendance_cnt, cRewardInfo.EStatus status, tEventRewardDatailInfo.tReward reward, cRewardInfo.EType rewardType)
	{
        // Runs the base four-argument SetData, which stores the context and draws the icon, then
        // stores rewardType.
        base.SetData(main, attendance_cnt, status, reward, rewardType);

        SetStatus(attendance_cnt, status, reward.idx, reward.reward_status);
        SetRewardText(string.Format(DataString.Get("UI_TEXT_HEOJEO_REWARD_TEXT"), reward.idx));
	}

    private void SetStatus(int attendance_cnt, cRewardInfo.EStatus status, int idx, int reward_status)
    {
        // Active: DontAchieve shows Fail, RewardWait shows Success and lights the button, and
        // RewardComplete shows Complete. Other values change nothing.
        if (status == cRewardInfo.EStatus.Active)
        {
            switch (reward_status)
            {
                case (int)tEventRewardDatailInfo.ERewardStatus.DontAchieve:
                    Success.SetActive(false);
                    Complete.SetActive(false);
                    Fail.SetActive(true);
                    SetRewardButton(false);
                    break;

                case (int)tEventRewardDatailInfo.ERewardStatus.RewardWait:
                    Fail.SetActive(false);
                    Success.SetActive(true);
                    Complete.SetActive(false);
                    SetRewardButton(true);
                    break;

                case (int)tEventRewardDatailInfo.ERewardStatus.RewardComplete:
                    Fail.SetActive(false);
                    Success.SetActive(false);
                    Complete.SetActive(true);
                    SetRewardButton(false);
                    break;
            }
        }
        else
        {
            switch (reward_status)
            {
                case (int)tEventRewardDatailInfo.ERewardStatus.DontAchieve:
                    // Non-active rewards never show Fail.
                    Success.SetActive(false);
                    Complete.SetActive(false);
                    Fail.SetActive(false);
                    SetRewardButton(false);
                    break;

                case (int)tEventRewardDatailInfo.ERewardStatus.RewardWait:
                    Fail.SetActive(false);
                    // Claimable only once attendance reaches the index: attendance 7 for idx 7
                    // lights the button, and attendance 6 does not.
                    Success.SetActive(attendance_cnt >= idx);
                    Complete.SetActive(false);
                    SetRewardButton(attendance_cnt >= idx);
                    break;

                case (int)tEventRewardDatailInfo.ERewardStatus.RewardComplete:
                    Fail.SetActive(false);
                    Success.SetActive(false);
                    Complete.SetActive(true);
                    SetRewardButton(false);
                    break;
            }
        }
    }

    private void doClick()
    {
        // 일수령 중 받은 보상
        if (mReward.RewardStaus == tEventRewardDatailInfo.ERewardStatus.RewardComplete)
        {
            Popup.Show(DataString.Get("UI_TEXT_ALREADY_RECEIVE_REWARD"));
            return;
        }
        else
        {
            // 지금 받을 수 없음.
            if (mAttendanceCnt < mReward.idx)
            {
                Popup.Show(DataString.Get("UI_TEXT_CANNOT_RECEIVE_REWARD"));
                return;
            }
        }

        if (cPopupReward.RewardCallback != null)
        {
            // rewardType comes from SetData, so a row set up through the four-argument overload
            // sends the field's default enum value.
            cPopupReward.RewardCallback(rewardType, mReward.idx, (is_success) =>
                {
                    if (is_success)
                    {
                        // Failure leaves reward_status unchanged, but the row is redrawn and mMain
                        // is notified either way.
                        mReward.reward_status = (int)tEventRewardDatailInfo.ERewardStatus.RewardComplete;
                    }

                    SetStatus(mAttendanceCnt, mStatus, mReward.idx, mReward.reward_status);

                    if (mMain != null)
                    {
                        mMain.popupBaseClick(this);
                    }
                }
                );
        }
    }
}
