#region using
#endregion

/// <summary>
/// Stage event row; each detail_info entry runs one quest or event once its condition holds.
/// </summary>
public class DataFormStageEvent : IDataForm
{
	/// <summary>
	/// 스테이지 이벤트 데이터
	/// </summary>
	public int stage_event_info_no;
	public int stage_event_no;
	public int stage_event_type;
	/// <summary>
	/// For events with no condition, seconds counted from the wave start.
	/// </summary>
	public int event_time;								//조건이 없는 이벤트인 경우 웨이브 스타트로부터 몇 초가 지나야 하는지, 적,아 이벤트에서는 실행 조건으로만 사용(사망 시간을 예상 불가하므로 조건이 없을 경우에면 조건문으로 활용)

	

	/// <summary>
	/// One execution step: type chooses quest or event and target_no its number.
	/// </summary>
	public class cDetailInfo
	{
		/// <summary>
		/// 조건을 만족한 이후 실행될 내용에 대한 정보들 : Type별로 번호, 값이 하나씩 기입 가능
		/// </summary>
		public int type;								//실행 타입(Quest, Event)
		public int target_no;							//퀘스트나 스테이지 이벤트를 실행하기 위한 퀘스트, 이벤트 번호
	}

	public cDetailInfo[] detail_info;//실행 정보
}
