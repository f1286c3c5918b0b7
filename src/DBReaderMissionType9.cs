/// <summary>
/// Reads sixteen-column mission_type9 rows into effect records: type, damage type and amount,
/// target, chance, count, duration type, time, a background colour, three additive-effect indices
/// and an effect value.
/// </summary>
public class DBReaderMissionType9 : DBReader<DataMissionTypeBase>
{
	public DBReaderMissionType9(DataMissionTypeBase data) : base(data) {}

	public override string file_name { get {return "mission_type9";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 16)
		{
			ShowLengthError(arr);
			return false;
		}
		
		const int MAX_ADDITIVE_COUNT = 3;
		
		DataFormMissionType9 data = new DataFormMissionType9();
		data.mission_type_info_no = int.Parse(arr[0]);		// 미션_타입9_인덱스
		data.type = int.Parse(arr[1]);						// 종류  
		data.damage_type = int.Parse(arr[2]);				// 데미지타입                 
		data.damage = int.Parse(arr[3]);					// 데미지수치
		data.target = int.Parse(arr[4]);					// 타겟
		data.chance = int.Parse(arr[5]);					// 발동확률
		data.count = int.Parse(arr[6]);						// 발동횟수
		data.turn_type = int.Parse(arr[7]);					// 지속 시간 타입
		data.time = int.Parse(arr[8]);						// 특수 시간
		// The colour channels are parsed as plain integers from columns 9–11, and no range is
		// enforced here.
		data.bg_color_r = int.Parse(arr[9]);				// 배경 색
		data.bg_color_g = int.Parse(arr[10]);				// 배경 색
		data.bg_color_b = int.Parse(arr[11]);				// 배경 색
		// 12 leading columns + 3 additive indices (columns 12, 13 and 14) + effect at column 15 =
		// the 16 columns checked above.
		data.additive_info_no = new int[MAX_ADDITIVE_COUNT];
		for(int i=0; i<MAX_ADDITIVE_COUNT; ++i)
			data.additive_info_no[i] = int.Parse(arr[12+i]);// 부가효과인덱스
		data.effect = int.Parse(arr[15]);
		
		return mData.Add(data);
	}
}
