/*
 * Raises the receiver's physical and skill attack rates in TempStatus by Value percent, on each
 * action it commands while it also carries cAdditive80.
 */
using UnityEngine;

/// <summary>
/// 화상 상태일 때 공격력 증가
/// </summary>
public class cAdditive85 : cAdditiveActionBefore
{
    public override void Add(params object[] param)
    {
        base.Add(param);
    }

    protected override bool run(cHeroInfo commander, cBattleSkill skill)
    {
        if (AdditiveReceiver != commander)
            return false;

        // Without cAdditive80, no bonus is given and run returns false.
        cAdditive80 fire = AdditiveReceiver.HeroAdditiveManager.GetAdditive<cAdditive80>();
        if (fire == null)
            return false;

        // For example, Value 20 gives 0.2, which is added to both rates below.
        float rate = 0.01f * Value;

        // 공격력 증가
        AdditiveReceiver.status.TempStatus.PHYSICS_ATTACK_RATE += rate;
        AdditiveReceiver.status.TempStatus.SKILL_ATTACK_RATE += rate;
        
        return true;
    }

    public override void Remove()
    {
        base.Remove();
    }
}
