/*
 * Ties a hero's animation clip name to a camera reference id.
 */
#region using
#endregion

public class DataFormMotionCamera : IDataForm
{
	public int motion_camera_info_no;
	public int hero_info_no;
	public string clip_name;
	public int camera_reference_id;
}
