#region using
#endregion

/// <summary>
/// Fade event row timed by start_delay, play_time and finish_delay.
/// </summary>
public class DataFormStageFadeEvent : IDataForm
{	//FadeOut으로 스테이지가 가려진 상태에서 진행되는 연출이지만
	//상시로 스테이지 화면의 UI까지 활성화 시키려면 UI 용으로 따로 만들어 주어야 한다.
	
    public int stage_event_fade_info_no;
    public int fade_no;
    public int fade_type;
    public int fade_color;
    public int start_delay;
    public int play_time;
    public int finish_delay;
}
