/// <summary>
/// Reads thirteen-column ranking_reward_info rows into reward records covering a ranking range,
/// with reward and item numbers and title text. Rows whose status is "D" are skipped by returning
/// true without adding a record.
/// </summary>
public class DBReaderRankingRewardInfo : DBReader<DataRankingRewardInfo>
{
	public DBReaderRankingRewardInfo(DataRankingRewardInfo data) : base(data) {}
	
	public override string file_name { get {return "ranking_reward_info";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 13)
		{
			ShowLengthError(arr);
			return false;
		}
		
		// The status sits at column 10, between item_cnt and the title, so the title and name come
		// from columns 11 and 12 rather than directly after the item count.
		if(arr[10] == "D")
			return true;	
		
		DataFormRankingRewardInfo data = new DataFormRankingRewardInfo();
		data.ranking_reward_info_no = int.Parse(arr[0]);			// 랭킹보상인덱스
		data.ranking_type = int.Parse(arr[1]);						// 랭킹종류
		data.group_no = int.Parse(arr[2]);							// 보상카테고리
		data.ranking_name = arr[3];									// 랭킹이름
		data.reward_type = int.Parse(arr[4]);						// 보상종류
		// Start and end rankings are stored as given; their order is not checked here.
		data.target_start_ranking = int.Parse(arr[5]);				// 보상시작랭킹
		data.target_end_ranking = int.Parse(arr[6]);				// 보상종료랭킹
		data.reward_info_no = int.Parse(arr[7]);					// 보상인덱스
		data.item_info_no = int.Parse(arr[8]);						// 아이템인덱스
		data.item_cnt = int.Parse(arr[9]);							// 아이템수량	
		data.reward_title = arr[11];								// 보상타이틀
		data.reward_name = arr[12];									// 보상명
		return mData.Add(data);	
	}
}
