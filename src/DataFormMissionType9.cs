#region using
#endregion

/// <summary>
/// One type 9 row is either a contribution or a restriction mission, chosen by type.
/// </summary>
public class DataFormMissionType9 : DataFormMissionTypeBase
{
    public int type;					// 기여미션인지 제한미션구분
    public int damage_type;				// 데미지타입
    public int damage;					// 데미지
    public int target;					// 기여미션에서 적용 대상(나,아군,적)
    public int chance; 					// 공헌조건에 달할 수 있는 확률?
    public int count;					// 공헌 미션 횟수
	public int turn_type;				// 턴 타입
    public int time;					// 제한 사용 발동 턴
    public int bg_color_r;				// 제한 아이콘 배경색 r
    public int bg_color_g;				// 제한 아이콘 배경색 g
    public int bg_color_b;				// 제한 아이콘 배경색 b
    public int[] additive_info_no = null;	    // additive 번호
	public int effect;

	/// <summary>
	/// Time is 0; the turn kinds follow from 1 in order.
	/// </summary>
	public enum ETurnType
	{
		Time = 0,
		AllTurn,
		UserTeamTurn,
		EnemyTeamTurn,
	}

}
