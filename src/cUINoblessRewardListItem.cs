/*
 * Attendance reward row for the noble reward list. SetData lets the base class store the context
 * and draw the reward icon. SetStatus then picks which of Fail, Success and Complete to show and
 * whether the claim button is lit, and the row text is built from the reward index. A claim goes
 * through cPopupReward.RewardCallback; its completion marks the reward complete on success,
 * redraws the status and notifies mMain.
 */
using UnityEngine;

/// <summary> 귀족 보상 UI. </summary>
public class cUINoblessRewardListItem : cUIRewardListItemBase
{
    public GameObject			Fail;

	//=============================================================================
	// public

	public override void SetData (cPopupBaseListener main, int attendance_cnt, cRewardInfo.EStatus status, tEventRewardDatailInfo.tReward reward)
	{
        // Must run first, because it stores mMain, mAttendanceCnt, mStatus and mReward, which
        // SetStatus and doClick read later.
        base.SetData(main, attendance_cnt, status, reward);

        SetStatus(attendance_cnt, status, reward.idx, reward.reward_status);
        SetRewardText(string.Format(DataString.Get("UI_TEXT_NOBLESS_REWARD_TEXT"), reward.idx));
	}

    protected void SetStatus(int attendance_cnt, cRewardInfo.EStatus status, int idx, int reward_status)
    {
        // Active status: DontAchieve shows Fail, RewardWait shows Success with a lit button, and
        // RewardComplete shows Complete. Any other value leaves the indicators as they were.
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
            // Any other status: DontAchieve hides every indicator instead of showing Fail.
            switch (reward_status)
            {
                case (int)tEventRewardDatailInfo.ERewardStatus.DontAchieve:
                    Success.SetActive(false);
                    Complete.SetActive(false);
                    Fail.SetActive(false);
                    SetRewardButton(false);
                    break;

                case (int)tEventRewardDatailInfo.ERewardStatus.RewardWait:
                    Fail.SetActive(false);
                    // A waiting reward becomes claimable only once attendance reaches its index.
                    // Attendance 3 with idx 5 keeps Success hidden and the button off, while idx 3
                    // lights it.
                    Success.SetActive(attendance_cnt >=  idx);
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
            // 지금 받을 수 없음.
            if (mAttendanceCnt < mReward.idx)
            {
                Popup.Show(DataString.Get("UI_TEXT_CANNOT_RECEIVE_REWARD"));
                return;
            }
        }

        // With no callback registered, the click does nothing further.
        if (cPopupReward.RewardCallback != null)
        {
            cPopupReward.RewardCallback(cRewardInfo.EType.NoblessAttendance, mReward.idx, (is_success) =>
                {
                    if (is_success)
                    {
                        mReward.reward_status = (int)tEventRewardDatailInfo.ERewardStatus.RewardComplete; // 당일수령은 성공했어도 이벤트에서 받는 상태값으로 변경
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
