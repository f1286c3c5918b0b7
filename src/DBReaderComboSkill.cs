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
		// A row needs exactly 23 columns; other rows are skipped without calling ShowLengthError.
		if (arr.Length != 23)
		{
			return false;
		}

        // 데이터 삭제 처리
		if (arr[5] == "D")
		{
            return true;
        }

        var form = new DataFormComboSkill();
        form.skillInfoNo = int.Parse(arr[0]);
        form.name = arr[1];
        form.icon = arr[2];
        form.desc = arr[3];
        form.skill_type = int.Parse(arr[4]);
        // Parsing resumes at column 6 because column 5 holds the status flag.
        form.cutscene = arr[6];
        form.combo_animation_name = arr[7];
        form.type = int.Parse(arr[8]);
        form.combo_count = int.Parse(arr[9]);
        // Six hero/skill pairs fill columns 10–21: hero n is at column 8 + 2n and its skill at 9 +
        // 2n, so hero 3 uses columns 14 and 15.
        form.combo_hero1_no = int.Parse(arr[10]);
        form.combo_hero1_skill_no = int.Parse(arr[11]);
        form.combo_hero2_no = int.Parse(arr[12]);
        form.combo_hero2_skill_no = int.Parse(arr[13]);
        form.combo_hero3_no = int.Parse(arr[14]);
        form.combo_hero3_skill_no = int.Parse(arr[15]);
        form.combo_hero4_no = int.Parse(arr[16]);
        form.combo_hero4_skill_no = int.Parse(arr[17]);
        form.combo_hero5_no = int.Parse(arr[18]);
        form.combo_hero5_skill_no = int.Parse(arr[19]);
        form.combo_hero6_no = int.Parse(arr[20]);
        form.combo_hero6_skill_no = int.Parse(arr[21]);
		// Column 22, a second description, is the last column.
		form.desc2 = arr[22];

		return mData.Add(form);
	}
}
