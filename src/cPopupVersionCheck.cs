/*
 * Version prompt popup. SetData stores the store and help links and fills the labels. OK opens the
 * store link and then calls TapjoyIntegration.Quit, Cancel closes the popup and runs any
 * clickCancel handler, and the help link opens without closing.
 */
using UnityEngine;
using System;

public class cPopupVersionCheck : PopupBase
{
    private String market_url;
    private String help_url;
    public UILabel mLblTitle;
    public UILabel mLblMsg;

    public override void Awake()
    {
        base.Awake();
    }

    public void SetData(String help_url, String market_url, String title, String msg)
    {
        this.help_url = help_url;
        this.market_url = market_url;

        mLblTitle.text = title;
        mLblMsg.text = msg;
    }

    public void doCancel()
    {
        ClosePopup();

        if (clickCancel != null) clickCancel();
    }

    public void doOK()
    {
        Application.OpenURL(market_url);
        TapjoyIntegration.Quit();
    }

    public void doHelpLink()
    {
        Application.OpenURL(help_url);
    }
}
