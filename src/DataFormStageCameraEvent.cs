/*
 * Camera stage event: a camera number and reference, with a start delay, play time and finish
 * delay.
 */
#region using
#endregion

public class DataFormStageCameraEvent : IDataForm
{
	public int stage_event_camera_info_no;
	public int camera_no;
	public int camera_reference;
	public int start_delay;
	public int play_time;
	public int finish_delay;
}
