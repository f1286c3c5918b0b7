#region using
#endregion

/// <summary>
/// Sound event row with volume and timing.
/// </summary>
public class DataFormStageSoundEvent : IDataForm
{
    /// <summary>
    /// 스테이지 사운드 이벤트
    /// </summary>
	public int stage_event_sound_info_no; // 정보번호
	public int sound_no;			// 사운드 번호
	public int type;				// 재생 타입
	public int value;				// 사운드 볼륨
	public int start_delay;			// 연출 시작 전 지연 시간
	public int play_time;					// 연출 재생 시간
	public int finish_delay;		// 연출 마치고 나서 다음 이벤트 땡기는 시간
}
