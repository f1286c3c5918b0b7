/*
 * Penalty mission panel for mission type 9: when the stage runs or the game continues it may play
 * a penalty effect at the targeted team's position before resuming the stage flow. Only forms of
 * type 2 with a named effect code play anything. Effects 3 and 4 use a single prefab; the others
 * pair a start prefab with a continue prefab that is kept afterwards and follows ShowObject and
 * HideObject. Stage start is not overridden, so it continues immediately.
 */
using System;
using System.Collections;
using UnityEngine;

public class cUIMissionPenalty : cUIMissionBase
{
    private GameObject m_ContinueEffect;

    private GameObject m_StartEffect;

    public override void Init(DataFormMission mission_form)
    {
        base.Init(mission_form);

        // Destroys effects left from an earlier Init so a new mission starts without them.
        if (null != m_ContinueEffect)
            Destroy(m_ContinueEffect);

        if (null != m_StartEffect)
            Destroy(m_StartEffect);
    }

    public override void ShowRunEffect(cBattleControllerLoader.StageStartDelegate callback)
    {
        cBattleView viewInstance = cBattleView.ViewInstance;

        viewInstance.BattleUI.MissionManager.gameObject.SetActive(true);
        // ShowRunEffect and ContinueGame both reactivate the mission manager before starting the
        // same coroutine on the battle view.
        viewInstance.StartCoroutine(this.ieShowEffect(false, callback));
    }

    private string GetEffectName(int effectType)
    {
        // Maps effect codes 1 to 14 to effect prefab names; any other code yields an empty string,
        // which makes ieShowEffect skip the effect.
        switch (effectType)
        {
            case 1: return "mission_penalty_burn";
            case 2: return "mission_penalty_poison";
            case 3: return "mission_defencedown";
            case 4: return "mission_offencedown";
            case 5: return "mission_penalty_freezing";
            case 6: return "mission_penalty_paralysis";
            case 7: return "mission_penalty_banish";
            case 8: return "mission_penalty_curse";
            case 9: return "mission_penalty_disease";
            case 10: return "mission_penalty_blindness";
            case 11: return "mission_penalty_silence";
            case 12: return "mission_penalty_stun";
            case 13: return "mission_buff_morale";
            case 14: return "mission_penalty_debuff";
        }
        return string.Empty;
    }

    private IEnumerator ieShowEffect(bool isStart, cBattleControllerLoader.StageStartDelegate callback)
    {
        DataFormMissionType9 type_form = GameData.Instance.mMissionType9.Get<DataFormMissionType9>(mMissionForm.mission_type_info_no);
        if (type_form.type != 2)
        {
            // Each early exit calls a base hook, which only invokes the callback, so the stage
            // continues without an effect.
            if (isStart)
                base.ShowStartEffect(callback);
            else
                base.ShowRunEffect(callback);
            yield break;
        }

        cBattleView view = cBattleView.ViewInstance;
        if(null == view)
        {
            if (isStart)
                base.ShowStartEffect(callback);
            else
                base.ShowRunEffect(callback);
            yield break;
        }
        yield return new WaitForSeconds(0.2f);
        string effect = this.GetEffectName(type_form.effect);
        if (0 == effect.Length)
        {
            if (isStart)
                base.ShowStartEffect(callback);
            else
                base.ShowRunEffect(callback);
            yield break;
        }
        float dy = 0.03f;
        cTeamInfo team;
        if (3 == type_form.effect || 4 == type_form.effect)
        {
            // Effects 3 and 4 use one prefab placed 2 units above the position the battle layout
            // returns for 1, 1 in the team's formation; all other effects are placed 0.03 units
            // above it.
            dy = 2f;
            if (null == m_StartEffect)
                m_StartEffect = cEffectManager.InstantiateEffect(LocalDefine.GetConcatString(effect), true);
            // Target 1 picks the user team and its ally position; any other target picks the enemy
            // team and the enemy position.
            team = type_form.target == 1 ? view.BattleController.Core.UserTeam : view.BattleController.Core.EnemyTeam;
            m_StartEffect.transform.position = (type_form.target == 1 ? view.BattlePosition.GetAllyPosition(1, 1, team.FormationType) : view.BattlePosition.GetEnemyPosition(1, 1, team.FormationType)) + new Vector3(0, dy, 0);
            m_StartEffect.transform.localEulerAngles = Vector3.zero;
            m_StartEffect.transform.localScale = Vector3.one;
        }
        else
        {
            if (null == m_StartEffect)
                m_StartEffect = cEffectManager.InstantiateEffect(LocalDefine.GetConcatString(effect, "_start"), true);
            if (null == m_ContinueEffect)
                m_ContinueEffect = cEffectManager.InstantiateEffect(LocalDefine.GetConcatString(effect), true);
            team = type_form.target == 1 ? view.BattleController.Core.UserTeam : view.BattleController.Core.EnemyTeam;
            Transform effObj1 = m_ContinueEffect.transform;
            Vector3 pos = (type_form.target == 1 ? view.BattlePosition.GetAllyPosition(1, 1, team.FormationType) : view.BattlePosition.GetEnemyPosition(1, 1, team.FormationType)) + new Vector3(0, dy, 0);
            m_StartEffect.transform.position = pos;
            effObj1.position = pos;
            Transform imgObject1 = m_ContinueEffect.transform;
            pos = Vector3.zero;
            m_StartEffect.transform.localEulerAngles = pos;
            imgObject1.localEulerAngles = pos;
            Transform imgObject2 = m_ContinueEffect.transform;
            pos = Vector3.one;
            m_StartEffect.transform.localScale = pos;
            imgObject2.localScale = pos;
        }
        NGUITools.SetLayer(m_StartEffect, LayerMask.NameToLayer("Default"));
        ParticleSystem particle = m_StartEffect.GetComponentInChildren<ParticleSystem>();
        // Turning the object off and on re-enables it so its particles start again, and the wait
        // uses the first child ParticleSystem's duration as the effect length.
        m_StartEffect.SetActive(false);
        m_StartEffect.SetActive(true);
        yield return new WaitForSeconds(particle.duration);
        // Only the start effect is destroyed; the continue effect stays, and since a destroyed
        // object compares equal to null the next call spawns a new start effect.
        UnityEngine.Object.Destroy(m_StartEffect);
        base.ShowStartEffect(callback);
    }

    public override void ContinueGame(cBattleControllerLoader.StageStartDelegate callback)
    {
        cBattleView viewInstance = cBattleView.ViewInstance;

        viewInstance.BattleUI.MissionManager.gameObject.SetActive(true);
        viewInstance.StartCoroutine(this.ieShowEffect(false, callback));
    }

    public override void ShowObject()
    {
        base.ShowObject();

        if (null != m_ContinueEffect && false == m_ContinueEffect.activeSelf)
            m_ContinueEffect.SetActive(true);
    }

    public override void HideObject()
    {
        base.HideObject();

        if (null != m_ContinueEffect && true == m_ContinueEffect.activeSelf)
            m_ContinueEffect.SetActive(false);
    }
}
