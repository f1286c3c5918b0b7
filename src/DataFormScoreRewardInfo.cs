#region using
#endregion

/// <summary>
/// Reward row for scores from target_start_score through target_end_score.
/// </summary>
public class DataFormScoreRewardInfo : IDataForm
{
	public int score_reward_info_no;//인포 번호
	public int score_type;          //Score(점수) 타입 - 지금은 아레나 랭킹에만 쓰인다.
	public string score_name;       //Score 명칭, 그냥 한글 명칭을 넣는다.
	public int item_info_no;        //reward_item_info 번호
	public int reward_cnt;          //보상 개수
	public int target_start_score;  //시작 점수
	public int target_end_score;    //끝 점수
}
