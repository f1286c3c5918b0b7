// Base of the notices about one lord command (reserve / cancel / use).
public class cCommandParamBase : cSubjectParam
{
	public cCommandDataBase Data;

	public cCommandParamBase(cCommandDataBase data)
	{
		Data = data;
	}
}
