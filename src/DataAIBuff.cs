/// <summary>
/// Adds nothing to DataAIBase; its empty constructor leaves all behavior to the base.
/// </summary>
public class DataAIBuff : DataAIBase
{
	public DataAIBuff()
	{
	}
}
