/*
 * Runs the options popup, which has three tabs: environment, game info and alarms. Its toggles,
 * buttons and sliders write directly into static settings, Unity's frame-rate and quality
 * settings, the sound manager and cCustomPrefs, and ClosePopup calls the cCustomPrefs save
 * methods. Start reads the current engine and pref values to set each toggle's startsActive. When
 * a stored value matches no toggle, Start picks a default and writes it back. Alarm rows share one
 * static bit mask, mEachPushBitFlag, and changes made from this popup are passed on through
 * cUIRootPopup.QueryAlarmSwitch. The static DoLogOut clears session state and returns to the title
 * scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cGameOption : PopupBase
{
	/// <summary>
	/// Values for mPushKeyState; setPushKeyState stores any int without checking it against these.
	/// </summary>
	public const int _dPUSHKEY_STATE_NONE = 0;
	public const int _dPUSHKEY_STATE_SEND2SERVER = 2;
	public const int _dPUSHKEY_STATE_DONE = 3;
	/// <summary>
	/// Tab indices held in activeType; SetActiveTab compares them with each position in mBtnTap and
	/// mLblTap, so the tab order in those arrays must be 0, 1, 2.
	/// </summary>
	private const int ACTIVE_ENVIRONMENT = 0;
	private const int ACTIVE_GAMEINFO = 1;
	private const int ACTIVE_ALARM = 2;
	/// <summary>
	/// Levels passed to cQualitySetting as QualitySettings indices; a level at or beyond the
	/// project's defined count is ignored there.
	/// </summary>
	private const int GRAPHIC_LOW = 0;
	private const int GRAPHIC_MID = 1;
	private const int GRAPHIC_HIGH = 2;
	private cGameOption.cQualitySetting mQSetting;
	/// <summary>
	/// Entry i of mTogFPS and mTogQuality lines up with entry i of the value tables in
	/// SetTogFPSStartingState and SetTogQualityStartingState.
	/// </summary>
	public UIToggle[] mTogFPS = new UIToggle[3];
	public UIToggle[] mTogQuality = new UIToggle[3];
	public UIImageButton[] mBtnTap = new UIImageButton[3];
	public UILabel[] mLblTap = new UILabel[3];
	/// <summary>
	/// Index 0 is the "on" toggle and index 1 the "off" toggle; the code always sets both together
	/// so exactly one appears selected.
	/// </summary>
	public UIToggle[] mTogAllAlarm = new UIToggle[2];
	public UIToggle[] mTogNightAlarm = new UIToggle[2];
	public UIToggle mTogVibrate;
	public UIToggle mTogRandDmg;
	public UIToggle NoticeNavi;
	public UIToggle mTogSoundBGM;
	public UIToggle mTogSoundEffect;
	public UIGrid TapGrid;
	public UILabel mLblVersion;
	public UILabel mLblKakao_no;
	public GameObject mOption;
	public GameObject mGameInfo;
	public GameObject mAlarm;
	public GameObject mRandDamage;
	public GameObject mHungryApp;
	public GameObject mEndingCredit;
	public static int mPushKeyState = 0;
	// mPushKeyState 값: 2 = 키를 기다리는 중(매 프레임 확인), Request = 서버로 보냄
	public static class EPushKeyState { public const int Request = 3; }
	/// <summary>
	/// Master alarm switch; when false, the per-alarm rows are drawn greyed through
	/// cGameOptionAlarmProc.VisibleToggle.
	/// </summary>
	public static bool mbPushOn = true;
	public static string mPushAgreeDate = "-1";
	public static string mSMSAgreeDate = "-1";
	/// <summary>
	/// Per-alarm bit mask; 123 is 64+32+16+8+2+1, so every row bit used in Awake starts set while
	/// bit 4, the night-alarm bit, starts clear. DoLogOut resets it to this value.
	/// </summary>
	public static int mEachPushBitFlag = 123;
	public static bool mbVibration = true;
	public static bool mbRandDamage = true;
	public static bool IsShowNoticeNavi = true;
	/// <summary>
	/// Kept in 1..3 by the skill toggles; SetTogSkillCountStartingState resets any other value to
	/// 1.
	/// </summary>
	public static int mBattleSkillReserveCount = 1;
	/// <summary>
	/// Working copy filled in Start; the default of 26 equals the fallback target frame rate.
	/// </summary>
	private int TogTypeFPS = 26;
	private int TogTypeQuality = 1;
	private int SkillCount = 1;
	public UIToggle[] mTogSkillCount = new UIToggle[3];
	private int activeType;
	/// <summary>
	/// Hidden by SetInagme when the popup is opened during play.
	/// </summary>
	public GameObject[] IngameHideObject;
	/// <summary>
	/// Awake pairs entry i with entry i of its six-value bit table, so this array must not hold
	/// more than six rows.
	/// </summary>
	public cGameOptionAlarmProc[] mEachAlarms = new cGameOptionAlarmProc[6];
	public UISlider BGMSlider;
	public UILabel BGMValue;
	public UISlider EffectSoundSlider;
	public UILabel EffectSoundValue;
	/// <summary>
	/// Set by SetInagme; doBGM passes its negation to SetBgm.
	/// </summary>
	private bool mIsIngame;
	public UILabel DeviceModel;
	
	/// <summary>
	/// The first callback from each slider is swallowed without touching the volume; only later
	/// callbacks set it.
	/// </summary>
	private bool mbBGMFirstSkip;
	
	private bool mbSoundFirstSkip;
	
	/// <summary>
	/// Rows get their bit, the current mask and the master switch here, before Start, so their
	/// toggles show the stored state from the first frame.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		// Bit i belongs to mEachAlarms[i]; bit 4 is not in the table because the night toggles set
		// it through CheckEachToggle.
		int[] alarmBits = new int[]
		{
			1,
			8,
			16,
			32,
			2,
			64
		};
		int alarmCount = this.mEachAlarms.Length;
		for (int i = 0; i < alarmCount; i++)
		{
			this.mEachAlarms[i].SetData(this, alarmBits[i], cGameOption.mEachPushBitFlag, cGameOption.mbPushOn);
		}
		this.mRandDamage.SetActive(false);
	}

	private void Start()
	{
		// The lock is released only inside the callback, so CreateFinished runs after the frame
		// wait, not at the end of Start.
		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(delegate
		{
			ScreenLock.Instance.UnLock();
			base.CreateFinished();
		});
		this.doTabEnvironment();
		this.mQSetting = new cGameOption.cQualitySetting();
		// -1 is Unity's platform-default target; it is replaced with 26 so the FPS toggles have a
		// concrete value to match.
		if (Application.targetFrameRate == -1)
		{
			Application.targetFrameRate = 26;
		}
		this.TogTypeFPS = Application.targetFrameRate;
		// Levels above 2 match no toggle, and SetTogQualityStartingState then falls back to level
		// 1.
		this.TogTypeQuality = QualitySettings.GetQualityLevel();
		this.SkillCount = cGameOption.mBattleSkillReserveCount;
		// targetTypeText is built but never shown.
		string targetTypeText = string.Empty;
		if (!GlobalData.mbSkipTuto)
		{
			targetTypeText = Connector._TARGET_TYPE[Connector.mTargetType];
		}
		else
		{
			targetTypeText = Connector._TARGET_TYPE[Connector.mTargetType];
			targetTypeText += " skip tuto";
		}
		this.mLblKakao_no.text = GlobalData.Instance.UserInfo.mNick;
		this.mLblVersion.text = string.Format("v{0} build{1}", GlobalData.Version, GlobalData.Build);
		this.DeviceModel.gameObject.SetActive(false);
		this.mEndingCredit.SetActive(false);
		this.mHungryApp.SetActive(false);
		// Each of these sets startsActive and may also change the stored setting when the current
		// value is not one of the offered choices.
		this.SetTogFPSStartingState(this.TogTypeFPS);
		this.SetTogQualityStartingState(this.TogTypeQuality);
		this.SetTogSkillCountStartingState(this.SkillCount);
		this.mTogVibrate.startsActive = cGameOption.mbVibration;
		this.mTogRandDmg.startsActive = cGameOption.mbRandDamage;
		this.NoticeNavi.startsActive = cGameOption.IsShowNoticeNavi;
		// Missing prefs default to 1, so music and effects count as on until they are turned off.
		this.mTogSoundBGM.startsActive = (cCustomPrefs.GetInt(PlayerPrefsString.GetBGM(), 1) == 1);
		this.mTogSoundEffect.startsActive = (cCustomPrefs.GetInt(PlayerPrefsString.GetSound(), 1) == 1);
		// UpdateSoundUI positions the sliders from the sound manager, not from these prefs.
		this.UpdateSoundUI();
		this.mTogAllAlarm[0].value = cGameOption.mbPushOn;
		this.mTogAllAlarm[1].value = !cGameOption.mbPushOn;
		// Night alarm state lives in bit 4 of the shared mask; with the default 123 the bit is
		// clear, so the "off" toggle is selected.
		bool value = (cGameOption.mEachPushBitFlag & 4) != 0;
		this.mTogNightAlarm[0].value = value;
		this.mTogNightAlarm[1].value = !value;
		this.TapGrid.Reposition();
	}

	/// <summary>
	/// doBGM reads the flag set here, so call this after the popup is created and before the player
	/// uses the music toggle.
	/// </summary>
	public void SetInagme()
	{
		this.mIsIngame = true;
		for (int i = 0; i < this.IngameHideObject.Length; i++)
		{
			this.IngameHideObject[i].SetActive(false);
		}
	}

	public static void setPushKeyState(int s)
	{
		cGameOption.mPushKeyState = s;
	}

	/// <summary>
	/// Vsync is turned off so that targetFrameRate is honoured; this handler sets 16 fps, saves it
	/// and records it as the toggle value.
	/// </summary>
	public void doFPS24()
	{
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 16;
		cCustomPrefs.SetInt(PlayerPrefsString.GetTargetFrameRate(), Application.targetFrameRate, false);
		this.TogTypeFPS = 16;
	}

	public void doFPS30()
	{
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 26;
		cCustomPrefs.SetInt(PlayerPrefsString.GetTargetFrameRate(), Application.targetFrameRate, false);
		this.TogTypeFPS = 26;
	}

	public void doFPS60()
	{
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 30;
		cCustomPrefs.SetInt(PlayerPrefsString.GetTargetFrameRate(), Application.targetFrameRate, false);
		this.TogTypeFPS = 30;
	}

	/// <summary>
	/// The three graphics handlers pass levels 0, 1 and 2; cQualitySetting ignores a repeat of the
	/// current level.
	/// </summary>
	public void doGraphicLow()
	{
		this.mQSetting.setQualitySetting(0);
	}

	public void doGraphicMid()
	{
		this.mQSetting.setQualitySetting(1);
	}

	public void doGraphicHigh()
	{
		this.mQSetting.setQualitySetting(2);
	}

	public void doSkillReserve1()
	{
		this.doSkillReserveCount(1);
	}

	public void doSkillReserve2()
	{
		this.doSkillReserveCount(2);
	}

	public void doSkillReserve3()
	{
		this.doSkillReserveCount(3);
	}

	/// <summary>
	/// There is no range check here; the three callers pass 1, 2 or 3.
	/// </summary>
	private void doSkillReserveCount(int count)
	{
		cGameOption.mBattleSkillReserveCount = count;
		cCustomPrefs.SetInt(PlayerPrefsString.GetBattleSkillReserveCount(), count, false);
	}

	/// <summary>
	/// Selects the toggle whose table value equals _type and clears the rest. For example, a stored
	/// 60 leaves all three unselected, so doFPS30 then sets 26 and mTogFPS[1] is turned on.
	/// </summary>
	private void SetTogFPSStartingState(int _type)
	{
		int[] fpsOptions = new int[]
		{
			16,
			26,
			30
		};
		bool isMatched = false;
		for (int i = 0; i < this.mTogFPS.Length; i++)
		{
			// isMatched latches true once any entry matches, and later entries cannot reset it.
			if (!isMatched)
			{
				isMatched = (fpsOptions[i] == _type);
			}
			this.mTogFPS[i].startsActive = (fpsOptions[i] == _type);
		}
		if (!isMatched)
		{
			this.doFPS30();
			this.mTogFPS[1].startsActive = true;
		}
	}

	/// <summary>
	/// Same scheme for quality; an unmatched level calls doGraphicMid, which changes the engine
	/// level to 1 and saves it.
	/// </summary>
	private void SetTogQualityStartingState(int _type)
	{
		int[] qualityLevels = new int[]
		{
			0,
			1,
			2
		};
		bool isMatched = false;
		for (int i = 0; i < this.mTogQuality.Length; i++)
		{
			if (!isMatched)
			{
				isMatched = (qualityLevels[i] == _type);
			}
			this.mTogQuality[i].startsActive = (qualityLevels[i] == _type);
		}
		if (!isMatched)
		{
			this.doGraphicMid();
			this.mTogQuality[1].startsActive = true;
		}
	}

	/// <summary>
	/// Same scheme for skill count; an unmatched count is reset to 1 and the first toggle is
	/// selected.
	/// </summary>
	private void SetTogSkillCountStartingState(int _count)
	{
		int[] skillCounts = new int[]
		{
			1,
			2,
			3
		};
		bool isMatched = false;
		for (int i = 0; i < this.mTogSkillCount.Length; i++)
		{
			if (!isMatched)
			{
				isMatched = (skillCounts[i] == _count);
			}
			this.mTogSkillCount[i].startsActive = (skillCounts[i] == _count);
		}
		if (!isMatched)
		{
			this.doSkillReserveCount(1);
			this.mTogSkillCount[0].startsActive = true;
		}
	}

	/// <summary>
	/// These handlers flip their static flag and save it as 1 or 0 without reading the toggle, so
	/// they stay in step only if they are called once per toggle change.
	/// </summary>
	public void doBattleVibrate()
	{
		cGameOption.mbVibration = !cGameOption.mbVibration;
		cCustomPrefs.SetInt(PlayerPrefsString.GetBattleVibrate(), cGameOption.mbVibration ? 1 : 0, false);
	}

	public void doBattleRandDmg()
	{
		cGameOption.mbRandDamage = !cGameOption.mbRandDamage;
		cCustomPrefs.SetInt(PlayerPrefsString.GetBattleRandDmg(), cGameOption.mbRandDamage ? 1 : 0, false);
	}

	public void OnCheckNoticeNavigation()
	{
		cGameOption.IsShowNoticeNavi = !cGameOption.IsShowNoticeNavi;
		cCustomPrefs.SetInt(PlayerPrefsString.GetIsShowNoticeNavigation(), (!cGameOption.IsShowNoticeNavi) ? 0 : 1, false);
	}

	/// <summary>
	/// Flips the stored flag (default 1) with XOR, e.g. 1 becomes 0 and music turns off; the second
	/// SetBgm argument is true only outside play.
	/// </summary>
	public void doBGM()
	{
		int bgmOn = cCustomPrefs.GetInt(PlayerPrefsString.GetBGM(), 1);
		bgmOn ^= 1;
		cCustomPrefs.SetInt(PlayerPrefsString.GetBGM(), bgmOn, false);
		ESoundManager.Instance.SetBgm(bgmOn == 1, !this.mIsIngame);
		this.UpdateSoundUI();
	}

	public void doSound()
	{
		int soundOn = cCustomPrefs.GetInt(PlayerPrefsString.GetSound(), 1);
		soundOn ^= 1;
		cCustomPrefs.SetInt(PlayerPrefsString.GetSound(), soundOn, false);
		ESoundManager.Instance.SetSound(soundOn == 1);
		this.UpdateSoundUI();
	}

	/// <summary>
	/// QueryUnRegister runs only if the player presses OK in the confirmation popup.
	/// </summary>
	public void doUnRegister()
	{
		Popup popup = Popup.Show(DataString.Get("POPUP_ASK_UNREGISTER"), Popup.Type.OKCANCEL);
		popup.clickOk = delegate
		{
			this.QueryUnRegister();
		};
	}

	/// <summary>
	/// OnFinish unlocks the screen whatever the result.
	/// </summary>
	private void QueryUnRegister()
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if (is_success)
			{
			}
		};
		Protocol.Unregister(new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultUnregister), cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Every branch ends by invoking next_step_callback: 0 on failure and 1 on success.
	/// </summary>
	private void ResultUnregister(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			// Global errors show no popup here and advance at once; other errors advance only
			// after the player closes the error popup.
			if (!res.is_global_error)
			{
				Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				popup.clickOk = delegate
				{
					next_step_callback.Invoke(0);
				};
			}
			else
			{
				next_step_callback.Invoke(0);
			}
		}
		else
		{
			// After the player confirms, TapjoyIntegration.Quit is called before 1 is reported.
			Popup confirmPopup = Popup.Show(DataString.Get("POPUP_UNREGISTER_CONFIRM"), Popup.Type.OK);
			confirmPopup.clickOk = delegate
			{
				TapjoyIntegration.Quit();
				next_step_callback.Invoke(1);
			};
		}
	}

	private void doLogout()
	{
		cGameOption.DoLogOut(this, true);
	}

	private void doPassword()
	{
		if (GlobalData.Instance.UserInfo.hasPassWord)
		{
			PopupChangePw.Show(base.gameObject);
		}
		else
		{
			PopupSetPw.Show(true, base.gameObject);
		}
	}

	private void doRecommender()
	{
		// Both coupon and recommender popups are added as children of the popup event handler's
		// object.
		GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Recommender_New");
		GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
	}

	private void doCoupon()
	{
		GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_InputCoupon");
		GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
	}

	/// <summary>
	/// Cycles the target through 16, 26 and 30. Any value at or below 16 goes to 26, so -1 also
	/// becomes 26, and anything above 26 wraps to 16. Unlike the doFPS handlers, it leaves vsync
	/// and TogTypeFPS unchanged.
	/// </summary>
	private void doTargetFrameRate()
	{
		if (Application.targetFrameRate <= 16)
		{
			Application.targetFrameRate = 26;
		}
		else if (Application.targetFrameRate <= 26)
		{
			Application.targetFrameRate = 30;
		}
		else
		{
			Application.targetFrameRate = 16;
		}
		cCustomPrefs.SetInt(PlayerPrefsString.GetTargetFrameRate(), Application.targetFrameRate, false);
	}

	private void doClose()
	{
		this.ClosePopup();
	}

	/// <summary>
	/// User and global prefs are both saved before the base class closes the popup, so any close
	/// that goes through here keeps the changes.
	/// </summary>
	public override void ClosePopup()
	{
		cCustomPrefs.Save_UserData();
		cCustomPrefs.Save_GlobalData();
		base.ClosePopup();
	}

	/// <summary>
	/// Each tab handler sets activeType, shows only its own panel and recolours the tab buttons.
	/// </summary>
	private void doTabEnvironment()
	{
		this.activeType = 0;
		this.mOption.SetActive(true);
		this.mGameInfo.SetActive(false);
		this.mAlarm.SetActive(false);
		this.SetActiveTab();
	}

	private void doTabGameInfo()
	{
		this.activeType = 1;
		this.mOption.SetActive(false);
		this.mGameInfo.SetActive(true);
		this.mAlarm.SetActive(false);
		this.SetActiveTab();
	}

	private void doTabAlarm()
	{
		this.activeType = 2;
		this.mOption.SetActive(false);
		this.mGameInfo.SetActive(false);
		this.mAlarm.SetActive(true);
		this.SetActiveTab();
	}

	/// <summary>
	/// Volume moves in steps of 0.1 and is clamped to 0..1; for example 0.95 + 0.1 gives 1.
	/// </summary>
	public void doBGMPlus()
	{
		float val = Mathf.Clamp01(ESoundManager.Instance.BGMVolume + 0.1f);
		this.SetBGMVolume(val);
	}

	public void doBGMMinus()
	{
		float val = Mathf.Clamp01(ESoundManager.Instance.BGMVolume - 0.1f);
		this.SetBGMVolume(val);
	}

	public void doSoundPlus()
	{
		float val = Mathf.Clamp01(ESoundManager.Instance.EffectVolume + 0.1f);
		this.SetSoundVolume(val);
	}

	public void doSoundMinus()
	{
		float val = Mathf.Clamp01(ESoundManager.Instance.EffectVolume - 0.1f);
		this.SetSoundVolume(val);
	}

	public void OnBGMSlide()
	{
		if (!this.mbBGMFirstSkip)
		{
			this.mbBGMFirstSkip = true;
			return;
		}
		// UIProgressBar.current is the slider that fired this callback.
		this.SetBGMVolume(UIProgressBar.current.value);
	}

	public void OnSoundSlide()
	{
		if (!this.mbSoundFirstSkip)
		{
			this.mbSoundFirstSkip = true;
			return;
		}
		this.SetSoundVolume(UIProgressBar.current.value);
	}

	/// <summary>
	/// UpdateSoundUI sets the sliders with SetValueWithoutDelegate, so this update does not
	/// re-enter OnBGMSlide or OnSoundSlide.
	/// </summary>
	private void SetBGMVolume(float val)
	{
		ESoundManager.Instance.BGMVolumeChange(val, 0f, false);
		this.UpdateSoundUI();
	}

	private void SetSoundVolume(float val)
	{
		ESoundManager.Instance.EffectVolumeChange(val, 0f, false);
		this.UpdateSoundUI();
	}

	private void doOpeningPlayStart()
	{
		// The completion callback is replaced with an empty one before the opening tutorial is
		// replayed.
		cTutorialManager.OnComplete = delegate
		{
		};
		cTutorialManager.Instance.LoadTutorial("OPENING", true);
	}

	private void doOpeningMovieStart()
	{
		base.StartCoroutine(Util.ieShowOpeningMovie(null));
	}

	public void doHelp()
	{
		Native.ShowHelpWebview(null);
	}

	/// <summary>
	/// Tab i is highlighted when it equals activeType, with the first label colour and the
	/// tap_normal image; mLblTap must be at least as long as mBtnTap.
	/// </summary>
	private void SetActiveTab()
	{
		for (int i = 0; i < this.mBtnTap.Length; i++)
		{
			if (this.activeType == i)
			{
				this.mLblTap[i].color = new Color(0.9529412f, 0.9529412f, 0.9529412f);
			}
			else
			{
				this.mLblTap[i].color = new Color(0.72156864f, 0.72156864f, 0.72156864f);
			}
			this.mBtnTap[i].SetImages((this.activeType != i) ? "tap_none" : "tap_normal");
		}
	}

	/// <summary>
	/// Signs out social logins, resets the push mask and clears managers, stage data, user identity
	/// and chat. It then destroys all popups, disconnects the socket, and fades out before loading
	/// the title scene. With deleteUserInfo false, the last user ID, the terms flag and the saved
	/// user data are kept.
	/// </summary>
	public static void DoLogOut(MonoBehaviour mono, bool deleteUserInfo = true)
	{
		if (GlobalData.Instance.isSocialLogin)
		{
			GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		}
		cGameOption.mEachPushBitFlag = 123;
		if (deleteUserInfo)
		{
			cCustomPrefs.DeleteKey(PlayerPrefsString.GetLastUserID());
			cCustomPrefs.SetInt(PlayerPrefsString.GetTermAgree(), 0, false);
		}
		cNavigationManager.Instance.InitLocalData();
		GameInfo.Instance.Format();
		cUITutorial.ClearTutoPopup();
		cTutorialManager.Instance.Init();
		cNoticeNavigationManager.Instance.DestroyManager();
		cBattleField.mBattleWorldNo = 0;
		cFieldData.mSelectStageNo = 0;
		cFieldData.mCurrentStageInfoNo = 10101;
		cFieldData.mHighestStageNo = 10101;
		cCustomPrefs.SetInt(PlayerPrefsString.GetActionTutorial(), 1, true);
		GlobalData.Instance.Format();
		if (deleteUserInfo)
		{
			cCustomPrefs.Delete_UserData();
		}
		GameData.Instance.mStages.FormatToBestStarCnt();
		GlobalData.Instance.UserInfo.setUserNo(0);
		GlobalData.Instance.UserInfo.mSession = string.Empty;
		GlobalData.Instance.UserInfo.mNUSCMD = string.Empty;
		ATManager.getInstance().Format();
		cChatManager.Instance.Init();
		cChatManager.Instance.chat.NormalChat.ClearChatDataDictionary();
		cChatManager.Instance.chat.NormalChat.SetCurrentChatType(cChatManager.EChatType.NORMAL);
		PopupBase.DestroyAllPopup();
		SocketIOController.Instance.Disconnect();
		// The fade runs on cFader rather than on mono, so it does not depend on the caller, which
		// may be a popup destroyed just above. Asset unloading and the scene load happen only when
		// the fade ends.
		cFader.Instance.StartCoroutine(CoroutineManager.CoroutineWithCallback(cFader.Instance, cFader.ieFadeOut(0.1f, false), delegate
		{
			ABManager.Instance.UnloadAll();
			cAtlasManager.Instance.UnloadAllLoader(true);
			ESoundManager.Instance.UnloadAllLoader();
			SceneChanger.LoadLevel("Title_New");
		}));
		// These lines run right after the fade starts, before it finishes, so the device password
		// and the managers are reset while the old scene is still loaded.
		cCustomPrefs.SetInt(PlayerPrefsString.GetDevicePw(), 0, false);
		cCustomPrefs.Save_GlobalData();
		GlobalData.Instance.UserInfo.mDevicePw = 0;
		cNewLandManager.Instance.m_oldAxCount = -1;
		cNewLandManager.Instance.m_oldHomeLandLevel = 0;
		cGuildStruggleManager.Instance.Init();
	}

	/// <summary>
	/// When music or effects are off, the slider shows 0 instead of the stored volume; the label
	/// shows the slider value as a percentage, e.g. 0.35 gives 35.
	/// </summary>
	private void UpdateSoundUI()
	{
		if (ESoundManager.Instance.IsBgmOn)
		{
			this.BGMSlider.SetValueWithoutDelegate(ESoundManager.Instance.BGMVolume);
		}
		else
		{
			this.BGMSlider.SetValueWithoutDelegate(0f);
		}
		this.BGMValue.text = Mathf.RoundToInt(this.BGMSlider.value * 100f).ToString();
		if (ESoundManager.Instance.IsEffectOn)
		{
			this.EffectSoundSlider.SetValueWithoutDelegate(ESoundManager.Instance.EffectVolume);
		}
		else
		{
			this.EffectSoundSlider.SetValueWithoutDelegate(0f);
		}
		this.EffectSoundValue.text = Mathf.RoundToInt(this.EffectSoundSlider.value * 100f).ToString();
	}

	private void doZALDEVIK_Main()
	{
		Native.ShowCSCenter("1");
	}

	private void doZALDEVIK_Notice()
	{
		Native.ShowCSCenter("5");
	}

	private void doZALDEVIK_1_1()
	{
		Native.ShowCSCenter("2");
	}

	private void doZALDEVIK_Event()
	{
		Native.ShowCSCenter("4");
	}

	private void doZALDEVIK_Term()
	{
		Native.ShowCSCenter("6");
	}

	private void doHungryApp()
	{
		Popup.Show(DataString.Get("UI_POPUP_COMING_SOON"));
	}

	private void doFaceBook()
	{
		Application.OpenURL("https://www.facebook.com/examplegamepage");
	}

	private void doCafe()
	{
		Application.OpenURL("http://cafe.naver.com/examplegamepage");
	}

	/// <summary>
	/// The rows are greyed or ungreyed first, then the method returns early if the master switch
	/// already matches, so QueryAlarmSwitch runs only on a real change.
	/// </summary>
	public void doCheckToggleAllAlarmOn()
	{
		this.EachAlarmUpdate(true);
		if (cGameOption.mbPushOn)
		{
			return;
		}
		cGameOption.mbPushOn = true;
		cUIRootPopup.QueryAlarmSwitch(null);
		this.mTogAllAlarm[0].value = cGameOption.mbPushOn;
		this.mTogAllAlarm[1].value = !cGameOption.mbPushOn;
	}

	public void doCheckToggleAllAlarmOff()
	{
		this.EachAlarmUpdate(false);
		if (!cGameOption.mbPushOn)
		{
			return;
		}
		cGameOption.mbPushOn = false;
		cUIRootPopup.QueryAlarmSwitch(null);
		this.mTogAllAlarm[0].value = cGameOption.mbPushOn;
		this.mTogAllAlarm[1].value = !cGameOption.mbPushOn;
	}

	/// <summary>
	/// Night alarms use bit 4 directly rather than an alarm row, and both toggles are set by hand
	/// to mirror the new state.
	/// </summary>
	public void doCheckToggleNightAlarmOn()
	{
		this.CheckEachToggle(4, cGameOptionAlarmProc.TOGGLE_ON);
		this.mTogNightAlarm[0].value = true;
		this.mTogNightAlarm[1].value = false;
	}

	public void doCheckToggleNightAlarmOff()
	{
		this.CheckEachToggle(4, cGameOptionAlarmProc.TOGGLE_OFF);
		this.mTogNightAlarm[0].value = false;
		this.mTogNightAlarm[1].value = true;
	}

	private void EachAlarmUpdate(bool bShow)
	{
		int alarmCount = this.mEachAlarms.Length;
		for (int i = 0; i < alarmCount; i++)
		{
			this.mEachAlarms[i].VisibleToggle(bShow);
		}
	}

	/// <summary>
	/// index is a bit mask, not an array index: ON ors it in and OFF clears it. For example, 123
	/// with 4 ON becomes 127, and OFF returns it to 123. QueryAlarmSwitch is called even when the
	/// mask did not change.
	/// </summary>
	public void CheckEachToggle(int index, int status)
	{
		if (status == cGameOptionAlarmProc.TOGGLE_ON)
		{
			cGameOption.mEachPushBitFlag |= index;
		}
		else
		{
			cGameOption.mEachPushBitFlag &= ~index;
		}
		cUIRootPopup.QueryAlarmSwitch(null);
	}

	/// <summary>
	/// Starts from the engine's current level; Start creates it, so the graphics handlers must not
	/// run before Start.
	/// </summary>
	public class cQualitySetting
	{
		public int mQualityLevel;

		public cQualitySetting()
		{
			this.mQualityLevel = QualitySettings.GetQualityLevel();
		}

		public void setQualitySetting(int level)
		{
            // Repeats and levels outside the project's quality list return early, so nothing is
            // saved or applied for them.
            if( mQualityLevel == level || level < 0 || level >= QualitySettings.names.Length )
            {
                return;
            }
			int qualityLevel = this.mQualityLevel;
			this.mQualityLevel = level;
			cCustomPrefs.SetInt(PlayerPrefsString.GetQualitySetting(), this.mQualityLevel, false);
			QualitySettings.SetQualityLevel(this.mQualityLevel);
			// Actor shaders are reapplied only when crossing level 0 in either direction: going
			// from 1 to 2 skips it, while 0 to 2 and 2 to 0 run it.
			if ((qualityLevel == 0 && level != 0) || (qualityLevel != 0 && level == 0))
			{
				List<cActor> allActors = cActorManager.Instance.GetAllActors();
				for (int i = 0; i < allActors.Count; i++)
				{
					GlobalData.SetHeroDefaultShader(allActors[i]);
				}
			}
		}
	}
}
