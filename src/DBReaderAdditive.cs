/// <summary>
/// Additive db
/// </summary>
public class DBReaderAdditive : DBReader<DataAdditive>
{
	public DBReaderAdditive(DataAdditive data) : base(data) { }

	public override string file_name { get { return "Additive"; } }

    /// <summary>
    /// 데이터 세팅
    /// </summary>
    /// <param name="arr"></param>
	protected override bool MakeData(string[] arr)
	{
	    // A row needs exactly five columns: number, name, description and two integers. With any
	    // other count it adds nothing, since Load ignores the false result.
	    if (arr.Length != 5)
		{
			ShowLengthError(arr);
			return false;
		}

        var form = new DataFormAdditive();
        // GetString has already turned a NULL that follows a pipe into 0, so such integer columns
        // parse as 0.
        form.add_no = int.Parse(arr[0]);
        form.name = arr[1];
        form.desc = arr[2];
        form.condition = int.Parse(arr[3]);
        form.attack_remove_rate = int.Parse(arr[4]);

		return mData.Add(form);
	}
}
