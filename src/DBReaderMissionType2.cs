/// <summary>
/// Reads two-column mission_type2 rows, an index and a total time, into DataFormMissionType2
/// records. Any other width calls ShowLengthError and returns false.
/// </summary>
public class DBReaderMissionType2 : DBReader<DataMissionTypeBase>
{
	public DBReaderMissionType2(DataMissionTypeBase data) : base(data) {}

	public override string file_name { get {return "mission_type2";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 2)
		{
			ShowLengthError(arr);
			return false;
		}
		
		DataFormMissionType2 data = new DataFormMissionType2();
		data.mission_type_info_no = int.Parse(arr[0]);		// 미션_타입2_인덱스
		data.time = int.Parse(arr[1]);						// 총 시간
		
		return mData.Add(data);
	}
}
