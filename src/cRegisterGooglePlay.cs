/*
 * Handles nickname registration for a lord selector. Update shows the register button only while
 * the selector is in a nonzero state and the nickname has at least 2 characters. doRegister
 * validates the nickname, registerSNS sends the request under a screen lock, and resultRegisterSNS
 * either reports the error or resets local prefs, stores the new account and calls the selector's
 * clickOk. The network queue callback gets 0 on failure and 1 on success.
 */
using UnityEngine;

public class cRegisterGooglePlay : MonoBehaviour {

	cRegisterLordSelector mMain;	
	public UIInput mInputNick;
	
	
	public UIImageButton mButtonRegister;
	private string mNUSCMD; 
	private cActor mActor;

	/// <summary>
	/// Until mMain is set, Update leaves the button alone.
	/// </summary>
	public void setData(cRegisterLordSelector main, cActor actor)
	{
		this.mActor = actor;

 		mMain = main;
	}

	public void Update()
	{
		if(this.mMain == null || this.mMain.mState == 0)
			return;		
		
		if(mButtonRegister != null)
		{
			// Sets button visibility only; doRegister still checks every rule, since text such as
			// "a b" passes here.
			mButtonRegister.gameObject.SetActive( (mInputNick.text != mInputNick.defaultText) && mInputNick.text.Length >= 2);
		}
	}
	
	/// <summary>
	/// Returns the selector to state 0, which also stops Update from changing the button, and hides
	/// the state UI.
	/// </summary>
	void doBack()
	{
		mMain.setState(0);
		StartCoroutine(mMain.ShowStateUI(false, 0.5f));
	}

	/// <summary>
	/// Strips every character that is not a digit, Latin letter or Hangul jamo or syllable, and
	/// reports whether anything was removed. For example "ab!" becomes "ab"; lengths 3 and 2
	/// differ, so it returns true.
	/// </summary>
	public bool CheckSpecial(string letter)
	{
		// 숫자, 영어대소문자, 한글
		string newLetter = System.Text.RegularExpressions.Regex.Replace(letter, @"[^0-9a-zA-Zㄱ-ㅎㅏ-ㅣ가-힣]", "");
		if (letter.Length != newLetter.Length)
			return true;

		return false;
	}

	/// <summary>
	/// Checks run in order and stop at the first failure: empty or default text, a space, special
	/// characters, length outside 2 to 8, then bad words. Spaces are caught before CheckSpecial so
	/// they get their own message.
	/// </summary>
	void doRegister()
	{
		if( mInputNick.text.Length == 0 || mInputNick.text == mInputNick.defaultText)
		{
			Popup.Show(DataString.Get("UI_REGIST_INPUT_NICK_EMPTY"), Popup.Type.OK);
			return;
		}
		else if(mInputNick.text.IndexOf(" ") >= 0)
		{
			Popup.Show(DataString.Get("UI_REGIST_INPUT_NICK_SPACE"), Popup.Type.OK);
			return;	
		}
		else if(CheckSpecial(mInputNick.text))
		{
			Popup.Show(DataString.Get("UI_REGIST_INPUT_NICK_SPECIAL_LETTER"), Popup.Type.OK);
			return;	
		}
		else if(mInputNick.text.Length < 2 || mInputNick.text.Length > 8 )
		{
			Popup.Show(DataString.Get("UI_REGIST_INPUT_NICK_LEN_OUTOFRANGE"), Popup.Type.OK);
			return;
		}
		else if(DataBadWord.hasBadWord(mInputNick.text))
		{
			Popup.Show(DataString.Get("UI_ALERT_BAD_WORD"), Popup.Type.OK);
			return;
		}

		if(GlobalData.Instance.isSocialLogin == false)
        {
			registerSNS(GlobalData.Instance.UserInfo, mInputNick.text, mInputNick.text, "1234");
		}
		else
        {
			registerSNS(GlobalData.Instance.UserInfo, GlobalData.Instance.UserInfo.mNUSCMD, mInputNick.text, GlobalData.Instance.UserInfo.mNUSCMD);			
		}
	}

	/// <summary>
	/// Locks the screen before reading the device IDs and unlocks it if no device ID is available.
	/// Otherwise a network lock is taken and released through Protocol.OnFinish.
	/// </summary>
	void registerSNS(cUserInfo user, string sns_uid, string nick, string pw)
	{
		mNUSCMD = sns_uid;
		
		ScreenLock.Instance.Lock();
		string deviceId = Native.GetDeviceUniqueID();
		string adid = Native.GetADID();
			
		if (string.IsNullOrEmpty(deviceId))
		{
			ScreenLock.Instance.UnLock();
			Popup.Show(DataString.Get("CANT_USE_RCMD_CODE_DEVICE") + " CANT_USE_RCMD_CODE_DEVICE", Popup.Type.OK);
			return;
		}
		
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = ( bool is_success) =>
		{
			ScreenLock.Instance.UnLock();
		};
		
		Protocol.RegisterSNS(sns_uid, nick, deviceId, adid, pw, new tNetworkReceiver(this, resultRegisterSNS, cNetworkManager.ERetryType.ForceRetry) );
	}

	/// <summary>
	/// In the default case, 0 is reported only when the error popup's OK is pressed; the listed
	/// status codes report 0 at once.
	/// </summary>
	void resultRegisterSNS(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int code = res.Status;
		if(code != 200) 
		{
			if(res.is_global_error == true)
			{
				next_step_callback(0);
				return;
			}

			switch(code)
			{
			case 403:
				// case : USER_NICK_2MORE
				Popup.Show(DataString.Get("UI_REGIST_DONOT_TITLE"), DataString.Get("UI_REGIST_INPUT_NICK_2MORE"), Popup.Type.OK);
				break;

			case 405:
				// case : LORD_NOT_EXSIST
				Popup.Show(DataString.Get("UI_REGIST_DONOT_TITLE"), DataString.Get("UI_REGIST_INPUT_LORD_INFO_NO_EXIST"), Popup.Type.OK);
                break;

			case 406:
				// case : INVAILD_NICK
				Popup.Show(DataString.Get("UI_REGIST_DONOT_TITLE"), DataString.Get("UI_REGIST_INVALID_NICK"), Popup.Type.OK);
				break;
				
			case 407:
				// case : LIMIT_ONCE_A_DAY
				int register_limit = 1;
				// Falls back to a limit of 1 when the response has no register_limit.
				if(res.ResultJson.Contains("register_limit"))
				{
					register_limit = (int)res.ResultJson["register_limit"];
				}

				Popup.Show(DataString.Get("UI_REGIST_DONOT_TITLE"), DataString.Get("UI_REGIST_ONCE_A_DAT", "<>CNT<>", register_limit ), Popup.Type.OK);
				break;
				
				
			default:
				Popup p	=	Popup.Show(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				p.clickOk	=	delegate()
				{
					next_step_callback(0);
				};
				return;
			}
			
			next_step_callback(0);
			return;
		}
		
		cUserInfo user_info = GlobalData.Instance.UserInfo;

		user_info.setUserNo((int)res.ResultJson["user_no"]);
		
		cGameOption.setPushKeyState(2);
		
		//로컬 디비를 초기화.
		int terms_agree = cCustomPrefs.GetInt( PlayerPrefsString.GetTermAgree(), 0 );
		// Clears all local prefs for the new account but keeps the terms flag. The new IDs are
		// written after the clear, and SaveAll persists them.
		cCustomPrefs.DeleteAll();
		cCustomPrefs.SetInt(PlayerPrefsString.GetTermAgree(), terms_agree, false);


		GlobalData.Instance.UserInfo.mCurrentLordNo = (int)res.ResultJson["hero_no"];
		
		cCustomPrefs.SetInt(PlayerPrefsString.GetActionTutorial(), 1, true);

		cFieldData.lastWorldNo = 1;    // 튜토리얼 마지막 전투 끝나고 로비노출이 되면 1로 세팅됨

		// Stores the registered ID Base64-encoded as the last user ID, the key the title screen
		// reads before an automatic sign-in.
		string uid_encode = System.Convert.ToBase64String( System.Text.Encoding.UTF8.GetBytes(mNUSCMD) );
		cCustomPrefs.SetString(PlayerPrefsString.GetLastUserID(), uid_encode, false );
		cCustomPrefs.SetInt(PlayerPrefsString.GetDevicePw(), (int)res.ResultJson["device_pw"], false);
		
		cCustomPrefs.SaveAll();
		
		GlobalData.Instance.UserInfo.mDevicePw = (int)res.ResultJson["device_pw"];
		
		user_info.mKakaoId = mNUSCMD;
		
		ATManager.getInstance().MakeDefault(); // refer_id에 default 셋팅
		
		user_info.isSNS = true;
		
		user_info.hasPassWord = true;
		
		cPlacementGroupManager.Instance.setCurrentGroupIndex(2);
		
		// The selector's clickOk runs before the queue is told the request succeeded.
		if(mMain.clickOk != null)
			mMain.clickOk.Invoke();
		
		next_step_callback(1);

	}
}
