/*
 * Shows the guild struggle victory result. Awake uses CoreType to choose the reward panel for a
 * live struggle or the no-reward panel for a replay. Start plays the occupation clip, then a
 * second clip, and unlocks the screen after a frame wait before signalling CreateFinished. SetData
 * fills the castle, space and per-minute bonus labels from game data. The map button refreshes
 * three sets of server data before reloading the struggle lobby.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cUIResultWinGuildStruggle : cGameResultPopupBase
{
	//------------------------------------------------------------
	// member variable
	//------------------------------------------------------------
	[Header("Rewards")]
	public GameObject	obj_RewardRoot				=	null;
	public UILabel		CastleSpaceName				=	null;
	public UILabel		OksaePointGet				=	null;
	public UILabel		OccupyPointGet				=	null;

	[Space(3)]
	public GameObject	obj_NoRewardInReplayRoot	=	null;

	private int			mCastleInfoNo				=	0;

	ParticleSystem[]	effects	=	null;

	//------------------------------------------------------------
	// event method
	//------------------------------------------------------------
	public override void Awake()
	{
		base.Awake();
		Time.timeScale		= 1.0f;

		// Any other core type leaves both panels in their prefab state.
		switch (GlobalData.Instance.CoreType)
		{
			case ECoreType.GuildStruggle:
				{
					obj_RewardRoot.SetActive(true);
					obj_NoRewardInReplayRoot.SetActive(false);
				}break;

			case ECoreType.GuildStruggleReplay:
				{
					obj_RewardRoot.SetActive(false);
					obj_NoRewardInReplayRoot.SetActive(true);
				}break;
		}
	}

	public override void Start()
	{
		base.Start();

		StartCoroutine(StartAnimation());
	}

	IEnumerator StartAnimation()
	{
		AnimationClip clip = GetComponent<Animation>().GetClip("mission_result_win_plunder Occupat");
		GetComponent<Animation>().Play("mission_result_win_plunder Occupat");
		AnimationState state = GetComponent<Animation>()["mission_result_win_plunder Occupat"];
		// Speed 1 keeps the clip's real duration equal to clip.length, which is what the wait
		// below relies on.
		state.speed = 1.0f;

		yield return new WaitForSeconds(clip.length);
		AnimationAfter();
	}

	void AnimationAfter()
	{
		GetComponent<Animation>().Play("mission_result_win_new_3");

		// The screen stays locked until the frame wait finishes, and CreateFinished fires only
		// after it is unlocked.
		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(delegate () 
		{
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});

		// Turns off playOnAwake on every child particle system once the follow-up clip is playing.
		effects = transform.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < effects.Length; ++i)
		{
			effects[i].playOnAwake = false;
		}
	}

	//------------------------------------------------------------
	// external method
	//------------------------------------------------------------
	public void SetData(int castle_info_no, int space_num)
	{
		mCastleInfoNo	=	castle_info_no;

		SetTextInfo(castle_info_no, space_num);
	}

	/// <summary>
	/// If the castle record or the space record is missing, the method returns before touching any
	/// label, and the prefab text stays.
	/// </summary>
	void SetTextInfo(int castle_info_no, int space_num)
	{
		DataFormGuildCastleInfo castle_info_data = GameData.Instance.mGuildCastleInfo.Get(castle_info_no);
		if (castle_info_data == null)
			return;

		DataFormGuildCastleSpaceInfo space_info_data = GameData.Instance.mGuildCastleSpaceInfo.GetBySpaceNum(castle_info_no, space_num);
		if (space_info_data == null)
			return;

		// Joins the castle name, the localized space word and the space number, separated by
		// spaces.
		CastleSpaceName.text	= LocalDefine.GetConcatString(new object[] { castle_info_data.castle_name, " ", DataString.Get("UI_TEXT_GUILD_STRUGGLE_SPACE"), " ", space_info_data.space_num });
		OksaePointGet.text		= DataString.Get("UI_TEXT_GAIN_PER_MINUTE", new object[] { "<>NUM<>", space_info_data.token_bonus });

		// During hot time the occupy label uses hot_occupy_bonus instead of occupy_bonus. The
		// token bonus is the same either way.
		if (cGuildStruggleManager.Instance.IsHotTime)
			OccupyPointGet.text	= DataString.Get("UI_TEXT_GET_POINT_PER_MINUTE", new object[] { "<>NUM<>", space_info_data.hot_occupy_bonus });
		else
			OccupyPointGet.text	= DataString.Get("UI_TEXT_GET_POINT_PER_MINUTE", new object[] { "<>NUM<>", space_info_data.occupy_bonus });
	}

	//------------------------------------------------------------
	// button event
	//------------------------------------------------------------
	void OnGuildStruggleMap()
	{
		//	길트전 맵을 재로딩해야 되니까
		cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleInfo(GlobalData.Instance.UserInfo.mGuildNo, delegate (cGuildStruggleQuery.EResult result)
		{
			// Three queries are chained: struggle info, search, then the player's own info. Any
			// failure stops the chain, and no scene loads.
			if (result == cGuildStruggleQuery.EResult.Success)
			{
				cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleSearch(delegate (cGuildStruggleQuery.EResult result2)
				{
					if (result2 == cGuildStruggleQuery.EResult.Success)
					{
						cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleMyInfo(delegate (cGuildStruggleQuery.EResult result3)
						{
							if (result3 == cGuildStruggleQuery.EResult.Success)
							{
								GlobalData.Instance.CoreType = ECoreType.None;
								GlobalData.Instance.GoToStruggleMap = true;
								SceneChanger.LoadLevel("GuildStruggleLobby");
							}
						});
					}
				});
			}
		});
	}

	protected void OnLobbyButton()
	{
		// Clears the core type, starts loading the lobby, then closes this popup.
		GlobalData.Instance.CoreType		= ECoreType.None;
		SceneChanger.LoadLevel("Lobby");

		ClosePopup();
	}

	void SoundOccupySwordPlay()
    {
        ESoundManager.Instance.Play(2145, false);
    }

	void SoundOccupyTextPlay()
	{
        ESoundManager.Instance.Play(2146, false);
    }

	void SoundOccupyShowLandPlay()
	{
        ESoundManager.Instance.Play(2147, false);
    }
}
