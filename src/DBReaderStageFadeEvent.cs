/// <summary>
/// Parses seven integer columns of stage_fade_event_info into DataFormStageFadeEvent records and
/// adds each to DataStageFadeEvent.
/// </summary>
public class DBReaderStageFadeEvent : DBReader<DataStageFadeEvent>
{
    public DBReaderStageFadeEvent(DataStageFadeEvent data) : base(data)
    { }

    public override string file_name
    {
        get { return "stage_fade_event_info"; }
    }


    protected override bool MakeData(string[] arr)
    {
        // A row of any other width goes to ShowLengthError and returns false.
        if (arr.Length != 7 )
        {
            ShowLengthError(arr);

            return false;
        }


        DataFormStageFadeEvent data = new DataFormStageFadeEvent();

        data.stage_event_fade_info_no = int.Parse(arr[0]);
        data.fade_no = int.Parse(arr[1]);
        data.fade_type = int.Parse(arr[2]);
        // fade_color is parsed as an integer, so the cell must hold whole-number text rather than
        // a name or a float.
        data.fade_color = int.Parse(arr[3]);
        data.start_delay = int.Parse(arr[4]);
        data.play_time = int.Parse(arr[5]);
        data.finish_delay = int.Parse(arr[6]);

        return mData.Add(data);
    }
}
