// A reserved skill use (hero + skill), kept by cSkillManager and sent to its observers.
public class cSkillReserve : cSubjectParam
{
	private cHeroInfo mHero;
	private cHeroSkill mSkill;
	private int mQueue;

	public cSkillReserve(cHeroInfo hero, cHeroSkill skill)
	{
		mHero = hero;
		mSkill = skill;
	}

	public cHeroInfo Hero { get { return mHero; } }
	public cHeroSkill Skill { get { return mSkill; } }
	public bool IsUserTeam { get { return !mHero.IsEnemy; } }

	/// <summary>
	/// 2번 스킬의 사용 순서 (0이 다음 차례).
	/// </summary>
	public int Queue { get { return mQueue; } }

	public void SetQueue(int queue)
	{
		mQueue = queue;
	}
}
