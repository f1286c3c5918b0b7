/*
 * Fills a guild battle lobby screen from the guild battle info held in GlobalData and handles its
 * buttons. Start builds the screen once and keeps a screen lock until a frame-drop wait finishes.
 * Update then refreshes only the remaining-time label, every frame. The guild letter grade, the
 * next score threshold and the progress bar all come from score reward list 1, so GetGuildRank and
 * the threshold loop read the same bands. The rank list buttons run callbacks that another
 * component assigns, and the result of buying an extra play writes the new star and play counts
 * back into the shared info.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class cGuildBattleLobbyInfo : MonoBehaviour
{
    /// <summary>
    /// Parameterless callback type used by both rank list hooks. The lobby only invokes it, so the
    /// list display belongs to whoever assigns it.
    /// </summary>
    public delegate void GuildBattleLobbyDelegate();

    /// <summary>
    /// Invoked by OnShowRankInfo. When it is null, that button does nothing, and the panel refresh
    /// is skipped too.
    /// </summary>
    public GuildBattleLobbyDelegate RankListCallback;
    /// <summary>
    /// Invoked by OnShowPrevRankInfo, with the same null behaviour as RankListCallback.
    /// </summary>
    public GuildBattleLobbyDelegate RankListPrevDayCallBack;

    #region parameta_0

    public UILabel GuildBattleName;
    public UILabel GuildBattleMissionDesc;
    public UILabel RemainTime;

    public UIProgressBar GuildRankBar;

    public UISprite GuildBattleBG;

    public UILabel GuildRank;
    public UILabel GuildScoreMax;
    public UILabel GuildScore;
    public UILabel MyScore;
    #endregion parameta_0

    #region parameta_1
    public GameObject NormalButton;
    public GameObject VipButton;
    public UILabel BattleCount;
    public UILabel BattleCountVip;
    public UILabel BattleCountVipCost;
    #endregion parameta_1

    #region parameta_2
    public UIGrid RewardGrid;
    /// <summary>
    /// BuildInfoUI indexes slots 0 to 7 directly, so the array needs at least eight entries. Each
    /// sprite's parent object is what gets shown or hidden.
    /// </summary>
    public UISprite[] RewardIcons;
    #endregion parameta_2

    #region unity

    void Start()
    {
        BuildUI();

        // Input is locked right after the build and released only inside the callback that
        // WaitFrameDrop runs, so nothing on this screen can be clicked before then.
        ScreenLock.Instance.LockWithoutImg();

        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
        });
    }

    void Update()
    {
        // Runs every frame, so the countdown follows the clock without any timer of its own.
        UpdateTime();
    }
    #endregion unity

    public void BuildUI()
    {
        BuildInfoUI();
    }

    /// <summary>
    /// The remaining seconds are end_dt minus the current Unix time, formatted by
    /// Util.GetRemainTime. Outside battle time the label keeps the text BuildInfoUI set.
    /// </summary>
    void UpdateTime()
    {
        cGuildBattleInfo info = GlobalData.Instance.GuildDataInfo.GuildBattleInfo;

        // When no battle info exists yet, both this method and BuildInfoUI leave the screen
        // untouched.
        if (info == null)
            return;

        if (info.isEnterGuildBattle)
        {
            RemainTime.text = Util.GetRemainTime(info.end_dt - cTime.Now_Unix);
        }
    }

    void BuildInfoUI()
    {
        cGuildBattleInfo info = GlobalData.Instance.GuildDataInfo.GuildBattleInfo;

        if (info == null)
            return;

        if (info.isEnterGuildBattle)
        {
            // The stage row is looked up by the battle's stage number only while the battle is
            // open, and its name becomes the title.
            DataFormStage stage = GameData.Instance.mStages.GetStage(info.stage_info_no);
            GuildBattleName.text = stage.stage_name;
            UpdateTime();
        }
        else
        {
            GuildBattleName.text = string.Empty;
            RemainTime.text = DataString.Get("UI_GUILD_BATTLE_NOT_TIME");
        }

        // Only the day of week of this value is used, to pick the background sprite.
        System.DateTime dt = cTime.ToDateTime(cTime.Now_Unix);
        int my_score = info.guild_score;
        // Stays 0 when the guild score falls in no band of reward list 1.
        int next_rank = 0;

        //next_rank를 구함.
        List<DataFormScoreRewardInfo> reward_list = GameData.Instance.mScoreRewardInfo.toList(1);

        // The loop never breaks, so when bands overlap the last matching band wins. Example: with
        // bands 0-999 and 1000-4999 and a score of 1200, next_rank becomes 4999.
        for (int i = 0; i < reward_list.Count; ++i)
        {
            if (reward_list[i].target_start_score <= my_score
                && reward_list[i].target_end_score >= my_score)
            {
                next_rank = reward_list[i].target_end_score;
            }
        }

        #region reward_icons_active
        // Slots 0 and 1 are shown by default. Each of the four listed stage numbers fills that
        // pair with its own sprites, and any other stage number shows all eight slots.
        RewardIcons[0].transform.parent.gameObject.SetActive(true);
        RewardIcons[1].transform.parent.gameObject.SetActive(true);
        RewardIcons[2].transform.parent.gameObject.SetActive(false);
        RewardIcons[3].transform.parent.gameObject.SetActive(false);
        RewardIcons[4].transform.parent.gameObject.SetActive(false);
        RewardIcons[5].transform.parent.gameObject.SetActive(false);
        RewardIcons[6].transform.parent.gameObject.SetActive(false);
        RewardIcons[7].transform.parent.gameObject.SetActive(false);
        if (info.stage_info_no == 100001)
        {
            RewardIcons[0].spriteName = "Icon_832";
            RewardIcons[1].spriteName = "Icon_15";
        }
        else if (info.stage_info_no == 200001)
        {
            RewardIcons[0].spriteName = "Icon_833";
            RewardIcons[1].spriteName = "Icon_16";
        }
        else if (info.stage_info_no == 300001)
        {
            RewardIcons[0].spriteName = "Icon_834";
            RewardIcons[1].spriteName = "Icon_14";
        }
        else if (info.stage_info_no == 400001)
        {
            RewardIcons[0].spriteName = "Icon_835";
            RewardIcons[1].spriteName = "Icon_18";
        }
        else
        {
            RewardIcons[2].transform.parent.gameObject.SetActive(true);
            RewardIcons[3].transform.parent.gameObject.SetActive(true);
            RewardIcons[4].transform.parent.gameObject.SetActive(true);
            RewardIcons[5].transform.parent.gameObject.SetActive(true);
            RewardIcons[6].transform.parent.gameObject.SetActive(true);
            RewardIcons[7].transform.parent.gameObject.SetActive(true);

            RewardIcons[0].spriteName = "Icon_832";
            RewardIcons[1].spriteName = "Icon_833";
            RewardIcons[2].spriteName = "Icon_834";
            RewardIcons[3].spriteName = "Icon_835";
            RewardIcons[4].spriteName = "Icon_15";
            RewardIcons[5].spriteName = "Icon_16";
            RewardIcons[6].spriteName = "Icon_14";
            RewardIcons[7].spriteName = "Icon_18";
        }
        #endregion reward_icons_active

        // Grid positions are recalculated after slots are shown or hidden, so the visible icons
        // close up.
        RewardGrid.Reposition();

        // DayOfWeek cast to int gives 0 for Sunday through 6 for Saturday, and that digit is
        // appended to the sprite prefix, e.g. cs_guild_siege_war_3 on a Wednesday.
        GuildBattleBG.spriteName = LocalDefine.GetConcatString("cs_guild_siege_war_", (int)dt.DayOfWeek);

        GuildRank.text = GetGuildRank(info.guild_score);
        // Shows the guild score against the upper end of its band, e.g. 1,200/4,999.
        GuildScoreMax.text = LocalDefine.GetConcatString(Util.getValueWithCommaToString(my_score), "/", Util.getValueWithCommaToString(next_rank));
        // Fraction of the band's upper end reached: 1200 / 4999 gives about 0.24.
        GuildRankBar.value = (float)my_score / next_rank;

        GuildScore.text = Util.getValueWithCommaToString(info.guild_score);
        MyScore.text = Util.getValueWithCommaToString(info.my_score);

        // The mission text comes from the stage that GlobalStageSetting currently holds, not from
        // the battle's stage_info_no.
        DataFormStage stage_data = GlobalStageSetting.Instance().GetStage();
        DataFormMission mission_data = GameData.Instance.mMission.Get(stage_data.mission_info_no);

        if (mission_data == null)
            GuildBattleMissionDesc.gameObject.SetActive(false);
        else
            this.GuildBattleMissionDesc.text = mission_data.mission_desc;

        cVIPManager vip = cVIPManager.Instance;

        // With no plays left, the VIP button replaces the normal one and shows the star cost of an
        // extra play. Both buttons show the remaining and maximum counts in the same format.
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
    /// Maps a score to a letter by the index of the band in reward list 1 that contains it: index 0
    /// gives S, down to index 5, which gives F. A match past index 5 falls through the switch and
    /// the search goes on; if no letter is found, the result is F.
    /// </summary>
    string GetGuildRank(int score)
    {
        List<DataFormScoreRewardInfo> reward_list = GameData.Instance.mScoreRewardInfo.toList(1);   // 길드 레이드에서 쓰던 스코어와 같이사용함

        for (int i = 0; i < reward_list.Count; ++i)
        {
            if (reward_list[i].target_start_score <= score
                && reward_list[i].target_end_score >= score)
            {
                switch (i)
                {
                    case 0: return "S";
                    case 1: return "A";
                    case 2: return "B";
                    case 3: return "C";
                    case 4: return "D";
                    case 5: return "F";
                    default:
                        break;
                }
            }
        }

        return "F"; 
    }

    #region aleter

    void doBack()
    {
        SceneChanger.LoadLevelPrev();
    }

    /// <summary>
    /// Entry is gated by two checks in order, battle time and then is_open below zero, and each
    /// failure shows an OK popup. Only when both pass are the core type set and the team lobby
    /// loaded.
    /// </summary>
    void OnBattleReadyButton()
    {
        cGuildBattleInfo info = GlobalData.Instance.GuildDataInfo.GuildBattleInfo;

        if (info.isEnterGuildBattle == false)
        {
            string notice_text = DataString.Get("UI_TEXT_GUILD_BATTLE_NOT_TIME");
            Popup.Show(notice_text, Popup.Type.OK);
        }
        else
        {
            if (info.is_open < 0)
            {
                string notice_text = DataString.Get("UI_TEXT_GUILD_BATTLE_CHECK");
                Popup.Show(notice_text, Popup.Type.OK);
            }
            else
            {
                // CoreType is set before the load, so it already reads GuildBattle when the team
                // lobby scene starts.
                GlobalData.Instance.CoreType = ECoreType.GuildBattle;
                SceneChanger.LoadLevel("GuildBattleTeamLobby");
            }
        }
    }

    #region network
    /// <summary>
    /// Handles the server reply to buying an extra play. next_step_callback receives 0 on failure
    /// and 1 on success. For a non-global error it is called only after the user presses OK on the
    /// error popup.
    /// </summary>
    void ResultGuildBattleVipPlayCountBuy(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int ret = res.Status;

        if (ret != 200)
        {
            // Global errors skip this screen's popup and report failure at once.
            if (res.is_global_error == true)
            {
                next_step_callback(0);
                return;
            }

            Popup pop = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
            pop.clickOk = delegate()
            {
                next_step_callback(0);
            };

            return;
        }

        LitJson.JsonData json = res.ResultJson;

        // On status 200, the reply's star balance and play counters overwrite the shared values
        // before success is reported.
        GlobalData.Instance.UserInfo.mStar = (int)json["current_star"];
        GlobalData.Instance.GuildDataInfo.GuildBattleInfo.max_play_cnt = (int)json["max_play_cnt"];
        GlobalData.Instance.GuildDataInfo.GuildBattleInfo.use_play_cnt = (int)json["use_play_cnt"];

        next_step_callback(1);
    }
    #endregion network
    #endregion aleter

    #region click_event
    void OnRewardInfoButton()
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_guildbattle_Reward");
        // The reward popup is parented under the popup event handler's object, and the returned
        // child is not kept.
        GameObject child = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
    }

    void OnShowRankInfo()
    {
        if (RankListCallback != null)
        {
            RankListCallback();

            // After the callback, the parent panel is refreshed if there is one, so widgets the
            // callback changed are redrawn.
            UIPanel panel = transform.parent.GetComponent<UIPanel>();

            if (panel != null)
            {
                transform.parent.GetComponent<UIPanel>().Refresh();
            }
        }
    }

    void OnShowPrevRankInfo()
    {
        // Same flow as OnShowRankInfo, for the previous day's list.
        if (RankListPrevDayCallBack != null)
        {
            RankListPrevDayCallBack();

            UIPanel panel = transform.parent.GetComponent<UIPanel>();

            if (panel != null)
            {
                transform.parent.GetComponent<UIPanel>().Refresh();
            }
        }
    }
    #endregion click_event
}
