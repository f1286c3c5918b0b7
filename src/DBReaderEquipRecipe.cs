/// <summary>
/// 조합 디비 로더
/// </summary>
public class DBReaderEquipRecipe : DBReader<DataEquipRecipe>
{
	public DBReaderEquipRecipe(DataEquipRecipe data) : base(data) { }

	public override string file_name { get { return "equip_make_info"; } }

	/// <summary>
	/// 데이터 셋팅
	/// </summary>
	/// <param name="arr"></param>
	protected override bool MakeData(string[] arr)
	{
		// A row needs exactly 16 columns; other rows are skipped without calling ShowLengthError.
		if (arr.Length != 16)
		{
			return false;
		}
		if (arr[14] == "D")	// 데이터 삭제 처리
		{
			return true;
		}
		
        var form = new DataFormEquipRecipe();
		form.equip_make_info_no = int.Parse(arr[0]);
		form.division_type = int.Parse(arr[1]);
        form.make_icon = arr[2];
        form.make_name = arr[3];
		form.make_desc = arr[4];
        // Only the first material has a target type; materials 2 and 3 are item-number and count
        // pairs in columns 8–11.
        form.material_1_target_type = int.Parse(arr[5]);
        form.material_1_info_no = int.Parse(arr[6]);
        form.material_1_cnt = int.Parse(arr[7]);
		form.material_2_item_info_no = int.Parse(arr[8]);
		form.material_2_item_info_no_cnt = int.Parse(arr[9]);
		form.material_3_item_info_no = int.Parse(arr[10]);
		form.material_3_item_info_no_cnt = int.Parse(arr[11]);
		form.reward_info_no = int.Parse(arr[12]);
		form.make_equip_cost = int.Parse(arr[13]);
		// Column 14 is the status flag checked above and is not stored, so parsing jumps from
		// column 13 to column 15.
		form.base_equip_make_info_no = int.Parse(arr[15]);


		return mData.Add(form);
    }
}
