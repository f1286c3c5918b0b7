/// <summary>
/// [58]敵が疲労状態の時、Value%の確率でクリティカルヒット
/// </summary>
public class cAdditive58 : cAdditiveDamageCalcAfter
{
	/// <summary>
	/// Forces a critical hit on a tired target when a 0–100 roll falls below Value.
	/// </summary>
	protected override bool	run (cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
	{
		if (AdditiveReceiver != attacker) {
			return false;
		}

		// 攻撃対象が疲労状態でない
		if (target.IsTired == false) {
			return false;
		}
		if (Value <= cBattleRandom.AdditiveRange( this, 0, 100 ) ) {
			return false;
		}
		
		target.status.TempStatus.SetCri(attacker, true);
		return true;
	}
}
