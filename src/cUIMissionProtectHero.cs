/*
 * Protect-hero mission panel for mission type 4: shows the face of the mercenary hero named in the
 * mission data, follows the user team hero returned for 1, 0, and keeps an HP bar for it in
 * LateUpdate. On the first wave the stage start plays marker effects on that hero for three
 * seconds before the stage continues.
 */
using System.Collections;
using UnityEngine;

public class cUIMissionProtectHero : cUIMissionBase
{
    public UITexture HeroIcon;
    public UIProgressBar HeroHPBar;

    private cHeroInfo mHero;

    public override void Init(DataFormMission mission_form)
    {
        base.Init(mission_form);

        DataFormMissionType4 missionType = GameData.Instance.mMissionType4.Get<DataFormMissionType4>(this.mMissionForm.mission_type_info_no);
        DataFormHero dataFormHero = cDataUtil.GetDataFormHero(missionType.mercenary_info_no);
        this.HeroIcon.mainTexture = Util.getFaceTex(dataFormHero, 0);
        cBattleView viewInstance = cBattleView.ViewInstance;
        if (null != viewInstance)
        {
            // mHero is only assigned when a battle view exists; LateUpdate and the start effects
            // do nothing for a null hero.
            this.mHero = viewInstance.BattleController.Core.UserTeam.GetHero(1, 0);
        }
    }

    public override void ShowStartEffect(cBattleControllerLoader.StageStartDelegate callback)
    {
        cBattleView viewInstance = cBattleView.ViewInstance;

        viewInstance.BattleUI.MissionManager.gameObject.SetActive(true);
        viewInstance.StartCoroutine(ieShowEffect(callback));
    }

    private IEnumerator ieShowEffect(cBattleControllerLoader.StageStartDelegate callback)
    {
        cBattleView view = cBattleView.ViewInstance;

        view.BattleUI.MissionManager.gameObject.SetActive(true);

        if (null != view && this.mHero != null && GlobalData.Instance.WaveNo == 0)
        {
            cActor actor = cActorManager.Instance.GetActor(this.mHero);
            GameObject effect = cEffectManager.InstantiateEffect("mission_target_A", true);
            // Both effects are parented to the actor's FreezeBottom so they move with the hero;
            // the marker sits 0.1 up and is rescaled by SetEffectScale, the protect effect sits 1
            // up.
            effect.transform.parent = actor.FreezeBottom.transform;
            effect.transform.localPosition = new Vector3(0, 0.1f, 0);
            effect.transform.localEulerAngles = Vector3.zero;
            effect.transform.localScale = Vector3.one;
            GameObject protectEffect = cEffectManager.InstantiateEffect("mission_protect", false);
            protectEffect.transform.parent = actor.FreezeBottom.transform;
            protectEffect.transform.localPosition = new Vector3(0, 1f, 0);
            cEffectManager.SetEffectScale(effect);
            NGUITools.SetLayer(effect, LayerMask.NameToLayer("Default"));
            NGUITools.SetLayer(protectEffect, LayerMask.NameToLayer("Default"));
            yield return new WaitForSeconds(3f);
        }

        base.ShowStartEffect(callback);
    }

    public override void NextWave()
    {
        base.NextWave();
    }

    private void LateUpdate()
    {
        if (null == this.mHero)
        {
            return;
        }

        // The float cast keeps the ratio fractional: 250 HP of 1000 gives 0.25.
        HeroHPBar.value = (float)this.mHero.status.HP / this.mHero.status.MAX_HP;
    }
}
