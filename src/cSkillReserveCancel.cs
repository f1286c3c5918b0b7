// Cancel of reserved skills: one hero's, or (IsCancelByTeam) the whole team's; sent to cSkillManager's observers.
public class cSkillReserveCancel : cSubjectParam
{
	private cHeroInfo mHero;
	private bool mIsCancelByTeam;

	public cSkillReserveCancel(cHeroInfo hero, bool is_cancel_by_team)
	{
		mHero = hero;
		mIsCancelByTeam = is_cancel_by_team;
	}

	public cHeroInfo Hero { get { return mHero; } }
	public bool IsCancelByTeam { get { return mIsCancelByTeam; } }
	public bool IsUserTeam { get { return !mHero.IsEnemy; } }
}
