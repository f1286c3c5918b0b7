/// <summary>
/// Loads fifteen-column guild_castle_info rows into DataGuildCastleInfo as DataFormGuildCastleInfo
/// entries, finding every column through eDB_GuildCastleType.
/// </summary>
public class DBReaderGuildCastleInfo : DBReader<DataGuildCastleInfo>
{
    public DBReaderGuildCastleInfo(DataGuildCastleInfo data) : base(data) { }

    public override string file_name { get { return "guild_castle_info"; } }

    protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 15)
        {
            ShowLengthError(arr);
            return false;
        }

        // The status check runs before any parsing, so a non-"A" row is rejected with false even
        // if its other columns would not parse. No length error is shown for such a row.
        if (arr[(int)eDB_GuildCastleType.STATUS] != "A")
            return false;

        DataFormGuildCastleInfo form = new DataFormGuildCastleInfo();

        form.castle_info_no             = int.Parse(arr[(int)eDB_GuildCastleType.CASTLE_INFO_NO]);
        // Name, description, icon and prefab name are kept as raw text, and the remaining columns
        // go through int.Parse and throw on non-numeric text. Status is copied as well, so every
        // stored entry carries "A".
        form.castle_name                = arr[(int)eDB_GuildCastleType.CASTLE_NAME];
        form.start_guild_level          = int.Parse(arr[(int)eDB_GuildCastleType.START_GUILD_LEVEL]);
        form.end_guild_level            = int.Parse(arr[(int)eDB_GuildCastleType.END_GUILD_LEVEL]);
        form.castle_type                = int.Parse(arr[(int)eDB_GuildCastleType.CASTLE_TYPE]);
        form.grade_type                 = int.Parse(arr[(int)eDB_GuildCastleType.GRADE_TYPE]);
        form.description                = arr[(int)eDB_GuildCastleType.DESCRIPTION];
        form.castle_icon                = arr[(int)eDB_GuildCastleType.CASTLE_ICON];
        form.space_num                  = int.Parse(arr[(int)eDB_GuildCastleType.SPACE_NUM]);
        form.ranking_reward_group_no    = int.Parse(arr[(int)eDB_GuildCastleType.RANKING_REWARD_GROUP_NO]);
        form.buff_item_info_no          = int.Parse(arr[(int)eDB_GuildCastleType.BUFF_ITEM_INFO_NO]);
        form.field_map_prefab_name      = arr[(int)eDB_GuildCastleType.FIELD_MAP_PREFAB_NAME];
        form.status                     = arr[(int)eDB_GuildCastleType.STATUS];

        return mData.Add(form);
    }
}
