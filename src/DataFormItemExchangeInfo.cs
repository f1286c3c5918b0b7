/*
 * Exchange row that pairs a material item and its count with a target, its number and count, under
 * a world number.
 */
#region using
#endregion

public class DataFormItemExchangeInfo : IDataForm
{
	public int item_exchange_info;
	public int item_exchange_type;
	public int material_item_info_no;
	public int material_item_cnt;
	public int target_type;
	public int target_info_no;
	public int target_cnt;
	public int world_no;
}
