/// <summary>
/// Parses twelve-column stage_effect_event_info rows into DataFormStageEffectEvent records, made of
/// identifiers and an effect name, an x, y and z triple, then start and finish delays, and adds
/// each to DataStageEffectEvent.
/// </summary>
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
        // A wrong width is reported through ShowLengthError and returns false.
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
        // Columns 7 to 9 parse with the invariant culture, so they must use a dot as the decimal
        // separator whatever the device locale.
        data.x = float.Parse(arr[7], System.Globalization.CultureInfo.InvariantCulture);
        data.y = float.Parse(arr[8], System.Globalization.CultureInfo.InvariantCulture);
        data.z = float.Parse(arr[9], System.Globalization.CultureInfo.InvariantCulture);
        // The two delays sit after the coordinates, in columns 10 and 11.
        data.start_delay = int.Parse(arr[10]);
        data.finish_delay = int.Parse(arr[11]);

        return mData.Add(data);
    }
}
