// NetErrorManager
// @brief 通信エラーの処理をする

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One instance handles one failed request. ShowMessage picks the reaction, and the popup callbacks
/// later read the stored _res and _mono, so instances are not shared between errors.
/// </summary>
public class NetErrorManager
{
	/// <summary>
	/// These values of NetErrorResult.errorMethod select the branch taken in ShowMessage.
	/// </summary>
	public const string RETRY_DESTORY = "ShowMessageRetryDestroy";
	public const string RETRY = "ShowMessageRetry";
	public const string RETRY_IGNORE = "ShowMessageRetryIgnore";
	public const string RETRY_AUTO = "RetryAuto";
	public const string IGNORE = "ShowMessageIgnore";
	public const string IGNORE_WITHOUT_LOCK = "ShowMessageIgnoreWithoutLock";
	public const string ITEM_BUY = "ShowMessageItemBuy";
	public const string TUTORIAL_ERR = "TutorialErr";

	/// <summary>
	/// Server status codes: 700, 710 and 720 take precedence over errorMethod in ShowMessage, and
	/// ERROR_UNKNOWN marks transport or parsing failures.
	/// </summary>
	public const int ERROR_SESSION = 700;	
	public const int ERROR_ALL_KICK = 710;
	public const int ERROR_INDIVIDUAL_KICK = 720;
	public const int ERROR_DB = 500;
	public const int ERROR_UNKNOWN = 60000;

	private NetErrorResult _res;
	private MonoBehaviour _mono;
	/// <summary>
	/// Records whether the screen was locked before the popup, so Retry can lock it again for the
	/// resent request.
	/// </summary>
	private bool _isScreenLocked;

	static Dictionary<string, int> cgs;

	/// <summary>
	/// Checks status first (700 only when bCheckSession is true, then 710, then 720) and only after
	/// that errorMethod; an unlisted errorMethod does nothing.
	/// </summary>
	public void ShowMessage(NetErrorResult res, MonoBehaviour mono, bool bCheckSession = true)
	{
		if(bCheckSession && res.status == ERROR_SESSION)
		{
			Show700Error();
			return;
		}
		if (res.status == ERROR_ALL_KICK)
		{
			Show710Error();
			return;
		}
		if (res.status == ERROR_INDIVIDUAL_KICK)
		{
			Show720Error();
			return;
		}

		switch (res.errorMethod)
		{
			case RETRY_DESTORY:
				// Read before UnLock, since afterwards it would always record false.
				_isScreenLocked = ScreenLock.IsLock;
				ScreenLock.Instance.UnLock();
				ShowMessageRetryDestroy(res, mono);
				break;
			case RETRY:
				_isScreenLocked = ScreenLock.IsLock;
				ScreenLock.Instance.UnLock();
				ShowMessageRetry(res, mono);
				break;
			case RETRY_IGNORE:
				_isScreenLocked = ScreenLock.IsLock;
				ScreenLock.Instance.UnLock();
				ShowMessageRetryIgnore(res, mono);
				break;
			case ITEM_BUY:
				_isScreenLocked = ScreenLock.IsLock;
				ScreenLock.Instance.UnLock();
				ShowMessageItemBuy(res, mono);
				break;
			case RETRY_AUTO:
				// Shows no popup and leaves the lock unchanged; the request is resent after a
				// delay.
				mono.StartCoroutine(RetryAuto(res, mono));
				break;
			case IGNORE:
				ScreenLock.Instance.UnLock();
				break;
			default:
				break;
		}
	}

	public void ShowMessageRetry(NetErrorResult res, MonoBehaviour mono)
	{
		this._res = res;
		this._mono = mono;

		var title = DataString.Get("UI_TITLE_NOTICE");
		string message = DataString.Get("NETWORK_TEXT_ERROR") + "\n" + DataString.Get("NETWORK_TEXT_RETRY");
		
		var popup = Popup.ShowUpFader(title, message, Popup.Type.OK);
		popup.clickOk = Retry;
	}

	public void ShowMessageRetryDestroy(NetErrorResult res, MonoBehaviour mono)
	{
		this._res = res;
		this._mono = mono;

		var title = DataString.Get("UI_TITLE_NOTICE");
		string message = DataString.Get("NETWORK_TEXT_ERROR") + "\n" + DataString.Get("NETWORK_TEXT_RETRY");
		
		var popup = Popup.ShowUpFader(title, message, Popup.Type.OKCANCEL);
		popup.clickOk = Retry;
		// OK resends the request; Cancel unlocks the screen and logs out.
		popup.clickCancel = GotoLogo;
	}

	public void ShowMessageRetryIgnore(NetErrorResult res, MonoBehaviour mono)
	{
		this._res = res;
		this._mono = mono;

		var title = DataString.Get("UI_TITLE_NOTICE");
		string message = DataString.Get("NETWORK_TEXT_ERROR") + "\n" + DataString.Get("NETWORK_TEXT_RETRY");

		var popup = Popup.ShowUpFader(title, message, Popup.Type.OKCANCEL);
		popup.clickOk = Retry;
		// Ignore does nothing, so cancelling leaves the screen unlocked and drops the request.
		popup.clickCancel = Ignore;
	}

	public void ShowMessageItemBuy(NetErrorResult res, MonoBehaviour mono)
	{
		this._res = res;
		this._mono = mono;

		var title = DataString.Get("UI_TITLE_NOTICE");
		string message = DataString.Get("NETWORK_TEXT_ERROR") + "\n" + DataString.Get("NETWORK_TEXT_GOTO_LOGO");
		var popup = Popup.ShowUpFader(title, message, Popup.Type.OK);
		popup.clickOk = GotoLogo;
	}

	private IEnumerator RetryAuto(NetErrorResult res, MonoBehaviour mono)
	{
		this._res = res;
		this._mono = mono;

		// Waits 0.5 s before resending; since errorMethod stays RETRY_AUTO, each further failure
		// schedules another resend.
		yield return new WaitForSeconds(0.5f);
		
		_mono.StartCoroutine(Connector.Instance.Query(this._res.input, this._res.reciver, this._res.method, this._res.errorMethod, this._res.autoError, this._res.url));
	}

	private void Ignore()
	{
	}

	private void Retry()
	{
		// Locks again only if a lock was active when the error arrived.
		if (_isScreenLocked)
		{
			ScreenLock.Instance.Lock();
		}

		// Resends the stored request with the same error settings, so a repeated failure brings
		// the same handling back.
		_mono.StartCoroutine(Connector.Instance.Query(this._res.input, this._res.reciver, this._res.method, this._res.errorMethod, this._res.autoError, this._res.url));
	}

	static void GotoLogo()
	{
		ScreenLock.Instance.UnLock();

		cGameOption.DoLogOut(null, false);
	}

	/// <summary>
	/// Connector treats statuses listed in datas as errors before they reach the receiver; only
	/// ERROR_SESSION is listed.
	/// </summary>
	public static bool CheckCommonError(int status)
	{
		int[] datas = {
			ERROR_SESSION,
		};

		for (int i = 0; i < datas.Length; i++)
		{
			if (datas[i] == status)
			{
				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// Each of these popups offers only OK, which goes through GotoLogo to unlock the screen and
	/// log out.
	/// </summary>
	public static void Show700Error()
	{
		var title = DataString.Get("UI_TITLE_NOTICE");
		string message = DataString.Get("NETWORK_TEXT_SESSION_ERROR");
		message += "\n" + DataString.Get("NETWORK_TEXT_GOTO_LOGO");
		var popup = Popup.ShowUpFader(title, message, Popup.Type.OK);
		popup.clickOk = GotoLogo;
	}

	public static void Show710Error()
	{
		var title = DataString.Get("UI_TITLE_NOTICE");
		string message = DataString.Get("NETWORK_TEXT_ALL_KICK_ERROR");
		message += "\n" + DataString.Get("NETWORK_TEXT_GOTO_LOGO");
		var popup = Popup.ShowUpFader(title, message, Popup.Type.OK);
		popup.clickOk = GotoLogo;
	}

	public static void Show720Error()
	{
		var title = DataString.Get("UI_TITLE_NOTICE");
		string message = DataString.Get("NETWORK_TEXT_INDIVIDUAL_KICK_ERROR");
		message += "\n" + DataString.Get("NETWORK_TEXT_GOTO_LOGO");
		var popup = Popup.ShowUpFader(title, message, Popup.Type.OK);
		popup.clickOk = GotoLogo;
	}
}
