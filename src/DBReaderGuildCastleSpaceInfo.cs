/// <summary>
/// Reads eleven-column guild_castle_space_info rows into DataGuildCastleSpaceInfo, one
/// DataFormGuildCastleSpaceInfo each, using eDB_GuildCastleSpaceType positions.
/// </summary>
public class DBReaderGuildCastleSpaceInfo : DBReader<DataGuildCastleSpaceInfo>
{
    public DBReaderGuildCastleSpaceInfo(DataGuildCastleSpaceInfo data) : base(data) { }

    public override string file_name { get { return "guild_castle_space_info"; } }

    protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 11)
        {
            ShowLengthError(arr);
            return false;
        }

        // Rows whose status is not "A" are rejected with false before anything is parsed, and no
        // error is shown for them.
        if (arr[(int)eDB_GuildCastleSpaceType.STATUS] != "A")
            return false;

        DataFormGuildCastleSpaceInfo form   = new DataFormGuildCastleSpaceInfo();

        form.castle_space_info_no   = int.Parse(arr[(int)eDB_GuildCastleSpaceType.CASTLE_SPACE_INFO_NO]);
        // Every numeric column goes through int.Parse, so a blank cell throws instead of reading
        // as zero. map_name and status stay as text, and status is always "A" by this point.
        form.castle_info_no         = int.Parse(arr[(int)eDB_GuildCastleSpaceType.CASTLE_INFO_NO]);
        form.space_num              = int.Parse(arr[(int)eDB_GuildCastleSpaceType.SPACE_NUM]);
        form.cold_occupy_bonus      = int.Parse(arr[(int)eDB_GuildCastleSpaceType.COLD_OCCUPY_BONUS]);
        form.occupy_bonus           = int.Parse(arr[(int)eDB_GuildCastleSpaceType.OCCUPY_BONUS]);
        form.hot_occupy_bonus       = int.Parse(arr[(int)eDB_GuildCastleSpaceType.HOT_OCCUPY_BONUS]);
        form.token_bonus            = int.Parse(arr[(int)eDB_GuildCastleSpaceType.TOKEN_BONUS]);
        form.reward_info_no         = int.Parse(arr[(int)eDB_GuildCastleSpaceType.REWARD_INFO_NO]);
        form.mission_info_no        = int.Parse(arr[(int)eDB_GuildCastleSpaceType.MISSION_INFO_NO]);
        form.map_name               = arr[(int)eDB_GuildCastleSpaceType.MAP_NAME];
        form.status                 = arr[(int)eDB_GuildCastleSpaceType.STATUS];

        return mData.Add(form);
    }
}
