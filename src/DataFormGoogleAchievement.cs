// Row of the GoogleAchievement table (DBReaderGoogleAchievement).
#region using
#endregion

public class DataFormGoogleAchievement : IDataForm
{
	public int info_no;
	public int type;
	public string key;
	public int max_step;
}
