/// <summary>
/// Builds level-to-experience records from two-column integer rows of exp_per_level_info. A row of
/// the wrong width returns false without calling ShowLengthError, unlike most readers here.
/// </summary>
public class DBReaderLevelUpExp : DBReader<DataLevelUpExp>
{
	public DBReaderLevelUpExp(DataLevelUpExp data) : base(data) {}
	
	public override string file_name { get { return "exp_per_level_info"; } }

	protected override bool MakeData (string[] arr)
	{
		if (arr.Length != 2)
			return false;
		
		DataFormLevelUpExp data = new DataFormLevelUpExp();
		data.level = int.Parse(arr[0]);
		data.exp = int.Parse(arr[1]);
		return mData.Add(data);
	}
}
