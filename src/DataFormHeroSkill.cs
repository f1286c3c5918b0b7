/// <summary>
/// Public int fields pairing a heroNo and slotNo with a skillInfoNo.
/// </summary>
public class DataFormHeroSkill : IDataForm
{
	public int heroNo;
	public int slotNo;
	public int skillInfoNo;
}
