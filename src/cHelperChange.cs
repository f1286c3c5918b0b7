// Notice that the battle core got a new helper (friend) hero.
public class cHelperChange : cSubjectParam
{
	public cHeroInfo Helper;

	public cHelperChange(cHeroInfo helper)
	{
		Helper = helper;
	}
}
