/*
 * Cancels normal attacks against the receiver. Damage is zeroed and marked Invalidate, with no
 * chance roll and no side check, and IgnoreDebuff is set.
 */
using UnityEngine;
/// <summary>
/// 평타 무효
/// </summary>
public class cAdditive93 : cAdditiveDamageCalcAfter
{
    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
    {
        if (AdditiveReceiver != target)
            return false;

        //아군지정은 무효대상에서 제외
        if(skill.IsNormalAttack == true && skill.IsTargetAllie == false)
        {
            AdditiveReceiver.status.TempStatus.IgnoreDebuff = true;
            target.status.TempStatus.SetDamage(attacker, 0);
            target.status.TempStatus.SetDamageType(attacker, cDamageInfo.EType.Invalidate);
            return true;
        }

        return false;
    }
}
