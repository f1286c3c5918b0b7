/*
 * Mission-type row that adds only a time limit to the base info number.
 */
#region using
#endregion

public class DataFormMissionType2 : DataFormMissionTypeBase
{
    public int time;        //제한 시간
}
