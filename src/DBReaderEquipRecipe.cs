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
		// Needs exactly 16 columns. A wrong row is rejected without showing a length error.
		if (arr.Length != 16)
		{
			return false;
		}
		// The status is at column 14. A "D" row returns true and adds nothing.
		if (arr[14] == "D")	// 데이터 삭제 처리
		{
			return true;
		}
		
        var temp = new DataFormEquipRecipe();
		temp.equip_make_info_no = int.Parse(arr[0]);
		temp.division_type = int.Parse(arr[1]);
        temp.make_icon = arr[2];
        temp.make_name = arr[3];
		temp.make_desc = arr[4];
        temp.material_1_target_type = int.Parse(arr[5]);
        temp.material_1_info_no = int.Parse(arr[6]);
        temp.material_1_cnt = int.Parse(arr[7]);
		temp.material_2_item_info_no = int.Parse(arr[8]);
		temp.material_2_item_info_no_cnt = int.Parse(arr[9]);
		temp.material_3_item_info_no = int.Parse(arr[10]);
		temp.material_3_item_info_no_cnt = int.Parse(arr[11]);
		temp.reward_info_no = int.Parse(arr[12]);
		temp.make_equip_cost = int.Parse(arr[13]);
		// Reads column 15, after the status column.
		temp.base_equip_make_info_no = int.Parse(arr[15]);


		return mData.Add(temp);
    }
}
