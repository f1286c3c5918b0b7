#region using
#endregion

/// <summary>
/// Reward for ranks start_rank through end_rank in one siege.
/// </summary>
public class DataFormSiegeRewardInfo : IDataForm
{
    public int siege_reward_info_no;        //포위전 보상 정보 번호   
    public int siege_info_no;               //포위전 인포 번호 
	public int item_info_no;                //아이템 인포 번호
	public int item_cnt;                    //아이템 개수
	public int rank;                        //등급(지금은 그냥 봉인)
    public int start_rank;                  //보상 시작 계급
    public int end_rank;                    //보상 끝 계급
}
