/*
 * Plays the "Popup_UnderWorld_End" animation with the screen locked, then unlocks the screen,
 * closes the popup and runs PlayAfterCallback. Start also runs the frame-drop delay used by the
 * other popups, which unlocks and calls CreateFinished, so UnLock is called from both coroutines.
 */
using System.Collections;
using UnityEngine;

public class cUINetherWorldEnd : PopupBase
{
	#region members

	public ResultHandler PlayAfterCallback;
	public Animation Ani;

	#endregion members

	#region MonoBehaviour functions

	public override void Start()
	{
		StartCoroutine(PlayAnimation());

		base.Start();
		LocalDefine.WaitFrameDrop(delegate()
		{
			StartCoroutine(_cor_delay());
		});
	}

	private IEnumerator PlayAnimation()
	{
		ScreenLock.Instance.LockWithoutImg();
		AnimationClip clip = Ani.GetClip("Popup_UnderWorld_End");
		Ani.Play("Popup_UnderWorld_End");
		// The wait lasts the clip's length; PlayAfterCallback runs only after ClosePopup.
		yield return new WaitForSeconds(clip.length);
		ScreenLock.Instance.UnLock();

		ClosePopup();

		if(PlayAfterCallback != null)
			PlayAfterCallback();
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
