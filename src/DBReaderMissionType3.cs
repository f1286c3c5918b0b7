/// <summary>
/// Reads four-column mission_type3 rows into records holding an index, a total time, an icon name
/// kept as text and a mission_type9 index. The row is rejected unless it has exactly four columns.
/// </summary>
public class DBReaderMissionType3 : DBReader<DataMissionTypeBase>
{
	public DBReaderMissionType3(DataMissionTypeBase data) : base(data) {}

	public override string file_name { get {return "mission_type3";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 4)
		{
			ShowLengthError(arr);
			return false;
		}
		
		DataFormMissionType3 data = new DataFormMissionType3();
		data.mission_type_info_no = int.Parse(arr[0]);		// 미션_타입3_인덱스
		data.time = int.Parse(arr[1]);						// 총 시간
		data.icon = arr[2];									// 미션_아이콘
		data.mission_type9_info_no = int.Parse(arr[3]);		// 미션_타입9_인덱스
		
		return mData.Add(data);
	}
}
