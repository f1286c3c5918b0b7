/*
 * Lets the receiver fully evade enemy attacks with a chance of Value percent. A successful roll
 * zeroes the damage and marks it Immune. IsCommandCheck runs the same roll on its own, without the
 * side and skill checks.
 */
using UnityEngine;

/// <summary>
/// n% 확률로 맞지 않게 된다
/// </summary>
public class cAdditive90 : cAdditiveDamageCalcAfter
{
    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
    {
        if (target != AdditiveReceiver)
            return false;

        //아군대상스킬 예외
        if (skill.IsTargetAllie == true)
            return false;

        // Attackers on the same side are ignored.
        if (attacker.IsEnemy == target.IsEnemy)
            return false;

        // The evade succeeds only when the roll from 0 to 100 comes out below Value, so Value 0
        // never evades.
        if (Value <= cBattleRandom.AdditiveRange(this, 0, 100))
            return false;

        // Setting IgnoreDebuff makes cAdditiveManager.Add drop the next debuff aimed at this hero,
        // and Add then clears the flag.
        AdditiveReceiver.status.TempStatus.IgnoreDebuff = true;
        AdditiveReceiver.status.TempStatus.SetDamage(attacker, 0);
        AdditiveReceiver.status.TempStatus.SetDamageType(attacker, cDamageInfo.EType.Immune);
        return true;
    }

    public override void Remove()
    {
        base.Remove();
    }

    /// <summary>
    /// 회피검사
    /// </summary>
    /// <param name="target"></param>
    public bool IsCommandCheck(cHeroInfo target = null)
    {
        //대상이외 무시
        if (target != null && target != AdditiveReceiver)
            return false;
       
        if (Value <= cBattleRandom.AdditiveRange(this, 0, 100))
            return false;

        return true;
    }
}
