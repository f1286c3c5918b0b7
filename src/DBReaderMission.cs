/// <summary>
/// Reads five-column mission_info rows into mission records: an index, a mission type, a
/// mission-type index and a name and description. Other widths call ShowLengthError and return
/// false.
/// </summary>
public class DBReaderMission : DBReader<DataMission>
{
	public DBReaderMission(DataMission data) : base(data) {}

	public override string file_name { get {return "mission_info";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 5)
		{
			ShowLengthError(arr);
			return false;
		}
		
		DataFormMission data = new DataFormMission();
		data.mission_info_no = int.Parse(arr[0]);			// 미션인덱스		
		data.mission_type = int.Parse(arr[1]);				// 미션타입
		data.mission_type_info_no = int.Parse(arr[2]);		// 미션타입 인덱스
		data.mission_name = arr[3];							// 미션명
		data.mission_desc = arr[4];							// 미션설명		
        
		return mData.Add(data);
	}
}
