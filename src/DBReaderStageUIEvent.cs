/// <summary>
/// Reads stage_ui_event_info rows into DataFormStageUIEvent records with a UI name, five string
/// parameters and two delays, and adds them to DataStageUIEvent.
/// </summary>
public class DBReaderStageUIEvent : DBReader<DataStageUIEvent>
{
    public DBReaderStageUIEvent(DataStageUIEvent data) : base(data)
    { }

    public override string file_name
    {
        get { return "stage_ui_event_info"; }
    }

    protected override bool MakeData(string[] arr)
    {
        int tmpCnt = 5;
        // Six fixed columns plus five parameters give an expected width of 11.
        if (arr.Length != 6 + tmpCnt)
        {
            ShowLengthError(arr);

            return false;
        }


        DataFormStageUIEvent data = new DataFormStageUIEvent();

        data.stage_event_ui_info_no = int.Parse(arr[0]);
        data.ui_no = int.Parse(arr[1]);
        data.type = int.Parse(arr[2]);
        data.ui_name = arr[3];
        data.param = new string[tmpCnt];
        for (int i = 0; i < tmpCnt; i++)
        {
            // Parameters are copied as raw strings from columns 4 to 8, leaving 9 and 10 for the
            // delays.
            data.param[i] = arr[4 + i];
        }

        data.start_delay = int.Parse(arr[9]);
        data.finish_delay = int.Parse(arr[10]);

        return mData.Add(data);
    }
}
