/// <summary>
/// Maps four-column google_achievement rows, by eGoogleAchievementDBType position, onto
/// DataFormGoogleAchievement entries of DataGoogleAchievement. The key stays a raw string, while
/// the other three columns must be integers or int.Parse throws.
/// </summary>
public class DBReaderGoogleAchievement : DBReader<DataGoogleAchievement>
{
	public DBReaderGoogleAchievement(DataGoogleAchievement data) : base(data) { }

    public override string file_name { get { return "google_achievement"; } }

	protected override bool MakeData(string[] arr)
	{
		if (arr.Length != 4)
		{
			ShowLengthError(arr);
			return false;
		}

		DataFormGoogleAchievement form = new DataFormGoogleAchievement();
		form.info_no	= int.Parse(arr[(int)eGoogleAchievementDBType.InfoNo]);
		form.type		= int.Parse(arr[(int)eGoogleAchievementDBType.Type]);
		form.key		= arr[(int)eGoogleAchievementDBType.Key];
		form.max_step	= int.Parse(arr[(int)eGoogleAchievementDBType.MaxStep]);
		return mData.Add(form);
	}
}
