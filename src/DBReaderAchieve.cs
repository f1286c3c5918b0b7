public class DBReaderAchieve : DBReader<DataAchieve>
{
	public DBReaderAchieve(DataAchieve data) : base(data) { }

	public override string file_name { get { return "achieve_info"; } }

	protected override bool MakeData(string[] arr)
	{
        // Needs exactly 15 columns.
        if (arr.Length != 15)
        {
            ShowLengthError(arr);
            return false;
        }

        var temp = new DataFormAchieve();
        temp.infoNo = int.Parse(arr[0]);
        temp.groupNo = int.Parse(arr[1]);
        temp.achieve_level = int.Parse(arr[2]);
        temp.needCnt = int.Parse(arr[3]);
        temp.type = int.Parse(arr[4]);
        temp.requireLevel = int.Parse(arr[5]);
        // Column 6 is skipped and never read.
        temp.name = arr[7];
        temp.status = arr[8];
        temp.icon = arr[9];
        temp.desc = arr[10];
        temp.target_type = int.Parse(arr[11]);
        temp.target_info_no = int.Parse(arr[12]);
        temp.target_cnt = int.Parse(arr[13]);
        temp.navigation_info_no = int.Parse(arr[14]);

        return mData.Add(temp);
    }
}
