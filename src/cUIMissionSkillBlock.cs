/*
 * Skill-block mission panel: its HideObjects are shown only while at least one user hero can still
 * use skills, and on the first wave the stage start shows a chain effect for 2.2 seconds,
 * refreshes the command block if present, marks each skill-blocked hero's box as blocked and then
 * continues the stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cUIMissionSkillBlock : cUIMissionBase
{
    private GameObject m_startEffect;

    public override void Init(DataFormMission mission_form)
    {
        cBattleView viewInstance = cBattleView.ViewInstance;      
        if (null == viewInstance)
        {
            // Without a battle view the base Init runs, hiding every HideObjects entry.
            base.Init(mission_form);
            return;
        }
        // With a view the base Init is skipped, so the form is stored here directly.
        this.mMissionForm = mission_form;
        bool allSkillBlocked = true;
        cTeamInfo userTeam = viewInstance.BattleController.Core.UserTeam;
        List<cHeroInfo> heroList = userTeam.GetHeroList();
        // Starts as true so an empty hero list also counts as all blocked; the first hero that is
        // not blocked clears it and ends the scan.
        for (int i = 0; i < heroList.Count; i++)
        {
            if (!heroList[i].IsBlockSkill)
            {
                allSkillBlocked = false;
                break;
            }
        }
        for (int j = 0; j < this.HideObjects.Length; j++)
        {
            this.HideObjects[j].SetActive(!allSkillBlocked);
        }
    }

    public override void ShowStartEffect(cBattleControllerLoader.StageStartDelegate callback)
    {
        cBattleView viewInstance = cBattleView.ViewInstance;
        
        if (null == viewInstance)
        {
            base.ShowStartEffect(callback);
            return;
        }
        viewInstance.StartCoroutine(this.ieStartEffect(callback));
    }

    private IEnumerator ieStartEffect(cBattleControllerLoader.StageStartDelegate callback)
    {
        if (0 != GlobalData.Instance.WaveNo)
        {
            base.ShowStartEffect(callback);
            yield break ;
        }
        if (null == this.m_startEffect)
        {
            this.m_startEffect = cEffectManager.InstantiateEffect("mission_chain", true);
        }
        // A null result from InstantiateEffect falls back to continuing immediately.
        if (null == this.m_startEffect)
        {
            base.ShowStartEffect(callback);
            yield break ;
        }
        cBattleView view = cBattleView.ViewInstance;
        this.m_startEffect.transform.parent = view.BattleUI.CenterTextParent.transform;
        this.m_startEffect.transform.localScale = Vector3.one;
        this.m_startEffect.transform.position = Vector3.zero;
        yield return new WaitForSeconds(2.2f);
        if (null != view.BattleUI.UICommand)
            view.BattleUI.UICommand.UpdateCommandBlock();
        UnityEngine.Object.Destroy(this.m_startEffect);
        cTeamInfo userTeam = view.BattleController.Core.UserTeam;
        List<cHeroInfo> heroList = userTeam.GetHeroList();
        for (int i = 0; i < heroList.Count; i++)
        {
            // Hero boxes are marked after the chain effect ends; heroes without a box are skipped.
            if (heroList[i].IsBlockSkill)
            {
                cUIHeroBox heroBox = view.BattleUI.HeroBoxManager.GetHeroBox(heroList[i]);
                if (null != heroBox)
                {
                    heroBox.BlockSkill(true);
                }
            }
        }
        base.ShowStartEffect(callback);
    }
}
