/// <summary>
/// [64]討伐時にMAXSPの(ValueX)% SP獲得
/// </summary>
public class cAdditive64 : cAdditiveKill
{
	protected override bool run(cHeroInfo attacker, cHeroInfo target)
	{
		// 討伐したのが該当キャラ
		if(AdditiveReceiver != attacker){
			return false;
		}
		
		if(!target.IsDead){
			return false;
		}
		
		// SP is based on the holder's MAX_SP. For example, 100 with Value 20 gives 20, truncated
		// to an int.
		int	p = (int)(AdditiveReceiver.status.MAX_SP * Value * 0.01f);
		attacker.status.SP += p;
		
		return true;
	}
}
