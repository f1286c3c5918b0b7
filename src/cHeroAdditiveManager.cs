/*
 * Holds the additives active on one hero, along with a subset marked temporary and running counts
 * of buffs and debuffs. Add stores an additive only after the tribe, ignore and immunity checks
 * pass and the additive's own Add accepts it. Run passes a condition to every additive and drops
 * those that report IsRemove. Each removal path shown ends in Remove(cAdditiveBase, bool), which
 * takes the additive out of both lists, calls its own cleanup and adjusts the counters. Loops that
 * may remove entries walk backwards and recheck the index, since one removal can shrink the list
 * by more than one. Actor icon updates are skipped in simulated battles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 히어로 어빌리티 매니저 클래스.
/// </summary>
public class cHeroAdditiveManager
{
    /// <summary>
    /// 어빌리티의 캐스터 히어로.
    /// </summary>
    private cHeroInfo mHero;
    /// <summary>
    /// 어빌리티 리스트.
    /// </summary>
    private List<cAdditiveBase> mAdditiveList;
    /// <summary>
    /// 임시 어빌리티 리스트.
    /// </summary>
    private List<cAdditiveBase> mTempAdditiveList;
    /// <summary>
    /// 버프의 수.
    /// </summary>
    private int mBuffCount = 0;
    /// <summary>
    /// 디버프의 수.
    /// </summary>
    private int mDebuffCount = 0;

    /// <summary>
    /// 히어로 어빌리티 생성자.
    /// </summary>
    public cHeroAdditiveManager(cHeroInfo hero)
    {
        mHero = hero;
        mAdditiveList = new List<cAdditiveBase>();
        mTempAdditiveList = new List<cAdditiveBase>();
    }

    public int BuffCount
    {
        get { return mBuffCount; }
    }

    public int DebuffCount
    {
        get { return mDebuffCount; }
    }

    /// <summary>
    /// 초기화.
    /// </summary>
    public void Init()
    {
        // Unlike Clear(), Init empties the lists without calling Remove on any additive.
        mAdditiveList.Clear();
        mTempAdditiveList.Clear();
        mBuffCount = 0;
        mDebuffCount = 0;
        if (!GlobalData.Instance.IsSimulateBattle)
        {
            cActor actor = cActorManager.Instance.GetActor(mHero);
            if (actor != null)
            {
                if (actor.ActorUI != null)
                {
                    actor.ActorUI.ResetAdditiveIcon();
                }
            }
        }
    }

    /// <summary>
    /// 어빌리티를 추가한다.
    /// </summary>
    /// <param name="additive">추가할 어빌리티.</param>
    /// <param name="args">어빌리티를 추가하기 위한 파라미터.</param>
    public void Add(cAdditiveBase additive, params object[] args)
    {
        // Heroes of the Object tribe never receive additives, and Run skips them as well.
        if (mHero.TribeType == cBattleType.ETribeType.Object)
        {
            return;
        }
        if (additive == null)
        {
            return;
        }
        if (additive.IgnoreAdditive)
        {
            return;
        }

        // 면역 타입이라면 어빌리티를 추가하지 않는다.
        if (IsImmuneType(additive))
        {
            // An immune hero shows an Immune popup instead, except in simulated battles, and the
            // additive is neither stored nor removed.
            if (!GlobalData.Instance.IsSimulateBattle)
            {
                cUIAdditiveUI ui = cUIAdditiveUI.Make();
                ui.SetData(mHero, cDamageInfo.EType.Immune);
                ui.Run();
            }
            return;
        }
        // The additive decides in its own Add whether it takes hold, and reports this through
        // IsAdd.
        additive.Add(args);
        if (additive.IsAdd)
        {
            // Only the Buff and DeBuff types are counted; other types are stored without touching
            // the counters.
            mAdditiveList.Add(additive);
            if (additive.Type == cAdditiveBase.EType.Buff)
            {
                mBuffCount++;
            }
            else if (additive.Type == cAdditiveBase.EType.DeBuff)
            {
                mDebuffCount++;
            }
            if (additive.IsTempAdditive)
            {
                // Temporary additives sit in both lists, so RemoveTempAdditives can find them
                // directly and still clean the main list.
                mTempAdditiveList.Add(additive);
            }
        }
        else
        {
            // A rejected additive is still told to undo itself but never enters a list, so the
            // counters stay unchanged.
            additive.Remove();
        }
    }

    /// <summary>
    /// condition이 일치하는 additive를 실행시킨다.
    /// </summary>
    public void Run(cAdditiveManager.ECondition condition, params object[] args)
    {
        if (mHero.TribeType == cBattleType.ETribeType.Object)
        {
            return;
        }
        cAdditiveBase[] additive_array = mAdditiveList.ToArray();
        // 리스트 복제본으로 루프를 돌면... 지금 없는 어빌리티에 대해서 루프를 돌면 에러가 난다.
        for (int i = mAdditiveList.Count - 1; i >= 0; i--)
        {
            // 이전에 지워졌다면... 에러 방지.
            if (i >= mAdditiveList.Count)
            {
                // An additive's Run or Remove may take out other entries and shrink the list below
                // i; such indexes are skipped.
                continue;
            }
            cAdditiveBase additive = mAdditiveList[i];
            additive.Run(condition, args);
            // Removal goes through the list overload, so the counters and the temp list stay in
            // step.
            if (additive.IsRemove)
            {
                // 지워지니깐 이터레이터 안됌.
                Remove(additive, false);
            }
        }
    }

    /// <summary>
    /// additive_info_no를 이용해서 어빌리티를 해제한다.
    /// </summary>
    public void Remove(int additive_info_no)
    {
        for (int i = mAdditiveList.Count - 1; i >= 0; i--)
        {
            if (i >= mAdditiveList.Count)
            {
                continue;
            }
            // Every entry whose info row has this additive_info_no is removed, not just the first.
            if (mAdditiveList[i].AdditiveInfoForm.additive_info_no == additive_info_no)
            {
                Remove(mAdditiveList[i], false);
            }
        }
    }

    /// <summary>
    /// 캐스터가 같은 경우의 모든 버프/디버프를 해제시킨다.
    /// ex : 분신
    /// </summary>
    public void Remove(cHeroInfo hero, bool is_dead_contidion = false)
    {
        for (int i = mAdditiveList.Count - 1; i >= 0; i--)
        {
            if (i >= mAdditiveList.Count)
            {
                continue;
            }
            // Matches on the additive's sender; with is_dead_contidion true, additives whose
            // condition is Dead are kept.
            if (mAdditiveList[i].AdditiveSender == hero)
            {
                if (is_dead_contidion)
                {
                    if (mAdditiveList[i].Condition == cAdditiveManager.ECondition.Dead)
                    {
                        continue;
                    }
                }
                Remove(mAdditiveList[i], false);
            }
        }
    }

    /// <summary>
    /// 죽으면서 모든 어빌티로부터 해제한다.
    /// </summary>
    public void DeadRemoveAll()
    {
        // 같은 시전자로 인해 생성된 버프를 제거
        cTeamInfo team = mHero.IsEnemy ? mHero.Core.UserTeam : mHero.Core.EnemyTeam;
        // The team looked up is the one opposite this hero, and any cAdditive354 this hero sent
        // onto those heroes is removed. GetAdditive returns only the first cAdditive354 on each
        // hero.
        List<cHeroInfo> hero_list = team.GetHeroList();
        for (int i = 0; i < hero_list.Count; i++)
        {
            cAdditive354 additive354 = hero_list[i].HeroAdditiveManager.GetAdditive<cAdditive354>();
            if (additive354 != null)
            {
                if (additive354.AdditiveSender == mHero)
                {
                    hero_list[i].HeroAdditiveManager.Remove(additive354);
                }
            }
        }

        // With a cAdditive361 present, everything except its TargetAdditive is removed, including
        // the cAdditive361 entry unless it is that target, and the actor icons are not reset.
        cAdditive361 additive = GetAdditive<cAdditive361>();
        // 부활 어빌리티가 있다면.
        if (additive != null)
        {
            // 부활 어빌리티의 대상 어빌리티는 남기고 뒤에서부터 해제한다.
            for (int i = mAdditiveList.Count - 1; i >= 0; i--)
            {
                if (i < 0 || i >= mAdditiveList.Count)
                {
                    continue;
                }
                if (additive != null)
                {
                    if (additive.TargetAdditive == mAdditiveList[i])
                    {
                        continue;
                    }
                }
                Remove(mAdditiveList[i], false);
            }
        }
        else
        {
            // Without one, every additive is removed and the icon display is reset.
            for (int i = mAdditiveList.Count - 1; i >= 0; i--)
            {
                if (i < 0 || i >= mAdditiveList.Count)
                {
                    continue;
                }
                Remove(mAdditiveList[i], false);
            }
            mAdditiveList.Clear();
            if (!GlobalData.Instance.IsSimulateBattle)
            {
                cActor actor = cActorManager.Instance.GetActor(mHero);
                if (actor != null)
                {
                    if (actor.ActorUI != null)
                    {
                        actor.ActorUI.ResetAdditiveIcon();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 어빌리티를 해제 시킨다.
    /// </summary>
    public void Remove(cAdditiveBase additive, bool is_debuff_clear = false)
    {
        // List.Remove leaves a list unchanged when the additive is absent, so an additive found in
        // only the main list can still be passed here.
        mAdditiveList.Remove(additive);
        mTempAdditiveList.Remove(additive);
        // is_debuff_clear selects RemoveDebuffClear instead of the additive's ordinary Remove; the
        // calls within this class use false.
        if (is_debuff_clear)
        {
            additive.RemoveDebuffClear();
        }
        else
        {
            additive.Remove();
        }
        if (additive.Type == cAdditiveBase.EType.Buff)
        {
            mBuffCount--;
        }
        else if (additive.Type == cAdditiveBase.EType.DeBuff)
        {
            mDebuffCount--;
        }
    }

    /// <summary>
    /// 해당 어빌리티를 초기화 시킨다.
    /// </summary>
    public void Clear(cAdditiveBase additive)
    {
        // Only the additive's own Remove runs; the lists and counters are left to the caller, as
        // Clear() handles them after its loop.
        additive.Remove();
    }

    /// <summary>
    /// 모든 어빌리티를 초기화 시킨다.
    /// 전투 시작할 때 보는 분신에 대해서도 Remove를 한다.
    /// </summary>
    public void Clear()
    {
        // Null entries are skipped; after each additive's cleanup, both lists are emptied and the
        // counters set to zero.
        for (int i = 0; i < mAdditiveList.Count; i++)
        {
            if (mAdditiveList[i] == null)
            {
                continue;
            }
            Clear(mAdditiveList[i]);
        }
        mAdditiveList.Clear();
        mTempAdditiveList.Clear();
        if (!GlobalData.Instance.IsSimulateBattle)
        {
            cActor actor = cActorManager.Instance.GetActor(mHero);
            if (actor != null)
            {
                if (actor.ActorUI != null)
                {
                    actor.ActorUI.ResetAdditiveIcon();
                }
            }
        }
        mBuffCount = 0;
        mDebuffCount = 0;
    }

    /// <summary>
    /// Each getter builds a new list, so callers can remove entries while iterating the result; the
    /// additives themselves are shared.
    /// </summary>
    public List<cAdditiveBase> GetBuffAdditiveList()
    {
        List<cAdditiveBase> buffList = new List<cAdditiveBase>();
        for (int i = 0; i < mAdditiveList.Count; i++)
        {
            if (mAdditiveList[i].Type == cAdditiveBase.EType.Buff)
            {
                buffList.Add(mAdditiveList[i]);
            }
        }
        return buffList;
    }

    public List<cAdditiveBase> GetDebuffAdditiveList()
    {
        List<cAdditiveBase> debuffList = new List<cAdditiveBase>();
        for (int i = 0; i < mAdditiveList.Count; i++)
        {
            if (mAdditiveList[i].Type == cAdditiveBase.EType.DeBuff)
            {
                debuffList.Add(mAdditiveList[i]);
            }
        }
        return debuffList;
    }

    public List<cAdditiveBase> GetAllAdditiveList()
    {
        List<cAdditiveBase> additiveList = new List<cAdditiveBase>();
        for (int i = 0; i < mAdditiveList.Count; i++)
        {
            additiveList.Add(mAdditiveList[i]);
        }
        return additiveList;
    }

    /// <summary>
    /// 해당 어빌리티를 찾는다.
    /// </summary>
    public T GetAdditive<T>() where T : cAdditiveBase
    {
        // Returns the first match in list order, which is insertion order, or null when nothing
        // matches.
        for (int i = 0; i < mAdditiveList.Count; i++)
        {
            if (mAdditiveList[i] is T)
            {
                return mAdditiveList[i] as T;
            }
        }
        return null;
    }

    /// <summary>
    /// 해당 타입의 어빌리티를 찾아 리스트로 리턴한다.
    /// </summary>
    public List<T> GetAdditives<T>() where T : cAdditiveBase
    {
        List<T> adds = new List<T>();
        for (int i = 0; i < mAdditiveList.Count; i++)
        {
            if (mAdditiveList[i] is T)
            {
                adds.Add(mAdditiveList[i] as T);
            }
        }
        return adds;
    }

    /// <summary>
    /// 해당 번호의 additive를 가져온다.
    /// </summary>
    public List<cAdditiveBase> GetAdditivesWithNo(int add_no)
    {
        List<cAdditiveBase> adds = new List<cAdditiveBase>();
        for (int i = 0; i < mAdditiveList.Count; i++)
        {
            if (mAdditiveList[i].AdditiveNo == add_no)
            {
                adds.Add(mAdditiveList[i]);
            }
        }
        return adds;
    }

    /// <summary>
    /// additive_info_no를 이용해서 해당 어빌리티를 알아낸다.
    /// </summary>
    public List<cAdditiveBase> GetAdditivesWithInfoNo(int additive_info_no)
    {
        List<cAdditiveBase> adds = new List<cAdditiveBase>();
        for (int i = 0; i < mAdditiveList.Count; i++)
        {
            if (mAdditiveList[i].AdditiveInfoNo == additive_info_no)
            {
                adds.Add(mAdditiveList[i]);
            }
        }
        return adds;
    }

    /// <summary>
    /// 면역 타입 조회.
    /// </summary>
    private bool IsImmuneType(cAdditiveBase additive)
    {
        // An additive counts as immune when its AdditiveNo appears in the immune_add_no of any row
        // for the hero's immuneType.
        List<DataFormImmuneType> types = GameData.Instance.mImmuneType.GetWithHeroImmuneType(mHero.hero_data.immuneType);
        for (int i = 0; i < types.Count; i++)
        {
            for (int j = 0; j < types[i].immune_add_no.Length; j++)
            {
                if (additive.AdditiveNo == types[i].immune_add_no[j])
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 공격자의 공격으로 해제되는 어빌리티 체크.
    /// </summary>
    public void AttackRemoveCheck(cHeroInfo attacker, bool isEva, bool isCri)
    {
        // Damage of 1 or less from this attacker counts as no real hit and removes nothing.
        long damage = mHero.status.TempStatus.GetDamage(attacker, true);
        if (damage <= 1)
        {
            return;
        }
        for (int i = mAdditiveList.Count - 1; i >= 0; i--)
        {
            if (i >= mAdditiveList.Count)
            {
                continue;
            }
            // Each additive decides from the evade and critical flags whether this hit removes it.
            if (mAdditiveList[i].AttackRemoveCheck(isEva, isCri))
            {
                Remove(mAdditiveList[i], false);
            }
        }
    }

    /// <summary>
    /// 현재 턴 어빌리티 제거.
    /// </summary>
    public void RemoveTempAdditives()
    {
        // Remove also takes the entry out of mTempAdditiveList, so walking backwards keeps each
        // remaining index valid.
        for (int i = mTempAdditiveList.Count - 1; i >= 0; i--)
        {
            Remove(mTempAdditiveList[i]);
        }
        mTempAdditiveList.Clear();
    }
}
