// Notice of the hero's (boss) casting level.
public class cHeroCastState : cSubjectParam
{
	public cHeroInfo.ECastState CastState;

	public cHeroCastState(cHeroInfo.ECastState cast_state)
	{
		CastState = cast_state;
	}
}
