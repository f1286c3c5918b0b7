/*
 * Holds five product-code slots for one skill info number.
 */
#region using
#endregion

public class DataFormSkillUpCost : IDataForm
{
	public int skillInfoNo;
	public string[] productCodeByLv = new string[5];
}
