/*
 * Mission-type row with no fields of its own beyond the base info number.
 */
#region using
#endregion

public class DataFormMissionType1 : DataFormMissionTypeBase
{
}
