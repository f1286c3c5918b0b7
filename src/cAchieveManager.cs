/*
 * Keeps the user's achievements as cAchieveItem records built from server data and static
 * DataFormAchieve forms. AchieveList sends a list request, and ResultAchieveList clears the user's
 * manager, adds every entry keyed by info number and calls makeList. makeList groups the items by
 * type into mLists and reports completed counts for the navigation badges. Once that request
 * succeeds, AchieveListNextStep sends a notify-clear request for each flagged type with no
 * completed achievement, and ResultSetNotify clears the local flag. Per-type queries read the
 * dictionary, while IsCompleteAchieve and GetList read mLists and so reflect the last makeList.
 */
using LitJson;
using System;
using System.Collections.Generic;

public class cAchieveItem
{
    public enum EGroup
    {
        All = -1,                               /// 처음 페이지 진입시

        BattleProgress = 1,                     /// 모험 진행
        LordLevelUp = 2,                        /// 군주 레벨업
        GoldGain = 3,                           /// 금화 획득
        GiftCount = 4,                          /// 선물
        FirstCashBuy = 5,                       /// 처음으로 상점에서 하트 구매
        HeroInventoryExpandCount = 6,           /// 영웅 인벤토리 확장
        AchieveCount = 7,                       /// 업적 달성
        FriendAdd = 8,                          /// 친구
        InviteFriendCount = 9,                  /// 친구 초대
        PlayFriendHero = 10,                    /// 친구 영웅파티
        FriendlyMatchPlay = 11,                 /// 친선 대전
        MasterTalentAttack = 12,                /// 마스터 공격특성
        MasterTalentDefence = 13,               /// 마스터 수비특성
        MasterTalentSpecial = 14,               /// 마스터 특수특성
        OpenHades = 15,                         /// 하데스 오픈
        CloseHades = 16,                        /// 하데스 닫기
        PvpWin = 17,                            /// pvp 승리
        PvpLose = 18,                           /// pvp 패배
        PvpContinueWin = 19,                    /// pvp 연속 승리

        HeroGain = 20,                          /// 용병 획득
        HeroMaxLevelCount = 21,                 /// 용병 만렙 도달
        HeroUpgradeCount = 22,                  /// 용병 진급
        HeroEvolutionCount = 23,                /// 용병 각성
        HeroLimitBreak = 24,                    /// 용병 초월
        HeroFire = 25,                          /// 용병 방출
        HeroNormalGacha = 26,                   /// 보급소 - 용병 모집소 뽑기
        HeroRareGacha = 27,                     /// 보급소 - 용병 스카우트 뽑기
        LeaderChangeCount = 28,                 /// 용병 대장 변경

        BattleProgress2 = 29,                   /// 모험 진행도 (무핵모험 기준)
        EnemyKill = 30,                         /// 적 학살
        RevivalCount = 31,                      /// 부활 발동
        BurstSuccessCount = 32,                 /// 버스트 발동
        BattleBossKill = 33,                    /// 모험 도중 보스 자원 획득 횟수
        WorldClear = 34,                        /// 월드 클리어
        ExploreCount = 35,                      /// 월드 탐험 도전
        SecretDungeonClearCount = 36,           /// 비밀 던전 해금 및 클리어

        EquipUpgrade = 37,                      /// 장비 강화
        EquipMakeCount = 38,                    /// 장비 제작
        EquipSellCount = 39,                    /// 장비 판매
        EquipWearCount = 40,                    /// 장비 장착

        JewelSell = 41,                         /// 보석 판매
        JewelUseCount = 42,                     /// 보석 사용
        JewelGainCount = 43,                    /// 보석 획득

        BossKill = 44,

        RaidPlay = 45,                          /// 레이드 전투
        HadesRaidPlayCount = 46,
        PuntiveWarPlayCount = 47,               /// 영주 시련

        GuildBossRaidSuccessCount = 48,         /// 싸이한 처치
        GuildGift = 49,                         /// 길드 선물
        GuildMake = 50,                         /// 길드 창설

        CastleBattleCount = 51,                 /// 길드 대결

        ChungChaMakeCount = 52,                 /// 청차 제작
        CatapultMakeCount = 53,                 /// 투석기 제작
        HwaChaMakeCount = 54,                   /// 화차 제작
        SoiNoiMakeCount = 55,                   /// 소이뢰 제작

        Grade1CastleGainCount = 56,             /// 1등급 성
        Grade2CastleGainCount = 57,             /// 2등급 성
        Grade3CastleGainCount = 58,             /// 3등급 성

        SackSuccessCount = 59,                  /// 공성 성공
        SackFailCount = 60,                     /// 공성 실패
        SackedCount = 61,                       /// 공성 당함

        RevengeSuccessCount = 62,               /// 길드 복수 성공

        RewardOfferCount = 63,                  /// 현상금 제출
        RewardHuntCount = 64,                   /// 현상금 사냥
    };

    public enum EType
    {
        Repeat = 1,
        Battle = 2,
        Hero = 3,
        EquipItem = 4,
        Sns = 5,
        Event = 6,
    };

    /// <summary>
    /// Looked up by info number or by group number and level; the getters below read it directly.
    /// </summary>
    public DataFormAchieve form = null;
    
    /// <summary>
    /// Server status letter that the IsComplete, IsDailyRewardComplete and IsAllClear checks test.
    /// </summary>
    private string mState;
    
    private int mCurrentValue;
    
    private int mEndDate;
    
    public cAchieveItem(int infoNo)
    {
        form = cDataUtil.GetAchieve(infoNo);
    }

    /// <summary>
    /// Server entries identify achievements by group and level, so the info number used as the
    /// dictionary key comes from the form found here.
    /// </summary>
    public cAchieveItem(int group_no, int _level)
    {        
        form = cDataUtil.GetGroupNoCountAchieve(group_no, _level);
    }

    public string State
    {
        get { return mState; }
        set { mState = value; }
    }

    public int CurrentValue
    {
        get { return mCurrentValue; }
        set { mCurrentValue = value; }
    }

    public int InfoNo
    {
        get { return form.infoNo; }
    }

    public EGroup GroupNo
    {
        // Casts the raw group number; values not listed in EGroup still cast without error.
        get { return (EGroup)form.groupNo; }
    }

    public EType Type
    {
        get { return (EType)form.type; }
    }

    public bool IsComplete
    {
        // True when State is contained in "C", so a State of "C" counts as complete; the next two
        // checks use "T" and "E" the same way.
        get { return "C".Contains(State); }
    }

    public bool IsDailyRewardComplete
    {
        get { return "T".Contains(State); }
    }
    public bool IsAllClear
    {
        get { return "E".Contains(State); }
    }
    public string IconName
    {
        get { return form.icon; }
    }
    public string Name
    {
        get { return form.name; }
    }
    public string Descrption
    {
        get { return form.desc; }
    }
    public int RewardItemInfoNo
    {
        get { return form.target_info_no; }
    }
    public int NeedValue
    {
        get { return form.needCnt; }
    }

    public int RewardEndDate
    {
        get { return mEndDate; }
    }

    public int RewarditemInfoCnt
    {
        get { return form.target_cnt; }
    }

    /// <summary>
    /// Adds to the stored counter with no cap at NeedValue.
    /// </summary>
    public void AddValue(int value)
    {
        mCurrentValue += value;
    }
}

/// <summary>
/// The dictionary holds every loaded item, and mLists holds the sorted per-type views built from
/// it.
/// </summary>
public class cAchieveManager
{
    private Dictionary<int, cAchieveItem> mAchieveDict = new Dictionary<int, cAchieveItem>();

    /// <summary>
    /// Sized by (int)EType.Event, which is 6: one list per type in the order makeList uses (Hero,
    /// Battle, EquipItem, Repeat, Sns, Event), so index 0 holds Hero, not Repeat.
    /// </summary>
    private List<cAchieveItem>[] mLists = new List<cAchieveItem>[(int)cAchieveItem.EType.Event];

    public void Clear()
    {
        // Only the dictionary is emptied; mLists keeps its lists until makeList replaces them.
        mAchieveDict.Clear();
    }

    public void addAchieveGroupNo(int group_no, int achieve_level, int achieve_cnt, string state)
    {
        cAchieveItem achieveItem = new cAchieveItem(group_no, achieve_level);
        achieveItem.State = state;
        achieveItem.CurrentValue = achieve_cnt;

        // Keyed by the form's info number; Dictionary.Add throws ArgumentException if two entries
        // map to the same info number.
        mAchieveDict.Add(achieveItem.form.infoNo, achieveItem);
    }
    
    public List<cAchieveItem> getAchieveList(cAchieveItem.EType type)
    {
        List<cAchieveItem> achieveList = new List<cAchieveItem>();
        cAchieveItem achieveItem = null;

        foreach (KeyValuePair<int, cAchieveItem> element in mAchieveDict)
        {
            achieveItem = element.Value;
            
            // Compares the form's raw type number with the enum value, so Battle matches forms
            // with type 2.
            if ((int)type == achieveItem.form.type)
            {
                achieveList.Add(achieveItem);
            }
        }

        return sortAchieveList(achieveList);
    }

    public bool IsContainCompleteWithType(cAchieveItem.EType type)
    {
        // Returns true on the first completed item of the type, in the dictionary's own
        // enumeration order.
        cAchieveItem achieveItem = null;

        foreach (KeyValuePair<int, cAchieveItem> element in mAchieveDict)
        {
            achieveItem = element.Value;

            if (achieveItem.Type == type && achieveItem.IsComplete)
            {
                return true;
            }
        }

        return false;
    }

    private List<cAchieveItem> sortAchieveList(List<cAchieveItem> list)
    {
        // Order is group 1015 first, then items not all-cleared, then those without the daily
        // reward, then completed before uncompleted, so of two otherwise equal items the completed
        // one comes first. List.Sort is not stable, so items equal on all four keys keep no set
        // order.
        list.Sort(delegate(cAchieveItem s1, cAchieveItem s2)
        {
            if (s1.form.groupNo == 1015 && s2.form.groupNo != 1015)
                return -1;

            if (s1.form.groupNo != 1015 && s2.form.groupNo == 1015)
                return 1;

            if (s1.IsAllClear == true && s2.IsAllClear == false)
                return 1;

            if (s1.IsAllClear == false && s2.IsAllClear == true)
                return -1;

            if (s1.IsDailyRewardComplete == true && s2.IsDailyRewardComplete == false)
                return 1;

            if (s1.IsDailyRewardComplete == false && s2.IsDailyRewardComplete == true)
                return -1;

            if (s1.IsComplete == true && s2.IsComplete == false)
                return -1;

            if (s1.IsComplete == false && s2.IsComplete == true)
                return 1;
            
            return 0;
        }
        );

        return list;
    }

    public List<cAchieveItem>[] GetList()
    {        
        return mLists;
    }

    public void makeList()
    {
        var types = new cAchieveItem.EType[] { cAchieveItem.EType.Hero, cAchieveItem.EType.Battle, cAchieveItem.EType.EquipItem, cAchieveItem.EType.Repeat, cAchieveItem.EType.Sns, cAchieveItem.EType.Event };

        // Runs six times, for indices 0 to 5, matching the six entries of types.
        for (int i = 0; i < (int)cAchieveItem.EType.Event; i++)
        {
            mLists[i] = getAchieveList(types[i]);

            // The last slot (Event) is filled but gets no badge count.
            if (i == types.Length - 1)
                continue;

            int achieveCount = GetCompleteCount(mLists[i]);
            // The badge index is the mLists index, so index 0 carries Hero's completed count.
            cNavNewContentManager.SetAchieveCount(i, achieveCount);
        }

        // Saved once, after all badge counts are set.
        cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Achieve);
    }

    private int GetCompleteCount(List<cAchieveItem> list)
    {
        int cnt = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].IsComplete == true)
            {
                cnt++;
            }
        }
        return cnt;
    }

    public bool IsCompleteAchieve(int achieve_group_no, int achieve_level)
    {
        List<cAchieveItem>[] lists = GetList();
        
        for (int i = 0; i < lists.Length; ++i)
        {
            // Lists stay null until makeList has run.
            if (lists[i] == null)
            {
                continue;
            }
            for (int j = 0; j < lists[i].Count; ++j)
            {
                cAchieveItem achieveItem = lists[i][j];
                if (achieveItem.form.groupNo == achieve_group_no &&
                    achieveItem.form.achieve_level == achieve_level &&
                    achieveItem.IsComplete == true)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public delegate void AchieveListFinishDelegate();

    public void AchieveList(AchieveListFinishDelegate callback)
    {
        // OnFinish is set before the request is sent. On success the notify step follows; on
        // failure the callback passed in is not called.
        Protocol.OnFinish = (is_success) =>
        {
            if (is_success == true)
            {
                AchieveListNextStep(callback);
            }
        };

        Protocol.AchieveList(new tNetworkReceiver(this, ResultAchieveList, cNetworkManager.ERetryType.ForceRetry));
    }


    void ResultAchieveList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        if (status != 200)
        {
            // Global errors report 0 at once without a popup; other errors wait for the OK button
            // before reporting failure.
            if (res.is_global_error == true)
            {
                next_step_callback(0);
                return;
            }
            else
            {
                var popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = () =>
                {
                    next_step_callback(0);
                };
                return;
            }
        }

        JsonData root = res.ResultJson;
        
        cUserInfo user = GlobalData.Instance.UserInfo;
        // Fills the manager stored on the user, which need not be the instance the request came
        // from.
        cAchieveManager achieveManager = user.mAchieve;
        
        achieveManager.Clear();

        // Each entry supplies group number, level, count and status, read as int and string
        // through LitJson's explicit casts.
        int achieveListCount = root["list"].Count;
        JsonData achieveList = root["list"];

        for (int i = 0; i < achieveListCount; ++i)
        {
            achieveManager.addAchieveGroupNo((int)achieveList[i]["achieve_group_no"], (int)achieveList[i]["achieve_level"], (int)achieveList[i]["achieve_cnt"], (string)achieveList[i]["status"]);
        }

        achieveManager.makeList();

        // Reports 1 after makeList, where every failure path above reports 0.
        next_step_callback(1);
    }

    void AchieveListNextStep(AchieveListFinishDelegate callback)
    {
        // types and achieveTypes line up by index; achieveTypes has an extra Event entry that the
        // loop never reaches, since the loop runs over the five entries of types.
        var types = new int[] { (int)cAchieveItem.EType.Hero, (int)cAchieveItem.EType.Battle, (int)cAchieveItem.EType.EquipItem, (int)cAchieveItem.EType.Repeat, (int)cAchieveItem.EType.Sns };
        var achieveTypes = new cAchieveItem.EType[] { cAchieveItem.EType.Hero, cAchieveItem.EType.Battle, cAchieveItem.EType.EquipItem, cAchieveItem.EType.Repeat, cAchieveItem.EType.Sns, cAchieveItem.EType.Event };

        cUserInfo user = GlobalData.Instance.UserInfo;
        GlobalData.cNotifyInfo notifyInfo = GlobalData.Instance.mNotifyInfo;
        cAchieveManager achieveManager = user.mAchieve;

        // Set before sending so the callback runs after the queued notify requests finish.
        Protocol.OnFinish = (is_success) =>
        {
            if (callback != null)
            {
                callback();
            }
        };
        bool requestClear = false;
        for (int i = 0; i < types.Length; ++i)
        {
            // A flag is cleared only when it is set and no completed achievement of that type
            // remains; a flagged Hero type with no completed Hero item sends a request for type 3.
            if (notifyInfo.isNotify(types[i]) && !achieveManager.IsContainCompleteWithType(achieveTypes[i]))
            {
                int notiType = types[i];
                Protocol.SetNotify(notiType, new tNetworkReceiver(this, ResultSetNotify, cNetworkManager.ERetryType.NoRetry));
                requestClear = true;
            }
        }
        if (requestClear == false)
        {
            // With nothing sent, OnFinish is cleared and the callback runs at once.
            Protocol.OnFinish = null;

            if (callback != null)
            {
                callback();
            }
        }
    }

    public void ResultSetNotify(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        if (status != 200)
        {            
                // Same error handling as the list reply: 0 at once for global errors, 0 after OK
                // otherwise.
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                    return;
                }
                else
                {
                    var popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                    popup.clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                    return;
                }        
        }

        // The notify type is read back from the request's own input JSON; the reply body is not
        // used.
        JsonData param = JsonMapper.ToObject(res.Input);
        int notiType = (int)param["noti_type"];
        GlobalData.Instance.mNotifyInfo.clearNotifyType(notiType);
        next_step_callback(1);
    }

    public void ClearRepeatAchieveNotiData()
    {
        List<DataFormAchieve> form = GameData.Instance.mAchieve.ToListByAchieveType(cAchieveItem.EType.Repeat);
        // A null list from the data lookup ends the method with nothing reset.
        if (form == null)
        {
            return;
        }
        else
        {
            for (int i = 0; i < form.Count; i++)
            {
                // Null forms are skipped.
                if (form[i] == null) continue;

                int groupNo = form[i].groupNo;
                int level = form[i].achieve_level;

                // A prefs flag of 1 is reset to 0; flags that are already 0 or missing are left
                // alone.
                bool isShow = cCustomPrefs.GetInt(PlayerPrefsString.GetIsShowAchieveNoti(groupNo, level), 0) == 1;

                if (isShow)
                    cCustomPrefs.SetInt(PlayerPrefsString.GetIsShowAchieveNoti(groupNo, level), 0, true);
            }
        }
    }
}
