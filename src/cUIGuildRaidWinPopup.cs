/*
 * Fills the guild raid result popup. SetData writes the damage labels and picks the win or lose
 * continue text. The overrides give the base result popup its animation name and rank list, and
 * SetRank writes that list into the base class ListItem slots. RunCustom opens the last-attack
 * reward popup after a win, but only when that reward exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIGuildRaidWinPopup : cUIRankResultPopupBase
{
    public UILabel AddDamage = null;
    public UILabel TotalDamage = null;
    public UILabel ContinueText = null;

    /// <summary>
    /// Set by SetData and read twice: for the continue text and later by RunCustom.
    /// </summary>
    bool mIsWin = false;


    protected void OnSelectBossButton()
    {
        SceneChanger.LoadLevel("GuildRaidSelect");
    }

    protected void OnGotoGuildButton()
    {
        SceneChanger.LoadLevel("GuildLobby");
    }

	protected void OnGuildBossLobbyButton()
	{
		SceneChanger.LoadLevel("GuildRaidTeamLobby");
	}


    #region [SetData]
	public void SetData(bool is_win, long damage)
    {
        mIsWin = is_win;

        // Only positive damage gets a + sign; 0 is shown bare.
        if(0 < damage){
            AddDamage.text = "+" + UIUtil.GetCommaNumber(damage, ",", 3);
        }else{
            AddDamage.text = UIUtil.GetCommaNumber(damage, ",", 3);
        }

		// The total comes from the global raid info, not from SetData's arguments.
		TotalDamage.text = UIUtil.GetCommaNumber(GlobalData.Instance.RaidInfo.GetMyScore(), ",", 3);

        ContinueText.text = DataString.Get(mIsWin ? "UI_TEXT_RAID_WIN_CONTINUE_TEXT" : "UI_TEXT_RAID_LOSE_CONTINUE_TEXT");
    }
    #endregion


    #region [cUIRankResultPopupBase]
    protected override string GetAnimationName()
    {
        return "FriendRaid_result";
    }

    protected override List<cBattleRankInfo> getCurrentRank()
    {
        return GlobalData.Instance.RaidInfo.MyRankList;
    }

    public override void SetRank(List<cBattleRankInfo> rank_list)
    {
        cPlacementGroupManager pInst = cPlacementGroupManager.Instance;
        
        int leader_hero_no = pInst.getCurrentLeaderHeroNo();
        cHeroInfo r_hero = GlobalData.Instance.UserInfo.GetHero(leader_hero_no);


        int user_no = GlobalData.Instance.UserInfo.mUserNo;
        // Fills at most ListItem.Length slots; extra ranks are dropped and unused slots are
        // hidden. Every entry must be a cBattleRankInfoWithRaid, or the cast throws. Example: 3
        // ranks and 5 slots show slots 0–2 and hide 3 and 4. The flag compares user numbers to
        // mark the player's own row.
        for (int i = 0; i < rank_list.Count; ++i)
        {
            if (ListItem.Length <= i)
            {
                break;
            }

            ListItem[i].Rotate.SetActive(true);

            cBattleRankInfo info = rank_list[i];
            ListItem[i].SetData(info.rank, info.leader_mercenary_info_no, ((cBattleRankInfoWithRaid)info).level,
                                info.nickname, info.score, info.user_no == user_no, info.leader_costume_info_no);
        }
        // 남은 항목은 비활성화 한다.
        for (int i = rank_list.Count; i < ListItem.Length; ++i)
        {
            ListItem[i].Rotate.SetActive(false);
        }
    }
    #endregion


    protected override void RunCustom()
    {
        base.RunCustom();

        // Base RunCustom runs first. The reward popup appears only after a win and only when a
        // last-attack reward has been recorded.
        if (!mIsWin)
            return;

        if (GlobalData.Instance.RaidInfo.LastAttackRewardInfo == null)
            return;

        LocalDefine.ShowLastAttackRewardPopup();
    }

}
