/*
 * Makes the receiver immune to physical damage from enemies. Damage is zeroed and marked Immune,
 * and the next incoming debuff is refused through IgnoreDebuff.
 */
using UnityEngine;
/// <summary>
/// 물리 방어
/// </summary>
public class cAdditive91 : cAdditiveDamageCalcAfter
{
    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
    {
        if (target != AdditiveReceiver)
            return false;

        //아군대상스킬 예외
        if (skill.IsTargetAllie == true)
            return false;

        // Same-side attackers are ignored, so allies are never blocked.
        if (attacker.IsEnemy == target.IsEnemy)
            return false;

        EDamageType damageType = LocalDefine.GetDamageType(attacker);
        // Only attacks whose LocalDefine damage type is Physics are blocked.
        if (damageType != EDamageType.Physics)
            return false;

        AdditiveReceiver.status.TempStatus.IgnoreDebuff = true;
        AdditiveReceiver.status.TempStatus.SetDamage(attacker, 0);
        AdditiveReceiver.status.TempStatus.SetDamageType(attacker, cDamageInfo.EType.Immune);
        return true;
    }
}
