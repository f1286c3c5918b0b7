/*
 * Each time run is called for its receiver, raises physical attack rate by Value percent. Stacks
 * are counted against the shared PhysicsAttackGrowPoint, capped at cHeroStatus.MAX_GROW_POINT. Add
 * zeroes this instance's stack count, and Remove subtracts only what this instance granted.
 */
using System.Collections.Generic;

/// <summary>
/// 자신이 평타를 사용할 때마다 물리 공격력＋n%증가(전투중에 최대 n% 증가)
/// params[0] = 증가 비율
/// </summary>
public class cAdditive359 : cAdditiveTimeLeft
{
    int nGrowPoint;
    public cAdditive359()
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

        // When the shared counter is already at the cap, no stack is added and false is returned.
        if (AdditiveReceiver.status.PhysicsAttackGrowPoint < cHeroStatus.MAX_GROW_POINT)
        {
            ++nGrowPoint;
            AdditiveReceiver.status.PhysicsAttackGrowPoint += 1;
            AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE += Value * 0.01f;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Four stacks at Value 5 remove 0.2 from PHYSICS_ATTACK_RATE and 4 from the counter.
    /// </summary>
    public override void Remove()
    {
        base.Remove();
        AdditiveReceiver.status.PhysicsAttackGrowPoint -= nGrowPoint;
        AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE -= (nGrowPoint * (Value * 0.01f));
        nGrowPoint = 0;
    }
}
