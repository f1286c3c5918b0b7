/// <summary>
/// Reads two-column mission_type11 rows, an index and a turn count, into DataFormMissionType11
/// records. Any other width calls ShowLengthError and returns false.
/// </summary>
public class DBReaderMissionType11 : DBReader<DataMissionTypeBase>
{
	public DBReaderMissionType11(DataMissionTypeBase data) : base(data) {}

	public override string file_name { get {return "mission_type11";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 2)
		{
			ShowLengthError(arr);
			return false;
		}
		
		DataFormMissionType11 data = new DataFormMissionType11();
		data.mission_type_info_no = int.Parse(arr[0]);		// 미션_타입11_인덱스
		data.turn = int.Parse(arr[1]);						// 턴
		
		return mData.Add(data);
	}
}
