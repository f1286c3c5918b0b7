/*
 * Shows the guild struggle defeat result. After resetting the time scale, it plays two animation
 * clips back to back. Its buttons lead either to the main lobby or, after reloading struggle info
 * and search data from the server, to the guild struggle map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cUIResultLoseGuildStruggle : cGameResultPopupBase
{
	private	AnimationState	mCurrentAnimationState	=	null;

	public override void Awake()
	{
		base.Awake();
		// WaitForSeconds in StartAnimation uses scaled time, so restoring a scale of 1 makes it
		// wait exactly one clip length.
		Time.timeScale		= 1.0f;

		UpdateSubject(new cAchieveExistParam());
	}

	public override void Start()
	{
		base.Start();

		StartCoroutine(StartAnimation());
	}

	//------------------------------------------------------------
	// external method
	//------------------------------------------------------------
	public void SetData(int castle_info_no, int space_num)
	{
	}
	//------------------------------------------------------------
	// local method
	//------------------------------------------------------------
	IEnumerator StartAnimation()
	{
		string anim_name = "friend_resultlose";

		AnimationClip clip = GetComponent<Animation>().GetClip(anim_name);
		GetComponent<Animation>().Play(anim_name);		
		mCurrentAnimationState = GetComponent<Animation>()[anim_name];

		// The second clip starts only after the first has run for its full length.
		yield return new WaitForSeconds(clip.length);

		anim_name = "pvp_resultlose_new_2";

		clip = GetComponent<Animation>().GetClip(anim_name);
		GetComponent<Animation>().Play(anim_name);
		mCurrentAnimationState = GetComponent<Animation>()[anim_name];
	}

	//------------------------------------------------------------
	void OnGuildStruggleMap()
	{
		//	길트전 맵을 재로딩해야 되니까
		cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleInfo(GlobalData.Instance.UserInfo.mGuildNo, delegate (cGuildStruggleQuery.EResult result)
		{
			// Both queries must succeed in order. A failure at either step stops the chain, and
			// the result screen stays open.
			if (result == cGuildStruggleQuery.EResult.Success)
			{
				cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleSearch(delegate (cGuildStruggleQuery.EResult result2)
				{
					if (result2 == cGuildStruggleQuery.EResult.Success)
					{
						// The core type is cleared and GoToStruggleMap is set before the scene
						// load begins.
						GlobalData.Instance.CoreType		= ECoreType.None;
						GlobalData.Instance.GoToStruggleMap = true;
						SceneChanger.LoadLevel("GuildStruggleLobby");
					}
				});
			}
		});
	}
	//------------------------------------------------------------
	// button click method
	//------------------------------------------------------------
	protected void OnLobbyButton()
	{
		// Clears the guild struggle core type before returning to the main lobby.
		GlobalData.Instance.CoreType		= ECoreType.None;
        SceneChanger.LoadLevel("Lobby");
    }
}
