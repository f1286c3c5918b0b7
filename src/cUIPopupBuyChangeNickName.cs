/*
 * A popup that validates a nickname typed into NickNameInput, asks for confirmation, sends the
 * change to the server and applies the reply. The click handler runs its checks in order and stops
 * at the first failure with a notice. When every check passes, the confirmation popup's OK sends
 * ChangeNickName. The result handler stores the new nick, star count and change time on success,
 * or maps error codes to messages. targetNickName carries the checked name from the click through
 * to the reply.
 */
using System;

using LitJson;

public class cUIPopupBuyChangeNickName : PopupBase
{
    public delegate void NameChangeDelegate(string land_name);

	public UIInput NickNameInput;
	public NameChangeDelegate OnNameChangeCallback;
	private string targetNickName = string.Empty;

	void OnClickChangeNickName()
	{
		targetNickName = NickNameInput.value;
		// Length must be 2 to 8 characters inclusive, so "ab" passes and a nine-character name
		// fails.
		if(System.String.IsNullOrEmpty(targetNickName) || targetNickName.Length < 2 || targetNickName.Length > 8)
		{
			Popup.Show(DataString.Get("UI_TEXT_POPUP_CHANGE_NAME"), DataString.Get("UI_REGIST_INPUT_NICK_LEN_OUTOFRANGE"));			
			return;
		}
		// Also rejects text equal to the input's default placeholder.
		if(NickNameInput.value.Length == 0 || NickNameInput.value == NickNameInput.defaultText)
		{
			Popup.Show(DataString.Get("UI_REGIST_INPUT_NICK_EMPTY"), Popup.Type.OK);
			return;
		}
		if(NickNameInput.value.IndexOf(" ") >= 0)
		{
			Popup.Show(DataString.Get("UI_REGIST_INPUT_NICK_SPACE"), Popup.Type.OK);
			return;
		}

		if(Util.CheckSpecial(targetNickName))
		{
            Popup.Show(DataString.Get("UI_TEXT_POPUP_CHANGE_NAME"), DataString.Get("UI_REGIST_INPUT_NICK_SPECIAL_LETTER"), Popup.Type.OK);
			return;
		}

		if(DataBadWord.hasBadWord(targetNickName))
		{
			Popup.Show(DataString.Get("UI_TEXT_POPUP_CHANGE_NAME"), DataString.Get("UI_ALERT_BAD_WORD"), Popup.Type.OK);
			return;
		}
		// A name equal to the current nick gets a notice and no request is sent.
		if (GlobalData.Instance.UserInfo.mNick.Equals(targetNickName))
		{
			Popup.Show(DataString.Get("UI_TEXT_POPUP_CHANGE_NAME"), DataString.Get("UI_TEXT_POPUP_SAME_NICK_NAME"), Popup.Type.OK);
		}
		else
		{
			ShowComfirmChangeNickName();
		}
	}

	void OnClickCancel()
	{
		ClosePopup();
	}

	void ShowComfirmChangeNickName()
	{
		string Title = DataString.Get("UI_TEXT_POPUP_CHANGE_NAME");
		string Message = string.Format(DataString.Get("UI_TEXT_POPUP_COMFIRM_CHANGE_NAME"), targetNickName);

		Popup popup = Popup.Show(Title, Message, Popup.Type.OKCANCEL);
		if (popup != null)
		{
			// Only OK sends the request. On success the popup's own clickOk runs, then a finish
			// message reads mNick, which ResultChangeNickName sets to the new name.
			popup.clickOk = delegate()
			{
				ScreenLock.Instance.LockNetwork();
				Protocol.OnFinish = delegate(bool is_success) {
					ScreenLock.Instance.UnLock();
					if (is_success)
					{
						if (clickOk != null)
						{
							clickOk();
						}

						string message = string.Format(DataString.Get("UI_TEXT_POPUP_CHANGE_NAME_FINISH"), GlobalData.Instance.UserInfo.mNick);
                        Popup.Show(DataString.Get("UI_TEXT_POPUP_CHANGE_NAME"), message, Popup.Type.OK);
                    }
				};
				
				Protocol.ChangeNickName(targetNickName, new tNetworkReceiver(this, ResultChangeNickName, cNetworkManager.ERetryType.ForceRetry));
			};			
		}
	}

	/// <summary>
	/// Errors each show a notice. 402 (time limit) closes the popup on OK, 404 opens the star
	/// charge shop, 403 and 405 clear the input on OK, and any other code closes at once. Every
	/// error then passes 0 on. On success current_star is read only when ResultJson is non-null,
	/// the nick and change time are stored, the popup closes and 1 is passed on.
	/// </summary>
	private void ResultChangeNickName(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int err_no = res.Status;
		if (err_no != 200)
		{
			switch(err_no)
			{
				case 402: // 이름변경 종료 시간이 아직 남아 있음
                    Popup.Show(DataString.Get("UI_TEXT_POPUP_CHANGE_NAME"), DataString.Get("UI_TEXT_POPUP_NOT_CHANGE_NAME_BY_TIME"), Popup.Type.OK).clickOk = delegate ()
                            {
								ClosePopup();
							};
					break;
                case 404: // 스타 부족
                    LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR, false);
					break;
				case 403:
				case 405: // 중복되는 닉네임
                    Popup.Show(DataString.Get("UI_TEXT_POPUP_CHANGE_NAME"), DataString.Get("UI_TEXT_POPUP_ALREAY_REGISTERED_NICK_NAME"), Popup.Type.OK).clickOk = delegate ()
						{
							NickNameInput.value = string.Empty;
						};
					break;
				default:
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                    
                    ClosePopup();
                    break;
			}

			next_step_callback(0);
		}
		else
		{
			JsonData jsonUser = res.ResultJson;
			if (jsonUser != null)
			{
				GlobalData.Instance.UserInfo.mStar = (int)res.ResultJson["current_star"];
			}

			GlobalData.Instance.UserInfo.mNick = targetNickName;
            GlobalData.Instance.UserInfo.lastChangeNickNameTime = cTime.Now_Unix;

			ClosePopup();

			next_step_callback(1);
		}
	}
}
