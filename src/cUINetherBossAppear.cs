/*
 * Popup that, once started, waits for a frame drop and three end-of-frame yields, then unlocks the
 * screen and calls CreateFinished; OnGotoRaidBoss navigates to the raid selection screen.
 */
using System.Collections;
using UnityEngine;

public class cUINetherBossAppear : PopupBase
{
	#region functions

	private void OnGotoRaidBoss()
	{
		cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.Raid_Select);
	}

	#endregion functions

	#region MonoBehaviour functions

	public override void Start()
	{
		base.Start();
		LocalDefine.WaitFrameDrop(delegate()
		{
			StartCoroutine(_cor_delay());
		});
	}
	
	private IEnumerator _cor_delay()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		ScreenLock.Instance.UnLock();
		CreateFinished();
	}

	#endregion MonoBehaviour functions
}
