// Row of the GuildAttendanceRewardInfo table (DBReaderGuildAttendanceRewardInfo).
#region using
#endregion

public class DataFormGuildAttendanceRewardInfo : IDataForm
{
	public int guild_level;
	public int attendance_member;
	/// <summary>
	/// The row carries two rewards as column triples: target_type1, target_info_no1 and target_cnt1
	/// form the first, and the columns ending in 2 form the second.
	/// </summary>
	public int target_type1;
	public int target_info_no1;
	public int target_cnt1;
	public int target_type2;
	public int target_info_no2;
	public int target_cnt2;
}
