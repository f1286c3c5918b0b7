/// <summary>
/// [5]近接攻撃以外で敵を攻撃した時、ダメージを(ValueX)%加算
/// </summary>
public class cAdditive5 : cAdditiveDamageCalcAfter
{
	protected override bool	run (cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
	{
		if (AdditiveReceiver != attacker) {
			return false;
		}
		// Ally-targeted skills, melee attacks and targets that take no damage from this attacker
		// are all excluded.
		if (skill.IsTargetAllie) {
			return false;
		}
		if (skill.IsMeleeAttack()) {
			return false;
		}
		if (target.IsNoDamage(attacker)) {
			return false;
		}

		long baseDamage = target.status.TempStatus.GetDamage(attacker, true);

		// The bonus is Value percent of a freshly computed damage figure, added on top of the
		// stored damage. For example, a stored 1000 and a computed 900 with Value 20 give 1000 +
		// 180 = 1180.
		long	damage = cBattleDamage.GetDamage( attacker, target, skill );
		damage = (long)(damage * Value * 0.01f);

		target.status.TempStatus.SetDamage(attacker, baseDamage + damage);

		return true;
	}
}
