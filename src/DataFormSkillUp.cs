/// <summary>
/// Row for a skillInfoNo and skill_level; its four arrays start null.
/// </summary>
public class DataFormSkillUp : IDataForm
{
	public int skillInfoNo;
	public int skill_level;
	public int need_point;
	public int p_dmg;
	public int h_dmg;
	public int[] chance;
	public int[] rate;
	public int[] value;
	public int[] turn;
}
