/*
 * Burn cuts the critical rate by 0.5 once, no matter how many burns are stacked, using
 * status.FireCount as the stack count. On each action the receiver commands, it also deals damage
 * equal to Value percent of the receiver's PHYSICS_DEF.
 */
using UnityEngine;

/// <summary>
/// 화상(prob는 퍼샌트임)
/// </summary>
public class cAdditive80 : cAdditiveActionBefore
{
    /// <summary>
    /// 추가
    /// </summary>
    public override void Add(params object[] param)
    {
        base.Add(param);

        // Only the first burn, at FireCount 0, applies the 0.5 cut. Later burns only raise the
        // count.
        if (AdditiveReceiver.status.FireCount == 0)
        {
            float convertValue = (float)0.5f;
            AdditiveReceiver.status.AdditiveStatus.CRI_RATE -= convertValue;
        }
        AdditiveReceiver.status.FireCount++;
    }

    /// <summary>
    /// 용사 전투액션시작 전
    /// </summary>
    protected override bool run(cHeroInfo commander, cBattleSkill skill)
    {
        if (commander != AdditiveReceiver)
            return false;

        int fire = GetFireDamage();
        // The damage is passed as a negative HP change, with the sender recorded as the attacker.
        AdditiveReceiver.status.ChangeHPWithAttacker(AdditiveSender, -fire, true, false, true);

        return true;
    }

    /// <summary>
    /// 제거
    /// </summary>
    public override void Remove()
    {
        base.Remove();

        AdditiveReceiver.status.FireCount--;
        // The critical rate is restored only when the last burn leaves and the count returns to 0.
        if (AdditiveReceiver.status.FireCount == 0)
        {
            float convertValue = (float)0.5f;
            AdditiveReceiver.status.AdditiveStatus.CRI_RATE += convertValue;
        }
    }

    /// <summary>
    /// 화상 피해 계산
    /// </summary>
    public int GetFireDamage()
    {
        // For example, PHYSICS_DEF 200 with Value 15 gives 30. The cast truncates any fraction.
        return (int)(AdditiveReceiver.status.PHYSICS_DEF * Value * 0.01f);
    }
}
