/// <summary>
/// 탐색 db
/// </summary>
public class DBReaderExplore : DBReader<DataExplore>
{
	public DBReaderExplore(DataExplore data) : base(data) { }

	public override string file_name { get { return "explore_info"; } }

	/// <summary>
	/// 데이터 세팅
	/// </summary>
	/// <param name="arr"></param>
	protected override bool MakeData(string[] arr)
	{
		// Needs exactly 19 columns. A wrong row is rejected without showing a length error.
		if (arr.Length != 19)
		{
			return false;
		}

		// Only status "A" rows, read from column 15, are loaded.
		if (arr[15] != "A")
		{
			return false;
		}

        var form = new DataFormExplore(arr);
		return mData.Add(form);
	}
}
