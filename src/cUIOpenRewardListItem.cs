/*
 * Reward row for the open event, built the same way as the other attendance rows. The base SetData
 * stores the context and draws the icon, SetStatus sets the Fail, Success and Complete indicators
 * and the button, and the text is formatted with the reward index. Claims are sent as OpenEvent
 * through cPopupReward.RewardCallback, whose completion updates the local status and notifies
 * mMain.
 */
using UnityEngine;

public class cUIOpenRewardListItem : cUIRewardListItemBase
{
    public GameObject			Fail;

    public override void SetData(cPopupBaseListener main, int attendance_cnt, cRewardInfo.EStatus status, tEventRewardDatailInfo.tReward reward)
    {
        // Stores mMain, mAttendanceCnt, mStatus and mReward before SetStatus and doClick need
        // them.
        base.SetData(main, attendance_cnt, status, reward);

        SetStatus(attendance_cnt, status, reward.idx, reward.reward_status); 
        SetRewardText(string.Format(DataString.Get("UI_TEXT_OPEN_REWARD_TEXT"), reward.idx));
    }

    protected void SetStatus(int attendance_cnt, cRewardInfo.EStatus status, int idx, int reward_status)
    {
        // For Active rewards the status alone decides: Fail for DontAchieve, Success and a lit
        // button for RewardWait, and Complete for RewardComplete. Unknown values change nothing.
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
                    Success.SetActive(false);
                    Complete.SetActive(false);
                    Fail.SetActive(false);
                    SetRewardButton(false);
                    break;

                case (int)tEventRewardDatailInfo.ERewardStatus.RewardWait:
                    Fail.SetActive(false);
                    // Outside Active, a waiting reward is claimable only when attendance_cnt >=
                    // idx. Attendance 4 with idx 4 lights the button, while attendance 3 with idx
                    // 4 hides Success.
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

        // If RewardCallback is null, the click stops here without any message.
        if (cPopupReward.RewardCallback != null)
        {
            cPopupReward.RewardCallback(cRewardInfo.EType.OpenEvent, mReward.idx, (is_success) =>
                {
                    // On failure reward_status stays as it was, but the row is still redrawn and
                    // mMain is still notified.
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
