/*
 * Before its receiver acts, this removes debuffs from that receiver, up to Value of them. A Value
 * of zero or less removes every debuff. The debuff list is taken from the receiver's
 * HeroAdditiveManager once, and entries are removed in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 체무가 n개 이상이라면 녹색결정에 의한 리셋(그리고도 체무는 n개 이상까지 남아 있다면)
/// params[0] = 개수(0기입시 전부)
/// </summary>
public class cAdditive356 : cAdditiveActionBefore
{
    public cAdditive356()
    {
    }

    protected override bool run(cHeroInfo commander, cBattleSkill skill)
    {
        if (commander == null)
            return false;
        
        if (commander != AdditiveReceiver)
            return false;

        List<cAdditiveBase> debuffs = AdditiveReceiver.HeroAdditiveManager.GetDebuffAdditiveList();
        // For example, Value 2 with 5 debuffs removes 2, and Value 0 with 3 debuffs removes 3. No
        // debuffs makes count 0, so the method returns false.
        int maxCount = Value;
        if (maxCount <= 0)
            maxCount = debuffs.Count;

        int count = Mathf.Min(maxCount, debuffs.Count);
        if (count <= 0)
            return false;

        for (int i = 0; i < count; ++i)
        {
            AdditiveReceiver.HeroAdditiveManager.Remove(debuffs[i]);
        }
        return true;
    }

    public override void Remove()
    {
        base.Remove();
    }
}
