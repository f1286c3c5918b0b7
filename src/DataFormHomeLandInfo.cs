#region using
#endregion

/// <summary>
/// Row of the home land table keyed by land_level; the three reward tiers and storage caps apply at
/// that level.
/// </summary>
public class DataFormHomeLandInfo : IDataForm
{
	public int land_level;
	public int reward_type1_item_info_no;			// 채광 보상 1 등급
	public int reward_type2_item_info_no;			// 채광 보상 2 등급
	public int reward_type3_item_info_no;			// 채광 보상 3 등급
	public int ax_reward_info_no_1;
	public int ax_reward_info_no_2;
	public int ax_reward_info_no_3;
	public int need_level_up_point;					// 넥습값
    public int item_storage_capacity;				// 아이템 저장소 최대수
    public int gold_storage_capacity;				// 그릿 저장소 최대수
    public int land_cnt;							// 영지 강화 최대 횟수

    /// <summary>
    /// Upgrade type numbers are grouped by hundreds, so a new type should keep to its group's
    /// range.
    /// </summary>
    public enum UpgradeTypeNo
	{
		MINING = 101,	// 채광 효율
		STORAGE = 102,	// 저장 용량

		ATTACK = 301,	// 공격력
		DEFENCE = 302,	// 방어력
		HP = 303,		// 체력
	}

}
