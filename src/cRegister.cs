/*
 * Registration screen. Start opens a lord selector popup; confirming it shows the UI root and hero
 * camera again and raises bLoading. On the next Update that flag closes the selector, adds a
 * cTitleNetwork component, turns chat off and runs the title network sequence. When that finishes,
 * the tutorial completion callback is cleared, a garbage collection runs and the "OPENING"
 * tutorial loads. GoLoginContinue instead closes the selector and hands over to LoadRegister.
 */
using System;
using UnityEngine;

public class cRegister : cTitleBase
{
    private bool bLoading;
    private cRegisterLordSelector2D mRegisterLordSelector;

    public UILabel mMessage;

    cTitleNetwork mTitleNetwork;

    public override void Start()
    {
        base.Start();
        Init();
    }

    public void Init()
    {
        bLoading = false;

        mRegisterLordSelector = cRegisterLordSelector2D.makePopup(this.gameObject);
        // Runs when the lord is confirmed. It only raises the flag, and Update does the loading
        // work.
        mRegisterLordSelector.clickOk = () =>
        {
            GameObject root = NGUITools.GetRoot(this.gameObject);
            root.SetActive(true);

            if (cLobby.mRootHeroCamera != null)
                cLobby.mRootHeroCamera.gameObject.SetActive(true);

            bLoading = true;
        };
    }
    public override void Update()
    {
        if (mRegisterLordSelector != null && bLoading)
        {
            // Cleared first so one confirmation starts the network sequence only once.
            bLoading = false;

            mRegisterLordSelector.gameObject.SetActive(false);
            mRegisterLordSelector.ClosePopup();

            // Title Network 시작.
            mTitleNetwork = this.gameObject.AddComponent<cTitleNetwork>();
            cChatManager.Instance.ActiveChat(false);
            mTitleNetwork.DoNetwork(()=>
            {
                cTutorialManager.OnComplete = () =>
                {
                };
                GC.Collect();

                //tutorial 시작
                cTutorialManager.Instance.LoadTutorial("OPENING", false);
            }, this, mMessage);
        }
    }

    void StartOpening()
    {

    }

    public override void GoLoginContinue()
    {
        mRegisterLordSelector.gameObject.SetActive(false);
        mRegisterLordSelector.ClosePopup();

        LoadRegister(this);
    }
}
