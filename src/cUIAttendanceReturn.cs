/*
 * Shows the return-attendance reward popup in the same way as the daily one, building itself in
 * Start from the ReturnAttendance reward info. It adds one cUIAttendanceReturnItem per non-null
 * reward, sorted by index, and closes itself when the info or its list is missing. The message
 * label shows the last achieved reward index.
 */
using UnityEngine;

public class cUIAttendanceReturn : PopupBase
{
    public UIGrid mGrid;
    public GameObject mPrefab;
    public UILabel mLblMessage;

    public override void Start()
    {
        base.Start();
        BuildUI();
    }

    void BuildUI()
    {
        cRewardInfo rewardInfo = GlobalData.Instance.UserInfo.RewardInfo;
        cRewardInfo.EType rewardtype = cRewardInfo.EType.ReturnAttendance;
        tEventRewardDatailInfo info = rewardInfo.GetDetailInfo(rewardtype);
        if (info == null || info.reward_list == null)
        {
            ClosePopup();
            return;
        }
        // Sorting first makes the slots appear in index order in the grid.
        info.SortByIndex();

        for( int i = 0; i < info.reward_list.Count; ++i )
        {
            if(info.reward_list[i] == null)  continue;

            GameObject slotPrefeb = NGUITools.AddChild(mGrid.gameObject, mPrefab);
            cUIAttendanceReturnItem slot = slotPrefeb.GetComponent<cUIAttendanceReturnItem>();
            slot.SetData(info.reward_list[i]);
        }
        // The grid is laid out once, after all slots have been added.
        mGrid.Reposition();
        if (mLblMessage != null)
        {
            int lastindex = info.GetLastAchieveRewardIndex();
            // The last achieved index replaces <>COUNT<> in the same localized text that the daily
            // popup uses.
            mLblMessage.text = DataString.Get("UI_LABEL_ATTENDANCE_DESC", "<>COUNT<>", lastindex);
        }
    }

    private void doClose()
    {
        ClosePopup();
    }
}
