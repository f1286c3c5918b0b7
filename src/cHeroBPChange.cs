// Notice of a hero's new BP (burst gauge; Percent = current / max), and whether the full gauge may play its sound.
public class cHeroBPChange : cSubjectParam
{
	public float Percent;
	public bool IncludeSound;

	public cHeroBPChange Set(float current, float max, bool include_sound)
	{
		Percent = current / max;
		IncludeSound = include_sound;
		return this;
	}
}
