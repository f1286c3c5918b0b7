/// <summary>
/// Additive db
/// </summary>
public class DBReaderAdditiveInfoUp : DBReader<DataAdditiveInfoUp>
{
	public DBReaderAdditiveInfoUp(DataAdditiveInfoUp data) : base(data) { }

	public override string file_name { get { return "additive_info_up"; } }

    /// <summary>
    /// 데이터 세팅
    /// </summary>
    /// <param name="arr"></param>
	protected override bool MakeData(string[] arr)
	{
	    // Each row needs exactly six columns; with any other count it is passed to ShowLengthError
	    // and no form is added.
	    if (arr.Length != 6)
		{
			ShowLengthError(arr);
			return false;
		}

        // Every column is an integer, so a non-numeric value makes int.Parse throw out of Load.
        var form = new DataFormAdditiveInfoUp();
        form.additive_info_no = int.Parse(arr[0]);
        form.level = int.Parse(arr[1]);
        form.chance = int.Parse(arr[2]);
        form.rate = int.Parse(arr[3]);
        form.addValue = int.Parse(arr[4]);
        form.turn = int.Parse(arr[5]);

		return mData.Add(form);
	}
}
