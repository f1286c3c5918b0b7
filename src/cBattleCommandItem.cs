/*
 * Runs an item use as a battle command with priority 500. The Run coroutine first waits for the
 * commander's actor to stand on its battle position. It then collects candidate heroes by the
 * item's "who" kind and narrows them by its range type around one randomly drawn hero. Each target
 * gets three additives, then deaths are checked and Kill triggers run. Finally the use is sent
 * over the network and the item's count drops by one. The helper methods are protected and return
 * new lists, so Run owns every list it works on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class cBattleCommandItem : cBattleCommandBase
{
    /// <summary>
    /// Item being used; Run reads its form data, clears mIsUsed when nothing can be targeted, and
    /// lowers mCount on success.
    /// </summary>
    private cItemInfo mItem = null;

    public cBattleCommandItem(cBattleCoreBase core, cItemInfo item)
        : base(core)
    {
        mItem = item;
    }

    /// <summary>
    /// The command manager inserts lower values ahead of higher ones, so this decides where item
    /// uses sit among queued commands.
    /// </summary>
    public override int Priority { get { return 500; } }


    public override IEnumerator Run()
    {
        cActor commandActor = cActorManager.Instance.GetActor(mCommander);
        UnityEngine.Vector3 original_pos = View.BattlePosition.GetPosition(mCommander);
        // commandActor is fetched only once, so a missing actor ends the command at once without
        // consuming the item; otherwise the loop yields a frame at a time until the actor is back
        // on its battle position.
        while (commandActor == null || !commandActor.IsContainPosition(original_pos))
        {
            if (commandActor == null)
            {
                if (OnFinished != null)
                {
                    OnFinished();
                }

                yield break;
            }
            yield return 0;
        }
        List<cHeroInfo> heroList = getHeroListForMainTarget(mItem);
        // With no valid candidate the item is marked unused and is neither sent nor counted down.
        if (heroList.Count <= 0)
        {
            mItem.mIsUsed = false;
            if (OnFinished != null)
            {
                OnFinished();
            }

            yield break;
        }

        List<cHeroInfo> targetList = getTargetsWithSkill(mItem, heroList);
        for (int iLoop = 0; iLoop < targetList.Count; iLoop++)
        {
            cHeroInfo hero = targetList[iLoop];
            // Every item applies exactly three additives, so additive_info_no needs at least three
            // entries; each lookup goes through the additive info table before the factory builds
            // the additive for this hero.
            for (int additiveLoop = 0; additiveLoop < 3; additiveLoop++)
            {
                var additive_info_form = GameData.Instance.mAdditiveInfo.Get(mItem.mForm.additive_info_no[additiveLoop]);
                cAdditiveBase add_additive_info = cAdditiveFactory.GetAdditive(additive_info_form.additive_info_no, null, hero, true);
                mCore.AdditiveManager.Add(hero, add_additive_info);
            }
        }

        // Deaths are resolved only after every target has received all its additives, so the Kill
        // pass below sees the combined effect.
        DeadCheck();

        for (int iLoop = 0; iLoop < targetList.Count; iLoop++)
        {
            cHeroInfo targetHero = targetList[iLoop];
            if (targetHero.IsDead)
            {
                // The commander is passed as the killer, so its Kill-conditioned additives fire
                // once per target that died.
                mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Kill, mCommander, targetHero);
            }
        }

        mCore.BattleController.BattleNetManager.SendUseItem(mItem);

        // The count drops only after a successful use; the early exits above leave it unchanged.
        mItem.mCount--;

        if (OnFinished != null)
        {
            OnFinished();
        }

        yield return 0;
    }

    /// <summary>
    /// Builds the candidate pool from the item's "who" value. For All and Dead_All, enemy heroes
    /// come before user heroes in the list. Any other value yields an empty list, which makes Run
    /// end without using the item.
    /// </summary>
    protected List<cHeroInfo> getHeroListForMainTarget(cItemInfo item)
    {
        List<cHeroInfo> heroList = new List<cHeroInfo>();
        switch ((cBattleSkill.ETarget)item.mForm.who)
        {
            case cBattleSkill.ETarget.Enemy:
                {
                    heroList.AddRange(getHeroListWithTeam(mCore.EnemyTeam, false));
                }
                break;
            case cBattleSkill.ETarget.Dead_Enemy:
                {
                    heroList.AddRange(getHeroListWithTeam(mCore.EnemyTeam, true));
                }
                break;
            case cBattleSkill.ETarget.Ally:
                {
                    heroList.AddRange(getHeroListWithTeam(mCore.UserTeam, false));
                }
                break;
            case cBattleSkill.ETarget.Dead_Ally:
                {
                    heroList.AddRange(getHeroListWithTeam(mCore.UserTeam, true));
                }
                break;
            case cBattleSkill.ETarget.All:
                {
                    heroList.AddRange(getHeroListWithTeam(mCore.EnemyTeam, false));
                    heroList.AddRange(getHeroListWithTeam(mCore.UserTeam, false));
                }
                break;
            case cBattleSkill.ETarget.Dead_All:
                {
                    heroList.AddRange(getHeroListWithTeam(mCore.EnemyTeam, true));
                    heroList.AddRange(getHeroListWithTeam(mCore.UserTeam, true));
                }
                break;
            default:
                break;
        }

        return heroList;
    }

    /// <summary>
    /// Scans the battle grid row by row, with y as the outer loop, so heroes come out in row-major
    /// order. Empty cells are skipped, and so are heroes whose dead state differs from isDead.
    /// </summary>
    protected List<cHeroInfo> getHeroListWithTeam(cTeamInfo team, bool isDead)
    {
        List<cHeroInfo> heroList = new List<cHeroInfo>();
        cHeroInfo tempHero = null;
        for (int yLoop = 0; yLoop < LocalDefine.BattlePositionSize.y; yLoop++)
        {
            for (int xLoop = 0; xLoop < LocalDefine.BattlePositionSize.x; xLoop++)
            {
                tempHero = team.GetHero(xLoop, yLoop);
                if (tempHero == null || tempHero.IsDead != isDead)
                    continue;

                heroList.Add(tempHero);
            }
        }

        return heroList;
    }

    /// <summary>
    /// Selects final targets around one anchor drawn at random from heroList, which must be
    /// non-empty (Run checks this). The draw happens for every range type, even All and HighSTR3,
    /// which ignore the anchor. Vertical keeps heroes sharing the anchor's x: with the anchor at
    /// (1,2) and heroes at (1,0), (2,2) and (1,2), it yields (1,0) and (1,2). Horizontal keeps
    /// those sharing its y. A range type not listed yields an empty list, so no additives land but
    /// the item is still sent and counted down.
    /// </summary>
    protected List<cHeroInfo> getTargetsWithSkill(cItemInfo item, List<cHeroInfo> heroList)
    {
        cBattleSkill.ESkillRange range = (cBattleSkill.ESkillRange)item.mForm.rangeType;

        cHeroInfo targetHero = heroList[cBattleRandom.Range(0, heroList.Count)];

        List<cHeroInfo> targetList = new List<cHeroInfo>();

        switch (range)
        {
            case cBattleSkill.ESkillRange.Single:
                targetList.Add(targetHero);
                break;
            case cBattleSkill.ESkillRange.Vertical:
                {
                    for (int iLoop = 0; iLoop < heroList.Count; iLoop++)
                    {
                        if (targetHero.position.x == heroList[iLoop].position.x)
                        {
                            targetList.Add(heroList[iLoop]);
                        }
                    }
                }
                break;
            case cBattleSkill.ESkillRange.Horizontal:
                {
                    for (int iLoop = 0; iLoop < heroList.Count; iLoop++)
                    {
                        if (targetHero.position.y == heroList[iLoop].position.y)
                        {
                            targetList.Add(heroList[iLoop]);
                        }
                    }
                }
                break;
            case cBattleSkill.ESkillRange.All:
                targetList.AddRange(heroList);
                break;
            case cBattleSkill.ESkillRange.HighSTR3:
                {
                    // Three or fewer candidates are all taken; otherwise the three highest STR
                    // values win. For STR 10, 40, 20, 40, 5 that gives both 40s and the 20, since
                    // OrderByDescending is stable and keeps ties in grid order.
                    if (heroList.Count <= 3)
                    {
                        targetList.AddRange(heroList);
                    }
                    else
                    {
                        List<cHeroInfo> list = heroList.OrderByDescending(a => a.status.STR).ToList();
                        for (int i = 0; i < 3; ++i)
                        {
                            targetList.Add(list[i]);
                        }
                    }
                }
                
                break;
        }

        return targetList;
    }
}
