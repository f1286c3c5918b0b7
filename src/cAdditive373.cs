/*
 * When an opposing hero's skill hits this additive's receiver, deals extra damage equal to Value
 * percent of the receiver's current HP, credited to AdditiveSender. The additive then removes
 * itself by its AdditiveInfoNo, so it fires once. Targets flagged IsNoDamage against the attacker
 * are left untouched, and the additive stays attached in that case.
 */
using System.Collections.Generic;
/// <summary>
/// 궁극기스킬발동시 대상HP에 비례에 고정데미지 부여(1회성)
/// params[0] = % 기입시 비례
/// </summary>
public class cAdditive373 : cAdditiveSkillAfterAddTargetAdditive
{
    public cAdditive373()
    {
    }

    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill, cBattleTarget battle_target)
    {
        if(AdditiveReceiver == attacker)
        {
            return false;
        }

        if(AdditiveReceiver != target)
        {
            return false;
        }

        if (attacker.IsEnemy == target.IsEnemy)
        {
            return false;
        }

        if (target.IsNoDamage(attacker))
        {
            return false;
        }

        int damage = this.GetDamage(target);
        target.DoDamageWithAttacker(this.AdditiveSender, damage, false, false);
        // Removing by AdditiveInfoNo after the damage makes the effect one-time.
        target.HeroAdditiveManager.Remove(AdditiveInfoNo);

        return true;
    }

    private int GetDamage(cHeroInfo target)
    {
        // The result is truncated through float to int. For example, HP 12345 with Value 10 gives
        // 1234.
        return (int)(target.status.HP * this.Value * 0.01f);
    }
}
