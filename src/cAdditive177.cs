/// <summary>
/// Before damage is computed, raises the receiver's temporary physical and skill attack rates by
/// Value percent when its target is poisoned.
/// </summary>
public class cAdditive177 : cAdditiveDamageCalcBefore
{
	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
	{
		if (AdditiveReceiver != attacker) return false;

		if (target.IsPoison)
		{
			attacker.status.TempStatus.PHYSICS_ATTACK_RATE += Value * 0.01f;
			attacker.status.TempStatus.SKILL_ATTACK_RATE += Value * 0.01f;
			return true;
		}
		return false;
	}
}
