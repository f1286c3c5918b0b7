/// <summary>
/// Parses LevelUpPattern rows of nine columns into a pattern number plus seven integer stats (hp,
/// sp, str, def, intel, dex, spd) and adds each record to mData.
/// </summary>
public class DBReaderLevelUpParttern : DBReader<DataLevelUpPattern>
{
	public DBReaderLevelUpParttern(DataLevelUpPattern data) : base(data) {}

	public override string file_name { get {return "LevelUpPattern";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 9)	
			return false;
		
		DataFormLevelUpPattern data = new DataFormLevelUpPattern();
		data.patternNo = int.Parse(arr[0]);		
		data.hp = int.Parse(arr[1]);		
		data.sp = int.Parse(arr[2]);
		data.str = int.Parse(arr[3]);		
		data.def = int.Parse(arr[4]);
		data.intel = int.Parse(arr[5]);		
		data.dex = int.Parse(arr[6]);		
		// Column 8 is never read, yet the length check still requires it to be present.
		data.spd = int.Parse(arr[7]);						
 
		return mData.Add(data);
	}	
}
