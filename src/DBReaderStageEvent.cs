/// <summary>
/// Reads stage_event_info rows made of four header columns and 110 type and target pairs into
/// DataFormStageEvent records for DataStageEvent.
/// </summary>
public class DBReaderStageEvent : DBReader<DataStageEvent>
{
    public DBReaderStageEvent(DataStageEvent data) : base(data)
    { }

    public override string file_name
    {
        get { return "stage_event_info"; }
    }

    protected override bool MakeData(string[] arr)
    {
        int tmpDetailInfoCnt = 110;
        int tmpDefInfoCnt = 4;
        // The width must be 4 + 110 × 2 = 224 columns; anything else goes to ShowLengthError and
        // returns false.
        if (arr.Length != tmpDefInfoCnt + (tmpDetailInfoCnt * 2))
        {
            ShowLengthError(arr);
            return false;
        }

        DataFormStageEvent data = new DataFormStageEvent();
        data.stage_event_info_no = int.Parse(arr[0]);
        data.stage_event_no = int.Parse(arr[1]);
        data.stage_event_type = int.Parse(arr[2]);
        data.event_time = int.Parse(arr[3]);
        data.detail_info = new DataFormStageEvent.cDetailInfo[tmpDetailInfoCnt];
        for (int i = 0; i < tmpDetailInfoCnt; i++)
        {
            data.detail_info[i] = new DataFormStageEvent.cDetailInfo();
            // Pair i takes column 4 + 2i for type and the next column for target_no, so pair 0
            // uses 4 and 5 and pair 109 uses 222 and 223.
            data.detail_info[i].type = int.Parse(arr[tmpDefInfoCnt + (i * 2)]);
            data.detail_info[i].target_no = int.Parse(arr[tmpDefInfoCnt + ((i * 2) + 1)]);
        }


        return mData.Add(data);
    }
}
