// Notice of a hero's new HP (Percent = current / max).
public class cHeroHPChange : cSubjectParam
{
	public float Percent;

	public cHeroHPChange Set(long current, long max)
	{
		Percent = (float)current / max;
		return this;
	}
}
