// Notice of a hero's new experience (Percent = current / max).
public class cHeroExpChange : cSubjectParam
{
	public float Percent;

	public cHeroExpChange Set(int current, int max)
	{
		Percent = (float)current / max;
		return this;
	}
}
