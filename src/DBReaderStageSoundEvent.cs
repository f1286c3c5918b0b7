/// <summary>
/// Converts seven integer columns of stage_sound_event_info into DataFormStageSoundEvent records
/// and adds each to DataStageSoundEvent.
/// </summary>
public class DBReaderStageSoundEvent : DBReader<DataStageSoundEvent>
{
    public DBReaderStageSoundEvent(DataStageSoundEvent data) : base(data)
    { }

    public override string file_name
    {
        get { return "stage_sound_event_info"; }
    }


    protected override bool MakeData(string[] arr)
    {
        // Any other width goes to ShowLengthError and returns false before any parsing.
        if ( arr.Length != 7)
        {
            ShowLengthError(arr);

            return false;
        }


        DataFormStageSoundEvent data = new DataFormStageSoundEvent();

        data.stage_event_sound_info_no = int.Parse(arr[0]);
        data.sound_no = int.Parse(arr[1]);
        // type and value come before the three timing columns start_delay, play_time and
        // finish_delay.
        data.type = int.Parse(arr[2]);
        data.value = int.Parse(arr[3]);
        data.start_delay = int.Parse(arr[4]);
        data.play_time = int.Parse(arr[5]);
        data.finish_delay = int.Parse(arr[6]);

        return mData.Add(data);
    }
}
