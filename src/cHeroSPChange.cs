// Notice of a hero's new SP (Percent = current / max).
public class cHeroSPChange : cSubjectParam
{
	public float Percent;

	public cHeroSPChange Set(float current, float max)
	{
		Percent = current / max;
		return this;
	}
}
