// Row of the ButtonSound table (DBReaderButtonSound).
#region using
#endregion

public class DataFormButtonSound : IDataForm
{
	public int type;
	public string parent_name;
	public string button_name;
	public int sound_info_no;
}
