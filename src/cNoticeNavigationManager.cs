// Notice navigation: when a server notice (plundered land, lost castle ...) is on, the lord pops up once per session with the notice_navi_info line and a shortcut to the screen.
using System.Collections.Generic;
using UnityEngine;

public class cNoticeNavigationManager
{
	/// <summary>
	/// Condition kinds of notice_navi_info; 0 is an unused slot.
	/// </summary>
	public enum ECondition
	{
		None = 0,
		Notify = 1,		// value: GlobalData.cNotifyInfo notify type that must be on
	}

	private static cNoticeNavigationManager gInstance;

	private bool mIsActiveNotiNavi;
	private GameObject mPopup;
	private HashSet<int> mShownNotice = new HashSet<int>();

	public static cNoticeNavigationManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = new cNoticeNavigationManager();
			}
			return gInstance;
		}
	}

	public void SetActiveNotiNavi(bool is_active)
	{
		mIsActiveNotiNavi = is_active;
		if (!is_active)
		{
			mPopup = null;
		}
	}

	/// <summary>
	/// Shows the first notice (lowest order_no) whose conditions hold and that was not shown yet.
	/// </summary>
	public void ShowNoticeNavigationByCheckNoti()
	{
		if (mIsActiveNotiNavi || !cGameOption.IsShowNoticeNavi || cMacroAutoPlay.Instance.isSkipNotiNavi)
			return;

		DataFormNoticeNavi notice = FindNotice();
		if (notice == null)
			return;

		string desc = PickTalk(notice);
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_PlunderNotice");
		mPopup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIPlunderNotice ui = mPopup.GetComponent<cUIPlunderNotice>();
		if (ui == null)
		{
			Object.Destroy(mPopup);
			mPopup = null;
			return;
		}

		mShownNotice.Add(notice.notice_no);
		mIsActiveNotiNavi = true;
		ui.SetData(GlobalData.Instance.UserInfo.LordInfo.mlordInfoNo, desc, (cGotoNavigationManager.ENavigationInfo)notice.navigation_info_no);
	}

	/// <summary>
	/// On logout: closes the notice and forgets what was shown.
	/// </summary>
	public void DestroyManager()
	{
		if (mPopup != null)
		{
			Object.Destroy(mPopup);
		}
		gInstance = null;
	}

	private DataFormNoticeNavi FindNotice()
	{
		DataFormNoticeNavi found = null;
		List<DataFormNoticeNavi> list = GameData.Instance.mNoticeNavi.ToList();
		for (int i = 0; i < list.Count; ++i)
		{
			DataFormNoticeNavi notice = list[i];
			if (mShownNotice.Contains(notice.notice_no) || !IsConditionMet(notice))
				continue;

			if (found == null || notice.order_no < found.order_no)
				found = notice;
		}
		return found;
	}

	private bool IsConditionMet(DataFormNoticeNavi notice)
	{
		bool has_condition = false;
		for (int i = 0; i < notice.condition.Length; ++i)
		{
			switch ((ECondition)notice.condition[i])
			{
				case ECondition.None:
					continue;
				case ECondition.Notify:
					if (!GlobalData.Instance.mNotifyInfo.isNotify(notice.value[i]))
						return false;
					break;
				default:
					return false;
			}
			has_condition = true;
		}
		return has_condition;
	}

	private string PickTalk(DataFormNoticeNavi notice)
	{
		List<string> talks = new List<string>();
		for (int i = 0; i < notice.talk.Length; ++i)
		{
			if (!string.IsNullOrEmpty(notice.talk[i]))
				talks.Add(notice.talk[i]);
		}
		if (talks.Count == 0)
			return string.Empty;
		return talks[Random.Range(0, talks.Count)];
	}
}
