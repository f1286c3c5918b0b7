/*
 * Links a hero slot to a skill info number, with an open level and a prerequisite skill and its
 * level.
 */
#region using
#endregion

public class DataFormLordSkill : IDataForm
{
    public int heroSkillNo;
	public int heroNo;
	public int slotNo;
	public int skillInfoNo;
	public int openLv;
	public int preSkill;
	public int preSkillLv;
}
