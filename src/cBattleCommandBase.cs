/*
 * Provides the shared machinery for battle commands: each subclass supplies a Priority and a Run
 * coroutine, and this base holds the core, the commanding hero and the skill, plus helpers over
 * the core's user and enemy teams. Targeting runs getTargets → getHeroListForMainTarget
 * (candidates by side and dead/alive state) → TargettingBefore additives → DeadCheck → main
 * target, either replayed from recorded simulate data or picked by focus, provoke and weighted
 * aggro → getTargetsWithSkill, which widens the pick by range. Double-attack and counter decisions
 * are dequeued from the BattleSimulateDataManager when recorded data remains, and otherwise rolled
 * and enqueued while IsSimulateBattle is set. Each hero's TempStatus carries per-action evasion,
 * critical, damage and WillDead state between these steps, and EnqueueSimulateData wipes it after
 * recording an action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public abstract class cBattleCommandBase : cFakeMonoBehaviour {
    //-------------------------------------------------------------------------
    public cBattleCommandBase.FinishDelegate OnFinished;
    //
    protected cBattleCoreBase mCore = null;
    /// <summary>
    /// Hero issuing the command. IsCanNotAction and EnqueueSimulateData dereference it, and
    /// DeadCheck passes it to cBattleCoreBase.Dead as the killer side of every death it processes.
    /// </summary>
    protected cHeroInfo mCommander = null;
    /// <summary>
    /// Skill given to the constructor; IsCanNotAction reads its SkillType to decide whether sight
    /// or silence blocks the command.
    /// </summary>
    protected cHeroSkill mSkill = null;

    /// <summary>
    /// Recorded action to replay, set through SimulateData. When it is non-null and GlobalData
    /// reports simulate data in use, getTargets takes the main target from its recorded position
    /// instead of choosing one.
    /// </summary>
    protected cBattleSimulateData mSimulateData = null;
    //-------------------------------------------------------------------------
    public abstract int Priority { get; }
    
    /// <summary>
    /// Coroutine that performs the command; each subclass implements it.
    /// </summary>
    public abstract IEnumerator Run();
    //-------------------------------------------------------------------------

    public cBattleCommandBase( cBattleCoreBase core, cHeroInfo commander = null, cHeroSkill skill = null ) : base( core.BattleController ) {
        // core must be non-null, because the base constructor call has already read
        // core.BattleController before this body runs.
        mCore = core;
        mCommander = commander;
        mSkill = skill;
    }
    public cHeroInfo Commander {
        get { return mCommander; }
    }
    public cHeroSkill Skill {
        get { return mSkill; }
    }
    /// <summary>
    /// Reached through the core's battle controller, so it reflects whatever view the controller
    /// holds at call time.
    /// </summary>
    public cBattleView View {
        get { return mCore.BattleController.View; }
    }
    /// <summary>
    /// Write-only; the stored value is read by getTargets and getSimulateTarget.
    /// </summary>
    public cBattleSimulateData SimulateData {
        set { mSimulateData = value; }
    }
    /// <summary>
    /// Rebuilds the candidate pool by side only, without the dead, exile or NPC filters of
    /// getHeroListWithTeam, then returns the first pool hero whose OrigPosition equals the recorded
    /// target position. Returns null when simulate data is off, mSimulateData is unset or no
    /// position matches, and getTargets then returns null for the whole command.
    /// </summary>
    private cHeroInfo getSimulateTarget( cBattleSkill skill ) {
        List<cHeroInfo> availHeroInfos = new List<cHeroInfo>();
        // Me and ally target types search the commander's own team; the side is decided by
        // Team.IsUserTeam here, while getHeroListForMainTarget decides it by IsEnemy.
        if (skill.Target == cBattleSkill.ETarget.Me || skill.Target == cBattleSkill.ETarget.Dead_Me
            || skill.Target == cBattleSkill.ETarget.Ally || skill.Target == cBattleSkill.ETarget.Dead_Ally) {
            if( skill.Commander.Team.IsUserTeam ) {
                availHeroInfos.AddRange( mCore.UserTeam.GetHeroList() );
            } else {
                availHeroInfos.AddRange( mCore.EnemyTeam.GetHeroList() );
            }
        } else if (skill.Target == cBattleSkill.ETarget.Enemy || skill.Target == cBattleSkill.ETarget.Dead_Enemy) {
            if( skill.Commander.Team.IsUserTeam ) {
                availHeroInfos.AddRange( mCore.EnemyTeam.GetHeroList() );
            } else {
                availHeroInfos.AddRange( mCore.UserTeam.GetHeroList() );
            }
        } else {
            // All, Dead_All and any other target value search both teams, enemy team first; since
            // the loop returns the first match, an enemy hero wins if a user hero has the same
            // OrigPosition.
            availHeroInfos.AddRange( mCore.EnemyTeam.GetHeroList() );
            availHeroInfos.AddRange( mCore.UserTeam.GetHeroList() );
        }

        if( GlobalData.Instance.IsUseSimulateData() ) {
            if( mSimulateData != null ) {
                Point2D simulateTargetPos = mSimulateData.GetHeroPosition(mCore, false);
                for (int cnt = 0; cnt < availHeroInfos.Count; cnt++) {
                    cHeroInfo hero = availHeroInfos[cnt];
                    if (hero.OrigPosition == simulateTargetPos) {
                        return hero;
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Order matters here: the candidate list is built first and handed to the TargettingBefore
    /// additives, and DeadCheck then handles heroes whose IsDead is set but who are not yet in the
    /// Dead state, all before any main target is chosen. The same heroList, possibly narrowed
    /// inside getMainTargetFromList, is what getTargetsWithSkill widens from, so area ranges only
    /// reach heroes in it.
    /// </summary>
    protected cBattleTarget getTargets( cBattleSkill skill ) {
        cBattleTarget battleTarget = new cBattleTarget( skill.Commander );

        // 메인타겟 얻기
        List<cHeroInfo> heroList = getHeroListForMainTarget( skill );

        // 타겟팅 확률 (타겟스킬 사용 직전)
        mCore.AdditiveManager.Run( cAdditiveManager.ECondition.TargettingBefore, skill.Commander, heroList ,skill);
        
        // Heroes the TargettingBefore effects leave dead go through death handling here, before
        // selection.
        DeadCheck();

        if( GlobalData.Instance.IsUseSimulateData() && mSimulateData != null ) {
            // Replay path: the recorded position decides the main target and no random roll is
            // used.
            battleTarget.MainTarget = getSimulateTarget( skill );
        } else {
            battleTarget.MainTarget = getMainTargetFromList( skill, heroList );
        }
        // Callers must handle a null result; it means no main target was found and no area targets
        // were computed.
        if( battleTarget.MainTarget == null ) {
            return null;
        }

        if( skill.Commander.hero_data.avaid == "hwangyong" ) {
        }

        // 광역 스킬이 적용된 최종 타겟들 얻기
        battleTarget.Targets = getTargetsWithSkill( skill, battleTarget.MainTarget, heroList );

        return battleTarget;
    }
    /// <summary>
    /// Builds main-target candidates from skill.Target. Me adds the commander whatever its state;
    /// Dead_Me adds it only when dead, otherwise the list stays empty. Enemy and ally types take
    /// the opposite or own team by the commander's IsEnemy flag, All and Dead_All take the enemy
    /// team then the user team, and any unlisted target value yields an empty list.
    /// </summary>
    protected List<cHeroInfo> getHeroListForMainTarget( cBattleSkill skill ) {
        List<cHeroInfo> heroList = new List<cHeroInfo>();
        switch ( skill.Target) {
            case cBattleSkill.ETarget.Me:
                heroList.Add( skill.Commander );
                break;
            case cBattleSkill.ETarget.Dead_Me:
                if( skill.Commander.IsDead ) {
                    heroList.Add( skill.Commander );
                }
                break;
            case cBattleSkill.ETarget.Enemy:
                heroList.AddRange( getHeroListWithTeam( skill, (skill.Commander.IsEnemy ? mCore.UserTeam : mCore.EnemyTeam) , false ) );
                break;
            case cBattleSkill.ETarget.Dead_Enemy:
                heroList.AddRange( getHeroListWithTeam( skill, (skill.Commander.IsEnemy ? mCore.UserTeam : mCore.EnemyTeam), true ) );
                break;
            case cBattleSkill.ETarget.Ally:
                heroList.AddRange( getHeroListWithTeam( skill, (skill.Commander.IsEnemy ? mCore.EnemyTeam : mCore.UserTeam) , false) );
                break;
            case cBattleSkill.ETarget.Dead_Ally:
                heroList.AddRange( getHeroListWithTeam( skill, (skill.Commander.IsEnemy ? mCore.EnemyTeam : mCore.UserTeam), true) );
                break;
            case cBattleSkill.ETarget.All:
                heroList.AddRange( getHeroListWithTeam( skill, mCore.EnemyTeam, false) );
                heroList.AddRange( getHeroListWithTeam( skill, mCore.UserTeam, false) );
                break;
            case cBattleSkill.ETarget.Dead_All:
                heroList.AddRange( getHeroListWithTeam( skill, mCore.EnemyTeam, true) );
                heroList.AddRange( getHeroListWithTeam( skill, mCore.UserTeam, true) );
                break;
        }
        return heroList;
    }
    /// <summary>
    /// Picks one hero. For non-ally skills, CancelBuff takes the hero with the most buffs; other AI
    /// types take the team focus hero, else a provoke roll, else a weighted aggro roll. For ally
    /// skills, CancelDebuff takes the most debuffs, Heal the lowest HP_PERCENT, and others a
    /// uniform random hero. The pick may then be moved to a fixed cell by skill range. Returns null
    /// when heroList is empty and nothing else supplies a hero.
    /// </summary>
    protected cHeroInfo getMainTargetFromList( cBattleSkill skill, List<cHeroInfo> heroList ) {
        cHeroInfo selectedHero = null;
        int targetCount = 0;
        
        if( !skill.IsTargetAllie ) {
            if ( skill.AIType == cBattleSkill.EAIType.CancelBuff ) {
                for (int cnt = 0; cnt < heroList.Count; cnt++) {
                    cHeroInfo aHero = heroList[cnt];
                    // The comparison is strict, so on equal buff counts the earliest hero in list
                    // order keeps the pick.
                    if( selectedHero == null || selectedHero.HeroAdditiveManager.BuffCount < aHero.HeroAdditiveManager.BuffCount ) {
                        selectedHero = aHero;
                    }
                }
            } else {
                // 어그로 스킬 확률 계산 (Provoke)
                cHeroInfo focusHero = null;
                // A focus hero on the commander's team overrides the provoke and aggro rolls,
                // unless the mission check below clears it.
                if( skill.Commander.Team != null && skill.Commander.Team.FocusHero != null ) {
                    focusHero = skill.Commander.Team.FocusHero;
                }

                // When the current stage's mission has mission_type 8, candidates narrow to heroes
                // of TribeType Object if any exist, and the focus hero is ignored. heroList is
                // cleared and refilled in place, so the caller's list, and with it the area
                // targets, shrinks too.
                DataFormStage stageData = GlobalStageSetting.Instance().GetStage();
                if (stageData != null) {
                    DataFormMission missionData = GameData.Instance.mMission.Get(stageData.mission_info_no);
                    if (missionData.mission_type == 8) {
                        List<cHeroInfo> aList = new List<cHeroInfo>();
                        for (int cnt = 0; cnt < heroList.Count; cnt++) {
                            if (heroList[cnt].TribeType == cBattleType.ETribeType.Object) {
                                aList.Add(heroList[cnt]);
                            }
                        }

                        if (aList.Count > 0) {
                            heroList.Clear();
                            heroList.AddRange(aList);
                        }

                        focusHero = null;
                    }
                }
                 
                if (focusHero != null) {
                    selectedHero = focusHero;
                } else {
                    // Provoke is tried first; a null result, when no hero has provoke or the roll
                    // lands outside every slice, falls through to the aggro weights.
                    selectedHero = GetProvokeTarget(heroList);
                    if (selectedHero == null) {
                        targetCount = AggroTargetting(skill.Commander, heroList);
                    }
                }
            }
        } else {

            // 타겟팅 확률 계산 (Ally)
            if( skill.AIType == cBattleSkill.EAIType.CancelDebuff ) {
                for (int cnt = 0; cnt < heroList.Count; cnt++) {
                    cHeroInfo aHero = heroList[cnt];
                    // Strict comparison again: among equal debuff counts the first hero in list
                    // order is kept; Heal below likewise keeps the first of equal HP percentages.
                    if( selectedHero == null || selectedHero.HeroAdditiveManager.DebuffCount < aHero.HeroAdditiveManager.DebuffCount ) {
                        selectedHero = aHero;
                    }
                }
            } else if( skill.AIType == cBattleSkill.EAIType.Heal ) {
                for (int cnt = 0; cnt < heroList.Count; cnt++) {
                    cHeroInfo aHero = heroList[cnt];
                    if( selectedHero == null || selectedHero.status.HP_PERCENT > aHero.status.HP_PERCENT ) {
                        selectedHero = aHero;
                    }
                }
            } else {
                if (heroList.Count > 0) {
                    // Index drawn by cBattleRandom.Range over 0 and heroList.Count; with an empty
                    // list this is skipped and the pick stays null.
                    int random = cBattleRandom.Range(0, heroList.Count);
                    selectedHero = heroList[random];
                }
            }
        }

        // 어그로(제1, 2, 3방진) + 도발 스킬만큼 추가 확률
        if (selectedHero == null) {
            // Weighted pick over the cumulative TargettingPoint values written by AggroTargetting:
            // the first hero whose point reaches the roll wins. Example: weights 30, 20, 50 give
            // points 30, 50, 100 and targetCount 100, so a roll of 40 selects the second hero.
            // Empty lists leave the pick null.
            int random = cBattleRandom.TargetRandom(0, targetCount + 1);
            for (int cnt = 0; cnt < heroList.Count; cnt++) {
                cHeroInfo aHero = heroList[cnt];
                if (aHero.TargettingPoint >= random) {
                    selectedHero = aHero;
                    break;
                }
            }
        }
        // 광역 스킬에 있는 위치 정보가 대기석을 포함하면 해당 라인의 제1로 선정한다.
        if (selectedHero != null) {
            // Range snapping: for Vertical the pick moves to the hero at row 0 of its own column,
            // for All to the hero at cell (1,1) of its team; e.g. a pick at (2,1) with Vertical
            // becomes the hero at (2,0). When that cell is empty the original pick stands.
            cHeroInfo defaultHero = null;
            switch (skill.SkillRange) {
                case cBattleSkill.ESkillRange.Vertical:
                    defaultHero = selectedHero.Team.GetHero(selectedHero.position.x, 0);
                    break;
                case cBattleSkill.ESkillRange.All:
                    defaultHero = selectedHero.Team.GetHero(1, 1);
                    break;
            }
            if (defaultHero != null) {
                selectedHero = defaultHero;
            }
        }

        return selectedHero;
    }

    //[도발]
    private cHeroInfo GetProvokeTarget(List<cHeroInfo> heroList) {
        // Each hero with a non-zero ProvokeValue gets a slice of a 0–100 roll in list order,
        // proportional to its value; totals above 100 are scaled down to fit. Example: values 80
        // and 60 give total 140, scale about 0.714 and slices [0, 57.1) and [57.1, 100), so a roll
        // of 70 picks the second hero. With a single value of 30, rolls from 30 upward match no
        // slice and null is returned.
        List<cHeroInfo> aList = new List<cHeroInfo>();
        
        // count (Provoke)
        int totalPoint = 0;
        for (int cnt = 0; cnt < heroList.Count; cnt++) {
            if (heroList[cnt].status.AdditiveStatus.ProvokeValue != 0) {
                aList.Add(heroList[cnt]);
                totalPoint += heroList[cnt].status.AdditiveStatus.ProvokeValue;
            }
        }

        // No provoke anywhere in the list, so the caller falls back to aggro.
        if (totalPoint == 0) {
            return null;
        }

        float scale = 1.0f;
        if (totalPoint > 100) {
            scale = 100.0f / totalPoint;
        }

        int prob = cBattleRandom.Range(0, 100);
        float sliceStart = 0;
        float slice = 0f;
        cHeroInfo hero = null;
        for (int cnt = 0; cnt < aList.Count; cnt++) {
            slice = aList[cnt].status.AdditiveStatus.ProvokeValue * scale;
            if (prob >= sliceStart && prob < sliceStart + slice) {
                hero = aList[cnt];
                break;
            }
            sliceStart += slice;
        }
        return hero;
    }

    //[Aggro]
    private int AggroTargetting(cHeroInfo attacker, List<cHeroInfo> heroList) {
        // Writes a cumulative weight into every hero's TargettingPoint and returns the total,
        // which the caller uses as the roll range. The base weight comes from the row: row 0 uses
        // line1_percent except column 1, which uses line2_percent; row 1 uses line2_percent; any
        // other row uses line3_percent.
        int sum = 0;
        for (int cnt = 0; cnt < heroList.Count; cnt++) {
            cHeroInfo aTarget = heroList[cnt];
            if( aTarget.position.y == 0 ) {
                if( aTarget.position.x == 1 ) {
                    aTarget.TargettingPoint = cDataUtil.GetConstant("line2_percent");
                } else {
                    aTarget.TargettingPoint = cDataUtil.GetConstant("line1_percent");
                }
            } else if( aTarget.position.y == 1 ) {
                aTarget.TargettingPoint = cDataUtil.GetConstant("line2_percent");
            } else {
                aTarget.TargettingPoint = cDataUtil.GetConstant("line3_percent");
            }
            // The attacker's AGGRO modifier for the target's cell is added, then clamped at 0, so
            // a negative modifier can zero a hero's chance but never subtract from the heroes
            // before it.
            aTarget.TargettingPoint += attacker.status.TempStatus.AGGRO[aTarget.position.x, aTarget.position.y];
            aTarget.TargettingPoint = Mathf.Max( 0, aTarget.TargettingPoint );
            // Making the weights running sums is what lets the caller's first-match loop act as a
            // weighted draw. Example: clamped weights 50, 30, 20 become 50, 80, 100, and 100 is
            // returned.
            aTarget.TargettingPoint += sum;
            sum = aTarget.TargettingPoint;
        }
        return sum;
    }
    // allie_team 의 isDead 정보만 가지고 heroList 얻기
    protected List<cHeroInfo> getHeroListWithTeam( cBattleSkill skill, cTeamInfo team, bool isDead ) {
        // Scans the team grid row by row (y outer, x inner), so candidates are in row-major order;
        // the aggro sums, provoke slices and tie rules all depend on that order.
        List<cHeroInfo> heroList = new List<cHeroInfo>();

        cHeroInfo aHero = null;
        cHeroInfo npcEnemy = null;
        for (int y = 0; y < LocalDefine.BattlePositionSize.y; y++) {
            for (int x = 0; x < LocalDefine.BattlePositionSize.x; x++) {
                aHero = team.GetHero( x, y );
                // Skips empty cells, heroes whose dead state differs from the one asked for, and
                // exiled heroes.
                if( aHero == null || aHero.IsDead != isDead || aHero.IsExile ) {
                    continue;
                }
                // Enemy NPC heroes are held back and only used when no other hero qualified; if
                // several qualify, the last one scanned is kept.
                if( aHero.IsEnemy && aHero.HeroType == cHeroInfo.EHeroType.NPC ) {
                    npcEnemy = aHero;
                } else {
                    heroList.Add( aHero );
                }
            }
        }

        if( heroList.Count == 0 && npcEnemy != null ) {
            heroList.Add( npcEnemy );
        }
        return heroList;
    }
    /// <summary>
    /// Widens the main target into the final target list, drawing only from heroList. A non-NONE
    /// RANGE in the commander's TempStatus overrides the skill's own range. Single gives just the
    /// main target, Vertical every candidate in its column, Horizontal every candidate in its row,
    /// All the whole list, and HighSTR3 up to three candidates with the highest STR; any other
    /// range yields an empty list.
    /// </summary>
    protected List<cHeroInfo> getTargetsWithSkill( cBattleSkill skill, cHeroInfo mainTarget, List<cHeroInfo> heroList ) {
        cBattleSkill.ESkillRange range = skill.SkillRange;
        if (skill.Commander.status.TempStatus.RANGE != cBattleSkill.ESkillRange.NONE) {
            range = skill.Commander.status.TempStatus.RANGE;
        }

        List<cHeroInfo> targets = new List<cHeroInfo>();
        switch( range ) {
            case cBattleSkill.ESkillRange.Single:
                if( mainTarget != null ) {
                    targets.Add( mainTarget );
                }
                break;
            case cBattleSkill.ESkillRange.Vertical:
                // Vertical and Horizontal compare positions only, so the main target is included
                // only if it is itself in heroList.
                for (int cnt = 0; cnt < heroList.Count; cnt++) {
                    if (mainTarget.position.x == heroList[cnt].position.x) {
                        targets.Add(heroList[cnt]);
                    }
                }
                break;
            case cBattleSkill.ESkillRange.Horizontal: 
                for (int cnt = 0; cnt < heroList.Count; cnt++) {
                    if (mainTarget.position.y == heroList[cnt].position.y) {
                        targets.Add(heroList[cnt]);
                    }
                }
                break;
            case cBattleSkill.ESkillRange.All:
                for (int cnt = 0; cnt < heroList.Count; cnt++) {
                    targets.Add(heroList[cnt]);
                }
                break;
            case cBattleSkill.ESkillRange.HighSTR3:
                if (heroList.Count <= 3) {
                    targets.AddRange(heroList);
                } else {
                    // STR 정보가 가장 높은 대상 3명을 추출한다.
                    List<cHeroInfo> tempHeroList = heroList.OrderByDescending(a => a.status.STR).ToList();
                    // OrderByDescending is a stable sort, so heroes with equal STR keep their
                    // row-major order when the top three are taken.
                    for (int cnt = 0; cnt < 3; cnt++) {
                        targets.Add(tempHeroList[cnt]);
                    }
                }
                break;

            default:
                break;
        }
        return targets;
    }

    protected bool isDoubleAttack( cHeroInfo attacker, cBattleSkill skill, cBattleTarget target, bool isCri ) {
        if( GlobalData.Instance.IsUseSimulateData() ) {
            // Replay first: while recorded double-attack results remain, the next one is returned
            // and no new entry is queued.
            if (GlobalData.Instance.BattleSimulateDataManager.RemainDoubleAtkCount() != 0) {
                return GlobalData.Instance.BattleSimulateDataManager.DoubleAttackDequeue();
            }
        }
        // The WillDead guard, set by WillDeadCheck, applies only in the two simulate modes; a
        // normal battle goes on to the later checks.
        if( GlobalData.Instance.IsUseSimulateData() || GlobalData.Instance.IsSimulateBattle) {
            if( target.MainTarget.status.TempStatus.WillDead ) {
                if( GlobalData.Instance.IsSimulateBattle ) {
                    GlobalData.Instance.BattleSimulateDataManager.DoubleAttackEnqueue( false );
                }
                return false;
            }
        }
        // A critical hit, a dead main target or a non-normal-attack skill each rule out a double
        // attack; while IsSimulateBattle is set, every exit past the replay check queues its
        // result, so the queue gets one entry per call.
        if( isCri ) {
            if( GlobalData.Instance.IsSimulateBattle ) {
                GlobalData.Instance.BattleSimulateDataManager.DoubleAttackEnqueue( false );
            }
            return false;
        }
        if( target.MainTarget.IsDead ) {
            if( GlobalData.Instance.IsSimulateBattle ) {
                GlobalData.Instance.BattleSimulateDataManager.DoubleAttackEnqueue( false );
            }
            return false;
        }
        if( !skill.IsNormalAttack ) {
            if( GlobalData.Instance.IsSimulateBattle ) {
                GlobalData.Instance.BattleSimulateDataManager.DoubleAttackEnqueue( false );
            }
            return false;
        }

        // The attacker's double-attack rate against the main target is compared with
        // cBattleRandom.value, and the result is queued for replay when simulating.
        bool double_attack = (attacker.status.GetDoubleAttackRate( target.MainTarget) > cBattleRandom.value);
        if( GlobalData.Instance.IsSimulateBattle ) {
            GlobalData.Instance.BattleSimulateDataManager.DoubleAttackEnqueue( double_attack );
        }
        return double_attack;
    }

    /// <summary>
    /// Decides whether attacker counters target, by a roll on attacker's COUNTER stat; the guards
    /// are tried in order and each failing one returns false, queued while IsSimulateBattle is set.
    /// Replayed results are used first while any remain. Unlike isDoubleAttack, the WillDead guards
    /// here apply in every mode.
    /// </summary>
    protected bool isCounterAttack( cHeroInfo attacker, cBattleSkill attackerSkill, cHeroInfo target, cBattleSkill targetSkill ) {
        if( GlobalData.Instance.IsUseSimulateData() ) {
            if (GlobalData.Instance.BattleSimulateDataManager.RemainCounterCount() != 0) {
                return GlobalData.Instance.BattleSimulateDataManager.CounterAttackDequeue();
            }
        }

        // The tutorial raid core never counters.
        if( GlobalData.Instance.CoreType == ECoreType.TutorialBattleRaid ) {
            if( GlobalData.Instance.IsSimulateBattle ) {
                GlobalData.Instance.BattleSimulateDataManager.CounterAttackEnqueue( false );
            }
            return false;
        }
        // Any CastState other than None, or a set DefencedHero, rules out a counter.
        if( attacker.CastState != cHeroInfo.ECastState.None ) {
            if( GlobalData.Instance.IsSimulateBattle ) {
                GlobalData.Instance.BattleSimulateDataManager.CounterAttackEnqueue( false );
            }
            return false;
        }
        if( attacker.DefencedHero != null ) {    // 디펜스를 사용 중이면 반격 않한다.
            if( GlobalData.Instance.IsSimulateBattle ) {
                GlobalData.Instance.BattleSimulateDataManager.CounterAttackEnqueue( false );
            }
            return false;
        }
        if( target.status.TempStatus.WillDead ) {
            if( GlobalData.Instance.IsSimulateBattle ) {
                GlobalData.Instance.BattleSimulateDataManager.CounterAttackEnqueue( false );
            }
            return false;
        }
        if( attacker.status.TempStatus.WillDead ) {    // 공격자가 죽는다면
            if( GlobalData.Instance.IsSimulateBattle ) {
                GlobalData.Instance.BattleSimulateDataManager.CounterAttackEnqueue( false );
            }
            return false;
        }
        if( attacker.IsDead ) {
            if( GlobalData.Instance.IsSimulateBattle ) {
                GlobalData.Instance.BattleSimulateDataManager.CounterAttackEnqueue( false );
            }
            return false;
        }
        if( target.IsDead ) {
            if( GlobalData.Instance.IsSimulateBattle ) {
                GlobalData.Instance.BattleSimulateDataManager.CounterAttackEnqueue( false );
            }
            return false;
        }
        if( !targetSkill.IsNormalAttack ) {
            if( GlobalData.Instance.IsSimulateBattle ) {
                GlobalData.Instance.BattleSimulateDataManager.CounterAttackEnqueue( false );
            }
            return false;
        }
        // 공격자가 근접일 때만 방어할 수 있다. 근접에는 근접, 근접버프, 근거리, 근거리디버프가 있다.
        switch( attackerSkill.SkillPatternMK2 ) {
            // When attackerSkill has one of the four close patterns, targetSkill must also have
            // one of them. The inner break only leaves the inner switch; an attackerSkill with any
            // other pattern skips this restriction.
            case cBattleSkill.ESkillPatternMK2.CloseMelee:
            case cBattleSkill.ESkillPatternMK2.CloseRange:
            case cBattleSkill.ESkillPatternMK2.CloseBuff:
            case cBattleSkill.ESkillPatternMK2.CloseDebuff:
            switch (targetSkill.SkillPatternMK2) {
                case cBattleSkill.ESkillPatternMK2.CloseMelee:
                case cBattleSkill.ESkillPatternMK2.CloseRange:
                case cBattleSkill.ESkillPatternMK2.CloseBuff:
                case cBattleSkill.ESkillPatternMK2.CloseDebuff:
                break;
                default:
                    if( GlobalData.Instance.IsSimulateBattle ) {
                        GlobalData.Instance.BattleSimulateDataManager.CounterAttackEnqueue( false );
                    }
                    return false;
            }
            break;
        }

        // Heroes unable to act cannot counter, checked after all the skill conditions.
        if( attacker.IsCanNotAction ) {
            if( GlobalData.Instance.IsSimulateBattle ) {
                GlobalData.Instance.BattleSimulateDataManager.CounterAttackEnqueue( false );
            }
            return false;
        }

        // COUNTER is compared with cBattleRandom.Range(0,100); e.g. COUNTER 25 counters on rolls
        // below 25, and COUNTER 0 never counters.
        bool counter_attack = (attacker.status.COUNTER > cBattleRandom.Range(0,100));
        if( GlobalData.Instance.IsSimulateBattle ) {
            GlobalData.Instance.BattleSimulateDataManager.CounterAttackEnqueue( counter_attack );
        }
        return counter_attack;
    }
    /// <summary>
    /// Marks heroes on both teams whose HP would fall to zero or below from the damage accumulated
    /// in their TempStatus; the counter and double-attack guards read the result.
    /// </summary>
    protected void WillDeadCheck() {
        // Check Will Dead Hero (for Counter)
        List<cHeroInfo> heroList = mCore.UserTeam.GetHeroList();
        for (int cnt = 0; cnt < heroList.Count; cnt++) {
            // A flag already true is skipped and never cleared by this method, so only a
            // TempStatus reset clears it.
            if( heroList[cnt].status.TempStatus.WillDead ) {
                continue;
            }
            long totalDamage = heroList[cnt].status.TempStatus.GetTotalDamage ();
            // Example: HP 100 with accumulated damage 100 gives 0, which counts as dead; damage 99
            // leaves the flag false.
            if( heroList[cnt].status.HP - totalDamage <= 0 ) {
                heroList[cnt].status.TempStatus.WillDead = true;
            } else {
                heroList[cnt].status.TempStatus.WillDead = false;
            }
        }
        heroList = mCore.EnemyTeam.GetHeroList();
        for (int cnt = 0; cnt < heroList.Count; cnt++) {
            if( heroList[cnt].status.TempStatus.WillDead ) {
                continue;
            }
            long totalDamage = heroList[cnt].status.TempStatus.GetTotalDamage ();
            if( heroList[cnt].status.HP - totalDamage <= 0 ) {
                heroList[cnt].status.TempStatus.WillDead = true;
            } else {
                heroList[cnt].status.TempStatus.WillDead = false;
            }
        }
    }
    /// <summary>
    /// Handles heroes whose IsDead is set but whose State is not yet Dead, user team first and then
    /// the enemy team. Each one gets the DeadBefore additives and is then passed to
    /// cBattleCoreBase.Dead with a running index that restarts at 0 for each team. Heroes matched
    /// by IsAfterDeadHero are put off to a second pass after the rest of their team. Example: user
    /// heroes A, B, C all dead with B deferred give A index 0, C index 1, B index 2.
    /// </summary>
    protected void DeadCheck() {
        List<cHeroInfo> heroList;
        
        List<cHeroInfo> afterDeadList = new List<cHeroInfo>();
        int index = 0;
        heroList = mCore.UserTeam.GetHeroList();
        for (int cnt = 0; cnt < heroList.Count; cnt++) {
            cHeroInfo hero = heroList[cnt];
            // The State check keeps heroes already put in the Dead state from being handled again.
            if( hero.IsDead && hero.State != cHeroInfo.EHeroState.Dead ) {              
                if( IsAfterDeadHero( hero ) ){
                    afterDeadList.Add( hero );
                    continue;
                }
                mCore.AdditiveManager.Run( cAdditiveManager.ECondition.DeadBefore, hero );
                // DeadBefore effects can leave the hero no longer dead, so IsDead is checked
                // again, and the index advances only for heroes actually passed to Dead.
                if( hero.IsDead ) {
                    cBattleCoreBase.Dead( mCommander, hero, index );
                    index++;
                }
            }
        }

        // ☞ 비콘 예외처리 나중에 죽는 히어로 리스트.
        for( int cnt = 0; cnt < afterDeadList.Count; cnt++ ) {
            // Deferred heroes get the same checks, since an earlier death in this pass can change
            // their state.
            cHeroInfo hero = afterDeadList[cnt];
            if( hero.IsDead && hero.State != cHeroInfo.EHeroState.Dead ) {   
                mCore.AdditiveManager.Run( cAdditiveManager.ECondition.DeadBefore, hero );
                if( hero.IsDead ) {
                    cBattleCoreBase.Dead( mCommander, hero, index );
                    index++;
                }
            }
        }

        // The index restarts for the enemy team, and the deferred list is reused after clearing.
        index = 0;
        afterDeadList.Clear();
        heroList = mCore.EnemyTeam.GetHeroList();
        for (int cnt = 0; cnt < heroList.Count; cnt++) {
            cHeroInfo hero = heroList[cnt];
            if( hero.IsDead && hero.State != cHeroInfo.EHeroState.Dead ) {  
                if( IsAfterDeadHero( hero ) ){
                    afterDeadList.Add( hero );
                    continue;
                }
                mCore.AdditiveManager.Run( cAdditiveManager.ECondition.DeadBefore, hero );
                if( hero.IsDead ) {
                    cBattleCoreBase.Dead( mCommander, hero, index );
                    index++;
                }
            }
        }

        // ☞ 비콘 예외처리 나중에 죽는 히어로 리스트.
        for( int cnt = 0; cnt < afterDeadList.Count; cnt++ ) {
            cHeroInfo hero = afterDeadList[cnt];
            if( hero.IsDead && hero.State != cHeroInfo.EHeroState.Dead ) {   
                mCore.AdditiveManager.Run( cAdditiveManager.ECondition.DeadBefore, hero );
                if( hero.IsDead ) {
                    cBattleCoreBase.Dead( mCommander, hero, index );
                    index++;
                }
            }
        }
    }

    /// <summary>
    /// 후 사망해야 하는 히어로인지 체크한다.
    /// </summary>
    bool IsAfterDeadHero( cHeroInfo hero_info ) {
        // ☞ 비콘이 있으면 비콘을 먼저 죽인다.
        int[] afterDeadHeros = new int[]{ 1301, 1302, 1303, 11348, 11349, 11350, 111079 };
        // Linear scan of the fixed hero_info_no list; returns true on the first match.
        for( int cnt = 0; cnt < afterDeadHeros.Length; cnt++ ) {
            if( afterDeadHeros[cnt] == hero_info.hero_info_no ) {
               return true;
            }
        }       
        return false;
    }
    
    /// <summary>
    /// Clears DefencedHero on every hero of both teams; CalcDefence calls this first, so links from
    /// an earlier attack never carry over.
    /// </summary>
    protected void InitDefence() {
        List<cHeroInfo> heroList;
        heroList = mCore.UserTeam.GetHeroList();
        for (int cnt = 0; cnt < heroList.Count; cnt++) {
            heroList[cnt].DefencedHero = null;
        }
        heroList = mCore.EnemyTeam.GetHeroList();
        for (int cnt = 0; cnt < heroList.Count; cnt++) {
            heroList[cnt].DefencedHero = null;
        }
    }
    /// <summary>
    /// After the reset, the DefenceCalc additives run once per target in target order, with
    /// attacker, target and skill.
    /// </summary>
    protected void CalcDefence( cHeroInfo attacker, cBattleTarget targets, cBattleSkill skill ) {
        InitDefence();
        cHeroInfo target;
        for (int cnt = 0; cnt < targets.TargetCount; cnt++) {
            target = targets.GetTarget(cnt);
            mCore.AdditiveManager.Run( cAdditiveManager.ECondition.DefenceCalc, attacker, target, skill );
        }
    }
    /// <summary>
    /// The base matches only the commander, by reference; subclasses can override it to cover more
    /// heroes.
    /// </summary>
    public virtual bool IsContainHero( cHeroInfo hero ) {
        if( mCommander == hero ) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 공격가능한지 체크한다.
    /// </summary>
    protected virtual bool IsCanNotAction( cHeroSkill skill ) {
        // Being unable to act sets both flags. Sight blocks only Normal skills and silence only
        // ActiveSkill skills; any other skill type is never blocked here. The type tested is that
        // of mSkill, the skill given to the constructor.
        bool _isSight = false;
        bool _isSilence = false;

        if( mCommander.IsCanNotAction ) {
            _isSight = true;
            _isSilence = true;
        } 
        if( mCommander.IsSight ) {
            _isSight = true;
        }
        if( mCommander.IsSilence ) {
            _isSilence = true;
        }
        
        if( _isSight && mSkill.SkillType == cHeroSkill.EType.Normal ) {
            return true;
        } else if( _isSilence && mSkill.SkillType == cHeroSkill.EType.ActiveSkill ) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 크리티컬, 회피 계산
    /// 크리티컬 발생 트리거는 핏, 크리티컬 발생시 회피 트리거는 핏
    /// </summary>
    /// <param name="cri_mode">0: normal, 1: 무조건 크리, 2: 크리 없음</param>
    protected void calcEvaCri(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill, int cri_mode = 0) {
        // Only Attack AI skills roll: evasion first, and a critical only when not evaded, where
        // cri_mode 1 forces it, 2 suppresses it and any other value rolls. Other AI types store
        // false for both. The results are stored per attacker in the target's TempStatus, where
        // SimulateTargetDamageData and AttackRemoveCheck read them.
        bool isEva = false, isCri = false;

        if (skill.AIType == cBattleSkill.EAIType.Attack) {
            isEva = cBattleDamage.GetEvasion(attacker, target, skill);
            if (!isEva) {
                if (cri_mode == 1) {
                    isCri = true;
                }
                else if (cri_mode == 2) {
                    isCri = false;
                }
                else {
                    isCri = cBattleDamage.GetCri(attacker, target);
                }
            }
        }

        // The tutorial raid core stores no evasion or critical, whatever was rolled.
        if( GlobalData.Instance.CoreType == ECoreType.TutorialBattleRaid ) {
            target.status.TempStatus.SetEva( attacker, false );
            target.status.TempStatus.SetCri( attacker, false );
        } else {
            target.status.TempStatus.SetEva(attacker, isEva);
            target.status.TempStatus.SetCri(attacker, isCri);
        }

    }
    /// <summary>
    /// isAllInit true resets each hero's whole TempStatus; false resets only its damage part. Every
    /// grid cell of both teams is visited and empty cells are skipped.
    /// </summary>
    protected void initTempStatus( bool isAllInit ) {
        cHeroInfo aHero;
        for (int yPos = 0; yPos < LocalDefine.BattlePositionSize.y; yPos++) {
            for (int xPos = 0; xPos < LocalDefine.BattlePositionSize.x; xPos++) {
                aHero = mCore.UserTeam.GetHero( xPos, yPos );
                if( aHero != null ) {
                    if( isAllInit ) {
                        aHero.status.TempStatus.Init();
                    } else {
                        aHero.status.TempStatus.InitDamage();
                    }
                }
                aHero = mCore.EnemyTeam.GetHero( xPos, yPos );
                if( aHero != null ) {
                    if( isAllInit ) {
                        aHero.status.TempStatus.Init();
                    } else {
                        aHero.status.TempStatus.InitDamage();
                    }
                }
            }
        }
    }
    public void SetFocusLayer( cHeroInfo attacker, cBattleTarget target, bool is_set ) {
        // Every actor first gets the opposite of is_set. With is_set true, the attacker and its
        // targets are then set back to true; with is_set false, every actor ends at true and there
        // is no second pass.
        View.SetFocusLayer( is_set );

        // 모두 그림자.
        cActor aActor;
        List<cHeroInfo> heroList = mCore.UserTeam.GetHeroList();
        for (int cnt = 0; cnt < heroList.Count; cnt++) {
            aActor = cActorManager.Instance.GetActor( heroList[cnt] );
            aActor.SetFocusLayer( !is_set );
        }
        heroList = mCore.EnemyTeam.GetHeroList();
        for (int cnt = 0; cnt < heroList.Count; cnt++) {
            aActor = cActorManager.Instance.GetActor( heroList[cnt] );
            aActor.SetFocusLayer( !is_set );
        }

        // 관련된 케릭터만 밝게.
        if( is_set ) {
            // The attacker is added ahead of the targets, so it is covered even when it is not
            // among them.
            List<cHeroInfo> focusTargetList = new List<cHeroInfo> ();
            focusTargetList.Add( attacker );
            for (int cnt = 0; cnt < target.TargetCount; cnt++) {
                focusTargetList.Add( target.GetTarget(cnt) );
            }
            for (int cnt = 0; cnt < focusTargetList.Count; cnt++) {
                aActor = cActorManager.Instance.GetActor( focusTargetList[cnt] );
                aActor.SetFocusLayer( is_set );
            }
        }
    }
    /// <summary>
    /// Counts the events of the named animation that carry a hit parameter whose value parses to a
    /// non-zero number. Example: hits "0.5", "0" and "0.5" count 2. Returns 0 for a null hero,
    /// missing animation data or an unknown animation name.
    /// </summary>
    private int AnimationEventCount( cHeroInfo HeroInfo, string currentAnimName ) {
        if( HeroInfo == null ) {
            return 0;
        }
        cDataAnimation dataAnim = GameData.Instance.mAnimationEvent.Get( HeroInfo.hero_data.animation_info_no );
        if( dataAnim != null ) {
            DataFormAnimationEvent[] animEvent = dataAnim.Get( currentAnimName );
            if( animEvent == null ) {
                return 0;
            }
            int count = 0;
            for ( int cnt = 0; cnt < animEvent.Length; cnt++ ) {
                if( animEvent[cnt].param.Contains( "hit" ) ) { 
                    // Events whose hit is zero are not counted. The table's hit is dot-decimal
                    // text, read the same under any locale.
                    if( float.Parse((string)animEvent[cnt].param["hit"], System.Globalization.CultureInfo.InvariantCulture) != 0.0f ) {
                        count++;
                    }
                }
            }       
            return count;
        }
        return 0;
    }
    protected void SimulateDamage( cHeroInfo attacker, cHeroInfo target, cBattleSkill battleSkill, float fRatio ) {
        if( GlobalData.Instance.IsSimulateBattle == false ) return;
        if( target == null || attacker == null ) {
            return;
        }
        // Only runs while IsSimulateBattle is set. Each call counts one hit on the target's
        // DamageCount before the damage is applied at the given ratio.
        target.status.TempStatus.DamageCount++;
        cBattleDamage aBattleDamage = new cBattleDamage( attacker, target, battleSkill );
        aBattleDamage.DoDamage( fRatio );
    }
    //---------------------------------------------------------------------------
    // SimulateData (Random 용)
    //---------------------------------------------------------------------------
    protected void SimulateTargetDamageData(cHeroInfo attacker, cBattleTarget battleTarget, cBattleSkill battleSkill) {
        // Simulation only. The animation is chosen from the skill: normal attacks use critical_atk
        // when the main target recorded a critical from this attacker and normal_atk otherwise,
        // and active skills use skill1 for slot 1 and skill2 for any other slot.
        if( GlobalData.Instance.IsSimulateBattle == false ) return;

        string animName = string.Empty;
        if( battleSkill.IsNormalAttack ) {
            bool isCri = battleTarget.MainTarget.status.TempStatus.IsCri( attacker );
            animName = (isCri ? "critical_atk" : "normal_atk");
        } else if( battleSkill.Skill.SkillType == cHeroSkill.EType.ActiveSkill ) {
            if( battleSkill.Skill.SlotNo == 1 ) {
                animName = "skill1";
            } else {
                animName = "skill2";
            }
        }
        if( attacker == null ) {
            return;
        }
        cDataAnimation dataAnim = GameData.Instance.mAnimationEvent.Get( attacker.hero_data.animation_info_no );
        if( dataAnim == null ) {
            return;
        }
        DataFormAnimationEvent[] animEvent = dataAnim.Get( animName );
        if( animEvent == null ) {
            return;
        }

        // Every hit event, in event order, deals its ratio to every target, zero ratios included.
        // Example: hits 0.4 and 0.6 on three targets make six SimulateDamage calls.
        for (int cnt = 0; cnt < animEvent.Length; cnt++) {
            if (animEvent[cnt].param.Contains("hit")) {
                float ratio = float.Parse((string)animEvent[cnt].param["hit"], System.Globalization.CultureInfo.InvariantCulture);
                for (int dLoop = 0; dLoop < battleTarget.TargetCount; dLoop++) {
                    cHeroInfo target = battleTarget.GetTarget(dLoop);
                    // A target's hit goes to its DefencedHero instead, unless that defender is
                    // already in the target list, in which case the target takes its own hit.
                    if (battleTarget.IsContainHero(target.DefencedHero) == false) {
                        target = (target.DefencedHero != null ? target.DefencedHero : target);
                    }
                    SimulateDamage(attacker, target, battleSkill, ratio);
                }
            }
        }
        // After all hits, each target's additives are checked with the evasion and critical flags
        // stored for this attacker.
        for (int dLoop = 0; dLoop < battleTarget.TargetCount; dLoop++) {
            cHeroInfo target = battleTarget.GetTarget( dLoop );
            target.HeroAdditiveManager.AttackRemoveCheck(attacker, target.status.TempStatus.IsEva( attacker ), target.status.TempStatus.IsCri( attacker ) );
        }
    }
    /// <summary>
    /// Records one action for replay: the commander's OrigPosition and the main target's, or (-1,
    /// -1) with the opposite-side flag when there is no target. Every TempStatus is then reset, so
    /// evasion, critical, damage and WillDead state must be used before this call.
    /// </summary>
    protected void EnqueueSimulateData(cBattleSimulateData.AttackType attackType, cBattleTarget battleTarget = null) {
        if( GlobalData.Instance.IsSimulateBattle == false ) return;
        if( battleTarget == null ) {
            GlobalData.Instance.BattleSimulateDataManager.Enqueue( mCommander.OrigPosition, new Point2D(-1, -1), attackType,
                mCommander.Team.IsUserTeam, !mCommander.Team.IsUserTeam );
        } else {
            GlobalData.Instance.BattleSimulateDataManager.Enqueue( mCommander.OrigPosition, battleTarget.MainTarget.OrigPosition , attackType,
                mCommander.Team.IsUserTeam, battleTarget.MainTarget.Team.IsUserTeam );
        }
        InitAllTempState();
    }
    /// <summary>
    /// Same full reset as initTempStatus(true): every grid cell of both teams, with empty cells
    /// skipped.
    /// </summary>
    protected void InitAllTempState() {
        cHeroInfo aHero;
        for (int yPos = 0; yPos < LocalDefine.BattlePositionSize.y; yPos++) {
            for (int xPos = 0; xPos < LocalDefine.BattlePositionSize.x; xPos++) {
                aHero = mCore.UserTeam.GetHero( xPos, yPos );
                if( aHero != null ) {
                    aHero.status.TempStatus.Init();
                }
                aHero = mCore.EnemyTeam.GetHero( xPos, yPos );
                if( aHero != null ) {
                    aHero.status.TempStatus.Init();
                }
            }
        }
    }

    //-------------------------------------------------------------------------
    public delegate void FinishDelegate ();
}
