// Row of the Command table (DBReaderCommand).
#region using
#endregion

public class DataFormCommand : IDataForm
{
	public int command_info_no;
	public string command_name;
	public string icon;
	public string desc;
	public int open_level;
	public int command_type;
	public int parent_info_no;
	public int command_level;
	public int range;
	public int who;
	public int battle_type;
	public int tribe_type;
	public int p_dmg;
	/// <summary>
	/// This is an array field. Like the other reference fields it is null until assigned, and this
	/// class adds no length or range checks on it or on any other field.
	/// </summary>
	public int[] additive_info_no;
	public int fury_value;
	public int command_cost;
	public int money_type;
	public int prime_cost;
	public float time;
	public int use_selector;
	public string selector_icon_name;
	public string team_effect;
	public int text_effect_type;
	public string text_effect_name;
}
