/// <summary>
/// Reads land_tower_info rows of exactly four integer columns (tower type, level, cost, land
/// strengthen amount) into one record each and adds it to mData; other widths call ShowLengthError
/// and return false.
/// </summary>
public class DBReaderLandTowerInfo : DBReader<DataLandTowerInfo>
{
	public DBReaderLandTowerInfo(DataLandTowerInfo data) : base(data) {}

	public override string file_name { get {return "land_tower_info";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 4)
		{
			ShowLengthError(arr);
			return false;
		}
		
		DataFormLandTowerInfo data = new DataFormLandTowerInfo();
		data.land_tower_type = int.Parse(arr[0]);			// tower type
		data.land_tower_level = int.Parse(arr[1]);			// tower level
		data.land_tower_cost = int.Parse(arr[2]);			// tower cost
		data.land_strengthen_amount = int.Parse(arr[3]);	// land strengthen amount 
		return mData.Add(data);
	}
}
