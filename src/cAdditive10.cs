/// <summary>
/// After damage is calculated, this applies when the receiver is the target of a non-melee skill
/// aimed at opponents. It then sets a damage reduction of Value percent against that attacker; for
/// example, Value 30 gives 0.3.
/// </summary>
public class cAdditive10 : cAdditiveDamageCalcAfter
{
    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
    {
        if (target != AdditiveReceiver)
        {
            return false;
        }

        // 味方は対象外
        if (skill.IsTargetAllie == true)
        {
            return false;
        }

        // 近接は対象外
        if (skill.IsMeleeAttack())
        {
            return false;
        }
		// ダメージ軽減が有効に使われた場合効果終了.
        target.status.TempStatus.SetDamageReduction(attacker, Value * 0.01f);

        return true;
    }
}
