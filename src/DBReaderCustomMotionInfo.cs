public class DBReaderCustomMotionInfo : DBReader<DataCustomMotionInfo>
{
    public DBReaderCustomMotionInfo(DataCustomMotionInfo data) : base(data) { }

    public override string file_name { get { return "custom_motion_info"; } }

    protected override bool MakeData(string[] arr)
    {
        // No length check. A row needs at least 4 columns.
        var temp = new DataFormCustomMotionInfo();
        temp.custom_motion_info_no = int.Parse(arr[0]);
        temp.clip = arr[1];
        temp.next_clip = arr[2];
        temp.is_loop = int.Parse(arr[3]);

        return mData.Add(temp);
    }
}
