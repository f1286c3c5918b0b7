/*
 * Keeps a core's pending battle commands in a list ordered by Priority and hands out the next one
 * to run. Dequeue chooses among three strategies from global simulation flags. The normal path
 * serves extra commands, lord commands and reserved skills before the queue head. The simulate
 * path picks the queued commander with the most AP. The replay path builds commands from recorded
 * simulate data. In both the normal and simulate paths, a normal attack can become a revive or
 * slot-1 skill when the commander's SP is full. The remaining methods query or prune the queue
 * without running anything.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class cBattleCommandManager
{
    private cBattleCoreBase mCore = null;
    /// <summary>
    /// Simulate record being replayed; it stays across calls while no command can be built, and is
    /// cleared once one is handed out.
    /// </summary>
    private cBattleSimulateData mCurrentData = null;

    /// <summary>
    /// Kept sorted by ascending Priority by Enqueue; the normal path always takes index 0.
    /// </summary>
    private List<cBattleCommandBase> mBattleCommandList = new List<cBattleCommandBase>();
    private List<cHeroInfo> mHeroList = new List<cHeroInfo>();

    public cBattleCommandManager(cBattleCoreBase core)
    {
        mCore = core;
    }

    /// <summary>
    /// Inserts before the first command with a strictly greater priority, so equal priorities keep
    /// arrival order. Example: with priorities 100, 500, 500, 900, a new 500 lands at index 3,
    /// after both existing 500s.
    /// </summary>
    public void Enqueue(cBattleCommandBase command)
    {
        int index = mBattleCommandList.Count;
        for (int loop = 0; loop < mBattleCommandList.Count; ++loop)
        {
            if (command.Priority < mBattleCommandList[loop].Priority)
            {
                index = loop;
                break;
            }
        }

        mBattleCommandList.Insert(index, command);
    }

    /// <summary>
    /// Order of precedence: a waiting extra command, then a lord command if its team is off command
    /// cooldown, then a reserved skill, then the queue head. A lord command found during cooldown
    /// is not wrapped, and the method falls through to skills.
    /// </summary>
    public cBattleCommandBase NormalDequeue()
    {
        if (mCore.BattleController != null && mCore.BattleController.CommandManager != null)
        {
            if (mCore.BattleController.CommandManager.ExtraCommandCount > 0)
            {
                cBattleCommandBase extra = mCore.BattleController.CommandManager.DequeueExtraCommand();
                return extra;
            }

            cCommandDataBase command = mCore.BattleController.CommandManager.UseCommand();
            if (command != null)
            {
                cTeamInfo team = command.is_user_team ? mCore.UserTeam : mCore.EnemyTeam;
                if (!team.IsCommandCooltime)
                {
                    return new cBattleCommandLordCommand(mCore, command);
                }
            }
        }

        cSkillReserve reserveSkill = mCore.BattleController.SkillManager.UseSkill();
        if (reserveSkill != null)
        {
            return new cBattleCommandSkill(mCore, reserveSkill.Hero, reserveSkill.Skill, cBattleCommandSkill.ECastType.CastCalc);
        }

        cBattleCommandBase commandBase = null;

        // An empty queue returns null, but first pushes AP forward until at least one living hero
        // reaches max AP.
        if (mBattleCommandList.Count == 0)
        {
            UpdateHeroAPFull(0.1f);
            return null;
        }

		commandBase = mBattleCommandList[0];

        if (commandBase != null)
        {
            mBattleCommandList.Remove(commandBase);
        }

        // A normal attack is upgraded when possible. A usable revive skill wins first. Otherwise
        // full SP, no team-wide SP cooldown and the team skill manager's approval swap in the
        // slot-1 skill. A hero that is skill-blocked or unable to skill keeps the normal attack.
        if (commandBase is cBattleCommandNormal)
        {
            cHeroSkill reviveSkill = GetReviveSkillWithPossible(commandBase.Commander);
            if (reviveSkill != null)
            {
                commandBase = new cBattleCommandSkill(mCore, commandBase.Commander, reviveSkill);
            }
            else if (commandBase.Commander.status.IsMaxSP &&
                !commandBase.Commander.Team.IsSPGlobalCooltime &&
                commandBase.Commander.Team.TeamSkillManager.AutoSkillWithSingleHero(commandBase.Commander))
            {
            	if (!commandBase.Commander.IsBlockSkill && !commandBase.Commander.IsCanNotSkill)
            		commandBase = new cBattleCommandSkill(mCore, commandBase.Commander, commandBase.Commander.skillManager.GetActiveSkill(1));
            }
        }

        return commandBase;
    }

    /// <summary>
    /// Simulation variant: reserved skills still come first, but the queue is then searched for the
    /// commander with the highest AP instead of taken by priority.
    /// </summary>
    public cBattleCommandBase SimulateDequeue()
    {
        // battle controller 사용
        if (mCore.BattleController != null && mCore.BattleController.SkillManager != null)
        {
            cSkillReserve reserveSkill = mCore.BattleController.SkillManager.UseSkillWithSimule();
            if (reserveSkill != null)
            {
                return new cBattleCommandSkill(mCore, reserveSkill.Hero, reserveSkill.Skill, cBattleCommandSkill.ECastType.CastCalc);
            }
        }

        cBattleCommandBase commandBase = null;

        if (mBattleCommandList.Count == 0)
        {
            return null;
        }
        
        int index = -1;
		for (int iLoop = 0; iLoop < mBattleCommandList.Count; iLoop++) 
		{
			// The strict comparison keeps the earliest entry on ties; with AP 30, 50, 50 the pick
			// is index 1.
			if (index == -1 || mBattleCommandList[index].Commander.status.AP < mBattleCommandList[iLoop].Commander.status.AP)
			{
				index = iLoop;
			}
		}
		commandBase = mBattleCommandList[index];
        
        if (commandBase != null)
        {
            mBattleCommandList.Remove(commandBase);
        }

        if (commandBase is cBattleCommandNormal)
        {
            cHeroSkill reviveSkill = GetReviveSkillWithPossible(commandBase.Commander);
            if (reviveSkill != null)
            {
                commandBase = new cBattleCommandSkill(mCore, commandBase.Commander, reviveSkill);
            }
            else if (commandBase.Commander.status.IsMaxSP &&
                !commandBase.Commander.Team.IsSPGlobalCooltime &&
                commandBase.Commander.Team.TeamSkillManager.AutoSkillWithSingleHero(commandBase.Commander))
            {
                commandBase = new cBattleCommandSkill(mCore, commandBase.Commander, commandBase.Commander.skillManager.GetActiveSkill(1));
            }
        }

        return commandBase;
    }

    /// <summary>
    /// Replays the next recorded action. Skill records prefer a reserved skill of the recorded team
    /// and position, used only when its slot matches the record. Normal records get a fresh normal
    /// command with a Normal-type cHeroSkill numbered -1. If nothing matched, the queue is searched
    /// and then a skill is built straight from the recorded hero.
    /// </summary>
    public cBattleCommandBase WithSimulateDataDequeue()
    {
        cBattleCommandBase commandBase = null;
        if (mCurrentData == null)  
        {
            mCurrentData = GlobalData.Instance.BattleSimulateDataManager.Dequeue();
        }

        if (mCurrentData != null)
        {
            Point2D tAttackPos = mCurrentData.GetHeroPosition(mCore, true);
            Point2D tTargetPos = mCurrentData.GetHeroPosition(mCore, false);

            if (mCurrentData.attackType == cBattleSimulateData.AttackType.Skill1 || mCurrentData.attackType == cBattleSimulateData.AttackType.Skill2)
            {
                if (mCore.BattleController != null && mCore.BattleController.SkillManager != null)
                {
                    cSkillReserve reserveSkill = mCore.BattleController.SkillManager.GetUseSkill(mCurrentData.IsAtkEnemyTeam(), tAttackPos);
                    if (reserveSkill != null)
                    {
                        if ((mCurrentData.attackType == cBattleSimulateData.AttackType.Skill1 && reserveSkill.Skill.SlotNo == 1) ||
                           (mCurrentData.attackType == cBattleSimulateData.AttackType.Skill2 && reserveSkill.Skill.SlotNo == 2))
                        {
                            commandBase = new cBattleCommandSkill(mCore, reserveSkill.Hero, reserveSkill.Skill, cBattleCommandSkill.ECastType.CastCalc);
                        }
                    }
                }
            }
            else if (mCurrentData.attackType == cBattleSimulateData.AttackType.Normal)
            {
                commandBase = new cBattleCommandNormal(mCore, mCurrentData.GetHero(mCore, true), new cHeroSkill(-1, 0, 0, 0, cHeroSkill.EType.Normal));
            }
            if (commandBase == null)
            {
                if (mCurrentData.attackType == cBattleSimulateData.AttackType.Skill1 ||
                    mCurrentData.attackType == cBattleSimulateData.AttackType.Skill2)
                {
                    for (int i = 0; i < mBattleCommandList.Count; ++i)
                    {
                        // An entry with no commander is dropped, and the scan stops for this call
                        // after removing it.
                        if (mBattleCommandList[i].Commander == null || mCurrentData == null)
                        {
                            mBattleCommandList.Remove(mBattleCommandList[i]);
                            break;
                        }
                        if (mBattleCommandList[i].Commander.IsEnemy == mCurrentData.IsAtkEnemyTeam() &&
                            tAttackPos == mBattleCommandList[i].Commander.OrigPosition &&
                            mBattleCommandList[i] is cBattleCommandSkill)
                        {
                            // A queued skill command of the same hero in the other slot is
                            // replaced by one for the recorded slot; one already in the recorded
                            // slot is reused as is.
                            if (mCurrentData.attackType == cBattleSimulateData.AttackType.Skill1)
                            {
                                if (mBattleCommandList[i].Skill.SlotNo != 1)
                                {
                                    cHeroInfo info = mBattleCommandList[i].Commander;
                                    commandBase = new cBattleCommandSkill(mCore, info, info.skillManager.GetActiveSkill(1));
                                    mBattleCommandList.Remove(mBattleCommandList[i]);
                                    break;
                                }
                            }
                            else
                            {
                                if (mBattleCommandList[i].Skill.SlotNo != 2)
                                {
                                    cHeroInfo info = mBattleCommandList[i].Commander;
                                    commandBase = new cBattleCommandSkill(mCore, info, info.skillManager.GetActiveSkill(2));
                                    mBattleCommandList.Remove(mBattleCommandList[i]);
                                    break;
                                }
                            }

                            commandBase = mBattleCommandList[i];
                            break;
                        }
                    }
                }
            }

            if (commandBase == null)
            {
                // Last resort: Skill1 records use slot 1, and any other type reaching this point
                // uses slot 2.
                cHeroInfo hero = mCurrentData.GetHero(mCore, true);
                if (mCurrentData.attackType == cBattleSimulateData.AttackType.Skill1)
                {
                    commandBase = new cBattleCommandSkill(mCore, hero, hero.skillManager.GetActiveSkill(1));
                }
                else
                {
                    commandBase = new cBattleCommandSkill(mCore, hero, hero.skillManager.GetActiveSkill(2));
                }
            }
        }

        // The command is taken out of the queue if it sits there, is tagged with its record, and
        // the record is released so the next call fetches a new one.
        if (commandBase != null)
        {
            mBattleCommandList.Remove(commandBase);
            commandBase.SimulateData = mCurrentData;
            mCurrentData = null;
        }

        return commandBase;
    }

    /// <summary>
    /// A simulated battle always uses SimulateDequeue. A simulate core replays while records remain
    /// or one is still held, and otherwise falls back to the normal path.
    /// </summary>
    public cBattleCommandBase Dequeue()
    {
        if (GlobalData.Instance.IsSimulateBattle)
        {
            return SimulateDequeue();
        }

        if (GlobalData.Instance.IsSimulateCore())
        {
            if (GlobalData.Instance.BattleSimulateDataManager.SimulateCount() != 0 || mCurrentData != null)
            {
                return WithSimulateDataDequeue();
            }
            else
            {
                return NormalDequeue();
            }
        }

        return NormalDequeue();
    }
    
    //! 스킬 게이지가 차 있고 죽은 동료가 있으면 부활 스킬을 반환
    private cHeroSkill GetReviveSkillWithPossible(cHeroInfo hero)
    {
        if (false == hero.status.IsMaxSP)
        {
            return null;
        }

        List<cHeroInfo> heroes = hero.Team.GetHeroListWithDead();
        if (heroes.Count == 0)
        {
            return null;
        }

        cHeroSkill skill = hero.skillManager.GetActiveSkill(1);
        if (skill == null)
        {
            return null;
        }

        if (GameData.Instance.mSkills.Get(skill.SkillNo).aiType != (int)cBattleSkill.EAIType.Revive)
        {
            return null;
        }

        return skill;
    }

    /// <summary>
    /// Only picks the next command; running it is left to the caller.
    /// </summary>
    public cBattleCommandBase Run()
    {
        cBattleCommandBase command = Dequeue();

        return command;
    }

    public void RemoveHeroCommand(cHeroInfo hero)
    {
        if (hero == null)
            return;

        // Matches are collected first and removed afterwards, so removal cannot shift indices
        // during the scan.
        List<cBattleCommandBase> removeList = new List<cBattleCommandBase>();
        for (int i = 0; i < mBattleCommandList.Count; ++i)
        {
            if (mBattleCommandList[i].IsContainHero(hero))
            {
                removeList.Add(mBattleCommandList[i]);
            }
        }

        for (int i = 0; i < removeList.Count; ++i)
        {
            mBattleCommandList.Remove(removeList[i]);
        }
    }

    public bool IsContainHero(cHeroInfo hero)
    {
        for (int i = 0; i < mBattleCommandList.Count; ++i)
        {
            if (mBattleCommandList[i].IsContainHero(hero))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A dead hero reports Dead regardless of the queue; otherwise the earliest queued command
    /// involving the hero decides between normal queue, skill queue, and Normal for other command
    /// kinds.
    /// </summary>
    public cHeroInfo.EHeroState GetFirstCommandState(cHeroInfo hero)
    {
        if (hero.IsDead)
        {
            return cHeroInfo.EHeroState.Dead;
        }

        for (int i = 0; i < mBattleCommandList.Count; ++i)
        {
            if (mBattleCommandList[i].IsContainHero(hero))
            {
                if (mBattleCommandList[i] is cBattleCommandNormal)
                {
                    return cHeroInfo.EHeroState.NormalQueue;
                }
                else if (mBattleCommandList[i] is cBattleCommandSkill)
                {
                    return cHeroInfo.EHeroState.SkillQueue;
                }
                else
                {
                    return cHeroInfo.EHeroState.Normal;
                }
            }
        }

        return cHeroInfo.EHeroState.Normal;
    }

    private bool IsItemCommandContain()
    {
        for (int i = 0; i < mBattleCommandList.Count; ++i)
        {
            if (mBattleCommandList[i] is cBattleCommandItem)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Peeks at the lowest-priority command without removing it; returns null when the queue is
    /// empty.
    /// </summary>
    public cBattleCommandBase First()
    {
        if (mBattleCommandList.Count <= 0)
        {
            return null;
        }

        return mBattleCommandList[0];
    }

    /// <summary>
    /// Type test over every queued command, covering subclasses of T as well.
    /// </summary>
    public bool IsContainCommandType<T>() where T : class
    {
        for (int i = 0; i < mBattleCommandList.Count; ++i)
        {
            if (mBattleCommandList[i] is T)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Each pass calls UpdateAP with the same delta for every living hero of both teams. The loop
    /// ends after the first pass in which any hero is at max AP, and since that pass runs to the
    /// end, several heroes can be full at once.
    /// </summary>
    private void UpdateHeroAPFull(float fDeltaValue = 0.0f)
    {
        var heroList = new List<cHeroInfo>();
        heroList.AddRange(mCore.UserTeam.GetHeroListWithAlive());
        heroList.AddRange(mCore.EnemyTeam.GetHeroListWithAlive());

        bool isAPFull = false;
        while (false == isAPFull)
        {
            for (int iLoop = 0; iLoop < heroList.Count; iLoop++)
            {
                heroList[iLoop].status.UpdateAP(fDeltaValue);

                if (heroList[iLoop].status.IsMaxAP)
                {
                    isAPFull = true;
                }
            }
        }
    }
}
