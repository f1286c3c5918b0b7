/// <summary>
/// Reads seven-column mission_type10 rows into records holding an index, a turn, a damage type and
/// amount, a wave, a mercenary index and a level. All seven columns are parsed as integers, so any
/// non-numeric cell throws.
/// </summary>
public class DBReaderMissionType10 : DBReader<DataMissionTypeBase>
{
	public DBReaderMissionType10(DataMissionTypeBase data) : base(data) {}

	public override string file_name { get {return "mission_type10";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 7)
		{
			ShowLengthError(arr);
			return false;
		}
		
		DataFormMissionType10 data = new DataFormMissionType10();
		data.mission_type_info_no = int.Parse(arr[0]);		// 미션_타입10_인덱스
		data.turn = int.Parse(arr[1]);						// 턴  
        data.damage_type = int.Parse(arr[2]);               // 데미지타입
		data.damage = int.Parse(arr[3]);					// 데미지량                 
		data.wave = int.Parse(arr[4]);						// 웨이브
		data.mercenary_info_no = int.Parse(arr[5]);			// 용병인덱스
		data.level = int.Parse(arr[6]);						// 레벨
		
		return mData.Add(data);
	}
}
