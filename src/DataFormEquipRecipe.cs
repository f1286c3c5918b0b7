// Row of the EquipRecipe table (DBReaderEquipRecipe).
#region using
#endregion

public class DataFormEquipRecipe : IDataForm
{
	public int equip_make_info_no;
	public int division_type;
	public string make_icon;
	public string make_name;
	public string make_desc;
	/// <summary>
	/// Only the first material has a target_type column. Materials 2 and 3 have just an
	/// item_info_no and its _cnt, and each id pairs with the count column after it.
	/// </summary>
	public int material_1_target_type;
	public int material_1_info_no;
	public int material_1_cnt;
	public int material_2_item_info_no;
	public int material_2_item_info_no_cnt;
	public int material_3_item_info_no;
	public int material_3_item_info_no_cnt;
	public int reward_info_no;
	public int make_equip_cost;
	public int base_equip_make_info_no;
}
