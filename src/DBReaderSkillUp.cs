/// <summary>
/// Reads skill_up rows into per-level skill upgrades: a skill index, a level, a point cost, two
/// damage values and three additive-effect groups of chance, rate, value and turn.
/// </summary>
public class DBReaderSkillUp : DBReader<DataSkillUp>
{
	public DBReaderSkillUp(DataSkillUp data) : base(data) {}

	public override string file_name { get {return "skill_up";}}

	protected override bool MakeData(string[] arr)
	{
		const int AdditiveMax = 3;
		// 5 leading columns + 3 groups × 4 + 1 status = 18 columns, so the status falls at column
		// 17.
		if(arr.Length != 5 + AdditiveMax * 4 + 1)
		{
			ShowLengthError(arr);
			return false;
		}
		
		//사용 x인 것은 넘어감
		if(arr[17] == "D")
			return true;

		DataFormSkillUp data = new DataFormSkillUp ();
		data.skillInfoNo = int.Parse(arr[0]);						// 스킬정보                   
		data.skill_level = int.Parse(arr[1]);						// 스킬레벨                   
		data.need_point = int.Parse(arr[2]);						// 필요포인트                   
		data.p_dmg = int.Parse(arr[3]);								// 물리 대미지                   
		data.h_dmg = int.Parse(arr[4]);								// 병화 대미지                   
		data.chance = new int[AdditiveMax];
		data.rate = new int[AdditiveMax];
		data.value = new int[AdditiveMax];
		data.turn = new int[AdditiveMax];
		for(int i=0; i<AdditiveMax; ++i)
		{
			// Each group is four columns wide: i = 0 reads columns 5–8, i = 1 reads 9–12 and i = 2
			// reads 13–16.
			data.chance[i] = int.Parse(arr[5+i*4]);
			data.rate[i] = int.Parse(arr[6+i*4]);
			data.value[i] = int.Parse(arr[7+i*4]);
			data.turn[i] = int.Parse(arr[8+i*4]);
		}
	 		
		return mData.Add(data);
	}
}
