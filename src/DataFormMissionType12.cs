/*
 * Mission-type row that adds only an overkill damage value to the base info number.
 */
#region using
#endregion

public class DataFormMissionType12 : DataFormMissionTypeBase
{
	public int overkill;    //오버킬 데미지
}
