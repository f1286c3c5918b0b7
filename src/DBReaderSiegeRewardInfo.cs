/// <summary>
/// Reads ten-column siege_reward_info rows into reward records: a reward index, a siege index, an
/// item and its count, and a rank.
/// </summary>
public class DBReaderSiegeRewardInfo : DBReader<DataSiegeRewardInfo>
{
	public DBReaderSiegeRewardInfo(DataSiegeRewardInfo data) : base(data) {}

	public override string file_name { get {return "siege_reward_info";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 10)
			return false;
		
		if(arr[9] == "D")
			return true;	
		
		DataFormSiegeRewardInfo data = new DataFormSiegeRewardInfo();
		data.siege_reward_info_no = int.Parse(arr[0]);			//보상인덱스
		data.siege_info_no = int.Parse(arr[1]);					//토벌지인덱스
		data.item_info_no = int.Parse(arr[2]);					//아이템인덱스
		data.item_cnt = int.Parse(arr[3]);						//아이템수량
		// Columns 4–7 are skipped; rank comes from column 8 and the status from column 9.
		data.rank = int.Parse(arr[8]);							//토벌등수			
		return mData.Add(data);	
	}
}
