// Row of ai_attack.
public class DataFormAIAttack : DataFormAIBase
{
}
