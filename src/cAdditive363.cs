/// <summary>
/// 크리티컬시 받는 피해량 감소
/// params[0] = 받는 피해량 감소 비율
/// </summary>
public class cAdditive363 : cAdditiveDamageCalcAfter
{
    public cAdditive363()
    {
    }

    /// <summary>
    /// On critical hits against the receiver, records a damage reduction of Value percent for that
    /// attacker.
    /// </summary>
    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
    {
        if (AdditiveReceiver != target)
        {
            return false;
        }

        if (!target.status.TempStatus.IsCri(attacker))
        {
            return false;
        }

        target.status.TempStatus.SetDamageReduction(attacker, Value * 0.01f);
        return true;
    }
}
