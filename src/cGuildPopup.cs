/*
 * Runs the guild menu popup. Each time it is enabled it builds the top currency bar and switches
 * the ranking and progress panels by guild membership. It then fills three experience sliders
 * toward the next guild level and may open a level-up popup. Button handlers check guild
 * membership and menu locks before they open a popup prefab, change scene or send protocol
 * requests. Result callbacks check the status, store the parsed JSON on
 * GlobalData.Instance.GuildDataInfo and report 1 or 0 through next_step_callback. When a follow-up
 * step depends on a request, Protocol.OnFinish is assigned before sending and ScreenLock is held
 * until that handler runs.
 */
using UnityEngine;
using LitJson;

public class cGuildPopup : PopupBase
{
    public UISlider mSliderFame;
    public UISlider mSliderPeace;
    public UISlider mSliderResearch;
    public UILabel mLabelFamePercent;
    public UILabel mLabelPeacePercent;
    public UILabel mLabelResearchPercent;
    public UILabel mLabelLevel;
    public GameObject mGameObjectProgress;
    public GameObject mGameObjectGuildShop;
    public GameObject mGameObjectMakeWeapon;
    public GameObject mTopInfoObject;
    /// <summary>
    /// Tooltip toggled by ShowToolTip; it is hidden on enable and on any touch or mouse release.
    /// </summary>
    public GameObject mToolTip;
    public GameObject mGuildRankingLock;
    public GameObject mGuildRankingUnlock;

    /// <summary>
    /// Runs on every activation, so the progress values and the level-up check are recomputed from
    /// GlobalData each time the popup is shown.
    /// </summary>
    void OnEnable()
    {
		mToolTip.SetActive (false);
        //상단의 재화
        GameObject topObject = Util.makeTopAdd(mTopInfoObject, MoneyCostType.HONOR, true , true ,MoneyCostType.AP);
        topObject.transform.localScale = Vector3.one;

        // A guild number of 0 means the user has no guild. Ranking then shows its locked state,
        // and the early return below hides progress and skips the level label and the level-up
        // check.
        int guild_no = GlobalData.Instance.UserInfo.mGuildNo;

        if(guild_no == 0)
        {
            mGuildRankingLock.SetActive(true);
            mGuildRankingUnlock.SetActive(false);
        }
        else
        {
            mGuildRankingLock.SetActive(false);
            mGuildRankingUnlock.SetActive(true);
        }
        
        

        if(guild_no == 0)
        {
            mGameObjectProgress.SetActive(false);
            return;
        }

        mGameObjectProgress.SetActive(true);



        // Progress is measured against the table row for the next level. When no such row exists,
        // all three sliders are set full and the percent labels are not rewritten.
        int cur_guild_level = GlobalData.Instance.GuildDataInfo.MyGuildInfo.level;
        DataFormGuildInfo next_guild_level_data = GameData.Instance.mGuildInfo.Get(cur_guild_level + 1);

        if (next_guild_level_data == null)
        {
            mSliderFame.value = 1.0f;
            mSliderPeace.value = 1.0f;
            mSliderResearch.value = 1.0f;
        }
        else
        {
            // Each ratio is current exp over the next level's requirement, and a zero requirement
            // is shown as no progress instead of dividing by zero. Example: fame_exp 150 with
            // need_fame_exp 600 gives 0.25, which appears as 25.00%.
            if (next_guild_level_data.need_fame_exp != 0)
            {
                mSliderFame.value = (float)GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.fame_exp / next_guild_level_data.need_fame_exp;
            }
            else
            {
                mSliderFame.value = 0f;
            }

            if (next_guild_level_data.need_peace_exp != 0)
            {
                mSliderPeace.value = (float)GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.peace_exp / next_guild_level_data.need_peace_exp;
            }
            else
            {
                mSliderPeace.value = 0f;
            }

            if (next_guild_level_data.need_research_exp != 0)
            {
                mSliderResearch.value = (float)GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.research_exp / next_guild_level_data.need_research_exp;
            }
            else
            {
                mSliderResearch.value = 0f;
            }

            // The labels read the values back from the sliders and format them with two decimals.
            mLabelFamePercent.text = string.Format("{0:F2}%", mSliderFame.value * 100f);
            mLabelPeacePercent.text = string.Format("{0:F2}%", mSliderPeace.value * 100f);
            mLabelResearchPercent.text = string.Format("{0:F2}%", mSliderResearch.value * 100f);
        }

        mLabelLevel.text = cur_guild_level.ToString();

        // Reached only when the user has a guild.
        ShowGuildLevelUpInfoPopup();
    }

    /// <summary>
    /// Locks input without the overlay image until LocalDefine.WaitFrameDrop calls back. It then
    /// unlocks and runs CreateFinished, which may open the attendance popup automatically.
    /// </summary>
    public override void Start()
    {
        base.Start();
        ScreenLock.Instance.LockWithoutImg();
        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    /// <summary>
    /// If the guild new-content marker at index 0 is still set, it is released and saved locally
    /// before the guild lobby scene loads.
    /// </summary>
    void OnButtonGuildCenter()
    {
        if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Guild, 0))
        {
            cNavigationManager.Instance.ReleaseNewContent(cNavNewContentManager.EContent.Guild, 0);
            cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Guild);
        }

        SceneChanger.LoadLevel("GuildLobby");
    }

    /// <summary>
    /// Opens the weapon making popup under the popup event handler's object, but only when the user
    /// has a guild and lock 20 is open.
    /// </summary>
    void OnButtonWeaponMake()
    {
        if (GlobalData.Instance.UserInfo.mGuildNo == 0)
        {
            return;
        }

        if (cLockMenuManager.Instance.IsLock(20))
        {
            return;
        }

        GameObject popupInstance = LocalDefine.GetPopupPrefab("Popup_WeaponMake");
        GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupInstance);
        cUIWeaponMakePopup makePopup = popup.GetComponent<cUIWeaponMakePopup>();
    }

    void OnChoiceGuild()
    {
        GameObject popupInstance = LocalDefine.GetPopupPrefab("Popup_ChoiceGuild");
        GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupInstance);
    }

    /// <summary>
    /// Lock 19 is checked silently first, then the battle-attack lock with a notice, then guild
    /// membership.
    /// </summary>
    void OnGuildBattle()
    {
        if (cLockMenuManager.Instance.IsLock(19))
        {
            return;
        }

        if (cLockMenuManager.Instance.IsLock(cLockMenuManager.ELockMenu.MENU_GuildBattleAttack))
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_BATTLE_PLAYING_WEEKDAY"));
            return;
        }


        if (GlobalData.Instance.UserInfo.mGuildNo == 0)
            return;

        // Both requests use forced retry. ResultGuildInfo refreshes the guild data, and
        // ResultGuildBattleInfo decides whether to enter the battle lobby.
        Protocol.GuildInfo(GlobalData.Instance.UserInfo.mGuildNo, new tNetworkReceiver(this,
            this.ResultGuildInfo,
            cNetworkManager.ERetryType.ForceRetry));

        Protocol.GuildBattleInfo(GlobalData.Instance.UserInfo.mGuildNo, new tNetworkReceiver(this,
                         this.ResultGuildBattleInfo,
                         cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On failure it returns to the previous scene, at once for a global error or otherwise after
    /// OK is pressed on the error popup. In both cases next_step_callback(0) is called first.
    /// </summary>
    void ResultGuildBattleInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int statusCode = res.Status;
        if (statusCode != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                DataString.GetNetErrMsg(res),
                Popup.Type.OK).clickOk = () =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                    return;
                };
            return;
        }

        // Replaces the stored battle info with a new object built from the response.
        GlobalData.Instance.GuildDataInfo.GuildBattleInfo = new cGuildBattleInfo();
        GlobalData.Instance.GuildDataInfo.GuildBattleInfo.Build(res.ResultJson);

        // When entry is open, the guild battle is marked unlocked if it was still new content, the
        // core type is set and the team lobby loads. Otherwise a not-time notice appears. Both
        // paths report success to the queue.
        if (GlobalData.Instance.GuildDataInfo.GuildBattleInfo.isEnterGuildBattle)
        {
            if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, 1))
            {
                cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.GuildBattle);
                cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
            }

            GlobalData.Instance.CoreType = ECoreType.GuildBattle;
            SceneChanger.LoadLevel("GuildBattleTeamLobby");

			//TAP JOY 토스트
			TapjoyIntegration.TryShowPlacement( TapjoyPlacementID.SubjugationClick );
        }
        else
        {

            string msg = DataString.Get("UI_TEXT_GUILD_BATTLE_NOT_TIME");

            Popup.Show(msg, Popup.Type.OK);
        }

        next_step_callback(1);
    }

    /// <summary>
    /// Without a guild a notice is shown. Otherwise OnGuildAttendance runs, and it does nothing
    /// until guild detail info is loaded.
    /// </summary>
    void OnAttendance()
    {
        if (GlobalData.Instance.UserInfo.mGuildNo == 0)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_GUILD_ATTENDANCE_NOT_JOIN_GUILD"));
            return;
        }

        OnGuildAttendance();
    }

    /// <summary>
    /// Global errors report 0 without a popup, while other failures show the error text and report
    /// 0 only after OK. On success MyGuildInfo is replaced by a newly built object, which
    /// OnGuildRaid needs before its second step.
    /// </summary>
    void ResultGuildMyInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int statusCode = res.Status;
        if (statusCode != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                DataString.GetNetErrMsg(res),
                Popup.Type.OK).clickOk = () =>
                {
                    next_step_callback(0);
                    return;
                };
            return;
        }

        JsonData jd = res.ResultJson;
        GlobalData.Instance.GuildDataInfo.MyGuildInfo = new GuildMyInfo();
        GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(jd);

        next_step_callback(1);
    }

    /// <summary>
    /// The response always becomes CurrentGuildDetailInfo. When its guild_no matches MyGuildInfo,
    /// MyGuildInfo is also rebuilt from the same JSON and MyGuildDetailInfo is set to this same
    /// GuildInfo instance.
    /// </summary>
    void ResultGuildInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int statusCode = res.Status;
        if (statusCode != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                DataString.GetNetErrMsg(res),
                Popup.Type.OK).clickOk = () =>
                {
                    next_step_callback(0);
                    return;
                };
            return;
        }
        GuildInfo guildInfo = new GuildInfo();
        guildInfo.Build(res.ResultJson);

        if (guildInfo.guild_no == GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_no)
        {
            GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(res.ResultJson);

            //내 길드 정보
            GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = guildInfo;
        }

        //현재 보고있는 길드 정보
        GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = guildInfo;

        next_step_callback(1);
    }

    /// <summary>
    /// Only reports the status; nothing from the response is stored.
    /// </summary>
    void ResultGuildSetAttendance(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int statusCode = res.Status;
        if (statusCode != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                DataString.GetNetErrMsg(res),
                Popup.Type.OK).clickOk = () =>
                {
                    next_step_callback(0);
                    return;
                };
            return;
        }

        next_step_callback(1);
    }

    /// <summary>
    /// OnFinish is set before the ranking request is sent, so its handler receives the overall
    /// result. On success it opens the ranking popup and calls BuildUI.
    /// </summary>
    void OnButtonGuildRanking()
    {
        if (GlobalData.Instance.UserInfo.mGuildNo == 0)
        {
            return;
        }

        ScreenLock.Instance.LockNetwork();

        Protocol.OnFinish = (is_success) =>
        {
            ScreenLock.Instance.UnLock();

            if (is_success)
            {
                ScreenLock.Instance.UnLock();

                GameObject popupInstance = LocalDefine.GetPopupPrefab("Popup_Guild_Ranking");
                GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupInstance);
                cUIGuildRanking rankingPopup = popup.GetComponent<cUIGuildRanking>();
                rankingPopup.BuildUI();            
            }
        };

        Protocol.GetGuildRanking(1, new tNetworkReceiver(this,
                        this.ResultGetGuildRanking,
                        cNetworkManager.ERetryType.ForceRetry));
    }

    void ResultGetGuildRanking(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int statusCode = res.Status;
        if (statusCode != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                DataString.GetNetErrMsg(res),
                Popup.Type.OK).clickOk = () =>
                {
                    next_step_callback(0);
                    return;
                };
            return;
        }


        // Stores the current ranking data on GuildRankingManager.
        GlobalData.Instance.GuildDataInfo.GuildRankingManager.BuildCurrentGuildRankinfo(res.ResultJson);

        next_step_callback(1);
    }

    /// <summary>
    /// Loads the normal shop trade data. On success, membership is checked again: a notice appears
    /// if the user has no guild, and otherwise it navigates to the guild shop.
    /// </summary>
    void OnButtonGuildShop()
    {
        if (GlobalData.Instance.UserInfo.mGuildNo == 0)
            return;

        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (is_success) =>
        {
            ScreenLock.Instance.UnLock();

            if (is_success)
            {
                ScreenLock.Instance.UnLock();

                if (GlobalData.Instance.UserInfo.mGuildNo == 0)
                {
                    Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_POPUP_SHOP_NOT_JOIN_GUILD"), Popup.Type.OK);
                }
                else
                    cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.Shop_Guild);
            }
        };
        GlobalData.Instance.ShopData.GetNormalShopTradeShopInfos();
    }

    /// <summary>
    /// Ignored while the tooltip is open, while lock 64 is closed, or without a guild. The screen
    /// is locked and two steps are chained.
    /// </summary>
    void OnGuildRaid()
    {
		if (mToolTip.activeSelf) {
			return;
		}

        if (cLockMenuManager.Instance.IsLock(64))
        {
            return;
        }

        if (GlobalData.Instance.UserInfo.mGuildNo == 0)
            return;

        EGuildGrade grade = GlobalData.Instance.GuildDataInfo.MyGuildInfo.GetGrade();

        // Step one is GuildMyInfo. Its handler unlocks on failure, and on success takes the lock
        // again, replaces OnFinish with a second handler and sends SetNotify with push type 13.
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (is_success) =>
        {
            if (!is_success)
            {
                ScreenLock.Instance.UnLock();
            }

            if (is_success)
            {
                int push_type = 13;
                ScreenLock.Instance.LockNetwork();
                Protocol.OnFinish = (is_success2) =>
                {
                    // The raid select scene loads whether or not SetNotify succeeded. The boss
                    // raid battle is marked unlocked only on success and only if it was still new
                    // content.
                    ScreenLock.Instance.UnLock();
                    if (is_success2)
                    {
                        if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, (int)cNavNewContentManager.EBattleType.GuildBossRaid))
                        {
                            cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.GuildBossRaid);
                            cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
                        }
                    }
                    SceneChanger.LoadLevel("GuildRaidSelect");
                };
                Protocol.SetNotify(
                    push_type
                    , new tNetworkReceiver(this,
                                       this.ResultSetNotify,
                                       cNetworkManager.ERetryType.ForceRetry));                
            }
        };


        Protocol.GuildMyInfo(new tNetworkReceiver(this,
            this.ResultGuildMyInfo,
            cNetworkManager.ERetryType.ForceRetry));

		//TAP JOY 토스트
		TapjoyIntegration.TryShowPlacement( TapjoyPlacementID.BossClick);
    }


    /// <summary>
    /// No error popup is shown here; any failure reports 0.
    /// </summary>
    void ResultSetNotify(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int statusCode = res.Status;
        if (statusCode != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }
            next_step_callback(0);
            return;
        }

        // The notify type comes from the request's input JSON, not the response. That type is then
        // cleared from mNotifyInfo.
        JsonData reqData = JsonMapper.ToObject(res.Input);

        int noti_type = (int)reqData["noti_type"];
        GlobalData.Instance.mNotifyInfo.clearNotifyType(noti_type);

        next_step_callback(1);

        return;
    }


    void doClose()
    {
        ClosePopup();
    }

    /// <summary>
    /// Saves user prefs, including the guild level stored by ShowGuildLevelUpInfoPopup, before the
    /// base close.
    /// </summary>
    public override void ClosePopup()
    {
        cCustomPrefs.Save_UserData();
        base.ClosePopup();
    }

    /// <summary>
    /// Stores the current guild level every time. A stored value of 0 means nothing was recorded
    /// yet, so no popup opens. Example: stored 3 and current 5 opens the level-up popup with (3,
    /// 5), while an equal or lower level shows nothing.
    /// </summary>
    void ShowGuildLevelUpInfoPopup()
    {
        int prev_guild_level = cCustomPrefs.GetInt(PlayerPrefsString.GetPrevGuildLevel(), 0);
        int cur_guild_level = GlobalData.Instance.GuildDataInfo.MyGuildInfo.level;

        if (prev_guild_level == 0)
        {
            cCustomPrefs.SetInt(PlayerPrefsString.GetPrevGuildLevel(), cur_guild_level, true);
        }
        else
        {
            cCustomPrefs.SetInt(PlayerPrefsString.GetPrevGuildLevel(), cur_guild_level, true);

            if (prev_guild_level < cur_guild_level)
            {
                GameObject popupInstance = LocalDefine.GetPopupPrefab("Popup_Guild_Levelup");
                GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupInstance);
                cUIGuildLevelUpPopup levelupPopup = popup.GetComponent<cUIGuildLevelUpPopup>();
                levelupPopup.SetData(prev_guild_level, cur_guild_level);
            }
        }
    }

    /// <summary>
    /// Any touch, or a left mouse button release, hides the tooltip if it is showing.
    /// </summary>
    void FixedUpdate()
    {
        if (Input.touchCount > 0 || Input.GetMouseButtonUp(0))
        {
            if (mToolTip.activeSelf)
            {
                mToolTip.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Toggles the tooltip; OnGuildRaid ignores clicks while it is visible.
    /// </summary>
    void ShowToolTip()
    {
        if (mToolTip.activeSelf)
        {
            mToolTip.SetActive(false);
        }
        else
        {
            mToolTip.SetActive(true);
        }
    }

    /// <summary>
    /// Runs after the first frame drop from Start. It opens the attendance popup automatically when
    /// stored attendance data exists and marks attendance as current.
    /// </summary>
    public override void CreateFinished()
    {
        base.CreateFinished();

        if (GlobalData.Instance.GuildDataInfo.GuildAttendanceData != null)
        {
            if (GlobalData.Instance.GuildDataInfo.GuildAttendanceData.is_current_attendance == true)
            {
                OnGuildAttendance();
            }
        }
    }

    /// <summary>
    /// Does nothing until GuildDataInfo and its detail info are loaded. The attendance prefab is
    /// attached under the popup event handler's object.
    /// </summary>
    void OnGuildAttendance()
    {
        if (GlobalData.Instance.GuildDataInfo == null || GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo == null)
        {
            return;
        }

        GameObject popupInstance = LocalDefine.GetPopupPrefab("Popup_guild_Attendance_Info_New");
        GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupInstance);
    }

    /// <summary>
    /// Failures return to the previous scene, as in ResultGuildBattleInfo. On success a new
    /// cNetherWorldValue is built and stored.
    /// </summary>
    void ResultNetherWorldValue(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int statusCode = res.Status;

        if (statusCode != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                DataString.GetNetErrMsg(res),
                Popup.Type.OK).clickOk = () =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                    return;
                };
            return;
        }

        GlobalData.Instance.GuildDataInfo.NetherWorldValue = new cNetherWorldValue();
        GlobalData.Instance.GuildDataInfo.NetherWorldValue.Build(res.ResultJson);
        next_step_callback(1);
    }

    /// <summary>
    /// Stores a newly built recommended guild list; errors report 0 without leaving the scene.
    /// </summary>
    void ResultRecommendGuildList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int statusCode = res.Status;
        if (statusCode != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                DataString.GetNetErrMsg(res),
                Popup.Type.OK).clickOk = () =>
                {
                    next_step_callback(0);
                    return;
                };
            return;
        }

        GlobalData.Instance.GuildDataInfo.RecommendGuildList = new GuildRecommendList();
        GlobalData.Instance.GuildDataInfo.RecommendGuildList.Build(res.ResultJson);

        next_step_callback(1);
    }

    /// <summary>
    /// Stores a newly built join request list; errors report 0 without leaving the scene.
    /// </summary>
    void ResultGuildJoinRequestList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int statusCode = res.Status;
        if (statusCode != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                DataString.GetNetErrMsg(res),
                Popup.Type.OK).clickOk = () =>
                {
                    next_step_callback(0);
                    return;
                };
            return;
        }

        GlobalData.Instance.GuildDataInfo.JoinRequestList = new GuildJoinRequestList();
        GlobalData.Instance.GuildDataInfo.JoinRequestList.Build(res.ResultJson);

        next_step_callback(1);
    }

    /// <summary>
    /// Stores a newly built join request user list. Errors return to the previous scene, at once
    /// for global errors or after OK otherwise.
    /// </summary>
    void ResultGuildJoinRequestUserList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int statusCode = res.Status;
        if (statusCode != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                DataString.GetNetErrMsg(res),
                Popup.Type.OK).clickOk = () =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                    return;
                };
            return;
        }

        GlobalData.Instance.GuildDataInfo.JoinRequestUserList = new GuildJoinRequestUserList();
        GlobalData.Instance.GuildDataInfo.JoinRequestUserList.Build(res.ResultJson);

        next_step_callback(1);
    }
}
