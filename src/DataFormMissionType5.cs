#region using
#endregion

/// <summary>
/// Mission type 5 row; wave_no is only for display.
/// </summary>
public class DataFormMissionType5 : DataFormMissionTypeBase
{
	public int wave_no;					// 표시용
	public int position;				// 왼, 오 위치 정보
	public int pawn_revive_time;		// 리젠 제한 시간
}
