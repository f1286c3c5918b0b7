// Notice that the battle auto mode was switched.
public class cUIAutoModeChange : cSubjectParam
{
	public bool IsAuto;

	public cUIAutoModeChange(bool is_auto)
	{
		IsAuto = is_auto;
	}
}
