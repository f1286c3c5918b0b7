/*
 * Shows a popup for setting a password, which can be made impossible to cancel. Show passes
 * canClose to SetData. When closing is not allowed, SetData greys out the cancel sprite and
 * OnCancel refuses to close. OkClick checks that the new password, typed twice, has at least 4
 * characters and that both entries match. SendSetPw then sends it with an optional mail while the
 * screen is locked. On status 200, ResultSetPw marks the user as having a password, shows a
 * confirmation and closes. Other statuses show an error popup or defer to the global error
 * handling.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class PopupSetPw : PopupBase
{
	public UIInput	txtPWNew1;
	public UIInput	txtPWNew2;
    public UIInput	txtPWMail;
    public UISprite btnCancel;

    /// <summary>
    /// Set by SetData; when false, OnCancel ignores the cancel request.
    /// </summary>
    bool _canClose;

    public static PopupSetPw Show(bool canClose, GameObject pan = null)
	{
        if (pan == null)
            pan = UICamera.popupEventHandler.gameObject;

        GameObject prefab = LocalDefine.GetPopupPrefab("popup_set_password");

		GameObject newPop = NGUITools.AddChild(pan, prefab);
        PopupSetPw self = newPop.GetComponent<PopupSetPw>();
        self.SetData(canClose);
		return self;
	}

	public override void Awake()
	{
		base.Awake();
	}

    public void SetData(bool canClose)
    {
        _canClose = canClose;
        if (!canClose)
        {
            // Only the button's look changes here; OnCancel is what blocks closing.
            btnCancel.spriteName = "ui_popup_btn_cancel_dis";
        }
    }

    // 네트워크 ---------------
    void SendSetPw(string newPw, string mail)
    {
        ScreenLock.Instance.LockNetwork();
        
        Protocol.OnFinish = (bool is_success) =>
        {
            ScreenLock.Instance.UnLock();
            if (is_success == false)
            {
                return;
            }
        };

        Protocol.SetPassword(newPw, mail, new tNetworkReceiver(this,
            ResultSetPw,
            cNetworkManager.ERetryType.ForceRetry));
    }

	void ResultSetPw(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int HttpStatus = res.Status;
        if (HttpStatus != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
            {
                next_step_callback(0);
            };
            return;
        }

        // Updates the local user info so later code sees a password as set without another
        // request.
        GlobalData.Instance.UserInfo.hasPassWord = true;

        // The confirmation's OK forwards to this popup's clickOk handler, so a caller's callback
        // runs once the player confirms.
        Popup.Show(DataString.Get("POPUP_PASSWORD_CHANGED_TITLE"), DataString.Get("POPUP_PASSWORD_CHANGED")).clickOk = clickOk;

        ClosePopupDecreasDepths();
        
        next_step_callback(1);
    }

    // 핸들러 ---------------
    void OnCancel()
	{
        // A non-closable popup stays open, so the player must set a password.
        if (_canClose == false)
            return;

        ClosePopupDecreasDepths();
    }

    
    public void OkClick()
    {
        if (isClosed)
            return;


        string pw1 = "";
		string pw2 = "";
		
		pw1 = txtPWNew1.text;
		pw2 = txtPWNew2.text;
		
		// Both entries need at least 4 characters and must differ from their placeholders. "123"
		// fails; "1234" passes.
		if (pw1.Length < 4 || pw1 == txtPWNew1.defaultText || pw2.Length < 4 || pw2 == txtPWNew2.defaultText)
		{
			Popup.Show(DataString.Get("POPUP_PASSWORD_WRONG_TITLE"), DataString.Get("POPUP_PASSWORD_INPUT_WRONG"), 0.0f);
			return;
		}
		
		if (pw1 != pw2)
		{
			Popup.Show(DataString.Get("POPUP_PASSWORD_WRONG_TITLE"), DataString.Get("POPUP_PASSWORD_NOT_SAME"), 0.0f);
			return;
		}

		string mail = txtPWMail.text;
		// A mail field still showing its placeholder sends an empty string.
		if(mail == txtPWMail.defaultText) mail = string.Empty;
        SendSetPw(pw1,mail);
    }
}
