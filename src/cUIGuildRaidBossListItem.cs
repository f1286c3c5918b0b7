/*
 * Shows one raid boss row, which is either the guild's own boss or another raid, chosen by the
 * runtime type of the data given to SetData. SetData fills the name, background and level limits,
 * then a status-driven method switches panels. For guild bosses it also records a summon cooldown
 * baseline, which Update counts down every frame, redrawing the panels when it reaches zero. The
 * join and summon handlers check the level and weekday-time rules, store a cRaidBossInfo in
 * GlobalData.Instance.RaidInfo.CurrentRaid, then load a lobby scene or open the summon popup.
 */
using UnityEngine;

public class cUIGuildRaidBossListItem : cUIScrollListBase {
    public GameObject GuildBossUIBase;
    public GameObject OtherBossUIBase;
    public UILabel Name;
    public UILabel NeedLevel;
    public UISprite BG;

    //for enemy
    public GameObject JoinObj;  //enemy join버튼

    //for guildBoss
    public GameObject SummonObj;    
    public GameObject SummonRemainObj;
    public UILabel Summon_RemainTime;
    public UISlider Boss_HP;
    public UILabel HP_Text;
    public GameObject NeedLevelParent;
	public GameObject InActive;

    public GameObject EventBoss;

    public GameObject DontSummonButton;

    public GameObject LimitLevelParent;
    public UILabel LimitLevel;

    public UILabel RemainTime;

    /// <summary>
    /// Unity colors use 0 to 1 channels, so each 0-255 component is divided by 255; these tint
    /// RemainTime by outcome.
    /// </summary>
    static Color STATUS_BATTLE_TEXT_COLOR = new Color(174f / 255.0f, 247f / 255.0f, 46.0f / 255.0f);
    static Color STATUS_SUCCESS_TEXT_COLOR = new Color(47f / 255.0f, 246.0f / 255.0f, 253.0f / 255.0f);
    static Color STATUS_FAIL_TEXT_COLOR = new Color(253.0f / 255.0f, 37.0f / 255.0f, 48.0f / 255.0f);

    /// <summary>
    /// Every handler and Update branch on this object's runtime type; a type matching neither raid
    /// class leaves the labels untouched and Update idle.
    /// </summary>
    cRaidBossListBase mData;
    /// <summary>
    /// Viewer's grade, captured in SetDataByGuildBoss and reused when the cooldown ends and the
    /// panels are redrawn.
    /// </summary>
    bool IsMaster;
    bool IsElder;
    public cUIGuildRaidBossListItem() {}

	public void SetData(cRaidBossListBase data)
    {
        mData = data;
        if (data is cGuildRaidBossListAllInfo)
        {
            SetDataByGuildBoss(data as cGuildRaidBossListAllInfo);
        }
        else if (data is cOtherRaidBossListAllInfo)
        {
            SetDataByOtherBoss(data as cOtherRaidBossListAllInfo);
        }
    }

    public void SetDataByOtherBoss(cOtherRaidBossListAllInfo data)
    {
        DataFormHero boss_info = GameData.Instance.mHugeBoss.GetHero(data.boss_info_no);
        
        Name.text = LocalDefine.GetConcatString("Lv", data.boss_level, " ", boss_info.mRealName); 
		BG.spriteName = boss_info.face; 
              
        UpdateUIByOtherBoss(data.status);
        SetLimitLevel(data);
    }

    public void SetDataByGuildBoss(cGuildRaidBossListAllInfo data)
    {
		DataFormHero boss_info = GameData.Instance.mHugeBoss.GetHero(data.boss_info_no);
        
        Name.text = LocalDefine.GetConcatString("Lv", data.boss_level, " ", boss_info.mRealName);
        NeedLevel.text = DataString.Get("UI_GUILD_RAID_BOSS_NEED_LEVEL", "<>LEVEL<>", data.need_guild_level);
        DataFormHero data_by_avaid = cDataUtil.GetDataFormHero(data.boss_info_no);
        // Guild boss backgrounds are built from the hero's avaid value, while other raids use the
        // face sprite name directly.
        BG.spriteName = LocalDefine.GetConcatString("cs_guild_raid_", data_by_avaid.avaid);

        IsMaster = GlobalData.Instance.GuildDataInfo.MyGuildInfo.GetGrade() == EGuildGrade.Master;
        IsElder = GlobalData.Instance.GuildDataInfo.MyGuildInfo.GetGrade() == EGuildGrade.Elder;
        
        UpdateUIByGuildBoss(data.status);

        // Cooldown baseline: the server's left_callable_sec counts from this local time, and
        // GetRemainTime subtracts the time elapsed since.
        mCurrentTime = GameInfo.Instance.GetCurrentUnixTime();
        mUpdateTime = data.left_callable_sec;
        SetLimitLevel(data);
    }

    /// <summary>
    /// Zero means no bound. Start 30 and end 50 give "Lv30 ~ 50" plus UI_TEXT_JOIN. Start 30 and
    /// end 0 give "Lv30 " plus UI_TEXT_MORE_JOIN. Start 0 and end 50 give "Lv50 " plus
    /// UI_TEXT_BELOW_JOIN, and both 0 hide the label.
    /// </summary>
    void SetLimitLevel(cRaidBossListBase data)
    {
        if (data.start_level > 0)
        {
            LimitLevelParent.SetActive(true);
            if (data.end_level > 0)
            {
                LimitLevel.text = LocalDefine.GetConcatString("Lv", data.start_level, " ~ ", data.end_level, DataString.Get("UI_TEXT_JOIN"));
            }
            else
            {
                LimitLevel.text = LocalDefine.GetConcatString("Lv", data.start_level, " ", DataString.Get("UI_TEXT_MORE_JOIN"));
            }
            
        }
        else if (data.end_level > 0)
        {
            LimitLevelParent.SetActive(true);
            LimitLevel.text = LocalDefine.GetConcatString("Lv", data.end_level, " ", DataString.Get("UI_TEXT_BELOW_JOIN"));
        }
        else {
            LimitLevelParent.SetActive(false);
        }
    }

    void Update()
    {
        if (mData is cGuildRaidBossListAllInfo)
        {
            UpdateByGuildBoss();
        }
        else if (mData is cOtherRaidBossListAllInfo)
        {
            UpdateByOtherBoss();
        }
    }

    /// <summary>
    /// The countdown runs only while left_callable_sec is nonzero, and the remaining-time label
    /// only while status is 1.
    /// </summary>
    void UpdateByGuildBoss()
    {
        cGuildRaidBossListAllInfo data = mData as cGuildRaidBossListAllInfo;
        if (data.left_callable_sec != 0) {
            UpdateGuildBossSummonRemainTime();
        }
        
        if (data.status == 1) {
            UpdateRemainTime();
        }
    }

    void UpdateRemainTime()
    {
        int start_dt = mData.start_dt;
        int end_dt = mData.end_dt;
        int status = mData.status;


        string status_text = GetStatusText(status, start_dt, end_dt);
        RemainTime.text = status_text;
    }

    /// <summary>
    /// Statuses 7 and 17 get the close-and-success text. Status 9, or an end_dt already passed,
    /// gets the close-and-failed text. Otherwise the time left is shown: end_dt 10000 at time 9400
    /// formats 600 seconds.
    /// </summary>
    string GetStatusText(int status, int start_dt, int end_dt)
    {
        string raidStatusText;
        int current_unix_time = GameInfo.Instance.GetCurrentUnixTime();

        if (status == 7 || status == 17)
        {
            raidStatusText = string.Format("{0} {1}", DataString.Get("UI_FRIEND_RAID_STATUS_CLOSE"), DataString.Get("UI_FRIEND_RAID_STATUS_SUCCESS"));
            RemainTime.color = STATUS_SUCCESS_TEXT_COLOR;
        }
        else if (status == 9)
        {
            raidStatusText = string.Format("{0} {1}", DataString.Get("UI_FRIEND_RAID_STATUS_CLOSE"), DataString.Get("UI_FRIEND_RAID_STATUS_FAILED"));
            RemainTime.color = STATUS_FAIL_TEXT_COLOR;
        }
        else if (end_dt - current_unix_time > 0)
        {
            raidStatusText = string.Format("{0} {1}", DataString.Get("UI_FRIEND_RAID_STATUS_REMAIN", "<>REMAIN<>", Util.GetRemainTime(end_dt - current_unix_time)), DataString.Get("UI_TEXT_REMAIN_WORD"));
            RemainTime.color = STATUS_BATTLE_TEXT_COLOR;
        }
        else
        {
            raidStatusText = string.Format("{0} {1}", DataString.Get("UI_FRIEND_RAID_STATUS_CLOSE"), DataString.Get("UI_FRIEND_RAID_STATUS_FAILED"));
            RemainTime.color = STATUS_FAIL_TEXT_COLOR;
        }

        return raidStatusText;
    }

    void UpdateByOtherBoss()
    {
    }

    /// <summary>
    /// Other raids switch to the other panel, and EventBoss shows when boss_appear_zone is 0.
    /// Statuses other than 0 and 1 leave the HP bar and join button as they were.
    /// </summary>
    void UpdateUIByOtherBoss(int _status)
    {
        cOtherRaidBossListAllInfo data = mData as cOtherRaidBossListAllInfo;
        GuildBossUIBase.SetActive(false);
        OtherBossUIBase.SetActive(true);

        EventBoss.SetActive(data.boss_appear_zone == 0);

        switch (_status)
        {
            case 0: //아직 활동 전        --------------------------------------
                Boss_HP.gameObject.SetActive(false);
                JoinObj.SetActive(false);
                break;
            case 1: //활동 중            -------------------------------------
                Boss_HP.gameObject.SetActive(true);
                Boss_HP.value = cRaidBossListBase.GetBossHpPer(data.boss_current_hp, data.boss_max_hp);
                HP_Text.text = LocalDefine.GetConcatString(data.boss_current_hp, "/", data.boss_max_hp);
                JoinObj.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// At status 0, a master or elder sees one of three cases in priority order. A running cooldown
    /// shows the countdown; otherwise a guild level at or above need_guild_level shows the summon
    /// button; otherwise the level requirement shows. Other members at status 0 see the inactive
    /// view with DontSummonButton, and status 1 shows HP and join to everyone.
    /// </summary>
    void UpdateUIByGuildBoss(int _status)
    {
        cGuildRaidBossListAllInfo data = mData as cGuildRaidBossListAllInfo;

        GuildBossUIBase.SetActive(true);
        OtherBossUIBase.SetActive(false);
       

        switch (_status)
        {
            case 0: //아직 활동 전        --------------------------------------
                if (IsMaster || IsElder)
                {
                    DontSummonButton.SetActive(false);
                    if (data.left_callable_sec != 0)
                    {
                        Boss_HP.gameObject.SetActive(false);
                        JoinObj.SetActive(false);
                        SummonObj.SetActive(false);
                        SummonRemainObj.SetActive(true);
                        // Raw seconds show only until Update rewrites the label as mm:ss.
                        Summon_RemainTime.text = data.left_callable_sec.ToString();
						InActive.SetActive(true);
                        NeedLevelParent.SetActive(false);
                    }
                    else if (GlobalData.Instance.GuildDataInfo.MyGuildInfo.level >= data.need_guild_level)
                    {
                        Boss_HP.gameObject.SetActive(false);
                        JoinObj.SetActive(false);
                        SummonObj.SetActive(true);
                        SummonRemainObj.SetActive(false);
                        InActive.SetActive(false);
                        NeedLevelParent.SetActive(false);
                    }
                    else
                    {
                        Boss_HP.gameObject.SetActive(false);
                        JoinObj.SetActive(false);
                        SummonObj.SetActive(false);
                        SummonRemainObj.SetActive(false);
                        InActive.SetActive(true);
                        NeedLevelParent.SetActive(true);
                    }
                }
                else
                {
					Boss_HP.gameObject.SetActive(false);
					JoinObj.SetActive(false);
					SummonObj.SetActive(false);
					SummonRemainObj.SetActive(false);
					InActive.SetActive(true);
					NeedLevelParent.SetActive(true);
                    DontSummonButton.SetActive(true);
                }
                break;
            case 1: //활동 중            -------------------------------------
                Boss_HP.gameObject.SetActive(true);
                Boss_HP.value = cRaidBossListBase.GetBossHpPer(mData.boss_current_hp, mData.boss_max_hp);
                HP_Text.text = mData.boss_current_hp + "/" + mData.boss_max_hp;
                JoinObj.SetActive(true);
                SummonObj.SetActive(false);
                SummonRemainObj.SetActive(false);
                InActive.SetActive(false);
                NeedLevelParent.SetActive(false);
                DontSummonButton.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// mCurrentTime and mUpdateTime are set in SetDataByGuildBoss; mLastTime remembers the last
    /// second drawn, so the label is rewritten only when it changes.
    /// </summary>
    int mCurrentTime;
    int mUpdateTime;
    int mLastTime;
    void UpdateGuildBossSummonRemainTime()
    {
        cGuildRaidBossListAllInfo data = mData as cGuildRaidBossListAllInfo;

        int remain_time = GetRemainTime();
        // 125 seconds left gives min 2 and sec 5, drawn as "02:05".
        int min = remain_time / 60;
        int sec = remain_time % 60;

        if (mLastTime != remain_time)
        {
            mLastTime = remain_time;
            Summon_RemainTime.text = min.ToString("00") + ":" + sec.ToString("00");
        }

        // At zero the shared data's left_callable_sec is cleared, which stops UpdateByGuildBoss
        // from calling this again and lets the status 0 panel switch to the summon or level view.
        if (remain_time == 0) {
            data.left_callable_sec = 0;
            UpdateUIByGuildBoss(mData.status);
        }
    }

    int GetRemainTime()
    {
        // Remaining cooldown, floored at 0: with mUpdateTime 300 set at time 1000, it returns 180
        // at time 1120 and 0 from 1300 on.
        return Mathf.Max(0, mUpdateTime - (GameInfo.Instance.GetCurrentUnixTime() - mCurrentTime));
    }

    void doJoinRaid()
    {
        if (IsPossibleJoin() == false)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_CONDITION_LIMIT_DESC"));
            return;
        }

        if (mData is cGuildRaidBossListAllInfo)
        {
            JoinGuildRaid();
        }
        else if (mData is cOtherRaidBossListAllInfo)
        {
            JoinOtherRaid();
        }
    }

    /// <summary>
    /// start_level is a minimum, so 0 admits everyone, and end_level limits only when above 0. With
    /// start 30 and end 50, levels 25 and 55 fail and 40 passes.
    /// </summary>
    bool IsPossibleJoin()
    {
        int user_lv = GlobalData.Instance.UserInfo.LordInfo.Level;
        if (user_lv < mData.start_level)
        {
            return false;
        }
        else if (mData.end_level > 0 && user_lv > mData.end_level)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// CurrentRaid is written before the lobby scene loads, so the raid is handed over through
    /// GlobalData. Other raids carry only the sequence number, while guild raids also carry the
    /// boss and the needed guild points.
    /// </summary>
    void JoinOtherRaid()
    {
        cOtherRaidBossListAllInfo boss_info = mData as cOtherRaidBossListAllInfo;
        cRaidBossInfo info = new cRaidBossInfo();
        info.raid_boss_seq = boss_info.raid_boss_seq; 
        GlobalData.Instance.RaidInfo.CurrentRaid = info;
        SceneChanger.LoadLevel("GlobalRaidTeamLobby");
    }

    void JoinGuildRaid()
    {
        cGuildRaidBossListAllInfo boss_info = mData as cGuildRaidBossListAllInfo;
        cRaidBossInfo info = new cRaidBossInfo();
        info.raid_boss_seq = boss_info.raid_boss_seq;
        info.boss_info_no = boss_info.boss_info_no;
        info.need_point = boss_info.need_guild_point;
        GlobalData.Instance.RaidInfo.CurrentRaid = info;
        SceneChanger.LoadLevel("GuildRaidTeamLobby");
    }   

    /// <summary>
    /// Refused inside the blocked weekly window. Otherwise CurrentRaid is filled, boss_level
    /// included, and the summon popup is created under the popup event handler and given the row
    /// data.
    /// </summary>
    void doSummonGuildRaid()
    {
        if (IsPossibleSummonGuildRaid() == false)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_RAID_IMPOSSIBLE_SUMMON_TIME"));
            return;
        }

        cGuildRaidBossListAllInfo data = mData as cGuildRaidBossListAllInfo;

        cRaidBossInfo info = new cRaidBossInfo();
        info.raid_boss_seq = data.raid_boss_seq;
        info.boss_info_no = data.boss_info_no;
        info.boss_level = data.boss_level;
        info.need_point = data.need_guild_point;
        GlobalData.Instance.RaidInfo.CurrentRaid = info;

        GameObject ui_prefab = LocalDefine.GetPopupPrefab("Popup_Raid_Summons");
        GameObject ui_popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, ui_prefab);
        cUIGlobalRaidSummon global_raid_summon = ui_popup.GetComponent<cUIGlobalRaidSummon>();
        
        global_raid_summon.SetData(data);
    }

    void OnDontSummonButton()
    {
        Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_GUILD_RAID_DONT_SUMMON_MEMBER"));
    }
    
    /// <summary>
    /// Blocks summoning from Sunday 23:55 through Monday 01:05, using the hour and minute of
    /// cTime.ToDateTime(Now_Unix). Sunday 23:54 passes and 23:55 fails; Monday 00:30 and 01:05
    /// fail, while 01:06 passes.
    /// </summary>
    bool IsPossibleSummonGuildRaid()
    {
		System.DateTime current_time = cTime.ToDateTime(cTime.Now_Unix);
        if (current_time.DayOfWeek != System.DayOfWeek.Sunday && current_time.DayOfWeek != System.DayOfWeek.Monday)
        {
            return true;
        }
        else if (current_time.DayOfWeek == System.DayOfWeek.Sunday)
        {
            if (current_time.Hour < 23)
            {
                return true;
            }
            else if (current_time.Minute < 55)
            {
                return true;
            }
            return false;
        }
        else if (current_time.DayOfWeek == System.DayOfWeek.Monday)
        {
            if (current_time.Hour > 1)
            {
                return true;
            }
            else if (current_time.Hour == 1 && current_time.Minute > 5)
            {
                return true;
            }
            return false;
        }
        return true;
    }

    public delegate void SelectDelegate(cGuildRaidBossListAllInfo info);

    public SelectDelegate SelectCallback;
    public void OnSelectButton()
    {
    }
}
