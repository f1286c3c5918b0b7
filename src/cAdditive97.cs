/*
 * Flags an additive about to be added to the receiver as IgnoreAdditive when its AdditiveNo is 73.
 * run returns true only then.
 */
using UnityEngine;

/// <summary>
/// 버프 시간 감소방지
/// </summary>
public class cAdditive97 : cAdditiveAdditiveAdd
{
    protected override bool run(cHeroInfo hero, cAdditiveBase additive)
    {
        if (AdditiveReceiver != hero)
            return false;

        if (additive.AdditiveNo == 73)
        {
            additive.IgnoreAdditive = true;
            return true;
        }

        return false;
    }
}
