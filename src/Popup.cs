/*
 * Opens modal message popups and handles their buttons. Every static Show and ShowUpFader overload
 * ends in one factory. The factory picks a parent object, creates the prefab chosen by Type under
 * it, and calls SetData to fill the title, message and button labels. Overloads that take only a
 * message use the localized "MESSAGE" string as the title. They return null for a null or
 * whitespace-only message. The close paths are OkClick, CancelClick, DestroyAuto and ClosePopup,
 * and all of them go through the base close routine, which acts only once per popup.
 */
using System.Collections;
using UnityEngine;

public class Popup : PopupBase
{
	/// <summary>
	/// Each value selects exactly one prefab path in getPopupObjectPrefab.
	/// </summary>
	public enum Type
	{
		OK,
		OKCANCEL,
		YES,
		YESNO,
		OKLINK,

		ASK_SEE_SERVER_NOTICE,

	};
	public UILabel Title;
	public UILabel Content;
	public UILabel OkorYes;
	public UILabel CancelorNo;
	public UISprite YesBackGround;

	[HideInInspector]
	public ResultHandler closeDelegate = null;
	[HideInInspector]
	public bool closeAtCancel = true;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		{
			// The screen unlock and CreateFinished are handed to LocalDefine.WaitFrameDrop instead
			// of running directly inside Start.
			LocalDefine.WaitFrameDrop(
				() => { ScreenLock.Instance.UnLock(); CreateFinished(); });
		}
	}

	private static GameObject getPopupObjectPrefab(Type type)
	{
		GameObject popup_obj_prefab = null;
		
		// Every declared Type has a case. A value outside the enum would leave the prefab null.
		switch (type)
		{
			case Type.OK:
				popup_obj_prefab = LocalDefine.ResourceLoad("UI/Popup_NoticeOK");
				break;
			case Type.OKCANCEL:
				popup_obj_prefab = LocalDefine.ResourceLoad("UI/Popup_NoticeOkCancel");
				break;
			case Type.YES:
				popup_obj_prefab = LocalDefine.ResourceLoad("UI/Popup_NoticeYes");
				break;
			case Type.YESNO:
				popup_obj_prefab = LocalDefine.ResourceLoad("UI/Popup_NoticeYesNo");
				break;
			case Type.OKLINK:
				popup_obj_prefab = LocalDefine.ResourceLoad("UI/Popup_NoticeYesLink");
				break;
			case Type.ASK_SEE_SERVER_NOTICE:
				popup_obj_prefab = LocalDefine.ResourceLoad("UI/Popup_ServerNoticeOKNoSee");
				break;
		}
		
		return popup_obj_prefab;
	}
	
	//Show
	public static Popup Show(string msg, float destroyTime)
	{
		// A whitespace-only message such as "   " trims to length 0, so no popup is made and
		// callers must handle a null result.
		if (msg != null && msg.Trim().Length > 0)
		{
			return Show(DataString.Get("MESSAGE"), msg, destroyTime);
		}
		return null;
	}
	public static Popup Show(string title, string msg, float destroyTime)
	{
		return Show(title, msg, Type.OK, destroyTime);
	}

	public static Popup Show(string msg)
	{
		if (msg != null && msg.Trim().Length > 0)
		{
			return Show(DataString.Get("MESSAGE"), msg);
		}
		return null;
	}
	
	public static Popup Show(string msg, Type type)
	{
		if (msg != null && msg.Trim().Length > 0)
		{
			return Show(DataString.Get("MESSAGE"), msg, type);
		}
		return null;
	}
	public static Popup Show(string title, string msg)
	{
		return Show(title, msg, Type.OK);
	}
	public static Popup Show(string title, string msg, Type type)
	{
		return Show(title, msg, type, 0.0f);
	}
	public static Popup Show(string title, string msg, Type type, string ok_yes, string cancel_no = null)
	{
		return Show(title, msg, type, 0.0f, null, ok_yes, cancel_no);
	}

	/// <summary>
	/// The parent is chosen in this order: an explicit camera's object; the chat popup parent, only
	/// if it exists, is active in the hierarchy and at least one chat popup is open; otherwise the
	/// NGUI popup event handler.
	/// </summary>
	public static Popup Show(string title, string msg, Type type, float destroyTime, Camera _camera = null, string ok_yes = null, string cancel_no = null)
	{
		GameObject popup = null;
		
		if (_camera != null)
		{
			popup = _camera.gameObject;
		}
		else if (cChat_New.ChatPopupParent != null && cChat_New.ChatPopupParent.activeInHierarchy && 0 < cChatPopupBase.ChatPopupCount)
		{
			popup = cChat_New.ChatPopupParent;
		}
		else
		{
			popup = UICamera.popupEventHandler.gameObject;
		}
		
		GameObject popup_object_prefab = getPopupObjectPrefab(type);
		// AddChild instantiates the prefab, and Awake runs there, which pushes the popup onto the
		// stack. SetLayer then gives the popup the parent's layer so the same camera draws it.
		GameObject popup_object = NGUITools.AddChild(popup, popup_object_prefab);
		NGUITools.SetLayer(popup_object, popup.layer);

		Popup popup_object_script = popup_object.GetComponent<Popup>();
		// upPosition is always false on this path, and destroyTime 0 means no auto close.
		popup_object_script.SetData(title, msg, false, destroyTime, ok_yes, cancel_no);
		
		return popup_object_script;
	}

	//Fader ------------------------
	public static Popup ShowUpFader(string msg)
	{
		return ShowUpFader(DataString.Get("MESSAGE"), msg);
	}

	public static Popup ShowUpFader(string msg, Type type)
	{
		return ShowUpFader(DataString.Get("MESSAGE"), msg, type);
	}
	
	public static Popup ShowUpFader(string title, string msg)
	{
		return ShowUpFader(title, msg, Type.OK);
	}

	public static Popup ShowUpFader(string title, string msg, Type type)
	{
		// Passing the fader camera makes the popup a child of the fader camera's object.
		return Show(title, msg, type, 0.0f, cFader.Instance.Camera);
	}
	//Fader ------------------------

	public void SetData(string title, string msg, bool upPosition, float autoDestroy, string ok_yes = null, string cancel_no = null)
	{
		UIPanel panel = this.GetComponent<UIPanel>();
		// This overrides the depth SetBase assigned in Awake. PopupCount already includes this
		// popup, so the first popup gets 1001 + 1 × 30 = 1031.
		panel.depth = 1001 +  PopupCount * 30;

		UIScrollView scrollview = GetComponentInChildren<UIScrollView>();
		if (scrollview != null && scrollview.panel != null)
		{
			// The scroll view's clipping panel is kept one step above the popup panel so the
			// message draws over the frame.
			scrollview.panel.depth = panel.depth + 1;
		}

		DontDestroyOnLoad(gameObject);
		isUpPosition = upPosition;
		// Messages longer than 600 characters are cut to their first 600.
		if(msg.Length > 600)
		{
			msg = msg.Substring(0,600);
		}

		Title.text = title;
		Content.text = msg;

		if (scrollview != null && scrollview.panel != null)
		{
			// w of finalClipRegion is the clip height. When the label is taller than that, the
			// view is reset to drag amount (0,0), first without and then with a scrollbar update.
			if (Content.height > scrollview.panel.finalClipRegion.w)
			{
				scrollview.SetDragAmount(0,0, false);
				scrollview.SetDragAmount(0,0, true);
			}
		}


		// A null label argument keeps the text that the prefab already has.
		if (ok_yes != null)
		{	
			OkorYes.text = ok_yes;
		}

		if (cancel_no != null)
		{
			CancelorNo.text = cancel_no;
		}

		// Zero or a negative value means the popup stays until it is closed another way.
		if (autoDestroy > 0)
		{
			StartCoroutine(DestroyAuto(autoDestroy));
		}
	}

	/// <summary>
	/// Closes after the delay unless another path closed it first. It does not invoke clickOk or
	/// closeDelegate.
	/// </summary>
	IEnumerator DestroyAuto(float time)
	{
		yield return new WaitForSeconds(time);
		if (isClosed) yield break;
		ClosePopupDecreasDepths();
		isClosed = true;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// Covers destruction without a close, for example DestroyAllPopup, so the stack never
		// keeps a dead entry. The new top popup is still resumed.
		if (!isClosed)
			DecreaseDepths();
	}

	public void OkClick()
	{
		// The popup closes before clickOk runs, so the callback sees a stack without this popup
		// and may open a new popup safely.
		if (isClosed) return;
		ClosePopupDecreasDepths();

		isClosed = true;

		if (clickOk != null)
		{
			clickOk();
		}
	}

	public void CancelClick()
	{
		if (isClosed)
			return;
		if (closeAtCancel)
		{
			ClosePopupDecreasDepths();
			isClosed = true;
		}

		if (clickCancel != null)
		{
			clickCancel();
		}
	}

	/// <summary>
	/// closeDelegate runs first, then the base close, which also reloads the tutorial.
	/// </summary>
	public override void ClosePopup()
	{
		if (closeDelegate != null)
		{
			closeDelegate();
		}
		base.ClosePopup();
	}
}
