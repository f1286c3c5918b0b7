/*
 * In-battle pause popup. While mIsPause holds, Update forces Time.timeScale to 0 every frame, and
 * Continue clears the flag and closes the popup. Other buttons open option or help popups or leave
 * the battle through LoadLevel. LoadLevel ends the battle core, deactivates the controller,
 * restores normal time and changes scene, and most exits first reset CoreType to None. Two static
 * helpers switch the battle cameras and UI off and on.
 */
using UnityEngine;

public class cUIPopupPause : PopupBase
{
	public float RestoreTimeScale = 1.0f;
	/// <summary>
	/// Starts true, so time freezes from the popup's first Update; cleared by Continue and by
	/// LoadLevel.
	/// </summary>
	private bool mIsPause = true;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Update()
	{
		base.Update();

		// Reapplied every frame, so any other code that sets a nonzero scale while paused is
		// undone on the next frame.
		if ( 0 != Time.timeScale && mIsPause)
		{
			Time.timeScale = 0;
		}
	}

	private void OnContinueButton()
	{
		// Cleared before closing so Update stops forcing the freeze.
		mIsPause = false;
		ClosePopupDecreasDepths();
	}

	private void OnOptionButton()
	{
		// 인게임 옵션 팝업 호출.
		GameObject popup = LocalDefine.GetPopupPrefab("Popup_GameOption");
		// The option popup is attached under the fader camera and switched to its in-game mode.
		GameObject newPopup = NGUITools.AddChild(cFader.Instance.Camera.gameObject, popup);
		cGameOption inGameOption = newPopup.GetComponent<cGameOption>();
		inGameOption.SetInagme();
	}

	private void OnHelpButton()
	{
		// 전투 도움말 팝업 Open.
		GameObject popup = LocalDefine.GetPopupPrefab("Popup_Battle_Help");
		GameObject newPopup = NGUITools.AddChild(cFader.Instance.Camera.gameObject, popup);
		cUIBattleHelpPopup tutorialInformationPopup = newPopup.GetComponent<cUIBattleHelpPopup>();
		// The pause popup hides itself while help is open and comes back when help closes. While
		// hidden its Update does not run, so the freeze is not reapplied meanwhile.
		tutorialInformationPopup.closedCallback = delegate() {
			this.gameObject.SetActive(true);
		};

		this.gameObject.SetActive(false);
	}

	private void OnLobbyButton()
	{
		// fader 색조정 초기화.
		cFader.restoreColor();
		// UISkipEvent 제거.
		cUISkipEvent.Close();
		// Saved retry data is discarded when leaving an elite stage or a guild battle; the field,
		// guild and guild battle exits repeat this check.
		DataFormStage df = GlobalStageSetting.Instance ().GetStage ();
		if (( null != df && LocalDefine.IsEliteStage (df.type) ) || GlobalData.Instance.CoreType == ECoreType.GuildBattle)
		{
			cCustomRetryData.Instance.DeleteBattleData ();
		}

        // The check above must run before this reset, since it reads the GuildBattle core type.
        GlobalData.Instance.CoreType = ECoreType.None;
		this.LoadLevel("Lobby");
    }

	private void OnFieldButton()
	{
		// fader 색조정 초기화.
		cFader.restoreColor();
		// UISkipEvent 제거.
		cUISkipEvent.Close();
		DataFormStage df = GlobalStageSetting.Instance ().GetStage ();
		if (( null != df && LocalDefine.IsEliteStage (df.type) ) || GlobalData.Instance.CoreType == ECoreType.GuildBattle)
		{
			cCustomRetryData.Instance.DeleteBattleData ();
		}
        GlobalData.Instance.CoreType = ECoreType.None;
		this.LoadLevel("BattleField");
    }

	private void OnGuildButton()
	{
		DataFormStage df = GlobalStageSetting.Instance ().GetStage ();
		if (( null != df && LocalDefine.IsEliteStage (df.type) ) || GlobalData.Instance.CoreType == ECoreType.GuildBattle)
		{
			cCustomRetryData.Instance.DeleteBattleData ();
		}
        GlobalData.Instance.CoreType = ECoreType.None;
		this.LoadLevel("GuildLobby");
    }

	private void OnGuildBossInfoButton()
	{
		// Shares the guild raid lobby exit.
		OnGuildRaidLobbyButton();
	}

	private void OnGuildRaidLobbyButton()
	{
		GlobalData.Instance.CoreType = ECoreType.None;
		this.LoadLevel("GuildRaidTeamLobby");
	}

	private void OnFriendRaidLobbyButton()
	{
		GlobalData.Instance.CoreType = ECoreType.None;
		this.LoadLevel("FriendRaidTeamLobby");
	}

	private void OnGlobalRaidLobbyButton()
	{
		GlobalData.Instance.CoreType = ECoreType.None;
		this.LoadLevel("GlobalRaidTeamLobby");
	}

    private void OnBossListButton() {
        GlobalData.Instance.CoreType = ECoreType.None;
        this.LoadLevel("FriendRaidList");
    }

    [System.Obsolete("이 메소드는 사용되지 않습니다.")]
	private void OnGuildWarButton()
	{
		GlobalData.Instance.CoreType = ECoreType.None;
		this.LoadLevel("GuildWarLobby");
	}

	private void OnGuildBattleButton()
	{
		DataFormStage df = GlobalStageSetting.Instance ().GetStage ();
		if (( null != df && LocalDefine.IsEliteStage (df.type) ) || GlobalData.Instance.CoreType == ECoreType.GuildBattle)
		{
			cCustomRetryData.Instance.DeleteBattleData ();
		}
		GlobalData.Instance.CoreType = ECoreType.None;
		this.LoadLevel("GuildBattleTeamLobby");
	}

	private void OnColosseumButton()
	{
		// Unlike most exits, this one keeps the current CoreType.
		this.LoadLevel("ColosseumLobby");
	}

	private void OnEventPVPButton()
	{
		// When the current event PvP is outside its allowed dates, a notice appears and the popup
		// stays open and paused.
		if (cEventPVPManager.Instance.IsExceptDate (cEventPVPManager.Instance.CurrEventPVPSeq, false)) {
			Popup.Show (DataString.Get ("UI_TITLE_NOTICE"), DataString.Get ("UI_LABEL_CONDITION_LIMIT_DATE"));
			return;
		}
		GlobalData.Instance.CoreType = ECoreType.EventPVP;
		this.LoadLevel("EventPVPLobby");
	}

	private void OnPlunderButton()
	{
	}

	private void OnInfiniteOrdealButton()
	{
		this.LoadLevel("InfiniteOrdeal");
	}

	private void OnInfiniteChallengeButton()
	{
		this.LoadLevel ("InfiniteChallenge");
	}

	private void OnNewLandButton()
	{
		this.LoadLevel("NewLandLobby_New");
	}
	
	private void OnNewLandDetail()
	{
		cNewLandManager.Instance.mIsShowDetailMenu = true;
		this.LoadLevel("NewLandLobby_New");
	}

	private void OnGuildStruggleMap()
	{
		cNewLandManager.Instance.mIsShowDetailMenu = true;
		// Flags are set before the query, but the scene loads only on Success; on failure the
		// popup stays open with the flags already set.
		GlobalData.Instance.GoToStruggleMap = true;
		cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleMyInfo((cGuildStruggleQuery.EResult res) =>
		{
			if (cGuildStruggleQuery.EResult.Success == res)
			{
				this.LoadLevel("GuildStruggleLobby");
			}
		});
	}

	/// <summary>
	/// Disables the battle camera rig, the main and HUD UI cameras and, when present, the HP bar
	/// camera, and hides the additive icons. Does nothing when there is no battle view.
	/// </summary>
	public static void TurnOffBattleUI()
	{
		if (cBattleView.ViewInstance != null)
		{
			cBattleView.ViewInstance.BattleCameraParent.SetActive(false);
			cBattleView.ViewInstance.BattleUI.MainUICamera.enabled = false;
			cBattleView.ViewInstance.BattleUI.HudUICamera.enabled = false;
			if (null != cBattleView.ViewInstance.BattleUI.HPBarUICam)
			{
				cBattleView.ViewInstance.BattleUI.HPBarUICam.enabled = false;
			}

			cBattleView.ViewInstance.BattleUI.UpdateShowAddtiveIcon(false, true);
		}
	}

	/// <summary>
	/// Reverses TurnOffBattleUI; the additive icons return only when a battle controller exists,
	/// following its ShowAddtiveIcon.
	/// </summary>
	public static void TurnOnBattleUI()
	{
		if (cBattleView.ViewInstance != null)
		{
			cBattleView.ViewInstance.BattleCameraParent.SetActive(true);
			cBattleView.ViewInstance.BattleUI.MainUICamera.enabled = true;
			cBattleView.ViewInstance.BattleUI.HudUICamera.enabled = true;
			if (null != cBattleView.ViewInstance.BattleUI.HPBarUICam)
			{
				cBattleView.ViewInstance.BattleUI.HPBarUICam.enabled = true;
			}
			if (cBattleView.ViewInstance.BattleController != null)
			{
				cBattleView.ViewInstance.BattleUI.UpdateShowAddtiveIcon(cBattleView.ViewInstance.BattleController.ShowAddtiveIcon, true);
			}
		}
	}

	private void LoadLevel(string level)
	{
		// Clearing the flag first keeps Update from freezing time again in the frames before the
		// new scene loads.
		mIsPause = false;

		cBattleView bv = cBattleView.ViewInstance;
		if (bv != null && bv.BattleController != null)
		{
			// The running battle is moved to EndGame and its controller deactivated before
			// leaving.
			bv.BattleController.Core.SetState(cBattleCoreBase.EState.EndGame);
			bv.BattleController.gameObject.SetActive(false);
		}

		// Time.timeScale carries over between scenes in Unity, so normal time is restored before
		// the change.
		Time.timeScale = 1.0f;
		RestoreTimeScale = 1.0f;
		SceneChanger.LoadLevel(level);
	}
}
