/*
 * Swaps a hero into battle, either by tagging out the first hero in mHeroList or, when that list
 * is empty, by summoning one into a slot. Change picks the path. Tag and Summon reset the incoming
 * hero's gauges, place it on the team and make its actor visible. IsUseAttack then decides whether
 * the hero strikes at once through UseAttack or walks in through InHero while the coroutine waits
 * for it to arrive. Afterwards the hero box UI and mCore.Helper are refreshed when a box is found,
 * and mOutHero records the hero that left, or null after a summon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class cBattleCommandHeroChangeBase : cBattleCommandUserCommandBase
{
    /// <summary>
    /// Tag sets this to the first entry of mHeroList, even when no incoming hero exists. Summon
    /// clears it to null.
    /// </summary>
    protected cHeroInfo mOutHero;

    public abstract bool IsUserHeroOut();
    protected abstract bool IsUseAttack();
    protected abstract cHeroInfo GetInHero();

    public cBattleCommandHeroChangeBase(cBattleCoreBase core, cCommandDataBase data
        )
        : base(core, data)
    {
    }

    /// <summary>
    /// Resolves the team from Data, using the user team when Data is null, and returns its empty
    /// slot index. IsSwitch treats a negative result as needing a switch.
    /// </summary>
    public int GetEmptyPositionIndex()
    {
        cTeamInfo team = (Data == null) ? mCore.UserTeam : (Data.is_user_team ? mCore.UserTeam : mCore.EnemyTeam);
        return team.GetEmptyPositionIndex;
    }

    protected IEnumerator Change()
    {

        // Any queued hero in mHeroList means a one-for-one tag. Otherwise the incoming hero is
        // summoned into a slot.
        if (mHeroList.Count > 0)
        {
            yield return StartCoroutine(Tag());
        }
        else
        {
            int empty_index = GetEmptyPositionIndex();
            cHeroInfo in_hero = GetInHero();

                      
            // For a non-friend incoming hero, the target slot is replaced by the slot of a friend
            // hero on its team. With several friends the last one in the list wins, so friends at
            // indexes 2 and then 5 give 5.
            if (in_hero != null && in_hero.IsFriend == false)
            {
                List<cHeroInfo> hero_list = in_hero.Team.GetHeroList();
                for (int i = 0; i < hero_list.Count; i++)
                {
                    if (hero_list[i].IsFriend)
                    {
                        empty_index = LocalDefine.GetHeroPositionIndex(hero_list[i].position.x, hero_list[i].position.y);
                    }
                }
            }

            yield return StartCoroutine(Summon(empty_index));
        }

    }

    protected bool IsSwitch()
    {
        int empty_index = GetEmptyPositionIndex();
        return empty_index < 0;
    }

    /// <summary>
    /// Zeroes the AP, SP and BP gauges, cancels any pending skill and removes queued commands, so
    /// no state carries over when a hero enters or leaves.
    /// </summary>
    private void InitHeroStatus(cHeroInfo hero)
    {
        hero.status.AP = 0;
        hero.status.SP = 0;
        hero.status.BP = 0;
        hero.CancelSkill(false);
        mCore.BattleCommandManager.RemoveHeroCommand(hero);
    }

    protected IEnumerator Tag()
    {
        if (mHeroList.Count <= 0)
            yield break;

        // Unlike GetEmptyPositionIndex, a null Data resolves to the enemy team here.
        cTeamInfo team = (Data == null) ? mCore.EnemyTeam : (Data.is_user_team ? mCore.UserTeam : mCore.EnemyTeam);

        cHeroInfo in_hero = GetInHero();
        cHeroInfo out_hero = mHeroList[0];
        // This is stored before the null check below, so mOutHero is set even when the tag is
        // abandoned.
        mOutHero = out_hero;

        if (in_hero == null)
        {
            yield break;
        }


        InitHeroStatus(out_hero);
        InitHeroStatus(in_hero);

        // The incoming hero takes over the leaving hero's grid coordinates before SetHero, so the
        // team registers it in the vacated slot.
        in_hero.position.x = out_hero.position.x;
        in_hero.position.y = out_hero.position.y;

        team.SetHero(in_hero, in_hero.IsLeader);

        cActor out_actor = cActorManager.Instance.GetActor(out_hero);
        cActor in_actor = cActorManager.Instance.GetActor(in_hero);
        in_actor.SetAlpha(1, 0);

        // In this branch InHero is never called, so the incoming actor is not walked to its slot
        // before the attack runs.
        if (IsUseAttack())
        {
            OutHero(team, out_hero, out_actor);

            UpdateTagUI(out_hero, in_hero);
            yield return StartCoroutine(UseAttack(team, in_hero, in_actor));
        }
        else
        {
            OutHero(team, out_hero, out_actor);
            Vector3 in_pos = InHero(team, in_hero, in_actor);
            // Polls once per frame until the actor is within 0.1 units of its target. The UI is
            // updated only after it arrives.
            while (in_actor.IsContainPosition(in_pos, 0.1f) == false)
            {
                yield return 0;
            }
            in_actor.Idle(true);
            in_actor.SetBaseLookAt();

            UpdateTagUI(out_hero, in_hero);
        }

        // The leaving actor is hidden and idled in both branches, including when it is dead and
        // never moved.
        out_actor.SetAlpha(0, 0);
        out_actor.Idle(true);
    }

    private IEnumerator Summon(int empty_index)
    {
        cHeroInfo in_hero = GetInHero();

        if (in_hero == null)
        {
            yield break;
        }


        cTeamInfo team = (Data == null) ? mCore.EnemyTeam : (Data.is_user_team ? mCore.UserTeam : mCore.EnemyTeam);

        Point2D hero_pos = LocalDefine.GetHeroPositionByIndex(empty_index);
        // This may be null when the slot is empty. UpdateSummonUI then adds a new hero box instead
        // of reusing one.
        cHeroInfo previous_hero = team.GetHero(hero_pos.x, hero_pos.y);
        mOutHero = null;

        in_hero.position = hero_pos;

        InitHeroStatus(in_hero);


        team.SetHero(in_hero, in_hero.IsLeader);

        cActor in_actor = cActorManager.Instance.GetActor(in_hero);
        in_actor.SetAlpha(1, 0);

        if (IsUseAttack())
        {
            UpdateSummonUI(previous_hero, in_hero);
            yield return StartCoroutine(UseAttack(team, in_hero, in_actor));
        }
        else
        {
            Vector3 in_pos = InHero(team, in_hero, in_actor);
            while (in_actor.IsContainPosition(in_pos, 0.1f) == false)
            {
                yield return 0;
            }
            in_actor.Idle(true);

            in_actor.SetBaseLookAt();

            UpdateSummonUI(previous_hero, in_hero);
        }
    }

    private void OutHero(cTeamInfo team, cHeroInfo out_hero, cActor out_actor)
    {
        // A dead hero keeps its debuffs and does not walk off.
        if (out_hero.IsDead)
            return;

        List<cAdditiveBase> list = out_hero.HeroAdditiveManager.GetDebuffAdditiveList();

        for (int i = 0; i < list.Count; ++i)
        {
            out_hero.HeroAdditiveManager.Remove(list[i], false);
        }

        // The exit target is ally grid cell (1,2), shifted 10 units along negative z.
        // FinishLordCommandData runs only when the move completes.
        Vector3 center_pos = View.BattlePosition.GetAllyPosition(1, 2, team.FormationType);
        center_pos.z -= 10;
        out_actor.LookAt(center_pos);

        float speed = cDataUtil.GetConstant("battle_move_speed");
        cGameObjectLinearMoveUpdater.Instance.Add(new cGameObjectLinearMoveUpdater.cDataSpeed(
            out_actor.transform, center_pos
            , speed, false, () =>
            {
                out_hero.FinishLordCommandData();
            }));

    }

    private Vector3 InHero(cTeamInfo team, cHeroInfo in_hero, cActor in_actor)
    {
        Vector3 pos = View.BattlePosition.GetAllyPosition(
            in_hero.position.x, in_hero.position.y, team.FormationType);
        in_actor.LookAt(pos);
        // The incoming hero moves at twice the base speed. No callback is given because Tag and
        // Summon poll the actor's position instead.
        float speed = cDataUtil.GetConstant("battle_move_speed") * 2;
        cGameObjectLinearMoveUpdater.Instance.Add(new cGameObjectLinearMoveUpdater.cDataSpeed(
            in_actor.transform, pos 
            , speed, false, null));

        return pos;
    }

    private IEnumerator UseAttack(cTeamInfo team, cHeroInfo in_hero, cActor in_actor)
    {
        // Builds a normal skill command for the incoming hero, and the coroutine waits until Run
        // completes.
        cBattleCommandNormal skill_cmd = new cBattleCommandNormal(mCore, in_hero, new cHeroSkill(-1, 0, 0, 0, cHeroSkill.EType.Normal), true);

        // The critical mode is only set for a friend hero while helper info exists. MyFriend uses
        // 1 (always crit), any other type 2 (never crit); see calcEvaCri.
        if (GlobalData.Instance.mHelperInfo != null && in_hero.IsFriend)
        {
            if (GlobalData.Instance.mHelperInfo.mFriendType == cFriendInfo.EFriendType.MyFriend)
            {
                skill_cmd.SetCriMode(1);
            }
            else
            {
                skill_cmd.SetCriMode(2);
            }
        }


        yield return StartCoroutine(skill_cmd.Run());
    }

    private void UpdateTagUI(cHeroInfo out_hero, cHeroInfo in_hero)
    {

        cUIHeroBox hero_box = mCore.BattleController.View.BattleUI.HeroBoxManager.GetHeroBox(out_hero);
        // When the leaving hero has no box, nothing is updated, including mCore.Helper.
        if (hero_box == null )
		{
			return;
		}

		hero_box.SetHero(in_hero);
		in_hero.Notify(new cHeroHPChange().Set(in_hero.status.HP, in_hero.status.MAX_HP));

        if (in_hero.IsBlockSkill)
        {
            // A blocked hero gets false and then true, so the box reapplies the block even if it
            // already showed it.
            hero_box.BlockSkill(false);//강제초기화
            hero_box.BlockSkill(true);
        }
        else
        {
            hero_box.BlockSkill(false);
        }

        // mCore.Helper is set to the hero that left.
        mCore.Helper = out_hero;
    }


    private void UpdateSummonUI(cHeroInfo out_hero, cHeroInfo in_hero)
    {
        cUIHeroBox hero_box = null;
        if (out_hero != null)
        {
            hero_box = mCore.BattleController.View.BattleUI.HeroBoxManager.GetHeroBox(out_hero);
            if (hero_box != null)
            {
                hero_box.SetHero(in_hero);
            }

        }
        else
        {
            // With no previous hero in the slot, a new box is created for the incoming hero.
            hero_box = mCore.BattleController.View.BattleUI.HeroBoxManager.AddHeroBox(in_hero);
        }
        if (hero_box == null)
            return;
        // Here mCore.Helper becomes the previous occupant, which is null when a new box was added.
        mCore.Helper = out_hero;
    }


}
