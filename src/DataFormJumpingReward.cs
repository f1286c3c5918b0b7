#region using
#endregion

/// <summary>
/// Reward row grouped by group_info_no; title and sub_title are shown as stored, without lookup.
/// </summary>
public class DataFormJumpingReward : IDataForm
{
	public int jumping_reward_info_no;				//인포 번호
	public int group_info_no;						//그룹 인포 번호
	public int target_type;							//타입
	public int target_info_no;						//대상 번호
	public int target_cnt;							//보상개수
	public string title;							//제목, 해당 명칭은 한글로 그냥 기입해놓는다. 파싱중 이런 방식을 쓴다.
	public string sub_title;						//서브 제목, 해당 명칭은 한글로 그냥 기입해놓는다. 파싱중 이런 방식을 쓴다.
	public string icon;								//아이콘
}
