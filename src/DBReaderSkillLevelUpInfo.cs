/// <summary>
/// Reads fourteen-column skill_levelup_info rows into level-up records: an index plus three groups
/// of four integers passed to SetData. Rows with a "D" status in column 13 are skipped by returning
/// true.
/// </summary>
public class DBReaderSkillLevelUpInfo : DBReader<DataSkillLevelUpInfo>
{
	public DBReaderSkillLevelUpInfo(DataSkillLevelUpInfo data) : base(data) {}

	public override string file_name { get {return "skill_levelup_info";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 14)
		{
			ShowLengthError(arr);
			return false;
		}
		
		//사용 x인 것은 넘어감
		if(arr[13] == "D")
			return true;

		DataFormSkillLevelUpInfo data = new DataFormSkillLevelUpInfo();
		// The groups come from columns 1–4, 5–8 and 9–12. Every parse runs before SetData, so one
		// bad cell throws and nothing is set.
		data.SetData(
				 int.Parse(arr[0]),
			new int[]{int.Parse(arr[1]), int.Parse(arr[2]), int.Parse(arr[3]), int.Parse(arr[4])},
			new int[]{int.Parse(arr[5]), int.Parse(arr[6]), int.Parse(arr[7]), int.Parse(arr[8])},
			new int[]{int.Parse(arr[9]), int.Parse(arr[10]), int.Parse(arr[11]), int.Parse(arr[12])}
		);
		return mData.Add(data);
	}
}
