/// <summary>
/// Builds a DataFormHomeLandInfo from each eleven-column home_land_info row and adds it to
/// DataHomeLandInfo. Rows of another width go to ShowLengthError and return false.
/// </summary>
public class DBReaderHomeLandInfo : DBReader<DataHomeLandInfo>
{
    public DBReaderHomeLandInfo(DataHomeLandInfo data) : base(data) { }

    public override string file_name { get { return "home_land_info"; } }

    protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 11)
        {
            ShowLengthError(arr);
            return false;
        }

        DataFormHomeLandInfo form = new DataFormHomeLandInfo();
        // All eleven fields are integers found through eHomeLandInfoType positions. A blank or
        // non-numeric cell makes int.Parse throw rather than default to zero, and nothing here
        // checks the reward numbers, level-up point or capacities for range.
        form.land_level                 = int.Parse(arr[(int)eHomeLandInfoType.LAND_LEVEL]);
        form.reward_type1_item_info_no  = int.Parse(arr[(int)eHomeLandInfoType.REWARD_TYPE1_ITEM_INFO_NO]);
        form.reward_type2_item_info_no  = int.Parse(arr[(int)eHomeLandInfoType.REWARD_TYPE2_ITEM_INFO_NO]);
        form.reward_type3_item_info_no  = int.Parse(arr[(int)eHomeLandInfoType.REWARD_TYPE3_ITEM_INFO_NO]);
        form.ax_reward_info_no_1        = int.Parse(arr[(int)eHomeLandInfoType.AX_REWARD_INFO_NO_1]);
        form.ax_reward_info_no_2        = int.Parse(arr[(int)eHomeLandInfoType.AX_REWARD_INFO_NO_2]);
        form.ax_reward_info_no_3        = int.Parse(arr[(int)eHomeLandInfoType.AX_REWARD_INFO_NO_3]);
        form.need_level_up_point        = int.Parse(arr[(int)eHomeLandInfoType.NEED_LEVEL_UP_POINT]);
        form.item_storage_capacity      = int.Parse(arr[(int)eHomeLandInfoType.ITEM_STORAGE_CAPACITY]);
        form.gold_storage_capacity      = int.Parse(arr[(int)eHomeLandInfoType.GOLD_STORAGE_CAPACITY]);
        form.land_cnt                   = int.Parse(arr[(int)eHomeLandInfoType.LAND_CNT]);

        return mData.Add(form);
    }
}
