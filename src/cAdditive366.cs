/// <summary>
/// 적상대 공격력증감
/// params[0] = 공격력 증감 비율
/// </summary>
public class cAdditive366 : cAdditiveDamageCalcAfter
{
    public cAdditive366()
    {
    }

    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
    {
        // Only hits made by this additive's receiver are adjusted.
        if (AdditiveReceiver != attacker)
        {
            return false;
        }

        // Ally-targeted skills are excluded, and so are normal attacks.
        if (skill.IsTargetAllie)
        {
            return false;
        }

        if (skill.IsNormalAttack)
        {
            return false;
        }

        // Only targets whose TribeType is Support are affected.
        if (target.TribeType != cBattleType.ETribeType.Support)
        {
            return false;
        }

        long damage = target.status.TempStatus.GetDamage(attacker, true);
        // Damage is scaled by Value percent and clamped at 0. For example, 500 with Value 10 gives
        // 550, and 500 with Value -200 gives 0.
        damage = LocalDefine.LongMax(0, damage + (long)(damage * Value * 0.01f));
        target.status.TempStatus.SetDamage(attacker, damage);
        return true;
    }
}
