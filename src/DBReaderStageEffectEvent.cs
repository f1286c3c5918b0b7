public class DBReaderStageEffectEvent : DBReader<DataStageEffectEvent>
{
    public DBReaderStageEffectEvent(DataStageEffectEvent data) : base(data)
    { }

    public override string file_name
    {
        get { return "stage_effect_event_info"; }
    }

    protected override bool MakeData(string[] arr)
    {
        // The row must hold exactly 12 columns. Column 2 is kept as a name string, while 7 to 9
        // are float coordinates.
        if (arr.Length != 12)
        {
            ShowLengthError(arr);

            return false;
        }

        DataFormStageEffectEvent data = new DataFormStageEffectEvent();

        data.stage_event_effect_info_no = int.Parse(arr[0]);
        data.effect_no = int.Parse(arr[1]);
        data.effect_name = arr[2];
        data.effect_id = int.Parse(arr[3]);
        data.life_time = int.Parse(arr[4]);
        data.action = int.Parse(arr[5]);
        data.position = int.Parse(arr[6]);
        // The position floats are parsed with the current culture, like every float.Parse here.
        data.x = float.Parse(arr[7]);
        data.y = float.Parse(arr[8]);
        data.z = float.Parse(arr[9]);
        data.start_delay = int.Parse(arr[10]);
        data.finish_delay = int.Parse(arr[11]);

        return mData.Add(data);
    }
}
