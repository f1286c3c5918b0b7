// Column indexes of the jumping_reward_info table, as DBReaderJumpingReward reads them (8 columns).
public enum eJumpingRewardType
{
	JUMPING_REWARD_INFO_NO,
	GROUEP_INFO_NO,
	TARGET_TYPE,
	TARGET_INFO_NO,
	TARGET_CNT,
	TITLE,
	SUB_TITLE,
	ICON,
}
