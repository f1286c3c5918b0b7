/*
 * Mission-type row with no fields of its own beyond the base info number.
 */
#region using
#endregion

public class DataFormMissionType8 : DataFormMissionTypeBase
{
}
