/// <summary>
/// Reads two-column mission_type12 rows, an index and an overkill value, into DataFormMissionType12
/// records. Any other width calls ShowLengthError and returns false.
/// </summary>
public class DBReaderMissionType12 : DBReader<DataMissionTypeBase>
{
	public DBReaderMissionType12(DataMissionTypeBase data) : base(data) {}

	public override string file_name { get {return "mission_type12";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 2)
		{
			ShowLengthError(arr);
			return false;
		}
		
		DataFormMissionType12 data = new DataFormMissionType12();
		data.mission_type_info_no = int.Parse(arr[0]);		// 미션_타입12_인덱스
		data.overkill = int.Parse(arr[1]);					// 오버 킬 값
		
		return mData.Add(data);
	}
}
