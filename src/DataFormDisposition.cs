// Row of the Disposition table (DBReaderDisposition).
#region using
#endregion

public class DataFormDisposition : IDataForm
{
	public int disposition_info_no;
	public string name;
	public string icon;
	public string desc;
	public int open_type;
	public int open_type_value;
	public string position;
	/// <summary>
	/// additive_info_no is an array that stays null until assigned. The ints default to 0.
	/// </summary>
	public int[] additive_info_no;
	public int max_level;
	public int usable_level;
}
