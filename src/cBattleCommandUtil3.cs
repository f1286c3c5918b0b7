/*
 * Runs a summon command as a coroutine on the team from Data, or the enemy team when Data is null.
 * Living heroes run off and fade out, and a pooled summon effect plays at formation slot (1,1).
 * The team's SummonHero then rises into that slot at double scale and casts a summon skill whose
 * power is read from the command form. After that the summon leaves, the heroes run back, Data's
 * state is reset and the callback fires. ShowHeroEffect projects an optional text effect from the
 * battle camera onto the HUD camera, and ShowActor sets each hero's visibility once its move ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cBattleCommandUtil3 : cBattleCommandUserCommandBase {
    public cBattleCommandUtil3(cBattleCoreBase core, cCommandDataBase data) :
        base(core, data) {
    }

    protected override IEnumerator RunImpl(FinishDelegate callback) {
        // A null Data falls back to the enemy team, so the command can run without command data.
        cTeamInfo team = Data == null ? mCore.EnemyTeam : Data.is_user_team ?
            mCore.UserTeam : mCore.EnemyTeam;
        List<cHeroInfo> hero_list = team.GetHeroListWithAlive();
        for (int i = 0; i < hero_list.Count; ++i) {
            OutHero(0.5f, hero_list[i]);
        }

        // Matches the 0.5s exit move, so the heroes have left before the effect appears.
        yield return new WaitForSeconds(0.5f);

        GameObject effect = cObjectPoolManager.Instance.Get(
            "command_summon", -1f, true);
        // The third argument is the inverse of IsUserTeam, the same is_enemy flag ShowHeroEffect
        // computes from Data.
        Vector3 pos = View.BattlePosition.GetPosition(1, 1,
            !team.IsUserTeam, cBattleCoreBase.EFormationType.Normal);

        effect.transform.parent = null;
        // Lifted slightly above the ground position.
        effect.transform.position = pos + new Vector3(0f, 0.05f, 0f);
        effect.transform.rotation = Quaternion.identity;
        effect.transform.localScale = Vector3.one;
        effect.SetActive(true);
        cEffectManager.SetEffectScale(effect);
        
        // Team and slot must be set before ShowHero, because it reads hero.Team.FormationType and
        // hero.position.
        team.SummonHero.Team = team;
        team.SummonHero.position.x = 1;
        team.SummonHero.position.y = 1;
        ShowHero(0.5f, team.SummonHero);
        // Waits longer than the 0.5s rise, so the summon is in place before the skill starts.
        yield return new WaitForSeconds(0.6f);
        yield return StartCoroutine(UseSkill(team.SummonHero));
        // Not awaited, so the summon's exit overlaps the heroes' return below.
        OutHero(0.5f, team.SummonHero);

        for (int i = 0; i < hero_list.Count; ++i) {
            InHero(0.5f, hero_list[i]);
        }

        yield return new WaitForSeconds(0.5f);

        // Resets the command state so the command data no longer reports this command as in
        // progress.
        if (Data != null) {
            Data.state = cCommandDataBase.EState.None;
        }

        if (callback != null) {
            callback();
        }
    }

    /// <summary>
    /// Builds no list, because RunImpl takes every living hero of the team directly.
    /// </summary>
    public override void MakeHeroList() {
    }

    public override IEnumerator ShowCenterText() {
        bool is_center_text_end = false;
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.CommandUtil,
            0f, () => { is_center_text_end = true; });
        // Polls once per frame until the UI callback sets the flag.
        while (is_center_text_end == false) {
            yield return 0;
        }
    }

    public override IEnumerator ShowHeroEffect() {
        cCommandDataLord data = Data as cCommandDataLord;
        // Runs only when bit 2 of text_effect_type is set, for example a value of 6 passes and 5
        // does not.
        if (data != null &&
            (data.form.text_effect_type & 2) == 2) {
            Camera main_camera = cBattleView.CurrentCamera;
            Camera hud_camera = View.BattleUI.HudUICamera;
	        List<GameObject> eff_list = new List<GameObject>();
	        float time = -1f;
	        
	        // Scale grows linearly with the HUD camera's orthographic size, so a size of 360 gives
	        // a scale of 1.
	        float scale = 0.0027777778f * hud_camera.orthographicSize;
	        bool is_enemy = Data == null ? true : (Data.is_user_team == false);
	        
	        Vector3 pos = View.BattlePosition.GetPosition(1, 1, is_enemy,
		        cBattleCoreBase.EFormationType.Normal);

            GameObject obj = cObjectPoolManager.Instance.Get(data.form.text_effect_name,
                -1f, false);

			// The slot's world point goes through viewport space from the battle camera to the HUD
			// camera, so the effect overlays the slot on screen.
			pos = main_camera.WorldToViewportPoint(pos);
			pos = hud_camera.ViewportToWorldPoint(pos);
			obj.transform.parent = null;
	        obj.transform.position = pos;
	        obj.transform.rotation = hud_camera.transform.rotation;
	        obj.transform.localScale = new Vector3(scale, scale, scale);
	        obj.SetActive(true);
	        cEffectManager.SetEffectScale(obj);
	        // Moved to the HUD camera's layer so that camera renders the effect.
	        NGUITools.SetLayer(obj, hud_camera.gameObject.layer);

            StartCoroutine(LocalDefine.PlayAnimationWithoutTimescale(obj, "call"));
            cPoolObject timer = obj.GetComponent<cPoolObject>();
            // Time starts at -1, so the effect's LifeTime wins, and a LifeTime of zero or less
            // falls back to a 1s wait.
            time = Mathf.Max(time, timer.LifeTime);
            eff_list.Add(obj);

            yield return new WaitForSeconds(time <= 0f ? 1f : time);

            for (int i = 0; i < eff_list.Count; ++i) {
                // Completing each pooled object ends the effect once the wait is over.
                eff_list[i].GetComponent<cPoolObject>().Complete();
            }
        }
    }

    /// <summary>
    /// Called with the same time as the linear move, so the alpha change and Idle happen when the
    /// actor arrives.
    /// </summary>
    private IEnumerator ShowActor(cActor actor, float time, bool tf) {
        yield return new WaitForSeconds(time);
        actor.SetAlpha(tf ? 1 : 0);
        actor.Idle();
    }

    private void OutHero(float time, cHeroInfo out_hero) {
        cActor out_actor = cActorManager.Instance.GetActor(out_hero);
        Vector3 out_pos = View.BattlePosition.GetAllyPosition(
            out_hero.position.x, out_hero.position.y,
            out_hero.Team.FormationType);
        // The target is 10 units back along z from the actor's formation spot, so the actor runs
        // out of its slot.
        out_pos.z -= 10f;
        out_actor.LookAt(out_pos);
        cGameObjectLinearMoveUpdater.Instance.Add(
            new cGameObjectLinearMoveUpdater.cDataTime(
                out_actor.transform, out_pos, time, false));
        out_actor.Run(true);
        StartCoroutine(ShowActor(out_actor, time, false));
    }

    private void InHero(float time, cHeroInfo out_hero) {
        cActor out_actor = cActorManager.Instance.GetActor(out_hero);
        // Alpha is restored at once so the actor is visible while it runs back to its formation
        // spot.
        out_actor.SetAlpha(1f);
        Vector3 out_pos = View.BattlePosition.GetAllyPosition(
            out_hero.position.x, out_hero.position.y,
            out_hero.Team.FormationType);
        out_actor.LookAt(out_pos);
        cGameObjectLinearMoveUpdater.Instance.Add(
            new cGameObjectLinearMoveUpdater.cDataTime(
                out_actor.transform, out_pos, time, false));
        out_actor.Run(true);
        StartCoroutine(ShowActor(out_actor, time, true));
    }

    private void ShowHero(float time, cHeroInfo hero) {
        cActor actor = cActorManager.Instance.GetActor(hero);
        float scale = 2f;
        actor.transform.localScale = new Vector3(scale, scale, scale);
        actor.SetAlpha(1f);
        Vector3 pos = View.BattlePosition.GetAllyPosition(
            hero.position.x, hero.position.y, hero.Team.FormationType);
        actor.SetBaseLookAt();
        actor.Idle();
        // Starts 1.5 units below the slot and rises to it over the given time.
        actor.transform.position = pos - new Vector3(0f, 1.5f, 0f);
        cGameObjectLinearMoveUpdater.Instance.Add(
            new cGameObjectLinearMoveUpdater.cDataTime(
                actor.transform, pos, time, false));
    }

    private IEnumerator UseSkill(cHeroInfo hero) {
        cHeroSkill skill = new cHeroSkill(-1, 0, 0, 0,
            cHeroSkill.EType.Normal);
        cCommandDataLord data = Data as cCommandDataLord;
        // Index 1 of additive_info_no supplies the skill power.
        int skill_power = data.form.additive_info_no[1];
        cBattleCommandSkill skill_cmd = new cBattleCommandSummonSkill(
            mCore, hero, skill, skill_power,
            cBattleCommandSkill.ECastType.None);
        yield return StartCoroutine(skill_cmd.Run());
    }

    public override cBattleCommandHeroSelector.ESelectType
    GetHeroSelectorType() {
        cCommandDataLord data = Data as cCommandDataLord;
        // The form's integer use_selector is cast directly to the selector enum.
        return (cBattleCommandHeroSelector.ESelectType)data.form.use_selector;
    }
}
