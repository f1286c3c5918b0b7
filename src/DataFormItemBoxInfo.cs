/*
 * One item-box entry: the kind of target it yields, which target and how many.
 */
#region using
#endregion

public class DataFormItemBoxInfo : IDataForm
{
	public int item_box_info_no;
	public int target_type;
	public int target_info_no;
	public int target_cnt;
}
