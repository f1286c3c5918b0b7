// Notice that a lord command was reserved.
public class cCommandReserve : cCommandParamBase
{
	public cCommandReserve(cCommandDataBase data) : base(data)
	{
	}
}
