/// <summary>
/// [65]討伐時にMAXHPの(ValueX)%HP回復
/// </summary>
public class cAdditive65 : cAdditiveKill
{
	protected override bool	run (cHeroInfo attacker, cHeroInfo target)
	{
		// 討伐したのが該当キャラ
		if(AdditiveReceiver != attacker){
			return false;
		}

		if(!target.IsDead){
			return false;
		}
		// The kill must be by the living holder on a target that is truly dead.
		if(attacker.IsDead) {
			return false;
		}
		
		// For example, a MAX_HP of 3000 with Value 10 heals 300.
		int	heal = (int)(attacker.status.MAX_HP * Value * 0.01f);
		attacker.status.ChangeHP(heal, true, false, true );

		return true;
	}
}
