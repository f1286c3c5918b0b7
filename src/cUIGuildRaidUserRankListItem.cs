/*
 * Fills one row of the guild raid user ranking and lets the player visit the listed user. SetData
 * stores the rank info and sets the rank, face, name, optional battle count and score. The visit
 * button sends a VisitFriend request. ResultVisitFriend turns the reply into a cFriendInfo stored
 * in cLobbyVisitFriend.mFriendInfo, and the finish handler then unlocks the screen and, on
 * success, calls ShowVisitFriend.
 */
using System;
using LitJson;
using UnityEngine;

public class cUIGuildRaidUserRankListItem : cUIScrollListBase
{
    public UILabel Rank;
    public UISprite RankImg;
    public UITexture Icon;
    public UILabel Nickname;
    public UILabel BattleCount;
    public UILabel Score;
    public UIButton VisitButton;

    private cBattleRankInfo mInfo;

    public void SetData(cBattleRankInfo info)
    {
        mInfo = info;
        SetRank(info.rank);

        Icon.mainTexture = Util.getFaceTex(cDataUtil.GetDataFormHero(info.leader_mercenary_info_no), info.leader_costume_info_no);

        // A level of 0 or below leaves the nickname bare; level 7 builds the label from "Lv.", 7,
        // a space and the name.
        if (info.level > 0)
        {
            Nickname.text = LocalDefine.GetConcatString("Lv.", info.level, " ", info.nickname);
        }
        else
        {
            Nickname.text = info.nickname;
        }

        // Only rows whose prefab assigns a BattleCount label read it, and those rows need info to
        // be a cBattleRankInfoWithRaid, since the cast throws otherwise.
        if (BattleCount != null)
        {
            BattleCount.text =
                DataString.Get("UI_FRIEND_RAID_BATTLE_COUNT",
                    "<>BATTLE_COUNT<>", ((cBattleRankInfoWithRaid)info).battle_count);

        }
        
        Score.text = info.score.ToString("#,##0");

        // The row for the player's own user number cannot be visited.
        VisitButton.isEnabled = !(mInfo.user_no == GlobalData.Instance.UserInfo.mUserNo);
    }


    /// <summary>
    /// Ranks 1 to 3 show a sprite whose suffix is the rank minus one (rank 2 uses _01), sized by
    /// MakePixelPerfect, and hide the number label; any other rank shows the number as text
    /// instead.
    /// </summary>
    private void SetRank(int rank)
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
    private void OnVisitButton()
    {
        int friend_user_no = mInfo.user_no;

        ScreenLock.Instance.LockNetwork();
        // Set before sending, so the unlock always follows the request, and the visit screen opens
        // only on success.
        Protocol.OnFinish = (bool is_success) =>
        {
            ScreenLock.Instance.UnLock();
            if (is_success)
            {
                cLobbyVisitFriend.ShowVisitFriend(cLobbyVisitFriend.VisitType.GUILD_NORMAL
										, null);
            }
        };

        Protocol.VisitFriend(friend_user_no, new tNetworkReceiver(this, ResultVisitFriend, cNetworkManager.ERetryType.ForceRetry));
        
    }

    protected void ResultVisitFriend(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        // Global errors end the step with 0 at once; other errors pass 0 only after the popup's
        // OK.
        if (status != 200) // OK
        {
            if (res.is_global_error == true)
            {
                next_step_callback(0);
                return;
            }

            Popup temp_popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
            temp_popup.clickOk = () =>
            {
                next_step_callback(0);
            };

            return;
        }
        
        JsonData result_json = res.ResultJson;

        // A success status without a reply body is treated as a failure.
        if (result_json == null)
        {
            next_step_callback(0);
            return;
        }

        int user_no = (int) result_json["user_no"];
        string nickName = (string)result_json["nick_name"];
        int hero_info_no = (int)result_json["hero_no"];
        int level = (int)result_json["level"];
        int leader_mer_no = (int)result_json["leader_mercenary_no"];
        int leader_mer_info_no = (int)result_json["leader_mercenary_info_no"];
        int leader_mer_exp = (int)result_json["leader_mercenary_exp"];
        string guild_name = string.Empty;


        // guild_name is optional in the reply and stays empty when absent.
        if (result_json.Contains("guild_name"))
        {
            guild_name = (string) result_json["guild_name"];
        }

        cFriendInfo data = new cFriendInfo();
        data.addFriend(user_no, nickName, "", hero_info_no, 0, level, 0, leader_mer_no, leader_mer_info_no, leader_mer_exp, cFriendInfo.EFriendType.None, 0, 0);
        data.SetGuildName(guild_name);

        JsonData jsonHeroList = LocalDefine.getSimpleHeroListWithJsonData(result_json);

        // 용병단원 초기화.
        int size = jsonHeroList.Count;
        // Heroes for which AddDetailHero returns null are skipped. The hero whose hero_no equals
        // leader_mercenary_no becomes LeaderHero; if none matches, the loop sets no leader.
        for (int index = 0; index < size; index++)
        {
            cHeroInfo add_hero = LocalDefine.AddDetailHero(jsonHeroList[index], true);
            if (add_hero != null)
            {
                data.AddOldHero(add_hero);

                //리더 설정.
                if (add_hero.hero_no == leader_mer_no)
                {
                    data.LeaderHero = add_hero;
                }
            }
        }

        // Stored before passing 1, so it is already in place when the finish handler opens the
        // visit screen.
        cLobbyVisitFriend.mFriendInfo = data;

        next_step_callback(1);
    }
}
