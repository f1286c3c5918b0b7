
/// <summary>
/// In its damage-calculation-after check, when the receiver attacked a target that IsPoison, raises
/// the damage stored for that attacker by Value percent and writes it back, floored at zero.
/// </summary>
public class cAdditive287 : cAdditiveDamageCalcAfter
{
    #region FUNCTION
    public cAdditive287()
    {
    }

    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
    {
        // 自分が攻撃者では無い
        if (AdditiveReceiver != attacker)
        {
            return false;
        }

        // 毒状態にかかっている
        if (target.IsPoison)
        {
            long damage = target.status.TempStatus.GetDamage(attacker, true);
            // Damage 200 with Value 25 gives 50 extra, so 250 is stored. A negative Value can
            // lower the damage, but never below zero.
            long inc_damage = (long)(damage * this.Value * 0.01f);
            inc_damage += damage;
            inc_damage = LocalDefine.LongMax(0, inc_damage);
            target.status.TempStatus.SetDamage(attacker, inc_damage);
            return true;
        }

        return false;
    }

    #endregion
}
