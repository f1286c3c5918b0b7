/// <summary>
/// Reads twelve-column hero_info_evo rows into DataFormHeroEvo entries of DataHeroEvo. A row of
/// another width returns false without ShowLengthError.
/// </summary>
public class DBReaderHeroEvo : DBReader<DataHeroEvo>
{
	public DBReaderHeroEvo(DataHeroEvo data) : base(data) { }

    public override string file_name { get { return "hero_info_evo"; } }

	protected override bool MakeData(string[] arr)
	{
		if (arr.Length != 12)
		{
			return false;
		}

		DataFormHeroEvo form = new DataFormHeroEvo();
		form.heroInfoNo			= int.Parse(arr[0]);
		form.needLevel			= int.Parse(arr[1]);
		form.evoHeroInfoNo		= int.Parse(arr[2]);
		form.evoHeroLevel		= int.Parse(arr[3]);
		form.needHero1InfoNo	= int.Parse(arr[4]);
		form.needHero1Level		= int.Parse(arr[5]);
		form.needHero2InfoNo	= int.Parse(arr[6]);
		form.needHero2Level		= int.Parse(arr[7]);
		form.goldCost			= int.Parse(arr[8]);
        // Columns 0 to 8 are read by fixed position and the last three through eDB_HeroEvoType, so
        // the enum must place those three after column 8 in the same order.
        form.first_hero_info = int.Parse(arr[(int)eDB_HeroEvoType.FIRST_HERO_INFO]);
        form.navigation_info_no1 = int.Parse(arr[(int)eDB_HeroEvoType.NAVIGATION_INFO_NO1]);
        form.navigation_info_no2 = int.Parse(arr[(int)eDB_HeroEvoType.NAVIGATION_INFO_NO2]);
        return mData.Add(form);
	}
}
