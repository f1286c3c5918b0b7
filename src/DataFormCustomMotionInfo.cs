// Row of the CustomMotionInfo table (DBReaderCustomMotionInfo).
#region using
#endregion

public class DataFormCustomMotionInfo : IDataForm
{
	public int custom_motion_info_no;
	public string clip;
	public string next_clip;
	public int is_loop;
}
