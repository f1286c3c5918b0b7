// Row of the AdditiveInfo table (DBReaderAdditiveInfo).
#region using
#endregion

public class DataFormAdditiveInfo : IDataForm
{
	/// <summary>
	/// These are plain public fields with no logic. Until something assigns them, the ints stay 0
	/// and the strings and float arrays stay null, so readers must allow for null.
	/// </summary>
	public int additive_info_no;
	public int additive_no;
	public int category;
	public int chance;
	public int rate;
	public int value;
	public int turn;
	public int show_text;
	public int show_color;
	public int add_type;
	public string add_effect;
	public string add_effect_bone_name;
	public float[] add_effect_pos;
	public float[] add_effect_rot;
	public string run_effect;
	public string run_effect_bone_name;
	public float[] run_effect_pos;
	public float[] run_effect_rot;
	public int shader_set_no;
	public int show_balloon;
	public int type_balloon;
	public int target_additive_info_no;
	public string addtive_icon;
}
