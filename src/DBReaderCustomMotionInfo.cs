/// <summary>
/// Turns each custom_motion_info row into a DataFormCustomMotionInfo holding a number, a clip, a
/// next clip and a loop flag. No column count is checked, so a row with fewer than four columns
/// throws.
/// </summary>
public class DBReaderCustomMotionInfo : DBReader<DataCustomMotionInfo>
{
    public DBReaderCustomMotionInfo(DataCustomMotionInfo data) : base(data) { }

    public override string file_name { get { return "custom_motion_info"; } }

    protected override bool MakeData(string[] arr)
    {
        var form = new DataFormCustomMotionInfo();
        form.custom_motion_info_no = int.Parse(arr[0]);
        form.clip = arr[1];
        form.next_clip = arr[2];
        form.is_loop = int.Parse(arr[3]);

        return mData.Add(form);
    }
}
