// Row of the GachaSelect table (DBReaderGachaSelect).
#region using
#endregion

public class DataFormGachaSelect : IDataForm
{
	public int item_info_no;
	public int reward_type;
	public int reward_info_no;
	public int reward_count;
	public string status;
}
