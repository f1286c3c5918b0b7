/// <summary>
/// After damage is computed, zeroes the receiver's damage from this attacker and marks it Immune
/// when hit at full HP by a non-melee skill not aimed at allies.
/// </summary>
public class cAdditive146 : cAdditiveDamageCalcAfter
{
	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
	{
		if (target != AdditiveReceiver) return false;
		if (!target.status.IsMaxHP) return false;
		if (skill.IsTargetAllie) return false;
		if (skill.IsMeleeAttack()) return false;
		
		target.status.TempStatus.SetDamage(attacker, 0);
		target.status.TempStatus.SetDamageType(attacker, cDamageInfo.EType.Immune);
		return true;
	}
}
