/*
 * Shared core of the battle additive effects. cAdditiveFactory fills each one with table data, a
 * sender and a receiver, and this class does the visual bookkeeping around it. Add shows the add
 * effect, text, shader and icons when an effect is applied. The public Run(condition, ...) is the
 * entry for each trigger: it filters by Condition, rolls Rate and calls the subclass Run. For
 * use-limited effects it then spends Turn and sets IsRemove when Turn runs out. Remove undoes the
 * visuals and fires RemoveCallback, while Clear drops only the effect, shader and rank icon.
 */
using System;
using UnityEngine;

/// <summary>
/// Subclasses either override Add and Remove to change stats, or implement the protected Run for
/// one trigger. The shown subclasses call the base methods first so the visuals stay in step. The
/// group base classes turn the params array into typed arguments.
/// </summary>
public abstract class cAdditiveBase
{
    /// <summary>
    /// Additive type number from the additive table; the factory also uses it to choose the class
    /// named cAdditive plus this number.
    /// </summary>
    public int AdditiveNo { get; set; }
    /// <summary>
    /// Read through AdditiveInfoForm, so it throws until the factory has set that form.
    /// </summary>
    public int AdditiveInfoNo { get { return AdditiveInfoForm.additive_info_no; } }
    public cAdditiveBase.EType Type { get; set; }
    /// <summary>
    /// The trigger this effect answers to; the public Run ignores any call whose condition differs.
    /// </summary>
    public cAdditiveManager.ECondition Condition { get; set; }
    /// <summary>
    /// TurnLimit marks IsRun on the first matching call, and UseTurnLimit makes each success spend
    /// one Turn.
    /// </summary>
    public cAdditiveManager.ECategory Category { get; set; }
    public int Chance { get; set; }
    /// <summary>
    /// Percent chance compared against a roll from 0 to 100 in Run; a higher value succeeds more
    /// often.
    /// </summary>
    public int Rate { get; set; }
    /// <summary>
    /// Effect strength. The shown subclasses treat it as a percent and scale it by 0.01, so 25
    /// means 0.25.
    /// </summary>
    public int Value { get; set; }
    /// <summary>
    /// Remaining uses for UseTurnLimit effects; Run lowers it on each success and flags IsRemove at
    /// 0 or below.
    /// </summary>
    public int Turn { get; set; }
    /// <summary>
    /// Bit flags: bit 0 shows text when the effect is added and bit 1 shows text when it runs. So 3
    /// shows both and 2 shows text only on run.
    /// </summary>
    public int Show { get; set; }

    public DataFormAdditive AdditiveForm;
    public DataFormAdditiveInfo AdditiveInfoForm;

    private cAdditiveManager.ECondition cond;

    public cHeroInfo AdditiveSender { get; set; }
    /// <summary>
    /// The hero the effect sits on. Controller, View and every actor lookup here go through it, so
    /// it must be set before Add.
    /// </summary>
    public cHeroInfo AdditiveReceiver { get; set; }

    public bool IsActive { get; set; }
    /// <summary>
    /// Defaults to true; subclasses that remove other effects clear it in Add.
    /// </summary>
    public bool IsAdd = true;
    /// <summary>
    /// Run only sets this flag and does not remove the effect itself.
    /// </summary>
    public bool IsRemove;
    public bool IgnoreAdditive;
    /// <summary>
    /// Set from the factory's mission argument.
    /// </summary>
    public bool IsTempAdditive;
    /// <summary>
    /// Set on the first matching Run of a TurnLimit effect and never reset in this class.
    /// </summary>
    public bool IsRun;

    /// <summary>
    /// Level the factory uses to look up upgraded chance, rate, value and turn.
    /// </summary>
    public int AdditiveLevel { get; set; }
    public int HudType { get { return AdditiveInfoForm.show_color; } }
    public string AddEffect { get { return AdditiveInfoForm.add_effect; } }
    public string AddEffectBone { get { return AdditiveInfoForm.add_effect_bone_name; } }
    public string RunEffect { get { return AdditiveInfoForm.run_effect; } }
    public string RunEffectBone { get { return AdditiveInfoForm.run_effect_bone_name; } }
    public int ShaderSetNo { get { return AdditiveInfoForm.shader_set_no; } }

    /// <summary>
    /// Reaches the controller through the receiver's Core, so a null receiver throws here.
    /// </summary>
    public cBattleController Controller
    {
        get
        {
            return AdditiveReceiver.Core.BattleController;
        }
    }

    public cBattleView View
    {
        get
        {
            return Controller.View;
        }
    }

    public delegate void AdditiveEventDelegate();

    /// <summary>
    /// Invoked at the end of Remove, including in the balance test core where the visuals are
    /// skipped.
    /// </summary>
    public cAdditiveBase.AdditiveEventDelegate RemoveCallback;

    public enum EType
    {
        None,
        Buff,
        DeBuff
    }

    /// <summary>
    /// Trigger-specific work, done only after the Condition match and the Rate roll. Returning true
    /// counts as a success, which spends turns and plays the run visuals.
    /// </summary>
    protected abstract bool Run(params object[] param);

    /// <summary>
    /// Presentation only: nothing here runs in the BalaceTest core or in a simulated battle. Stat
    /// changes that subclass overrides make after base.Add still apply in those modes.
    /// </summary>
    public virtual void Add(params object[] param)
    {
        if ((GlobalData.Instance.CoreType != ECoreType.BalaceTest) && (GlobalData.Instance.IsSimulateBattle == false))
        {
            cActor actor = null;

            // エフェクト追加
            if (AddEffect != "0")
            {
                // Looked up only when an add effect is set, and kept for reuse by the shader step
                // below.
                actor = cActorManager.Instance.GetActor(AdditiveReceiver);
                if (actor != null)
                {
                    actor.AddEffect(this);
                }
            }

            // 追加テキスト表示
            if ((Show & 1) == 1 && cBattleView.ViewInstance != null)
            {
                cBattleView.ViewInstance.ShowAdditiveAddText(AdditiveReceiver, this);
            }

            // シェーダー変更
            if (actor == null)
            {
                // Looked up again only if the effect branch was skipped or found no actor.
                actor = cActorManager.Instance.GetActor(AdditiveReceiver);
            }
            if (ShaderSetNo > 0 && actor != null)
            {
                // Pushed here and popped in Remove and Clear, so pushes and pops stay paired per
                // effect.
                actor.PushShaderSetNo(ShaderSetNo);
            }

            // ランク表示追加
            AddRemainIcon();

            // 追加効果
            AddAddtiveIcon(actor);
        }
    }


    /// <summary>
    /// 追加効果を表示する
    /// </summary>
    /// <param name="actor"></param>
	void AddAddtiveIcon(cActor actor)
    {
        // Needs the actor, its hero and team, plus the battle UI; if any of them is missing, the
        // icon is skipped without error.
        if(actor == null || actor.HeroInfo == null || actor.HeroInfo.Team == null)
        {
            return;
        }

        if(View == null || View.BattleUI == null)
        {
            return;
        }

		// Looks the info record up again by its own number and treats an icon name of "0" as no
		// icon.
		DataFormAdditiveInfo add_info = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.additive_info_no);
		if (add_info.addtive_icon != "0")
		{
			// Enemy icons go to the raid boss panel when that panel is shown and has icon slots;
			// otherwise they go to the actor's own UI.
			if( actor.HeroInfo.Team.IsUserTeam == false &&
				View.BattleUI.RaidBossInfo != null &&
				View.BattleUI.RaidBossInfo.gameObject.activeSelf &&
				View.BattleUI.RaidBossInfo.BossAdditiveIcons.Length > 0)
			{
				View.BattleUI.RaidBossInfo.AddAdditiveIcons(add_info.addtive_icon);
            }
            else if (actor.ActorUI != null)
			{
				actor.ActorUI.AddAddtiveIcon(add_info.addtive_icon);
            }
		}
    }

    /// <summary>
    /// 追加効果を消す
    /// </summary>
    /// <param name="actor"></param>
    void RemoveAddtiveIcon(cActor actor)
    {
        // Uses the same checks and the same panel choice as AddAddtiveIcon.
        if (actor == null || actor.HeroInfo == null || actor.HeroInfo.Team == null)
        {
            return;
        }

        if (View == null || View.BattleUI == null)
        {
            return;
        }

		DataFormAdditiveInfo add_info = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.additive_info_no);
		if (add_info.addtive_icon != "0")
		{
			if(actor.HeroInfo.Team.IsUserTeam == false &&
				View.BattleUI.RaidBossInfo != null &&
				View.BattleUI.RaidBossInfo.gameObject.activeSelf &&
				View.BattleUI.RaidBossInfo.BossAdditiveIcons.Length > 0)
			{
				View.BattleUI.RaidBossInfo.RemoveAdditiveIcons(add_info.addtive_icon);
            }
            else if (actor.ActorUI != null)
			{
				actor.ActorUI.RemoveAddtiveIcon(add_info.addtive_icon);
            }
		}
	}

    /// <summary>
    /// Entry point for a trigger. A call with another condition does nothing at all, not even an
    /// icon update.
    /// </summary>
    public void Run(cAdditiveManager.ECondition condition, params object[] param)
    {
        if (Condition == condition)
        {
            if (Category == cAdditiveManager.ECategory.TurnLimit && IsRun == false)
            {
                IsRun = true;
            }

            bool isSuccess = false;
            // cAdditive228 skips the Rate roll and always reaches its own Run.
            if (this is cAdditive228)
            {
                isSuccess = Run(param);
            }
            else
            {
                // Succeeds when the roll is no greater than Rate. For example, Rate 30 with a roll
                // of 42 skips the subclass Run, though the rank icon still updates.
                bool isRate = Rate >= cBattleRandom.AdditiveRange(this, 0, 100);

                if (isRate)
                {
                    isSuccess = Run(param);
                }
            }

            if (isSuccess)
            {
                // Only use-limited effects spend Turn; other categories leave it untouched here.
                if (Category == cAdditiveManager.ECategory.UseTurnLimit)
                {
                    // 発動に成功した場合
                    if (Condition == cAdditiveManager.ECondition.Damaged)
                    {
                        cBattleTarget bt = cBattleTarget.Instance;
                        // Without a battle target or a main target, each successful Damaged
                        // trigger spends a use.
                        if (bt == null || bt.MainTarget == null)
                        {
                            Turn--;
                        }
                        else
                        {
                            // マルチターゲットの場合、被弾回数が攻撃回数に達すると追加効果の回数が減る
                            if (bt.MainTarget.status.TempStatus.DamageCount == cHeroInfo.AttackCount)
                            {
                                Turn--;
                            }
                        }
                    }
                    else
                    {
                        Turn--;
                    }

                    // 追加効果解除
                    if (Turn <= 0)
                    {
                        // For example, Turn 2 is flagged after its second counted success, and a
                        // Turn already at 0 or less is flagged on the first.
                        IsRemove = true;
                    }
                }

                // エフェクト追加
                if (GlobalData.Instance.IsSimulateBattle == false)
                {
                    // Run visuals are skipped in simulated battles and in the BalaceTest core, as
                    // in Add.
                    if (GlobalData.Instance.CoreType != ECoreType.BalaceTest)
                    {
                        if (RunEffect != "0")
                        {
                            cActor actor = cActorManager.Instance.GetActor(AdditiveReceiver);
                            if (actor != null)
                            {
                                actor.RunEffect(this);
                            }
                        }

                        // 追加テキスト表示
                        if ((Show >> 1 & 1) == 1 && cBattleView.ViewInstance != null)
                        {
                            // Checks bit 1 of Show, so Show 2 or 3 displays text on each success
                            // while Show 1 does so only on Add.
                            cBattleView.ViewInstance.ShowAdditiveAddText(AdditiveReceiver, this);
                        }
                    }
                }
            }

            // ランク表示
            UpdateRemainIcon();
        }
    }

    /// <summary>
    /// Path used for debuff clearing; by default it is the same as Remove, so subclasses can
    /// override it separately.
    /// </summary>
    public virtual void RemoveDebuffClear()
    {
		Remove();
    }

    /// <summary>
    /// 追加効果の効果を解除する.
    /// </summary>
    public virtual void Remove()
    {
        // The visuals are undone only outside the BalaceTest core, but RemoveCallback below runs
        // in every core.
        if (GlobalData.Instance.CoreType != ECoreType.BalaceTest)
        {
            cActor actor = null;
			// エフェクト削除.(別の同じエフェクトを持っている場合は削除をしない)
            if (AdditiveReceiver.HeroAdditiveManager.GetAdditivesWithInfoNo(AdditiveInfoNo).Count <= 1)
            {
                actor = cActorManager.Instance.GetActor(AdditiveReceiver);
                if (actor != null)
                {
                    actor.RemoveEffect(this);
                }
            }

            // シェーダー変更
            if (ShaderSetNo > 0 && (actor == null))
            {
                actor = cActorManager.Instance.GetActor(AdditiveReceiver);
            }
            if (ShaderSetNo > 0 && actor != null)
            {
                actor.PopShaderSetNo(ShaderSetNo);
            }

            // ランク表示追加
            RemoveRemainIcon();

            if (actor == null)
            {
                actor = cActorManager.Instance.GetActor(AdditiveReceiver);
            }
            // The additive icon is removed only outside simulated battles, matching the condition
            // under which Add showed it.
            if (!GlobalData.Instance.IsSimulateBattle) {
                RemoveAddtiveIcon(actor);
            }
        }

        if (RemoveCallback != null)
        {
            RemoveCallback();
        }
    }

    /// <summary>
    /// Undoes the effect, shader and rank icon like Remove does, but leaves the additive icon and
    /// does not call RemoveCallback.
    /// </summary>
    public void Clear()
    {
        if (GlobalData.Instance.CoreType != ECoreType.BalaceTest)
        {
            cActor actor = null;
            if (AdditiveReceiver.HeroAdditiveManager.GetAdditivesWithInfoNo(AdditiveInfoNo).Count <= 1)
            {
                actor = cActorManager.Instance.GetActor(AdditiveReceiver);
                if (actor != null)
                {
                    actor.RemoveEffect(this);
                }
            }

            // シェーダー変更
            if (ShaderSetNo > 0 && (actor == null))
            {
                actor = cActorManager.Instance.GetActor(AdditiveReceiver);
            }
            if (ShaderSetNo > 0 && actor != null)
            {
                actor.PopShaderSetNo(ShaderSetNo);
            }

            // ランク表示追加
            RemoveRemainIcon();
        }
    }

    /// <summary>
    /// Default keeps the critical flag unchanged.
    /// </summary>
    public virtual bool ModifyCri(cHeroInfo target, bool cri)
    {
        return cri;
    }

    /// <summary>
    /// The default contributes 0 damage change.
    /// </summary>
    public virtual int ModifyDamage(cHeroInfo target, cHeroInfo attacker, int dmg, bool isAttacker)
    {

        return 0;
    }

    public bool GetSkillDamage(cHeroInfo target, cBattleSkill skill, ref int dmg)
    {
        return false;
    }

    /// <summary>
    /// Decides whether an attack knocks this effect off. It never does on an evaded attack or when
    /// attack_remove_rate is 0; otherwise it is true when the roll is below the rate, so rate 25
    /// with roll 10 gives true.
    /// </summary>
    public bool AttackRemoveCheck(bool isEva, bool isCri)
    {
        if (isEva)
        {
            return false;
        }

        if (AdditiveForm.attack_remove_rate == 0)
        {
            return false;
        }

        int rnd = cBattleRandom.RemoveAdditiveRange(this, 0, 100);
        return (rnd < AdditiveForm.attack_remove_rate);
    }

    /// <summary>
    /// Rank icons exist only for info records with show_balloon 1. Add, Run, Remove and Clear reach
    /// them through these three helpers.
    /// </summary>
    void AddRemainIcon()
    {
        if (AdditiveInfoForm.show_balloon != 1)
            return;

        // Actorを取得
        cActor actor = cActorManager.Instance.GetActor(AdditiveReceiver);
        if (actor == null)
        {
            return;
        }

        actor.AddAdditiveRemainIcon(this);
    }

    void UpdateRemainIcon()
    {
        if (AdditiveInfoForm.show_balloon != 1)
            return;

        // Actorを取得
        cActor actor = cActorManager.Instance.GetActor(AdditiveReceiver);
        if (actor == null)
        {
            return;
        }

        actor.UpdateAdditiveRemainIcon(this);
    }

    void RemoveRemainIcon()
    {
        if (AdditiveInfoForm.show_balloon != 1)
            return;

        // Actorを取得
        cActor actor = cActorManager.Instance.GetActor(AdditiveReceiver);
        if (actor == null)
        {
            return;
        }

        actor.RemoveAdditiveRemainIcon(this);
    }

    /// <summary>
    /// 対象のHeroがオブジェかどうか.
    /// </summary>
    /// <param name="hero"></param>
    /// <returns></returns>
    protected bool IsObjectType(cHeroInfo hero)
    {
        // A null hero counts as not an object.
        if (hero == null)
        {
            return false;
        }
        return (hero.TribeType == cBattleType.ETribeType.Object);
    }
}
