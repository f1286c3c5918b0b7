/// <summary>
/// Reads four-column mission_type7 rows into records holding an index, a battle type and a tribe
/// type to protect, and a leader-warning flag, all integers. Any other width is rejected.
/// </summary>
public class DBReaderMissionType7 : DBReader<DataMissionTypeBase>
{
	public DBReaderMissionType7(DataMissionTypeBase data) : base(data) {}

	public override string file_name { get {return "mission_type7";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 4)
		{
			ShowLengthError(arr);
			return false;
		}
		
		DataFormMissionType7 data = new DataFormMissionType7();
		data.mission_type_info_no = int.Parse(arr[0]);		// 미션_타입7_인덱스
		data.battle_type = int.Parse(arr[1]);				// 지킬 배틀 타입
		data.tribe_type = int.Parse(arr[2]);				// 지킬 종족 타입
		data.leader_block = int.Parse(arr[3]);				// 리더 경고 무시
		
		return mData.Add(data);
	}
}
