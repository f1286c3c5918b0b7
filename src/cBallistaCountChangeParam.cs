// Notice of a hero's new ballista count.
public class cBallistaCountChangeParam : cSubjectParam
{
	public cHeroInfo Hero;
	public int Count;

	public cBallistaCountChangeParam Set(cHeroInfo hero, int count)
	{
		Hero = hero;
		Count = count;
		return this;
	}
}
