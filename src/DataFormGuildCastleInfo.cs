// Row of the GuildCastleInfo table (DBReaderGuildCastleInfo).
#region using
#endregion

public class DataFormGuildCastleInfo : IDataForm
{
	public int castle_info_no;
	public string castle_name;
	/// <summary>
	/// These are plain fields only. The class does not check that start_guild_level is at most
	/// end_guild_level, and strings stay null until assigned.
	/// </summary>
	public int start_guild_level;
	public int end_guild_level;
	public int castle_type;
	public int grade_type;
	public string description;
	public string castle_icon;
	public int space_num;
	public int ranking_reward_group_no;
	public int buff_item_info_no;
	public string field_map_prefab_name;
	public string status;
}
