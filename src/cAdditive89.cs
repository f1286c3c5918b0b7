/*
 * Reacts when an additive is about to be added to the receiver, which cAdditiveManager.Add
 * triggers through Run(AdditiveAdd) before the hero stores it. It flags the additive
 * IgnoreAdditive when its AdditiveNo is in a fixed list.
 */
using UnityEngine;
/// <summary>
/// 유벽
/// </summary>
public class cAdditive89 : cAdditiveAdditiveAdd
{
    protected override bool run(cHeroInfo hero, cAdditiveBase additive)
    {
        if (AdditiveReceiver != hero)
            return false;

        int[] debuff = new int[]{ 73, 74, 75, 76, 77, 78, 79, 80, 81, 82, 83, 219, 354, 357, 362 };

        // The first match flags the additive and returns true. Any other number returns false.
        for (int n = 0; n < debuff.Length; n++)
        {
            if (additive.AdditiveNo == debuff[n])
            {
                additive.IgnoreAdditive = true;
                return true;
            }
        }
        return false;
        
    }
}
