// Notice of the team's new fury value.
public class cCommandFuryPointChange : cSubjectParam
{
	public float FuryValue;

	public cCommandFuryPointChange(float fury_value)
	{
		FuryValue = fury_value;
	}
}
