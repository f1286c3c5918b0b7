/*
 * Popup that locks the screen without an image on Start, then, after a frame drop, unlocks it and
 * calls CreateFinished; doClose closes it.
 */
using UnityEngine;

public class cUIPopupAttribute : PopupBase
{
	#region MonoBehaviour functions

	public override void Start()
	{
		base.Start();

		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(delegate()
		{
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});
	}

	#endregion MonoBehaviour functions

	#region functions

	private void doClose()
	{
		ClosePopup();
	}

	#endregion functions
}
