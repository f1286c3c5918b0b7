/*
 * Shows the weekly attendance board popup for a cAttendance object. setData and
 * SetDataByTouchAttendance copy its list and fill the description. They show the new-attendance
 * and return-attendance buttons only when that reward is Active, then bind the list to the scroll
 * view and refresh each bound row. The two entry points differ only in whether the current day's
 * row may play its stamp animation. Start keeps input locked until a frame-drop wait ends, then
 * calls CreateFinished. The UI callbacks close this popup or open the daily and return reward
 * popups.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 일일출석보드 (주간)
/// </summary>
public class cAttendanceBoard : PopupBase
{
    public UIDraggablePanel2 mScrollView;

    // 출석내용
    public UILabel mLblDesc;

    public GameObject NewAttendanceButton;
    public GameObject ReturnAttendanceButton;

    // 출석항목
    private List<sAttendanceInfo> mList;
    /// <summary>
    /// Sized to mList.Count in BuildUI and filled only when the scroll view binds a row to an
    /// index, so unbound slots stay null.
    /// </summary>
    private cAttendanceListItem[] mAttendanceListItems;
    private cAttendance mMain;

    #region Build
    public void setData(cAttendance main)
    {
        mMain = main;
        mList = mMain.mList;

        // BuildUI must run first because it allocates the row array that the scroll view callback
        // writes into.
        BuildUI();

        MakeAttendanceScrollView();

        // true lets the row for today play its stamp animation.
        SetAttendanceItem(true);
    }

    public void SetDataByTouchAttendance(cAttendance main)
    {
        mMain = main;
        mList = mMain.mList;

        BuildUI();

        MakeAttendanceScrollView();

        // false makes every row show its final cleared state with no animation.
        SetAttendanceItem(false);
    }

    public override void Start()
    {
        base.Start();
        ScreenLock.Instance.LockWithoutImg();

        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    // UI 구성
    void BuildUI()
    {
        // The attendance count replaces the <>COUNT<> placeholder in the localized text.
        mLblDesc.text = DataString.Get("UI_LABEL_ATTENDANCE_DESC", "<>COUNT<>", mMain.mAttendanceCount);
        mAttendanceListItems = new cAttendanceListItem[mList.Count];

        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.NewAttendance);
        bool is_new = info.status == cRewardInfo.EStatus.Active;
        NewAttendanceButton.SetActive(is_new);

        tEventRewardDatailInfo returninfo = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.ReturnAttendance);
        bool is_return = returninfo.status == cRewardInfo.EStatus.Active;
        ReturnAttendanceButton.SetActive(is_return);
    }

    void MakeAttendanceScrollView()
    {
        // The callback runs for each row the scroll view binds; it fills the row from mList at the
        // same index and records it for SetAttendanceItem.
        mScrollView.Init(mAttendanceListItems.Length, (UIListItem item, int index) =>
        {
            cAttendanceListItem render_item = item.Target.GetComponent<cAttendanceListItem>();

            render_item.setData(mMain, mList[index]);

            mAttendanceListItems[index] = render_item;
        });
        // A ratio of 0 places the scroll view at its start.
        mScrollView.ScrollRatio = 0f;
    }

    // 출석효과
    void SetAttendanceItem(bool is_first)
    {
        for (int i = 0; i < mAttendanceListItems.Length; ++i)
        {
            // Slots the scroll view has not bound yet are skipped.
            if (mAttendanceListItems[i] == null) continue;

            mAttendanceListItems[i].updateData(is_first);
        }
    }
    #endregion

    #region UI Callback
    public void doClose()
    {
        ClosePopup();
    }

    public void doShowNewAttendance()
    {
        GameObject oPopup = LocalDefine.GetPopupPrefab("Popup_Attendance_Daily");
        GameObject pp = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, oPopup);

        cAttendanceDaily attendanceDaily = pp.GetComponent<cAttendanceDaily>();
        attendanceDaily.SetData();
    }


    /// <summary>
    /// Nothing is called on the created popup, unlike doShowNewAttendance which calls SetData.
    /// </summary>
    void OnReturnAttendance()
    {
        GameObject oPopup = LocalDefine.GetPopupPrefab("Popup_Attendance_Return");
        GameObject pp = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, oPopup);
    }
    #endregion
}
