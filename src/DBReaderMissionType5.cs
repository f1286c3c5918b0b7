/// <summary>
/// Reads four-column mission_type5 rows into records holding an index, a wave number, an ally
/// position and a revive turn, all integers. Other widths call ShowLengthError and return false.
/// </summary>
public class DBReaderMissionType5 : DBReader<DataMissionTypeBase>
{
	public DBReaderMissionType5(DataMissionTypeBase data) : base(data) {}

	public override string file_name { get {return "mission_type5";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 4)
		{
			ShowLengthError(arr);
			return false;
		}
		
		DataFormMissionType5 data = new DataFormMissionType5();
		data.mission_type_info_no = int.Parse(arr[0]);		// 미션_타입5_인덱스
		data.wave_no = int.Parse(arr[1]);					// 웨이브 인덱스
		data.position = int.Parse(arr[2]);					// 아군일 경우 아군 포지션
		data.pawn_revive_time = int.Parse(arr[3]);			// 부활 턴
		
		return mData.Add(data);
	}
}
