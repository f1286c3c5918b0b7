/// <summary>
/// Reads the ai_buff table through the shared AI row parser, creating a DataFormAIBuff for each
/// kept row.
/// </summary>
public class DBReaderAIBuff : DBReaderAIBase
{
	public DBReaderAIBuff(DataAIBase data) : base(data) { }

	public override string file_name { get { return "ai_buff"; } }
	
	protected override DataFormAIBase CreateInstance()
	{
		return new DataFormAIBuff();
	}
}
