// Row of the GuildInfo table (DBReaderGuildInfo).
#region using
#endregion

public class DataFormGuildInfo : IDataForm
{
	public int guild_level;
	/// <summary>
	/// These are plain ints and one string. Nothing is derived or checked here.
	/// </summary>
	public int need_fame_exp;
	public int need_peace_exp;
	public int need_research_exp;
	public int max_member;
	public int gold_buff;
	public int item_buff;
	public int boss_battle_info_no;
	public string bg_name;
}
