/*
 * After damage is calculated against the receiver, sets a damage reduction of Value percent toward
 * that attacker.
 */
using UnityEngine;

public class cAdditive9 : cAdditiveDamageCalcAfter
{
    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
    {
        if (AdditiveReceiver != target)
            return false;

        //지옥검은 광범위에 안먹힘
        if (skill.IsRangeAttack() == true)
            return false;
        
        // For example, Value 30 gives a reduction of 0.3.
        target.status.TempStatus.SetDamageReduction(attacker, Value*0.01f);
        return true;
    }
}
