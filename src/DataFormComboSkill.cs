// Row of the ComboSkill table (DBReaderComboSkill).
#region using
#endregion

public class DataFormComboSkill : IDataForm
{
	public int skillInfoNo;
	public string name;
	public string icon;
	public string desc;
	public int skill_type;
	public string cutscene;
	public string combo_animation_name;
	public int type;
	public int combo_count;
	/// <summary>
	/// The row has six fixed pairs of hero and skill columns, combo_hero1_no with
	/// combo_hero1_skill_no through combo_hero6_no with combo_hero6_skill_no. The class neither
	/// counts them nor compares them with combo_count.
	/// </summary>
	public int combo_hero1_no;
	public int combo_hero1_skill_no;
	public int combo_hero2_no;
	public int combo_hero2_skill_no;
	public int combo_hero3_no;
	public int combo_hero3_skill_no;
	public int combo_hero4_no;
	public int combo_hero4_skill_no;
	public int combo_hero5_no;
	public int combo_hero5_skill_no;
	public int combo_hero6_no;
	public int combo_hero6_skill_no;
	public string desc2;
}
