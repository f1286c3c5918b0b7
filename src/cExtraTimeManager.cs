/*
 * Holds every extra-behaviour entry for one hero. Build reloads the entries from game data by
 * hero_info_no. Init re-arms all triggers, and AddDamage passes damage to each. Update advances
 * each trigger and returns the entries that fire.
 */
using System.Collections.Generic;

using UnityEngine;

public class cExtraTimeManager
{
    public enum ECondition
    {
        Damage = 1,
        Time = 2,
        HP_Percent = 3,
        /// <summary>
        /// Turn has no trigger class, so its entries never fire.
        /// </summary>
        Turn = 4,
    }

    private cHeroInfo mHeroInfo;
    private List<cExtraTimeData> mDataList = new List<cExtraTimeData>();
    
    public cExtraTimeManager(cHeroInfo hero)
    {
        mHeroInfo = hero;
    }

    public void Build()
    {
        mDataList.Clear();
        List<DataFormExtraBehaviour> list = GameData.Instance.mExtraBehaviour.Gets(mHeroInfo.hero_info_no);
        for(int i = 0; i < list.Count;++i)
        {
            mDataList.Add(new cExtraTimeData(mHeroInfo,list[i]));
        }
    }

    public void Init()
    {
        for(int i = 0; i < mDataList.Count; ++i)
        {
            mDataList[i].Init();
        }
    }

    public void AddDamage(long damage)
    {
        for(int i = 0; i < mDataList.Count; ++i)
        {
            mDataList[i].AddDamage(damage);
        }
    }

    public List<cExtraTimeData> Update()
    {
        List<cExtraTimeData> ready_list = new List<cExtraTimeData>();
        
        for(int i = 0; i < mDataList.Count; ++i)
        {
            mDataList[i].Update();

            if (mDataList[i].IsExtraTime)
            {
                ready_list.Add(mDataList[i]);
            }
        }

        // Removal runs after the scan so the list is not changed while it is walked; entries kept
        // here stay ready and return again each Update until re-armed.
        for(int i = 0; i < ready_list.Count;++i)
        {
            if(ready_list[i].IsRemove)
            {
                mDataList.Remove(ready_list[i]);
            }
        }

        return ready_list;
    }
}
