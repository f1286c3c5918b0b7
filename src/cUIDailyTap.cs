/*
 * One day tab of the daily dungeon popup: it stores the popup and the field number of its slot,
 * shows lock, disabled and selected states, and on click asks the popup to reload with its field.
 */
using UnityEngine;

public class cUIDailyTap : MonoBehaviour {

	public GameObject mLock;
	public GameObject mLockObject;
	public GameObject mSelect;
	
	private cUIDailyDungeon mMain;
	private int mFieldInfoNo;
	private bool mIsLock;
	public bool IsLock { get { return mIsLock; } }

	public void SetData(cUIDailyDungeon main, int field_info_no)
	{
		mMain = main;
		mFieldInfoNo = field_info_no;
	}
	
	public void LockActive(bool tf)
	{
		mLock.SetActive(tf);
		mIsLock = tf;
	}

	public void DisableButton()
	{
		mLock.SetActive(true);
		if(mIsLock)
		{
			mLockObject.SetActive(true);
		}
		else
		{
			mLockObject.SetActive(false);
		}
		mSelect.SetActive(false);
	}
	
	public void SelectActive(bool tf)
	{
		mSelect.SetActive(tf);
	}

	public void onSelect()
	{
		// Ignored unless the popup is on its daily tab, so day tabs cannot switch a gold or exp
		// dungeon.
		if(mMain.CurrentSelectTab != 0) return;

		mMain.RefreshData(mFieldInfoNo);
	}
	
}
