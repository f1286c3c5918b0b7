// Row of the CustomClipInfo table (DBReaderCustomClipInfo).
#region using
#endregion

public class DataFormCustomClipInfo : IDataForm
{
	public int custom_clip_info_no;
	public string[] clips;
}
