/*
 * Mission-type row that adds only a turn limit to the base info number.
 */
#region using
#endregion

public class DataFormMissionType11 : DataFormMissionTypeBase
{
    public int turn;    // 제한 턴
}
