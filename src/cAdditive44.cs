/// <summary>
/// [44]初撃の通常攻撃がクリティカルヒットではない場合、Value%の確率で通常攻撃を2回行う
/// </summary>
public class cAdditive44 : cAdditiveNormalFirstAttackAfter
{
	protected override bool	run (cHeroInfo attacker, cBattleTarget target)
	{
		if (AdditiveReceiver != attacker) {
			return false;
		}

		if (target == null) {
			return false;
		}
		// A missing or already dead main target ends the check, and so does a hit that was already
		// critical.
		if (target.MainTarget == null) {
			return false;
		}
		if ( target.MainTarget.IsDead ) {
			return false;
		}
		
		if( target.MainTarget.status.TempStatus.IsCri(attacker) ) {
			return false;
		}
		// Value is the success percent. For example, with Value 30 a roll of 29 passes and a roll
		// of 30 fails.
		if( Value <= cBattleRandom.AdditiveRange( this, 0, 100 ) ) {
			return false;
		}

		// A DOUBLE_ATK_RATE of 1 sets up the second normal attack.
		attacker.status.TempStatus.DOUBLE_ATK_RATE = 1f;
		return true;
	}
}
