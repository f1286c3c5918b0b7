/// <summary>
/// Turns each three-column row of the land_bonus_reward_info table into a reward record (integer
/// item number, then icon and description text) and adds it to mData, rejecting rows of any other
/// width.
/// </summary>
public class DBReaderLandBonusRewardInfo : DBReader<DataLandBonusRewardInfo>
{
	public DBReaderLandBonusRewardInfo(DataLandBonusRewardInfo data) : base(data) {}

	public override string file_name { get {return "land_bonus_reward_info";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 3)
		{
			ShowLengthError(arr);
			return false;
		}
		
		DataFormLandBonusRewardInfo data = new DataFormLandBonusRewardInfo();
		data.reward_item_no = int.Parse(arr[0]);			// 보상템인덱스		
		data.reward_icon = arr[1];							// 보상템 아이콘		
		data.reward_desc = arr[2];							// 보상템 설명		
        
		return mData.Add(data);
	}
}
