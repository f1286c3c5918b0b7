// Row of ai_buff.
public class DataFormAIBuff : DataFormAIBase
{
}
