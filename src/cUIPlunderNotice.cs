/*
 * A timed notice popup that shows a hero model, a description and a navigation shortcut. SetData
 * fills the labels, builds the hero actor and puts it under HeroPos. Update counts up
 * mCurrFlowTime and closes the popup once ten seconds have passed. Closing, whether by timeout or
 * through OnNavigation, resets the timer, turns off the notice navigation and destroys the actor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cUIPlunderNotice : PopupBase
{
    const float MAX_FLOW_TIME = 10f;

    public BoxCollider BGBoxCollider;

    public UILabel HeroName;
    public UILabel Desc;
    public UILabel NaviDesc;

    public GameObject HeroPos;

    private cGotoNavigationManager.ENavigationInfo mNavigation;
    private cActor mActor;
    private float mCurrFlowTime;

    void Start()
    {
        base.Start();

        // Unlocking the screen and CreateFinished are deferred through LocalDefine.WaitFrameDrop
        // instead of running directly in Start.
        LocalDefine.WaitFrameDrop(()=>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    void Update()
    {
        // Adds frame time until MAX_FLOW_TIME (10 seconds) is reached, then closes; ClosePopup
        // sets the timer back to zero.
        if (mCurrFlowTime < MAX_FLOW_TIME)
        {
            mCurrFlowTime += Time.deltaTime;
        }
        else
        {
            ClosePopup();
        }
    }

    /// <summary>
    /// Coroutine that disables the background collider, waits half a second, then enables it again.
    /// </summary>
    IEnumerator ActiveBGBoxCollider()
    {
        this.BGBoxCollider.enabled = false;

        yield return new WaitForSeconds(0.5f);

        this.BGBoxCollider.enabled = true;
    }

    public void SetData(int hero_info_no, string desc, cGotoNavigationManager.ENavigationInfo navigation)
    {
        this.Desc.text = desc;

        // The navigation label joins the navigation's name, a space and the localized goto text.
        this.NaviDesc.text = LocalDefine.GetConcatString(cNavigationManager.Instance.GetNavigationName(navigation), " ", DataString.Get("UI_LABEL_GOTO_NAVIGATION"));
        this.mNavigation = navigation;

        DataFormHero hero_Data = cDataUtil.GetDataFormHero(hero_info_no);

        // If no hero data is found for the number, HeroName keeps its old text and no actor is
        // created.
        if(hero_Data != null)
        {
            this.HeroName.text = hero_Data.mRealName;
            
            MakeActor(hero_Data);
            SetActorPos();
        }
    }

    void MakeActor(DataFormHero hero_Data)
    {
        this.mActor = cActorManager.Instance.MakeActor(hero_Data, cHeroInfo.GetBossType(hero_Data));

        if (this.mActor == null)
            return;

        // The actor gets a hero info built with number -1 from the hero data.
        this.mActor.HeroInfo = new cHeroInfo(-1, hero_Data);
    }

    void RemoveActor()
    {
        if (this.mActor != null)
        {
            UnityEngine.Object.Destroy(this.mActor.gameObject);
            this.mActor = null;
        }
    }

    void SetActorPos()
    {
        if (this.mActor == null)
            return;

        cActor actor = this.mActor;

        if (actor != null)
        {
            // Places the actor at HeroPos's origin, turned 180 degrees about Y at unit scale, and
            // moves it and its children onto HeroPos's layer.
            actor.transform.parent = this.HeroPos.transform;
            actor.transform.localPosition = Vector3.zero;
            actor.transform.localEulerAngles = new Vector3(0, 180, 0);
            actor.transform.localScale = Vector3.one;

            NGUITools.SetLayer(actor.gameObject, this.HeroPos.layer);
        }
    }

    void OnNavigation()
    {
        // Closes first, so the actor is already destroyed and the notice navigation is off when
        // GotoNavigation runs.
        ClosePopup();
        cNavigationManager.Instance.GotoNavigation(this.mNavigation);
    }

    public override void ClosePopup()
    {
        this.mCurrFlowTime = 0f;

        cNoticeNavigationManager.Instance.SetActiveNotiNavi(false);
        
        RemoveActor();

        base.ClosePopup();
    }
}
