/*
 * Guild battle result popup that places the guild's score on score-reward table group 1. It sets
 * each reward slot active or inactive, shows the reward box and name for the band holding the
 * score, fills a six-segment gauge, and shows the grade letter, score and joined member count.
 * Each OnRewardInfo button opens the detail of one entry of ranking reward group 15.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One reward slot: threshold labels for both states and the objects toggled between them.
/// </summary>
[Serializable]
public class cUIGuildBattleRewardInfo
{
    public UILabel ActiveScore;
    public UILabel InactiveScore;
    public GameObject ActiveObject;
    public GameObject InactiveObject;
}

public class cUIGuildBattleReward : PopupBase
{
    public UILabel GuildRank;
    public UILabel GuildBattleScore;
    public UISlider GuildBattleScoreGage;
    public UILabel GuildBattleEnterNumber;
    public UISprite GuildBattleRewardBox;
    public UILabel GuildBattleRewardName;
    public cUIGuildBattleRewardInfo[] GuildBattleRewardInfo;

	void Start () 
    {
        BuildUI();
	}

    void BuildUI()
    {
        cGuildBattleInfo guildBattleInfo = GlobalData.Instance.GuildDataInfo.GuildBattleInfo;
        GuildRank.text = GetGuildRank(guildBattleInfo.guild_score);

        int myGuildScore = guildBattleInfo.guild_score;
        int myRewardIndex = -1;
        int maxRewardScore = 0;
        List<DataFormScoreRewardInfo> datas = GameData.Instance.mScoreRewardInfo.toList(1);
        int[] startScores = new int[datas.Count];
        int[] endScores = new int[datas.Count];
        for (int i = 0; i < datas.Count; ++i)
        {
            if (i >= GuildBattleRewardInfo.Length )
            {
                break;
            }

            string score = Util.getValueWithCommaToString(datas[i].target_end_score);
            GuildBattleRewardInfo[i].ActiveScore.text = score;
            GuildBattleRewardInfo[i].InactiveScore.text = score;

            // A band matches when start <= score <= end; if bands overlapped, the last match wins.
            if (datas[i].target_start_score <= myGuildScore && datas[i].target_end_score >= myGuildScore)
            {
                myRewardIndex = i;
            }
            maxRewardScore = Mathf.Max(maxRewardScore, datas[i].target_start_score);

            // A slot is active once the score reaches its start score, so every slot whose start
            // is at or below the score is lit.
            if (datas[i].target_start_score <= myGuildScore)
            {
                // active
                GuildBattleRewardInfo[i].InactiveObject.SetActive(false);
                GuildBattleRewardInfo[i].ActiveObject.SetActive(true);
            }
            else
            {
                // inactive
                GuildBattleRewardInfo[i].InactiveObject.SetActive(true);
                GuildBattleRewardInfo[i].ActiveObject.SetActive(false);
            }  

            // Scores are stored in reverse of datas order, so entry i lands at Count-1-i.
            startScores[datas.Count - (1 + i)] = datas[i].target_start_score;
            endScores[datas.Count - (1 + i)] = datas[i].target_end_score;
        }
        if (myRewardIndex == -1)
        {
            GuildBattleRewardBox.gameObject.SetActive(false);
            GuildBattleRewardName.gameObject.SetActive(false);
        }
        else
        {
            // Band indexes 3 to 5 share one box sprite, while 0 to 2 each have their own. An index
            // above 5 keeps the sprite from the prefab but still shows the band name.
            if (myRewardIndex == 3 || myRewardIndex == 4 || myRewardIndex == 5)
            {
                GuildBattleRewardBox.spriteName = "Icon_01";
            }
            else if (myRewardIndex == 2)
            {
                GuildBattleRewardBox.spriteName = "Icon_47";
            }
            else if (myRewardIndex == 1)
            {
                GuildBattleRewardBox.spriteName = "Icon_48";
            }
            else if (myRewardIndex == 0)
            {
                GuildBattleRewardBox.spriteName = "Icon_59";
            }

            GuildBattleRewardName.text = datas[myRewardIndex].score_name;
        }
        int scoreIndex = 0;
        // scoreIndex ends as the last reversed entry the score reaches, or 0 if none.
        for (int i = 0; i < startScores.Length; ++i)
        {
            if (myGuildScore >= startScores[i])
            {
                scoreIndex = i;
            }
        }

        int maxScore = endScores[scoreIndex] - startScores[scoreIndex];
        int myScore = myGuildScore - startScores[scoreIndex];
        // Each band fills one sixth of the gauge, clamped to 0..1. With reversed starts 1000,
        // 2000, 3000 and ends 2000, 3000, 4000, a score of 2500 gives scoreIndex 1, maxScore 1000
        // and myScore 500, so 1/6 + 0.5/6 = 0.25.
        float progress = Mathf.Clamp01((scoreIndex / 6.0f) + (((float)myScore / (float)maxScore)) / 6.0f);
        GuildBattleScoreGage.value = progress;

        GuildBattleScore.text = Util.getValueWithCommaToString(guildBattleInfo.guild_score);
        GuildBattleEnterNumber.text = DataString.Get("UI_LABEL_PERSON_NUMBER", "<>NO<>", guildBattleInfo.guild_members_rank_list.join_member_count);
    }

    /// <summary>
    /// The letter comes from the position of the first band containing score: 0 to 4 give S to D,
    /// and 5 gives F, as does a score in no band.
    /// </summary>
    private string GetGuildRank(int score)
    {
        List<DataFormScoreRewardInfo> datas = GameData.Instance.mScoreRewardInfo.toList(1);

        for (int i = 0; i < datas.Count; ++i)
        {
            if (datas[i].target_start_score <= score && datas[i].target_end_score >= score)
            {
                switch (i)
                {
                    case 0:     return "S";
                    case 1:     return "A";
                    case 2:     return "B";
                    case 3:     return "C";
                    case 4:     return "D";
                    case 5:     return "F";

                    default:
                        break;
                }
            }
        }
        return "F";
    }

    private void OnRewardInfo1()
    {
        ShowRewardInfo(0);
    }

    private void OnRewardInfo2()
    {
        ShowRewardInfo(1);
    }

    private void OnRewardInfo3()
    {
        ShowRewardInfo(2);
    }

    private void OnRewardInfo4()
    {
        ShowRewardInfo(3);
    }

    private void OnRewardInfo5()
    {
        ShowRewardInfo(4);
    }

    private void OnRewardInfo6()
    {
        ShowRewardInfo(5);
    }

    /// <summary>
    /// Group 15 rows are sorted by target_start_ranking from highest to lowest, so button n opens
    /// the n-th row of that order. An index past the list opens nothing.
    /// </summary>
    void ShowRewardInfo(int nIndex)
    {
        List<DataFormRankingRewardInfo> dataList = GameData.Instance.mRankingRewardInfo.ToListWithGroupNo(15);
        dataList.Sort(delegate(DataFormRankingRewardInfo x, DataFormRankingRewardInfo y)
        {
            return y.target_start_ranking.CompareTo(x.target_start_ranking);
        });
        if (nIndex >= dataList.Count)
        {
            return;
        }

        DataFormRankingRewardInfo info = dataList[nIndex];

        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_FriendRaidRewardDetail");
        GameObject instance = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        cUIFriendRaidRewardDetail cs = instance.GetComponent<cUIFriendRaidRewardDetail>();
        cs.MakeDarkBG(0.8f);
        cs.SetDataByRankingRewardInfoToJanggumai(info, string.Empty);
    }
}
