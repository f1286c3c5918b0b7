/*
 * Heals the receiver by a percentage of the damage it just took, as long as the hit landed on this
 * additive's own receiver and that receiver is still alive.
 */
using UnityEngine;
/// <summary>
/// 소환한 드래곤　HP소생(코스트배수의 HP으로 소생)
/// params[0] = 체력 회복 비율
/// </summary>
public class cAdditive332 : cAdditiveDamaged
{
    public cAdditive332()
    {
    }
    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill, long damage)
    {
        if (target != AdditiveReceiver)
        {
            return false;
        }

        if (damage <= 0)
        {
            return false;
        }

        if (target.IsDead == true)
        {
            return false;
        }

        // Heal is damage times Value percent, floored at zero; for example, damage 2000 with Value
        // 30 heals 600.
        long heal = LocalDefine.LongMax(0, (long)(damage * (Value * 0.01f)));
        AdditiveReceiver.status.ChangeHP(heal);
        return true;
    }
}
