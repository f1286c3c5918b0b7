/// <summary>
/// Reads skill_info rows into skill records with text, damage, targeting, three self and three
/// target additive-effect indices, and presentation and AI settings.
/// </summary>
public class DBReaderSkill : DBReader<DataSkill>
{
	public DBReaderSkill(DataSkill data) : base(data) {}

	public override string file_name { get {return "skill_info";}}

	protected override bool MakeData(string[] arr)
	{
		// A row with exactly one column is accepted and ignored before the width check, so it
		// never triggers ShowLengthError.
		if(arr.Length == 1) return true;

		// Every other row must have exactly 32 columns, numbered 0 to 31.
		if(arr.Length != 32)
		{
			ShowLengthError(arr);
			return false;
		}
		
		//사용 x인 것은 넘어감
		if(arr[20] == "D")
			return true;

		// Both additive arrays take this size and are read from adjacent column blocks.
		const int MAX_ADDITIVE_COUNT = 3;
		
		DataFormSkill data = new DataFormSkill();
		data.skillInfoNo = int.Parse(arr[0]);
		data.name = arr[1];
		data.icon = arr[2];
		data.desc = arr[3];
		data.type = int.Parse(arr[4]);
		data.aiType = int.Parse(arr[5]);
		data.p_dmg = int.Parse(arr[6]);
		data.h_dmg = int.Parse(arr[7]);
		data.sp = int.Parse(arr[8]);
		data.range = int.Parse(arr[9]);
		data.who = int.Parse(arr[10]);
		data.battleType = int.Parse(arr[11]);
		data.tribeType = int.Parse(arr[12]);
		data.hit = int.Parse(arr[13]);
		data.my_additive_info_no = new int[MAX_ADDITIVE_COUNT];
		for(int i=0; i<MAX_ADDITIVE_COUNT; ++i)
		{
			// Self additive effects come from columns 14–16, right after hit at column 13.
			data.my_additive_info_no[i] = int.Parse( arr[14 + i]);
		}	
		data.additive_info_no = new int[MAX_ADDITIVE_COUNT];
		// Target additive effects come from columns 17 to 19; column 20 is the status checked above.
		for(int i=0; i<MAX_ADDITIVE_COUNT; ++i)
		{
			data.additive_info_no[i] = int.Parse( arr[17 + i]);
		}
		// Reading resumes at column 21, right after the status column, and runs through column 31.
		data.skill_pattern = int.Parse(arr[21]);
		data.cutscene = int.Parse(arr[22]);
		data.skill_sound = arr[23];
		data.skill_effect = arr[24];
		data.cast_time = int.Parse(arr[25]);
		data.cast_power = int.Parse(arr[26]);
		data.hit_color = int.Parse(arr[27]);
		data.ai_type_no = int.Parse(arr[28]);
		data.ai_attribute_no = int.Parse(arr[29]);
		data.direction_info = int.Parse(arr[30]);
		data.desc2 = arr[31];
		return mData.Add(data);
	}
}
