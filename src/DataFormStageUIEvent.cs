/*
 * UI stage event that names a UI element, with a type, string parameters and start and finish
 * delays.
 */
#region using
#endregion

public class DataFormStageUIEvent : IDataForm
{
    public int stage_event_ui_info_no;
    public int ui_no;
	public int type;
	public string ui_name;
    public string[] param;
    public int start_delay;
    public int finish_delay;
}
