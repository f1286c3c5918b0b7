/// <summary>
/// Builds DataFormStageBattleEvent records from stage_battle_event_info rows, ten integer event and
/// timing columns, an integer custom_return column and a return point, then adds each to
/// DataStageBattleEvent.
/// </summary>
public class DBReaderStageBattleEvent : DBReader<DataStageBattleEvent>
{
    public DBReaderStageBattleEvent(DataStageBattleEvent data) : base(data)
    { }

    public override string file_name
    {
        get { return "stage_battle_event_info"; }
    }


    protected override bool MakeData(string[] arr)
    {
        // The row must hold exactly 14 columns. The last three are dot-decimal float coordinates.
        if (arr.Length != 14)
        {
            // A wrong width is handed to ShowLengthError and the row returns false with nothing
            // added.
            ShowLengthError(arr);

            return false;
        }


        DataFormStageBattleEvent data = new DataFormStageBattleEvent();

        // int.Parse throws on an empty or non-numeric cell instead of returning false, so a
        // malformed value ends this row with an exception.
        data.stage_event_battle_info_no = int.Parse(arr[0]);
        data.battle_no = int.Parse(arr[1]);
        data.attacker = int.Parse(arr[2]);
        data.function = int.Parse(arr[3]);
        data.function_param = int.Parse(arr[4]);
        data.damage = int.Parse(arr[5]);
        data.camera_animation = int.Parse(arr[6]);
        data.start_delay = int.Parse(arr[7]);
        data.play_time = int.Parse(arr[8]);
        data.finish_delay = int.Parse(arr[9]);

        data.custom_return = int.Parse(arr[10]);
        // The invariant culture keeps "1.5" parsing as 1.5 on devices whose locale uses a comma as
        // the decimal separator.
        data.return_x = float.Parse(arr[11], System.Globalization.CultureInfo.InvariantCulture);
        data.return_y = float.Parse(arr[12], System.Globalization.CultureInfo.InvariantCulture);
        data.return_z = float.Parse(arr[13], System.Globalization.CultureInfo.InvariantCulture);

        return mData.Add(data);
    }
}
