// Hero detail screens' shared state: the level-up, upgrade, fusion and deck-removal controllers, one of each for the whole game.
public class cHeroDetailManager
{
	private static cHeroDetailManager gInstance;

	public cHeroLevelUpController HeroLevelUp = new cHeroLevelUpController();
	public cHeroUpgradeController HeroUpgrade = new cHeroUpgradeController();
	public cHeroFusionController HeroFusion = new cHeroFusionController();
	public cHeroRemoveDeckController HeroRemoveDeck = new cHeroRemoveDeckController();

	public static cHeroDetailManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = new cHeroDetailManager();
			}
			return gInstance;
		}
	}
}
