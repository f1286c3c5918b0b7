/// <summary>
/// Reads the ai_debuff table through the shared AI row parser, creating a DataFormAIDebuff for each
/// kept row.
/// </summary>
public class DBReaderAIDebuff : DBReaderAIBase
{
	public DBReaderAIDebuff(DataAIBase data) : base(data) { }

	public override string file_name { get { return "ai_debuff"; } }
	
	protected override DataFormAIBase CreateInstance()
	{
		return new DataFormAIDebuff();
	}
}
