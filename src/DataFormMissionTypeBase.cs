/*
 * Common base for every mission-type row; it carries only the shared info number.
 */
#region using
#endregion

public class DataFormMissionTypeBase : IDataForm
{
	public int mission_type_info_no;
}
