// Row of the Help table (DBReaderHelp).
#region using
#endregion

public class DataFormHelp : IDataForm
{
	public int help_info_no;
	public string title;
	public string desc;
	public string link;
}
