/*
 * Reward entry: an item type and number, a count and a choice rate under a reward info number.
 */
#region using
#endregion

public class DataFormRewardItemInfo : IDataForm
{
	public int reward_item_info_no;
	public int item_type_no;
	public int item_info_no;
	public int reward_info_no;
	public int choice_rate;
	public int item_cnt;
}
