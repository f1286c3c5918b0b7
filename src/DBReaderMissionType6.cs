/// <summary>
/// Reads three-column mission_type6 rows into records holding an index, a blocked-command value and
/// a fury ratio, all integers. Other widths call ShowLengthError and return false.
/// </summary>
public class DBReaderMissionType6 : DBReader<DataMissionTypeBase>
{
	public DBReaderMissionType6(DataMissionTypeBase data) : base(data) {}

	public override string file_name { get {return "mission_type6";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 3)
		{
			ShowLengthError(arr);
			return false;
		}
		
		DataFormMissionType6 data = new DataFormMissionType6();
		data.mission_type_info_no = int.Parse(arr[0]);		// 미션_타입6_인덱스
		data.block_command = int.Parse(arr[1]);				// 명령 막음
		data.fury_ratio = int.Parse(arr[2]);				// 진노게이지
		
		return mData.Add(data);
	}
}
