/// <summary>
/// Reads seven-column reward_item_info rows into reward item entries with their item type, item,
/// choice rate and count.
/// </summary>
public class DBReaderRewardItemInfo : DBReader<DataRewardItemInfo>
{
	public DBReaderRewardItemInfo(DataRewardItemInfo data) : base(data) {}

	public override string file_name { get {return "reward_item_info";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 7)
		{
			ShowLengthError(arr);
			return false;
		}
		
		// The status is the last column; "D" returns true without a record, while a wrong width
		// returns false.
		if(arr[6] == "D")
			return true;
		
		DataFormRewardItemInfo data = new DataFormRewardItemInfo();
		data.reward_item_info_no = int.Parse(arr[0]);		// 보상이벤트아이템인덱스
		data.reward_info_no = int.Parse(arr[1]);			// 보상인덱스	
		data.item_type_no = int.Parse(arr[2]);				// 아이템유형인덱스
		data.item_info_no = int.Parse(arr[3]);				// 아이템인덱스
		data.choice_rate = int.Parse(arr[4]);				// 선택율
		data.item_cnt = int.Parse(arr[5]);					// 카운트		
        
		return mData.Add(data);
	}
}
