// Row of the Costume table (DBReaderCostume).
#region using
#endregion

public class DataFormCostume : IDataForm
{
	public int costume_info_no;
	public string costume_name;
	public string update_icon;
	public string costume_icon;
	public string costume_description;
	public int grade;
	public int enchant_exp_rate;
	public int battle_type;
	public int base_mercenary_info_no;
	public int sort_no;
	public int[] money_type;
	public int[] prime_cost;
	public int[] sale_cost;
	public int brand_new_seq;
	/// <summary>
	/// _hp through _dex are plain ints, and the class computes nothing from them. money_type,
	/// prime_cost and sale_cost are arrays that stay null until assigned.
	/// </summary>
	public int _hp;
	public int _str;
	public int _def;
	public int _int;
	public int _dex;
	public string status;
	public int costume_tag;
	public string banner_name;
	public int use_animation;
	public string animation_name;
	public int size;
}
