// Row of the BossBattleInfo table (DBReaderBossBattleInfo).
#region using
#endregion

public class DataFormBossBattleInfo : IDataForm
{
	public int boss_battle_info_no;
	public string map_name;
	public string position_name;
	public int boss_info_no;
	public int boss_level;
	public int boss_appear_zone;
	public int boss_appear_boss;
	public int need_ap;
	public int[] ranking_reward_group_no;
	/// <summary>
	/// ranking_reward_boss_level and ranking_reward_limit_reward_info_no are read with the same
	/// index in LocalDefine.GetRaidLimitReward, so entry i of one pairs with entry i of the other.
	/// </summary>
	public int[] ranking_reward_limit_reward_info_no;
	public int[] ranking_reward_boss_level;
	public int sound_info_no;
}
