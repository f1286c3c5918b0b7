/// <summary>
/// Reads sixteen-column lord_info rows into lord records, skipping rows whose last column is "D" by
/// returning true without adding anything.
/// </summary>
public class DBReaderLord : DBReader<DataLord>
{
	public DBReaderLord(DataLord data) : base(data) {}

	public override string file_name { get {return "lord_info";}}

	protected override bool MakeData (string[] arr)
	{
		// A wrong width returns false with no ShowLengthError call.
		if(arr.Length != 16)		
			return false;
		
		//사용 x인 것은 넘어감
		if(arr[15] == "D")
			return true;
		
		// Columns 4, 7, 8, 10, 11 and 12 are not read; column 15 is only the status checked above.
		DataFormLord data = new DataFormLord();
		data.lordInfoNo = int.Parse(arr[0]);			// 인덱스
		data.face = int.Parse(arr[1]);					// 타입
		data.selected_type = int.Parse(arr[2]);			// 선택타입
		data.battle_type = int.Parse(arr[3]);			// 전투타입
		data.name = arr[5];								// 애칭
		data.max_level = int.Parse(arr[6]);				// 최대레벨
		data.levelUpExpRate = int.Parse(arr[9]);		// 레벨당경험치
		data.ippn_hero_info_no = int.Parse(arr[13]);	// 전용 용병
		data.desc = arr[14];							// 설명
		
		return mData.Add(data);
	}
}
