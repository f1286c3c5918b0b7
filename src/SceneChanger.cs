/*
 * Moves the game between scenes through one persistent object and keeps a back-history of scenes
 * visited. Each public LoadLevel variant starts a coroutine on that object. The coroutine records
 * history with AddHistory, then runs LoadLevelPrepair to save prefs, reset shared state and lock
 * the screen. It then loads either an intermediate loader scene or the target itself, releases
 * unused assets and, in most paths, fades in and unlocks the screen. LoadLevelPrepair stores the
 * target in CurrentScene, which getNextScene returns, and can replace it with a tutorial lobby.
 * The LoadLevelPrev variants take their target from the history stack instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


public class SceneChanger : MonoBehaviour
{
    #region singleton
    static SceneChanger gInstance = null;
    public static SceneChanger Instance
    {
        get
        {
            // Outside play mode this returns null, so nothing is created while editing.
            if (!Application.isPlaying)
                return null;
            if (gInstance == null)
            {
                string name = "SceneChanger";
                // Reuses an object named SceneChanger and its component when present, creating
                // either only if missing.
                GameObject obj = GameObject.Find(name);
                if (obj == null)
                    obj = new GameObject(name);
                gInstance = obj.GetComponent<SceneChanger>();
                if (gInstance == null)
                    gInstance = obj.AddComponent<SceneChanger>();
            }
            return gInstance;
        }
    }
    #endregion

    #region loader name
    /// <summary>
    /// Names of the intermediate loader scenes, loaded in place of the target. The target itself
    /// stays in CurrentScene.
    /// </summary>
    public const string LOADER_SIMPLES = "sceneLoader";
    public const string LOADER_TIP = "sceneLoaderTip";
    public const string LOADER_PPL = "sceneLoaderPPL";
    public const string LOADER_PPL2 = "sceneLoaderPPL2";
    public const string LOADER_COLOSSEUM = "sceneLoaderColosseum";
    public const string LOADER_EVENTPVP = "sceneLoaderEventPVP";
    public const string LOADER_RAID_BOSS = "sceneLoaderRaidBoss";

    #endregion

    /// <summary>
    /// Static, so other code can read it without the instance. LoadLevelPrepair sets it.
    /// </summary>
    public static string CurrentScene;
    public static string PrevScene;

    /// <summary>
    /// Turns true in LoadLevelPrepair and is cleared again only by the paths that load the target
    /// scene directly.
    /// </summary>
    public static bool IsChangeScene;
    /// <summary>
    /// Holds the scenes to go back to, with the most recently left one on top. AddHistory never
    /// pushes a name already present.
    /// </summary>
    Stack<string> mStackHistory = new Stack<string>();

    #region Awake
    void Awake()
    {
        // Keeps this object alive across scene loads, so the coroutines started on it survive the
        // LoadScene calls they make.
        DontDestroyOnLoad(this);
    }
    #endregion

    #region LoadLevel
    void LoadLevelPrepair(string scene)
    {
        // Prefs are saved before any state is reset or the scene is torn down.
        cCustomPrefs.Save_GlobalData();
        cCustomPrefs.Save_UserData();

        IsChangeScene = true;

        ESoundManager.Instance.InitAudioClip();

        cSceneAtlasManager.Clear();

        cBattleView battleView = cBattleView.ViewInstance;
        if (battleView != null)
        {
            battleView.endLoadingProgress();
        }

        cUIRootPopup.endLoadingProgress();

        // PrevScene takes the old value before CurrentScene changes, because the battle cleanup
        // below switches on it.
        PrevScene = CurrentScene;
        CurrentScene = scene;


        // The tutorial redirect applies only to a logged-in user (nonzero number) who is not in a
        // tutorial and is heading outside the listed startup and battle scenes. For example,
        // requesting "Shop" with tutorial 1031 unfinished makes CurrentScene
        // "NewLandLobby_New_Tuto".
        if(GlobalData.Instance.UserInfo.mUserNo != 0)
        {
            if(CurrentScene != "OpeningCutScene" &&
                CurrentScene != "0_Logo" && 
                CurrentScene != "Title_New" &&
                CurrentScene != "Register" &&
                CurrentScene != "BattleNormal" &&
                !cTutorialManager.Instance.IsTutorial())
            {
                if(!cTutorialManager.Instance.IsCompleteTutorial(1031)) //강제튜토 스킵 유저는 튜토 모드 대신 바로 로비로
                    CurrentScene = "NewLandLobby_New_Tuto";
            }            
        }
        

        // Resets the game speed in case the scene being left slowed or paused time.
        Time.timeScale = 1.0f;

		cChatManager.Instance.ActiveChat(false);

		// Leaving a battle, hero preview or event battle re-initialises every hero, the battle
		// helper and the helper info. The core type is cleared only when the target is a different
		// scene.
		switch (PrevScene)
        {
            case "BattleNormal":
            case "HeroPreview":
            case "BattleEvent":
                if(CurrentScene != PrevScene)
                {
                    GlobalData.Instance.CoreType = ECoreType.None;
                }

                List<cHeroInfo> myHeroList = GlobalData.Instance.UserInfo.GetAllHeros();
                for (int i = 0; i < myHeroList.Count; i++)
                {
                    myHeroList[i].Init();
                }

                if (GlobalData.Instance.BattleController != null)
                {
                    cBattleCoreBase core = GlobalData.Instance.BattleController.Core;
                    if (core != null && core.Helper != null)
                    {
                        core.Helper.Init();
                    }
                }

                GlobalData.Instance.mHelperInfo = null;

                break;
        }

        // Receives the requested name, not a redirected CurrentScene.
        Native.SendGAS(scene);

        // Locks input for the transition; most of the load paths below unlock it at their end.
        ScreenLock.Instance.LockWithoutImg();
    }
    #endregion

    #region History
    void AddHistory(string current, string next)
    {
        // The scene being left is pushed only if it has a name, IsNotAddScene allows it, it
        // differs from the target and it is not already stacked. Going Shop → Guild pushes "Shop";
        // a later return to Shop and a second exit do not push it twice.
        if (!string.IsNullOrEmpty(current) && !IsNotAddScene(current, next) && current != next && !mStackHistory.Contains(current))
            mStackHistory.Push(current);
        
        // Entering Lobby empties the stack, including the entry just pushed, so going back from
        // the lobby falls to the "Lobby" default.
        if(next == "Lobby")
        {
            removeHistoryAll();
        }
    }

    /// <summary>
    /// Marks scenes not to return to. Battle, hero preview and friend-boss scenes are never pushed.
    /// GuildWarInfo is skipped only toward GuildWarLobby, and GuildRaidPrepare only toward
    /// GuildRaidTeamLobby.
    /// </summary>
    bool IsNotAddScene(string current, string next)
    {
        if (current == next)
            return true;
        
        bool isNotAdd = false;
        switch (current)
        {
            case "BattleNormal":
            case "HeroPreview":
            case "FriendBossFound":
                isNotAdd = true;
                break;
            case "GuildWarInfo":
                if (next == "GuildWarLobby")
                    isNotAdd = true;
                break;
            case "GuildRaidPrepare":
                if (next == "GuildRaidTeamLobby")
                    isNotAdd = true;
                break;
        }
        return isNotAdd;
    }

    void DoException(string current, string next)
    {
        switch (next)
        {
            case "Lobby":
                removeHistoryAll();
                break;
        }
    }

    public string getNextScene()
    {
        // Until a scene has been set, the next scene defaults to Lobby.
        if (!string.IsNullOrEmpty(CurrentScene))
            return CurrentScene;
        return "Lobby";
    }
    
    /// <summary>
    /// With isPop false this peeks at the top. With isPop true it pops past entries equal to
    /// CurrentScene. With "Shop" above "Guild" and CurrentScene "Shop", it pops both and returns
    /// "Guild". An empty stack gives "Lobby".
    /// </summary>
    public string getPrevScene(bool isPop)
    {
        if (mStackHistory.Count > 0)
        {
            if (isPop)
            {
				string prev;
				do
				{
					if (mStackHistory.Count == 0)
						return "Lobby";
					
					prev = mStackHistory.Pop();

				}while(prev == CurrentScene);

                return prev;
            }
            else
            {
                return mStackHistory.Peek();
            }
        }
        return "Lobby";
    }
    public void removeHistoryAll()
    {
        mStackHistory.Clear();
    }

    bool removeHistoryPrev()
    {
        if (mStackHistory.Count > 0)
        {
            mStackHistory.Pop();
            return true;
        }
        return false;
    }
    #endregion

    #region prev load
    static bool isCustomPPLLoader(string scene)
    {
        // Returns false for any scene, so every caller that tests it starts its other coroutine.
        return false;
    }

    public static void LoadLevelPrev()
    {
        SceneChanger s = SceneChanger.Instance;
        // Only peeks; the coroutine pops the entry later.
        string prevScene = s.getPrevScene(false);
        if (isCustomPPLLoader(prevScene))
            s.StartCoroutine(s.loadLevelPPL2(prevScene));
		else
            s.StartCoroutine(s.ieLoadLevelPrev());
    }

    public static void LoadLevelPrevFast()
    {
        SceneChanger s = SceneChanger.Instance;
        string prevScene = s.getPrevScene(false);
        if (isCustomPPLLoader(prevScene))
            s.StartCoroutine(s.loadLevelPPL2(prevScene));
        else
            s.StartCoroutine(s.ieLoadLevelPrevFast());
    }

    public static void LoadLevelPrevFadeTime(float _duration)
    {
        SceneChanger s = SceneChanger.Instance;
        string prevScene = s.getPrevScene(false);
        if (isCustomPPLLoader(prevScene))
            s.StartCoroutine(s.loadLevelPPL2(prevScene));
        else
            s.StartCoroutine(s.ieLoadLevelPrevFadeOutTime(_duration));
    }

    public IEnumerator ieLoadLevelPrev()
    {
        // Waits for the end of the current frame before tearing anything down.
        yield return new WaitForEndOfFrame();

        // Popped before LoadLevelPrepair, while CurrentScene is still the scene being left, so a
        // top entry equal to it is skipped. No AddHistory call is made, so going back pushes
        // nothing.
        string prev = getPrevScene(true);

        LoadLevelPrepair(prev);

        // Shows the simple loader; the popped scene name now sits in CurrentScene.
        UnityEngine.SceneManagement.SceneManager.LoadScene(LOADER_SIMPLES);
        
        cFader.FadeInImmediate();
        
        yield return new WaitForEndOfFrame();

        ScreenLock.Instance.UnLock();
    }

    IEnumerator ieLoadLevelPrevFast()
    {
        yield return new WaitForEndOfFrame();

        string prev = getPrevScene(true);

        LoadLevelPrepair(prev);
        
        cAtlasManager.Instance.UnloadAllLoader();

        // Loads CurrentScene directly, so a tutorial redirect made by LoadLevelPrepair takes
        // effect here.
        UnityEngine.SceneManagement.SceneManager.LoadScene(getNextScene());

        IsChangeScene = false;
        
        ScreenLock.Instance.UnLock();

        yield return new WaitForEndOfFrame();
        // Notifies the current scene object that the fade-in has finished, then fades in over 0.01
        // seconds.
        SceneManager.currentScene.OnFadeInFinished();

        yield return new WaitForSeconds(cFader.FadeIn(0.01f, false));

    }
    IEnumerator ieLoadLevelPrevFadeOutTime(float _duration)
    {
        yield return new WaitForEndOfFrame();

        string prev = getPrevScene(true);

        LoadLevelPrepair(prev);

        UnityEngine.SceneManagement.SceneManager.LoadScene(LOADER_SIMPLES);

        ScreenLock.Instance.UnLock();
    }
    #endregion

    #region load level

    public static void LoadLevel(string scene)
    {
        // The very first load, or a load from the logo scene, goes straight to the target without
        // a loader scene.
        if ( CurrentScene == null || CurrentScene == "0_Logo" )
        {
            NoMidLoadingScene(scene);
            return;
        }
        
        SceneChanger s = SceneChanger.Instance;
		s.StartCoroutine(s.loadLevel(scene));
    }

    static void NoMidLoadingScene(string scene)
    {
        SceneChanger inst = SceneChanger.Instance;

        inst.AddHistory(CurrentScene, scene);
        
        inst.LoadLevelPrepair(scene);
        
        cFader.FadeInImmediate();
        
        // Popups are closed and bundles and atlas loaders released before the cached assets load.
        PopupBase.DestroyAllPopup();
        cChatPopupBase.CloseAllPopup();
        
        AssetBundleManager.Instance.UnloadAllAssetBundle();

        cAtlasManager.Instance.UnloadAllLoader();

         // The target loads only in the completion callback of LoadCacheAsset, by the requested
         // name.
         inst.StartCoroutine( CoroutineManager.CoroutineWithCallback(inst, SceneLoaderBase.LoadCacheAsset(), ()=>
         {
 				UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
             IsChangeScene = false;

             // Chat is turned back on only outside a tutorial.
             if (!cTutorialManager.Instance.IsTutorial())
             {
                cChatManager.Instance.InitChatActiveCount();
                cChatManager.Instance.ActiveChat(true);
             }
             
             ScreenLock.Instance.UnLock();
         }));
    }
    
    public static void LoadLevelFadeTime(string scene, float fadeOut_time)
    {
		SceneChanger s = SceneChanger.Instance;
		s.StartCoroutine(s.loadLevelFadeOutTime(scene, fadeOut_time));
    }

    IEnumerator loadLevel(string scene)
    {
        AddHistory(CurrentScene, scene);

        LoadLevelPrepair(scene);
        UnityEngine.SceneManagement.SceneManager.LoadScene(LOADER_SIMPLES);
		
        // After the loader scene starts, waits until unused assets have been released.
        yield return base.StartCoroutine(coUnloadUnuseAsset());
		yield return new WaitForEndOfFrame();
    }

    public IEnumerator loadLevelFadeOutTime(string scene, float fadeOut_time)
    {
        yield return new WaitForEndOfFrame();

        AddHistory(CurrentScene, scene);

        LoadLevelPrepair(scene);
        UnityEngine.SceneManagement.SceneManager.LoadScene(LOADER_SIMPLES);

        yield return base.StartCoroutine(coUnloadUnuseAsset());
    }

    public static void LoadLevelTip(string scene)
    {
        SceneChanger s = SceneChanger.Instance;
        s.StartCoroutine(s.loadLevelTip(scene));
    }

    IEnumerator loadLevelTip(string scene)
    {
        yield return new WaitForEndOfFrame();

        AddHistory(CurrentScene, scene);

        LoadLevelPrepair(scene);
        UnityEngine.SceneManagement.SceneManager.LoadScene(LOADER_TIP);

        yield return base.StartCoroutine(coUnloadUnuseAsset());
        yield return base.StartCoroutine(LocalDefine.ieWaitFrameDrop());

        yield return new WaitForSeconds(cFader.FadeIn(false));

        ScreenLock.Instance.UnLock();
    }

    public static void LoadLevelPPL(string scene, CoroutineManager.CoroutineDelegate callback = null)
    {
        SceneChanger s = SceneChanger.Instance;
        s.StartCoroutine(CoroutineManager.CoroutineWithCallback(s, s.loadLevelPPL(scene), callback));
    }

    IEnumerator loadLevelPPL(string scene)
    {
        // Hides the tutorial guide focus, if its UI exists, before leaving.
        if (cTutorialManager.Instance.ui != null)
            cTutorialManager.Instance.ui.SetGuideFocusHide();
        
        yield return new WaitForEndOfFrame();

        AddHistory(CurrentScene, scene);

        LoadLevelPrepair(scene);

        // Battle, hero preview and event battle skip the loader scene. They show loading progress,
        // clear popups, and pass through EmptyScene so the old scene's objects are gone before
        // unused assets are released. Cached assets and the target load afterwards.
        if (scene == "BattleNormal" || scene == "HeroPreview" || scene == "BattleEvent")
        {
            cUIRootPopup.initLoadingProgress(1, null, true);
            // Each yield return 0 waits one frame between steps.
            yield return 0;
            
            cFader.restoreColor();
            PopupBase.DestroyAllPopup();
            cChatPopupBase.CloseAllPopup();
            yield return 0;
            
            UnityEngine.SceneManagement.SceneManager.LoadScene("EmptyScene");
            yield return 0;

            yield return base.StartCoroutine(coUnloadUnuseAsset());
            cAtlasManager.Instance.UnloadAllLoader();

            // Waits for the cached assets before loading the target by its requested name.
            yield return SceneLoaderBase.LoadCacheAsset();
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
            IsChangeScene = false;

            if (!cTutorialManager.Instance.IsTutorial())
            {
                cChatManager.Instance.InitChatActiveCount();
                cChatManager.Instance.ActiveChat(true);
            }
        }
        else
        {
            // Every other scene goes through the PPL loader scene and fades in.
            UnityEngine.SceneManagement.SceneManager.LoadScene(LOADER_PPL);

            yield return base.StartCoroutine(coUnloadUnuseAsset());
            yield return base.StartCoroutine(LocalDefine.ieWaitFrameDrop());

            // FadeIn's return value is used as the wait in seconds, so the unlock waits for the
            // fade to end.
            yield return new WaitForSeconds(cFader.FadeIn(false));

            ScreenLock.Instance.UnLock();
        }
    }

    public static void LoadLevelPPL2(string scene)
    {
        SceneChanger s = SceneChanger.Instance;
        s.StartCoroutine(s.loadLevelPPL2(scene));
    }

    IEnumerator loadLevelPPL2(string scene)
    {
        yield return new WaitForEndOfFrame();

        AddHistory(CurrentScene, scene);

        LoadLevelPrepair(scene);

        UnityEngine.SceneManagement.SceneManager.LoadScene(LOADER_PPL2);

        yield return base.StartCoroutine(coUnloadUnuseAsset());
    }

    public static void LoadLevelColosseum(string scene)
    {
        SceneChanger s = SceneChanger.Instance;
        s.StartCoroutine(s.loadLevelColosseum(scene));
    }

    IEnumerator loadLevelColosseum(string scene)
    {
        yield return new WaitForEndOfFrame();

        AddHistory(CurrentScene, scene);

        LoadLevelPrepair(scene);

        UnityEngine.SceneManagement.SceneManager.LoadScene(LOADER_COLOSSEUM);

        yield return base.StartCoroutine(coUnloadUnuseAsset());

        yield return base.StartCoroutine(LocalDefine.ieWaitFrameDrop());

        yield return new WaitForSeconds(cFader.FadeIn(false));

        ScreenLock.Instance.UnLock();
    }

    public static void LoadLevelEventPVP(string scene)
    {
        SceneChanger s = SceneChanger.Instance;
        s.StartCoroutine(s.loadLevelEventPVP(scene));
    }

    IEnumerator loadLevelEventPVP(string scene)
    {
        yield return new WaitForEndOfFrame();

        AddHistory(CurrentScene, scene);

        LoadLevelPrepair(scene);

        UnityEngine.SceneManagement.SceneManager.LoadScene(LOADER_EVENTPVP);

        yield return base.StartCoroutine(coUnloadUnuseAsset());

        yield return base.StartCoroutine(LocalDefine.ieWaitFrameDrop());

        yield return new WaitForSeconds(cFader.FadeIn(false));

        ScreenLock.Instance.UnLock();
    }

    public static void LoadLevelSkipLoading(string scene, bool isFadeEffect = false)
    {
        SceneChanger s = SceneChanger.Instance;
        if (isCustomPPLLoader(scene))
            s.StartCoroutine(s.loadLevelPPL2(scene));
        else
            s.StartCoroutine(s.loadLevelSkipLoading(scene, isFadeEffect));
    }

    /// <summary>
    /// Loads the target with no loader scene. With isFadeEffect, it first waits a frame and unloads
    /// atlas loaders, then fades in afterwards. Without it, the switch happens with no fade.
    /// </summary>
    IEnumerator loadLevelSkipLoading(string scene, bool isFadeEffect = false)
    {
        if (isFadeEffect)
        {
            yield return new WaitForEndOfFrame();
            cAtlasManager.Instance.UnloadAllLoader();
        }
        AddHistory(CurrentScene, scene);

        LoadLevelPrepair(scene);
        // Uses the requested name, not CurrentScene.
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);

        yield return base.StartCoroutine(coUnloadUnuseAsset());

        IsChangeScene = false;

        if (isFadeEffect)
        {
			yield return base.StartCoroutine(LocalDefine.ieWaitFrameDrop());
			yield return new WaitForSeconds(cFader.FadeIn(false));
		}

        ScreenLock.Instance.UnLock();
        yield return new WaitForEndOfFrame();
        SceneManager.currentScene.OnFadeInFinished();
    }

    public static void LoadLevelFadeTimeLoading(string scene, float fade_time)
    {
		SceneChanger s = SceneChanger.Instance;
        if (isCustomPPLLoader(scene))
            s.StartCoroutine(s.loadLevelPPL2(scene));
        else
            s.StartCoroutine(s.loadLevelFadeTimeloading(scene, fade_time));
    }

    IEnumerator loadLevelFadeTimeloading(string scene, float fade_time)
    {
        yield return new WaitForEndOfFrame();

        AddHistory(CurrentScene, scene);

        LoadLevelPrepair(scene);

        // Uses the same PPL loader as loadLevelPPL, but passes the caller's fade_time to FadeIn.
        UnityEngine.SceneManagement.SceneManager.LoadScene(LOADER_PPL);

        yield return base.StartCoroutine(coUnloadUnuseAsset());

        yield return new WaitForSeconds(cFader.FadeIn(fade_time, false));

        ScreenLock.Instance.UnLock();

        yield return new WaitForEndOfFrame();
        SceneManager.currentScene.OnFadeInFinished();
    }

    public static void LoadLevelRaidBoss(string scene)
    {
        SceneChanger s = SceneChanger.Instance;
        s.StartCoroutine(s.loadLevelRaidBoss(scene));
    }

    IEnumerator loadLevelRaidBoss(string scene)
    {
        yield return new WaitForEndOfFrame();

        AddHistory(CurrentScene, scene);

        LoadLevelPrepair(scene);

        UnityEngine.SceneManagement.SceneManager.LoadScene(LOADER_RAID_BOSS);

        yield return base.StartCoroutine(coUnloadUnuseAsset());

        yield return base.StartCoroutine(LocalDefine.ieWaitFrameDrop());

        yield return new WaitForSeconds(cFader.FadeIn(false));

        ScreenLock.Instance.UnLock();
    }

    /// <summary>
    /// Clears the locally cached assets, waits for Resources.UnloadUnusedAssets to finish and then
    /// one more frame, and last unloads all asset bundles.
    /// </summary>
    IEnumerator coUnloadUnuseAsset()
    {
        LocalDefine.ClearAllAsset();

        yield return Resources.UnloadUnusedAssets();

        yield return new WaitForEndOfFrame();

        AssetBundleManager.Instance.UnloadAllAssetBundle();
    }
    #endregion
}
