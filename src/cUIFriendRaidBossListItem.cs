// A row of the hidden bosses (cUIFriendRaidList): the boss, who found it, its hit points and how long it is left; its button opens
// the boss's team lobby.
public class cUIFriendRaidBossListItem : cUIScrollListBase
{
	public UILabel Name;
	public UILabel Detect_Player;	// who found it
	public UISlider Boss_HP;
	public UILabel HP_Text;
	public UILabel RemainTime;

	private cRaidBossListInfo mData;

	public void SetData(cRaidBossListInfo data)
	{
		mData = data;

		DataFormHero boss = GameData.Instance.mHugeBoss.GetHero(data.boss_info_no);
		Name.text = LocalDefine.GetConcatString("Lv", data.boss_level, " ", boss.mRealName);
		Detect_Player.text = data.owner_nickname;
		Boss_HP.value = cRaidBossListBase.GetBossHpPer(data.boss_hp, data.boss_max_hp);
		HP_Text.text = LocalDefine.GetConcatString(data.boss_hp, "/", data.boss_max_hp);

		if (data.status == 7 || data.status == 17)
			RemainTime.text = DataString.Get("UI_FRIEND_RAID_STATUS_SUCCESS");
		else if (data.status == 9 || data.end_dt <= GameInfo.Instance.GetCurrentUnixTime())
			RemainTime.text = DataString.Get("UI_FRIEND_RAID_STATUS_FAILED");
		else
			RemainTime.text = DataString.Get("UI_FRIEND_RAID_STATUS_REMAIN", "<>REMAIN<>", Util.GetRemainTime(data.end_dt - GameInfo.Instance.GetCurrentUnixTime()));
	}

	void OnSelectButton()
	{
		// The team lobby asks for the boss by the sequence of CurrentRaid.
		cRaidBossInfo raid = new cRaidBossInfo();
		raid.raid_boss_seq = mData.raid_boss_seq;
		raid.boss_info_no = mData.boss_info_no;
		GlobalData.Instance.RaidInfo.CurrentRaid = raid;

		SceneChanger.LoadLevel("FriendRaidTeamLobby");
	}
}
