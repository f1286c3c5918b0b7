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
	    // Needs exactly 5 columns: number, name, description, condition, removal rate.
	    if (arr.Length != 5)
		{
			ShowLengthError(arr);
			return false;
		}

        var temp = new DataFormAdditive();
        temp.add_no = int.Parse(arr[0]);
        temp.name = arr[1];
        temp.desc = arr[2];
        temp.condition = int.Parse(arr[3]);
        temp.attack_remove_rate = int.Parse(arr[4]);

		return mData.Add(temp);
	}
}
