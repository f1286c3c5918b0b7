#region using
#endregion


/// <summary>
/// choice_rate is a relative weight among targets sharing janggumai_info_no, not a percentage.
/// </summary>
public class DataFormJanggumaiTargetInfo : IDataForm
{
    public int janggumai_target_info_no;
    public int janggumai_info_no;
    public int janggumai_target_type;       //들어갈 아이템 종류
    public int target_no;                   //들어갈 아이템 번호
    public int level;                       //들어갈 아이템 레벨
    public int amount;                      //획득 수량 범위
    public int choice_rate;                 //뽑기 가중치
}
