/*
 * Guild battle lobby scene that renders the cached
 * GlobalData.Instance.GuildDataInfo.GuildBattleInfo: stage name, countdown, guild grade and gauge,
 * scores, remaining play counts, and two scrollable rank lists for members and guilds, switched by
 * tabs. Start builds everything once from that cache and Update only refreshes the countdown, so
 * the data must already be loaded before the scene opens. Each guild row's visit button fetches
 * that guild's info, stores it as the current guild detail and opens the guild info scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUIGuildBattleGuildRankListItem : cUIScrollListBase
{
    public UILabel Rank;
    public UISprite RankImg;
    public UILabel Nickname;
    public UILabel Score;
    public UITexture GuildIcon;
    public UILabel Level;

    /// <summary>
    /// Row data is kept so OnVisitButton knows which guild_no to request.
    /// </summary>
    cGuildBattleGuildRankList.GuildRankData mInfo;

    public void SetData(cGuildBattleGuildRankList.GuildRankData info)
    {
        mInfo = info;
        SetRank(info.rank);
        Nickname.text = info.guild_name;

        if (Level != null)
        {
            // The Level label is optional, and a level of 0 or less clears it.
            if (info.guild_level > 0)
                Level.text = string.Format("LV.{0}", info.guild_level);
            else
                Level.text = string.Empty;
        }

        Score.text = info.score.ToString("#,##0");

        GuildIcon.mainTexture = Util.getGuildSymbolTex(info.guild_icon);
    }

    /// <summary>
    /// Ranks 1 to 3 swap the number label for one of three badge sprites, resized to their native
    /// size. Any other rank, including 0 or negatives, shows the number as text.
    /// </summary>
    void SetRank(int rank)
    {
        if (rank == 1)
        {
            RankImg.gameObject.SetActive(true);
            RankImg.spriteName = "cs_hero_vs_racode_number_00";
            RankImg.MakePixelPerfect();
            Rank.gameObject.SetActive(false);
        }
        else if (rank == 2)
        {
            RankImg.gameObject.SetActive(true);
            RankImg.spriteName = "cs_hero_vs_racode_number_01";
            RankImg.MakePixelPerfect();
            Rank.gameObject.SetActive(false);
        }
        else if (rank == 3)
        {
            RankImg.gameObject.SetActive(true);
            RankImg.spriteName = "cs_hero_vs_racode_number_02";
            RankImg.MakePixelPerfect();
            Rank.gameObject.SetActive(false);
        }
        else
        {
            RankImg.gameObject.SetActive(false);
            Rank.gameObject.SetActive(true);
            Rank.text = rank.ToString();
        }
    }

    void OnVisitButton()
    {
        ScreenLock.Instance.LockNetwork();
        // OnFinish is set before the request, so the lock is released and the scene changes only
        // after the reply. GuildInfo loads only on success.
        Protocol.OnFinish = delegate(bool is_success)
        {
            ScreenLock.Instance.UnLock();

            if (is_success)
            {
                SceneChanger.LoadLevel("GuildInfo");
            }
        };
        Protocol.GuildInfo(mInfo.guild_no, new tNetworkReceiver(this, ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
    }

    void ResultGuildInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                DataString.GetNetErrMsg(res),
                Popup.Type.OK).clickOk = delegate()
                {
                    next_step_callback(0);
                };
        }
        else
        {
            LitJson.JsonData json_data = res.ResultJson;
            GuildInfo info = new GuildInfo();
            info.Build(json_data);
            // Unlike the guild menu, ownership here is checked against UserInfo.mGuildNo, and a
            // match also refreshes MyGuildInfo and MyGuildDetailInfo. Non-global errors wait for
            // the popup's OK before reporting 0.
            if (info.guild_no == GlobalData.Instance.UserInfo.mGuildNo)
            {
                GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(json_data);
                GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = info;
            }
            GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = info;

            next_step_callback(1);
        }
    }
}

public class cUIGuildBattleLobby : SceneManager
{
    public GameObject[] Tabs;
    public GameObject[] Parents;

    public UIDraggablePanel2 UserScrollView;
    public UIDraggablePanel2 GuildScrollView;

    public UILabel GuildBattleName;
    public UILabel RemainTime;
    public UIProgressBar GuildRankBar;
    public UISprite GuildBattleBG;
    public UILabel GuildRank;
    public UILabel GuildScoreMax;
    public UILabel GuildScore;
    public UILabel MyScore;
    public UILabel JoinMemberCount;

    public GameObject mTopInfoObject;

    // 도전 횟수
    public GameObject NormalButton;
    public GameObject VipButton;
    public UILabel BattleCount;
    public UILabel BattleCountVip;
    public UILabel BattleCountVipCost;

    /// <summary>
    /// Every tab panel is switched on here and off again in Start, after which SetTab(0) leaves
    /// only the first visible.
    /// </summary>
    void Awake()
    {
        for(int i = 0; i < Parents.Length; ++i)
        {
            Parents[i].SetActive(true);
        }
        
    }

    void Start()
    {
        for (int i = 0; i < Parents.Length; ++i)
        {
            Parents[i].SetActive(false);
        }
        Util.makeTopAdd(mTopInfoObject, MoneyCostType.GUILD_SHOP_POINT, true, true, MoneyCostType.AP);

        BuildUI();
        SetTab(0);

        // Input is locked without the loading image until WaitFrameDrop runs its callback, which
        // unlocks and then calls CreateFinished.
        ScreenLock.Instance.LockWithoutImg();
        LocalDefine.WaitFrameDrop(delegate()
            { 
				ScreenLock.Instance.UnLock();
				CreateFinished();
			});
    }

    void Update()
    {
        UpdateTime();
    }

    void BuildUI()
    {
        BuildInfoUI();
        BuildMemberRankList();
        BuildGuildRankList();
    }

    void UpdateTime()
    {
        cGuildBattleInfo info = GlobalData.Instance.GuildDataInfo.GuildBattleInfo;

        if (info.isEnterGuildBattle)
        {
            // The remaining time is end_dt minus cTime.Now_Unix, passed to Util.GetRemainTime
            // every frame. When isEnterGuildBattle is false nothing is written, so the text set by
            // BuildInfoUI stays.
            RemainTime.text = Util.GetRemainTime(info.end_dt - cTime.Now_Unix);
        }
    }

    void BuildInfoUI()
    {
        cGuildBattleInfo info = GlobalData.Instance.GuildDataInfo.GuildBattleInfo;

        if (info.isEnterGuildBattle)
        {            
            DataFormStage stageInfo = GameData.Instance.mStages.GetStage(info.stage_info_no);
            GuildBattleName.text = stageInfo.stage_name;

            UpdateTime();
        }
        else
        {
            GuildBattleName.text = string.Empty;
            RemainTime.text = DataString.Get("UI_GUILD_BATTLE_NOT_TIME");
        }

        // The background sprite name ends in DayOfWeek as an integer, 0 for Sunday through 6 for
        // Saturday, taken from cTime.Now_Unix.
        System.DateTime now = cTime.ToDateTime(cTime.Now_Unix);
        int score = info.guild_score;
        // Score, grade and gauge are computed from guild_score even when the battle is not open.
        int maxScore = GetCurrentMaxScore(info.guild_score);        

       GuildBattleBG.spriteName = "cs_guild_siege_war_" + (int)now.DayOfWeek;
       GuildRank.text = GetGuildRank(info.guild_score);
       GuildScoreMax.text = score + "/" + maxScore;
       // Gauge fill is the score over the next grade threshold, so a score of 1500 with a next
       // threshold of 2000 gives 0.75.
       GuildRankBar.value = (float)score / (float)maxScore;
       GuildScore.text = info.guild_score.ToString();
       MyScore.text = info.my_score.ToString();
       JoinMemberCount.text = DataString.Get("UI_LABEL_GUILD_JOIN_MEMBER_COUNT") + ": " + info.guild_members_rank_list.join_member_count;

       cVIPManager vipManager = cVIPManager.Instance;

       // With no plays left, the normal button is hidden and the VIP button shows the counts and
       // the star cost for extra plays. Otherwise only the normal button is shown, with the
       // counts.
       if (info.remain_play_cnt <= 0)
       {
           NormalButton.SetActive(false);
           VipButton.SetActive(true);
           
           BattleCountVip.text = string.Format(DataString.Get("UI_FRIEND_RAID_READY") + "({0}/{1})", info.remain_play_cnt, info.possible_max_play_cnt);
           BattleCountVipCost.text = info.add_play_cost_star.ToString();
       }
       else
       {
           NormalButton.SetActive(true);
           VipButton.SetActive(false);
           BattleCount.text = string.Format(DataString.Get("UI_FRIEND_RAID_READY") + "({0}/{1})", info.remain_play_cnt, info.possible_max_play_cnt);
       }
    }

    /// <summary>
    /// Returns the next grade threshold above score. Thresholds are tested from s downward, so the
    /// first one the score reaches wins. With e=1000 and d=2000, a score of 1500 gives 2000; a
    /// score under e gives e; a score at or above s gives the fixed cap 99999999.
    /// </summary>
    int GetCurrentMaxScore(int score)
    {
        int maxScoreSRank = cDataUtil.GetConstant("guild_battle_score_s");
        int maxScoreARank = cDataUtil.GetConstant("guild_battle_score_a");
        int maxScoreBRank = cDataUtil.GetConstant("guild_battle_score_b");
        int maxScoreCRank = cDataUtil.GetConstant("guild_battle_score_c");
        int maxScoreDRank = cDataUtil.GetConstant("guild_battle_score_d");
        int maxScoreERank = cDataUtil.GetConstant("guild_battle_score_e");

        if (score >= maxScoreSRank)
        {
            return 99999999;
        }
        else if (score >= maxScoreARank)
        {
            return maxScoreSRank;
        }
        else if (score >= maxScoreBRank)
        {
            return maxScoreARank;
        }
        else if (score >= maxScoreCRank)
        {
            return maxScoreBRank;
        }
        else if (score >= maxScoreDRank)
        {
            return maxScoreCRank;
        }
        else if (score >= maxScoreERank)
        {
            return maxScoreDRank;
        }
        else
        {
            return maxScoreERank;
        }
    }

    /// <summary>
    /// Uses the same thresholds as GetCurrentMaxScore, mapped to letters: reaching s gives "S",
    /// reaching e but not d gives "E", and anything below e gives "F".
    /// </summary>
    string GetGuildRank(int score)
    {
        int maxScoreSRank = cDataUtil.GetConstant("guild_battle_score_s");
        int maxScoreARank = cDataUtil.GetConstant("guild_battle_score_a");
        int maxScoreBRank = cDataUtil.GetConstant("guild_battle_score_b");
        int maxScoreCRank = cDataUtil.GetConstant("guild_battle_score_c");
        int maxScoreDRank = cDataUtil.GetConstant("guild_battle_score_d");
        int maxScoreERank = cDataUtil.GetConstant("guild_battle_score_e");

        if (score >= maxScoreSRank)
        {
            return "S";
        }
        else if (score >= maxScoreARank)
        {
            return "A";
        }
        else if (score >= maxScoreBRank)
        {
            return "B";
        }
        else if (score >= maxScoreCRank)
        {
            return "C";
        }
        else if (score >= maxScoreDRank)
        {
            return "D";
        }
        else if (score >= maxScoreERank)
        {
            return "E";
        }
        else
        {
            return "F";
        }
    }

    /// <summary>
    /// Tabs and Parents are parallel arrays indexed by tab number. Only the tab at index gets the
    /// active image and visible panel, and an index outside the range leaves all of them off.
    /// </summary>
    public void SetTab(int index)
    {
        for (int i = 0; i < Tabs.Length; ++i)
        {
            EnableTab(i, i == index);
        }
    }

    void EnableTab(int index, bool isEnable)
    {
        UIImageButton btn = Tabs[index].GetComponent<UIImageButton>();
        btn.SetImages(isEnable ? "cs_tap_active" : "cs_tap_inactive");
        Parents[index].SetActive(isEnable);
    }

    /// <summary>
    /// The scroll view creates items on demand, and the callback captures rank_data to fill the
    /// item at each index. A null list leaves the view uninitialized.
    /// </summary>
    void BuildMemberRankList()
    {
    	List<cGuildBattleUserRankList.GuildUserRankData> rank_data = GlobalData.Instance.GuildDataInfo.GuildBattleInfo.GetMemberRankWithAllUser();
        if (rank_data == null)
        {
            return;
        }
        int size = rank_data.Count;
        UserScrollView.Init(size, delegate(UIListItem item, int index) 
            {
                cUIGuildBattleUserRankListItem ui = item.Target.GetComponent<cUIGuildBattleUserRankListItem>();
                ui.SetData(rank_data[index]);
            });
    }

    void BuildGuildRankList()
    {
        cGuildBattleGuildRankList rank_data = GlobalData.Instance.GuildDataInfo.GuildBattleInfo.guild_rank_list;
        if (rank_data == null || rank_data.list == null)
        {
            return;
        }
        int size = rank_data.list.Count;
        GuildScrollView.Init(size, delegate(UIListItem item, int index) 
            {
                cUIGuildBattleGuildRankListItem ui = item.Target.GetComponent<cUIGuildBattleGuildRankListItem>();
                ui.SetData(rank_data.list[index]);
            });
    }

    private void doBack()
    {
        SceneChanger.LoadLevelPrev();
    }

    private void OnUserListTab()
    {
        SetTab(0);
    }

    private void OnGuildListTab()
    {
        SetTab(1);
    }

    /// <summary>
    /// Outside the battle window a notice shows and the method stops. A negative is_open shows a
    /// check notice instead; otherwise CoreType is set before loading the team lobby.
    /// </summary>
    private void OnBattleReadyButton()
    {
        cGuildBattleInfo info = GlobalData.Instance.GuildDataInfo.GuildBattleInfo;
        if (!info.isEnterGuildBattle)
        {
            string msg = DataString.Get("UI_TEXT_GUILD_BATTLE_NOT_TIME");
            Popup.Show(msg, Popup.Type.OK);
            return;
        }
        else if (info.is_open < 0)
        {
            string msg = DataString.Get("UI_TEXT_GUILD_BATTLE_CHECK");
            Popup.Show(msg, Popup.Type.OK);
        }
        else
        {
            GlobalData.Instance.CoreType = ECoreType.GuildBattle;
            SceneChanger.LoadLevel("GuildBattleTeamLobby");
        }
    }
	
	/// <summary>
	/// Applies a successful extra-play purchase: the star balance and the maximum and used play
	/// counts are overwritten with the server's values. Errors report 0, after the popup's OK
	/// unless the error is global.
	/// </summary>
	void ResultGuildBattleVipPlayCountBuy(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                              DataString.GetNetErrMsg(res),
                              Popup.Type.OK).clickOk = delegate ()
            {
                next_step_callback(0);
            };
        }
        else 
		{
            LitJson.JsonData json_data = res.ResultJson;
			GlobalData.Instance.UserInfo.mStar = (int)json_data["current_star"];
			GlobalData.Instance.GuildDataInfo.GuildBattleInfo.max_play_cnt = (int)json_data["max_play_cnt"];
			GlobalData.Instance.GuildDataInfo.GuildBattleInfo.use_play_cnt = (int)json_data["use_play_cnt"];
			
            next_step_callback(1);
        }
    }

    private void OnRewardInfoButton()
    {
        GameObject rewardPrefab = LocalDefine.GetPopupPrefab("Popup_FriendRaidRewardInfo");
        GameObject instance = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, rewardPrefab);
        cUIFriendRaidRewardInfo cs = instance.GetComponent<cUIFriendRaidRewardInfo>();

        // Reward table group 1 is listed in the shared friend-raid reward popup, created as a
        // child of the popup event handler object.
        List<DataFormScoreRewardInfo> datas = GameData.Instance.mScoreRewardInfo.toList(1);
        cs.SetTitle(string.Format(DataString.Get("UI_TEXT_REWARD_TITLE"), DataString.Get("UI_TEXT_GUILD_BATTLE")));
        cs.SetDataForJanggumai(datas);
    }
}
