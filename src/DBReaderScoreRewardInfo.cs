/// <summary>
/// Reads eight-column score_reward_info rows into rewards for a score range: type, name, item and
/// count, plus start and end scores.
/// </summary>
public class DBReaderScoreRewardInfo : DBReader<DataScoreRewardInfo>
{
	public DBReaderScoreRewardInfo(DataScoreRewardInfo data) : base(data) {}
	
	public override string file_name { get {return "score_reward_info";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 8)
		{
			ShowLengthError(arr);
			return false;
		}
		
		// A "D" status in the last column returns true and adds nothing; a wrong width returns
		// false after ShowLengthError.
		if(arr[7] == "D")
			return true;	
		
		DataFormScoreRewardInfo data = new DataFormScoreRewardInfo();
		data.score_reward_info_no = int.Parse(arr[0]);	//보상인덱스
		data.score_type = int.Parse(arr[1]);			//랭킹종류
		data.score_name = arr[2];						//랭킹이름
		data.item_info_no = int.Parse(arr[3]);			//아이템인덱스
		data.reward_cnt = int.Parse(arr[4]);			//보상수량
		data.target_start_score = int.Parse(arr[5]);    //보상시작점수
		data.target_end_score = int.Parse(arr[6]);		//보상종료점수
		return mData.Add(data);	
	}
}
