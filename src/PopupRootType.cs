/*
 * Provides a popup that replaces the screen. Before it joins the stack, it collects the visible
 * popups from the top down, including the nearest earlier root popup, or the "UI Root" object when
 * there is none. It marks them hidden and either deactivates them or moves them away and disables
 * their cameras. Closing restores them the same way before the base close, and fading is turned
 * off so switches are immediate.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupRootType : PopupBase
{
	public enum HideType
	{
		Inactive,
		Hidden
	};
	public HideType mHideType = HideType.Inactive;

	private List<GameObject> mPreviousRoot = new List<GameObject>();

	private List<GameObject> mHideCameraList = new List<GameObject>();

	#region PopupBase Functionality
	protected override void SetBase(PopupBase popup)
	{
		// SetRoot runs before base.SetBase, so this popup is not yet in the stack that SetRoot
		// scans.
		SetRoot(IsHidePreviousPopup());

		base.SetBase(popup);
	}

	protected virtual bool IsHidePreviousPopup() { return true; }
	#endregion PopupBase

	#region User Function
	private void SetRoot(bool is_hide_previous)
	{
		mbUseAlpha = false;

		bool previousRoot = false;

		for (int i = 0; i < PopupBase.PopupStack.Count; i++)
		{
			if (PopupBase.PopupStack[i].IsHidePopup == false)
			{
				// Any exception, such as touching gameObject on a destroyed entry, is ignored and
				// that entry is skipped.
				try
				{
					mPreviousRoot.Add(PopupBase.PopupStack[i].gameObject);

					if (PopupBase.PopupStack[i] is PopupRootType)
					{
						// The scan stops at the first earlier root popup, so popups beneath it are
						// left alone.
						previousRoot = true;
						break;
					}
				}
				catch (System.Exception)
				{
				}
			}
		}

		if (previousRoot == false)
		{
			GameObject obj = GameObject.Find("UI Root");
			if (obj != null)
			{
				mPreviousRoot.Add(obj);
			}
		}

		if (is_hide_previous == true)
		{
			for (int i = 0; i < mPreviousRoot.Count; i++)
			{
				PopupBase popup_base = mPreviousRoot[i].GetComponent<PopupBase>();
				if (popup_base != null)
				{
					popup_base.IsHidePopup = true;
				}

				switch (mHideType)
				{
					case HideType.Inactive:
						mPreviousRoot[i].SetActive(false);
						break;
					case HideType.Hidden:
						HiddenPreviousRoot(mPreviousRoot[i]);
						break;
				}
			}
		}
	}

	protected override void ClosePopupDecreasDepths()
	{
		for (int i = 0; i < mPreviousRoot.Count; i++)
		{
			// Objects destroyed while hidden are skipped.
			if (mPreviousRoot[i] == null) continue;

			PopupBase popup_base = mPreviousRoot[i].GetComponent<PopupBase>();
			if (popup_base != null)
			{
				popup_base.IsHidePopup = false;
			}

			switch (mHideType)
			{
				case HideType.Inactive:
					mPreviousRoot[i].SetActive(true);
					break;
				case HideType.Hidden:
					ShowPreviousRoot(mPreviousRoot[i]);
					break;
			}
		}
		if (mPreviousRoot != null) mPreviousRoot.Clear();

		base.ClosePopupDecreasDepths();
	}

	protected virtual void HiddenPreviousRoot(GameObject obj)
	{
		// Moves the object 10000 units on each axis and disables its cameras, keeping a record of
		// them to re-enable later.
		obj.transform.localPosition = new Vector3(10000, 10000, 10000);

		Camera[] hideCamera = obj.GetComponentsInChildren<Camera>();
		for (int i = 0; i < hideCamera.Length; i++)
		{
			mHideCameraList.Add(hideCamera[i].gameObject);
			hideCamera[i].gameObject.SetActive(false);
		}
	}

	protected virtual void ShowPreviousRoot(GameObject obj)
	{
		obj.transform.localPosition = new Vector3(0, 0, 0);

		// All recorded cameras come back on the first call, and the list is then cleared.
		for (int i = 0; i < mHideCameraList.Count; i++)
		{
			mHideCameraList[i].gameObject.SetActive(true);
		}

		mHideCameraList.Clear();
	}
	#endregion User Function
}
