using UnityEngine;

/// <summary>
/// Win screen of the newer PVP result popup. It fills two list rows: row 0 is the opponent and row
/// 1 is the player, taken from live colosseum state or from a replayed history record. It also sets
/// the streak display, supplies the two animation names and plays the win sound.
/// </summary>
public class cUIColosseumWinPopup_New : cUIResultPVPPopupBase
{
	public UILabel Streak;
	public GameObject[] StreakObjects;

	public void SetData(bool bShow = true)
	{
		// The streak appears only when the best streak is above 1 and bShow is true. Otherwise all
		// streak objects are hidden.
		if(GlobalData.Instance.ColosseumMyInfo.max_win_streak > 1 && bShow)
		{
			Streak.text = DataString.Get("UI_TEXT_STREAK", new object[] {"<>STREAK<>", GlobalData.Instance.ColosseumMyInfo.max_win_streak});
		}
		else
		{
			for(int i = 0 ; i < StreakObjects.Length ; i++)
			{
				StreakObjects[i].SetActive(false);
			}
		}
	}

	public void SetListItem()
	{
		cColosseumMyInfo me_info = GlobalData.Instance.ColosseumMyInfo;
		// The opponent is the enemy list entry at the current target index, so that index must be
		// in range.
		cColosseumEnemyList.cColosseumEnemyInfo enemy_info = GlobalData.Instance.ColosseumEnemyList.list[GlobalData.Instance.ColosseumTargetEnemyIndex];

		int leader_hero_no = cPlacementGroupManager.Instance.getGroupLeaderHeroNo(1);
		cHeroInfo heroInfo = GlobalData.Instance.UserInfo.GetHero(leader_hero_no);
		cUserInfo user = GlobalData.Instance.UserInfo;
		// The fifth argument marks whether the row is the player's own: false for the opponent and
		// true for the player.
		ListItem[0].SetData(enemy_info.leader_mercenary_info_no, enemy_info.level, enemy_info.nickname, enemy_info.rank, false, enemy_info.costume_info_no);
		ListItem[1].SetData(heroInfo.hero_info_no, user.LordInfo.Level, user.mNick, me_info.rank, true, heroInfo.CostumeInfo.costume_info_no);
	}

	public void SetReplayListItem()
	{
		// If the player attacked, the defender is the opponent in row 0 and the attacker fills row
		// 1. Otherwise the attacker goes in row 0 and the defender in row 1. Costume is passed as
		// 0 in replays.
		if(GlobalData.Instance.UserInfo.mUserNo == GlobalData.Instance.CurrentHistory.attack_user_no)
		{
			ListItem[0].SetData(GlobalData.Instance.CurrentHistory.defense_leader_mercenary_info_no, GlobalData.Instance.CurrentHistory.defense_user_level, GlobalData.Instance.CurrentHistory.defense_user_name, GlobalData.Instance.CurrentHistory.pvp_defense_user_rank, false,0);
			ListItem[1].SetData(GlobalData.Instance.CurrentHistory.attack_leader_mercenary_info_no, GlobalData.Instance.CurrentHistory.attack_user_level, GlobalData.Instance.CurrentHistory.attack_user_name, GlobalData.Instance.CurrentHistory.pvp_attack_user_rank, true,0);
		}
		else
		{
			ListItem[0].SetData(GlobalData.Instance.CurrentHistory.attack_leader_mercenary_info_no, GlobalData.Instance.CurrentHistory.attack_user_level, GlobalData.Instance.CurrentHistory.attack_user_name, GlobalData.Instance.CurrentHistory.pvp_attack_user_rank, false,0);
			ListItem[1].SetData(GlobalData.Instance.CurrentHistory.defense_leader_mercenary_info_no, GlobalData.Instance.CurrentHistory.defense_user_level, GlobalData.Instance.CurrentHistory.defense_user_name, GlobalData.Instance.CurrentHistory.pvp_defense_user_rank, true,0);
		}
	}

	protected override string GetAnimationName()
	{
		return "pvp_result_win_1";
	}

	protected override string GetAnimationName2()
	{
		return "pvp_result_win_2";
	}

	public void SoundWinPlay()
	{
		ESoundManager.Instance.Play(26);
	}
}
