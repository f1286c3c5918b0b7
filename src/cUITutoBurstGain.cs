// Notice of the tutorial burst gain state.
public class cUITutoBurstGain : cSubjectParam
{
	public bool IsGain;

	public cUITutoBurstGain(bool is_gain)
	{
		IsGain = is_gain;
	}
}
