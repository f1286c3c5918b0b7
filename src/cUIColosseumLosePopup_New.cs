using UnityEngine;

/// <summary>
/// Loss screen of the newer PVP result popup. It fills the single list row with the player's own
/// entry, either from live colosseum state or from a replayed history record. It also supplies the
/// two animation names and plays the loss sound.
/// </summary>
public class cUIColosseumLosePopup_New : cUIResultPVPPopupBase
{
	public void SetListItem()
	{
		cColosseumMyInfo me_info = GlobalData.Instance.ColosseumMyInfo;
		cColosseumEnemyList.cColosseumEnemyInfo enemy_info = GlobalData.Instance.ColosseumEnemyList.list[GlobalData.Instance.ColosseumTargetEnemyIndex];

		// The player's leader is the leader of placement group 1. The row shows that hero's info
		// number and costume, the lord level, the nickname and the player's colosseum rank.
		int leader_hero_no = cPlacementGroupManager.Instance.getGroupLeaderHeroNo(1);
		cHeroInfo heroInfo = GlobalData.Instance.UserInfo.GetHero(leader_hero_no);
		cUserInfo user = GlobalData.Instance.UserInfo;
		ListItem[0].SetData(heroInfo.hero_info_no, user.LordInfo.Level, user.mNick, me_info.rank, true, heroInfo.CostumeInfo.costume_info_no);
	}

	public void SetReplayListItem()
	{
		// In a replay, the row shows whichever side of the history record the player was on: the
		// attacker fields if the player attacked, otherwise the defender fields. Costume is passed
		// as 0.
		if(GlobalData.Instance.UserInfo.mUserNo == GlobalData.Instance.CurrentHistory.attack_user_no)
		{
			ListItem[0].SetData(GlobalData.Instance.CurrentHistory.attack_leader_mercenary_info_no, GlobalData.Instance.CurrentHistory.attack_user_level, GlobalData.Instance.CurrentHistory.attack_user_name, GlobalData.Instance.CurrentHistory.pvp_attack_user_rank, true,0);
		}
		else
		{
			ListItem[0].SetData(GlobalData.Instance.CurrentHistory.defense_leader_mercenary_info_no, GlobalData.Instance.CurrentHistory.defense_user_level, GlobalData.Instance.CurrentHistory.defense_user_name, GlobalData.Instance.CurrentHistory.pvp_defense_user_rank, true,0);

		}
	}

	protected override string GetAnimationName()
	{
		return "pvp_resultlose_new_1";
	}
	protected override string GetAnimationName2()
	{
		return "pvp_resultlose_new_2";
	}

	public void SoundLosePlay()
	{
		ESoundManager.Instance.Play(27);
	}
}
