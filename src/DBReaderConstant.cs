/// <summary>
/// 상수 테이블
/// </summary>
public class DBReaderConstant : DBReader<DataConstant>
{
	public DBReaderConstant(DataConstant data) : base(data) { }

	public override string file_name { get { return "constant"; } }

	/// <summary>
	/// 데이타 셋팅
	/// </summary>
	/// <param name="arr"></param>
	protected override bool MakeData(string[] arr)
	{
		// Needs exactly 2 columns: a key name and an integer value.
		if (arr.Length != 2)
		{
			return false;
		}
		
		return mData.Add(arr[0], int.Parse(arr[1]));
	}
}
