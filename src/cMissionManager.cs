/*
 * Applies mission rules to a battle. Nearly every method first looks up the current mission
 * number, then branches on the mission type read from GameData. The number comes from the guild
 * struggle castle space, from the replay sequence JSON, or from the stage setting. The class
 * spawns mission NPCs, decides defeat and victory per type, and controls which dead enemies
 * revive. It also applies command blocks and shows the mission title popup at stage start before
 * calling back. It keeps an optional cMissionUpdater that Run and IsMissionExist forward to.
 * mBonusTime is static, is reset by each constructor, and shifts the time-attack limit whenever a
 * game is continued.
 */
using UnityEngine;
using System.Collections.Generic;

public class cMissionManager
{
    /// <summary>
    /// Static so that BonusTime can be read without an instance. Each new manager resets it to 0,
    /// so the value always belongs to the most recently constructed manager.
    /// </summary>
    private static float mBonusTime = 0;

    private cBattleCoreBase mCore;
    /// <summary>
    /// Set by SetSimulateUpdater, by the Defence and Penalty stage-start popups, and by
    /// NextWaveWithHideAndSeek. While it is null, Run only calls back and IsMissionExist returns
    /// false.
    /// </summary>
    private cMissionUpdater mUpdater;

    public static float BonusTime
    {
        get { return mBonusTime; }
    }

    public cMissionManager(cBattleCoreBase core)
    {
        mCore = core;
        // Clears bonus time carried over from an earlier continue, so each new battle measures
        // time-attack limits from zero.
        mBonusTime = 0;
    }

    public DataFormMission.EMissionType GetMissionType()
    {
        int info_no = GetMissionInfoNo();
        DataFormMission dataForm = GameData.Instance.mMission.Get(info_no);
        return (DataFormMission.EMissionType)dataForm.mission_type;
    }
    
    /// <summary>
    /// Adds the mission NPC for ProtectHero (user slot (1,0), first wave only) or DeathCounter
    /// (enemy slot (1,2), only on waves flagged in typeForm.wave). A hero that already occupies the
    /// slot is reused instead of creating a new one.
    /// </summary>
    public void CreateNPC()
    {
        cHeroInfo hero = null;

        int info_no = GetMissionInfoNo();
        if (info_no != -1)
        {
            DataFormMission dataForm = GameData.Instance.mMission.Get(info_no);
            switch ((DataFormMission.EMissionType)dataForm.mission_type)
            {
            case DataFormMission.EMissionType.ProtectHero :
                // Only wave 0 spawns the protected NPC; later waves return before the shared
                // initialisation at the end.
                if (GlobalData.Instance.WaveNo != 0)
                {
                    return;
                }
                // IsUserTeamDefeat checks this same slot (1,0) for ProtectHero, so the NPC must be
                // placed here.
                hero = mCore.UserTeam.GetHero(1, 0);
                if (hero == null)
                {
                    DataFormMissionType4 typeForm = GameData.Instance.mMissionType4.Get<DataFormMissionType4>(dataForm.mission_type_info_no);
                    DataFormHero dataFormHero = cDataUtil.GetDataFormHero(typeForm.mercenary_info_no);
                    hero = new cHeroInfo(-1, dataFormHero);
                    hero.IsEnemy = false;
                    hero.HeroType = cHeroInfo.EHeroType.NPC;
                    // attack_type 0 makes the NPC unable to act; any other value lets it act.
                    hero.IsImpossibleAction = (typeForm.attack_type == 0);
                    hero.LevelInfo.Level = typeForm.level;
                    hero.position = new Point2D(1, 0);
                    mCore.UserTeam.SetHero(hero, false);
                }
                break;

            case DataFormMission.EMissionType.DeathCounter :
                {
                    DataFormMissionType10 typeForm = GameData.Instance.mMissionType10.Get<DataFormMissionType10>(dataForm.mission_type_info_no);
                    // typeForm.wave is a bit mask over wave numbers, read as (wave >> WaveNo) & 1
                    // because shift binds tighter than &. With wave = 5 (binary 101), waves 0 and
                    // 2 spawn the NPC and wave 1 returns early.
                    if ((typeForm.wave >> GlobalData.Instance.WaveNo & 1) != 1)
                    {
                        return;
                    }
                    hero = mCore.EnemyTeam.GetHero(1, 2);
                    if (hero == null)
                    {
                        DataFormHero dataFormHero = cDataUtil.GetDataFormHero(typeForm.mercenary_info_no);
                        hero = new cHeroInfo(-1, dataFormHero);
                        hero.IsEnemy = true;
                        hero.HeroType = cHeroInfo.EHeroType.NPC;
                        hero.IsImpossibleAction = false;
                        // The NPC gains one level per wave: level 10 on wave 2 becomes 12.
                        hero.LevelInfo.Level = typeForm.level + GlobalData.Instance.WaveNo;
                        hero.position = new Point2D(1, 2);
                        mCore.EnemyTeam.SetHero(hero, false);
                    }
                }
                break;
            }
        }
        // Also reached when the slot already held a hero, so that hero is re-initialised and its
        // skills are set again too.
        if (hero != null)
        {
            hero.Init();
            hero.SetDefaultSkillLevel();
            hero.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(hero.hero_info_no));
        }
    }

    /// <summary>
    /// For TargetKill and HideAndSeek, IsEnemyTeamDefeat can report victory while other enemies are
    /// still alive. This method marks each living enemy dead and plays its actor's death.
    /// </summary>
    public void EnemyTeamDefeat()
    {
        int info_no = GetMissionInfoNo();
        if (info_no != -1)
        {
            DataFormMission dataForm = GameData.Instance.mMission.Get(info_no);
            switch ((DataFormMission.EMissionType)dataForm.mission_type)
            {
            case DataFormMission.EMissionType.TargetKill :
            case DataFormMission.EMissionType.HideAndSeek :
                {
                    List<cHeroInfo> heroes = mCore.EnemyTeam.GetHeroList();
                    for (int i = 0; i < heroes.Count; i++)
                    {
                        if (heroes[i].IsDead == false)
                        {
                            heroes[i].SetDead();
                            cActorManager.Instance.GetActor(heroes[i]).Die(true, true, 0f);
                        }
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Returns the delay before defeat handling. It is 1 second only for a time-attack loss caused
    /// by the timer, and only when the time-attack panel is found and shows time over. Every other
    /// case returns 0.
    /// </summary>
    public float UserTeamDefeat() // 유저가 죽은 경우
    {
        float diedDelay = 0f;

        int info_no = GetMissionInfoNo();
        if (info_no != -1)
        {
            DataFormMission dataForm = GameData.Instance.mMission.Get(info_no);
            switch ((DataFormMission.EMissionType)dataForm.mission_type)
            {
            case DataFormMission.EMissionType.TimeAttack :
                {
                    DataFormMissionType2 typeForm = GameData.Instance.mMissionType2.Get<DataFormMissionType2>(dataForm.mission_type_info_no);
                    // Elapsed time minus bonus time is the effective clock. With limit 60, elapsed
                    // 70 and bonus 15, the result is 55, so the time is not over.
                    if ((cBattleTimer.ElapseTime - mBonusTime) > typeForm.time)
                    {
                        cBattleView viewInstance = cBattleView.ViewInstance;
                        if (viewInstance != null)
                        {
                            // The as-cast gives null when the first panel is not a time-attack
                            // panel; the time-over display and the delay are then skipped.
                            cUIMissionTimeAttack mission = viewInstance.BattleUI.MissionManager.Missions[0] as cUIMissionTimeAttack;
                            if (mission != null)
                            {
                                mission.ShowTimeOver();
                                mission.StopTimeEffect();
                                diedDelay = 1f;
                            }
                        }
                    }
                }
                break;
            }
        }

        return diedDelay;
    }

    /// <summary>
    /// Every branch counts a fully dead user team as a loss. Some mission types add one more loss
    /// condition on top of that.
    /// </summary>
    public bool IsUserTeamDefeat() // 유저가 패배했는가?
    {
        int info_no = GetMissionInfoNo();
        if (info_no != -1)
        {
            DataFormMission dataForm = GameData.Instance.mMission.Get(info_no);
            switch ((DataFormMission.EMissionType)dataForm.mission_type)
            {
            case DataFormMission.EMissionType.Normal :
                return mCore.UserTeam.IsAllDead;

            case DataFormMission.EMissionType.TimeAttack :
                DataFormMissionType2 typeForm = GameData.Instance.mMissionType2.Get<DataFormMissionType2>(dataForm.mission_type_info_no);
                // Uses the same effective clock as UserTeamDefeat, so continuing the game (which
                // raises mBonusTime) pushes this loss back.
                return ((cBattleTimer.ElapseTime - mBonusTime) > typeForm.time) || mCore.UserTeam.IsAllDead;

            case DataFormMission.EMissionType.Defence :
                return mCore.UserTeam.IsAllDead;

            case DataFormMission.EMissionType.ProtectHero :
                cHeroInfo hero = mCore.UserTeam.GetHero(1, 0);
                // An empty slot counts as a dead protected hero, so losing the NPC from (1,0)
                // loses the mission.
                return (hero == null ? true : hero.IsDead) || mCore.UserTeam.IsAllDead;

            case DataFormMission.EMissionType.TargetKill :
            case DataFormMission.EMissionType.CommandBlock :
            case DataFormMission.EMissionType.SkillBlock :
            case DataFormMission.EMissionType.ObjectKill :
            case DataFormMission.EMissionType.Penalty :
            case DataFormMission.EMissionType.DeathCounter :
            case DataFormMission.EMissionType.HideAndSeek ://연맹전
                return mCore.UserTeam.IsAllDead;

            case DataFormMission.EMissionType.Overkill ://연맹전
                // Before the last wave (WaveNo below MaxWave - 1), Overkill only checks for a dead
                // user team. With MaxWave 3, waves 0 and 1 use that check and wave 2 uses the
                // overkill rule.
                if (GlobalData.Instance.WaveNo < GlobalData.Instance.MaxWave - 1)
                {
                    return mCore.UserTeam.IsAllDead;
                }

                DataFormMissionType12 tForm = GameData.Instance.mMissionType12.Get<DataFormMissionType12>(dataForm.mission_type_info_no);
                // On the last wave, clearing the enemies with OverkillDamage below tForm.overkill
                // is a loss. IsEnemyTeamDefeat counts the same all-dead case as a win only when
                // the damage reaches the threshold, so the two results never overlap.
                return (mCore.EnemyTeam.IsAllDead && mCore.UserTeam.OverkillDamage < tForm.overkill) || mCore.UserTeam.IsAllDead;
            }
        }

        return mCore.UserTeam.IsAllDead;
    }

    /// <summary>
    /// Types without a special rule count a fully dead enemy team as the win.
    /// </summary>
    public bool IsEnemyTeamDefeat() // 적을 모두 무찔렀는가?
    {
        int info_no = GetMissionInfoNo();
        if (info_no != -1)
        {
            DataFormMission dataForm = GameData.Instance.mMission.Get(info_no);
            switch ((DataFormMission.EMissionType)dataForm.mission_type)
            {
            case DataFormMission.EMissionType.Normal :
            case DataFormMission.EMissionType.TimeAttack :
                return mCore.EnemyTeam.IsAllDead;

            case DataFormMission.EMissionType.Defence :
                DataFormMissionType3 typeForm = GameData.Instance.mMissionType3.Get<DataFormMissionType3>(dataForm.mission_type_info_no);
                // Defence is won by surviving until typeForm.time, or by killing every enemy
                // first. This check uses raw ElapseTime, without mBonusTime.
                return cBattleTimer.ElapseTime >= typeForm.time || mCore.EnemyTeam.IsAllDead;

            case DataFormMission.EMissionType.ProtectHero :
                return mCore.EnemyTeam.IsAllDead;

            case DataFormMission.EMissionType.TargetKill :
                DataFormMissionType5 tFrom = GameData.Instance.mMissionType5.Get<DataFormMissionType5>(dataForm.mission_type_info_no);
                // Only on the configured wave does killing the single target at tFrom.position end
                // the wave; on any other wave every enemy must be dead.
                if (tFrom.wave_no == GlobalData.Instance.WaveNo) {
                    Point2D position = LocalDefine.GetHeroPositionBySequence(tFrom.position);
                    cHeroInfo hero = mCore.EnemyTeam.GetHero(position.x, position.y);
                    // hero 가 active 일때 true || 죽으면 다시 살아나더라도 false
                    return hero == null ? true : hero.IsDead;
                }
                return mCore.EnemyTeam.IsAllDead;

            case DataFormMission.EMissionType.CommandBlock :
            case DataFormMission.EMissionType.SkillBlock :
                return mCore.EnemyTeam.IsAllDead;

            case DataFormMission.EMissionType.ObjectKill :
                return mCore.EnemyTeam.IsAllDead;

            case DataFormMission.EMissionType.Penalty :
                return mCore.EnemyTeam.IsAllDead;

            case DataFormMission.EMissionType.DeathCounter :
                return mCore.EnemyTeam.IsAllDead;

            // Won only when the flagged target is dead, because UpdateHero revives the other
            // enemies. If no hero is flagged, this stays false.
            case DataFormMission.EMissionType.HideAndSeek :
                List<cHeroInfo> heroes = mCore.EnemyTeam.GetHeroList();
                for (int i = 0; i < heroes.Count; i++)
                {
                    if (heroes[i].IsHideAndSeekTarget == true && heroes[i].IsDead == true)
                    {
                        return true;
                    }
                }
                return false;

            case DataFormMission.EMissionType.Overkill :

                if (GlobalData.Instance.WaveNo < GlobalData.Instance.MaxWave - 1)
                {
                    return mCore.EnemyTeam.IsAllDead;
                }

                DataFormMissionType12 tForm = GameData.Instance.mMissionType12.Get<DataFormMissionType12>(dataForm.mission_type_info_no);
                
                // Winning the last wave needs both a cleared enemy team and enough overkill
                // damage.
                return mCore.EnemyTeam.IsAllDead && mCore.UserTeam.OverkillDamage >= tForm.overkill;



            }
        }

        return mCore.EnemyTeam.IsAllDead;
    }

    /// <summary>
    /// Acts only on enemies that are dead and in the Dead state. It schedules automatic revival for
    /// enemies other than the mission target: in TargetKill only on the target wave (passing
    /// pawn_revive_time), and in HideAndSeek for any non-target (passing 1).
    /// </summary>
    public void UpdateHero(cHeroInfo hero)
    {
        if (hero.IsDead == true && hero.State == cHeroInfo.EHeroState.Dead
            && hero.IsEnemy == true)
        {
            int info_no = GetMissionInfoNo();
            if (info_no != -1)
            {
                DataFormMission dataForm = GameData.Instance.mMission.Get(info_no);
                switch ((DataFormMission.EMissionType)dataForm.mission_type)
                {
                case DataFormMission.EMissionType.TargetKill :
                    DataFormMissionType5 typeForm = GameData.Instance.mMissionType5.Get<DataFormMissionType5>(dataForm.mission_type_info_no);
                    if (typeForm.wave_no == GlobalData.Instance.WaveNo)
                    {
                        Point2D position = LocalDefine.GetHeroPositionBySequence(typeForm.position);
                        // The hero standing on the target position is never given auto-revive, so
                        // once killed it stays dead.
                        if (hero.position.Equals(position) == false)
                        {
                            hero.UpdateAutoRevive(typeForm.pawn_revive_time);
                        }
                    }
                    break;

                case DataFormMission.EMissionType.HideAndSeek :
                    if (hero.IsHideAndSeekTarget == false)
                    {
                        hero.UpdateAutoRevive(1);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Both InitCommandBlock calls run for every stage, for the true and the false flag. This
    /// clears blocks from an earlier stage even when this mission sets none.
    /// </summary>
    public void SetBlockCommand()
    {
        mCore.BattleController.CommandManager.InitCommandBlock(true);
        mCore.BattleController.CommandManager.InitCommandBlock(false);

        int info_no = GetMissionInfoNo();
        if (info_no != -1)
        {
            DataFormMission dataForm = GameData.Instance.mMission.Get(info_no);
            if (dataForm.mission_type == (int)DataFormMission.EMissionType.CommandBlock)
            {
                DataFormMissionType6 typeForm = GameData.Instance.mMissionType6.Get<DataFormMissionType6>(dataForm.mission_type_info_no);
                mCore.BattleController.CommandManager.SetCommandBlock(typeForm.block_command, true);
                // fury_ratio is a percentage: 50 becomes 0.5f.
                mCore.BattleController.BCLoader.InitFuryValues(typeForm.fury_ratio * 0.01f);
            }
        }
    }

    // Simulate 에서 처리하는 updater 인가?
    public void SetSimulateUpdater()
    {
        // Builds the same penalty updater as the Defence and Penalty stage-start popups, but shows
        // no UI. A penalty form of type 1 is created and left unrun, so it is only driven by later
        // Run calls.
        int info_no = GetMissionInfoNo();
        if (info_no != -1)
        {
            DataFormMission dataForm = GameData.Instance.mMission.Get(info_no);
            switch ((DataFormMission.EMissionType)dataForm.mission_type)
            {
            case DataFormMission.EMissionType.Defence :
                DataFormMissionType3 typeForm = GameData.Instance.mMissionType3.Get<DataFormMissionType3>(dataForm.mission_type_info_no);
                // Defence links to its penalty form through mission_type9_info_no; with no such
                // form, no updater is set.
                DataFormMissionType9 subTypeForm = GameData.Instance.mMissionType9.Get<DataFormMissionType9>(typeForm.mission_type9_info_no);
                if (subTypeForm != null)
                {
                    mUpdater = new cMissionPenaltyUpdater(mCore, dataForm, subTypeForm);
                    if (subTypeForm.type != 1)
                    {
                        mUpdater.Run(null, null);
                    }
                }
                break;

            case DataFormMission.EMissionType.Penalty :
                DataFormMissionType9 penaltyTypeform = GameData.Instance.mMissionType9.Get<DataFormMissionType9>(dataForm.mission_type_info_no);
                if (penaltyTypeform != null)
                {
                    mUpdater = new cMissionPenaltyUpdater(mCore, dataForm, penaltyTypeform);
                    if (penaltyTypeform.type != 1)
                    {
                        mUpdater.Run(null, null);
                    }
                }
                break;
            }
        }
    }

    // Battle Stage Start //////////////////////////////////////////////////////////
    // 미션 종류에 따른 출력 효과를 처리한 후 callback 이 호출되어야 함.
    public void StageStart(cBattleControllerLoader.StageStartDelegate callback)
    {
        // Dispatches to a per-type start routine, and unknown types fall back to Normal. Each
        // routine invokes callback when its title or center text finishes. With no mission number
        // (-1) no routine runs, so callback is not invoked on that path.
        int info_no = GetMissionInfoNo();
        if (info_no != -1)
        {
            DataFormMission dataForm = GameData.Instance.mMission.Get(info_no);
            switch ((DataFormMission.EMissionType)dataForm.mission_type)
            {
            case DataFormMission.EMissionType.Normal :
                StageStartWithNormal(dataForm, callback);
                break;

            case DataFormMission.EMissionType.TimeAttack :
                StageStartWithTimeAttack(dataForm, callback);
                break;

            case DataFormMission.EMissionType.Defence :
                StageStartWithDefence(dataForm, callback);
                break;

            case DataFormMission.EMissionType.ProtectHero :
                StageStartWithProtectHero(dataForm, callback);
                break;

            case DataFormMission.EMissionType.TargetKill :
                StageStartWithTargetKill(dataForm, callback);
                break;

            case DataFormMission.EMissionType.CommandBlock :
                StageStartWithCommandBlock(dataForm, callback);
                break;

            case DataFormMission.EMissionType.SkillBlock :
                StageStartWithSkillBlock(dataForm, callback);
                break;

            case DataFormMission.EMissionType.ObjectKill :
                StageStartWithObjectKill(dataForm, callback);
                break;

            case DataFormMission.EMissionType.Penalty :
                StageStartWithPenalty(dataForm, callback);
                break;

            case DataFormMission.EMissionType.DeathCounter :
                StageStartWithDeathCounter(dataForm, callback);
                break;

            case DataFormMission.EMissionType.HideAndSeek :
                StageStartWithHideAndSeek(dataForm, callback);
                break;

            case DataFormMission.EMissionType.Overkill :
                StageStartWithOverkill(dataForm, callback);
                break;

            default :
                StageStartWithNormal(dataForm, callback);
                break;
            }
        }

        // The top panel update runs right after the dispatch and does not wait for callback.
        cBattleView viewInstance = cBattleView.ViewInstance;
        if (viewInstance == null)
        {
            return;
        }

        // 상단 미션 정보 Ref 설정
        viewInstance.BattleUI.MissionManager.StageStart();
    }

    /// <summary>
    /// The only start routine without the title popup. It shows boss-battle text on a boss wave,
    /// otherwise battle-start text, and calls back when that text finishes.
    /// </summary>
    public void StageStartWithNormal(DataFormMission mission_form, cBattleControllerLoader.StageStartDelegate callback)
    {
        cBattleView viewInstance = cBattleView.ViewInstance;
        cUIBattleMain.ECenterTextKey target = mCore.IsBossWave() ? (cUIBattleMain.ECenterTextKey.BossBattle) : (cUIBattleMain.ECenterTextKey.BattleStart);
        viewInstance.BattleUI.ShowCenterText(target, 0, delegate() 
        {
            if (callback != null)
            {
                callback.Invoke();
            }
        });
    }

    public void StageStartWithTimeAttack(DataFormMission mission_form, cBattleControllerLoader.StageStartDelegate callback)
    {
        // Every popup-based routine uses this pattern: instantiate Popup_Mission_title under the
        // popup event handler's object, then assign OnFinish before SetData.
        GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Mission_title");
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
        cUIMissionTitle popup = popupObject.GetComponent<cUIMissionTitle>();
        popup.OnFinish = () => 
        {
            if (callback != null)
            {
                callback.Invoke();
            }
        };
        popup.SetData(mission_form.mission_info_no);
    }

    public void StageStartWithDefence(DataFormMission mission_form, cBattleControllerLoader.StageStartDelegate callback)
    {
        GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Mission_title");
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
        cUIMissionTitle popup = popupObject.GetComponent<cUIMissionTitle>();
        // After the title finishes, the linked penalty form creates the updater. Outside the
        // simulate core it always runs and calls back when done. In the simulate core, type 1 is
        // skipped and callback fires at once, matching SetSimulateUpdater.
        popup.OnFinish = () => 
        {
            DataFormMissionType3 typeForm = GameData.Instance.mMissionType3.Get<DataFormMissionType3>(mission_form.mission_type_info_no);
            DataFormMissionType9 subTypeForm = GameData.Instance.mMissionType9.Get<DataFormMissionType9>(typeForm.mission_type9_info_no);
            if (subTypeForm != null)
            {
                mUpdater = new cMissionPenaltyUpdater(mCore, mission_form, subTypeForm);
                if (GlobalData.Instance.IsSimulateCore() == false || subTypeForm.type != 1)
                {
                    mUpdater.Run(null, ()=>{
                        if (callback != null)
                        {
                            callback.Invoke();
                        }
                    });
                }
                else
                {
                    if (callback != null)
                    {
                        callback.Invoke();
                    }
                }
            }
            else
            {
                if (callback != null)
                {
                    callback.Invoke();
                }
            }
        };
        popup.SetData(mission_form.mission_info_no);
    }

    public void StageStartWithProtectHero(DataFormMission mission_form, cBattleControllerLoader.StageStartDelegate callback)
    {
        GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Mission_title");
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
        cUIMissionTitle popup = popupObject.GetComponent<cUIMissionTitle>();
        popup.OnFinish = () => 
        {
            if (callback != null)
            {
                callback.Invoke();
            }
        };
        popup.SetData(mission_form.mission_info_no);
    }

    public void StageStartWithTargetKill(DataFormMission mission_form, cBattleControllerLoader.StageStartDelegate callback)
    {
        GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Mission_title");
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
        cUIMissionTitle popup = popupObject.GetComponent<cUIMissionTitle>();
        popup.OnFinish = () => 
        {
            if (callback != null)
            {
                callback.Invoke();
            }
        };
        popup.SetData(mission_form.mission_info_no);
    }

    public void StageStartWithCommandBlock(DataFormMission mission_form, cBattleControllerLoader.StageStartDelegate callback)
    {
        GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Mission_title");
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
        cUIMissionTitle popup = popupObject.GetComponent<cUIMissionTitle>();
        popup.OnFinish = () => 
        {
            if (callback != null)
            {
                callback.Invoke();
            }
        };
        popup.SetData(mission_form.mission_info_no);
    }

    public void StageStartWithSkillBlock(DataFormMission mission_form, cBattleControllerLoader.StageStartDelegate callback)
    {
        GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Mission_title");
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
        cUIMissionTitle popup = popupObject.GetComponent<cUIMissionTitle>();
        popup.OnFinish = () => 
        {
            // Blocks skills for each user hero, plus the helper when one is present. The
            // conditions are OR-ed: battle_type or tribe_type of 99 blocks every hero, and a value
            // equal to the hero's own type blocks that hero. leader_block 1 blocks the leader.
            if (mission_form != null)
            {
                DataFormMissionType7 typeForm = GameData.Instance.mMissionType7.Get<DataFormMissionType7>(mission_form.mission_type_info_no);
                if (typeForm != null)
                {
                    List<cHeroInfo> heroes = mCore.UserTeam.GetHeroList();
                    if (mCore.Helper != null) 
                    {
                        heroes.Add(mCore.Helper);
                    }
                    for (int i = 0; i < heroes.Count; i++)
                    {
                        cHeroInfo hero = heroes[i];
                        if (typeForm.battle_type == 99 || typeForm.battle_type == (int)hero.BattleType
                            || typeForm.tribe_type == 99 || typeForm.tribe_type == (int)hero.TribeType
                            || (typeForm.leader_block == 1 && hero.IsLeader == true))
                        {
                            hero.IsBlockSkill = true;
                        }
                    }
                }
            }

            if (callback != null)
            {
                callback.Invoke();
            }
        };
        popup.SetData(mission_form.mission_info_no);
    }

    public void StageStartWithObjectKill(DataFormMission mission_form, cBattleControllerLoader.StageStartDelegate callback)
    {
        GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Mission_title");
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
        cUIMissionTitle popup = popupObject.GetComponent<cUIMissionTitle>();
        popup.OnFinish = () => 
        {
            if (callback != null)
            {
                callback.Invoke();
            }
        };
        popup.SetData(mission_form.mission_info_no);
    }

    public void StageStartWithPenalty(DataFormMission mission_form, cBattleControllerLoader.StageStartDelegate callback)
    {
        GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Mission_title");
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
        cUIMissionTitle popup = popupObject.GetComponent<cUIMissionTitle>();
        // Same updater flow as Defence, but the penalty form comes straight from
        // mission_type_info_no.
        popup.OnFinish = () =>
        {
            DataFormMissionType9 typeForm = GameData.Instance.mMissionType9.Get<DataFormMissionType9>(mission_form.mission_type_info_no);
            mUpdater = new cMissionPenaltyUpdater(mCore, mission_form, typeForm);
            if (GlobalData.Instance.IsSimulateCore() == false || typeForm.type != 1)
            {
                mUpdater.Run(null, ()=>{
                    if (callback != null)
                    {
                        callback.Invoke();
                    }
                });
            }
            else
            {
                if (callback != null)
                {
                    callback.Invoke();
                }
            }
        };
        popup.SetData(mission_form.mission_info_no);
    }

    public void StageStartWithDeathCounter(DataFormMission mission_form, cBattleControllerLoader.StageStartDelegate callback)
    {
        GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Mission_title");
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
        cUIMissionTitle popup = popupObject.GetComponent<cUIMissionTitle>();
        popup.OnFinish = () => 
        {
            if (callback != null)
            {
                callback.Invoke();
            }
        };
        popup.SetData(mission_form.mission_info_no);
    }

    public void StageStartWithHideAndSeek(DataFormMission mission_form, cBattleControllerLoader.StageStartDelegate callback)
    {
        GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Mission_title");
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
        cUIMissionTitle popup = popupObject.GetComponent<cUIMissionTitle>();
        popup.OnFinish = () => 
        {
            if (callback != null)
            {
                callback.Invoke();
            }
        };
        popup.SetData(mission_form.mission_info_no);
    }

    public void StageStartWithOverkill(DataFormMission mission_form, cBattleControllerLoader.StageStartDelegate callback)
    {
        GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Mission_title");
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
        cUIMissionTitle popup = popupObject.GetComponent<cUIMissionTitle>();
        popup.OnFinish = () => 
        {
            if (callback != null)
            {
                callback.Invoke();
            }
        };
        popup.SetData(mission_form.mission_info_no);
    }

    public void NextWave(cBattleControllerLoader.StageStartDelegate callback)
    {
        // With no battle view, this only calls back and skips even the HideAndSeek setup.
        cBattleView viewInstance = cBattleView.ViewInstance;
        if (viewInstance == null)
        {
            if (callback != null)
            {
                callback.Invoke();
            }
            return;
        }
        int info_no = GetMissionInfoNo();
        if (info_no != -1)
        {
            DataFormMission dataForm = GameData.Instance.mMission.Get(info_no);
            // Only HideAndSeek does work here; every other case is empty.
            switch ((DataFormMission.EMissionType)dataForm.mission_type)
            {
            case DataFormMission.EMissionType.Normal :
                break;

            case DataFormMission.EMissionType.TimeAttack :
                break;

            case DataFormMission.EMissionType.Defence:
                break;

            case DataFormMission.EMissionType.ProtectHero :
                break;

            case DataFormMission.EMissionType.TargetKill :
                break;

            case DataFormMission.EMissionType.CommandBlock :
                break;

            case DataFormMission.EMissionType.SkillBlock :
                break;

            case DataFormMission.EMissionType.ObjectKill :
                break;

            case DataFormMission.EMissionType.Penalty :
                break;

            case DataFormMission.EMissionType.DeathCounter :
                break;

            case DataFormMission.EMissionType.HideAndSeek :
                NextWaveWithHideAndSeek(dataForm);
                break;

            case DataFormMission.EMissionType.Overkill :
                break;
            }
        }

        // 상단 미션 정보 Ref 설정
        viewInstance.BattleUI.MissionManager.NextWave();

        if (callback != null)
        {
            callback.Invoke();
        }
    }

    private void NextWaveWithHideAndSeek(DataFormMission mission_form)
    {
        // A fresh updater is built each wave, so its turn counter restarts at 0. Change runs at
        // once, which picks the wave's first target.
        DataFormMissionType11 typeForm = GameData.Instance.mMissionType11.Get<DataFormMissionType11>(mission_form.mission_type_info_no);
        cMissionHideAndSeekUpdater updater = new cMissionHideAndSeekUpdater(mCore, mission_form, typeForm);
        // 이동하면서 효과가 보여야 함으로 여기서 change 한다.
        updater.Change();
        mUpdater = updater;
    }

    public void ShowStartEffect(cBattleControllerLoader.StageStartDelegate callback)
    {
        // Passes the callback to the UI mission panel, or calls it right away when there is no
        // battle view.
        cBattleView viewInstance = cBattleView.ViewInstance;
        if (viewInstance == null)
        {
            if (callback != null)
            {
                callback.Invoke();
            }
            return;
        }
        viewInstance.BattleUI.MissionManager.ShowStartEffect(callback);
    }

    public void ContinueGame(cBattleControllerLoader.StageStartDelegate callback)
    {
        cBattleView viewInstance = cBattleView.ViewInstance;

        int info_no = GetMissionInfoNo();
        if (info_no != -1)
        {
            DataFormMission dataForm = GameData.Instance.mMission.Get(info_no);
            switch ((DataFormMission.EMissionType)dataForm.mission_type)
            {
            case DataFormMission.EMissionType.Normal :
                break;

            case DataFormMission.EMissionType.TimeAttack :
                DataFormMissionType2 typeForm = GameData.Instance.mMissionType2.Get<DataFormMissionType2>(dataForm.mission_type_info_no);
                // usedTime is the limit minus the effective elapsed time, capped at the limit.
                // Adding the limit minus usedTime to mBonusTime brings the effective clock back to
                // 0, or leaves it unchanged if it is already negative. Example: limit 60, elapsed
                // 75, bonus 0 gives usedTime min(60, -15) = -15. Bonus then grows by 75, so the
                // effective clock is 0 and the full 60 seconds are available again.
                float usedTime = Mathf.Min(typeForm.time, typeForm.time - (cBattleTimer.ElapseTime - mBonusTime));
                mBonusTime += typeForm.time - usedTime; // 제한된 시간 중에서 사용할 수 있는 최대 시간
                if (viewInstance != null)
                {
                    // The panel's timer is only re-initialised when the first panel is a
                    // time-attack panel.
                    cUIMissionTimeAttack mission = viewInstance.BattleUI.MissionManager.Missions[0] as cUIMissionTimeAttack;
                    if (mission != null)
                    {
                        mission.InitCustom();
                    }
                }
                break;

            case DataFormMission.EMissionType.Defence :
                break;

            case DataFormMission.EMissionType.ProtectHero :
                break;

            case DataFormMission.EMissionType.TargetKill :
                break;

            case DataFormMission.EMissionType.CommandBlock :
                break;

            case DataFormMission.EMissionType.SkillBlock :
                break;

            case DataFormMission.EMissionType.ObjectKill :
                break;

            case DataFormMission.EMissionType.Penalty :
                break;
            }
        }

        // Bonus time has already been updated even without a view; only the panel step depends on
        // it.
        if (viewInstance == null)
        {
            if (callback != null)
            {
                callback.Invoke();
            }
            return;
        }

        // 상단 미션 정보 Ref 설정
        viewInstance.BattleUI.MissionManager.ContinueGame(callback);
    }

    /// <summary>
    /// Returns -1 when no mission number can be found.
    /// </summary>
    private int GetMissionInfoNo()
    {
        int info_no = -1;

        // Guild struggle reads the current castle space. Replay decompresses and parses the replay
        // sequence on every call. Every other core type reads the current stage.
        if (GlobalData.Instance.CoreType == ECoreType.GuildStruggle)
        {
            DataFormGuildCastleSpaceInfo currCastleSpaceInfo = cGuildStruggleManager.Instance.CurrCastleSpace;
            if (currCastleSpaceInfo != null)
            {
                info_no = currCastleSpaceInfo.mission_info_no;
            }
        }
        else if (GlobalData.Instance.CoreType == ECoreType.GuildStruggleReplay)
        {
            LitJson.JsonData replaySequenceData = LitJson.JsonMapper.ToObject(LocalDefine.DeCompressString(cGuildStruggleManager.Instance.ReplayData.sequence));
            if (replaySequenceData.ContainKey("mission_info_no"))
            {
                info_no = (int)replaySequenceData["mission_info_no"];
            }
        }
        else
        {
            DataFormStage stageForm = GlobalStageSetting.Instance().GetStage();
            if (stageForm != null)
            {
                info_no = stageForm.mission_info_no;
            }
        }

        return info_no;
    }

    public bool IsMissionExist()
    {
        // True only when an updater exists and reports that it is time; cMissionHideAndSeekUpdater
        // always reports true.
        if (mUpdater == null)
        {
            return false;
        }

        return mUpdater.IsTime();
    }

    public void Run(cHeroInfo hero, cBattleControllerLoader.VoidDelegate callback)
    {
        // With no updater, the callback still fires so the caller's turn flow continues.
        if (mUpdater == null)
        {
            if (callback != null)
            {
                callback.Invoke();
            }
            return;
        }

        mUpdater.Run(hero, callback);
    }
    
}
