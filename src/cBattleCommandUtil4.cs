/*
 * Timed user command that targets the living heroes of the user or enemy team, chosen by the
 * data's is_user_team flag. Showing its center text waits on a UI callback. When the lord form
 * asks for it, one pooled effect is placed on the HUD layer over each target hero. They are held
 * for the longest effect lifetime and then handed back to the pool. GetRestoreCommand builds the
 * same command with is_set false.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class cBattleCommandUtil4 : cBattleCommandTimeBase
{
    public cBattleCommandUtil4(cBattleCoreBase core, cCommandDataBase data, bool is_set)
        : base(core, data, is_set)
    {
    }

    public override void MakeHeroList()
    {
        cTeamInfo team = Data.is_user_team ? mCore.UserTeam : mCore.EnemyTeam;
        mHeroList = team.GetHeroListWithAlive();
    }

    protected override cBattleCommandUserCommandBase GetRestoreCommand()
    {
        return new cBattleCommandUtil4(mCore, Data, false);
    }

    public override IEnumerator ShowCenterText()
    {
        // Set by the UI callback; the loop below yields one frame at a time until it flips.
        bool is_center_text_end = false;
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.CommandUtil, 0, () =>
        {
            is_center_text_end = true;
        });

        while (!is_center_text_end)
        {
            yield return 0;
        }
    }

    public override IEnumerator ShowHeroEffect()
    {
        cCommandDataLord data = Data as cCommandDataLord;

        // Only a cCommandDataLord whose text_effect_type has bit 0x02 set shows effects.
        if (data == null || (data.form.text_effect_type & 0x02) != 0x02)
            yield break;
        
        Camera main_camera = cBattleView.CurrentCamera;
        Camera hud_camera = View.BattleUI.HudUICamera;

        List<GameObject> eff_list = new List<GameObject>();

        float time = -1.0f;
        // Scale follows the HUD camera's orthographic size, e.g. a size of 1.8 gives 1.8/360 =
        // 0.005.
        float scale = (1.0f / 360.0f) * hud_camera.orthographicSize;
        {
            for (int i = 0; i < mHeroList.Count; i++)
            {
                GameObject obj = cObjectPoolManager.Instance.Get(data.form.text_effect_name);
                cActor actor = cActorManager.Instance.GetActor(mHeroList[i]);
                Vector3 pos = actor.FreezeSpine.position;
                // World to viewport on the battle camera, then viewport to world on the HUD
                // camera, puts the effect over the actor on screen.
                pos = main_camera.WorldToViewportPoint(pos);
                pos = hud_camera.ViewportToWorldPoint(pos);

                obj.transform.parent = null;
                obj.transform.position = pos;
                obj.transform.rotation = hud_camera.transform.rotation;
                obj.transform.localScale = new Vector3(scale, scale, scale);
                obj.SetActive(true);
                cEffectManager.SetEffectScale(obj);
                NGUITools.SetLayer(obj, hud_camera.gameObject.layer);

                cPoolObject timer = obj.GetComponent<cPoolObject>();
                time = Mathf.Max(time, timer.LifeTime);

                eff_list.Add(obj);
            }
        }

        // Time starts at -1, so with no heroes or no positive lifetime the wait is 1 second.
        yield return new WaitForSeconds(time <= 0 ? 1.0f : time);
        {
            for (int i = 0; i < eff_list.Count; i++)
            {
                eff_list[i].GetComponent<cPoolObject>().Complete();
            }
        }

        yield break;
    }
}
