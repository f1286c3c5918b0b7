/*
 * Fills one row of the friend-raid ranking list and lets the player visit another ranked user's
 * lobby. SetData keeps the rank entry in mInfo. OnVisitButton later reads its user_no, locks the
 * screen and sends a visit request. ResultVisitFriend parses the reply into a cFriendInfo and
 * stores it in cLobbyVisitFriend.mFriendInfo. The Protocol.OnFinish handler, set before the
 * request, unlocks the screen and opens the visit screen on success.
 */
using System;
using UnityEngine;

public class cUIFriendRaidRankListItem : cUIScrollListBase
{
    public UILabel		Rank;
	public UISprite		RankImg;
    public UITexture	Icon;
    public UILabel		Nickname;
    public UILabel		BattleCount;
    public UILabel		Score;
    public UIButton		VisitButton;

    private cBattleRankInfo mInfo;

    public void SetData(cBattleRankInfo info)
    {
        mInfo = info;

        SetRank(info.rank);

        DataFormHero data = cDataUtil.GetDataFormHero(info.leader_mercenary_info_no);
        Icon.mainTexture = Util.getFaceTex(data, info.leader_costume_info_no);

        Nickname.text    = info.nickname;
        // The entry must be a cBattleRankInfoWithRaid at runtime, since the cast throws otherwise.
        BattleCount.text = DataString.Get("UI_FRIEND_RAID_BATTLE_COUNT", "<>BATTLE_COUNT<>", ((cBattleRankInfoWithRaid)info).battle_count);
        // Adds thousands separators, e.g. 1234567 shows as "1,234,567" and 0 as "0".
        Score.text       = info.score.ToString("#,##0");

        // A row showing the player's own user number cannot be visited.
        VisitButton.isEnabled = info.user_no != GlobalData.Instance.UserInfo.mUserNo;
    }

    void SetRank(int rank)
    {
        // Ranks 1 to 3 use medal sprites numbered rank minus one (00–02) instead of the label. Any
        // other value, including 0 or negatives, is printed as text.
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
            Rank.text          = rank.ToString();
        }
    }

    void OnVisitButton()
    {
        int friend_user_no = mInfo.user_no;
        ScreenLock.Instance.LockNetwork();
        // OnFinish is assigned before the request goes out, so the unlock and screen change are in
        // place for its completion.
        Protocol.OnFinish = (bool is_success)=>
        {
            ScreenLock.Instance.UnLock();
            if (is_success)
            {
                cLobbyVisitFriend.ShowVisitFriend(cLobbyVisitFriend.VisitType.NORMAL, null);
            }
        };
        Protocol.VisitFriend(friend_user_no, new tNetworkReceiver(this, ResultVisitFriend, cNetworkManager.ERetryType.ForceRetry));
    }

    static cNetworkManager.RequestFinishDelegate cro;
    protected void ResultVisitFriend(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int resultCode = res.Status;
        // Any non-200 status takes the failure path with 0. Global errors skip the popup; other
        // errors continue only after the OK button is clicked.
        if (resultCode != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }
            PopupBase popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
            popup.clickOk = (() =>
            {
                next_step_callback(0);
            });
            return;
        }

        LitJson.JsonData result = res.ResultJson;
        if (result == null)
        {
            next_step_callback(0);
            return;
        }

        int user_no                   = (int)result["user_no"];
        string nick_name              = (string)result["nick_name"];
        int hero_no                   = (int)result["hero_no"];
        int level                     = (int)result["level"];
        int leader_mercenary_no       = (int)result["leader_mercenary_no"];
        int leader_mercenary_info_no  = (int)result["leader_mercenary_info_no"];
        int leader_mercenary_exp      = (int)result["leader_mercenary_exp"];
        string guild_name             = string.Empty;

        // guild_name is optional in the reply and is checked through the IDictionary view. Without
        // it the guild name stays empty.
        if (((System.Collections.IDictionary)result).Contains("guild_name"))
        {
            guild_name = (string)result["guild_name"];
        }

        cFriendInfo fi = new cFriendInfo();
        fi.addFriend(user_no, nick_name, string.Empty, hero_no, 0, level, 0, leader_mercenary_no, leader_mercenary_info_no, leader_mercenary_exp, cFriendInfo.EFriendType.None, 0, 0);
        fi.SetGuildName(guild_name);

        LitJson.JsonData hero_info_list = LocalDefine.getSimpleHeroListWithJsonData(result);
        int hero_cnt = hero_info_list.Count;
        // Heroes that AddDetailHero cannot build are skipped. The leader is the hero whose hero_no
        // matches leader_mercenary_no; if none matches, LeaderHero is not set here.
        for (int i = 0; i < hero_cnt; i++)
        {
            cHeroInfo info = LocalDefine.AddDetailHero(hero_info_list[i], true);
            if (info == null)
                continue;
            fi.AddOldHero(info);
            if (info.hero_no == leader_mercenary_no)
                fi.LeaderHero = info;
        }

        // Assigned before next_step_callback(1), so the parsed friend is in place when the success
        // step runs.
        cLobbyVisitFriend.mFriendInfo = fi;

        next_step_callback(1);
    }
}
