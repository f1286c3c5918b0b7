#region using
#endregion

/// <summary>
/// Hero placement row; ally slots run 1,2,3 and enemy slots 3,2,1.
/// </summary>
public class DataFormStageHeroEvent : IDataForm
{
    /// <summary>
    /// 스테이지 용병 이벤트 데이터
    /// </summary>
    public int stage_event_hero_info_no;
    /// <summary>
    /// 0 means units advance only by hand.
    /// </summary>
    public int run_type;                    //용병 자동 진격을 위한 타입(0이면 수동 진격)
    public int[] user_hero_info_no;         //용병 정보, 아군 넘버 1,2,3
    public int[] enemy_hero_info_no;        //용병 정보, 적 넘버 3,2,1
}
