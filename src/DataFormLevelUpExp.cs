/// <summary>
/// Plain IDataForm record pairing a level with its exp value.
/// </summary>
public class DataFormLevelUpExp : IDataForm
{
	public int level;
	public int exp;
}
