/*
 * Fills a grid popup with one cAttendanceDailyItem per non-null NewAttendance reward, sorted by
 * index. SetData closes the popup instead when the reward info or its list is missing. It then
 * lays out the grid and writes the last achieved reward index into the message.
 */
using UnityEngine;

public class cAttendanceDaily : PopupBase {

    public UIGrid   mGrid;
    public GameObject mPrefab;
    public UILabel mLblMessage;


    public void SetData()
    {
        cRewardInfo rewardInfo = GlobalData.Instance.UserInfo.RewardInfo;
        cRewardInfo.EType rewardtype = cRewardInfo.EType.NewAttendance;
        tEventRewardDatailInfo info = rewardInfo.GetDetailInfo( rewardtype );
        if( info == null || info.reward_list == null )
        {
            ClosePopup();
            return;
        }
        // Sorting first makes the slots appear in index order, because the grid receives them in
        // the order they are added.
        info.SortByIndex();

        for (int i = 0; i < info.reward_list.Count; ++i)
        {
            if(info.reward_list[i] == null)  continue;

            GameObject slotPrefeb   = NGUITools.AddChild(mGrid.gameObject, mPrefab );
            cAttendanceDailyItem slot   = slotPrefeb.GetComponent<cAttendanceDailyItem>();
            slot.SetData( info.reward_list[i] );
        }
        // The grid is repositioned once, after all slots exist.
        mGrid.Reposition();
        if( mLblMessage != null )
        {
            int lastindex = info.GetLastAchieveRewardIndex();
            mLblMessage.text = DataString.Get("UI_LABEL_ATTENDANCE_DESC", "<>COUNT<>", lastindex );
        }
    }


    private void doClose()
    {
        ClosePopup();
    }
}
