/*
 * Socket enchant row: enchant type and level, target, sort order, money type, prime and sale cost,
 * bonus percent and status.
 */
#region using
#endregion

public class DataFormSocketInfo : IDataForm
{
	public int socket_info_no;
	public int enchant_type;
	public int sort_no;
	public int target_no;
	public string name;
	public int enchant_level;
	public int money_type;
	public int prime_cost;
	public int sale_cost;
	public int bonus_percent;
	public string status;
}
