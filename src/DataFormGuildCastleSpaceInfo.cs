// Row of the GuildCastleSpaceInfo table (DBReaderGuildCastleSpaceInfo).
#region using
#endregion

public class DataFormGuildCastleSpaceInfo : IDataForm
{
	public int castle_space_info_no;
	public int castle_info_no;
	public int space_num;
	/// <summary>
	/// The three occupy bonus ints sit side by side. This class picks none of them and derives
	/// nothing from them.
	/// </summary>
	public int cold_occupy_bonus;
	public int occupy_bonus;
	public int hot_occupy_bonus;
	public int token_bonus;
	public int reward_info_no;
	public int mission_info_no;
	public string map_name;
	public string status;
}
