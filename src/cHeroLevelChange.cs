// Notice of a hero's new level.
public class cHeroLevelChange : cSubjectParam
{
	public int Level;

	public cHeroLevelChange Set(int level)
	{
		Level = level;
		return this;
	}
}
