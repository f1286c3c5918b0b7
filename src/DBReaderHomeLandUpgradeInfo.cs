/// <summary>
/// Reads eight-column home_land_upgrade_info rows into DataFormHomeLandUpgradeInfo entries of
/// DataHomeLandUpgradeInfo. name is kept as text, and the other six fields are parsed as integers.
/// </summary>
public class DBReaderHomeLandUpgradeInfo : DBReader<DataHomeLandUpgradeInfo>
{
    public DBReaderHomeLandUpgradeInfo(DataHomeLandUpgradeInfo data) : base(data) { }

    public override string file_name { get { return "home_land_upgrade_info"; } }

    protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 8)
        {
            ShowLengthError(arr);
            return false;
        }

        DataFormHomeLandUpgradeInfo form = new DataFormHomeLandUpgradeInfo();
        form.home_land_upgrade_info_no  = int.Parse(arr[(int)eHomeLandUpgradeInfoType.HOME_LAND_UPGRADE_INFO_NO]);
        form.name                       = arr[(int)eHomeLandUpgradeInfoType.NAME];
        form.value                      = int.Parse(arr[(int)eHomeLandUpgradeInfoType.VALUE]);
        // min_level and max_level are copied exactly as given, and nothing here compares them with
        // each other or with condition_level.
        form.min_level                  = int.Parse(arr[(int)eHomeLandUpgradeInfoType.MIN_LEVEL]);
        form.max_level                  = int.Parse(arr[(int)eHomeLandUpgradeInfoType.MAX_LEVEL]);
        form.condition_info_no          = int.Parse(arr[(int)eHomeLandUpgradeInfoType.CONDITION_INFO_NO]);
        form.condition_level            = int.Parse(arr[(int)eHomeLandUpgradeInfoType.CONDITION_LEVEL]);

        return mData.Add(form);
    }
}
