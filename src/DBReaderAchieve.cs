/// <summary>
/// Turns each 15-column achieve_info row into a DataFormAchieve and adds it to DataAchieve. Rows of
/// other lengths are passed to ShowLengthError and skipped. Column 6 is never read, so the fields
/// after it start at index 7. Numeric columns use int.Parse, which throws on non-numeric text and
/// ends Load early.
/// </summary>
public class DBReaderAchieve : DBReader<DataAchieve>
{
	public DBReaderAchieve(DataAchieve data) : base(data) { }

	public override string file_name { get { return "achieve_info"; } }

	protected override bool MakeData(string[] arr)
	{
        if (arr.Length != 15)
        {
            ShowLengthError(arr);
            return false;
        }

        var form = new DataFormAchieve();
        form.infoNo = int.Parse(arr[0]);
        form.groupNo = int.Parse(arr[1]);
        form.achieve_level = int.Parse(arr[2]);
        form.needCnt = int.Parse(arr[3]);
        form.type = int.Parse(arr[4]);
        form.requireLevel = int.Parse(arr[5]);
        form.name = arr[7];
        form.status = arr[8];
        form.icon = arr[9];
        form.desc = arr[10];
        form.target_type = int.Parse(arr[11]);
        form.target_info_no = int.Parse(arr[12]);
        form.target_cnt = int.Parse(arr[13]);
        form.navigation_info_no = int.Parse(arr[14]);

        return mData.Add(form);
    }
}
