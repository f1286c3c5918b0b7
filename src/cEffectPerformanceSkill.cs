// Which attack the effect-performance preview plays: normal, critical, skill 1 or skill 2.
public class cEffectPerformanceSkill
{
	public enum EType
	{
		Normal,
		Critical,
		Skill1,
		Skill2,
	}

	public EType Type;
}
