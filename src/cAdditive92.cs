/*
 * Makes the receiver immune to magic damage from enemies. Damage is zeroed and marked Immune, and
 * IgnoreDebuff makes the manager refuse the next debuff aimed at this hero.
 */
using UnityEngine;
/// <summary>
/// 마법 방어
/// </summary>
public class cAdditive92 : cAdditiveDamageCalcAfter
{
    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
    {
        if (target != AdditiveReceiver)
            return false;
        
        if (attacker.IsEnemy == target.IsEnemy)
            return false;
        
        //아군대상스킬 예외
        if (skill.IsTargetAllie == true)
            return false;

        EDamageType damageType = LocalDefine.GetDamageType(attacker);
        // Only attacks whose LocalDefine damage type is Magic are blocked. Every other type
        // passes.
        if (damageType != EDamageType.Magic)
            return false;
        
        AdditiveReceiver.status.TempStatus.IgnoreDebuff = true;
        AdditiveReceiver.status.TempStatus.SetDamage(attacker, 0);
        AdditiveReceiver.status.TempStatus.SetDamageType(attacker, cDamageInfo.EType.Immune);
        return true;
    }
}
