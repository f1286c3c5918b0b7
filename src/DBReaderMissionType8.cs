/// <summary>
/// Reads mission_type8 rows that hold only an integer index into DataFormMissionType8 records. Any
/// other width calls ShowLengthError and returns false.
/// </summary>
public class DBReaderMissionType8 : DBReader<DataMissionTypeBase>
{
	public DBReaderMissionType8(DataMissionTypeBase data) : base(data) {}

	public override string file_name { get {return "mission_type8";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 1)
		{
			ShowLengthError(arr);
			return false;
		}
		
		DataFormMissionType8 data = new DataFormMissionType8();
		data.mission_type_info_no = int.Parse(arr[0]);		// 미션_타입8_인덱스
		
		return mData.Add(data);
	}
}
