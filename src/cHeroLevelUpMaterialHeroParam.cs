// Notice that a hero was added to (IsAdd) or removed from the level-up materials.
public class cHeroLevelUpMaterialHeroParam : cSubjectParam
{
	public cHeroInfo HeroInfo;
	public bool IsAdd;

	public cHeroLevelUpMaterialHeroParam(cHeroInfo hero_info, bool is_add)
	{
		HeroInfo = hero_info;
		IsAdd = is_add;
	}
}
