/// <summary>
/// After damage is computed, raises the receiver's damage on a critical hit by Value percent, e.g.
/// 1000 with Value 30 becomes 1300.
/// </summary>
public class cAdditive18 : cAdditiveDamageCalcAfter
{
	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
	{
		if (attacker != AdditiveReceiver) return false;
		if (!target.status.TempStatus.IsCri(attacker)) return false;

		long damage = target.status.TempStatus.GetDamage(attacker, true);
		damage += (long)(damage * Value * 0.01f);
		target.status.TempStatus.SetDamage(attacker, damage);
		return true;
	}
}
