/// <summary>
/// Record of seven int stat values keyed by patternNo, with no methods.
/// </summary>
public class DataFormLevelUpPattern : IDataForm
{
	public int patternNo;
	public int hp;
    public int sp;
	public int str;
	public int def;
	public int intel;
	public int dex;
	public int spd;
}
