/// <summary>
/// Adds nothing to DataAIBase; its empty constructor leaves all behavior to the base.
/// </summary>
public class DataAIDebuff : DataAIBase
{
	public DataAIDebuff()
	{
	}
}
