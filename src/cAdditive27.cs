
/// <summary>
/// In its damage-calculation-before check, when the receiver is hit by a skill not aimed at allies
/// and not a range attack, raises the target's temporary PHYSICS_DEF_RATE and MAGIC_DEF_RATE by
/// Value percent.
/// </summary>
public class cAdditive27 : cAdditiveDamageCalcBefore
{
    #region FUNCTION
    public cAdditive27()
    {
    }

    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
    {
        // 自分が攻撃対象では無い
        if (AdditiveReceiver != target)
        {
            return false;
        }

        // 敵以外への攻撃
        if (skill.IsTargetAllie)
        {
            return false;
        }

        // 遠距離攻撃は対象外
        if (skill.IsRangeAttack())
        {
            return false;
        }

        // Value 15 adds 0.15 to each rate. The change goes to TempStatus, and nothing here takes
        // it back.
        float damage_rate = this.Value * 0.01f;
        target.status.TempStatus.PHYSICS_DEF_RATE += damage_rate;
        target.status.TempStatus.MAGIC_DEF_RATE += damage_rate;

        return true;
    }

    #endregion
}
