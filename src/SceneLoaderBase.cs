/*
 * Drives the switch to the scene named by SceneChanger.getNextScene. On Start it picks a loading
 * style from the previous and next scene names, closes popups and chat, and releases bundles and
 * atlases. After LoadCacheAsset it queues the server requests the next scene needs.
 * Protocol.OnFinish calls ChangeScene once those requests succeed; when nothing was queued,
 * ChangeScene runs at once. ChangeSceneDelay waits out a delay, loads the scene and fades in. Each
 * Result handler fills GlobalData or a manager from the response and reports 1 or 0 to the network
 * queue, while static fields hold the loading prefab, its delay and the send flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Derived loaders can override SetBase, SceneChangeCallback, ChangeScene and ChangeSceneDelay.
/// ChangeSceneDelay tests for several derived types by name to decide whether it handles the fade
/// itself.
/// </summary>
public class SceneLoaderBase : MonoBehaviour
{
    public delegate void ResultHandler();

    public ResultHandler closeCallback;
    /// <summary>
    /// Minimum time in seconds, counted from Start, that the loader stays up when mNewLandDelayTime
    /// is zero. ChangeScene subtracts the elapsed time from it, and ChangeSceneDelay resets it to 0
    /// after loading. It is protected, so derived loaders can set it; this class only clears it.
    /// </summary>
    protected float mDelayTime;
    /// <summary>
    /// 0 selects the default prefab, 1 a full-screen prefab whose name comes from
    /// Util.GetLoaingRand, and 2 the cUIRootPopup progress display with no prefab. Start sets it,
    /// and DoPrepareNextSceneNetwork passes it to CreateLoadingObject.
    /// </summary>
    int mLoadingType;
    /// <summary>
    /// The single loading prefab instance. It is static, so a later loader can still find and
    /// destroy it. While it is non-null, CreateLoadingObject will not build a second one.
    /// </summary>
    static GameObject mLoadingObject;
    /// <summary>
    /// A fixed wait that overrides mDelayTime in ChangeScene whenever it is above zero. In this
    /// class CreateLoadingObject sets it to zero when it goes on to create a prefab, so the
    /// starting 3 seconds hold only until the first such creation.
    /// </summary>
    protected static float mNewLandDelayTime = 3.0f;
    /// <summary>
    /// When false, DoPrepareNextSceneNetwork skips every request and changes scene at once. It is
    /// set back to true afterwards and also in OnFinish, so a false value affects only one
    /// transition.
    /// </summary>
    static bool mIsSendProtocol = true;
    /// <summary>
    /// Real time at Start, measured with TimeHelper rather than scaled game time. It is the base
    /// for the remaining-delay calculation in ChangeScene.
    /// </summary>
    protected float mStartTime;

    public static bool IsSendProtocol
    {
        get { return mIsSendProtocol; }
    }
    public static void SetIsSendProtocol(bool is_send)
    {
        mIsSendProtocol = is_send;
    }
    public virtual void  Start()
    {
        // This is taken first so that the elapsed time in ChangeScene includes the cleanup, the
        // cache loading and the server round trips below.
        mStartTime = TimeHelper.realtimeSinceStartup;

        ScreenLock.Instance.UnLock();
        string to = SceneChanger.Instance.getNextScene();
        // Any next scene not listed in the switch keeps type 0, the default prefab.
        mLoadingType = 0;

        switch(to)
        {
            // Arriving from NewLandLobby_New gives type 2. Any other previous scene, BattleField
            // for example, gives type 1.
            case "Lobby":  
                if (SceneChanger.PrevScene == "NewLandLobby_New")
                    mLoadingType = 2;
                else
                    // 인게임은 Lobby씬인데 지하감옥에서 Lobby로 씬체인지 시 특수연출 로딩 패스
                    mLoadingType = 1;
                break;
            // BattleField always uses the full-screen prefab, whatever the previous scene was.
            case "BattleField": mLoadingType = 1; break;
            // This mirrors the Lobby case: only a move from Lobby to NewLandLobby_New gets type 2.
            case "NewLandLobby_New":
                if (SceneChanger.PrevScene == "Lobby")
                    mLoadingType = 2;
                else
                    // 뉴랜드에서 지하감옥에서 진입시 특수연출 로딩 패스
                    mLoadingType = 1;
                break;
        }

        // Type 2 shows progress through the root popup instead, and CreateLoadingObject returns
        // early for type 2, so this is its only loading display.
        if (mLoadingType == 2)
            cUIRootPopup.initLoadingProgress(6, null, true);

        // Chat popups, the chat view and cMalManager are shut down before the remaining popups are
        // destroyed.
        cChatPopupBase.CloseAllPopup();
        cChatManager.Instance.ShowChat(false);
        cMalManager.Instance.stop();

        // Popups, asset bundles and atlases are released first. GC.Collect followed by
        // WaitForPendingFinalizers then blocks until the finalizers of the released objects have
        // run, so that memory is reclaimed before the next scene's assets load.
        PopupBase.DestroyAllPopup();
        UnloadAB();
        GC.Collect();
        GC.WaitForPendingFinalizers();
        // SetBase runs after the cleanup, so an actor it loads is not unloaded by UnloadAB.
        SetBase();
        // DoNetShopNetwork is passed as the callback of CoroutineWithCallback around
        // LoadCacheAsset, so the network step starts from there and not directly from Start.
        StartCoroutine(CoroutineManager.CoroutineWithCallback(this, LoadCacheAsset(), () =>
        {
            DoNetShopNetwork();
        }));
    }

    /// <summary>
    /// Does nothing until AssetBundleManager reports ready. After that, it waits on
    /// DowndLoadAssetBundle caching "background" only when no source bundle list for that name
    /// exists yet; otherwise it ends at once.
    /// </summary>
    public static IEnumerator LoadCacheAsset()
    {
        if (AssetBundleManager.Instance.IsReady == false)
            yield break;

        var listMapAB = AssetBundleManager.Instance.GetSourceBundleList("background");
        if (listMapAB == null)
            yield return DowndLoadAssetBundle.Instance.StartCacheAsset("background");
    }

    /// <summary>
    /// A hook run once from Start after cleanup. The base version only preloads the lord's hero
    /// actor when the current scene is Lobby.
    /// </summary>
    protected virtual void SetBase()
    {
        LoadActor(SceneChanger.CurrentScene);
    }

    /// <summary>
    /// Every link from UserInfo through LordInfo to Form is null-checked, so a missing one just
    /// skips the load. The hero number in the form is looked up with cDataUtil, and a null lookup
    /// also skips it.
    /// </summary>
    private void LoadActor(string scene_name)
    {
        if (scene_name == "Lobby")
        {
            DataFormHero formhero = null;
            if (GlobalData.Instance.UserInfo != null
                && GlobalData.Instance.UserInfo.LordInfo != null
                && GlobalData.Instance.UserInfo.LordInfo.Form != null)
            {
                int ipp_no = GlobalData.Instance.UserInfo.LordInfo.Form.ippn_hero_info_no;
                formhero = cDataUtil.GetDataFormHero(ipp_no);
            }

            if (formhero != null)
                cActorManager.Instance.LoadActorImmediately(formhero, cHeroInfo.GetBossType(formhero), 0);
        }
    }

    /// <summary>
    /// Loads the atlases named for the scene first, then those for each popup name in the list.
    /// </summary>
    private void LoadAtlas(string scene_name, List<string> popup_name_list)
    {
        cSceneAtlasManager.LoadAtalsWithSceneName(scene_name);
        cSceneAtlasManager.LoadAtalsWithPopupList(popup_name_list);
    }

    /// <summary>
    /// An empty hook that ChangeSceneDelay calls after the delay and any colosseum wait, just
    /// before LoadScene.
    /// </summary>
    protected virtual void SceneChangeCallback()
    {
    }

    /// <summary>
    /// A positive mNewLandDelayTime is used as it is. Otherwise the wait is whatever remains of
    /// mDelayTime since Start, clamped at zero. Example: mDelayTime 2.5 with 1.0 s elapsed gives
    /// 1.5 s; with 3.0 s elapsed it gives 0, and ChangeSceneDelay then skips the wait.
    /// </summary>
    protected virtual void ChangeScene()
    {
        float delay_time;

        if (mNewLandDelayTime > 0f)
        {   // 스트럭쳐 연출은 3초로 강제한다.
            delay_time = mNewLandDelayTime;
        }
        else
        {
            float elapsed_time = TimeHelper.realtimeSinceStartup - mStartTime;
            delay_time = Mathf.Max(0.0f, mDelayTime - elapsed_time);            
        }

        // The coroutine runs on SceneChanger's instance, not on this component. The steps after
        // LoadScene in ChangeSceneDelay therefore do not depend on this loader's object still
        // existing.
        SceneChanger.Instance.StartCoroutine(ChangeSceneDelay(delay_time));
    }

    /// <summary>
    /// True only when the next scene is BattleField. ChangeSceneDelay then skips the frame-drop
    /// wait, the loading-object teardown and the fade-in.
    /// </summary>
    bool IsNotFadeInScene()
    {
        bool isNot = false;
        switch(SceneChanger.Instance.getNextScene())
        {
            case "BattleField": isNot = true; break;
        }

        return isNot;
    }

    protected virtual IEnumerator ChangeSceneDelay(float delayTime)
    {
        // The tutorial guide focus is hidden before waiting, so it is not left showing during the
        // transition.
        if (cTutorialManager.Instance.ui != null)
            cTutorialManager.Instance.ui.SetGuideFocusHide();

        // A zero or negative delay skips the wait entirely instead of yielding a zero-length
        // WaitForSeconds.
        if (delayTime > 0.0f)
            yield return new WaitForSeconds(delayTime);

        // For the colosseum loader, this polls once per frame until the simulate protocol has
        // ended. On error it loads ColosseumLobby and returns before LoadScene, so the flag reset
        // and chat reactivation below do not run on that path.
        if (this is SceneLoaderColosseum)
        {
            while (GlobalData.Instance.IsEndSimulateProtocol == false)
                yield return null;

            if (GlobalData.Instance.IsOccurSimulateProtocolError == true)
            {
                SceneChanger.LoadLevel("ColosseumLobby");
                yield break;
            }
        }

        // Cleared so that a later ChangeScene on this loader finds no leftover wait.
        mDelayTime = 0f;
        SceneChangeCallback();
        // Unity finishes a LoadScene call in a following frame. This coroutine keeps running on
        // SceneChanger across that change.
        UnityEngine.SceneManagement.SceneManager.LoadScene(SceneChanger.Instance.getNextScene());
        // The change flag is reset right after the load request, before any fade wait.
        SceneChanger.IsChangeScene = false;

        // These loader types and a BattleField target do no fade or loading-object teardown here.
        // Every other transition waits out a frame drop, removes the loading object, then waits
        // for the time that cFader.FadeIn(false) returns.
        if ((this is SceneLoaderPPL || this is SceneLoaderTip || this is SceneLoaderColosseum 
            || this is SceneLoaderRaidBoss || IsNotFadeInScene()))
        {
        }
        else
        {
            yield return SceneChanger.Instance.StartCoroutine(LocalDefine.ieWaitFrameDrop());
            DestroyLoadingObject();
            // FadeIn returns the duration waited on here, so chat comes back only after the fade
            // has finished.
            yield return new WaitForSeconds(cFader.FadeIn(false));
        }

        // The chat active count is reset before chat is switched back on for the new scene.
        cChatManager.Instance.InitChatActiveCount();
        cChatManager.Instance.ActiveChat(true);

        // One more end-of-frame wait before notifying the scene. SceneManager below is a type
        // other than UnityEngine.SceneManagement.SceneManager, which is not imported here and has
        // no currentScene.
        yield return new WaitForEndOfFrame();

        // 이 부분을 부모 씬의 Start 부분에 넣을 수 없으니, 여기에 넣자...
        if (SceneManager.currentScene != null)
            SceneManager.currentScene.OnFadeInFinished();
    }

    /// <summary>
    /// Unloads every bundle that ABManager holds, then every atlas loader in cAtlasManager.
    /// </summary>
    void UnloadAB()
    {
        ABManager.Instance.UnloadAll();
        cAtlasManager.Instance.UnloadAllLoader(true);
    }

    /// <summary>
    /// The completion callback for LoadCacheAsset in Start. It only forwards to
    /// DoPrepareNextSceneNetwork.
    /// </summary>
    void DoNetShopNetwork()
    {
        DoPrepareNextSceneNetwork();
    }

    /// <summary>
    /// Returns without creating anything for type 2, when LocalDefine reports a full-screen loading
    /// prefab, or when an instance already exists. At most one instance is ever kept in
    /// mLoadingObject.
    /// </summary>
    public static void CreateLoadingObject(int loading_type = 0)
    {
        if (loading_type == 2)
            return;

        if (LocalDefine.isLoadingFullScreenPrefab())
            return;

        if (mLoadingObject != null)
            return;

        // Reaching this line means a prefab is about to be shown, so ChangeScene stops using the
        // fixed delay and falls back to mDelayTime.
        mNewLandDelayTime = 0.0f;

        string obj_name;
        // The default branch covers type 0 and any value not listed.
        switch (loading_type)
        {
            default: obj_name = "loading_default"; break;
            case 1: 
                obj_name = "loading_fullscreen_00" + Util.GetLoaingRand();
                break;
            case 2: 
                obj_name = "loading_struggle";
                mNewLandDelayTime = 2.0f;
                break;
        }

        // The prefab is fetched by name from LocalDefine.
        GameObject prefab = LocalDefine.GetLoadingFullScreensPrefab(obj_name);

        // The instance is attached under the fader camera's GameObject through NGUITools.AddChild,
        // and the static reference keeps it for DestroyLoadingObject.
        mLoadingObject = NGUITools.AddChild(cFader.Instance.Camera.gameObject, prefab);

        cLoadingPPL obj = mLoadingObject.GetComponent<cLoadingPPL>();
        // Only prefabs that carry cLoadingPPL are configured, with the slider hidden before init
        // runs.
        if(obj != null)
        {
            obj.ShowSlider = false;
            obj.init();
        }
    }

    /// <summary>
    /// Calling this again after the object is gone does nothing. DestroyImmediate removes the
    /// object in the same frame, so a CreateLoadingObject call later in that frame sees null and
    /// builds a new one. RestoreLoadingFullScreenPrefab runs only when an object was actually
    /// destroyed.
    /// </summary>
    public static void DestroyLoadingObject()
    {
        if (mLoadingObject != null)
        {
            DestroyImmediate(mLoadingObject);
            mLoadingObject = null;

            LocalDefine.RestoreLoadingFullScreenPrefab();
        }
    }

    /// <summary>
    /// Answers from a fixed list of scene names and does not consult IsSendProtocol. Example:
    /// "GuildLobby" gives true, while "MissionLobby" and "FriendBossFound" give false.
    /// </summary>
    public static bool isNetworkSend(string next_scene)
    {
        switch (next_scene)
        {
            case "Lobby":
            case "FriendRaidList":
            case "FriendRaidTeamLobby":
            case "GlobalRaidTeamLobby":
            case "BattleField":
            case "ColosseumLobby":
            case "EventPVPLobby":
            case "GuildLobby":
            case "GuildBattleTeamLobby":
            case "GuildRaidSelect":
            case "GuildRaidTeamLobby":
            case "GuildWarSelect":
            case "GuildWarInfo":
            case "GuildWarLobby":
            case "InfiniteOrdeal":
            case "InfiniteChallenge":
            case "NewLandLobby_New":
            case "RaidSelect":
                return true;
            case "FriendBossFound":// 친구맵히든 보스 발견.
                return false;
        }
        return false;
    }

    /// <summary>
    /// Queues the requests for the next scene, shows the loading object and leaves the scene change
    /// to Protocol.OnFinish. When nothing is queued, it changes scene at once.
    /// </summary>
    void DoPrepareNextSceneNetwork()
    {
        // Hides the tutorial guide focus before any request is sent.
        if (cTutorialManager.Instance.ui != null)
            cTutorialManager.Instance.ui.SetGuideFocusHide(); // 레드보스 처치 시 NGUI_Script_Dnd_ReceiveProc 호출되는 문제 수정

        // Clears any loading object left from an earlier step. Without this, CreateLoadingObject
        // below would return early and keep the old prefab instead of one that matches
        // mLoadingType.
        DestroyLoadingObject();
        
        // OnFinish is assigned before any request is queued. It re-enables sending in every case
        // but calls ChangeScene only on success, so a failed sequence does not change scene from
        // here.
        Protocol.OnFinish = (is_success) =>
        {
            SetIsSendProtocol(true);

            if (is_success)
                ChangeScene();
        };

        // This stays false for every target that sends nothing, and that decides the immediate
        // scene change at the end.
        bool is_do_protocol = false;
        string to = SceneChanger.Instance.getNextScene();
        // With IsSendProtocol false the whole switch is skipped, so is_do_protocol stays false and
        // the scene changes at once.
        if (IsSendProtocol == true)
        {
            switch (to)
            {
                // Lobby is the only case that chains its requests with AddProtocolSeq_* and sends
                // them as one sequence. Its receiver has a null handler because each step
                // registers its own result handler.
                case "Lobby":
                    Protocol.AddProtocolSeq_NetherWorldState(ResultNetherWorldState);
                    Protocol.AddProtocolSeq_NetherWorldValue(ResultNetherWorldValue);
                    Protocol.AddProtocolSeq_GetServerNotice(ResultGetServerNotice);
                    Protocol.AddProtocolSeq_RaidBossSimpleList( GlobalData.Instance.UserInfo.mGuildNo, ResultRaidBossSimpleList);
                    Protocol.AddProtocolSeq_HeroBuffEvent(GlobalData.Instance.mEventManager.ResultHeroBuffEvent);
                    Protocol.SendProtocolSquence(new tNetworkReceiver(this, null, cNetworkManager.ERetryType.ForceRetry));
                    is_do_protocol = true;
                    break;
                #region MISSION
                // These mission scenes only set CoreType and send nothing, so they change scene
                // immediately.
                case "MissionLobby":
                case "TodayDungeonTeamLobby":
                case "EliteDungeonTeamLobby":
                    GlobalData.Instance.CoreType = ECoreType.Normal;
                    break;
                #endregion
                #region FRIEND_RAID
                // Fetches the raid boss list for the player's guild number; ResultRaidBossList
                // fills RaidInfo.RaidBossList.
                case "FriendRaidList":// 친구 레이드·보스 리스트
                    Protocol.RaidBossList(GlobalData.Instance.UserInfo.mGuildNo,
                        new tNetworkReceiver(this, ResultRaidBossList, cNetworkManager.ERetryType.ForceRetry));
                    is_do_protocol = true;
                    break;
                // Requests go out only when a current raid is already known, using its
                // raid_boss_seq. With no current raid, only CoreType changes and the scene changes
                // at once.
                case "FriendRaidTeamLobby":// 레이드·보스 상태 출력
                    GlobalData.Instance.CoreType = ECoreType.FriendRaid;
                    if (GlobalData.Instance.RaidInfo != null && GlobalData.Instance.RaidInfo.CurrentRaid != null)
                    {
                        Protocol.RaidBossInfo(GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq,
                            new tNetworkReceiver(this, ResultRaidBossInfo, cNetworkManager.ERetryType.ForceRetry));
                        Protocol.RaidBossMyRank(GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq,
                            new tNetworkReceiver(this, ResultRaidBossMyRank, cNetworkManager.ERetryType.ForceRetry));
                        Protocol.RaidItemLimit(new tNetworkReceiver(this, ResultRaidItemLimit, cNetworkManager.ERetryType.ForceRetry));
                        is_do_protocol = true;
                    }
                    break;
                #endregion
                #region GLOBAL_RAID
                // Same as the friend raid lobby, but without the item-limit request.
                case "GlobalRaidTeamLobby":// 레이드·보스 상태 출력
                    GlobalData.Instance.CoreType = ECoreType.GlobalRaid;
                    if (GlobalData.Instance.RaidInfo != null && GlobalData.Instance.RaidInfo.CurrentRaid != null)
                    {
                        Protocol.RaidBossInfo(GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq,
                            new tNetworkReceiver(this, ResultRaidBossInfo, cNetworkManager.ERetryType.ForceRetry));
                        Protocol.RaidBossMyRank(GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq,
                            new tNetworkReceiver(this, ResultRaidBossMyRank, cNetworkManager.ERetryType.ForceRetry));
                        is_do_protocol = true;
                    }
                    break;
                #endregion
                // Only the nether-world state is requested. Its handler can add a NetherWorldValue
                // request when the open state has changed.
                case "BattleField":
                    Protocol.NetherWorldState(new tNetworkReceiver(this, ResultNetherWorldState, cNetworkManager.ERetryType.ForceRetry));
                    is_do_protocol = true;
                    break;
                #region COLOSSEUM
                case "ColosseumLobby":
                    GlobalData.Instance.CoreType = ECoreType.Colosseum;
                    Protocol.ColosseumMyInfo(new tNetworkReceiver(this, ResultColosseumMyInfo, cNetworkManager.ERetryType.ForceRetry));
                    is_do_protocol = true;
                    break;
                #endregion
                #region EVENT_PVP
                // Details are fetched only when the player takes part in the current event PVP
                // sequence. Otherwise only CoreType is set.
                case "EventPVPLobby":
                    GlobalData.Instance.CoreType = ECoreType.EventPVP;
                    int curr_seq = cEventPVPManager.Instance.CurrEventPVPSeq;
                    if (cEventPVPManager.Instance.IsParticipate(curr_seq))
                    {
                        Protocol.EventPVPGetInfo(cEventPVPManager.Instance.CurrEventPVPSeq,
                            new tNetworkReceiver(this, ResultEventPVPDetailInfo, cNetworkManager.ERetryType.ForceRetry));
                        is_do_protocol = true;
                    }
                    break;
                #endregion
                #region GUILD
                // NetherWorldValue and RecommendGuildList are always requested. A guild number of
                // 0 adds only the player's own join requests. Any other number adds guild info
                // when GuildProtocolTimeCheck allows it, and the join-request user list for Master
                // or Elder grade.
                case "GuildLobby":
                    int guildNo = GlobalData.Instance.UserInfo.mGuildNo;

                    Protocol.NetherWorldValue(new tNetworkReceiver(this, ResultNetherWorldValue, cNetworkManager.ERetryType.ForceRetry));
                    Protocol.RecommendGuildList(new tNetworkReceiver(this, ResultRecommendGuildList, cNetworkManager.ERetryType.ForceRetry));
                    if (guildNo == 0)
                        Protocol.GuildJoinRequestList(new tNetworkReceiver(this, ResultGuildJoinRequestList, cNetworkManager.ERetryType.ForceRetry));
                    else
                    {
                        if (GlobalData.Instance.GuildDataInfo.GuildProtocolTimeCheck.is_possible_connect_guild_info)
                        {
                            Protocol.GuildMyInfo(new tNetworkReceiver(this, ResultGuildMyInfo, cNetworkManager.ERetryType.ForceRetry));
                            Protocol.GuildInfo(guildNo, new tNetworkReceiver(this, ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
                        }
                        if (GlobalData.Instance.UserInfo.mGuildGrade == EGuildGrade.Master || GlobalData.Instance.UserInfo.mGuildGrade == EGuildGrade.Elder)
                            Protocol.GuildJoinRequestUserList(guildNo, new tNetworkReceiver(this, ResultGuildJoinRequestUserList, cNetworkManager.ERetryType.ForceRetry));
                    }

                    is_do_protocol = true;
                    break;
                // GuildInfo and GuildRaidPrepare are listed but send nothing, so like unlisted
                // scenes they change scene at once.
                case "GuildInfo":
                    break;
                // Sets CoreType, then fetches the guild's info and its guild battle info by guild
                // number.
                case "GuildBattleTeamLobby":
                    GlobalData.Instance.CoreType = ECoreType.GuildBattle;

                    Protocol.GuildInfo(GlobalData.Instance.UserInfo.mGuildNo, new tNetworkReceiver(this, ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
                    Protocol.GuildBattleInfo(GlobalData.Instance.UserInfo.mGuildNo, new tNetworkReceiver(this, ResultGuildBattleInfo, cNetworkManager.ERetryType.ForceRetry));
                    is_do_protocol = true;
                    break;
                // GuildInfo is skipped for guild number 0, but GuildRaidListAll is always sent
                // with whatever mGuildNo holds, 0 included.
                case "GuildRaidSelect":
                    if (GlobalData.Instance.UserInfo.mGuildNo != 0)
                        Protocol.GuildInfo(GlobalData.Instance.UserInfo.mGuildNo, new tNetworkReceiver(this, ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));

                    Protocol.GuildRaidListAll(GlobalData.Instance.UserInfo.mGuildNo, new tNetworkReceiver(this, ResultGuildRaidListAll, cNetworkManager.ERetryType.ForceRetry));
                    is_do_protocol = true;
                    break;
                case "GuildRaidPrepare":
                    break;
                // Same pattern as the friend raid lobby: info and rank are requested only when a
                // current raid exists.
                case "GuildRaidTeamLobby":
                    GlobalData.Instance.CoreType = ECoreType.GuildRaid;
                    if (GlobalData.Instance.RaidInfo != null && GlobalData.Instance.RaidInfo.CurrentRaid != null)
                    {
                        Protocol.RaidBossInfo(GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq,
                            new tNetworkReceiver(this, ResultRaidBossInfo, cNetworkManager.ERetryType.ForceRetry));
                        Protocol.RaidBossMyRank(GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq,
                            new tNetworkReceiver(this, ResultRaidBossMyRank, cNetworkManager.ERetryType.ForceRetry));

                        is_do_protocol = true;
                    }
                    break;
                // Three requests for the player's guild. ResultGuildWarGuildSelected stores
                // SelectedSiegeInfoNo, which the GuildWarLobby case later compares.
                case "GuildWarSelect":
                    Protocol.GuildInfo(GlobalData.Instance.UserInfo.mGuildNo, new tNetworkReceiver(this, ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
                    Protocol.GuildWarTopList(GlobalData.Instance.UserInfo.mGuildNo, new tNetworkReceiver(this, ResultGuildWarTopList, cNetworkManager.ERetryType.ForceRetry));
                    Protocol.GuildWarGuildSelected(GlobalData.Instance.UserInfo.mGuildNo, new tNetworkReceiver(this, ResultGuildWarGuildSelected, cNetworkManager.ERetryType.ForceRetry));

                    is_do_protocol = true;
                    break;
                // Needs both GuildDataInfo and GuildWarInfo. Without them nothing is sent and the
                // scene changes at once.
                case "GuildWarInfo":
                    if (GlobalData.Instance.GuildDataInfo != null && GlobalData.Instance.GuildDataInfo.GuildWarInfo != null)
                    {
                        Protocol.GuildWarCastleInfo(GlobalData.Instance.UserInfo.mGuildNo, 
                                                    GlobalData.Instance.GuildDataInfo.GuildWarInfo.SiegeInfoNo,
                                                    new tNetworkReceiver(this, ResultGuildWarCastleInfo, cNetworkManager.ERetryType.ForceRetry));

                        is_do_protocol = true;
                    }
                    break;
                // This dereferences GuildWarInfo without a null check. The guild rank is always
                // requested for the running siege, SiegeInfoNo.
                case "GuildWarLobby":
                    if (GlobalData.Instance.GuildDataInfo.GuildWarInfo.SelectedSiegeInfoNo == GlobalData.Instance.GuildDataInfo.GuildWarInfo.SiegeInfoNo)    // 순위정보는 진행중인 공성전의 정보만 보여준다.
                        Protocol.GuildWarUserRank(GlobalData.Instance.UserInfo.mGuildNo, GlobalData.Instance.GuildDataInfo.GuildWarInfo.SelectedSiegeInfoNo, new tNetworkReceiver(this, ResultGuildWarUserRank, cNetworkManager.ERetryType.ForceRetry));

                    Protocol.GuildWarGuildRank(GlobalData.Instance.UserInfo.mGuildNo, GlobalData.Instance.GuildDataInfo.GuildWarInfo.SiegeInfoNo, new tNetworkReceiver(this, ResultGuildWarGuildRank, cNetworkManager.ERetryType.ForceRetry));
                    is_do_protocol = true;
                    break;
                #endregion
                #region INFINITE_ORDEAL
                case "InfiniteOrdeal":
                    Protocol.InfiniteOrdealInfo(new tNetworkReceiver(this, ResultInfiniteOrdealInfo, cNetworkManager.ERetryType.ForceRetry));
                    is_do_protocol = true;
                    break;
                #endregion
                #region INFINITE_CHALLENGE
                case "InfiniteChallenge":
                    Protocol.InfiniteChallengeInfo(new tNetworkReceiver(this, ResultInfiniteChallengeInfo, cNetworkManager.ERetryType.ForceRetry));
                    is_do_protocol = true;
                    break;
                #endregion
                #region New_Land
                // Both requests are always sent. The registered hire-soldier list is cleared only
                // for a positive guild number.
                case "NewLandLobby_New":
                    int guild_no = GlobalData.Instance.UserInfo.mGuildNo;
                    Protocol.NewLandMyInfo(new tNetworkReceiver(this, ResultNewLandGetMyLandList, cNetworkManager.ERetryType.ForceRetry));
                    Protocol.NewLandHotLandListInfo(new tNetworkReceiver(this, ResultHotLandListInfo, cNetworkManager.ERetryType.ForceRetry));
                    
                    if (guild_no > 0)
                        cNewLandManager.Instance.ClearRegisteredHireSoldierList();

                    is_do_protocol = true;
                    break;
                #endregion
                #region HIDDEN_BOSS
                // Uses the same request and handler as GuildRaidSelect but without the guild info
                // request.
                case "RaidSelect":// 히든 보스 리스트
                    Protocol.GuildRaidListAll(GlobalData.Instance.UserInfo.mGuildNo, new tNetworkReceiver(this, ResultGuildRaidListAll, cNetworkManager.ERetryType.ForceRetry));
                    is_do_protocol = true;
                    break;
                #endregion
                #region FRIEND_BOSS
                // Only the raid item limit is requested for this scene.
                case "FriendBossFound":// 친구 맵 히든 보스 발견
                    Protocol.RaidItemLimit(new tNetworkReceiver(this, ResultRaidItemLimit, cNetworkManager.ERetryType.ForceRetry));
                    is_do_protocol = true;
                    break;
                #endregion
            }
        }

        // Every target except BattleNormal gets a loading object for mLoadingType. It is created
        // after the requests are queued and before any scene change.
        if (to != "BattleNormal")
            CreateLoadingObject(mLoadingType);

        // Nothing was queued, so OnFinish is cleared to keep a later sequence end from calling
        // this loader's ChangeScene. The send flag is restored after the change starts.
        if (is_do_protocol == false)
        {
            Protocol.OnFinish = null;
            ChangeScene();
            SetIsSendProtocol(true);
        }
    }

    /// <summary>
    /// A global error reports 0 and builds nothing. Any other non-200 status sets mSkipMakePopup
    /// and still reports 1; for 402 or 403 the attendance data is built as well. Example: status
    /// 403 sets mSkipMakePopup to true, builds the data and reports 1. Status 200 clears
    /// mSkipMakePopup before building.
    /// </summary>
    void ResultSetAttendance(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
            }
            else 
            {
                GlobalData.Instance.mAttendance.mSkipMakePopup = true;

                if (status == 402 || status == 403)
                    GlobalData.Instance.mAttendance.BuildSetAttendanceData(res.ResultJson);

                next_step_callback(1);
            }
        }
        else
        {
            GlobalData.Instance.mAttendance.mSkipMakePopup = false;
            GlobalData.Instance.mAttendance.BuildSetAttendanceData(res.ResultJson);
            next_step_callback(1);
        }
    }

    /// <summary>
    /// Unlike most handlers here, a failure reports 0 without returning to the previous scene. On
    /// success MyGuildInfo is replaced by a new object built from the response. In the GuildLobby
    /// case, GuildMyInfo is requested before GuildInfo.
    /// </summary>
    void ResultGuildMyInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                });
        }
        else
        {
            LitJson.JsonData json_result = res.ResultJson;
            GlobalData.Instance.GuildDataInfo.MyGuildInfo = new GuildMyInfo();
            GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(json_result);
            next_step_callback(1);
        }
    }

    /// <summary>
    /// This is the failure pattern that most handlers below share. A global error reports 0 and
    /// returns to the previous scene at once. Any other non-200 status shows NETWORK_ERROR_NOTICE
    /// with the server's message and does the same only after OK is pressed. On success the JSON
    /// goes to BuildPVPDetail.
    /// </summary>
    void ResultEventPVPDetailInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            cEventPVPManager.Instance.BuildPVPDetail(res.ResultJson);
            next_step_callback(1);
        }
    }

    /// <summary>
    /// Same failure pattern. On success the party data is built through
    /// cEventPVPManager.BuildPVPParty.
    /// </summary>
    void ResultEventPVPPartyList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            cEventPVPManager.Instance.BuildPVPParty(res.ResultJson);
            next_step_callback(1);
        }
    }

    /// <summary>
    /// Same failure pattern. On success it builds into the existing ColosseumMyInfo object instead
    /// of replacing it.
    /// </summary>
    void ResultColosseumMyInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            GlobalData.Instance.ColosseumMyInfo.Build(res.ResultJson);
            next_step_callback(1);
        }
    }

    /// <summary>
    /// The list is replaced with a new one before filling, so entries do not pile up across loads.
    /// Each element of the "list" array becomes one cRaidBossListInfo in response order, and an
    /// empty array leaves an empty list.
    /// </summary>
    void ResultRaidBossList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            LitJson.JsonData json_result = res.ResultJson;
            GlobalData.Instance.RaidInfo.RaidBossList = new List<cRaidBossListInfo>();
            LitJson.JsonData json_data = json_result["list"];
            for (int i = 0; i < json_data.Count; ++i)
            {
                cRaidBossListInfo info = new cRaidBossListInfo();
                info.Build(json_data[i]);
                GlobalData.Instance.RaidInfo.RaidBossList.Add(info);
            }

            next_step_callback(1);
        }
    }

    /// <summary>
    /// InitRaid runs before the status check, so the raid state is reset even when the request
    /// fails. On success CurrentRaid is replaced by a freshly built cRaidBossInfo.
    /// </summary>
    void ResultRaidBossInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        GlobalData.Instance.RaidInfo.InitRaid();

        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            LitJson.JsonData json_result = res.ResultJson;
            cRaidBossInfo info = new cRaidBossInfo();
            info.Build(json_result);
            GlobalData.Instance.RaidInfo.CurrentRaid = info;

            next_step_callback(1);
        }
    }

    /// <summary>
    /// MyRankList is always replaced. When "rank" is absent it stays empty; otherwise each entry is
    /// built as cBattleRankInfoWithRaid but stored as cBattleRankInfo. MyBossRaidRank is then built
    /// from the whole response, not from the rank array.
    /// </summary>
    void ResultRaidBossMyRank(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            LitJson.JsonData json_result = res.ResultJson;
            GlobalData.Instance.RaidInfo.MyRankList = new List<cBattleRankInfo>();
            if (json_result.Contains("rank"))
            {
                LitJson.JsonData json_data = json_result["rank"];
                for (int i = 0; i < json_data.Count; ++i)
                {
                    cBattleRankInfo info = new cBattleRankInfoWithRaid();
                    info.Build(json_data[i]);
                    GlobalData.Instance.RaidInfo.MyRankList.Add(info);
                }
            }
            GlobalData.Instance.RaidInfo.MyBossRaidRank.Build(json_result);
            next_step_callback(1);
        }
    }

    /// <summary>
    /// One step of the Lobby sequence. On success it builds into the existing BossRaidSimple
    /// object.
    /// </summary>
    void ResultRaidBossSimpleList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            LitJson.JsonData json_result = res.ResultJson;
            GlobalData.Instance.BossRaidSimple.Build(json_result);
            next_step_callback(1);
        }
    }

    /// <summary>
    /// Both open fields are read as ints, and either one equal to 1 counts as open.
    /// </summary>
    void ResultNetherWorldState(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            LitJson.JsonData json_result = res.ResultJson;

            // Example: a cached is_nether_open of false with boss_open 1 and dungeon_open 0 gives
            // is_open true. That differs, so NetherWorldValue is requested again with NoRetry. The
            // comparison must run before HellGateOpen.Build overwrites the cached flag.
            int status_boss_open = (int)json_result["boss_open"];
            int status_dungeon_open = (int)json_result["dungeon_open"];
            bool is_open = status_boss_open == 1 || status_dungeon_open == 1;
            if (is_open != GlobalData.Instance.HellGateOpen.is_nether_open)
                Protocol.NetherWorldValue(new tNetworkReceiver(this, ResultNetherWorldValue, cNetworkManager.ERetryType.NoRetry));

            GlobalData.Instance.HellGateOpen.Build(json_result);

            next_step_callback(1);
        }
    }

    /// <summary>
    /// Same failure pattern. On success NetherWorldValue is replaced by a new object built from the
    /// response.
    /// </summary>
    void ResultNetherWorldValue(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            GlobalData.Instance.GuildDataInfo.NetherWorldValue = new cNetherWorldValue();
            GlobalData.Instance.GuildDataInfo.NetherWorldValue.Build(res.ResultJson);

            next_step_callback(1);
        }
    }

    /// <summary>
    /// Same failure pattern. On success RecommendGuildList is replaced by a new object.
    /// </summary>
    void ResultRecommendGuildList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            GlobalData.Instance.GuildDataInfo.RecommendGuildList = new GuildRecommendList();
            GlobalData.Instance.GuildDataInfo.RecommendGuildList.Build(res.ResultJson);

            next_step_callback(1);
        }
    }

    /// <summary>
    /// The player's own join requests, fetched in GuildLobby only for guild number 0. On success
    /// JoinRequestList is replaced.
    /// </summary>
    void ResultGuildJoinRequestList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            GlobalData.Instance.GuildDataInfo.JoinRequestList = new GuildJoinRequestList();
            GlobalData.Instance.GuildDataInfo.JoinRequestList.Build(res.ResultJson);

            next_step_callback(1);
        }
    }

    /// <summary>
    /// Same failure pattern. The response is built once into a GuildInfo that becomes
    /// CurrentGuildDetailInfo in every success case.
    /// </summary>
    void ResultGuildInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            // 길드 상세 정보
            GuildInfo info = new GuildInfo();
            info.Build(res.ResultJson);

            // When the guild number matches the player's guild, MyGuildInfo is also rebuilt from
            // the same JSON and this instance is stored as MyGuildDetailInfo. This reads
            // MyGuildInfo.guild_no, so MyGuildInfo must be non-null here.
            if (info.guild_no == GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_no)
            {
                // 길드 UI에서 사용할 내 길드 상세 정보
                GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(res.ResultJson);
                GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = info;
            }

            // 길드 리스트에서 사용할 현재 길드 상세 정보
            GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = info;

            next_step_callback(1);
        }
    }

    /// <summary>
    /// Same failure pattern. On success GuildBattleInfo is replaced by a new cGuildBattleInfo.
    /// </summary>
    void ResultGuildBattleInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            GlobalData.Instance.GuildDataInfo.GuildBattleInfo = new cGuildBattleInfo();
            GlobalData.Instance.GuildDataInfo.GuildBattleInfo.Build(res.ResultJson);

            next_step_callback(1);
        }
    }

    /// <summary>
    /// Requested only for Master or Elder grade. On success JoinRequestUserList is replaced.
    /// </summary>
    void ResultGuildJoinRequestUserList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            GlobalData.Instance.GuildDataInfo.JoinRequestUserList = new GuildJoinRequestUserList();
            GlobalData.Instance.GuildDataInfo.JoinRequestUserList.Build(res.ResultJson);

            next_step_callback(1);
        }
    }

    /// <summary>
    /// Writes into GuildWarInfo, which must already exist. TopRankList is replaced on success.
    /// </summary>
    void ResultGuildWarTopList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            GlobalData.Instance.GuildDataInfo.GuildWarInfo.TopRankList = new cGuildWarTopRankList();
            GlobalData.Instance.GuildDataInfo.GuildWarInfo.TopRankList.Build(res.ResultJson);

            next_step_callback(1);
        }
    }

    /// <summary>
    /// Same failure pattern. On success it builds into the existing RaidItemLimit object.
    /// </summary>
    void ResultRaidItemLimit(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            GlobalData.Instance.RaidItemLimit.Build(res.ResultJson);
            next_step_callback(1);
        }
    }

    /// <summary>
    /// All four lists are replaced before filling. Items from the three arrays go into their own
    /// list and also into AllRaidBossList, so each item appears in two lists.
    /// </summary>
    void ResultGuildRaidListAll(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            LitJson.JsonData json_result = res.ResultJson;

            GlobalData.Instance.RaidInfo.GuildRaidBossListAll = new List<cGuildRaidBossListAllInfo>();
            GlobalData.Instance.RaidInfo.OtherRaidBossListAll = new List<cOtherRaidBossListAllInfo>();
            GlobalData.Instance.RaidInfo.ReservedOtherRaidBossListAll = new List<cReservedOtherBossListAllInfo>();
            GlobalData.Instance.RaidInfo.AllRaidBossList = new List<cRaidBossListBase>();

            LitJson.JsonData json_list;
            int i;

            // 다른 길드 레이드 보스 리스트
            json_list = json_result["other_boss_list"];
            if (json_list.Count > 0)
            {
                for (i = 0; i < json_list.Count; i++)
                {
                    cOtherRaidBossListAllInfo info = new cOtherRaidBossListAllInfo();
                    info.Build(json_list[i]);
                    GlobalData.Instance.RaidInfo.OtherRaidBossListAll.Add(info);
                    GlobalData.Instance.RaidInfo.AllRaidBossList.Add(info);
                }
            }
            // List.Sort is not stable, so bosses in the same appear zone may come out in any
            // order.
            GlobalData.Instance.RaidInfo.OtherRaidBossListAll.Sort((cOtherRaidBossListAllInfo x, cOtherRaidBossListAllInfo y) =>
            {
                return x.boss_appear_zone.CompareTo(y.boss_appear_zone);
            });

            // 내 길드 레이드 보스 리스트
            json_list = json_result["guild_boss_list"];
            for (i = 0; i < json_list.Count; i++)
            {
                cGuildRaidBossListAllInfo info = new cGuildRaidBossListAllInfo();
                info.Build(json_list[i]);
                GlobalData.Instance.RaidInfo.GuildRaidBossListAll.Add(info);
                GlobalData.Instance.RaidInfo.AllRaidBossList.Add(info);
            }
            // Guild bosses are ordered by the guild level they need, lowest first.
            GlobalData.Instance.RaidInfo.GuildRaidBossListAll.Sort((cGuildRaidBossListAllInfo x, cGuildRaidBossListAllInfo y) =>
            {
                return x.need_guild_level.CompareTo(y.need_guild_level);
            });

            json_list = json_result["reserved_other_boss_list"];
            for (i = 0; i < json_list.Count; i++)
            {
                cReservedOtherBossListAllInfo info = new cReservedOtherBossListAllInfo();
                info.Build(json_list[i]);
                GlobalData.Instance.RaidInfo.ReservedOtherRaidBossListAll.Add(info);
                GlobalData.Instance.RaidInfo.AllRaidBossList.Add(info);
            }
            // Reserved bosses are ordered by start_dt using that type's CompareTo.
            GlobalData.Instance.RaidInfo.ReservedOtherRaidBossListAll.Sort((cReservedOtherBossListAllInfo x, cReservedOtherBossListAllInfo y) =>
            {
                return x.start_dt.CompareTo(y.start_dt);
            });

            // Two other-guild bosses compare by zone, and two guild bosses by needed level. An
            // other-guild boss is placed before a guild boss. Every remaining pairing is decided
            // by cUIRaidList.RaidBossTypeOrder.
            GlobalData.Instance.RaidInfo.AllRaidBossList.Sort((cRaidBossListBase x, cRaidBossListBase y) =>
            {
                if (x is cOtherRaidBossListAllInfo && y is cOtherRaidBossListAllInfo)
                    return ((cOtherRaidBossListAllInfo)x).boss_appear_zone.CompareTo(((cOtherRaidBossListAllInfo)y).boss_appear_zone);
                else if (x is cOtherRaidBossListAllInfo && y is cGuildRaidBossListAllInfo)
                    return -1;
                else if (x is cGuildRaidBossListAllInfo && y is cGuildRaidBossListAllInfo)
                    return ((cGuildRaidBossListAllInfo)x).need_guild_level.CompareTo(((cGuildRaidBossListAllInfo)y).need_guild_level);
                else
                    return cUIRaidList.RaidBossTypeOrder(x).CompareTo(cUIRaidList.RaidBossTypeOrder(y));
            });

            next_step_callback(1);
        }
    }

    /// <summary>
    /// Same failure pattern. On success CastleInfo under GuildWarInfo is replaced.
    /// </summary>
    void ResultGuildWarCastleInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            GlobalData.Instance.GuildDataInfo.GuildWarInfo.CastleInfo = new cGuildWarCastleInfo();
            GlobalData.Instance.GuildDataInfo.GuildWarInfo.CastleInfo.Build(res.ResultJson);

            next_step_callback(1);
        }
    }

    /// <summary>
    /// Only siege_info_no is read, cast to int. It becomes SelectedSiegeInfoNo, which the
    /// GuildWarLobby case compares with SiegeInfoNo.
    /// </summary>
    void ResultGuildWarGuildSelected(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            GlobalData.Instance.GuildDataInfo.GuildWarInfo.SelectedSiegeInfoNo = (int)res.ResultJson["siege_info_no"];

            next_step_callback(1);
        }
    }

    /// <summary>
    /// The list is built first and SetRank runs afterwards, so ranks are assigned over the complete
    /// list.
    /// </summary>
    void ResultGuildWarUserRank(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            GlobalData.Instance.GuildDataInfo.GuildWarInfo.UserRankList = new cGuildWarUserRankList();
            GlobalData.Instance.GuildDataInfo.GuildWarInfo.UserRankList.Build(res.ResultJson);
            GlobalData.Instance.GuildDataInfo.GuildWarInfo.UserRankList.SetRank();

            next_step_callback(1);
        }
    }

    /// <summary>
    /// Same order as the user rank: build, then SetRank over the complete list.
    /// </summary>
    void ResultGuildWarGuildRank(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            GlobalData.Instance.GuildDataInfo.GuildWarInfo.GuildRankList = new cGuildWarGuildRankList();
            GlobalData.Instance.GuildDataInfo.GuildWarInfo.GuildRankList.Build(res.ResultJson);
            GlobalData.Instance.GuildDataInfo.GuildWarInfo.GuildRankList.SetRank();

            next_step_callback(1);
        }
    }

    /// <summary>
    /// Only the status matters here. Any non-200 status reports 0 with no popup and no scene
    /// change, and 200 reports 1 without reading the body.
    /// </summary>
    void ResultGetServerNotice(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            next_step_callback(0);
        }
        else
        {
            next_step_callback(1);
        }
    }

    /// <summary>
    /// Same failure pattern. On success a new tInfiniteOrdealInfo is filled through
    /// GetWithJsonData.
    /// </summary>
    void ResultInfiniteOrdealInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            GlobalData.Instance.UserInfo.InfiniteOrdealInfo = new tInfiniteOrdealInfo();
            GlobalData.Instance.UserInfo.InfiniteOrdealInfo.GetWithJsonData(res.ResultJson);

            next_step_callback(1);
        }
    }

    /// <summary>
    /// Same failure pattern. On success a new tInfiniteChallengelInfo is filled through
    /// GetWithJsonData.
    /// </summary>
    void ResultInfiniteChallengeInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            GlobalData.Instance.UserInfo.InfiniteChallengeInfo = new tInfiniteChallengelInfo();
            GlobalData.Instance.UserInfo.InfiniteChallengeInfo.GetWithJsonData(res.ResultJson);

            next_step_callback(1);
        }
    }

    /// <summary>
    /// Same failure pattern. On success the JSON goes to cNewLandManager.BuildMyInfo.
    /// </summary>
    void ResultNewLandGetMyLandList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            LitJson.JsonData json_result = res.ResultJson;

            cNewLandManager.Instance.BuildMyInfo(json_result);
            next_step_callback(1);
        }
    }

    /// <summary>
    /// Like ResultGuildMyInfo, a failure reports 0 but stays in this scene. On success the existing
    /// HotLandListInfo is built from the JSON.
    /// </summary>
    void ResultHotLandListInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                });
        }
        else
        {
            LitJson.JsonData json_result = res.ResultJson;

            cNewLandManager.Instance.HotLandListInfo.Build(json_result);
            next_step_callback(1);
        }
    }

    /// <summary>
    /// Same failure pattern. On success the JSON goes to cNewLandManager.BuildHireSoldierList.
    /// </summary>
    void ResultNewLandGetHireSoldierList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                });
        }
        else
        {
            LitJson.JsonData json_result = res.ResultJson;

            cNewLandManager.Instance.BuildHireSoldierList(json_result);
            next_step_callback(1);
        }
    }

}
