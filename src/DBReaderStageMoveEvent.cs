/*
 * Parses stage_move_event_info rows into DataFormStageMoveEvent records that pair a move id and
 * hero number with a move type, a target position and rotation, and four integer timing values,
 * then adds them to DataStageMoveEvent.
 */
using System.Globalization;

public class DBReaderStageMoveEvent : DBReader<DataStageMoveEvent>
{
    public DBReaderStageMoveEvent(DataStageMoveEvent data) : base(data)
    { }

    public override string file_name
    {
        get { return "stage_move_event_info"; }
    }

    protected override bool MakeData(string[] arr)
    {
        // The row must hold exactly 14 columns. Position uses 4 to 6 and rotation 7 to 9, both as
        // invariant-culture floats.
        if (arr.Length != 14)
        {
            // ShowLengthError handles the report before the row is rejected with false.
            ShowLengthError(arr);
            return false;
        }

        DataFormStageMoveEvent data = new DataFormStageMoveEvent();

        data.stage_event_move_info_no = int.Parse(arr[0]);
        data.move_no = int.Parse(arr[1]);
        data.hero = int.Parse(arr[2]);
        data.move_type = int.Parse(arr[3]);
        data.px = float.Parse(arr[4], CultureInfo.InvariantCulture);
        data.py = float.Parse(arr[5], CultureInfo.InvariantCulture);
        data.pz = float.Parse(arr[6], CultureInfo.InvariantCulture);
        data.rx = float.Parse(arr[7], CultureInfo.InvariantCulture);
        data.ry = float.Parse(arr[8], CultureInfo.InvariantCulture);
        data.rz = float.Parse(arr[9], CultureInfo.InvariantCulture);
        // Integer columns 10 to 13 follow the rotation in the order rotate_time, start_delay,
        // play_time and finish_delay, and int.Parse throws rather than returning false if any is
        // non-numeric.
        data.rotate_time = int.Parse(arr[10]);
        data.start_delay = int.Parse(arr[11]);
        data.play_time = int.Parse(arr[12]);
        data.finish_delay = int.Parse(arr[13]);

        return mData.Add(data);
    }
}
