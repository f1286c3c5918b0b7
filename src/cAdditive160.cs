/// <summary>
/// When the living receiver's normal attack deals non-zero damage, passes Value percent of its
/// MAX_HP to ChangeHP, e.g. MAX_HP 5000 with Value 10 gives 500.
/// </summary>
public class cAdditive160 : cAdditiveDamaged
{

	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill, long damage)
	{
		if (AdditiveReceiver != attacker) return false;
		if (!skill.IsNormalAttack) return false;
		if (AdditiveReceiver.IsDead) return false;
		if (damage == 0) return false;

		int hp = (int)(attacker.status.MAX_HP * Value * 0.01f);
		AdditiveReceiver.status.ChangeHP(hp, true, false, true);

		return true;
	}
}
