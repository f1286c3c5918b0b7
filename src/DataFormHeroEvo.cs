// Row of the HeroEvo table (DBReaderHeroEvo).
#region using
#endregion

public class DataFormHeroEvo : IDataForm
{
	public int heroInfoNo;
	public int needLevel;
	public int evoHeroInfoNo;
	public int evoHeroLevel;
	/// <summary>
	/// The required heroes come as column pairs: needHero1InfoNo with needHero1Level, and
	/// needHero2InfoNo with needHero2Level.
	/// </summary>
	public int needHero1InfoNo;
	public int needHero1Level;
	public int needHero2InfoNo;
	public int needHero2Level;
	public int goldCost;
	public int first_hero_info;
	public int navigation_info_no1;
	public int navigation_info_no2;
}
