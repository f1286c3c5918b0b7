#region using
#endregion

/// <summary>
/// Reward row for ranks target_start_ranking through target_end_ranking of one ranking type.
/// </summary>
public class DataFormRankingRewardInfo : IDataForm
{
    public int ranking_reward_info_no;  //인포 번호
	public int ranking_type;            //랭킹 타입
	public int group_no;                //그룹 넘버
	public string ranking_name;         //랭킹 명칭, 그냥 한글로 넣는다(이런 방식을 예전에 사용했었음)
    public int reward_type;             //길드 랭킹은 1
	public int target_start_ranking;    //시작 레벨
	public int target_end_ranking;      //끝 레벨
	public int reward_info_no;          //reward_item_info 번호
	public int item_info_no;            //item_info 번호
	public int item_cnt;                //보상 개수
	public string reward_title;         //보상 명칭, 그냥 한글로 넣는다(이런 방식을 예전에 사용했었음)
	public string reward_name;          //사용하지 않는 파일명임 
}
