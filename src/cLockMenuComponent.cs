// Lock mark of a menu button: shows the lock while the lock-menu table keeps the menu closed, and tells the screen when it opens.
using UnityEngine;

public class cLockMenuComponent : MonoBehaviour
{
	public delegate void UnlockDelegate(cLockMenuComponent comp);

	public int			info_no;		// lock_menu_info_no
	public GameObject	LockObject;		// 잠겨 있는 동안 보이는 표시

	private bool			mIsLock;
	private UnlockDelegate	mUnlockCallback;

	void Awake()
	{
		mIsLock = cLockMenuManager.Instance.IsLock(info_no);
		ShowLock();
	}

	// 잠겨 있던 메뉴가 열리면 불린다.
	public void UnlockCallback(UnlockDelegate callback)
	{
		mUnlockCallback = callback;
	}

	public void Refresh()
	{
		bool is_lock = cLockMenuManager.Instance.IsLock(info_no);
		bool is_unlocked = mIsLock && !is_lock;
		mIsLock = is_lock;
		ShowLock();

		if (is_unlocked && mUnlockCallback != null)
			mUnlockCallback(this);
	}

	private void ShowLock()
	{
		if (LockObject != null)
			LockObject.SetActive(mIsLock);
	}
}
