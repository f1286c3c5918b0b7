/*
 * Each time run is called for its receiver, raises skill attack rate by Value percent. Stacks are
 * counted against the shared MagicAttackGrowPoint, capped at cHeroStatus.MAX_GROW_POINT. Add
 * resets this instance's count, and Remove undoes only the stacks this instance added.
 */
using System.Collections.Generic;

/// <summary>
/// 자신이 평타를 사용할 때마다 스킬 공격력＋n%증가(전투중에 최대 n% 증가)
/// params[0] = 증가 비율
/// </summary>
public class cAdditive360 : cAdditiveTimeLeft
{
    int nGrowPoint;
    public cAdditive360()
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

        // Once the shared counter reaches the cap, this returns false and adds nothing.
        if (AdditiveReceiver.status.MagicAttackGrowPoint < cHeroStatus.MAX_GROW_POINT)
        {
            ++nGrowPoint;
            AdditiveReceiver.status.MagicAttackGrowPoint += 1;
            AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE += Value * 0.01f;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Three stacks at Value 10 take 0.3 off SKILL_ATTACK_RATE and 3 off the counter.
    /// </summary>
    public override void Remove()
    {
        base.Remove();
        AdditiveReceiver.status.MagicAttackGrowPoint -= nGrowPoint;
        AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE -= (nGrowPoint * (Value * 0.01f));
        nGrowPoint = 0;
    }
}
