/*
 * Cancels enemy skills other than normal attacks against the receiver, with a chance of Value
 * percent. Damage is zeroed and marked Invalidate, and IgnoreDebuff is set.
 */
using UnityEngine;
/// <summary>
/// 스킬 무효
/// </summary>
public class cAdditive94 : cAdditiveDamageCalcAfter
{
    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
    {
        if (AdditiveReceiver != target)
            return false;

        if (AdditiveReceiver.IsEnemy == attacker.IsEnemy)
            return false;
        
        // Normal attacks are left to other effects and never cancelled here.
        if (skill.IsNormalAttack == true)
            return false;

        //아군대상스킬 예외
        if (skill.IsTargetAllie == true)
            return false;

        // The cancel happens only when the roll comes out below Value, so Value 0 never cancels.
        if (Value <= cBattleRandom.AdditiveRange(this, 0, 100))
            return false;

        AdditiveReceiver.status.TempStatus.IgnoreDebuff = true;
        target.status.TempStatus.SetDamage(attacker, 0);
        target.status.TempStatus.SetDamageType(attacker, cDamageInfo.EType.Invalidate);
        return true;
    }

    public override void Remove()
    {
        base.Remove();
    }
}
