/*
 * Raises the receiver's physical and skill attack rates in TempStatus by Value percent, on each
 * action it commands while it also carries cAdditive74.
 */
using UnityEngine;

/// <summary>
/// cAdditive74 상태일 때 공격력 증가
/// </summary>
public class cAdditive86 : cAdditiveActionBefore
{
    public override void Add(params object[] param)
    {
        base.Add(param);
    }

    protected override bool run(cHeroInfo commander, cBattleSkill skill)
    {
        if (AdditiveReceiver != commander)
            return false;

        cAdditive74 poison = AdditiveReceiver.HeroAdditiveManager.GetAdditive<cAdditive74>();
        // Without cAdditive74, no bonus is given and run returns false.
        if (poison == null)
            return false;

        // For example, Value 15 gives 0.15, which is added to both rates below.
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
