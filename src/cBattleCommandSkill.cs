/*
 * Runs one hero's skill use as a battle command. Run first attaches the skill's temporary
 * self-effects, then sends slot 1 to RunActive1 and any other slot to RunActive2. Both paths
 * follow the same staged pipeline: pre-action effects and death checks, target selection,
 * per-target damage calculation, presentation, then on-hit effects, kill triggers and cleanup,
 * with additive effects run at named conditions between stages. Each stage either plays coroutines
 * on the View in a shown battle or advances simulated time through mCore when
 * GlobalData.Instance.IsSimulateBattle is set. For eligible enemies, RunActive2 can divert into
 * CastSkill, which waits out a cast time and then queues a new command of this class marked
 * CastComplete, whose damage is scaled by the skill's cast_power.
 */
using System.Collections;
using UnityEngine;
using seltanex.BattleAnimation;

public class cBattleCommandSkill : cBattleCommandBase
{
    /// <summary>
    /// None is an ordinary use. CastCalc lets RunActive2 roll whether an eligible enemy starts
    /// casting instead of acting. CastComplete marks the command queued by CastSkill after a
    /// finished cast; only that value scales damage by cast_power.
    /// </summary>
    public enum ECastType
    {
        None,
        CastCalc,
        CastComplete
    }

    /// <summary>
    /// Fixed at construction. It is read by IsCastSkill's first gate and by the skill_power step in
    /// RunActive2.
    /// </summary>
    private ECastType mCastType;
    /// <summary>
    /// When true, both paths skip the wait for the actor to stand at its battle position before
    /// targeting.
    /// </summary>
    private bool mIsNoOriginalPos;
    /// <summary>
    /// Zero means base damage comes from cBattleDamage.GetDamage times skill_power. Any other value
    /// becomes the base damage for every target as it is, without skill_power scaling.
    /// </summary>
    private int mCustomDamage = 0;

    /// <summary>
    /// A command built with defaults is a plain use that waits for the actor's original position
    /// and never rolls for a cast.
    /// </summary>
    public cBattleCommandSkill(cBattleCoreBase core, cHeroInfo commander,
                               cHeroSkill skill, ECastType cast_type = ECastType.None,
                               bool is_no_original_pos = false) : base(core, commander, skill)
    {
        mCastType = cast_type;
        mIsNoOriginalPos = is_no_original_pos;
    }

    public override int Priority
    {
        get
        {
            // Every skill command reports the same fixed priority, whatever its slot or cast type.
            return 999;
        }
    }

    /// <summary>
    /// This must be set before Run reaches the damage loop to have any effect. Passing 0 restores
    /// normal calculation.
    /// </summary>
    public void SetCustomDamage(int damage)
    {
        mCustomDamage = damage;
    }

    public override IEnumerator Run()
    {
        // Self-effects are added before either path starts, so they apply from the first effect
        // run onward. The exits after each path's first death check clear them again with
        // RemoveTempAdditives.
        AddMyTempAdditive();

        // Slot 1 takes the AP/SP-driven path. Every other slot takes the BP-driven path, which can
        // also divert into a cast.
        if (mSkill.SlotNo == 1)
        {
            yield return StartCoroutine(RunActive1());
        }
        else
        {
            yield return StartCoroutine(RunActive2());
        }
    }

    // スキル使用時に自分に一時的な付加を付ける
    private void AddMyTempAdditive()
    {
        // If there is no skill data, the skill grants no self-effects.
        DataFormSkill skill_data = cDataUtil.GetSkill(Skill.SkillNo);
        if (skill_data == null) return;

        // When a skill-up row exists for this skill and level, its per-slot arrays override the
        // additive's own chance, rate and value. For example, slot 2 uses chance[2], rate[2] and
        // value[2]. Without a row, the additive-info defaults are used.
        DataFormSkillUp skill_up_data = GameData.Instance.mSkillUp.Get(skill_data.skillInfoNo, Skill.Level);

        // Up to three self-effect slots are read. Ids that have no additive-info row are skipped.
        for (int i = 0; i < 3; ++i)
        {
            DataFormAdditiveInfo add_info_data = GameData.Instance.mAdditiveInfo.Get(skill_data.my_additive_info_no[i]);
            if (add_info_data == null) continue;

            int chance = skill_up_data == null ? add_info_data.chance : skill_up_data.chance[i];
            int rate = skill_up_data == null ? add_info_data.rate : skill_up_data.rate[i];
            int value = skill_up_data == null ? add_info_data.value : skill_up_data.value[i];
            int turn = skill_up_data == null ? add_info_data.turn : skill_up_data.turn[i];
            // These effects have no source hero and target the commander. The turn count is forced
            // to 1 instead of the computed turn value.
            cAdditiveBase add = cAdditiveFactory.GetAdditive(add_info_data.additive_info_no,
                                                             chance, rate, value, 1,//ターン0だと永久になるからスキル限定の意味がない
                                                             null, mCommander, true, Skill.Level);
            // When the factory yields nothing for this id, the slot is skipped.
            if (add == null) continue;

            // The effect is limited by turns and flagged temporary before the commander receives
            // it.
            add.Category = cAdditiveManager.ECategory.TurnLimit;
            add.IsTempAdditive = true;
            mCore.AdditiveManager.Add(mCommander, add, Skill);
        }
    }

    /// <summary>
    /// Slot-1 path. It consumes AP and SP, starts the team's SP global cooltime, counts an auto
    /// skill in damage-meter battles and plays the Skill1 animation. Every exit invokes OnFinished
    /// so the caller can continue.
    /// </summary>
    protected virtual IEnumerator RunActive1()
    {
        // The commander enters SkillAction and any leftover cast state is cleared before any
        // effect runs.
        mCommander.SetState(cHeroInfo.EHeroState.SkillAction);
        mCommander.SetCastState(cHeroInfo.ECastState.None);

        //マナシールド対策
        initTempStatus(true);

        //スキル使用直前効果。毒のダメージがここ。
        mCore.AdditiveManager.Run(cAdditiveManager.ECondition.TimeLeft, mCommander);

        // TimeLeft effects can kill the commander before it acts. In that case only the simulate
        // record and OnFinished run, and AP and SP are left untouched.
        DeadCheck();

        if (mCommander.IsDead == true)
        {
            mCommander.SetState(cHeroInfo.EHeroState.Dead);

            EnqueueSimulateData(cBattleSimulateData.AttackType.Skill1);
            if (OnFinished != null)
                OnFinished();
            yield break;
        }

        cBattleSkill battleSkill = null;
        // This object is passed to every later effect run and action so they all see the same
        // skill instance.
        battleSkill = new cBattleSkill(mCommander, mSkill);

        cActor commandActor = null;

        // The actor is looked up only in a shown battle. In simulation commandActor stays null,
        // and its later uses sit behind the same flag.
        if (GlobalData.Instance.IsSimulateBattle == false)
        {
            commandActor = cActorManager.Instance.GetActor(mCommander);
            commandActor.ShowCastUI(false);
        }
        //不可状態
        if (IsCanNotAction(mSkill) == true)
        {
            // A hero that cannot act still triggers ActionBefore effects. It then loses its turn:
            // the command state resets and AP and SP are zeroed without targets being chosen.
            mCore.AdditiveManager.Run(cAdditiveManager.ECondition.ActionBefore, mCommander, battleSkill);
            DeadCheck();

            mCommander.SetFirstCommandState();
            mCommander.status.AP = 0.0f;
            mCommander.status.SP = 0.0f;

            mCommander.HeroAdditiveManager.RemoveTempAdditives();

            EnqueueSimulateData(cBattleSimulateData.AttackType.Skill1);
            if (OnFinished != null)
                OnFinished();
            yield break;
        }

        mCore.AdditiveManager.Run(cAdditiveManager.ECondition.ActionBefore, mCommander, battleSkill);
        DeadCheck();

        // ActionBefore effects can also be fatal. Unlike the earlier death exit, this one also
        // zeroes AP and SP.
        if (mCommander.IsDead == true)
        {
            mCommander.SetState(cHeroInfo.EHeroState.Dead);
            //AP/SPをゼロに
            mCommander.status.AP = 0.0f;
            mCommander.status.SP = 0.0f;

            mCommander.HeroAdditiveManager.RemoveTempAdditives();

            EnqueueSimulateData(cBattleSimulateData.AttackType.Skill1);
            if (OnFinished != null)
                OnFinished();
            yield break;
        }

        // Each frame, the command waits until the actor occupies its battle position. The wait is
        // skipped in simulation, when mIsNoOriginalPos is set, or on a boss map.
        if (GlobalData.Instance.IsSimulateBattle == false
        && mIsNoOriginalPos == false
        && View.BattleMapManager.BossMap == null)
        {
            Vector3 original_pos = View.BattlePosition.GetPosition(mCommander);

            while (commandActor.IsContainPosition(original_pos) == false)
            {
                // If the actor object is disabled during the wait, the commander's HP is set to 0
                // and the command ends without recording simulate data.
                if (commandActor == null
                || commandActor.gameObject.activeInHierarchy == false)
                {
                    mCommander.status.HP = 0;
                    mCommander.HeroAdditiveManager.RemoveTempAdditives();
                    if (OnFinished != null)
                        OnFinished();
                    yield break;
                }

                yield return 0;
            }
        }

        cBattleTarget click_battle_target = null;
        click_battle_target = getTargets(battleSkill);

        // When no usable target is found, the command state resets but AP and SP are kept, because
        // the gauges are only spent further down.
        if (click_battle_target == null || click_battle_target.MainTarget == null)
        {
            mCommander.SetFirstCommandState();

            mCommander.HeroAdditiveManager.RemoveTempAdditives();

            EnqueueSimulateData(cBattleSimulateData.AttackType.Skill1, click_battle_target);
            if (OnFinished != null)
                OnFinished();
            yield break;
        }

        if (LocalDefine.IsDamageMeterBattle())
        {
            mCommander.DamageMeter.AddAutoSkillCount();
        }

        //スキル発動
        mCommander.Team.SetSPGlobalCooltime();

        mCommander.status.AP = 0.0f;
        mCommander.status.SP = 0.0f;

        // Defence is resolved before TargettingAfter, so the loops below can redirect hits through
        // DefencedHero.
        CalcDefence(mCommander, click_battle_target, battleSkill);

        mCore.AdditiveManager.Run(cAdditiveManager.ECondition.TargettingAfter, mCommander, click_battle_target, battleSkill);
        DeadCheck();

        float skill_power = 1.0f;
        cHeroInfo target = null;
        // If a target's DefencedHero is set and is not itself in the target list, the damage is
        // calculated on that defender instead. For example, with targets A and B, A defended by C
        // gives C's damage, while A defended by B leaves A as the target.
        for (int i = 0; i < click_battle_target.TargetCount; ++i)
        {
            target = click_battle_target.GetTarget(i);
            if (click_battle_target.IsContainHero(target.DefencedHero) == false)
            {
                target = target.DefencedHero != null ? target.DefencedHero : target;
            }

            // Per-target damage state is cleared before DamageCalcBefore effects and calcEvaCri
            // write into it.
            target.status.TempStatus.InitDamage();

            mCore.AdditiveManager.Run(cAdditiveManager.ECondition.DamageCalcBefore, mCommander, target, battleSkill);

            calcEvaCri(mCommander, target, battleSkill);

            if (mCustomDamage == 0)
            {
                // In this path skill_power stays 1.0, so the base damage is GetDamage rounded to
                // an int.
                target.status.TempStatus.SetBaseDamage(mCommander, Mathf.RoundToInt(cBattleDamage.GetDamage(mCommander, target, battleSkill) * skill_power));
            }
            else
            {
                target.status.TempStatus.SetBaseDamage(mCommander, mCustomDamage);
            }


            // DamageCalcAfter effects run once per resolved target, after that target's base
            // damage is set.
            mCore.AdditiveManager.Run(cAdditiveManager.ECondition.DamageCalcAfter, mCommander, target, battleSkill);
        }

        if (GlobalData.Instance.IsSimulateBattle == false)
        {
            SetFocusLayer(mCommander, click_battle_target, true);
        }

        // Runs once, after every target's damage is calculated and before anything is shown.
        WillDeadCheck();

        mCommander.Notify(new cHeroUseSkillParam(battleSkill.Skill));

        // Simulation advances the battle timer and hero status by the same 0.5 s that a shown
        // battle waits before it shows the skill name and starts the Skill1 action data.
        if (GlobalData.Instance.IsSimulateBattle == true)
        {
            cBattleTimer.UpdateForSimul(0.5f);
            mCore.UpdateHeroStatusForSimulate(0.5f);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);

            View.BattleUI.ShowSkillName(battleSkill.GetSkillData().name, mCommander.IsEnemy);

            cCharacterAnimationData anim_data = View.AnimationManager.CharacterAnimationData.GetDataWithHeroInfoNo(mCommander.ReferenceheroInfoNo);
            cCharacterAnimationData.EAnimationType skill_type = cCharacterAnimationData.EAnimationType.Skill1;
            int[] action_data = anim_data.animations[(int)skill_type].actions;
            View.AnimationManager.SetAction(mCommander, action_data, true);
        }

        if (GlobalData.Instance.IsSimulateBattle == false)
        {
            // The cut scene plays only in a shown battle. The attack effect below is used in both
            // modes: played as a coroutine, or fed to the simulated status update.
            cActionCutScene actionCutScene = new cActionCutScene(View, mCommander, battleSkill);
            if (actionCutScene.HasCutScene())
            {
                yield return StartCoroutine(actionCutScene.Run());
            }
        }
        cActionAttackEffect actionAttackEffect = new cActionAttackEffect(View, mCommander, battleSkill);
        if (actionAttackEffect.HasEffect())
        {
            if (GlobalData.Instance.IsSimulateBattle == false)
            {
                yield return StartCoroutine(actionAttackEffect.Run());
            }
            else
            {
                mCore.UpdateHeroStatusForSimulate(actionAttackEffect);
            }
        }

        // The move toward the targets is played with the aim markers in a shown battle. In
        // simulation it only advances status.
        if (GlobalData.Instance.IsSimulateBattle == false)
        {
            View.ShowAimEffect(mCommander, click_battle_target.Targets);
            View.AnimationManager.PlayWithActionType(cActionData.EActionType.Run);
            yield return StartCoroutine(new cActionMove(View, mCommander, click_battle_target, battleSkill).Run());
        }
        else
        {
            mCore.UpdateHeroStatusForSimulate(new cActionMove(View, mCommander, click_battle_target, battleSkill));
        }

        // For the attack, speed 1 is switched to 2 and any other speed to 0, and the speed is then
        // locked. The shown-battle cleanup below unlocks it and reapplies cBattleTimer.Speed.
        int speedIndex = cBattleTimer.Speed;
        if (cBattleTimer.Speed == 1)
            cBattleTimer.SetSpeedOnly(2);
        else
            cBattleTimer.SetSpeedOnly(0);

        cBattleTimer.LockSpeed = true;

        if (GlobalData.Instance.IsSimulateBattle == false)
        {
            View.AnimationManager.PlayWithActionType(cActionData.EActionType.Attack);
            yield return StartCoroutine(new cActionAttack(View, mCommander, click_battle_target, battleSkill).Run());
        }
        else
        {
            mCore.UpdateHeroStatusForSimulate(new cActionAttack(View, mCommander, click_battle_target, battleSkill));
            // In simulation, damage data for the targets is recorded here, after the attack's
            // status update.
            SimulateTargetDamageData(mCommander, click_battle_target, battleSkill);
        }

        // Effects tied to no condition run for the commander once the attack has resolved.
        mCore.AdditiveManager.Run(cAdditiveManager.ECondition.None, mCommander);

        cHeroInfo defeceListTarget;
        // This uses the same DefencedHero redirect as the damage loop, so evasion, critical and
        // on-hit effects land on the hero that took the calculated hit.
        for (int i = 0; i < click_battle_target.TargetCount; ++i)
        {
            defeceListTarget = click_battle_target.GetTarget(i);
            if (click_battle_target.IsContainHero(defeceListTarget.DefencedHero) == false)
            {
                defeceListTarget = defeceListTarget.DefencedHero != null ? defeceListTarget.DefencedHero : defeceListTarget;
            }
            if (defeceListTarget.status.TempStatus.IsEva(mCommander) == true)
            {
                // Evasion effects fire per target that evaded, and damage-meter battles also count
                // the evasion on that target.
                mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Evasion, mCommander, defeceListTarget);
                if (LocalDefine.IsDamageMeterBattle())
                {
                    defeceListTarget.DamageMeter.AddEvasionCount();
                }
            }

            if (defeceListTarget.status.TempStatus.IsCri(mCommander) == true)
            {
                mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Critical, mCommander, defeceListTarget);
            }

            mCore.AdditiveManager.Run(cAdditiveManager.ECondition.AttackAfter, mCommander, defeceListTarget, battleSkill);

			// Outside the tutorial raid core, the skill's up to three on-hit additives are applied
			// to each resolved target. They use the skill-up values for the current level when
			// present, and unlike the self-effects they keep their own turn count and name the
			// commander as their source.
			if(GlobalData.Instance.CoreType != ECoreType.TutorialBattleRaid)
			{
				DataFormSkill skillData = battleSkill.GetSkillData();
				DataFormSkillUp skill_up_data = GameData.Instance.mSkillUp.Get(skillData.skillInfoNo, Skill.Level);
				for(int k = 0; k < 3; ++k)
				{
		            DataFormAdditiveInfo add_info_data = GameData.Instance.mAdditiveInfo.Get(skillData.additive_info_no[k]);
		            if (add_info_data == null) continue;
		            int chance = skill_up_data == null ? add_info_data.chance : skill_up_data.chance[k];
		            int rate = skill_up_data == null ? add_info_data.rate : skill_up_data.rate[k];
		            int value = skill_up_data == null ? add_info_data.value : skill_up_data.value[k];
		            int turn = skill_up_data == null ? add_info_data.turn : skill_up_data.turn[k];
	                mCore.AdditiveManager.Add(defeceListTarget,
	                                          cAdditiveFactory.GetAdditive(add_info_data.additive_info_no,
	                                                                       chance, rate, value, turn, mCommander, defeceListTarget, true, Skill.Level), 
	                                          battleSkill);
		        }
			}


            // 攻撃の最後にかかるはずの付加をここで付ける
            System.Collections.Generic.List<cAdditiveBase> additive_list = defeceListTarget.status.TempStatus.GetAdditiveList();
            // These are additives that effects queued on the target's TempStatus during damage
            // calculation. They are attached only now, after the on-hit additives.
            for (int j = 0; j < additive_list.Count; ++j)
            {
                mCore.AdditiveManager.Add(defeceListTarget, additive_list[j], battleSkill);
            }

            // Effects that react to a target's new additives run per target, and each run is also
            // given the whole target set.
            mCore.AdditiveManager.Run(cAdditiveManager.ECondition.SkillAfterAddTargetAdditive, mCommander, defeceListTarget, battleSkill, click_battle_target);
        }

        // DeadCheck follows the SkillAfter effects, so deaths they cause count toward the Kill
        // triggers below.
        mCore.AdditiveManager.Run(cAdditiveManager.ECondition.SkillAfter, mCommander, click_battle_target, battleSkill);
        DeadCheck();

        // Kill effects check the listed targets, not redirected defenders, so a defender that dies
        // in place of a listed target does not fire Kill here.
        for (int i = 0; i < click_battle_target.TargetCount; ++i)
        {
            defeceListTarget = click_battle_target.GetTarget(i);
            if (defeceListTarget.IsDead == true)
            {
                mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Kill, mCommander, defeceListTarget);
            }
        }

        // Presentation is undone in a shown battle. If the commander died during the skill, the
        // return action is built with a null commander.
        if (GlobalData.Instance.IsSimulateBattle == false)
        {
            SetFocusLayer(mCommander, click_battle_target, false);
            View.BattleUI.HideSkillName(mCommander.IsEnemy);

            cBattleTimer.LockSpeed = false;
            cBattleTimer.SetSpeedOnly(cBattleTimer.Speed);

            View.RemoveAimEffect(click_battle_target.Targets);

            if (mCommander.IsDead == false)
            {
                View.AnimationManager.PlayWithActionType(cActionData.EActionType.Return);
                yield return StartCoroutine(new cActionReturn(View, mCommander, click_battle_target, battleSkill).Run());
            }
            else
            {
                View.AnimationManager.PlayWithActionType(cActionData.EActionType.Return);
                yield return StartCoroutine(new cActionReturn(View, null, click_battle_target, battleSkill).Run());
            }
        }
        else
        {
            mCore.UpdateHeroStatusForSimulate(new cActionReturn(View, mCommander, click_battle_target, battleSkill));
        }

        // This shared exit resets the command state, strips temporary self-effects and resets
        // animation in a shown battle before recording the simulate data.
        mCommander.SetFirstCommandState();

        mCommander.HeroAdditiveManager.RemoveTempAdditives();

        if (GlobalData.Instance.IsSimulateBattle == false)
        {
            View.AnimationManager.Init();
        }

        EnqueueSimulateData(cBattleSimulateData.AttackType.Skill1, click_battle_target);
        if (OnFinished != null)
            OnFinished();
    }

    /// <summary>
    /// BP path. It consumes BP, starts the team's global cooltime, counts an active skill in
    /// damage-meter battles, darkens the scene and picks the animation by slot. It clears
    /// IsReserveSkill when the skill fires and in its dead, cannot-act, cast and no-target exits.
    /// Only this path can start a cast or use cast_power.
    /// </summary>
    protected virtual IEnumerator RunActive2()
    {
        mCommander.SetState(cHeroInfo.EHeroState.SkillAction);
        mCommander.SetCastState(cHeroInfo.ECastState.None);

        //マナシールド対策
        initTempStatus(true);

        //スキル使用直前効果。毒のダメージがここ。
        mCore.AdditiveManager.Run(cAdditiveManager.ECondition.TimeLeft, mCommander);

        // As in RunActive1, TimeLeft effects can kill the commander first. Here the reserved-skill
        // flag is also cleared.
        DeadCheck();

        if (mCommander.IsDead == true)
        {
            mCommander.SetState(cHeroInfo.EHeroState.Dead);

            EnqueueSimulateData(cBattleSimulateData.AttackType.Skill2);
            mCommander.IsReserveSkill = false;
            if (OnFinished != null)
                OnFinished();
            yield break;
        }

        cBattleSkill battleSkill = null;
        battleSkill = new cBattleSkill(mCommander, mSkill);

        cActor commandActor = null;

        if (GlobalData.Instance.IsSimulateBattle == false)
        {
            commandActor = cActorManager.Instance.GetActor(mCommander);
            commandActor.ShowCastUI(false);
        }

        //不可状態
        if (IsCanNotAction(mSkill) == true)
        {
            // The turn is lost as in RunActive1, but BP is not zeroed in this exit.
            mCore.AdditiveManager.Run(cAdditiveManager.ECondition.ActionBefore, mCommander, battleSkill);
            DeadCheck();

            mCommander.SetFirstCommandState();
            mCommander.IsReserveSkill = false;

            mCommander.HeroAdditiveManager.RemoveTempAdditives();

            EnqueueSimulateData(cBattleSimulateData.AttackType.Skill2);
            if (OnFinished != null)
                OnFinished();
            yield break;
        }


        mCore.AdditiveManager.Run(cAdditiveManager.ECondition.ActionBefore, mCommander, battleSkill);
        DeadCheck();

        // A commander killed by ActionBefore effects loses its BP along with the reservation.
        if (mCommander.IsDead == true)
        {
            mCommander.SetState(cHeroInfo.EHeroState.Dead);
            //奥義ゲージをゼロに
            mCommander.status.BP = 0.0f;
            mCommander.IsReserveSkill = false;

            mCommander.HeroAdditiveManager.RemoveTempAdditives();

            EnqueueSimulateData(cBattleSimulateData.AttackType.Skill2);
            if (OnFinished != null)
                OnFinished();
            yield break;
        }

        if (GlobalData.Instance.IsSimulateBattle == false
        && mIsNoOriginalPos == false
        && View.BattleMapManager.BossMap == null)
        {
            Vector3 original_pos = View.BattlePosition.GetPosition(mCommander);

            while (commandActor.IsContainPosition(original_pos) == false)
            {
                if (commandActor == null
                || commandActor.gameObject.activeInHierarchy == false)
                {
                    mCommander.status.HP = 0;
                    mCommander.HeroAdditiveManager.RemoveTempAdditives();
                    if (OnFinished != null)
                        OnFinished();
                    yield break;
                }

                yield return 0;
            }
        }

        // CastSkill is started without being waited on. This command finishes at once while the
        // cast keeps running, and BP is not spent because the skill has not fired yet.
        if (IsCastSkill())
        {
            StartCoroutine(CastSkill());
            mCommander.IsReserveSkill = false;

            mCommander.HeroAdditiveManager.RemoveTempAdditives();

            EnqueueSimulateData(cBattleSimulateData.AttackType.Skill2);
            if (OnFinished != null)
                OnFinished();
            yield break;
        }

        // This death check repeats the one above before targeting begins.
        if (mCommander.IsDead == true)
        {
            mCommander.SetState(cHeroInfo.EHeroState.Dead);
            //奥義ゲージをゼロに
            mCommander.status.BP = 0.0f;
            mCommander.IsReserveSkill = false;

            mCommander.HeroAdditiveManager.RemoveTempAdditives();

            EnqueueSimulateData(cBattleSimulateData.AttackType.Skill2);
            if (OnFinished != null)
                OnFinished();
            yield break;
        }

		cBattleTarget click_battle_target = null;
        click_battle_target = getTargets(battleSkill);

        if (click_battle_target == null || click_battle_target.MainTarget == null)
        {
            // タップしたターゲットが見つからなかったらタイムラグ
            mCommander.Notify(new cHeroCanNotUseSkillParam());

			mCommander.SetFirstCommandState();
			mCommander.IsReserveSkill = false;

			mCommander.HeroAdditiveManager.RemoveTempAdditives();

            EnqueueSimulateData(cBattleSimulateData.AttackType.Skill2, click_battle_target);
            if (OnFinished != null)
                OnFinished();
            yield break;
        }

        if (LocalDefine.IsDamageMeterBattle())
        {
            mCommander.DamageMeter.AddActiveSkillCount();
        }

        //スキル発動
        mCommander.Team.SetGlobalCooltime();

        mCommander.status.BP = 0.0f;
        mCommander.IsReserveSkill = false;

        CalcDefence(mCommander, click_battle_target, battleSkill);

        mCore.AdditiveManager.Run(cAdditiveManager.ECondition.TargettingAfter, mCommander, click_battle_target, battleSkill);
        DeadCheck();

        // cast_power is read as a percentage and 0 counts as 100%. For example, cast_power 150
        // gives 1.5, so a GetDamage of 200 becomes 300. A non-zero mCustomDamage bypasses this
        // scaling.
        float skill_power = 1.0f;
        if (mCastType == ECastType.CastComplete)
        {
            DataFormSkill skill_form = battleSkill.GetSkillData();
            skill_power = skill_form.cast_power == 0 ? 1.0f : skill_form.cast_power * 0.01f;
        }

        cHeroInfo target = null;
        // This loop uses the same defender redirect and per-target order as RunActive1: init,
        // DamageCalcBefore, evasion/critical, base damage, DamageCalcAfter.
        for (int i = 0; i < click_battle_target.TargetCount; ++i)
        {
            target = click_battle_target.GetTarget(i);
            if (click_battle_target.IsContainHero(target.DefencedHero) == false)
            {
                target = target.DefencedHero != null ? target.DefencedHero : target;
            }

            target.status.TempStatus.InitDamage();

            mCore.AdditiveManager.Run(cAdditiveManager.ECondition.DamageCalcBefore, mCommander, target, battleSkill);

            calcEvaCri(mCommander, target, battleSkill);

            if (mCustomDamage == 0)
            {
                target.status.TempStatus.SetBaseDamage(mCommander, Mathf.RoundToInt(cBattleDamage.GetDamage(mCommander, target, battleSkill) * skill_power));
            }
            else
            {
                target.status.TempStatus.SetBaseDamage(mCommander, mCustomDamage);
            }

            mCore.AdditiveManager.Run(cAdditiveManager.ECondition.DamageCalcAfter, mCommander, target, battleSkill);
        }

        WillDeadCheck();

        // The commander and its targets are left visible while the rest of the scene is hidden
        // behind black. Huge bosses skip this. View.ShowObject in the cleanup below undoes it.
        if (GlobalData.Instance.IsSimulateBattle == false && mCommander.BossType != cHeroInfo.EBossType.HugeBoss)
        {
            View.HideObject(new cHeroInfo[] { mCommander }, click_battle_target.Targets, Color.black);
        }

        mCommander.Notify(new cHeroUseSkillParam(battleSkill.Skill));

        if (GlobalData.Instance.IsSimulateBattle == true)
        {
            cBattleTimer.UpdateForSimul(0.5f);
            mCore.UpdateHeroStatusForSimulate(0.5f);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);

            // Slot 1 selects Skill1 and any other slot selects Skill2. The enum value is used
            // directly as the index into the hero's animation list.
            cCharacterAnimationData anim_data = View.AnimationManager.CharacterAnimationData.GetDataWithHeroInfoNo(mCommander.ReferenceheroInfoNo);
            cCharacterAnimationData.EAnimationType skill_type;
            if (mSkill.SlotNo == 1)
                skill_type = cCharacterAnimationData.EAnimationType.Skill1;
            else
                skill_type = cCharacterAnimationData.EAnimationType.Skill2;

            int anim_index = (int)skill_type;
            // For hero 900004 using Skill2, the animation index is offset by
            // cExtraTimeBehaviour900004_1.GetSkillIndex(). The displayed name comes from the
            // commander's own active skill in that slot, not from battleSkill.
            if (mCommander.hero_info_no == 900004 && skill_type == cCharacterAnimationData.EAnimationType.Skill2)
            {
                anim_index += cExtraTimeBehaviour900004_1.GetSkillIndex();
                cHeroSkill bossSkill = mCommander.skillManager.GetActiveSkill(mSkill.SlotNo);
                View.BattleUI.ShowSkillName(cDataUtil.GetSkill(bossSkill.SkillNo).name, mCommander.IsEnemy);
            }
            else
            {
                View.BattleUI.ShowSkillName(battleSkill.GetSkillData().name, mCommander.IsEnemy);
            }
            
            int[] action_data = anim_data.animations[anim_index].actions;
            View.AnimationManager.SetAction(mCommander, action_data, true);
        }

        // The cut scene object is built in both modes but played only in a shown battle.
        cActionCutScene actionCutScene = new cActionCutScene(View, mCommander, battleSkill);
        if (actionCutScene.HasCutScene() && GlobalData.Instance.IsSimulateBattle == false)
        {
            yield return StartCoroutine(actionCutScene.Run());
        }

        cActionAttackEffect actionAttackEffect = new cActionAttackEffect(View, mCommander, battleSkill);
        if (actionAttackEffect.HasEffect())
        {
            if(GlobalData.Instance.IsSimulateBattle == false)
            {
                yield return StartCoroutine(actionAttackEffect.Run());
            }
            else
            {
                mCore.UpdateHeroStatusForSimulate(actionAttackEffect);
            }
        }

        if (GlobalData.Instance.IsSimulateBattle == false)
        {
            View.ShowAimEffect(mCommander, click_battle_target.Targets);
            View.AnimationManager.PlayWithActionType(cActionData.EActionType.Run);
            yield return StartCoroutine(new cActionMove(View, mCommander, click_battle_target, battleSkill).Run());

            // In this path the speed switch and lock happen only in a shown battle, between the
            // move and the attack. The mapping is the same as in RunActive1: 1 becomes 2 and
            // anything else becomes 0.
            int speedIndex = cBattleTimer.Speed;
            if (cBattleTimer.Speed == 1)
                cBattleTimer.SetSpeedOnly(2);
            else
                cBattleTimer.SetSpeedOnly(0);

            cBattleTimer.LockSpeed = true;
            View.AnimationManager.PlayWithActionType(cActionData.EActionType.Attack);

            yield return StartCoroutine(new cActionAttack(View, mCommander, click_battle_target, battleSkill).Run());
        }
        else
        {
            mCore.UpdateHeroStatusForSimulate(new cActionMove(View, mCommander, click_battle_target, battleSkill));
            mCore.UpdateHeroStatusForSimulate(new cActionAttack(View, mCommander, click_battle_target, battleSkill));

            // Simulation advances status through the move and the attack, then records the target
            // damage data.
            SimulateTargetDamageData(mCommander, click_battle_target, battleSkill);
        }

        mCore.AdditiveManager.Run(cAdditiveManager.ECondition.None, mCommander);

        cHeroInfo defeceListTarget;
        // Post-attack handling per resolved target matches RunActive1: evasion and critical
        // triggers, AttackAfter, on-hit additives unless in the tutorial raid core, queued
        // TempStatus additives, then SkillAfterAddTargetAdditive.
        for (int i = 0; i < click_battle_target.TargetCount; ++i)
        {
            defeceListTarget = click_battle_target.GetTarget(i);
            if (click_battle_target.IsContainHero(defeceListTarget.DefencedHero) == false)
            {
                defeceListTarget = defeceListTarget.DefencedHero != null ? defeceListTarget.DefencedHero : defeceListTarget;
            }
            if (defeceListTarget.status.TempStatus.IsEva(mCommander) == true)
            {
                mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Evasion, mCommander, defeceListTarget);
                if (LocalDefine.IsDamageMeterBattle())
                {
                    defeceListTarget.DamageMeter.AddEvasionCount();
                }
            }

            if (defeceListTarget.status.TempStatus.IsCri(mCommander) == true)
            {
                mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Critical, mCommander, defeceListTarget);
            }

            mCore.AdditiveManager.Run(cAdditiveManager.ECondition.AttackAfter, mCommander, defeceListTarget, battleSkill);

			if(GlobalData.Instance.CoreType != ECoreType.TutorialBattleRaid)
			{
				DataFormSkill skillData = battleSkill.GetSkillData();
				DataFormSkillUp skill_up_data = GameData.Instance.mSkillUp.Get(skillData.skillInfoNo, Skill.Level);
				for(int k = 0; k < 3; ++k)
				{
		            DataFormAdditiveInfo add_info_data = GameData.Instance.mAdditiveInfo.Get(skillData.additive_info_no[k]);
		            if (add_info_data == null) continue;
		            int chance = skill_up_data == null ? add_info_data.chance : skill_up_data.chance[k];
		            int rate = skill_up_data == null ? add_info_data.rate : skill_up_data.rate[k];
		            int value = skill_up_data == null ? add_info_data.value : skill_up_data.value[k];
		            int turn = skill_up_data == null ? add_info_data.turn : skill_up_data.turn[k];
	                mCore.AdditiveManager.Add(defeceListTarget,
	                                          cAdditiveFactory.GetAdditive(add_info_data.additive_info_no,
	                                                                       chance, rate, value, turn, mCommander, defeceListTarget, true, Skill.Level), 
	                                          battleSkill);
		        }
			}


            // 攻撃の最後にかかるはずの付加をここで付ける
            System.Collections.Generic.List<cAdditiveBase> additive_list = defeceListTarget.status.TempStatus.GetAdditiveList();
            for (int j = 0; j < additive_list.Count; ++j)
            {
                mCore.AdditiveManager.Add(defeceListTarget, additive_list[j], battleSkill);
            }

            mCore.AdditiveManager.Run(cAdditiveManager.ECondition.SkillAfterAddTargetAdditive, mCommander, defeceListTarget, battleSkill, click_battle_target);

        }

        // SkillAfter effects and DeadCheck run before the Kill triggers, which again test only the
        // listed targets.
        mCore.AdditiveManager.Run(cAdditiveManager.ECondition.SkillAfter, mCommander, click_battle_target, battleSkill);
        DeadCheck();

        for (int i = 0; i < click_battle_target.TargetCount; ++i)
        {
            defeceListTarget = click_battle_target.GetTarget(i);
            if (defeceListTarget.IsDead == true)
            {
                mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Kill, mCommander, defeceListTarget);
            }
        }

        if (GlobalData.Instance.IsSimulateBattle == false)
        {
            // This restores the objects hidden before the attack, then hides the name, unlocks and
            // reapplies speed and removes the aim markers.
            View.ShowObject();

            View.BattleUI.HideSkillName(mCommander.IsEnemy);

            cBattleTimer.LockSpeed = false;
            cBattleTimer.SetSpeedOnly(cBattleTimer.Speed);

            View.RemoveAimEffect(click_battle_target.Targets);

            if (mCommander.IsDead == false)
            {
                if (GlobalData.Instance.IsSimulateBattle == false)
                {
                    View.AnimationManager.PlayWithActionType(cActionData.EActionType.Return);
                    yield return StartCoroutine(new cActionReturn(View, mCommander, click_battle_target, battleSkill).Run());
                }
            }
            else
            {
                if (GlobalData.Instance.IsSimulateBattle == false)
                {
                    View.AnimationManager.PlayWithActionType(cActionData.EActionType.Return);
                    yield return StartCoroutine(new cActionReturn(View, null, click_battle_target, battleSkill).Run());
                }
            }
        }
        else
        {
            mCore.UpdateHeroStatusForSimulate(new cActionReturn(View, mCommander, click_battle_target, battleSkill));
        }

        // The shared exit matches RunActive1, recording the result as Skill2.
        mCommander.SetFirstCommandState();

        mCommander.HeroAdditiveManager.RemoveTempAdditives();

        if (GlobalData.Instance.IsSimulateBattle == false)
        {
            View.AnimationManager.Init();
        }

        EnqueueSimulateData(cBattleSimulateData.AttackType.Skill2, click_battle_target);
        if (OnFinished != null)
            OnFinished();
    }

    /// <summary>
    /// Returns true only when every gate passes: CastCalc type, an enemy commander, existing skill
    /// data, ai_type_no 1, a positive cast_time, a non-zero hero cast_type and a successful roll.
    /// Gates before the roll leave CastProbability unchanged. A command queued as CastComplete
    /// fails the first gate, so it cannot start another cast.
    /// </summary>
    private bool IsCastSkill()
    {
        if (mCastType != ECastType.CastCalc)
            return false;

        if (!mCommander.IsEnemy)
            return false;

        DataFormSkill act_skill_data = GameData.Instance.mSkills.Get(mSkill.SkillNo);
        if (act_skill_data == null)
            return false;

        if (act_skill_data.ai_type_no != 1)// 通常攻撃
            return false;

        if (act_skill_data.cast_time <= 0)
            return false;

        if (mCommander.hero_data.cast_type == 0)
            return false;

        // A failed roll raises the chance for the next attempt, and a success resets it to the
        // base constant. For example, with a base of 20 and a step of 10, two failures give 40
        // before a success drops it back to 20.
        if (CastCondition() == false)
        {
            mCommander.CastProbability += cDataUtil.GetConstant("cast_probability_plus");
            return false;
        }

        mCommander.CastProbability = cDataUtil.GetConstant("cast_probability");

        return true;
    }

    private bool CastCondition()
    {
        // A roll between 0 and 100 is compared with CastProbability, so the probability acts as a
        // percentage that grows after each failed roll.
        return cBattleRandom.CommandRange(0, 100) < mCommander.CastProbability;
    }

    /// <summary>
    /// The hero's queued command is removed so it does not act during the cast. The coroutine then
    /// polls every frame until cast_time, in milliseconds, has passed on the battle timer, and
    /// finally queues a CastComplete command for the same skill. An interruption or the final-wave
    /// end stops it without queueing anything.
    /// </summary>
    private IEnumerator CastSkill()
    {
        // 戦闘指示を削除。
        mCore.BattleCommandManager.RemoveHeroCommand(mCommander);

        // 詠唱状態に。
        mCommander.SetState(cHeroInfo.EHeroState.Cast);
        mCommander.SetCastState(cHeroInfo.ECastState.None);

        // アイコン表示。
        cActor actor = cActorManager.Instance.GetActor(mCommander);
        // Without an actor, the icon and progress updates are skipped but the cast still runs.
        if (actor != null)
        {
            actor.Idle(true);
            actor.ShowCastUI(true);
        }

        DataFormSkill skill_form = GameData.Instance.mSkills.Get(mSkill.SkillNo);
        // The data's milliseconds are converted to seconds. For example, 2000 gives 2 s of battle
        // time.
        float cast_time = skill_form.cast_time * 0.001f;
        float start_time = cBattleTimer.ElapseTime;

        while (cBattleTimer.ElapseTime < start_time + cast_time)
        {
            // 詠唱状態、解除。割り込みを考慮。
            if (mCommander.State != cHeroInfo.EHeroState.Cast)
            {
                mCommander.SetCastState(cHeroInfo.ECastState.None);
                yield break;
            }

            // 最後のウェーブで倒したら。詠唱がされない。
            if (mCore.BattleState == cBattleCoreBase.EState.EndGame
                && GlobalData.Instance.WaveNo == GlobalData.Instance.MaxWave - 1)
            {
                // Unlike an interruption, this exit also puts the hero back into Normal state.
                mCommander.SetState(cHeroInfo.EHeroState.Normal);
                mCommander.SetCastState(cHeroInfo.ECastState.None);
                yield break;
            }

            // The progress ratio sets the cast level. For example, with a 2 s cast, 1.5 s elapsed
            // gives 0.75, which falls between 0.7 and 1.0 and so gives Level2.
            float cast_percent = (cBattleTimer.ElapseTime - start_time) / cast_time;
            if (actor != null)
                actor.UpdateCastUI(cast_percent);

            if (cast_percent < 0.7f)
            {
                mCommander.SetCastState(cHeroInfo.ECastState.Level1);
            }
            else if (cast_percent < 1.0f)
            {
                mCommander.SetCastState(cHeroInfo.ECastState.Level2);
            }
            else
            {
                mCommander.SetCastState(cHeroInfo.ECastState.Level3);
            }

            yield return 0;
        }

        // The loop exits once time is up, before Level3 may have been set, so it is set here
        // before queueing.
        mCommander.SetCastState(cHeroInfo.ECastState.Level3);

        // The new command starts with the default original-position wait and zero custom damage.
        // Its CastComplete type applies cast_power when it reaches RunActive2.
        mCore.BattleController.CommandManager.EnqueueExtraCommand(
            new cBattleCommandSkill(mCore, mCommander, mSkill, cBattleCommandSkill.ECastType.CastComplete));
    }
}
