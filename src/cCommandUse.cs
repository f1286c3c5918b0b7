// Notice that a reserved lord command was used.
public class cCommandUse : cCommandParamBase
{
	public cCommandUse(cCommandDataBase data) : base(data)
	{
	}
}
