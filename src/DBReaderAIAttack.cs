/// <summary>
/// Reads the ai_attack table through the shared AI row parser, creating a DataFormAIAttack for each
/// kept row.
/// </summary>
public class DBReaderAIAttack : DBReaderAIBase
{
    public DBReaderAIAttack(DataAIBase data) : base(data) { }

    public override string file_name { get { return "ai_attack"; } }
	
	protected override DataFormAIBase CreateInstance()
	{
		return new DataFormAIAttack();
	}
}
