/*
 * Shows a reward popup with one tab per reward category, fills each tab's scroll list from the
 * user's reward info, and claims one or all rewards through the network protocol. Init subscribes
 * the per-second handlers and the new-date handler, points the static RewardCallback at GetReward,
 * builds every tab, selects the default one, then starts the Timer coroutine. A Menu slot's index
 * equals an EReward value, and mRewardTypes maps the same index to the cRewardInfo.EType used for
 * lookups and requests, so BuildUIScrollVieW must run before SetMenu. Keep-alive list items are
 * attached as observers and get a Notify on every whole-second tick. Claim results update
 * reward_status locally, and the lists are rebuilt afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class cPopupReward : cPopupBaseListener {
    /// <summary>
    /// Gates the Timer handlers. ResetCheck clears it while reward info is reinitialised and
    /// reloaded, and sets it again only after the rebuild callback runs, so ticks skip Notify and
    /// the button refresh in that window.
    /// </summary>
    private bool mIsTimerNotificationActive;

    /// <summary>
    /// Re-laid out after tab buttons are built, both in BuildUIMenu and at the end of Init.
    /// </summary>
    public UIGrid MenuGrid;
    /// <summary>
    /// Indexed directly by EReward values, so it needs at least 28 entries:
    /// BuildUIScrollViewJuneAttendance reads Menu[27] for JunReward. Entries whose MenuItem or
    /// ListParent is null are skipped by the loops that touch them.
    /// </summary>
    public cMenuItem[] Menu;

    /// <summary>
    /// Shows the elapsed time as hh:mm:ss and is rewritten by SetElapseTime on each tick.
    /// </summary>
    public UILabel ConnectionTime;

    /// <summary>
    /// Text is set only when SetEventTime gets a non-empty string. Every menu handler here passes
    /// null, so choosing a tab hides EventTimeParent.
    /// </summary>
    public UILabel EventTime;
    public GameObject EventTimeParent;

    /// <summary>
    /// Enabled only while the selected tab's reward type has at least one receivable reward.
    /// SetReceiveAllButton re-checks this on every tick.
    /// </summary>
    public UIButton ReceiveAllButton;

    /// <summary>
    /// Static, so it holds GetReward of whichever popup instance last ran Init.
    /// </summary>
    public static GetRewardDelegate RewardCallback = null;

    /// <summary>
    /// Values double as array indices into Menu and mRewardTypes, so changing a value moves its
    /// tab. Values 15 to 17 have no name, but BuildUIMenu still casts those slot indices to
    /// EReward.
    /// </summary>
    public enum EReward {
        OpenReward      = 0,
        KeepAlive       = 1,
        LordLevel       = 2,
        VIPLevel        = 3,
        VIPDaily        = 4,
        GrowthLordLevel = 5,
        NoblessReward   = 6,
        GrowthLordLevel2 = 7,
        JownReward       = 8,
        GosuReward       = 9,
        GrowthLordLevel3 = 10,
        HeoJeoReward     = 11,
        DreamReward      = 12,
        HwataReward      = 13,
        DreamMK2Reward   = 14,
        DreamMK3Reward   = 18,
        Struggle         = 19,
        GwanwooReward    = 20,
        ChosunPosamrangReward = 21,
        HwangyongReward  = 22,
        LightReward      = 23,
        LightReward2     = 24,
        MayReward        = 25,
        YeopoReward      = 26,
        JunReward        = 27,
    }


    /// <summary>
    /// Serialized so each tab can be set up in the inspector. IsSeasonEvent decides whether
    /// SetMenuButton calls SetMenuEvent or SetMenu on the tab button.
    /// </summary>
    [Serializable]
    public struct cMenuItem {
        public cUIRewardMenuItem MenuItem;
        public GameObject ListParent;
        public UIDraggablePanel2 ScrollView;
        public bool IsSeasonEvent;
    }

    /// <summary>
    /// Index of the selected tab, written only by SetMenu. KeepAliveNotification and
    /// OnReceiveAllButton use it to pick the type from mRewardTypes.
    /// </summary>
    private int mCurrentMenu;
    /// <summary>
    /// Same length as Menu and reallocated on every BuildUIScrollVieW call. Each builder writes its
    /// own slot, and slots no builder wrote keep the enum's zero value.
    /// </summary>
    private cRewardInfo.EType[] mRewardTypes;

    /// <summary>
    /// Observer list for keep-alive list items. It is cleared at the start of each list rebuild and
    /// refilled by BuildUIScrollViewKeepAlive.
    /// </summary>
    private cSubject mSubject = new cSubject();

    public void AddObserver(IObserver observer)
    {
        mSubject.Attach(observer);
    }

    public void RemoveObserver(IObserver observer)
    {
        mSubject.Deatch(observer);
    }

    /// <summary>
    /// Forwards the parameter to every attached observer. KeepAliveNotification always passes null.
    /// </summary>
    public void Notify(cSubjectParam param)
    {
        mSubject.Notify(param);
    }

    public void ClearObserver()
    {
        mSubject.Clear();
    }


    /// <summary>
    /// Multicast event fired by Timer at most once per whole second. Init adds SetElapseTime and
    /// KeepAliveNotification to it.
    /// </summary>
    private delegate void EventDelegate();

    private event EventDelegate TimerNotificationEvent;

    public delegate void RewardResultDelegate(bool is_success);
    /// <summary>
    /// Matches GetReward: param is sent as the reward's invoice index, and the callback reports
    /// whether the request finished successfully.
    /// </summary>
    public delegate void GetRewardDelegate(cRewardInfo.EType type, int param, RewardResultDelegate success_callback);

    /// <summary>
    /// BuildUI must come before SetMenu, because SetMenu reads mRewardTypes, which
    /// BuildUIScrollVieW allocates. The coroutine starts after the build, so the first tick sees
    /// filled lists. Each call adds both timer handlers again, so a second Init would make every
    /// tick run them twice.
    /// </summary>
    public void Init(int default_menu) {
        TimerNotificationEvent += SetElapseTime;
        TimerNotificationEvent += KeepAliveNotification;

        // Removed again in OnDestroy, so the singleton stops calling ResetCheck on this popup once
        // it is destroyed.
        cNewDateCheckManager.Instance.NewDateEvent += ResetCheck;

        RewardCallback = GetReward;

        // Set before the coroutine starts, so the first qualifying tick already runs its handlers.
        mIsTimerNotificationActive = true;

        BuildUI();
        SetMenu(default_menu);

        GetComponent<Animation>().Play("popup_reward_system");
        StartCoroutine(Timer());

        MenuGrid.Reposition();
    }

    /// <summary>
    /// The screen is locked until the WaitFrameDrop callback runs, and only then are the lock
    /// released and CreateFinished called.
    /// </summary>
    public override void Start() {
        base.Start();

        ScreenLock.Instance.LockWithoutImg();

        LocalDefine.WaitFrameDrop(() => {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    /// <summary>
    /// The Timer coroutine stops with the component, but the manager's event is a separate
    /// subscription and has to be removed by hand.
    /// </summary>
    public override void OnDestroy() {
        base.OnDestroy();

        cNewDateCheckManager.Instance.NewDateEvent -= ResetCheck;
    }

    /// <summary>
    /// Adds nothing to the base behaviour, so any enter-animation change belongs in the base class.
    /// </summary>
    public override void PlayEnterAnimation(LocalDefine.ICreateListenerDelegate callback = null) {
        base.PlayEnterAnimation(callback);
    }

    #region UI functions

    /// <summary>
    /// Rebuilds from the current RewardInfo and is also used by ResetCheck and Reset. It does not
    /// call SetMenu, so the selected tab and the receive-all state are left as they were.
    /// </summary>
    private void BuildUI() {
        BuildUIInfo();
        BuildUIMenu();
        BuildUIScrollVieW();
    }

    /// <summary>
    /// Writes the elapsed-time label once, so it is filled before the first timer tick.
    /// </summary>
    private void BuildUIInfo() {
        SetElapseTime();
    }

    /// <summary>
    /// Slot index i doubles as the EReward passed to BuildUI. For example, slot 3 builds the
    /// VIPLevel button, and slot 15 gets an unnamed enum value.
    /// </summary>
    private void BuildUIMenu() {
        for (int i = 0; i < Menu.Length; ++i) {
            if (Menu[i].MenuItem != null) {
                Menu[i].MenuItem.BuildUI((EReward)i);
            }
        }
        MenuGrid.Reposition();
    }

    /// <summary>
    /// The array is recreated here, so every rebuild starts from zeroed type slots.
    /// BuildUIScrollViewOpenReward must stay first, because it clears the observers that
    /// BuildUIScrollViewKeepAlive then adds again.
    /// </summary>
    private void BuildUIScrollVieW() {
        mRewardTypes = new cRewardInfo.EType[Menu.Length];

        BuildUIScrollViewOpenReward();
        BuildUIScrollViewKeepAlive();
        BuildUIScrollViewLordLevel();
        BuildUIScrollViewVipLevel();
        BuildUIScrollViewVipDaily();
        BuildUIScrollViewGrowthLordLevel();
        BuildUIScrollViewGrowthLordLevel2();
        BuildUIScrollViewGrowthLordLevel3();
        BuildUIScrollViewMayAttendance();
        BuildUIScrollViewYeopoAttendance();
        BuildUIScrollViewJuneAttendance();
    }

    private void BuildUIScrollViewOpenReward() {
        // Drops observers from the previous build, so items from old lists stop receiving Notify
        // before new keep-alive items are attached.
        ClearObserver();

        BuildSeasonRewardScrollView<cUIOpenRewardListItem>(cRewardInfo.EType.OpenEvent, EReward.OpenReward);
  
    }

    /// <summary>
    /// A null reward_list hides the scroll view, but the type slot is still written, so SetMenu and
    /// the receive-all button can look the type up. Sort runs before Init, so the index passed to
    /// the fill callback refers to the sorted order. With 7 rewards, Init(7, ...) fills items 0 to
    /// 6 from reward_list[0] to reward_list[6].
    /// </summary>
    private void BuildUIScrollViewKeepAlive() {
        cRewardInfo reward_info = GlobalData.Instance.UserInfo.RewardInfo;
        tEventRewardDatailInfo keep_alive_detail_info = reward_info.GetDetailInfo(cRewardInfo.EType.KeepAlive);
        if (keep_alive_detail_info.reward_list != null) {
            keep_alive_detail_info.Sort();

            Menu[(int)EReward.KeepAlive].ScrollView.gameObject.SetActive(true);
            // Init returns the created list items, which are then walked to attach each one as an
            // observer.
            List<UIListItem> item_list = Menu[(int)EReward.KeepAlive].ScrollView.Init(keep_alive_detail_info.reward_list.Count, (item, index) => {
                cUIKeepAliveRewardListItem ka_item = item.Target.GetComponent<cUIKeepAliveRewardListItem>();
                ka_item.SetData(this, keep_alive_detail_info.reward_list[index]);
            });

            // Resets the list to its start position after each rebuild.
            Menu[(int)EReward.KeepAlive].ScrollView.ScrollRatio = 0.0f;

            for (int i = 0; i < item_list.Count; ++i) {
                cUIKeepAliveRewardListItem ka_item = item_list[i].Target.GetComponent<cUIKeepAliveRewardListItem>();

                // Keep-alive items are the only list items attached, so they are the only ones
                // reached by the per-second Notify.
                AddObserver(ka_item);
            }
        } else {
            Menu[(int)EReward.KeepAlive].ScrollView.gameObject.SetActive(false);
        }

        mRewardTypes[(int)EReward.KeepAlive] = cRewardInfo.EType.KeepAlive;
    }

    /// <summary>
    /// Same build pattern as the keep-alive tab but with no observers: sort, fill each item with
    /// its reward, reset the scroll position, and record the type. A null list hides the view.
    /// </summary>
    private void BuildUIScrollViewLordLevel() {
        cRewardInfo reward_info = GlobalData.Instance.UserInfo.RewardInfo;
        tEventRewardDatailInfo lord_level_detail_info = reward_info.GetDetailInfo(cRewardInfo.EType.LordLevel);
        if (lord_level_detail_info.reward_list != null) {
            lord_level_detail_info.Sort();

            Menu[(int)EReward.LordLevel].ScrollView.gameObject.SetActive(true);
            Menu[(int)EReward.LordLevel].ScrollView.Init(lord_level_detail_info.reward_list.Count, (item, index) => {
                cUILordLevelRewardListItem ll_item = item.Target.GetComponent<cUILordLevelRewardListItem>();
                ll_item.SetData(this, lord_level_detail_info.reward_list[index]);
            });

            Menu[(int)EReward.LordLevel].ScrollView.ScrollRatio = 0.0f;
        } else {
            Menu[(int)EReward.LordLevel].ScrollView.gameObject.SetActive(false);
        }

        mRewardTypes[(int)EReward.LordLevel] = cRewardInfo.EType.LordLevel;
    }

    /// <summary>
    /// Same pattern, using the VipLevel reward info for the VIPLevel tab.
    /// </summary>
    private void BuildUIScrollViewVipLevel() {
        cRewardInfo reward_info = GlobalData.Instance.UserInfo.RewardInfo;
        tEventRewardDatailInfo vip_level_detail_info = reward_info.GetDetailInfo(cRewardInfo.EType.VipLevel);
        if (vip_level_detail_info.reward_list != null) {
            vip_level_detail_info.Sort();

            Menu[(int)EReward.VIPLevel].ScrollView.gameObject.SetActive(true);
            Menu[(int)EReward.VIPLevel].ScrollView.Init(vip_level_detail_info.reward_list.Count, (item, index) => {
                cUIVipLevelRewardListItem vl_item = item.Target.GetComponent<cUIVipLevelRewardListItem>();
                vl_item.SetData(this, vip_level_detail_info.reward_list[index]);
            });

            Menu[(int)EReward.VIPLevel].ScrollView.ScrollRatio = 0.0f;
        } else {
            Menu[(int)EReward.VIPLevel].ScrollView.gameObject.SetActive(false);
        }

        mRewardTypes[(int)EReward.VIPLevel] = cRewardInfo.EType.VipLevel;
    }

    /// <summary>
    /// Same pattern, using the VipDaily reward info for the VIPDaily tab.
    /// </summary>
    private void BuildUIScrollViewVipDaily() {
        cRewardInfo reward_info = GlobalData.Instance.UserInfo.RewardInfo;
        tEventRewardDatailInfo vip_daily_detail_info = reward_info.GetDetailInfo(cRewardInfo.EType.VipDaily);
        if (vip_daily_detail_info.reward_list != null) {
            vip_daily_detail_info.Sort();

            Menu[(int)EReward.VIPDaily].ScrollView.gameObject.SetActive(true);
            Menu[(int)EReward.VIPDaily].ScrollView.Init(vip_daily_detail_info.reward_list.Count, (item, index) => {
                cUIVipDailyRewardListItem vd_item = item.Target.GetComponent<cUIVipDailyRewardListItem>();
                vd_item.SetData(this, vip_daily_detail_info.reward_list[index]);
            });

            Menu[(int)EReward.VIPDaily].ScrollView.ScrollRatio = 0.0f;
        } else {
            Menu[(int)EReward.VIPDaily].ScrollView.gameObject.SetActive(false);
        }

        mRewardTypes[(int)EReward.VIPDaily] = cRewardInfo.EType.VipDaily;
    }

    /// <summary>
    /// The three growth tabs share cUIGrowthLordLevelRewardListItem, so each one passes its own
    /// EType to SetData so the item knows which growth list it belongs to.
    /// </summary>
    private void BuildUIScrollViewGrowthLordLevel() {
        cRewardInfo reward_info = GlobalData.Instance.UserInfo.RewardInfo;
        tEventRewardDatailInfo lord_level_detail_info = reward_info.GetDetailInfo(cRewardInfo.EType.GrowthLordLevel);
        if (lord_level_detail_info.reward_list != null) {
            lord_level_detail_info.Sort();

            Menu[(int)EReward.GrowthLordLevel].ScrollView.gameObject.SetActive(true);
            Menu[(int)EReward.GrowthLordLevel].ScrollView.Init(lord_level_detail_info.reward_list.Count, (item, index) => {
                cUIGrowthLordLevelRewardListItem ll_item = item.Target.GetComponent<cUIGrowthLordLevelRewardListItem>();
                ll_item.SetData(this, lord_level_detail_info.reward_list[index], cRewardInfo.EType.GrowthLordLevel);
            });

            Menu[(int)EReward.GrowthLordLevel].ScrollView.ScrollRatio = 0.0f;
        } else {
            Menu[(int)EReward.GrowthLordLevel].ScrollView.gameObject.SetActive(false);
        }

        mRewardTypes[(int)EReward.GrowthLordLevel] = cRewardInfo.EType.GrowthLordLevel;
    }

    /// <summary>
    /// Same as BuildUIScrollViewGrowthLordLevel, but for GrowthLordLevel2 and Menu slot 7.
    /// </summary>
    private void BuildUIScrollViewGrowthLordLevel2() {
        cRewardInfo reward_info = GlobalData.Instance.UserInfo.RewardInfo;
        tEventRewardDatailInfo lord_level_detail_info = reward_info.GetDetailInfo(cRewardInfo.EType.GrowthLordLevel2);
        if (lord_level_detail_info.reward_list != null) {
            lord_level_detail_info.Sort();

            Menu[(int)EReward.GrowthLordLevel2].ScrollView.gameObject.SetActive(true);
            Menu[(int)EReward.GrowthLordLevel2].ScrollView.Init(lord_level_detail_info.reward_list.Count, (item, index) => {
                cUIGrowthLordLevelRewardListItem ll_item = item.Target.GetComponent<cUIGrowthLordLevelRewardListItem>();
                ll_item.SetData(this, lord_level_detail_info.reward_list[index], cRewardInfo.EType.GrowthLordLevel2);
            });

            Menu[(int)EReward.GrowthLordLevel2].ScrollView.ScrollRatio = 0.0f;
        } else {
            Menu[(int)EReward.GrowthLordLevel2].ScrollView.gameObject.SetActive(false);
        }

        mRewardTypes[(int)EReward.GrowthLordLevel2] = cRewardInfo.EType.GrowthLordLevel2;
    }

    /// <summary>
    /// Same as BuildUIScrollViewGrowthLordLevel, but for GrowthLordLevel3 and Menu slot 10.
    /// </summary>
    private void BuildUIScrollViewGrowthLordLevel3() {
        cRewardInfo reward_info = GlobalData.Instance.UserInfo.RewardInfo;
        tEventRewardDatailInfo lord_level_detail_info = reward_info.GetDetailInfo(cRewardInfo.EType.GrowthLordLevel3);
        if (lord_level_detail_info.reward_list != null) {
            lord_level_detail_info.Sort();

            Menu[(int)EReward.GrowthLordLevel3].ScrollView.gameObject.SetActive(true);
            Menu[(int)EReward.GrowthLordLevel3].ScrollView.Init(lord_level_detail_info.reward_list.Count, (item, index) => {
                cUIGrowthLordLevelRewardListItem ll_item = item.Target.GetComponent<cUIGrowthLordLevelRewardListItem>();
                ll_item.SetData(this, lord_level_detail_info.reward_list[index], cRewardInfo.EType.GrowthLordLevel3);
            });

            Menu[(int)EReward.GrowthLordLevel3].ScrollView.ScrollRatio = 0.0f;
        } else {
            Menu[(int)EReward.GrowthLordLevel3].ScrollView.gameObject.SetActive(false);
        }

        mRewardTypes[(int)EReward.GrowthLordLevel3] = cRewardInfo.EType.GrowthLordLevel3;
    }

    /// <summary>
    /// Season tabs go through the generic builder, and this one uses the shared season-limit item
    /// type.
    /// </summary>
    private void BuildUIScrollViewMayAttendance()
    {

        BuildSeasonRewardScrollView<cUIRewardSeasonLimitListItem>(cRewardInfo.EType.MayAttendance, EReward.MayReward);
    }

    private void BuildUIScrollViewYeopoAttendance()
    {

        BuildSeasonRewardScrollView<cUIRewardSeasonLimitListItem>(cRewardInfo.EType.YeopoAttendance, EReward.YeopoReward);
    }

    private void BuildUIScrollViewJuneAttendance()
    {

        BuildSeasonRewardScrollView<cUIRewardSeasonLimitListItem>(cRewardInfo.EType.JunAttendance, EReward.JunReward);
    }

    /// <summary>
    /// tap is used both as the Menu index and as the mRewardTypes slot. For example, JunReward
    /// writes Menu[27] and sets mRewardTypes[27] to JunAttendance. Unlike the fixed builders,
    /// SetData also receives the info's attendance_cnt and status, so every item sees the whole
    /// event's progress along with its own reward.
    /// </summary>
    private void BuildSeasonRewardScrollView<T>(cRewardInfo.EType type, EReward tap) where T : cUIRewardListItemBase
    {
        cRewardInfo reward_info = GlobalData.Instance.UserInfo.RewardInfo;
        tEventRewardDatailInfo dream_detail_info = reward_info.GetDetailInfo(type);
        if (dream_detail_info.reward_list != null)
        {
            dream_detail_info.Sort();

            Menu[(int)tap].ScrollView.gameObject.SetActive(true);
            Menu[(int)tap].ScrollView.Init(dream_detail_info.reward_list.Count, (item, index) => {
                var cnt_item = item.Target.GetComponent<T>();
                // The lambda captures the detail info object, so each item reads attendance_cnt
                // and status from the same info that was sorted above.
                cnt_item.SetData(this, dream_detail_info.attendance_cnt, dream_detail_info.status, dream_detail_info.reward_list[index], type);
            });

            Menu[(int)tap].ScrollView.ScrollRatio = 0.0f;
        }
        else
        {
            Menu[(int)tap].ScrollView.gameObject.SetActive(false);
        }

        // Written whether or not the list exists, so tab selection can still find the type for a
        // hidden list.
        mRewardTypes[(int)tap] = type;
    }

    /// <summary>
    /// Each of the wrappers from here on only picks the item type, the reward type and the tab for
    /// BuildSeasonRewardScrollView.
    /// </summary>
    private void BuildUIScrollViewNoblessAttendance()
	{
        
        BuildSeasonRewardScrollView<cUINoblessRewardListItem>(cRewardInfo.EType.NoblessAttendance, EReward.NoblessReward);
	}

    private void BuildUIScrollViewJownAttendance()
    {

        BuildSeasonRewardScrollView<cUIJownRewardListItem>(cRewardInfo.EType.JownAttendance, EReward.JownReward);
    }

    private void BuildUIScrollViewGosuAttendance()
    {

        BuildSeasonRewardScrollView<cUIGosuRewardListItem>(cRewardInfo.EType.GosuAttendance, EReward.GosuReward);
    }

    private void BuildUIScrollViewHeoJeoAttendance()
    {

        BuildSeasonRewardScrollView<cUIHeoJeoRewardListItem>(cRewardInfo.EType.HeoJeoAttendance, EReward.HeoJeoReward);
    }

    private void BuildUIScrollViewDreamAttendance()
    {

        BuildSeasonRewardScrollView<cUIDreamRewardListItem>(cRewardInfo.EType.DreamAttendance, EReward.DreamReward);
    }
    
    private void BuildUIScrollviewHwataAttendance()
    {

        BuildSeasonRewardScrollView<cUIHwataRewardListItem>(cRewardInfo.EType.HwataAttendance, EReward.HwataReward);
    }

    private void BuildUIScrollViewDreamMK2Attendance() {
        
        BuildSeasonRewardScrollView<cUIDreamMK2RewardListItem>(cRewardInfo.EType.DreamMk2Attendance, EReward.DreamMK2Reward);
    }

    private void BuildUIScrollViewDreamMK3Attendance() {
        
        BuildSeasonRewardScrollView<cUIDreamMK3RewardListItem>(cRewardInfo.EType.DreamMk3Attendance, EReward.DreamMK3Reward);
    }

    private void BuildUIScrollViewStruggleAttendance()
    {

        BuildSeasonRewardScrollView<cUIRewardSeasonLimitListItem>(cRewardInfo.EType.StruggleAttendance, EReward.Struggle);
    }

    private void BuildUIScrollViewGwanwooAttendance()
    {

        BuildSeasonRewardScrollView<cUIRewardSeasonLimitListItem>(cRewardInfo.EType.GwanwooAttendance, EReward.GwanwooReward);
    }

    private void BuildUIScrollViewChosunPosamrangAttendance()
    {

        BuildSeasonRewardScrollView<cUIRewardSeasonLimitListItem>(cRewardInfo.EType.ChosunPosamrangAttendance, EReward.ChosunPosamrangReward);
    }

    private void BuildUIScrollViewHwangyongAttendance()
    {

        BuildSeasonRewardScrollView<cUIRewardSeasonLimitListItem>(cRewardInfo.EType.HwangyongAttendance, EReward.HwangyongReward);
    }

    private void BuildUIScrollViewLightAttendance()
    {

        BuildSeasonRewardScrollView<cUIRewardSeasonLimitListItem>(cRewardInfo.EType.LightAttendance, EReward.LightReward);
    }
    private void BuildUIScrollViewLightAttendance2()
    {

        BuildSeasonRewardScrollView<cUIRewardSeasonLimitListItem>(cRewardInfo.EType.LightAttendance2, EReward.LightReward2);
    }

    #endregion


    #region Timer

    /// <summary>
    /// Polls every half second but truncates real time to whole seconds, firing only when that
    /// number has increased. With prev_time 10, readings of 10.4 and 10.9 both truncate to 10 and
    /// are skipped, while 11.4 gives 11 and fires. The loop has no exit and ends only when the
    /// coroutine is stopped with the object.
    /// </summary>
    private IEnumerator Timer() {
        int prev_time = (int)TimeHelper.realtimeSinceStartup;

        while (true) {
            yield return new WaitForSeconds(0.5f);

            int current_time = (int)TimeHelper.realtimeSinceStartup;
            // Skips polls that land in the same whole second, so the handlers run roughly once per
            // second instead of twice.
            if (current_time <= prev_time) {
                continue;
            }

            prev_time = current_time;

            // The event is null when it has no subscribers, so it is checked before invoking.
            if (mIsTimerNotificationActive && TimerNotificationEvent != null) {
                TimerNotificationEvent();
            }
        }
    }

    #endregion

    private void SetElapseTime() {
        // Subtracting the value from GetElapsedKeepAliveTime from the current Unix time gives a
        // count of seconds.
        int nElapseTime = GameInfo.Instance.GetCurrentUnixTime() - cNewDateCheckManager.Instance.GetElapsedKeepAliveTime();
        TimeSpan ttsElapseTime = new TimeSpan(0, 0, nElapseTime);
        // Only the Hours, Minutes and Seconds components are shown, so whole days drop out. For
        // example, 3725 seconds shows 01:02:05, and 90000 seconds, which is 1 day and 1 hour,
        // shows 01:00:00.
        ConnectionTime.text = string.Format("{0:00}:{1:00}:{2:00}", ttsElapseTime.Hours, ttsElapseTime.Minutes, ttsElapseTime.Seconds);
    }

    /// <summary>
    /// Runs when the new-date event fires. Ticks are paused, the local reward info is
    /// reinitialised, and fresh data is requested. Only the completion callback rebuilds the UI and
    /// resumes ticks, so ticks stay paused until cVIPManager invokes that callback.
    /// </summary>
    private void ResetCheck() {
        mIsTimerNotificationActive = false;
       GlobalData.Instance.UserInfo.RewardInfo.Init();

       cVIPManager.Instance.GetEventRewardInfo(() => {
            BuildUI();
            mIsTimerNotificationActive = true;
       });
    }

    /// <summary>
    /// Runs on every tick. It pushes a tick to the keep-alive observers, then re-checks the
    /// receive-all button for the current tab, since rewards can become receivable over time.
    /// </summary>
    private void KeepAliveNotification() {
        Notify(null);
        SetReceiveAllButton(mRewardTypes[mCurrentMenu]);
    }

    /// <summary>
    /// Compares only the day of the month. Jan 5 against Feb 5 therefore gives false, while Jan 31
    /// against Feb 1 gives true.
    /// </summary>
    bool IsNewDay(DateTime prev, DateTime now) {
        return now.Day != prev.Day ? true : false;
    }

    /// <summary>
    /// Unity also calls a method named Reset as an editor message when the component is added or
    /// reset in the inspector.
    /// </summary>
    private void Reset() {
        BuildUI();
    }

    private void SetEventTime(string event_time_text) {
        if (string.IsNullOrEmpty(event_time_text)) {
            EventTimeParent.SetActive(false);
        } else {
            EventTimeParent.SetActive(true);
            EventTime.text = event_time_text;
        }
    }

    /// <summary>
    /// Order matters: the index is stored first, then the tab buttons and list visibility change,
    /// and finally the receive-all button is set from mRewardTypes[index]. That lookup needs
    /// BuildUIScrollVieW to have run already.
    /// </summary>
    private void SetMenu(int index) {
        mCurrentMenu = index;
        SetMenuButton(index);
        ShowScrollView(index);
        SetReceiveAllButton(mRewardTypes[index]);
    }

    /// <summary>
    /// Exactly one tab, the one at index, gets true. Season tabs use SetMenuEvent, other tabs use
    /// SetMenu, and null buttons are skipped.
    /// </summary>
    private void SetMenuButton(int index) {
        for (int i = 0; i < Menu.Length; ++i) {
            if (Menu[i].MenuItem != null) {
                if (Menu[i].IsSeasonEvent) {
                    Menu[i].MenuItem.SetMenuEvent(i == index);
                } else {
                    Menu[i].MenuItem.SetMenu(i == index);
                }
            }
        }
    }

    /// <summary>
    /// Activates only the list parent at index and deactivates every other one that is present.
    /// </summary>
    private void ShowScrollView(int index) {
        for (int i = 0; i < Menu.Length; ++i) {
            if (Menu[i].ListParent != null) {
                Menu[i].ListParent.SetActive(i == index); 
            }
        }
    }

    /// <summary>
    /// Locks the screen, replaces Protocol.OnFinish with a handler that unlocks it and reports the
    /// outcome, then queues the request. Because OnFinish is assigned rather than added to, a later
    /// request replaces this handler. On success the caller's callback gets true and a confirmation
    /// popup is shown; on failure the callback gets false and nothing else is shown.
    /// </summary>
    private void GetReward(cRewardInfo.EType type, int param, RewardResultDelegate success_callback) {
        int attendance_type = (int)type;
        int invoice_idx = param;

        ScreenLock.Instance.LockNetwork();

        Protocol.OnFinish = (is_success) => {
            ScreenLock.Instance.UnLock();

            if (is_success) {
                if (success_callback != null) {
                    success_callback.Invoke(true);
                }

                Popup.Show(DataString.Get("UI_LABEL_ACHIEVE_CONFIRM"));
            } else {
                if (success_callback != null) {
                    success_callback.Invoke(false);
                }
            }            
        };

        // ForceRetry is passed as the retry type, and the response goes to
        // ResultReceiveEventReward, which decides what is passed to next_step_callback.
        Protocol.ReceiveEventReward(attendance_type, invoice_idx, new tNetworkReceiver(this, ResultReceiveEventReward, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// Status 200 falls through to next_step_callback(1). A global error passes 0 at once, with no
    /// popup. Any other error shows the network-error popup and passes 0 only when OK is clicked.
    /// The return keeps the error cases from also reaching the final call.
    /// </summary>
    private void ResultReceiveEventReward(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
        int err = res.Status;
        switch (err) {
            case 200: break;
            default: {
                    if (res.is_global_error) {
                        next_step_callback(0);
                    } else {
                        // 서버 동기화에 실패하였을 경우.
                        if (err == 401) {
                            // The request's own JSON is read back, so the reward can be found from
                            // the attendance_type and idx that were sent.
                            JsonData json_req = JsonMapper.ToObject(res.Input);
                            int attend_type = (int)json_req["attendance_type"];
                            int idx = (int)json_req["idx"];

                            tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo((cRewardInfo.EType)attend_type);
                            // Only the first reward with a matching idx is changed, after which
                            // the loop stops.
                            for (int i = 0; i < info.reward_list.Count; ++i) {
                                if (info.reward_list[i].idx == idx) {
                                    //해킹을 시도했거나 서버 동기화에 실패하였으므로 버튼 상태를 완료로 변경.
                                    info.reward_list[i].reward_status = (int)tEventRewardDatailInfo.ERewardStatus.RewardComplete;
                                    break;
                                }
                            }
                        }

                        Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => { next_step_callback(0); };
                    }
                }
                return;
        }
        next_step_callback(1);
    }

    /// <summary>
    /// Takes a snapshot of the receivable rewards and installs a single OnFinish for the whole
    /// batch. It then queues one request per reward, for example three requests for three
    /// receivable rewards. OnFinish always reports true to update_callback, whatever the individual
    /// results were.
    /// </summary>
    private void GetRewardAll(cRewardInfo.EType type, RewardResultDelegate update_callback) {
        int attendance_type = (int)type;

        cRewardInfo reward_info = GlobalData.Instance.UserInfo.RewardInfo;
        tEventRewardDatailInfo detail_info = reward_info.GetDetailInfo(type);
        List<tEventRewardDatailInfo.tReward> reward_list = detail_info.GetCanReceiveList();

        ScreenLock.Instance.LockNetwork();

        Protocol.OnFinish = (is_success) => {
            ScreenLock.Instance.UnLock();
            if (update_callback != null) {
                update_callback.Invoke(true);
            }
        };

        for (int i = 0; i < reward_list.Count; ++i) {
            Protocol.ReceiveEventReward(attendance_type, reward_list[i].idx, new tNetworkReceiver(this, ResultReceiveAllEventReward, cNetworkManager.ERetryType.ForceRetry));
        }
    }

    /// <summary>
    /// A non-200 status still passes 1 to the next step and shows no popup, so a failed reward is
    /// simply left unmarked and the batch keeps going.
    /// </summary>
    private void ResultReceiveAllEventReward(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
        int err = res.Status;
        if (err != 200) {
            next_step_callback(1);
            return;
        }

        // The request JSON gives the type and idx, so each response marks its own reward even
        // though all responses share this handler.
        JsonData json_req = JsonMapper.ToObject(res.Input);
        
        int attend_type = (int)json_req["attendance_type"];
        int idx = (int)json_req["idx"];

        cRewardInfo reward_info = GlobalData.Instance.UserInfo.RewardInfo;
        tEventRewardDatailInfo info = reward_info.GetDetailInfo((cRewardInfo.EType)attend_type);

        tEventRewardDatailInfo.tReward reward = info.GetReward(idx);
        // An idx that is no longer in the list is skipped rather than failing the batch.
        if (reward != null) {
            reward.reward_status = (int)tEventRewardDatailInfo.ERewardStatus.RewardComplete;
        }

        next_step_callback(1);
    }

    #region Event Button Func

    private void doClose() {
        ClosePopup();
    }

    /// <summary>
    /// Each tab handler refuses to switch when its reward list is null and shows a no-event popup
    /// instead. Otherwise it clears the event-time text and calls SetMenu with that tab's EReward
    /// index.
    /// </summary>
    private void OnOpenRewardMenu() {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.OpenEvent);
        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.OpenReward);
    }

    private void OnKeepAliveRewardMenu() {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.KeepAlive);
        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.KeepAlive);
    }

    private void OnLordLevelRewardMenu() {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.LordLevel);
        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.LordLevel);
    }

    /// <summary>
    /// Falls back from ReturnAttendance to NewAttendance info, and when either has a list it
    /// selects the VIPLevel tab, index 3.
    /// </summary>
    private void OnAttendanceRewardMenu() {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.ReturnAttendance);
        if (info.reward_list == null) {
            info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.NewAttendance);
        }

        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.VIPLevel);
    }

    /// <summary>
    /// A VIP level of 0 or less is rejected before the reward list is checked. The message is
    /// formatted with 1 as the level it shows.
    /// </summary>
    private void OnVIPLevelRewardMenu() {
        if (cVIPManager.Instance.GetMyVipLevel() <= 0) {
            Popup.Show(string.Format(DataString.Get("UI_TEXT_VIP_NEED_LEVEL"), 1));
            return;
        }

        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.VipLevel);
        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.VIPLevel);
    }

    private void OnVIPDailyMenu()
    {
        if (cVIPManager.Instance.GetMyVipLevel() <= 0) {
            Popup.Show(string.Format(DataString.Get("UI_TEXT_VIP_NEED_LEVEL"), 1));
            return;
        }

        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.VipDaily);
        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.VIPDaily);
    }

    /// <summary>
    /// The growth tabs use their own no-package message keys instead of the generic no-event text.
    /// </summary>
    private void OnGrowthLordLevelRewardMenu() {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.GrowthLordLevel);
        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_GROWTH_LORD_PACKAGE"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.GrowthLordLevel);
    }

    private void OnGrowthLordLevelRewardMenu2() {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.GrowthLordLevel2);
        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_GROWTH_LORD_PACKAGE2"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.GrowthLordLevel2);
    }

    private void OnGrowthLordLevelRewardMenu3() {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.GrowthLordLevel3);
        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_GROWTH_LORD_PACKAGE3"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.GrowthLordLevel3);
    }

    private void OnNoblessRewardMenu()
    {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.NoblessAttendance);
        if (info.reward_list == null)
        {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.NoblessReward);
    }

    private void OnJownRewardMenu() {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.JownAttendance);
        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.JownReward);
    }

    private void OnGosuRewardMenu() {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.GosuAttendance);
        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.GosuReward);
    }

    private void OnHeoJeoRewardMenu() {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.HeoJeoAttendance);
        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.HeoJeoReward);
    }

    private void OnDreamRewardMenu() {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.DreamAttendance);
        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.DreamReward);
    }
    
    private void OnHwataRewardMenu() {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.HwataAttendance);
        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.HwataReward);
    }

    private void OnDreamMK2RewardMenu() {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.DreamMk2Attendance);
        if (info.reward_list==null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.DreamMK2Reward);
    }

    private void OnDreamMK3RewardMenu() {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.DreamMk3Attendance);
        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.DreamMK3Reward);
    }

    private void OnStruggleRewardMenu() {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.StruggleAttendance);
        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.Struggle);
    }

    private void OnGwanwooRewardMenu() {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.GwanwooAttendance);
        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.GwanwooReward);
    }

    private void OnChosunPosamrangRewardMenu() {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.ChosunPosamrangAttendance);
        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.ChosunPosamrangReward);
    }

    private void OnHwangyongRewardMenu() {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.HwangyongAttendance);
        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.HwangyongReward);
    }

    private void OnLightRewardMenu() {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.LightAttendance);
        if (info.reward_list == null)
        {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.LightReward);
    }
    private void OnLightRewardMenu2()
    {
        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.LightAttendance2);
        if (info.reward_list == null) {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.LightReward2);
    }

    private void OnJANRewardMenu() {
        
    }

    private void OnFEBRewardMenu() {
        
    }

    private void OnMARRewardMenu() {
        
    }

    private void OnAPRRewardMenu() {
        
    }

    private void OnMAYRewardMenu()
    {

        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.MayAttendance);
        if (info.reward_list == null)
        {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.MayReward);
    }

    private void OnJUNRewardMenu()
    {

        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.JunAttendance);
        if (info.reward_list == null)
        {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.JunReward);
    }

    private void OnJLYRewardMenu() {
        
    }

    private void OnAUGRewardMenu() {
        
    }

    private void OnSEPRewardMenu() {
        
    }

    private void OnOCTRewardMenu() {
        
    }

    private void OnNOVRewardMenu() {
        
    }

    private void OnDECRewardMenu() {
        
    }

    private void OnYeopoRewardMenu()
    {

        tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.YeopoAttendance);
        if (info.reward_list == null)
        {
            Popup.Show(DataString.Get("UI_TEXT_NO_EVENT"));
            return;
        }

        SetEventTime(null);
        SetMenu((int)EReward.YeopoReward);
    }

    /// <summary>
    /// Opens the VIP detail popup as a child of the popup event handler's object. Its two flags are
    /// false during a battle scene and true otherwise.
    /// </summary>
    private void OnVipDetail()
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_VipDetailPage");
        GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        cUIPopupVIPDetailPage popup = (cUIPopupVIPDetailPage)go.GetComponent<cUIPopupVIPDetailPage>();

        bool isBattleScene = GameInfo.isBattleScene;
         
		if(isBattleScene) {
			popup.SetData( cVIPManager.Instance.GetMyVipLevel(),false,false);
		} else {
			popup.SetData( cVIPManager.Instance.GetMyVipLevel(),true,true );
		}
    }


    /// <summary>
    /// Rebuilds the tab buttons and every list when the base listener reports a click. SetMenu is
    /// not called, so the selected tab stays, and the receive-all button is refreshed on the next
    /// tick.
    /// </summary>
    public override void popupBaseClick(cUIScrollListBase _item)
    {
        BuildUIMenu();
        BuildUIScrollVieW();
    }
    #endregion

    #region ReceiveAll Button

    /// <summary>
    /// Disables the button when the type has no receivable rewards, which also keeps GetRewardAll
    /// from being started with an empty batch through this button.
    /// </summary>
    private void SetReceiveAllButton(cRewardInfo.EType type) {
        cRewardInfo reward_info = GlobalData.Instance.UserInfo.RewardInfo;

        tEventRewardDatailInfo detail_info = reward_info.GetDetailInfo(type);
        List<tEventRewardDatailInfo.tReward> reward_list = detail_info.GetCanReceiveList();

        ReceiveAllButton.isEnabled = reward_list.Count > 0;
    }

    /// <summary>
    /// The reward type comes from the selected tab. Once the batch finishes, the lists and then the
    /// tab buttons are rebuilt from the locally updated statuses, and a confirmation popup is
    /// shown.
    /// </summary>
    private void OnReceiveAllButton() {
        GetRewardAll(mRewardTypes[mCurrentMenu], (is_success)=>{
            BuildUIScrollVieW();
            BuildUIMenu();
            Popup.Show(DataString.Get("UI_LABEL_ACHIEVE_CONFIRM"));
        });
    }
    #endregion
}
