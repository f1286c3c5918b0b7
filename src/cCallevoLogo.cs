/*
 * Boots the game from the logo scene: Awake runs Init, which registers for push, loads saved
 * global data, shaders and the font, fills the global atlas table, sets the market type, applies
 * saved options and reads version info, and it plays the logo movie along the way. Start then
 * calls InitLogin, which always picks the live server. Every server handler sets
 * Connector.mTargetType and starts the Load coroutine. Load waits one second, initializes scene
 * atlases and loads the "Title_New" scene.
 */
using UnityEngine;
using System.Collections;
using System;
using static MetaData;

public class cCallevoLogo : SceneManager {
    public GameObject Panel;

    public UIAtlas temp_atlas;
    public GameObject mButtons;
    public GameObject mEditorObject;
    public GameObject mDeviceObject;
    public GameObject mDeviceCBTObject;

    public UIAtlas[] GlobalAtlas;

    #region DestroyCheck
    /// <summary>
    /// Called from OnDestroy to drop the inspector references this object holds.
    /// </summary>
    private void ReleaseReference() {
        temp_atlas = null;
        mButtons = null;
        mEditorObject = null;
        mDeviceObject = null;
        mDeviceCBTObject = null;
        GlobalAtlas = null;
    }
    private void OnDestroy() { ReleaseReference(); }
    #endregion

    public void playGoogleCI()
    {
        // CancelOnInput lets a touch end the movie early; Fill scales it to cover the whole
        // screen.
        Handheld.PlayFullScreenMovie("logo.mp4",
            Color.white,
            FullScreenMovieControlMode.CancelOnInput,
            FullScreenMovieScalingMode.Fill);
    }

    public override void Awake() {
        base.Awake();
        
        Init();
    }

    public void Init() {
        Native.InitGCM("nus", false);

        #region Global Init
        // Global saved data is loaded here, before FirstCheck reads option values through
        // cCustomPrefs.
        cCustomPrefs.Load_GlobalData();
        #endregion 

        #region Shader Init
        LocalDefine.MakeShaders();
        #endregion 

        cMacroAutoPlay macro = cMacroAutoPlay.Instance;

        #region Font Init
        // The as cast leaves the font null if the asset is missing, instead of throwing.
        LocalDefine.TRUE_TYPE_FONT = Resources.Load("Font/08SeoulNamsanEB") as Font;
        #endregion 

        playGoogleCI();

        #region Global Atlas Init
        // Clearing first keeps entries from an earlier Init from lingering. Null slots in the
        // inspector array are skipped, and each atlas is keyed by its asset name.
        LocalDefine.gGlobalAtlas.Clear();
        for (int i = 0; i < GlobalAtlas.Length; i++) {
            if (GlobalAtlas[i] == null) continue;

            LocalDefine.gGlobalAtlas.Add(GlobalAtlas[i].name, GlobalAtlas[i]);
        }
        #endregion 

        #region Json Init
        // Only iPhone players get IOS; every other platform, the editor included, is set up as
        // Android.
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            Util.makeMarketType(EMarketTypeOS.IOS, EMarketTypeVender.GOOGLE_PLAY, EMarketTypeSNS.FACEBOOK);    
        }
        else {
            Util.makeMarketType(EMarketTypeOS.ANDROID, EMarketTypeVender.GOOGLE_PLAY, EMarketTypeSNS.FACEBOOK);    
        }
        #endregion 

        #region Etc

        mEditorObject.SetActive(false);
        mDeviceObject.SetActive(false);
        mDeviceCBTObject.SetActive(false);

        // Reset on every start; the SkipTuto server handlers set it back to true.
        GlobalData.mbSkipTuto = false;

        FirstCheck();

        DataFormHero.temp_icon_atlas = temp_atlas;

        // The version asset must exist in Resources and hold "version" as a string and "build" and
        // "bundle_version_code" as integers, or these lines throw.
        var version_json_asset = Resources.Load("version") as TextAsset;
        var version = LitJson.JsonMapper.ToObject(version_json_asset.text);
        GlobalData.Version = (string)version["version"];
        GlobalData.Build = (int)version["build"];
        GlobalData.VersionCode = (int)version["bundle_version_code"];

        #endregion 
    }

    void InitLogin() {
        GlobalData.mAccountType = 1;

        if (Application.platform == RuntimePlatform.Android)
        {
            // Attaches the current thread to the Java VM on Android before the login flow goes on.
            AndroidJNI.AttachCurrentThread();
        }

        Panel.SetActive(true);
        mButtons.SetActive(false);

        // The login path always uses the live server and never shows the server buttons.
        doLiveServerPlay();
    }

    public override void Start() {
        base.Start();

        InitLogin();
    }

    #region 접속서버 선택
    public void doLiveServerPlay()                          { Connector.mTargetType = 6; StartCoroutine(Load());    } 
    public void doDefaultServerPlay()                       { Connector.mTargetType = 0; StartCoroutine(Load());    }
    /// <summary>
    /// StartCoroutine runs Load up to its first yield at once, so the flag is set during the
    /// one-second wait, before the title scene loads.
    /// </summary>
    public void doDefaultServerPlaySkipTuto()               { doDefaultServerPlay(); GlobalData.mbSkipTuto = true;  }
    public void doQAServerPlay()                            { Connector.mTargetType = 1; StartCoroutine(Load());    }
    public void doCBTServerPlay()                           { Connector.mTargetType = 4; StartCoroutine(Load());    }
    public void doFGTServerPlay()                           { Connector.mTargetType = 5; StartCoroutine(Load());    }
    public void doQAServerPlaySkipTuto()                    { doQAServerPlay(); GlobalData.mbSkipTuto = true;       }
    public void doTetrisTestServerPlay()                    { Connector.mTargetType = 2; StartCoroutine(Load());    }
    public void doTetrisTestServerPlaySkipTuto()            { doTetrisTestServerPlay(); GlobalData.mbSkipTuto = true;   }
    public void doSweetemTestServerPlay()                   { Connector.mTargetType = 3; StartCoroutine(Load());    }
    public void doSweetemTestServerPlaySkipTuto()           { doSweetemTestServerPlay(); GlobalData.mbSkipTuto = true;   }
    #endregion

    /// <summary>
    /// Hides the buttons so no second server choice can start another load, then changes scene
    /// after the wait.
    /// </summary>
    private IEnumerator Load() {
        Protocol.RequestFunnel(EFunnelType.FUNNEL_APP_START);

        mButtons.SetActive(false);

        yield return new WaitForSeconds(1);

        cSceneAtlasManager.Init();

        SceneChanger.LoadLevel("Title_New");
    }

    void FirstCheck() {
        cGameOption.mbVibration = (cCustomPrefs.GetInt(PlayerPrefsString.GetBattleVibrate(), 1) == 1);
        cGameOption.IsShowNoticeNavi = (cCustomPrefs.GetInt(PlayerPrefsString.GetIsShowNoticeNavigation(), 1) == 1);
        cGameOption.mBattleSkillReserveCount = cCustomPrefs.GetInt(PlayerPrefsString.GetBattleSkillReserveCount(), 1);

        QualitySettings.SetQualityLevel(cCustomPrefs.GetInt(PlayerPrefsString.GetQualitySetting(), 1));
        // With vSyncCount at 0, the targetFrameRate set below governs the frame rate.
        QualitySettings.vSyncCount = 0;

        // The stored rate snaps to 16, 26 or 30: 60 becomes 30, 20 becomes 26 and 10 becomes 16.
        // When the result differs from the stored value it is written back, so 60 is saved as 30,
        // while a stored 26 causes no write.
        int target_rate = cCustomPrefs.GetInt(PlayerPrefsString.GetTargetFrameRate(), 26);
        if (target_rate > 26) {
            Application.targetFrameRate = 30;
        }
        else if (target_rate <= 16) {
            Application.targetFrameRate = 16;
        }
        else {
            Application.targetFrameRate = 26;
        }

        if (Application.targetFrameRate != target_rate) {
            cCustomPrefs.SetInt(PlayerPrefsString.GetTargetFrameRate(), Application.targetFrameRate, false);
        }

        // Physics steps at 1/60 second, and one frame may advance time by at most 1/3 second.
        Time.fixedDeltaTime = 0.016666668f;
        Time.maximumDeltaTime = 0.33333334f;

        cUIRootPopup.Init();
    }
}		// public class End..
