/// <summary>
/// Converts six-column stage_camera_event_info rows of integers into DataFormStageCameraEvent
/// records and adds them to DataStageCameraEvent.
/// </summary>
public class DBReaderStageCameraEvent : DBReader<DataStageCameraEvent>
{
    public DBReaderStageCameraEvent(DataStageCameraEvent data) : base(data)
    { }

    public override string file_name
    {
        get { return "stage_camera_event_info"; }
    }

    protected override bool MakeData(string[] arr)
    {
        // Any other width goes to ShowLengthError and returns false.
        if (arr.Length != 6)
        {
            ShowLengthError(arr);

            return false;
        }

        DataFormStageCameraEvent data = new DataFormStageCameraEvent();

        data.stage_event_camera_info_no = int.Parse(arr[0]);
        data.camera_no = int.Parse(arr[1]);

        // Columns 2 to 5 hold camera_reference followed by the start, play and finish timing
        // values, in that order.
        data.camera_reference = int.Parse(arr[2]);
        data.start_delay = int.Parse(arr[3]);
        data.play_time = int.Parse(arr[4]);
        data.finish_delay = int.Parse(arr[5]);

        return mData.Add(data);
    }
}
