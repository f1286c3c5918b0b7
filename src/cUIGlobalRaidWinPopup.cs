/*
 * Global raid result popup on the rank result base, reusing the friend raid result clip. SetData
 * stores the outcome and shows this battle's damage beside the RaidInfo total. SetRank fills and
 * hides rank rows. After a win with last-attack reward info present, RunCustom opens the reward
 * popup once the base has run. Its two buttons load the raid select or the global team lobby
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUIGlobalRaidWinPopup : cUIRankResultPopupBase
{
    public UILabel AddDamage;
    public UILabel TotalDamage;
    public UILabel ContinueText;
    bool mIsWin;

    private void OnSelectBossButton()
    {
        SceneChanger.LoadLevel("RaidSelect");
    }
    
    private void OnGlobalBossLobbyButton()
    {
        SceneChanger.LoadLevel("GlobalRaidTeamLobby");
    }

    public void SetData(bool is_win, long damage)
    {
        // The stored outcome is read later by RunCustom, and it also chooses the win or lose
        // continue text.
        mIsWin = is_win;
        // A "+" is prefixed only when damage is above zero.
        if (damage > 0)
        {
            AddDamage.text = "+" + UIUtil.GetCommaNumber(damage);
        }
        else
        {
            AddDamage.text = UIUtil.GetCommaNumber(damage);
        }

        TotalDamage.text = UIUtil.GetCommaNumber(GlobalData.Instance.RaidInfo.GetMyScore());
        ContinueText.text = DataString.Get(is_win ? "UI_TEXT_RAID_WIN_CONTINUE_TEXT" : "UI_TEXT_RAID_LOSE_CONTINUE_TEXT");
    }

    protected override string GetAnimationName()
    {
        return "FriendRaid_result";
    }

	protected override List<cBattleRankInfo> getCurrentRank () {
		return GlobalData.Instance.RaidInfo.MyRankList;
	}

    public override void SetRank(List<cBattleRankInfo> rank_list)
    {
        int leader_hero_no = cPlacementGroupManager.Instance.getCurrentLeaderHeroNo();
        cHeroInfo leader_hero_info = GlobalData.Instance.UserInfo.GetHero(leader_hero_no);
        int user_no = GlobalData.Instance.UserInfo.mUserNo;
        // The loop stops when ListItem runs out, so extra ranks beyond the row count are silently
        // dropped.
        for (int i = 0; i < rank_list.Count; i++)
        {
            if (ListItem.Length <= i)
            {
                break;
            }
            ListItem[i].Rotate.SetActive(true);

            cBattleRankInfo battle_info = rank_list[i];
            // The downcast to cBattleRankInfoWithRaid requires every entry to be that subtype; a
            // row is flagged as the player's when its user_no matches.
            ListItem[i].SetData(battle_info.rank,
                battle_info.leader_mercenary_info_no,
                ((cBattleRankInfoWithRaid)battle_info).level,
                battle_info.nickname,
                battle_info.score, battle_info.user_no == user_no,
                battle_info.leader_costume_info_no
                );
        }

        // Hides the leftover rows, e.g. 2 ranks with 5 rows hide rows 2 to 4.
        for (int i = rank_list.Count; i < ListItem.Length; i++)
        {
            ListItem[i].Rotate.SetActive(false);
        }
    }

	protected override void RunCustom () {
		base.RunCustom ();
        // The reward popup opens only for a win with non-null LastAttackRewardInfo, and only after
        // base.RunCustom.
        if (mIsWin && GlobalData.Instance.RaidInfo.LastAttackRewardInfo != null)
        {
            LocalDefine.ShowLastAttackRewardPopup();
        }
	}
}
