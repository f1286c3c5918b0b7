#region using
#endregion

/// <summary>
/// Move or rotate event; hero 0 moves everyone.
/// </summary>
public class DataFormStageMoveEvent : IDataForm
{
    /// <summary>
    /// 스테이지 무빙 이벤트
    /// </summary>
	public int stage_event_move_info_no;
	public int move_no;				// 정보번호
	/// <summary>
	/// Slot numbers are reversed: 1 is hero 3 and 3 is hero 1.
	/// </summary>
	public int hero;				// 용병번호							(0 : 전체, 1 : 3번 용병, 2 : 2번 용병, 3 : 1번 용병)
	public int move_type;			// 타입								(1 : move, 2 : rotate)
	public float px; 				// pos x
    public float py;				// pos y
    public float pz;				// pos z
    public float rx;				// rotate x
    public float ry;				// rotate y 
    public float rz;				// rotate z
    public int rotate_time;			// 회전에 걸리는 시간							
	public int start_delay;			// 연출 시작전 지연 시간				
	public int play_time;			// 연출 재생 시간						
	public int finish_delay;		// 연출 마치고나서 다음 이벤트 땡기는 시간	
}
