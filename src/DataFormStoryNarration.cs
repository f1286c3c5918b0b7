#region using
#endregion
/// <summary>
/// Narration line ordered by list_index within one story_no.
/// </summary>
public class DataFormStoryNarration : IDataForm
{
    public int story_narration_info_no;
    public int story_no;            // Group - Story_no 번호로 index_list 데이터는 그대로 두고 돌아간다.
    public int list_index;          // 인덱스 리스트, 나열이 되며 <Story로 구분>
    public int talk_location;       // 0 : 중앙, 1 : 상단, 2 : 하단
    public int talk_color;          // 0 : 기본 흰색, 1 : 변경할 환색
    /// <summary>
    /// 0.1 second units, so 20 means 2 seconds per letter.
    /// </summary>
    public int talk_speed;          // 대사 속도, 0.1초 단위로, 20일 경우 2초/글자 
    public float event_wait_time;   // 이벤트 상관없이 대기 시간, 0.1초 단위
    public int event_type;          // 0 : wait = 아무런 변화 없이 텍스트만 duration 이후 움직임/ 1 : delay = 갑자기 화면 표시)
    public float event_value;       // event type : wait 0 - 그대로 대기 / delay 0 - 아예 없앰, 1 - 아예 표시
    /// <summary>
    /// Two sound numbers: the first BGM, the second SFX.
    /// </summary>
    public int[] sound_play;        // 재생할 사운드의 인포 번호 2개 - BGM, SFX을 각각 지정한다.
    public int sound_loop;          // 0 : 유지 / 1 :끊기 / 사운드 없는 씬에서 유지될지 끊을 지 여부
    public string effect_name;      // 재생할 이펙트 이름
    /// <summary>
    /// 0.1 second units, so 10 waits one second.
    /// </summary>
    public int start_delay;         // 0.1초 단위로, 10일 경우 1초 대기 = 시작시의 이벤트 발동 여부 기입
    public string[] talk = new string[] { string.Empty, string.Empty, string.Empty }; // = 출력할 텍스트
	/// <summary>
	/// Two sizes, normal then center, both 30 by default.
	/// </summary>
	public int[] talk_font_size = new int[] { 30, 30 };			// 대화 폰트 사이즈	: 일반, 중앙
	public int talk_bg;				// 0 : 없음, 1 : 기본, 2 : 중앙

	public int bg_alpha;			// 배경 투명화
	public int bg_color;			// 배경 색상
	public string bg_image_name;    // 배경 이미지 파일명
	public string small_image_name; // 소형 이미지 명칭
}
