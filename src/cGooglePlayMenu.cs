/*
 * Drives a two-panel account continue screen. Start shows goStep1 over a darkening background, and
 * doPlayContinue and PlayContinueCancel switch between goStep1 and goStep1_2 behind a screen fade.
 * OnPlayContinue checks the typed nickname and password, or takes the stored social credential,
 * and sends them with Protocol.ContinueSNS. ResultPlayContinue shows an error popup on failure or
 * rewrites the saved login state on success, and reports the outcome to the network queue
 * callback.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class cGooglePlayMenu : cRegisterPlatform
{

	public GameObject goStep1;
	public GameObject goStep1_2;

	public UIInput input12Nick;
	public UIInput input12Pw;

	string selectNick;
	bool mbPause;

	string mSentUserId;
	string mPassword;

	public override void Awake()
	{
		base.Awake();
	}
	
	public override void Start()
	{
		base.Start();
		goStep1.SetActive(true);
		goStep1_2.SetActive(false);

		MakeDarkBG(0);
		
		// iTween calls DarkBGUpdate by name on this object on each update, taking the background
		// dim from 0 to 0.3 over 0.5 seconds.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to",0.3f, "time", 0.5f, "easetype",
		                                       iTween.EaseType.linear, "onupdate","DarkBGUpdate"));
		

	}

	void DarkBGUpdate(float value){
		
		MakeDarkBG(value);
	}

	/// <summary>
	/// Waits out the fade-out duration returned by cFader so the panels swap while the screen is
	/// dark. It then fades the shown panel's alpha in over 0.2 seconds and fades the screen back
	/// in. setStep1_2 and setStep2 follow the same order with other panels.
	/// </summary>
	IEnumerator setStep1(){
		float fTimeOffset;
		
		fTimeOffset = cFader.FadeOut (false);
		yield return new WaitForSeconds(fTimeOffset);
		yield return new WaitForEndOfFrame();
		
		float aniDuration = 0.2f;
		
		goStep1.SetActive(true);
		goStep1_2.SetActive(false);

		TweenAlpha.Begin(goStep1, aniDuration, 1.0f).from = 0.0f;
		yield return new WaitForSeconds(0.2f);
		
		fTimeOffset = cFader.FadeIn(false);
	}

	IEnumerator setStep1_2(){

		float fTimeOffset;
		
		fTimeOffset = cFader.FadeOut (false);
		yield return new WaitForSeconds(fTimeOffset);
		yield return new WaitForEndOfFrame();
		
		float aniDuration = 0.2f;
		
		goStep1.SetActive(false);
		goStep1_2.SetActive(true);

		TweenAlpha.Begin(goStep1_2, aniDuration, 1.0f).from = 0.0f;
		yield return new WaitForSeconds(0.2f);
		
		fTimeOffset = cFader.FadeIn(false);
	}

	IEnumerator setStep2(){
		float fTimeOffset;

		fTimeOffset = cFader.FadeOut (false);
		yield return new WaitForSeconds(fTimeOffset);
		yield return new WaitForEndOfFrame();

		float aniDuration = 0.2f;

		goStep1.SetActive(false);
		goStep1_2.SetActive(false);


		yield return new WaitForSeconds(0.2f);

		fTimeOffset = cFader.FadeIn(false);
	}

	public override void Update()
	{
		base.Update();
	}



	void doGameStart(){
		ClosePopup ();
		cCustomPrefs.SetFloat (PlayerPrefsString.GetBGMVolume(), 0.8f, false);
		SceneChanger.LoadLevel("Register");
	}

	void doPlayContinue()
	{
        StartCoroutine(setStep1_2());
	}

	void PlayContinueCancel()
	{
		StartCoroutine(setStep1());
	}

	void OnPlayContinue(){

        bool is_tapjoy_sns = GlobalData.Instance.isSocialLogin;
        if (!is_tapjoy_sns)
        {
            mSentUserId = this.input12Nick.text;
            mPassword = this.input12Pw.text;
            // A field that still equals the input's default text counts as empty. The nickname
            // needs at least one character and the password at least four, so "abc" is rejected
            // and "abcd" passes. Both failures show the same message key.
            if (mSentUserId.Length < 1 || mSentUserId == input12Nick.defaultText)
            {
                mSentUserId = string.Empty;
                Popup.Show(DataString.Get("POPUP_PASSWORD_INPUT_WRONG"));
                return;
            }
            else if (mPassword.Length < 4 || mPassword == input12Pw.defaultText)
            {
                mPassword = string.Empty;
                Popup.Show(DataString.Get("POPUP_PASSWORD_INPUT_WRONG"));
                return;
            }
        }
        else
        {
            // Social logins skip the form and send the stored credential as both the user ID and
            // the password.
            mPassword = mSentUserId = GlobalData.Instance.UserInfo.mNUSCMD;
        }

        playContinueSNS();
	}

    void playContinueSNS()
    {
        ScreenLock.Instance.LockNetwork();
        // OnFinish unlocks whether or not the request succeeds, so the network lock set above is
        // released on both paths.
        Protocol.OnFinish = (bool is_success) => { ScreenLock.Instance.UnLock(); };
        Protocol.ContinueSNS(mSentUserId, mPassword, new tNetworkReceiver(this, ResultPlayContinue, cNetworkManager.ERetryType.ForceRetry));
    }

	void ResultPlayContinue(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int code = res.Status;
		if( code != 200 ) {
			// Global errors return without a popup here, and other failures show a popup chosen by
			// status. Every failure passes 0 to the queue callback, and success passes 1.
			if( res.is_global_error ) {
				next_step_callback(0);
				return;
			} else if( code == 403 ) {
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_PASSWORD_INPUT_WRONG"));
			} 
            else if (code == 404)
            {
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_USER_NICK_INPUT_WRONG"));
            }
            else
            {
				var msg_box = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				msg_box.clickOk = () => { };
			}
			next_step_callback(0);
			return;
		}

        // The terms-agreement flag is read before DoLogOut and written back afterwards, so the
        // value held before this logout call is what stays stored.
        int nTermAgree = cCustomPrefs.GetInt(PlayerPrefsString.GetTermAgree(), 0);

        cGameOption.DoLogOut(this, false);

        cCustomPrefs.SetInt(PlayerPrefsString.GetTermAgree(), nTermAgree, false);

        // Stores the user ID as Base64 of its UTF-8 bytes; for example, "ab" is saved as "YWI=".
        string b64LoginID = Convert.ToBase64String(Encoding.UTF8.GetBytes(mSentUserId));
        cCustomPrefs.SetString(PlayerPrefsString.GetLastUserID(), b64LoginID, false);

        cCustomPrefs.SetInt(PlayerPrefsString.GetDevicePw(), (int)res.ResultJson["device_pw"], false);
        GlobalData.Instance.UserInfo.mDevicePw = (int)res.ResultJson["device_pw"];
        GameInfo.Instance.serverTime = (int)res.ResultJson["time"];

        // pvp_user_min_level may be missing from the reply, so its key is checked before it is
        // read.
        if (((IDictionary)res.ResultJson).Contains("pvp_user_min_level"))
            GlobalData.Instance.UserInfo.pvp_user_min_level = (int)res.ResultJson["pvp_user_min_level"];

        next_step_callback(1);

    }


}
