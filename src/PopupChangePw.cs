/*
 * Shows a change-password popup, checks what the player typed and sends the change to the server.
 * Show creates the popup from its prefab under a parent. OkClick validates the current password,
 * the new one typed twice and an optional mail. SendChangePw locks the screen while the request
 * runs. ResultChangePw reports a wrong current password, a network error or success, and closes
 * the popup only on success. It passes 1 to the queue's next-step callback on success and 0 on
 * failure, after any error popup is dismissed.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class PopupChangePw : PopupBase
{
    public UIInput txtPWCurrent;
    public UIInput txtPWNew1;
    public UIInput txtPWNew2;
    public UIInput txtPWMail;

    public static PopupChangePw Show(GameObject pan = null)
    {
        // With no parent given, the popup is attached under the object of UICamera's popup event
        // handler.
        if (pan == null)
            pan = UICamera.popupEventHandler.gameObject;

        GameObject prefab = LocalDefine.GetPopupPrefab("popup_change_pw");

        GameObject newPop = NGUITools.AddChild(pan, prefab);
        PopupChangePw self = newPop.GetComponent<PopupChangePw>();
        self.SetData();
        return self;
    }

    public override void Awake()
    {
        base.Awake();
    }

    public void SetData()
    {
    }

    // 네트워크 ---------------
    void SendChangePw(string current, string newPw, string mail)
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

        // ResultChangePw receives the response, and ForceRetry is passed as this request's retry
        // type.
        Protocol.ChangePassword(current, newPw, mail, new tNetworkReceiver(this,
            ResultChangePw,
            cNetworkManager.ERetryType.ForceRetry));
    }

	void ResultChangePw(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int HttpStatus = res.Status;
        // Any status other than 200 is a failure. 403 is checked first because it is the
        // wrong-current-password case.
        if (HttpStatus != 200)
        {
            if(HttpStatus == 403)
            {
                // 기존 비번이 틀린 경우
                Popup.Show(DataString.Get("POPUP_PASSWORD_WRONG_TITLE"), DataString.Get("POPUP_PASSWORD_INPUT_WRONG"), 0.0f).clickOk = ()=> {
                    // The queue moves on only after the player dismisses this popup.
                    next_step_callback(0);
                };
                return;
            }

            // Global errors get no popup here; the callback is handed 0 at once.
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

        Popup.Show(DataString.Get("POPUP_PASSWORD_CHANGED_TITLE"), DataString.Get("POPUP_PASSWORD_CHANGED"));

        // The popup closes before the queue continues, while the confirmation stays on screen.
        OnCancel();

        next_step_callback(1);
    }

    // 핸들러 ---------------
    void OnCancel()
    {
        ClosePopupDecreasDepths();
    }


    public void OkClick()
    {
        // Ignores clicks that arrive after the popup has closed.
        if (isClosed)
            return;

        string pw1 = "";
        string pw2 = "";
        string pwc = "";
        pw1 = txtPWNew1.text;
        pw2 = txtPWNew2.text;
        pwc = txtPWCurrent.text;

        // Each of the three fields needs at least 4 characters and must differ from its
        // placeholder text, so "abc" fails and "abcd" passes.
        if (pw1.Length < 4 || pw1 == txtPWNew1.defaultText || pw2.Length < 4 || pw2 == txtPWNew2.defaultText || pwc.Length < 4 || pwc == txtPWCurrent.defaultText)
        {
            Popup.Show(DataString.Get("POPUP_PASSWORD_WRONG_TITLE"), DataString.Get("POPUP_PASSWORD_INPUT"));
            return;
        }

        if (pw1 != pw2)
        {
            Popup.Show(DataString.Get("POPUP_PASSWORD_WRONG_TITLE"), DataString.Get("POPUP_PASSWORD_NOT_SAME"));
            return;
        }

        string mail = txtPWMail.text;
        // An untouched mail field sends an empty string instead of the placeholder.
        if (mail == txtPWMail.defaultText) mail = string.Empty;
        SendChangePw(pwc, pw1,mail);
    }
}
