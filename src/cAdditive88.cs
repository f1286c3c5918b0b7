/*
 * When an additive is about to be added to the receiver, flags it IgnoreAdditive if its AdditiveNo
 * is in a fixed list. run returns true only in that case.
 */
using UnityEngine;

/// <summary>
/// 버핑 방해
/// </summary>
public class cAdditive88 : cAdditiveAdditiveAdd
{
    protected override bool run(cHeroInfo hero, cAdditiveBase additive)
    {
        if (AdditiveReceiver != hero)
            return false;

        int[] buff = new int[]{ 73, 74, 75, 76, 77 };

        // The first match flags the additive and stops the scan. Numbers not in the list leave it
        // untouched.
        for (int n = 0; n < buff.Length; n++)
        {
            if (additive.AdditiveNo == buff[n])
            {
                additive.IgnoreAdditive = true;
                return true;
            }
        }

        return false;
    }
}
