#region using
#endregion

/// <summary>
/// fury_ratio moves in 25 percent steps.
/// </summary>
public class DataFormMissionType6 : DataFormMissionTypeBase
{
	public int block_command;		//봉쇄된 명령 1인경우 돌진, 2인경우 필살 사용
	public int fury_ratio;			//전체 필살기 이자 (25%단위로)
}
