// Notice of a hero's new AP (Percent = current / max).
public class cHeroAPChange : cSubjectParam
{
	public float Percent;

	public cHeroAPChange Set(float current, float max)
	{
		Percent = current / max;
		return this;
	}
}
