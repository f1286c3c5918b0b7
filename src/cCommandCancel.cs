// Notice that a reserved lord command was cancelled.
public class cCommandCancel : cCommandParamBase
{
	public cCommandCancel(cCommandDataBase data) : base(data)
	{
	}
}
