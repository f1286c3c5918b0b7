#region using
#endregion

/// <summary>
/// select_type 0 starts the story by itself once its condition is met, 1 shows a shortcut button.
/// </summary>
public class DataFormStoryGroup : IDataForm
{
    public int story_group_info_no;
    public int story_group_no;
    public int select_type;     // 0 : 조건 만족하면 자동 시작, 1 : 바로가기 버튼 등장
    public int story_no;        //story_narration_info -> story_no 번호
    public int list_index;      // 동일 story_no에서 인덱스 리스트로 활용
}
