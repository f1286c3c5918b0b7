/*
 * Each time run is called for its receiver, raises both physical and skill attack rate by Value
 * percent. Stacks are counted against the receiver's shared AllAttackGrowPoint, which cannot
 * exceed cHeroStatus.MAX_GROW_POINT. Add resets this instance's own stack count, and Remove takes
 * back exactly what this instance granted.
 */
using System.Collections.Generic;
/// <summary>
/// 자신이 평타를 사용할 때마다 공격력＋n%증가(전투중에 최대 n% 증가)
/// params[0] = 증가 비율
/// </summary>
public class cAdditive358 : cAdditiveTimeLeft
{
    /// <summary>
    /// Number of stacks this instance added, so Remove can undo only its own share of the shared
    /// counter and rates.
    /// </summary>
    int nGrowPoint;
    public cAdditive358()
    {
    }

    public override void Add(params object[] param)
    {
        base.Add(param);
        nGrowPoint = 0;
    }

    protected override bool run(cHeroInfo commander)
    {
        if (AdditiveReceiver != commander)
        {
            return false;
        }

        // The cap is checked against the shared counter, so stacks from other sources using
        // AllAttackGrowPoint leave less room for this one.
        if (AdditiveReceiver.status.AllAttackGrowPoint < cHeroStatus.MAX_GROW_POINT)
        {
            ++nGrowPoint;
            AdditiveReceiver.status.AllAttackGrowPoint += 1;
            AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE += Value * 0.01f;
            AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE += Value * 0.01f;
            return true;
        }

        return false;
    }

    /// <summary>
    /// With Value 5 and three stacks, each rate drops by 0.15 and AllAttackGrowPoint drops by 3.
    /// </summary>
    public override void Remove()
    {
        base.Remove();
        AdditiveReceiver.status.AllAttackGrowPoint -= nGrowPoint;
        AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE -= (nGrowPoint * (Value * 0.01f));
        AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE -= (nGrowPoint * (Value * 0.01f));
        nGrowPoint = 0;
    }
}
