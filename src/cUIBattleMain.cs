/*
 * Drives the in-battle HUD. Awake finds the battle view by tag and registers this object as an
 * observer of the view's controller, its core and cBattleTimer. UpdateSubject then redraws buttons
 * when those subjects send speed, auto mode, helper, speed lock, additive icon or macro
 * notifications. Button handlers mostly flip flags on the battle controller rather than on the UI,
 * so the redraw comes back through those notifications. Init, which Restart also calls, removes
 * the charge, critical and enemy-clear objects and runs a per-core-type setup that loads
 * center-text prefabs into a dictionary for ShowCenterText. It then hands the command list to the
 * command UI. The same class also covers pause, reward icons, the tweened gold counter, skill name
 * banners and timed lock tooltips.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using LitJson;

using seltanex.BattleAnimation;

using System;

/// <summary>
/// Implements IObserver so Awake can register it with the controller, the core and cBattleTimer.
/// All of their notifications arrive through UpdateSubject; OnDestroy unregisters it from
/// cBattleTimer.
/// </summary>
public class cUIBattleMain : MonoBehaviour, IObserver
{
    public cUIColosseumInfo ColosseumInfo;
    public cUIBattleCommand UICommand;

    /// <summary>
    /// Set by PauseGame and forced back to false by the pause popup's close callback. While it is
    /// true, OnSpeedButton ignores presses.
    /// </summary>
    private bool mIsPause = false;

    public GameObject PauseButton;
    public GameObject PauseLockTooltip;
    public UILabel PauseLockTooltipText;

    public GameObject AIButton;
    public UISprite AIButtonImg;
    public GameObject AIButtonAniObject;
    public GameObject AIButtonEffect;

    public GameObject MacroButtonObj;
    public GameObject MacroOnObj;
    public GameObject MacroOnEffectObj;

    public GameObject AILevelLockTooltip;
    public UILabel AILevelLockTooltipText;

    public GameObject SpeedLevelLockTooltip;
    public UILabel SpeedLevelLockTooltipText;

    public GameObject SpeedButton;
    public UISprite SpeedButtonImg;
    public GameObject SpeedButtonAniObject;
    public GameObject SpeedLock;
    public GameObject SpeedLockTooltip;
    public UILabel SpeedLockTooltipText;
    public GameObject SpeedButtonEffect;

    public tk2dUIItem CriButton;
    public tk2dBaseSprite CriButtonImg;
    public GameObject CriButtonAniObject;

    public GameObject ChargeSPObject;
    public GameObject ChargeBPObject;
    public GameObject EnemyClearObject;

    public GameObject Addtive_Button;
    public GameObject Addtive_Button_InActive;

    public cUIEventPVPGaugeInfo EventPVPGaugeInfo;
    public cUIFriendMatchInfo FriendMatchGaugeInfo;
    public cUIGuildBattleGaugeInfo GuildBattleGaugeInfo; /* 적 길드 보스전 */
    public cUIGuildWarGaugeInfo GuildWarGaugeInfo; /* 진압전 */
    public cUIMissionManager MissionManager;

    public GameObject MissionButton;
    public cUIPlunderInfo PlunderInfo;

    public cUIBossInfo RaidBossInfo;
    public GameObject RewardGoldParent;
    public UILabel RewardGoldValue;
    /// <summary>
    /// Running gold total behind RewardGoldValue. AddGold stores the unrounded sum, so fractions
    /// add up across calls even though the label shows whole numbers. InitNormal resets it to zero.
    /// </summary>
    private float mfRewardGoldValue;
    public UIGrid RewardGrid;
    /// <summary>
    /// Parallel to RewardCount by index. The reward methods fill slots from index 0 upward.
    /// </summary>
    public UISprite[] RewardIcons;
    public UILabel[] RewardCount;

    /// <summary>
    /// Overwritten in Awake from the object tagged BattleView, whatever the inspector held.
    /// </summary>
    public cBattleView View;

    public Camera MainUICamera;
    public Camera HudUICamera;
    public Camera HPBarUICam;
    /// <summary>
    /// Static copy of HudUICamera set in Awake so code without a reference to this object can reach
    /// it. ReleaseReference sets it back to null.
    /// </summary>
    public static Camera stHudUICamera;

    public GameObject UIRootObject;

    public cUIHeroBoxManager HeroBoxManager;
    public cUIFriendBox FriendBox;
    public cUIBattleInfo BattleInfo;
    public cUISkillName[] SkillInfoName;
    public cUIComboSkill ComboSkill;
    public UIPanel[] StaticPanels;
    public GameObject ActorUIIconPrefab;

    public GameObject VipInfo;
    public GameObject objBattleSkipParent; 

    /// <summary>
    /// Keys into mCenterTextDict. None of the Init methods here load CommandAttack, CommandDefence
    /// or CommandUtil, so ShowCenterText for those just runs its callback unless other code loads
    /// them.
    /// </summary>
    public enum ECenterTextKey
    {
        BattleStart,
        NextBattle,
        BattleEnd,
        CommandAttack,
        CommandDefence,
        CommandUtil,
        Tag,
		BossBattle,
    }
    public GameObject CenterTextParent;
	/// <summary>
	/// One instantiated cUICenterText per key, filled by LoadCenterText. The first prefab loaded
	/// for a key stays, because later loads for that key return early.
	/// </summary>
	Dictionary<ECenterTextKey, cUICenterText> mCenterTextDict = new Dictionary<ECenterTextKey, cUICenterText> ();

    /// <summary>
    /// Gives the controller's user command list to the command UI, but only when a battle view
    /// exists and the command UI object is active. Init calls it last, and Restart calls it again
    /// after Init.
    /// </summary>
    public void InitCommand()
    {
        cBattleView view = cBattleView.ViewInstance;
        if (view == null)
            return;

        if (UICommand == null)
            return;

        if (!UICommand.gameObject.activeSelf)
            return;

        UICommand.Init(view.BattleController.CommandManager.UserCommandList);
    }

    /// <summary>
    /// Lets UICommand decide its own visibility and applies the answer to its GameObject.
    /// </summary>
    void CheckShowCommnadUI()
    {
        if (UICommand == null)
            return;

        UICommand.gameObject.SetActive(UICommand.CheckShowCommnadUI());
    }

    void CheckShowCommnadUI_Else()
    {
        if (UICommand == null)
            return;

        UICommand.gameObject.SetActive(UICommand.CheckShowCommnadUI_Else());
    }

    /// <summary>
    /// Pause is locked only in the Normal core type and only until tutorial 10417 is complete.
    /// Awake also hides the pause button while this lock holds.
    /// </summary>
    bool IsMissionPauseLock()
    {
        if (GlobalData.Instance.CoreType != ECoreType.Normal)
            return false;

        if (cTutorialManager.Instance.IsCompleteTutorial(10417))
            return false;

        return true;
    }

    /// <summary>
    /// Same pattern as IsMissionPauseLock, but for the NewLand core type and tutorial 10606.
    /// </summary>
    bool IsPlunderTutorialPauseLock()
    {
        if (GlobalData.Instance.CoreType != ECoreType.NewLand)
            return false;

        if (cTutorialManager.Instance.IsCompleteTutorial(10606))
            return false;

        return true;
    }

    /// <summary>
    /// Only simulate cores offer a skip. Confirming the YES/NO popup sets the core's skip flag, and
    /// if the core is null at that moment, confirming does nothing.
    /// </summary>
    void OnBattleSkip()
    {
        if (false == GlobalData.Instance.IsSimulateCore())
            return;

        Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_BATTLE_SKIP_TEXT"), Popup.Type.YESNO).clickOk = delegate() {
            if (View.BattleController.Core != null)
                View.BattleController.Core.SetSimulateCoreBattleSkip(true);
        };
    }
     
    /// <summary>
    /// The button goes through the battle controller's PauseGame rather than calling this class's
    /// PauseGame directly.
    /// </summary>
    void OnPauseButton()
    {
        View.BattleController.PauseGame();
    }

    /// <summary>
    /// Resets the core type to None before loading a lobby. A PVP history returns to the colosseum
    /// lobby; any other history goes to the NewLand lobby.
    /// </summary>
    void OnExitButton()
    {
		//퇴장
		if (GlobalData.Instance.CurrentHistory.historyType == cBattleHistoryInfo.HistoryType.PVP)
		{
			GlobalData.Instance.CoreType = ECoreType.None;
			SceneChanger.LoadLevel("ColosseumLobby");
		}
		else
		{
			GlobalData.Instance.CoreType = ECoreType.None;
			SceneChanger.LoadLevel("NewLandLobby_New");
		}
    }

    /// <summary>
    /// Both lock checks run first; a lock shows its tooltip and nothing pauses. Otherwise the core
    /// type's pause popup is parented under the fader camera and mIsPause flips. Entering pause
    /// stops BGM and sets the battle time scale to 0. TutorialBattleRaid gets a null prefab, so
    /// pausing there does nothing at all.
    /// </summary>
    public void PauseGame()
    {
        if (IsMissionPauseLock())
        {
            ShowPauseLockTooltip(DataString.Get("UI_TEXT_CANNOT_PAUSE"));
            return;
        }

        if (IsPlunderTutorialPauseLock())
        {
            ShowPauseLockTooltip(DataString.Get("UI_TEXT_CANNOT_PAUSE_PLUNDER"));
            return;
        }

        GameObject prefab = GetPopupPrefab(GlobalData.Instance.CoreType);
        if (prefab == null)
            return;

        GameObject popup = NGUITools.AddChild(cFader.Instance.Camera.gameObject, prefab);
        
        cUIPopupPause ui = popup.GetComponent<cUIPopupPause>();
        // Captured before the time scale is zeroed below, so closing the popup brings back
        // whatever scale was running before the pause.
        ui.RestoreTimeScale = Time.timeScale;
        // The close callback resumes BGM, clears mIsPause and restores the saved scale, no matter
        // how the toggle below went.
        ui.closedCallback = delegate () {
            ESoundManager.Instance.ResumeBGM();
            mIsPause = false;
            cBattleTimer.SetTimeScale(ui.RestoreTimeScale);
        };

        // Toggled rather than set. A second call before the popup closes would take the else
        // branch.
        mIsPause = !mIsPause;
        if (mIsPause)
        {
            ESoundManager.Instance.PauseBGM();
            cBattleTimer.SetTimeScale(0.0f);
        }
        else
        {
            // Leaving pause through this path reapplies cBattleTimer's own TimeScale value, not
            // the scale saved on the popup.
            cBattleTimer.SetTimeScale(cBattleTimer.TimeScale);
        }
    }

    /// <summary>
    /// Maps each core type to a pause popup prefab name. Replay picks the versus or NewLand popup
    /// by history type, TutorialBattleRaid yields null, and GuildStruggle shares a popup with its
    /// replay.
    /// </summary>
    GameObject GetPopupPrefab(ECoreType core_type)
    {
        switch (core_type)
        {
            case ECoreType.Normal:
                {
                    return LocalDefine.GetPopupPrefab("Popup_Pause_Mission");
                }
            case ECoreType.Colosseum:
                {
                    return LocalDefine.GetPopupPrefab("Popup_Pause_Vs");
                }
            case ECoreType.FriendRaid:
                {
                    return LocalDefine.GetPopupPrefab("Popup_Pause_Friendvs");
                }
            case ECoreType.GuildBattle:
                {
                    return LocalDefine.GetPopupPrefab("Popup_Pause_Siege");
                }
            case ECoreType.GuildRaid:
                {
                    return LocalDefine.GetPopupPrefab("Popup_Pause_Raid");
                }
            case ECoreType.GuildWar:
                {
                    return LocalDefine.GetPopupPrefab("Popup_Pause_Suppression");
                }
            case ECoreType.GlobalRaid:
                {
                    return LocalDefine.GetPopupPrefab("Popup_Pause_Event_Myungkea");
                }
            case ECoreType.TutorialBattleRaid:
                {
                    return null;
                }
            case ECoreType.FriendMatch:
                {
                    return LocalDefine.GetPopupPrefab("Popup_Pause_FriendMatch");
                }
            case ECoreType.InfiniteOrdeal:
                 {
                    return LocalDefine.GetPopupPrefab("Popup_Pause_InfiniteOrdeal");
                }
            case ECoreType.InfiniteChallenge:
                {
                    return LocalDefine.GetPopupPrefab("Popup_Pause_InfiniteChallenge");
                }
            case ECoreType.NewLand:
                {
                    return LocalDefine.GetPopupPrefab("Popup_Pause_NewLand");
                }
            case ECoreType.EventPVP:
                {
                    return LocalDefine.GetPopupPrefab("Popup_Pause_EventPVP");
                }
            case ECoreType.Replay:
                {
                    if (GlobalData.Instance.CurrentHistory.historyType == cBattleHistoryInfo.HistoryType.PVP)
                        return LocalDefine.GetPopupPrefab("Popup_Pause_Vs");
                    else
                        return LocalDefine.GetPopupPrefab("Popup_Pause_NewLand");
                }
            case ECoreType.GuildStruggle:
            case ECoreType.GuildStruggleReplay:
                {
                    return LocalDefine.GetPopupPrefab("Popup_Pause_Guild_Struggle");
                }
        }

        // Any core type without a case, such as None, falls back to the mission pause popup.
        return LocalDefine.GetPopupPrefab("Popup_Pause_Mission");
    }

    /// <summary>
    /// Only the controller flag changes here. The icon is redrawn when a cUIAutoModeChange
    /// notification reaches UpdateSubject.
    /// </summary>
    void OnAIButton()
    {
		//AI버튼 예외가 너무 많다..... 모든 곳에 Controller가 있으니 Controller에서 처리해준다.
		View.BattleController.AutoMode = !View.BattleController.AutoMode;
	}

    /// <summary>
    /// The animation object follows the auto state while the effect object shows the opposite. When
    /// both exist, exactly one of them is on.
    /// </summary>
    void UpdateAutoButtonImage(bool isAuto)
    {
        if (AIButton == null)
            return;

		string spriteName = isAuto ? "cs_ingame_auto_active" : "cs_ingame_auto_inactive";
        if (AIButtonAniObject != null)
            AIButtonAniObject.SetActive(isAuto);
        if (AIButtonImg != null)
            AIButtonImg.spriteName = spriteName;
        if (AIButtonEffect != null)
            AIButtonEffect.SetActive(isAuto == false);
    }

    /// <summary>
    /// Like OnAIButton, this only toggles the controller flag. UpdateShowMacroIcon does the visual
    /// work when cUIShowMacroChange arrives.
    /// </summary>
    void OnMacroButton()
    {
        View.BattleController.MacroMode = !View.BattleController.MacroMode;
    }

    /// <summary>
    /// The speed index alternates through (Speed + 1) % 2, so 0 becomes 1 and 1 becomes 0. Presses
    /// are ignored while mIsPause is set.
    /// </summary>
    void OnSpeedButton()
    {
		if (mIsPause)
			return;

		if (cBattleTimer.LockSpeed)
		{
			// While speed is locked, the next index is only reserved, not applied, and a
			// two-second tooltip explains why.
			cBattleTimer.SetSpeedReserve((cBattleTimer.Speed + 1) % 2);
			ShowSpeedLockTooltip();
		} 
        else
		{
        	cBattleTimer.SetSpeed((cBattleTimer.Speed + 1) % 2, true);
		}
	}

    /// <summary>
    /// Flips the controller's additive icon flag. The icons change when cUIShowAddtiveIconChange
    /// comes back through UpdateSubject.
    /// </summary>
    void OnShowAddtiveIcon()
    {
        View.BattleController.ShowAddtiveIcon = !View.BattleController.ShowAddtiveIcon;
    }

    /// <summary>
    /// Returns at once if either button reference is missing. With uiUpdate false, only the button
    /// swap is skipped; every hero on both teams still gets its actor UI icon toggled. Heroes with
    /// no actor or no ActorUI are passed over.
    /// </summary>
    public void UpdateShowAddtiveIcon(bool isShowAddtiveIcon, bool uiUpdate = true)
    {
        if (Addtive_Button == null || Addtive_Button_InActive == null)
            return;

        if (uiUpdate)
        {
            if (isShowAddtiveIcon)
            {
                Addtive_Button.SetActive(true);
                Addtive_Button_InActive.SetActive(false);
            }
            else
            {
                Addtive_Button.SetActive(false);
                Addtive_Button_InActive.SetActive(true);
            }
        }

        List<cHeroInfo> userHeroList = View.BattleController.Core.UserTeam.GetHeroList();
        for (int i = 0; i < userHeroList.Count; i++)
        {
            cActor actor = cActorManager.Instance.GetActor(userHeroList[i]);
            if (actor == null || actor.ActorUI == null)
                continue;

            actor.ActorUI.ShowAddtiveIcon(isShowAddtiveIcon);
        }

        List<cHeroInfo> enemyHeroList = View.BattleController.Core.EnemyTeam.GetHeroList();
        for (int i = 0; i < enemyHeroList.Count; i++)
        {
            cActor actor = cActorManager.Instance.GetActor(enemyHeroList[i]);
            if (actor == null || actor.ActorUI == null)
                continue;

            actor.ActorUI.ShowAddtiveIcon(isShowAddtiveIcon);
        }
    }

    /// <summary>
    /// Does more than redraw. It writes the flag into cMacroAutoPlay and opens or closes the macro
    /// loading popup to match, so each notification changes macro play itself.
    /// </summary>
    void UpdateShowMacroIcon(bool isAuto)
    {
        if (MacroButtonObj == null)
            return;

        if (MacroOnObj != null)
            MacroOnObj.SetActive(isAuto);

        if (MacroOnEffectObj != null)
            MacroOnEffectObj.SetActive(isAuto);

        cMacroAutoPlay.Instance.mbEnabled = isAuto;
        if (cMacroAutoPlay.Instance.mbEnabled)
            cUIRootPopup.LoadMacroLoading();
        else
            cUIRootPopup.EndMacroLoading();
    }

    /// <summary>
    /// Expects the cBattleTimer speed index, 0 or 1, the two entries of spriteNames. The animation
    /// object is on for index 1 and the effect object for index 0.
    /// </summary>
    void UpdateSpeedButtonImage(int index)
    {
        string[] spriteNames = new string[]
        {
            "cs_ingame_x2_inactive",
            "cs_ingame_x2_active",
        };

        if (SpeedButtonAniObject != null)
            SpeedButtonAniObject.SetActive(index != 0);
        if (SpeedButtonImg != null)
            SpeedButtonImg.spriteName = spriteNames[index];
        if (SpeedButtonEffect != null)
            SpeedButtonEffect.SetActive(index == 0);
    }

    /// <summary>
    /// Unlike the AI and macro buttons, this redraws right away instead of waiting for a
    /// notification. Init destroys CriButton's object, and Unity then treats the reference as null,
    /// so the redraw returns early after Init.
    /// </summary>
    void OnCriticalButton()
    {
        View.BattleController.CriMode = !View.BattleController.CriMode;
        UpdateCriButtonImage(View.BattleController.CriMode);
    }

    void UpdateCriButtonImage(bool isCri)
    {
        if (CriButton == null)
            return;

        // Reuses the auto button sprite names for the critical button.
        string spriteName = isCri ? "cs_ingame_auto_active" : "cs_ingame_auto_inactive";
        CriButtonAniObject.SetActive(isCri);
        CriButtonImg.SetSprite(spriteName);
    }

    /// <summary>
    /// Sets SP to MAX_SP for each user hero the team reports as controllable; enemies are
    /// untouched.
    /// </summary>
    void doChargeSP()
    {
        List<cHeroInfo> userHeroList = View.BattleController.Core.UserTeam.GetCanControllHeroList();

        for (int i = 0; i < userHeroList.Count; i++)
        {
            userHeroList[i].status.SP = userHeroList[i].status.MAX_SP;
        }
    }

    /// <summary>
    /// Same as doChargeSP, but for BP.
    /// </summary>
    void doChargeBP()
    {
        List<cHeroInfo> userHeroList = View.BattleController.Core.UserTeam.GetCanControllHeroList();

        for (int i = 0; i < userHeroList.Count; i++)
        {
            userHeroList[i].status.BP = userHeroList[i].status.MAX_BP;
        }
    }

    /// <summary>
    /// Queues a cheat command that kills every enemy. It takes effect when the core processes its
    /// command queue, not during this call.
    /// </summary>
    void doEnemyClear()
    {
        if (View.BattleController != null && View.BattleController.Core != null)
        {
            View.BattleController.Core.BattleCommandManager.Enqueue(new cBattleCommandCheatEnemyAllDead(View.BattleController.Core));
        }
    }

    /// <summary>
    /// The adapters below unwrap one notification type each and forward its value to the matching
    /// redraw method.
    /// </summary>
    void UpdateSpeedChange(cUISpeedChange param)
    {
        UpdateSpeedButtonImage(param.SpeedIndex);
    }

    void UpdateAutoModeChange(cUIAutoModeChange param)
    {
        UpdateAutoButtonImage(param.IsAuto);
    }

    void UpdateShowAddtiveIcon(cUIShowAddtiveIconChange param)
    {
        UpdateShowAddtiveIcon(param.IsShowAddtiveIcon, true);
    }

    void UpdateMacroIcon(cUIShowMacroChange param)
    {
        UpdateShowMacroIcon(param.IsShowMacroIcon);
    }

    /// <summary>
    /// Any cUISpeedLock notification hides the lock icon; nothing in the parameter is read.
    /// </summary>
    void UpdateSpeedLock(cUISpeedLock param)
    {
        if (SpeedLock != null)
            SpeedLock.SetActive(false);
    }

    /// <summary>
    /// Skipped when the speed button is missing or hidden in the hierarchy. The coroutine is
    /// started by name so StopCoroutine can cancel a running one, and repeated presses restart the
    /// two-second timer instead of stacking.
    /// </summary>
    void ShowSpeedLockTooltip()
    {
        if (SpeedButton == null || SpeedButton.gameObject.activeInHierarchy == false)
            return;

        if (SpeedLockTooltip == null || SpeedLockTooltipText == null)
            return;

        string text = DataString.Get("UI_TEXT_CANNOT_CHANGE_SPEED");
        StopCoroutine("ieShowSpeedLockTooltip");
        StartCoroutine("ieShowSpeedLockTooltip", text);
    }

    /// <summary>
    /// WaitForSeconds counts scaled game time. With the time scale at 0, the tooltip stays up until
    /// time runs again.
    /// </summary>
    public IEnumerator ieShowSpeedLockTooltip(string text)
    {
        SpeedLockTooltip.SetActive(true);
        SpeedLockTooltipText.text = text;

        yield return new WaitForSeconds(2.0f);

        SpeedLockTooltip.SetActive(false);
    }

    /// <summary>
    /// Reads PauseButton without a null check, so it must be assigned. The stop-then-start by name
    /// restarts the timer, as in ShowSpeedLockTooltip.
    /// </summary>
    void ShowPauseLockTooltip(string tooltip_text)
    {
        if (PauseButton.activeInHierarchy == false)
            return;

        if (PauseLockTooltip == null || PauseLockTooltipText == null)
            return;

        StopCoroutine("ieShowPauseLockTooltip");
        StartCoroutine("ieShowPauseLockTooltip", tooltip_text);
    }

    public IEnumerator ieShowPauseLockTooltip(string text)
    {
        PauseLockTooltip.SetActive(true);
        PauseLockTooltipText.text = text;

        yield return new WaitForSeconds(2.0f);

        PauseLockTooltip.SetActive(false);
    }

    /// <summary>
    /// Same stop-then-start pattern as the other tooltips, but with no check on a button's
    /// visibility.
    /// </summary>
    void ShowAILevelLockTooltip()
    {
        if (AILevelLockTooltip == null || AILevelLockTooltipText == null)
            return;

        string text = DataString.Get("UI_TEXT_CANNOT_AI_BUTTON");
        StopCoroutine("ieShowAILevelLockTooltip");
        StartCoroutine("ieShowAILevelLockTooltip", text);
    }

    public IEnumerator ieShowAILevelLockTooltip(string text)
    {
        AILevelLockTooltip.SetActive(true);
        AILevelLockTooltipText.text = text;

        yield return new WaitForSeconds(2.0f);

        AILevelLockTooltip.SetActive(false);
    }

    /// <summary>
    /// Same pattern for the speed level lock text.
    /// </summary>
    void ShowSpeedLevelLockTooltip()
    {
        if (SpeedLevelLockTooltip == null || SpeedLevelLockTooltipText == null)
            return;

        string text = DataString.Get("UI_TEXT_CANNOT_SPEED_BUTTON");
        StopCoroutine("ieShowSpeedLevelLockTooltip");
        StartCoroutine("ieShowSpeedLevelLockTooltip", text);
    }

    public IEnumerator ieShowSpeedLevelLockTooltip(string text)
    {
        SpeedLevelLockTooltip.SetActive(true);
        SpeedLevelLockTooltipText.text = text;

        yield return new WaitForSeconds(2.0f);

        SpeedLevelLockTooltip.SetActive(false);
    }

    /// <summary>
    /// Guild battle rewards are shown as totals per item. Every other core type shows one icon per
    /// reward.
    /// </summary>
    public void UpdateReward()
    {
        if (GlobalData.Instance.CoreType == ECoreType.GuildBattle)
        {
            UpdateGuildbattleReward();
        }
        else
        {
            UpdateNormalReward();
        }
    }

    /// <summary>
    /// Sums AddCount per ItemInfoNo over rewards from earlier waves, then fills one slot per
    /// distinct item in dictionary order. For example, two earlier rewards of item 20001 with
    /// counts 3 and 2 fill one slot reading 5. An item key not listed below keeps whatever sprite
    /// its slot already had.
    /// </summary>
    void UpdateGuildbattleReward()
    {
        List<MetaData.cBattleReward> al = MetaData.GetBattleRewards();

        Dictionary<int, int> dic_reward_info = new Dictionary<int, int>();
        for (int i = 0; i < al.Count; i++)
        {
            // Rewards from the current wave or later are not counted yet.
            if (al[i].WaveNo >= GlobalData.Instance.WaveNo)
                continue;

            // Each reward is cast to cBattleRewardItem to reach ItemInfoNo and AddCount.
            MetaData.cBattleRewardItem reward = (MetaData.cBattleRewardItem)al[i];
            if (dic_reward_info.ContainsKey(reward.ItemInfoNo))
            {
                dic_reward_info[reward.ItemInfoNo] = dic_reward_info[reward.ItemInfoNo] + reward.AddCount;
            }
            else
            {
                dic_reward_info.Add(reward.ItemInfoNo, reward.AddCount);
            }
        }

        int count = 0;
        foreach (KeyValuePair<int, int> item in dic_reward_info)
        {
            // InitGuildBattle hides the icons' parent objects, so the parent is shown again here,
            // not the icon itself.
            RewardIcons[count].transform.parent.gameObject.SetActive(true);

            if (item.Key == 30050)
                RewardIcons[count].spriteName = "Icon_832";
            else if (item.Key == 30051)
                RewardIcons[count].spriteName = "Icon_833";
            else if (item.Key == 30052)
                RewardIcons[count].spriteName = "Icon_834";
            else if (item.Key == 30053)
                RewardIcons[count].spriteName = "Icon_835";
            else if (item.Key == 20001)
                RewardIcons[count].spriteName = "Icon_15";
            else if (item.Key == 20002)
                RewardIcons[count].spriteName = "Icon_14";
            else if (item.Key == 20003)
                RewardIcons[count].spriteName = "Icon_16";
            else if (item.Key == 20004)
                RewardIcons[count].spriteName = "Icon_18";

            RewardCount[count].text = item.Value.ToString();
            count++;
        }
    }

    /// <summary>
    /// Shows one icon per reward from earlier waves, with premium rewards using a different sprite.
    /// It stops once the icon array is full and hides the rest. For example, 5 icons and 3
    /// qualifying rewards leave slots 3 and 4 hidden before the grid is repositioned.
    /// </summary>
    void UpdateNormalReward()
    {
        List<MetaData.cBattleReward> al = MetaData.GetBattleRewards();

        int count = 0;
        for (int i = 0; i < al.Count; i++)
        {
            if (al[i].WaveNo >= GlobalData.Instance.WaveNo)
                continue;

            if (RewardIcons.Length <= count)
                break;
            RewardIcons[count].gameObject.SetActive(true);

            RewardIcons[count].spriteName = al[i].IsPremium ? "Icon_02" : "Icon_01";

            count++;
        }

        for (int i = count; i < RewardIcons.Length; i++)
        {
            RewardIcons[i].gameObject.SetActive(false);
        }

        RewardGrid.Reposition();
    }

    /// <summary>
    /// Tweens the label over 0.5 s from the old rounded total to the new rounded total, then stores
    /// the unrounded sum. For example, at 10.4 adding 0.3 animates 10 to 11 and stores 10.7.
    /// </summary>
    public void AddGold(float gold)
    {
        if (RewardGoldValue == null)
            return;

        float value = mfRewardGoldValue + gold;

        // iTween calls RewardGoldValueUpdate by name on this object for every interpolated value.
        iTween.ValueTo(RewardGoldValue.gameObject, iTween.Hash(
            "from", (int)Mathf.Round(mfRewardGoldValue),
            "to", (int)Mathf.Round(value),
            "time", 0.5f,
            "easetype", iTween.EaseType.linear,
            "onupdate", "RewardGoldValueUpdate",
            "onupdatetarget", this.gameObject));

        mfRewardGoldValue = value;
    }

    /// <summary>
    /// Rounds each interpolated value so the label only ever shows whole numbers.
    /// </summary>
    void RewardGoldValueUpdate(float v)
    {
        int val = (int)Mathf.Round(v);
        RewardGoldValue.text = val.ToString();
    }

    /// <summary>
    /// BattleEnd also tears down the HUD before its text appears. It turns chat off, plays the
    /// clear sound, hides the mission UI, clears all popups, disables the battle UI root and plays
    /// the battle-end camera animation. If no prefab was loaded for the key, the callback runs at
    /// once so callers waiting on it still continue.
    /// </summary>
    public void ShowCenterText(ECenterTextKey key, float wait_time, cUICenterText.AnimationFinishDelegate callback)
    {
        if (key == ECenterTextKey.BattleEnd)
        {
            cChatManager.Instance.ActiveChat(false);
            SoundClearMissionPlay();
            if (MissionManager != null)
            {
                MissionManager.gameObject.SetActive(false);
            }

            PopupBase.ClearAllPopup();

            View.BattleUI.UIRootObject.SetActive(false);
            View.AnimationManager.PlayWithCamerAction(cCameraAnimationData.EAnimationType.BattleEnd);
        }

        if (key == ECenterTextKey.NextBattle)
        {
            SoundNextWavePlay();
        }

        if (mCenterTextDict.ContainsKey(key))
        {
            mCenterTextDict[key].Show(wait_time, callback);
        }
        else
        {
            if (callback != null)
                callback();
        }
    }

    void SoundNextWavePlay()
    {
        ESoundManager.Instance.Play(41);

    }

    void SoundClearMissionPlay()
    {
        ESoundManager.Instance.Play(10);
    }

    /// <summary>
    /// The pause button is hidden while the mission pause lock holds. If no object carries the
    /// BattleView tag, none of the observer registration happens and View keeps its inspector
    /// value. The HUD camera's orthographic size is forced to 1.
    /// </summary>
    void Awake()
    {
        if (PauseButton != null)
            PauseButton.SetActive(IsMissionPauseLock() == false);

        stHudUICamera = HudUICamera;

        GameObject viewObj = GameObject.FindWithTag("BattleView");

        if (viewObj != null)
        {
            View = viewObj.GetComponent<cBattleView>();
            View.SetBattleUI(this);

            // The controller and its core are separate subjects, and each must be registered for
            // UpdateSubject to hear from it.
            if (View.BattleController != null)
            {
                View.BattleController.AddObserver(this);
            }

			// View.BattleController is checked again here before its core is read.
			if (View.BattleController != null && View.BattleController.Core != null)
			{
				View.BattleController.Core.AddObserver (this);
			}

            cBattleTimer.AddObserver(this);

        }

        HudUICamera.orthographicSize = 1.0f;

		// Tooltips start hidden; their coroutines show them only for two seconds at a time.
		if (AILevelLockTooltip != null)
			AILevelLockTooltip.SetActive(false);

		if (SpeedLevelLockTooltip != null)
			SpeedLevelLockTooltip.SetActive(false);

		if (SpeedLockTooltip != null)
			SpeedLockTooltip.SetActive(false);

		if (PauseLockTooltip != null)
			PauseLockTooltip.SetActive(false);

        // When macro play is off, all three macro objects are hidden. MacroOnObj and
        // MacroOnEffectObj are expected to be assigned whenever MacroButtonObj is.
        if (!cMacroAutoPlay.Instance.mbEnabled && MacroButtonObj != null)
        {
            MacroButtonObj.SetActive(false);
            MacroOnObj.SetActive(false);
            MacroOnEffectObj.SetActive(false);
        }

        CheckActiveSkipButton();
    }

    /// <summary>
    /// Hides the skip button during any tutorial. In Colosseum it also hides it when the targeted
    /// enemy's user_no is negative. ColosseumTargetEnemyIndex must be a valid index into the enemy
    /// list.
    /// </summary>
    void CheckActiveSkipButton()
    {
        if(cTutorialManager.Instance.IsTutorial() == true && objBattleSkipParent != null)
        {
            objBattleSkipParent.SetActive(false);
        }

        if (GlobalData.Instance.CoreType == ECoreType.Colosseum)
        {
            cColosseumEnemyList.cColosseumEnemyInfo info = GlobalData.Instance.ColosseumEnemyList.list[GlobalData.Instance.ColosseumTargetEnemyIndex];

            if (info == null)
                return;

            if(info.user_no < 0 && objBattleSkipParent != null)
            {
                objBattleSkipParent.SetActive(false);
            }
        }
    }

	/// <summary>
	/// Nulls the scene references, including the static HUD camera, so code reading stHudUICamera
	/// after this object is gone gets null.
	/// </summary>
	void ReleaseReference()
	{
		View = null;
		MainUICamera = null;
		HudUICamera = null;
		stHudUICamera = null;
		UIRootObject = null;
		HeroBoxManager = null;
		FriendBox = null;
		BattleInfo = null;
		SkillInfoName = null;
		ComboSkill = null;
		StaticPanels = null;
		ActorUIIconPrefab = null;

		PauseButton = null;

		AIButton = null;
		AIButtonImg = null;
		AIButtonAniObject = null;

		SpeedButton = null;
		SpeedButtonImg = null;
		SpeedButtonAniObject = null;
		SpeedLock = null;
		SpeedLockTooltip = null;

		CriButton = null;
		CriButtonImg = null;
		CriButtonAniObject = null;

		ChargeSPObject = null;
		ChargeBPObject = null;
		EnemyClearObject = null;

		MacroButtonObj = null;
		MacroOnObj = null;
		MacroOnEffectObj = null;
	}

	/// <summary>
	/// Unregisters from cBattleTimer first, then drops references.
	/// </summary>
	void OnDestroy()
	{
		cBattleTimer.RemoveObserver(this);
		ReleaseReference();
	}

    void updateCamera()
    {
    }

    /// <summary>
    /// Dispatches on the runtime type of the parameter. The first matching check wins, and types
    /// not listed are ignored.
    /// </summary>
    public void UpdateSubject(cSubjectParam param)
    {
        if (param is cUISpeedChange)
            UpdateSpeedChange(param as cUISpeedChange);
        else if (param is cUIAutoModeChange)
            UpdateAutoModeChange(param as cUIAutoModeChange);
        else if(param is cHelperChange)
            UpdateHelperChange(param as cHelperChange);
        else if(param is cUISpeedLock)
            UpdateSpeedLock(param as cUISpeedLock);
        else if (param is cUIShowAddtiveIconChange)
            UpdateShowAddtiveIcon(param as cUIShowAddtiveIconChange);
        else if (param is cUIShowMacroChange)
            UpdateMacroIcon(param as cUIShowMacroChange);
    }

    void Start()
    {
        for (int i = 0; i < StaticPanels.Length; i++)
        {
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Removes the charge, critical and enemy-clear objects on every call, so they exist only until
    /// the first Init. It then runs the per-mode setup, hides both skill name banners and the combo
    /// panel, and sets up commands. SkillInfoName must hold at least two entries.
    /// </summary>
    public void Init()
    {
        if (ChargeSPObject != null) Destroy(ChargeSPObject);
        if (ChargeBPObject != null) Destroy(ChargeBPObject);
        if (CriButton != null) Destroy(CriButton.gameObject);

        if (EnemyClearObject != null) Destroy(EnemyClearObject);

        // A null controller fails this type check, which skips the per-mode setup.
        if (View.BattleController is cBattleController)
        {
            InitWithCoreType();
        }

        SkillInfoName[0].gameObject.SetActive(false);
        SkillInfoName[1].gameObject.SetActive(false);

        if(ComboSkill != null)
        {
            ComboSkill.gameObject.SetActive(false);
        }

        updateCamera();

        // Only an existing tk2d UI manager gets input turned on; null leaves input as it is.
        tk2dUIManager Manager = tk2dUIManager.Instance__NoCreate;
        if (Manager != null)
        {
            Manager.InputEnabled = true;
        }

        InitAutoSkillButton();
        InitCommand();
    }

    /// <summary>
    /// Reruns Init, resets the battle info timer and shows the mission UI that BattleEnd hid. It
    /// re-registers the hero box with the user team and skill manager, rebuilds the box and rebinds
    /// the helper. Center texts from the first Init are not instantiated again, because
    /// LoadCenterText skips known keys.
    /// </summary>
    public void Restart()
    {
        Init();
        RestartInit();

        if (MissionManager != null)
        {
            MissionManager.gameObject.SetActive(true);
        }

        if (HeroBoxManager != null)
        {
            View.BattleController.Core.UserTeam.AddObserver(HeroBoxManager);
            View.BattleController.SkillManager.AddObserver(HeroBoxManager);

            HeroBoxManager.ClearHeroBox();
            HeroBoxManager.SetData(View.BattleController.Core.UserTeam.GetHeroList());
        }

        if (FriendBox != null)
        {
            FriendBox.SetHero(View.BattleController.Core.Helper);
        }

        InitCommand();
    }

    void RestartInit()
    {
        BattleInfo.InitLastUpdateTime();
    }

    void InitAutoSkillButton()
    {
        ECoreType coreType = GlobalData.Instance.CoreType;
    }

    /// <summary>
    /// Slot 0 is the user's banner and slot 1 the enemy's. The banner is activated before its text
    /// and open animation start.
    /// </summary>
    public void ShowSkillName(string skillName, bool is_enemy)
    {
        string scrollViewPlayAnimationName = is_enemy ? "skill_name_enemy" : "skill_name";
        int index = is_enemy ? 1 : 0;
        SkillInfoName[index].gameObject.SetActive(true);
        SkillInfoName[index].Show(skillName);
        StartCoroutine(LocalDefine.PlayAnimationWithoutTimescale(SkillInfoName[index].gameObject, scrollViewPlayAnimationName, false));
    }

    /// <summary>
    /// Returns the float that ComboSkill.Run gives back after the data is set.
    /// </summary>
    public float ShowComboSkillName(List<cHeroInfo> user_hero, List<cHeroInfo> enemy_hero, DataFormComboSkill combo_skill)
    {
        ComboSkill.SetData(user_hero, enemy_hero, combo_skill);
        return ComboSkill.Run();
    }

    /// <summary>
    /// The banner is deactivated only in the animation's completion callback, so the close
    /// animation stays visible until it ends.
    /// </summary>
    public void HideSkillName(bool is_enemy)
    {
        string scrollViewPlayAnimationName = is_enemy ? "skill_name_enemy_close" : "skill_name_close";
        int index = is_enemy ? 1 : 0;
        StartCoroutine(LocalDefine.PlayAnimationWithoutTimescale(SkillInfoName[index].gameObject, scrollViewPlayAnimationName, false, delegate () {
            SkillInfoName[index].gameObject.SetActive(false);
        }));
    }

    /// <summary>
    /// Loads UI/centertext/ plus the prefab name, instantiates it under CenterTextParent and keeps
    /// its cUICenterText. The object stays inactive until ShowCenterText. A key that already exists
    /// returns before anything is loaded.
    /// </summary>
    public void LoadCenterText(ECenterTextKey key, string prefab_name)
	{
        if (mCenterTextDict.ContainsKey(key))
        {
            return;
        }

		GameObject prefab = null;
		prefab = LocalDefine.ResourceLoad("UI/centertext/" + prefab_name);

   		GameObject obj = NGUITools.AddChild(CenterTextParent, prefab);
		cUICenterText ui = obj.GetComponent<cUICenterText>();

		mCenterTextDict.Add(key, ui);

		obj.SetActive(false);
	}

    #region COREMODE

    /// <summary>
    /// Replay and any other type without a case get no per-mode setup. InitPlunder is not called
    /// from this switch.
    /// </summary>
    public void InitWithCoreType()
    {
        switch (GlobalData.Instance.CoreType)
        {
            case ECoreType.Normal:
                InitNormal();
                break;
            case ECoreType.Colosseum:
                InitColosseum();
                break;
            case ECoreType.FriendRaid:
                InitFriendRaid();
                break;
            case ECoreType.GuildBattle:
                InitGuildBattle();
                break;
            case ECoreType.GuildRaid:
                InitGuildRaid();
                break;
            case ECoreType.GuildWar:
                InitGuildWar();
                break;
            case ECoreType.GlobalRaid:
                InitGlobalRaid();
                break;
            case ECoreType.FriendMatch:
                InitFriendMatch();
                break;
            case ECoreType.TutorialBattleRaid:
                InitTutorialBattleRaid();
                break;
            case ECoreType.InfiniteOrdeal:
                InitInfiniteOrdeal();
                break;
            case ECoreType.InfiniteChallenge:
                InitInfiniteChallenge();
                break;
            case ECoreType.NewLand:
                InitNewLand();
                break;
            case ECoreType.EventPVP:
                InitEventPVP();
                break;
            case ECoreType.GuildStruggle:
                InitGuildStruggle();
                break;
            case ECoreType.GuildStruggleReplay:
                InitGuildStruggleReplay();
                break;
        }
    }

    /// <summary>
    /// Does nothing outside TutorialBattleRaid. BGM, effects and looping effects are all stopped
    /// before the cut scene loads, so no battle sound carries over.
    /// </summary>
    public void SkipTutorialBattle()
    {
        if (GlobalData.Instance.CoreType != ECoreType.TutorialBattleRaid)
            return;

        ESoundManager.Instance.StopBgm();
        ESoundManager.Instance.StopEffectSound();
        ESoundManager.Instance.StopEffectLoopSound();
        SceneChanger.LoadLevel("OpeningCutScene");
    }

    /// <summary>
    /// For the three dragon stage ids, the boss panel replaces the stage info, VIP, mission button
    /// and gold counter; other stages show the stage name. With no stage, the mission is not
    /// initialized either. The button states are then redrawn, reward icons hidden, five
    /// FocusSelect objects pooled and five center texts loaded.
    /// </summary>
    void InitNormal()
    {
        // Gold restarts at zero on every Init of a Normal battle, including through Restart.
        mfRewardGoldValue = 0.0f;
        DataFormStage data = GlobalStageSetting.Instance().GetStage();
        if(data != null)
        {
            if (data.stage_info_no == cNormalBCLoader.DARK_DRAGON_STAGE)
            {
                RaidBossInfo.gameObject.SetActive(true);
                RaidBossInfo.InitWithNoramlDarkDragon();
                BattleInfo.gameObject.SetActive(false);
                BattleInfo.StageName.gameObject.SetActive(false);

                if (VipInfo != null)
                {
                    VipInfo.SetActive(false);
                }

                MissionButton.SetActive(false);
                RewardGoldParent.SetActive(false);
            }
            else if (data.stage_info_no == cNormalBCLoader.RED_DRAGON_STAGE)
            {
                RaidBossInfo.gameObject.SetActive(true);
                RaidBossInfo.InitWithNoramlRedDragon();
                BattleInfo.gameObject.SetActive(false);
                BattleInfo.StageName.gameObject.SetActive(false);

                if (VipInfo != null)
                {
                    VipInfo.SetActive(false);
                }

                MissionButton.SetActive(false);
                RewardGoldParent.SetActive(false);
            }           
            else if (data.stage_info_no == cNormalBCLoader.BLUE_DRAGON_STAGE)
            {
                RaidBossInfo.gameObject.SetActive(true);
                RaidBossInfo.InitWithNormalBlueDragon();
                BattleInfo.gameObject.SetActive(false);
                BattleInfo.StageName.gameObject.SetActive(false);

                if (VipInfo != null)
                {
                    VipInfo.SetActive(false);
                }

                MissionButton.SetActive(false);
                RewardGoldParent.SetActive(false);
            }
            else
            {
                RaidBossInfo.gameObject.SetActive(false);
                BattleInfo.SetStageName(data.stage_name);
            }

            DataFormMission mission = GameData.Instance.mMission.Get(data.mission_info_no);
            MissionManager.Init(mission);
        }

		UpdateAutoButtonImage(View.BattleController.AutoMode);
		UpdateShowAddtiveIcon(View.BattleController.ShowAddtiveIcon, true);

		UpdateSpeedButtonImage(cBattleTimer.Speed);

        if (RewardGoldValue != null)
        {
            RewardGoldValueUpdate(mfRewardGoldValue);
        }

        // Icons stay hidden until UpdateReward fills them.
        for (int i = 0; i < RewardIcons.Length; i++)
        {
            RewardIcons[i].gameObject.SetActive(false);
        }

        //// 초기화만해둠
        cObjectPoolManager.Instance.Make("FocusSelect", UICommand.FocusSelectPrefab, 5);

		// 센터 텍스트 Prefab Load
		LoadCenterText(ECenterTextKey.BattleStart, "BattleStart");
		LoadCenterText(ECenterTextKey.BossBattle, "BossBattle");
		LoadCenterText(ECenterTextKey.NextBattle, "NextBattle");
		LoadCenterText(ECenterTextKey.BattleEnd, "BattleEnd");
		LoadCenterText (ECenterTextKey.Tag, "Tag");
	}

    /// <summary>
    /// Colosseum only redraws the speed button and loads the start and end texts.
    /// </summary>
    void InitColosseum()
    {
		UpdateSpeedButtonImage(cBattleTimer.Speed);
	
		LoadCenterText(ECenterTextKey.BattleStart, "BattleStart");
		LoadCenterText(ECenterTextKey.BattleEnd, "BattleEnd");
    }

    /// <summary>
    /// Redraws the additive, auto and speed state from the controller and timer, initializes the
    /// boss panel for friend raid and loads two center texts.
    /// </summary>
    void InitFriendRaid()
    {
        RaidBossInfo.InitWithFriendRaid();

        // 복귀 되었을 경우에는 다시 셋팅을 해줘야함
        UpdateShowAddtiveIcon(View.BattleController.ShowAddtiveIcon, true);
        UpdateAutoButtonImage(View.BattleController.AutoMode);

        UpdateSpeedButtonImage(cBattleTimer.Speed);

        //// 초기화만해둠
        cObjectPoolManager.Instance.Make("FocusSelect", UICommand.FocusSelectPrefab, 5);

        LoadCenterText(ECenterTextKey.BattleStart, "BattleStart");
        LoadCenterText(ECenterTextKey.BattleEnd, "BattleEnd");
    }

    /// <summary>
    /// Hides each icon's parent rather than the icon, which matches UpdateGuildbattleReward
    /// reshowing parents. The stage is read without a null check, so one must be set.
    /// </summary>
    void InitGuildBattle()
    {
        //// 초기화만해둠
        cObjectPoolManager.Instance.Make("FocusSelect", UICommand.FocusSelectPrefab, 5);

        if (RewardGoldValue != null)
        {
            RewardGoldValueUpdate(mfRewardGoldValue);
        }

        for (int i = 0; i < RewardIcons.Length; i++)
        {
            RewardIcons[i].transform.parent.gameObject.SetActive(false);
        }

        DataFormStage stage = GlobalStageSetting.Instance().GetStage();
        DataFormMission mission = GameData.Instance.mMission.Get(stage.mission_info_no);
        
        MissionManager.Init(mission);

        LoadCenterText(ECenterTextKey.BattleStart, "BattleStart");
        LoadCenterText(ECenterTextKey.NextBattle, "NextBattle");
        LoadCenterText(ECenterTextKey.BattleEnd, "BattleEnd");
    }

    /// <summary>
    /// Same setup as InitFriendRaid except for the boss panel initializer.
    /// </summary>
    void InitGuildRaid()
    {
        RaidBossInfo.InitWithGuildRaid();

        // 복귀 되었을 경우에는 다시 셋팅을 해줘야함
        UpdateShowAddtiveIcon(View.BattleController.ShowAddtiveIcon, true);
        UpdateAutoButtonImage(View.BattleController.AutoMode);

        UpdateSpeedButtonImage(cBattleTimer.Speed);

        //// 초기화만해둠
        cObjectPoolManager.Instance.Make("FocusSelect", UICommand.FocusSelectPrefab, 5);

        LoadCenterText(ECenterTextKey.BattleStart, "BattleStart");
        LoadCenterText(ECenterTextKey.BattleEnd, "BattleEnd");
    }

    /// <summary>
    /// Guild war only pools FocusSelect and loads three center texts, including NextBattle.
    /// </summary>
    void InitGuildWar()
    {
        //// 초기화만해둠
        cObjectPoolManager.Instance.Make("FocusSelect", UICommand.FocusSelectPrefab, 5);

        LoadCenterText(ECenterTextKey.BattleStart, "BattleStart");
        LoadCenterText(ECenterTextKey.NextBattle, "NextBattle");
        LoadCenterText(ECenterTextKey.BattleEnd, "BattleEnd");
    }

    void InitGlobalRaid()
    {
        RaidBossInfo.InitWithGlobalRaid();

        // 복귀 되었을 경우에는 다시 셋팅을 해줘야함
        UpdateShowAddtiveIcon(View.BattleController.ShowAddtiveIcon, true);
        UpdateAutoButtonImage(View.BattleController.AutoMode);

        UpdateSpeedButtonImage(cBattleTimer.Speed);

        //// 초기화만해둠
        cObjectPoolManager.Instance.Make("FocusSelect", UICommand.FocusSelectPrefab, 5);

        LoadCenterText(ECenterTextKey.BattleStart, "BattleStart");
        LoadCenterText(ECenterTextKey.BattleEnd, "BattleEnd");
    }

    void InitFriendMatch()
    {
        LoadCenterText(ECenterTextKey.BattleStart, "BattleStart");
        LoadCenterText(ECenterTextKey.BattleEnd, "BattleEnd");
    }

    /// <summary>
    /// If every enemy entry is null, the boss panel is left uninitialized.
    /// </summary>
    void InitTutorialBattleRaid()
    {
        // The loop passes the first non-null enemy to the boss panel.
        List<cHeroInfo> enemy_hero = View.BattleController.Core.EnemyTeam.GetHeroList();
        for (int i = 0; i < enemy_hero.Count; i++)
        {
            if (enemy_hero[i] != null)
            {
                RaidBossInfo.InitTutorialRaid(enemy_hero[i]);
                break;
            }
        }

        UpdateShowAddtiveIcon(View.BattleController.ShowAddtiveIcon, true);
        UpdateAutoButtonImage(View.BattleController.AutoMode);

        UpdateSpeedButtonImage(cBattleTimer.Speed);

        LoadCenterText(ECenterTextKey.BattleStart, "BattleStart");
        LoadCenterText(ECenterTextKey.BattleEnd, "BattleEnd");
    }

    /// <summary>
    /// Speed button and the start and end texts only.
    /// </summary>
    void InitPlunder()
    {
        UpdateSpeedButtonImage(cBattleTimer.Speed);

        LoadCenterText(ECenterTextKey.BattleStart, "BattleStart");
		LoadCenterText(ECenterTextKey.BattleEnd, "BattleEnd");
    }

    /// <summary>
    /// Mission setup needs a stage, but the stage name always comes from the user's current
    /// infinite ordeal stage id. BattleEnd uses its own prefab in this mode.
    /// </summary>
    void InitInfiniteOrdeal()
    {
        DataFormStage stage = GlobalStageSetting.Instance().GetStage();

        if (stage != null)
        {
            DataFormMission mission = GameData.Instance.mMission.Get(stage.mission_info_no);
            MissionManager.Init(mission);
        }

        DataFormInfiniteOrdeal infiniteData = GameData.Instance.mInfiniteOrdeal.Get(GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id);
        BattleInfo.SetStageName(infiniteData.stage_name);

        UpdateSpeedButtonImage(cBattleTimer.Speed);

        LoadCenterText(ECenterTextKey.BattleStart, "BattleStart");
        LoadCenterText(ECenterTextKey.NextBattle, "NextBattle");
		LoadCenterText(ECenterTextKey.BattleEnd, "BattleEndInfinityOrdeal");
	}

    /// <summary>
    /// Redraws speed and auto state. BattleEnd uses its own prefab in this mode.
    /// </summary>
    void InitInfiniteChallenge()
    {
        UpdateSpeedButtonImage(cBattleTimer.Speed);

        UpdateAutoButtonImage(View.BattleController.AutoMode);

        LoadCenterText(ECenterTextKey.BattleStart, "BattleStart");
		LoadCenterText(ECenterTextKey.BattleEnd, "BattleEndInfinityChallenge");
	}

    void InitNewLand()
    {
		UpdateSpeedButtonImage(cBattleTimer.Speed);

		LoadCenterText(ECenterTextKey.BattleStart, "BattleStart");
		LoadCenterText(ECenterTextKey.BattleEnd, "BattleEnd");
    }

    void InitEventPVP()
    {
        UpdateSpeedButtonImage(cBattleTimer.Speed);

        LoadCenterText(ECenterTextKey.BattleStart, "BattleStart");
        LoadCenterText(ECenterTextKey.BattleEnd, "BattleEnd");
    }

    /// <summary>
    /// The mission comes from the current castle space when there is one; otherwise no mission is
    /// set up.
    /// </summary>
    void InitGuildStruggle()
    {
        UpdateSpeedButtonImage(cBattleTimer.Speed);

        DataFormGuildCastleSpaceInfo spaceInfo = cGuildStruggleManager.Instance.CurrCastleSpace;

        if (spaceInfo != null)
        {
            DataFormMission mission = GameData.Instance.mMission.Get(spaceInfo.mission_info_no);
            MissionManager.Init(mission);
        }

        LoadCenterText(ECenterTextKey.BattleStart, "BattleStart");
        LoadCenterText(ECenterTextKey.BattleEnd, "BattleEnd");
    }

    /// <summary>
    /// Decompresses the replay sequence string, parses it as JSON and initializes the mission only
    /// when mission_info_no is present and not -1.
    /// </summary>
    void InitGuildStruggleReplay()
    {
        UpdateSpeedButtonImage(cBattleTimer.Speed);
        JsonData sequenceJson = JsonMapper.ToObject(LocalDefine.DeCompressString(cGuildStruggleManager.Instance.ReplayData.sequence));
        if (sequenceJson.ContainKey("mission_info_no"))
        {
            int mission_info_no = (int)sequenceJson["mission_info_no"];
            if(mission_info_no != -1)
                MissionManager.Init(GameData.Instance.mMission.Get(mission_info_no));
        }
       
        LoadCenterText(ECenterTextKey.BattleStart, "BattleStart");
        LoadCenterText(ECenterTextKey.BattleEnd, "BattleEnd");
    }

    #endregion

    /// <summary>
    /// Only guild battle and guild war have a score gauge to refresh on damage. Every other core
    /// type ignores the call.
    /// </summary>
    public void UpdateDamage()
    {
        switch(GlobalData.Instance.CoreType)
        {
            case ECoreType.GuildBattle:
                GuildBattleGaugeInfo.UpdateMyScore();
                break;
            case ECoreType.GuildWar:
                GuildWarGaugeInfo.UpdateMyScore();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A missing or dead helper hides the friend box. Otherwise the box is given the new helper.
    /// </summary>
    void UpdateHelperChange(cHelperChange param)
    {
        if (FriendBox == null)
            return;

        if (param.Helper == null || param.Helper.IsDead)
        {
            FriendBox.gameObject.SetActive(false);
        }
        else
        {
            FriendBox.SetHero(param.Helper);
        }
    }

    /// <summary>
    /// The first call after the flag is cleared only sets it to true and returns. Later calls check
    /// whether a result popup is on top.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        // 처음에 실행하면 풀팝업 시키는거 막는용
        if (GlobalData.Instance.IsShowPauseUIForApplicationPause == false)
        {
            GlobalData.Instance.IsShowPauseUIForApplicationPause = true;
            return;
        }

        if (CheckPopupName("Popup_ResultWin_New_New")) return;
        if (CheckPopupName("Popup_ResultLose_New")) return;
    }

    /// <summary>
    /// Compares the top popup's name, with "(Clone)" removed, case-insensitively. For example,
    /// "Popup_ResultLose_New(Clone)" matches "popup_resultlose_new". Returns false when no popup is
    /// open.
    /// </summary>
    bool CheckPopupName(string popup_name)
    {
        PopupBase popup = PopupBase.GetTopPopup();
        if (popup == null)
            return false;

        string str = popup.name.Replace("(Clone)", string.Empty);
        return str.ToLower() == popup_name.ToLower();
    }
}
