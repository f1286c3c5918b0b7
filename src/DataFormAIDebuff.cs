// Row of ai_debuff.
public class DataFormAIDebuff : DataFormAIBase
{
}
