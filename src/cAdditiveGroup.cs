/*
 * Typed trigger bases for additives. cAdditiveBase.Run passes one params array per trigger, and
 * each class here casts its items in a fixed order. It returns false when the hero involved
 * belongs to the Object tribe, and otherwise hands typed arguments to a lowercase run that
 * subclasses implement. That result becomes the success flag that spends turns and plays the run
 * visuals. Callers must pass items in exactly the order and types each Run reads: a wrong type
 * throws InvalidCastException and a short array throws IndexOutOfRangeException.
 */
using System.Collections.Generic;

// 行動開始前
public abstract class cAdditiveActionBefore : cAdditiveBase
{
    /// <summary>
    /// Expects (commander, skill); an Object-tribe commander never triggers the effect.
    /// </summary>
    protected override bool Run(params object[] param)
    {
        cHeroInfo commander = (cHeroInfo)param[0];
        cBattleSkill skill = (cBattleSkill)param[1];

        if( IsObjectType(commander)) {
            return false;
        }

        return this.run(commander, skill);
    }

    protected abstract bool run(cHeroInfo commander, cBattleSkill skill);
}

// 攻撃終了後
public abstract class cAdditiveAttackAfter : cAdditiveBase
{
    /// <summary>
    /// Expects (attacker, target, skill); an object on either side blocks the trigger.
    /// </summary>
    protected override bool Run(params object[] param)
    {
        cHeroInfo attacker = (cHeroInfo)param[0];
        cHeroInfo target = (cHeroInfo)param[1];
        cBattleSkill skill = (cBattleSkill)param[2];

        if( IsObjectType(attacker) || IsObjectType(target)) {
            return false;
        }

        return this.run(attacker, target, skill);
    }

    protected abstract bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill);
}

// 敵味方攻撃時
public abstract class cAdditiveCritical : cAdditiveBase
{
    /// <summary>
    /// Expects (attacker, target). Besides the object check, it returns false before run when the
    /// target evades the attacker.
    /// </summary>
    protected override bool Run(params object[] param)
    {
        cHeroInfo attacker = (cHeroInfo)param[0];
        cHeroInfo target = (cHeroInfo)param[1];

        if( IsObjectType(attacker) || IsObjectType(target)) {
            return false;
        }

        // 命中チェック
        if (target.status.TempStatus.IsEva(attacker))
        {
            return false;
        }

        return this.run(attacker, target);
    }

    protected abstract bool run(cHeroInfo attacker, cHeroInfo target);
}

// 敵味方ダメージ計算後
public abstract class cAdditiveDamageCalcAfter : cAdditiveBase
{
    /// <summary>
    /// Expects (attacker, target, skill), the same shape as the before-calculation base.
    /// </summary>
    protected override bool Run(params object[] param)
    {
        cHeroInfo attacker = (cHeroInfo)param[0];
        cHeroInfo target = (cHeroInfo)param[1];
        cBattleSkill skill = (cBattleSkill)param[2];

        if( IsObjectType(attacker) || IsObjectType(target)) {
            return false;
        }

        return this.run(attacker, target, skill);
    }

    protected abstract bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill);
}

// 敵味方ダメージ計算前
public abstract class cAdditiveDamageCalcBefore : cAdditiveBase
{
    /// <summary>
    /// Expects (attacker, target, skill) before damage is worked out.
    /// </summary>
    protected override bool Run(params object[] param)
    {
        cHeroInfo attacker = (cHeroInfo)param[0];
        cHeroInfo target = (cHeroInfo)param[1];
        cBattleSkill skill = (cBattleSkill)param[2];

        if( IsObjectType(attacker) || IsObjectType(target)) {
            return false;
        }

        return this.run(attacker, target, skill);
    }

    protected abstract bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill);
}


// 味方被ダメージ後
public abstract class cAdditiveDamaged : cAdditiveBase
{
    protected override bool Run(params object[] param)
    {
        cHeroInfo attacker = (cHeroInfo)param[0];
        cHeroInfo target = (cHeroInfo)param[1];
        cBattleSkill skill = (cBattleSkill)param[2];
        // The damage must arrive boxed as a long; a boxed int throws InvalidCastException on this
        // unboxing.
        long dmg = (long)param[3];

        if( IsObjectType(attacker) || IsObjectType(target)) {
            return false;
        }

        return this.run(attacker, target, skill, dmg);
    }

    protected abstract bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill, long damage);
}


// 敵味方 死亡時
public abstract class cAdditiveDead : cAdditiveBase
{
    protected override bool Run(params object[] param)
    {
        cHeroInfo attacker = (cHeroInfo)param[0];
        cHeroInfo target = (cHeroInfo)param[1];
        // Must arrive as a boxed int; it is passed on unchanged as dead_index.
        int dead_index = (int)param[2];

        if( IsObjectType(attacker) || IsObjectType(target)) {
            return false;
        }


        return this.run(attacker, target, dead_index);
    }

    protected abstract bool run(cHeroInfo attacker, cHeroInfo target, int dead_index);
}

// 味方死亡前
public abstract class cAdditiveDeadBefore : cAdditiveBase
{
    protected override bool Run(params object[] param)
    {
        // Expects only the hero that is about to die.
        cHeroInfo dead_hero = (cHeroInfo)param[0];

        if( IsObjectType(dead_hero)) {
            return false;
        }

        return this.run(dead_hero);
    }

    protected abstract bool run(cHeroInfo dead_hero);
}

// 味方に追加効果が付与された時
public abstract class cAdditiveAdditiveAdd : cAdditiveBase
{
    protected override bool Run(params object[] param)
    {
        cHeroInfo hero = (cHeroInfo)param[0];
        // Expects (hero, additive), where the second item is an additive object rather than a
        // number.
        cAdditiveBase additive = (cAdditiveBase)param[1];

        if( IsObjectType(hero)) {
            return false;
        }

        return this.run(hero, additive);
    }

    protected abstract bool run(cHeroInfo hero, cAdditiveBase additive);
}

// 敵味方防御補正
public abstract class cAdditiveDefenceCalc : cAdditiveBase
{
    /// <summary>
    /// Expects (attacker, target, skill) for the defence adjustment step.
    /// </summary>
    protected override bool Run(params object[] param)
    {
        cHeroInfo attacker = (cHeroInfo)param[0];
        cHeroInfo target = (cHeroInfo)param[1];
        cBattleSkill skill = (cBattleSkill)param[2];

        if( IsObjectType(attacker) || IsObjectType(target)) {
            return false;
        }


        return this.run(attacker, target, skill);
    }

    protected abstract bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill);
}


// 敵味方回避
public abstract class cAdditiveEvasion : cAdditiveBase
{
    /// <summary>
    /// Expects (attacker, target); unlike cAdditiveCritical, it does no evasion check of its own.
    /// </summary>
    protected override bool Run(params object[] param)
    {
        cHeroInfo attacker = (cHeroInfo)param[0];
        cHeroInfo target = (cHeroInfo)param[1];

        if( IsObjectType(attacker) || IsObjectType(target)) {
            return false;
        }

        return this.run(attacker, target);
    }

    protected abstract bool run(cHeroInfo attacker, cHeroInfo target);
}

// 敵味方 HP変動
public abstract class cAdditiveHpChange : cAdditiveBase
{
    protected override bool Run(params object[] param)
    {
        // Expects only the hero whose HP changed.
        cHeroInfo target = (cHeroInfo)param[0];

        if( IsObjectType(target)) {
            return false;
        }

        return this.run(target);
    }

    protected abstract bool run(cHeroInfo target);
}


/// <summary>
/// Kill trigger base: expects (attacker, target) and skips objects on either side.
/// </summary>
public abstract class cAdditiveKill : cAdditiveBase
{
    protected override bool Run(params object[] param)
    {
        cHeroInfo attacker = (cHeroInfo)param[0];
        cHeroInfo target = (cHeroInfo)param[1];

        if( IsObjectType(attacker) || IsObjectType(target)) {
            return false;
        }


        return this.run(attacker, target);
    }

    protected abstract bool run(cHeroInfo attacker, cHeroInfo target);
}

/// <summary>
/// Has no run hook: success only means param[0] is the receiver. Subclasses such as cAdditive1 and
/// cAdditive11 do their work in Add and Remove instead.
/// </summary>
public abstract class cAdditiveNone : cAdditiveBase
{
    protected override bool Run(params object[] param)
    {
        cHeroInfo hero = (cHeroInfo)param[0];

        if( IsObjectType(hero)) {
            return false;
        }

        return (hero == AdditiveReceiver);
    }
}

// 通常攻撃の初撃終了後発動する効果
public abstract class cAdditiveNormalFirstAttackAfter : cAdditiveBase
{
    /// <summary>
    /// Expects (attacker, cBattleTarget); only the attacker is object-checked, not the target list.
    /// </summary>
    protected override bool Run(params object[] param)
    {
        cHeroInfo attacker = (cHeroInfo)param[0];
        cBattleTarget target = (cBattleTarget)param[1];

        if( IsObjectType(attacker)) {
            return false;
        }


        return this.run(attacker, target);
    }

    protected abstract bool run(cHeroInfo attacker, cBattleTarget target);
}

/// <summary>
/// Revive trigger base that expects only the revived hero.
/// </summary>
public abstract class cAdditiveRevive : cAdditiveBase
{
    protected override bool Run(params object[] param)
    {
        cHeroInfo revive_hero = (cHeroInfo)param[0];

        if( IsObjectType(revive_hero)) {
            return false;
        }


        return this.run(revive_hero);
    }

    protected abstract bool run(cHeroInfo revive_hero);
}

// スキル終了後
public abstract class cAdditiveSkillAfter : cAdditiveBase
{
    protected override bool Run(params object[] param)
    {
        cHeroInfo attacker = (cHeroInfo)param[0];
        // Targets come as a cBattleTarget here, unlike the List<cHeroInfo> that
        // cAdditiveTargettingBefore receives.
        cBattleTarget heroList = (cBattleTarget)param[1];
        cBattleSkill skill = (cBattleSkill)param[2];

        if( IsObjectType(attacker)) {
            return false;
        }

        return this.run(attacker, heroList, skill);
    }

    protected abstract bool run(cHeroInfo attacker, cBattleTarget heroList, cBattleSkill skill);
}

// スキル終了後（追加効果付与）
public abstract class cAdditiveSkillAfterAddTargetAdditive : cAdditiveBase
{
    protected override bool Run(params object[] param)
    {
        cHeroInfo attacker = (cHeroInfo)param[0];
        cHeroInfo target = (cHeroInfo)param[1];
        cBattleSkill skill = (cBattleSkill)param[2];
        // The fourth item carries the whole battle target alongside the single target hero.
        cBattleTarget battle_target = (cBattleTarget)param[3];

        if( IsObjectType(attacker) || IsObjectType(target)) {
            return false;
        }

        return this.run(attacker, target, skill, battle_target);
    }

    protected abstract bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill, cBattleTarget battle_target);
}


/// <summary>
/// Stage start base: ignores params and does no object check.
/// </summary>
public abstract class cAdditiveStageStart : cAdditiveBase
{
    protected override bool Run(params object[] param)
    {
        return this.run();
    }

    protected abstract bool run();
}

/// <summary>
/// Expects (attacker, cBattleTarget, skill) once targeting is done.
/// </summary>
public abstract class cAdditiveTargettingAfter : cAdditiveBase
{
    protected override bool Run(params object[] param)
    {
        cHeroInfo attacker = (cHeroInfo)param[0];
        cBattleTarget heroList = (cBattleTarget)param[1];
        cBattleSkill skill = (cBattleSkill)param[2];

        if( IsObjectType(attacker)) {
            return false;
        }


        return this.run(attacker, heroList, skill);
    }

    protected abstract bool run(cHeroInfo attacker, cBattleTarget heroList, cBattleSkill skill);
}

public abstract class cAdditiveTargettingBefore : cAdditiveBase
{
    protected override bool Run(params object[] param)
    {
        cHeroInfo attacker = (cHeroInfo)param[0];
        // Before targeting, the candidates are a plain List<cHeroInfo>, which run receives as is.
        List<cHeroInfo> heroList = (List<cHeroInfo>)param[1];
        cBattleSkill skill = (cBattleSkill)param[2];

        if( IsObjectType(attacker)) {
            return false;
        }

        return this.run(attacker, heroList, skill);
    }

    protected abstract bool run(cHeroInfo attacker, List<cHeroInfo> heroList, cBattleSkill skill);
}


/// <summary>
/// Fires run once every Tick counted calls, with the hero passed as commander.
/// </summary>
public abstract class cAdditiveTimeLeft : cAdditiveBase
{
    /// <summary>
    /// Counts calls since the last firing; only calls that pass the Condition and Rate checks in
    /// cAdditiveBase.Run reach this counter.
    /// </summary>
    protected int Now;

    protected int Tick
    {
        get {
            // Period read from the info record's type_balloon.
            return AdditiveInfoForm.type_balloon;
        }
    }

    protected override bool Run(params object[] param)
    {
        cHeroInfo commander = (cHeroInfo)param[0];
        int tickCount = 1;
        Now += tickCount;
        // With Tick 3, run fires on the 3rd, 6th and 9th counted call, and subtracting Tick keeps
        // any remainder. A Tick of 0 or less fires on every call.
        if (Now >= Tick)
        {
            Now -= Tick;
            return this.run(commander);
        }
        return false;
    }

    protected abstract bool run(cHeroInfo commander);
}


/// <summary>
/// Wave start base: like the stage start base, it ignores params and does no object check.
/// </summary>
public abstract class cAdditiveWaveStart : cAdditiveBase
{
    protected override bool Run(params object[] param)
    {
        return this.run();
    }

    protected abstract bool run();
}
