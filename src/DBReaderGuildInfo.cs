/// <summary>
/// Parses nine-column guild_info rows into DataFormGuildInfo entries of DataGuildInfo. A row of any
/// other width returns false without calling ShowLengthError.
/// </summary>
public class DBReaderGuildInfo : DBReader<DataGuildInfo>
{
    public DBReaderGuildInfo(DataGuildInfo data) : base(data) { }

    public override string file_name { get { return "guild_info"; } }

    protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 9) return false;

        DataFormGuildInfo form = new DataFormGuildInfo();
        form.guild_level = int.Parse(arr[(int)eDB_GuildInfoType.GUILD_LEVEL]);
        form.need_fame_exp = int.Parse(arr[(int)eDB_GuildInfoType.NEED_FAME_EXP]);
        form.need_peace_exp = int.Parse(arr[(int)eDB_GuildInfoType.NEED_PEACE_EXP]);
        form.need_research_exp = int.Parse(arr[(int)eDB_GuildInfoType.NEED_RESEARCH_EXP]);
        form.max_member = int.Parse(arr[(int)eDB_GuildInfoType.MAX_MEMBER]);
        form.gold_buff = int.Parse(arr[(int)eDB_GuildInfoType.GOLD_BUFF]);
        form.item_buff = int.Parse(arr[(int)eDB_GuildInfoType.ITEM_BUFF]);
        // Of the numeric columns, only the boss battle column tolerates bad input: empty or
        // non-numeric text leaves boss_battle_info_no at 0 instead of throwing as the other
        // numeric columns do.
        if (!int.TryParse(arr[(int)eDB_GuildInfoType.BOSS_BATTLE_INFO_NO], out form.boss_battle_info_no))
        {
            form.boss_battle_info_no = 0;
        }

        form.bg_name = arr[(int)eDB_GuildInfoType.BG_NAME];
        
        return mData.Add(form);
    }

}
