/// <summary>
/// combo skill db
/// </summary>
public class DBReaderComboSkill : DBReader<DataComboSkill>
{
	public DBReaderComboSkill(DataComboSkill data) : base(data) { }

	public override string file_name { get { return "combo_skill_info"; } }

    /// <summary>
    /// 데이터 세팅
    /// </summary>
    /// <param name="arr"></param>
	protected override bool MakeData(string[] arr)
	{
		// Needs exactly 23 columns. A wrong row is rejected without showing a length error.
		if (arr.Length != 23)
		{
			return false;
		}

        // 데이터 삭제 처리
		if (arr[5] == "D")
		{
            return true;
        }

        var temp = new DataFormComboSkill();
        temp.skillInfoNo = int.Parse(arr[0]);
        temp.name = arr[1];
        temp.icon = arr[2];
        temp.desc = arr[3];
        temp.skill_type = int.Parse(arr[4]);
        // Parsing starts again at column 6 because column 5 holds the status.
        temp.cutscene = arr[6];
        temp.combo_animation_name = arr[7];
        temp.type = int.Parse(arr[8]);
        temp.combo_count = int.Parse(arr[9]);
        temp.combo_hero1_no = int.Parse(arr[10]);
        temp.combo_hero1_skill_no = int.Parse(arr[11]);
        temp.combo_hero2_no = int.Parse(arr[12]);
        temp.combo_hero2_skill_no = int.Parse(arr[13]);
        temp.combo_hero3_no = int.Parse(arr[14]);
        temp.combo_hero3_skill_no = int.Parse(arr[15]);
        temp.combo_hero4_no = int.Parse(arr[16]);
        temp.combo_hero4_skill_no = int.Parse(arr[17]);
        temp.combo_hero5_no = int.Parse(arr[18]);
        temp.combo_hero5_skill_no = int.Parse(arr[19]);
        temp.combo_hero6_no = int.Parse(arr[20]);
        temp.combo_hero6_skill_no = int.Parse(arr[21]);
		temp.desc2 = arr[22];

		return mData.Add(temp);
	}
}
