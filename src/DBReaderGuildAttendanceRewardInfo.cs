/// <summary>
/// Converts eight-column guild_attendance_reward_info rows into DataFormGuildAttendanceRewardInfo
/// entries of DataGuildAttendanceRewardInfo. Each entry holds a guild level, an attendance member
/// figure and two reward slots.
/// </summary>
public class DBReaderGuildAttendanceRewardInfo : DBReader<DataGuildAttendanceRewardInfo>
{
    public DBReaderGuildAttendanceRewardInfo(DataGuildAttendanceRewardInfo data) : base(data) { }

    public override string file_name { get { return "guild_attendance_reward_info"; } }

    protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 8)
        {
            ShowLengthError(arr);
            return false;
        }

        DataFormGuildAttendanceRewardInfo form = new DataFormGuildAttendanceRewardInfo();
        form.guild_level = int.Parse(arr[(int)eGuildAttendanceRewardInfoDBType.GUILD_LEVEL]);
        form.attendance_member = int.Parse(arr[(int)eGuildAttendanceRewardInfoDBType.ATTENDANCE_MEMBER]);
        // Each slot is a type, an info number and a count. All eight columns must be integers,
        // because int.Parse throws a FormatException on blank or non-numeric text instead of
        // falling back to zero.
        form.target_type1 = int.Parse(arr[(int)eGuildAttendanceRewardInfoDBType.TARGET_TYPE1]);
        form.target_info_no1 = int.Parse(arr[(int)eGuildAttendanceRewardInfoDBType.TARGET_INFO_NO1]);
        form.target_cnt1 = int.Parse(arr[(int)eGuildAttendanceRewardInfoDBType.TARGET_CNT1]);
        form.target_type2 = int.Parse(arr[(int)eGuildAttendanceRewardInfoDBType.TARGET_TYPE2]);
        form.target_info_no2 = int.Parse(arr[(int)eGuildAttendanceRewardInfoDBType.TARGET_INFO_NO2]);
        form.target_cnt2 = int.Parse(arr[(int)eGuildAttendanceRewardInfoDBType.TARGET_CNT2]);

        return mData.Add(form);
    }
}
