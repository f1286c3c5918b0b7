/// <summary>
/// Reads four-column mission_type4 rows into records holding an index, a mercenary index, a level
/// and an attack type, all parsed as integers. Other widths call ShowLengthError and return false.
/// </summary>
public class DBReaderMissionType4 : DBReader<DataMissionTypeBase>
{
	public DBReaderMissionType4(DataMissionTypeBase data) : base(data) {}

	public override string file_name { get {return "mission_type4";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 4)
		{
			ShowLengthError(arr);
			return false;
		}
		
		DataFormMissionType4 data = new DataFormMissionType4();
		data.mission_type_info_no = int.Parse(arr[0]);		// 미션_타입4_인덱스
		data.mercenary_info_no = int.Parse(arr[1]);			// 용병 인덱스
		data.level = int.Parse(arr[2]);						// 레벨
		data.attack_type = int.Parse(arr[3]);				// 공격 타입
		
		return mData.Add(data);
	}
}
