/*
 * Target-kill mission panel for mission type 5: until the configured wave it shows an unknown
 * icon; on that wave NextWave picks the enemy hero at the configured position, shows its face, an
 * effect and its HP bar, and marks the actor with a target effect. At stage start a marker is
 * placed over the target on the UI for 1.8 seconds before the stage continues.
 */
using System;
using System.Collections;
using UnityEngine;

public class cUIMissionTargetKill : cUIMissionBase
{
    public UISprite UnknownICon;

    public UISprite HeroIcon;

    public GameObject Effect;

    public UIProgressBar HeroHPBar;

    private GameObject m_startEffect;

    private cHeroInfo mHero;

    public override void Init(DataFormMission mission_form)
    {
        // Init resets to the unknown state; the target is only chosen later by NextWave.
        base.Init(mission_form);
        this.UnknownICon.gameObject.SetActive(true);
        this.HeroIcon.gameObject.SetActive(false);
        this.Effect.gameObject.SetActive(false);
        this.HeroHPBar.value = 0f;
    }

    public override void NextWave()
    {
        base.NextWave();
        cBattleView viewInstance = cBattleView.ViewInstance;

        if (null == viewInstance)
        {
            return;
        }

        DataFormMissionType5 missionType = GameData.Instance.mMissionType5.Get<DataFormMissionType5>(this.mMissionForm.mission_type_info_no);
        // Only the wave whose number matches wave_no gets a target; every other wave clears mHero,
        // so the HP bar stops updating and the panel returns to the unknown state.
        if (missionType.wave_no == GlobalData.Instance.WaveNo)
        {
            // The mission's position sequence number is converted to the x, y pair that
            // EnemyTeam.GetHero takes.
            Point2D heroPositionBySequence = LocalDefine.GetHeroPositionBySequence(missionType.position);
            this.mHero = viewInstance.BattleController.Core.EnemyTeam.GetHero(heroPositionBySequence.x, heroPositionBySequence.y);
        }
        else
        {
            this.mHero = null;
        }

        if (this.mHero == null)
        {
            this.UnknownICon.gameObject.SetActive(true);
            this.HeroIcon.gameObject.SetActive(false);
            this.Effect.gameObject.SetActive(false);
            this.HeroHPBar.value = 0f;
        }
        else
        {
            this.UnknownICon.gameObject.SetActive(false);
            this.HeroIcon.gameObject.SetActive(true);
            this.Effect.gameObject.SetActive(true);
            this.HeroIcon.spriteName = this.mHero.hero_data.face;
        }

        if (null != mHero)
        {
            cActor actor = cActorManager.Instance.GetActor(mHero);
            GameObject effect = cEffectManager.InstantiateEffect("mission_target_B", true);
            // Parented to the actor's FreezeBottom so the target marker follows the hero.
            effect.transform.parent = actor.FreezeBottom.transform;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localEulerAngles = Vector3.zero;
            effect.transform.localScale = Vector3.one;
            cEffectManager.SetEffectScale(effect);
            NGUITools.SetLayer(effect, LayerMask.NameToLayer("Default"));
        }
    }

    private void LateUpdate()
    {
        if (null == this.mHero)
        {
            return;
        }

        this.HeroHPBar.value = (float)this.mHero.status.HP / this.mHero.status.MAX_HP;
    }

    public override void ShowStartEffect(cBattleControllerLoader.StageStartDelegate callback)
    {
        cBattleView viewInstance = cBattleView.ViewInstance;

        viewInstance.BattleUI.MissionManager.gameObject.SetActive(true);
        viewInstance.StartCoroutine(ieStartEffect(callback));
    }

    private IEnumerator ieStartEffect(cBattleControllerLoader.StageStartDelegate callback)
    {
        cBattleView view = cBattleView.ViewInstance;
        Vector3 vUIWorldPos = Vector3.zero;
        // mHero comes only from NextWave, so this marker shows only when NextWave has already
        // picked a target for the current wave.
        if (null != this.mHero)
        {
            cActor actor = cActorManager.Instance.GetActor(this.mHero);

            if (null == actor)
            {
                base.ShowStartEffect(callback);
                yield break ;
            }

            // Projects the actor through the battle camera to screen space, then into the UI
            // camera's world space, raised 0.2 and set to z 0.
            Vector3 vScreenPos = view.BattleCamera.WorldToScreenPoint(actor.transform.position);
            vUIWorldPos = view.BattleUI.MainUICamera.ScreenToWorldPoint(vScreenPos);
            vUIWorldPos.y += 0.2f;
            vUIWorldPos.z = 0f;
        }
        else
        {
            base.ShowStartEffect(callback);
            yield break ;
        }

        if (null == this.m_startEffect)
        {
            this.m_startEffect = cEffectManager.InstantiateEffect("mission_target", true);
        }

        if (null == this.m_startEffect)
        {
            base.ShowStartEffect(callback);
            yield break ;
        }

        this.m_startEffect.transform.parent = view.BattleUI.CenterTextParent.transform;
        this.m_startEffect.transform.localScale = Vector3.one;
        this.m_startEffect.transform.position = vUIWorldPos;
        // The effect is destroyed after 1.8 seconds; a destroyed object compares equal to null, so
        // the next call instantiates a new one.
        yield return new WaitForSeconds(1.8f);
        UnityEngine.Object.Destroy(this.m_startEffect);
        base.ShowStartEffect(callback);
    }
}
