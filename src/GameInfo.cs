//----------------------------------------------
// Name        : GameInfo.cs
// Description : 글로벌로 참고해야 하는 데이터리스트에 대한 정보를 Update등에서 체크후 처리해 주는 역할
//----------------------------------------------

using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Stays alive across scene loads, via DontDestroyOnLoad in Awake, and holds process-wide game
/// state: server time sync, the explore entries per region, and the AP restore loop. Update starts
/// that loop, RestoreAP sends the request, and ResultApRestore finishes it.
/// </summary>
public class GameInfo : MonoBehaviour
{
    // static member
    private static GameInfo _instance = null;
    
    /// <summary>
    /// Creates the singleton lazily. It reuses a scene object named "GameInfo" if one exists, and
    /// otherwise creates that object with the component attached.
    /// </summary>
    public static GameInfo Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject anchor = GameObject.Find("GameInfo");

                if (anchor == null)
                {
                    anchor = new GameObject("GameInfo");
                    _instance = anchor.AddComponent<GameInfo>();
                }
                else
                {
                    _instance = anchor.GetComponent<GameInfo>();
                }

                // The log handler is registered only when the cached instance is first filled, not
                // on every access.
                Application.RegisterLogCallbackThreaded(_instance.HandleLog);
            }

            return _instance;
        }
    }

    /// <summary>
    /// Both managers live on the same GameObject as this component and are found or added in Init.
    /// </summary>
    private cPurchaseManager _purchaseManager;
    private cNetShopListManager _netShopManager;

    // attribute
    private int _serverTime;
    /// <summary>
    /// Realtime reading taken when serverTime was last set. Elapsed time is measured from this
    /// point.
    /// </summary>
    private float _startTime;
    // 서버컴
    public int mServerType;
    public GameObject fontPrefab;

    // member
    public string mCurVersion = string.Empty;       // 현재버전
    public string mMinVersion = string.Empty;       // 최소버전
    /// <summary>
    /// Set by HandleLog on errors and exceptions, and cleared again in the next Update.
    /// </summary>
    private string _errorMsg = string.Empty;


    // global data
    public static bool isBattleScene;
    /// <summary>
    /// True while an AP restore request is waiting for a reply. RestoreAP checks it,
    /// ResultApRestore clears it, and MakeDefault resets it.
    /// </summary>
    private bool _onApupdate;
    private bool _onBpupdate;
    private bool _onSpupdate;

    //탐사모험
    public struct sExploreInfo
    {
        /// <summary>
        /// sExploreInfo is a struct. A value read from mExploreInfo is a copy, so changes must be
        /// written back to the dictionary to persist.
        /// </summary>
        public int local_search_no;
        public int local_search_info_no;
        public int search_mercenary_no_1;
        //수동초기화부분
        //sExploreInfo에 값을 넣는 방식이 2가지
        //<지역정보 요청> , <모험시작본인요청>
        //<모험시작본인요청> 프로토콜에서 region_no를 내려주지 않기때문에
        //내부 데이터 참조 또는 직접 지정으로 region_no를 초기화한다.


        public int search_left_time;

        /// <summary>
        /// The JSON overload of setData fills this from the explore table. Init and the
        /// five-argument setData take it from the caller.
        /// </summary>
        public int region_no;



        /// <summary>
        /// Setting local_search_no to -1 and local_search_info_no to 0 ensures a reused value does
        /// not keep the old search numbers.
        /// </summary>
        public void Init(int in_region_no)
        {
            //재활용방지
            local_search_no = -1;
            local_search_info_no = 0;
            region_no = in_region_no;//수동초기화부분
        }

        /// <summary>
        /// local_search_info_no is read first because region_no is looked up from the explore table
        /// entry it names.
        /// </summary>
        public void setData(LitJson.JsonData data)
        {
            cUserInfo myInfo = GlobalData.Instance.UserInfo;
            local_search_info_no = Util.ParseInt(data["local_search_info_no"]);
            local_search_no = Util.ParseInt(data["local_search_no"]);
            cHeroInfo hero;

            DataFormExplore explore = GameData.Instance.mExplore.Get(local_search_info_no);
            region_no = explore.local_search_region;//수동초기화부분

            int mercenary_no = Util.ParseInt(data["search_mercenary_no_1"]);
            hero = myInfo.GetHero(mercenary_no);
            if (hero != null)
            {
                // Marks the hero as busy in this region. endExploreProc resets the marker to 0.
                hero.mExploreResionNo = region_no;
            }
            search_mercenary_no_1 = mercenary_no;
            search_left_time = Util.ParseInt(data["search_left_time"]);

            // The timer index is zero-based and takes an absolute end time. Region 2 with 600 s
            // left at time 5000 gives SetExplorerTime(1, 5600).
            cNavNewContentManager.SetExplorerTime(region_no - 1, GameInfo.Instance.GetCurrentUnixTime() + search_left_time);

        }

        /// <summary>
        /// Unlike the JSON overload, this overload does not schedule the explorer timer.
        /// </summary>
        public void setData(int in_local_search_no, int in_local_search_info_no, int in_search_mercenary_no_1, int in_search_left_time, int in_region_no)
        {
            local_search_no = in_local_search_no;
            local_search_info_no = in_local_search_info_no;
            search_mercenary_no_1 = in_search_mercenary_no_1;
            search_left_time = in_search_left_time;
            region_no = in_region_no;

            cUserInfo myInfo = GlobalData.Instance.UserInfo;
            cHeroInfo hero;

            int mercenary_no = in_search_mercenary_no_1;
            hero = myInfo.GetHero(mercenary_no);
            if (hero != null)
            {
                hero.mExploreResionNo = in_region_no;
            }
        }

    }
    /// <summary>
    /// Each key is a region number. endExploreProc removes the entry, and IsPossibleExplore
    /// compares the entry count with the unlocked limit.
    /// </summary>
    public Dictionary<int, sExploreInfo> mExploreInfo = new Dictionary<int, sExploreInfo>();//key:region_No
    /// <summary>
    /// Four slots, each starting at -1.
    /// </summary>
    public int[] mExploreRemainTime = { -1, -1, -1, -1 };
    //특수모험 탐사시간 즉시완료 횟수 -> 특수모험은 서버에서 일일횟수제가 없음
    public int mExplorerImmediatelyMaxCount;
    public int mExplorerImmediatelyUseCount;

    /// <summary>
    /// Destroys the GameInfo component, but not its GameObject, and clears the cache. The lookup by
    /// name also catches a component when the cache was already null.
    /// </summary>
    void OnApplicationQuit()
    {
        if (_instance != null)
        {
            Destroy(_instance);
        }

        _instance = null;

        GameObject GI = GameObject.Find("GameInfo");
        if (GI != null)
        {
            GameInfo comp = GI.GetComponent<GameInfo>();
            if (comp != null)
            {
                Destroy(comp);
            }
        }
    }

    // 테스트 용병정보.
    #region Temp
    public static cHeroInfo[] MakeTempHeros(bool isEnemy)
    {
        // Builds five test heroes from fixed tables. A negative hero number would leave its slot
        // null.
        int size = 5;
        cHeroInfo[] heros = new cHeroInfo[size];

        cHeroInfo hero;
        int heroNo = 0;
        int[] tempHeroNo = new int[]{ 3, 5, 3, 4, 6 };
        int[] posNo = new int[] { 0, 1, 2, 3, 5 };
        for (int i = 0; i < size; i++ )
        {
            heroNo = tempHeroNo[i];
            if (heroNo < 0) continue;
            hero = new cHeroInfo(i, cDataUtil.GetDataFormHero(heroNo));
            // Positions map onto a grid three columns wide. posNo 5 gives (5%3, 5/3) = (2, 1), and
            // posNo 3 gives (0, 1).
            hero.position = new Point2D(posNo[i] % 3, posNo[i] / 3);
            hero.IsEnemy = isEnemy;
            heros[i] = hero;

            hero.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(heroNo));
        }
 
        return heros;
    }

    #endregion

    // Use this for initialization
    void Awake()
    {
        // Scene이 바뀌어도 이 객체는 계속 유지되도록 한다.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Uses the static _instance, so Instance must have been read before this runs. Existing
    /// components are reused rather than added twice.
    /// </summary>
    public void Init()
    {
        _netShopManager = _instance.gameObject.GetComponent<cNetShopListManager>();
        if (_netShopManager == null)
        {
            _netShopManager = _instance.gameObject.AddComponent<cNetShopListManager>();
        }

        _purchaseManager = _instance.gameObject.GetComponent<cPurchaseManager>();
        if(_purchaseManager == null)
        {
            _purchaseManager = _instance.gameObject.AddComponent<cPurchaseManager>();
        }

        MakeDefault();
    }

    // Gamemanager에 데이타를 지우는 기능 Init가 있지만 GameManager 에는 남아 있는 정보가 있을 경우가 있는데 info 정보들을 지워 주던 방식에서 다시 데이터를 만들어 주는 방식으로 바뀌었다.
    public void Format()
    {
        // Rebuilds the default state instead of clearing fields one at a time.
        MakeDefault();
    }

    // log message의 수집에 필요하니 그대로 두시길 바랍니다.
    void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Only errors and exceptions are kept. Warnings and normal logs leave _errorMsg as it is.
        if (type == LogType.Exception || type == LogType.Error)
        {
            string lowerString = logString.ToLower();

            // 다운로드 파일 로딩 실패 메시지는 계속 발생하여 보이지 않게 한다.
            if (lowerString.Contains("failed to open file at path") == true &&
                lowerString.Contains("/files/download/") == true)
            {
                // Failures to open files under the download folder happen repeatedly, so they
                // clear the message instead of storing it.
                _errorMsg = string.Empty;
            }
            else
            {
                _errorMsg = logString + "/n" + stackTrace;
            }
        }
    }

    public cPurchaseManager purchaseManager
    {
        get { return _purchaseManager; }
    }

    public cNetShopListManager netShopManager
    {
        get { return _netShopManager; }
    }

    public void initConnector(string game_uri, string chat_uri, string newland_url)
    {
        // The same key, read from data.etmServerKey in the bundled "key" text asset, is given to
        // all three network channels.
        TextAsset keyasset = Resources.Load<TextAsset>("key");
        JsonData keydata = JsonMapper.ToObject(keyasset.text);
        string key = (string)keydata["data"]["etmServerKey"];

        cNetworkManager.Instance.SetUri(game_uri);
        cNetworkManager.Instance.SetChatUri(chat_uri);
        cNetworkManager.Instance.SetNewLandUri(newland_url);
        SocketIOController.Instance.SetChatUri(chat_uri);

        cNetworkManager.Instance.SetEncryptKey(key);
        cNetworkManager.Instance.SetChatEncryptKey(key);
        cNetworkManager.Instance.SetNewLandEncryptKey(key);
    }


    private void MakeDefault()
    {
        // Device 버전 체크 ipad 체크
        checkIPad();

        // Replaces the user info object completely, so any reference to the old cUserInfo held
        // elsewhere goes stale.
        GlobalData.Instance.UserInfo = new cUserInfo();
        // 튜토리얼 정보르 읽도록 한다. 
        cTutorialManager.Instance.Init();


        // global data
        isBattleScene = false;
        _onApupdate = false;
        _onBpupdate = false;
        _onSpupdate = false;
    }

    public int serverTime
    {
        get
        {
            return _serverTime;
        }

        set
        {
            _serverTime = value;
            // Recording the realtime here lets GetCurrentUnixTime add the seconds that have passed
            // since the sync.
            _startTime = TimeHelper.realtimeSinceStartup;
        }
    }

    public int GetCurrentUnixTime()
    {
        // A zero server time is taken to mean no sync has happened, so the device's local clock is
        // used instead.
        if (_serverTime == 0)
            return cTime.ToTimestamp(System.DateTime.Now) + (int)(TimeHelper.realtimeSinceStartup - _startTime);
        // Example: serverTime 5000 set at realtime 50.0, read at 125.7, gives 5000 + (int)75.7 =
        // 5075.
        return _serverTime + (int)(TimeHelper.realtimeSinceStartup - _startTime);
    }

    // 엑션포인트나 이런것들의 시간에 사용하려고 float를 리턴하는 함수를 만들어둠
    public float GetCurrentUnixTimeFloat()
    {
        // This keeps the fraction and has no fallback for a zero server time.
        return _serverTime + TimeHelper.realtimeSinceStartup - _startTime;
    }

    void Update()
    {
        // Any stored error message is dropped on the next frame.
        if (_errorMsg != string.Empty && _errorMsg.Length > 0)
        {
            _errorMsg = string.Empty;
        }

        if (GlobalData.Instance.UserInfo == null) return;
        // During battle, AP is only polled while one of the listed upgrade or equipment popups is
        // on top.
        if (isBattleScene && !IsPossibleRestroeAPPopupByBattleScene()) return;
        // Without a session, a restore request cannot be sent, so polling waits until login sets
        // one.
        if(string.IsNullOrEmpty(GlobalData.Instance.UserInfo.mSession)) return;

        RestoreAP();
    }

    public void RestoreAP()
    {
        // Without this guard, every frame would send a new request until the first reply arrived.
        if (_onApupdate) return; // AP를 받아 오는 중이면 Skip.
        if (GetRemindApTime() < 0)
        {
            _onApupdate = true; // 딱 한번만 통신을 보내게 한다.
            // NoRetry: a failed request is handled in ResultApRestore rather than being sent again
            // automatically.
            Protocol.RestoreAP(new tNetworkReceiver(this, ResultApRestore, cNetworkManager.ERetryType.NoRetry));
        }
    }

    private bool IsPossibleRestroeAPPopupByBattleScene()
    {
        bool isPossible = false;
        string[] possibleList = { "Popup_HeroDetailHeroUpgrade_New", "Popup_HeroDetailEvolution", "Popup_HeroDetailHeroMerge", "Popup_HeroDetailEquip", "Popup_ProductEquip", "Popup_LordTalent" };
        // The top popup's GameObject name must match one of these names exactly. With no popup
        // open, the result is false.
        PopupBase TopPopup = PopupBase.GetTopPopup();

        if (TopPopup != null)
        {
            for (int i = 0; i < possibleList.Length; i++)
            {
                if (TopPopup.name == possibleList[i])
                {
                    isPossible = true;
                    break;
                }
            }
        }

        return isPossible;
    }

    // 남은 리마인드 시간을 리턴한다. 음수이면 전송해야 한다는 것이다. max AP가 넘으면 0 리턴
    public int GetRemindApTime()
    {
        // Returning 0 at full AP means no request, because only a negative value triggers one.
        if (GlobalData.Instance.UserInfo.mAp >= GlobalData.Instance.UserInfo.mApMax) return 0; // max AP 넘어가면 이걸 리턴하여 no send하게 한다.

        int apRefillePerTime = GameData.Instance.mConstant.GetData("ap_refill_time", 0); // 회복시간
        // If the constant is missing or zero, the refill period falls back to 180 seconds.
        if (apRefillePerTime == 0) apRefillePerTime = 180; // 하드코딩

        // Example: period 180, now 1000, last update 700 gives 180 - 300 = -120, so a request is
        // due. A last update of 900 gives 80 seconds to wait.
        int time = apRefillePerTime - (GetCurrentUnixTime() - GlobalData.Instance.UserInfo.mApUpdateTime);//서버와 동기화 된 시간에서 실제 받아온 시간과의 차이를 측정해서 음수일경우 AP 복구 요청
        return time;
    }

    // cb functions
    void ResultApRestore(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // Cleared first so that a later Update can send again on either success or failure.
        _onApupdate = false;

        int resCode = res.Status;

        if (resCode != 200)
        {
            //실패하면 일단 시간을 갱신시킴(다시요청안하도록)
            GlobalData.Instance.UserInfo.mApUpdateTime = this.GetCurrentUnixTime();

            if (res.is_global_error)
            {
                // Global errors advance the queue at once with 1. Other failures show a popup and
                // pass 0 only after OK is pressed.
                next_step_callback(1);
            }
            else
            {
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate ()
                {
                    next_step_callback(0);
                };
            }
            return;
        }

        JsonData data = res.ResultJson;
        GlobalData.Instance.UserInfo.mAp = (int)data["ap"];
        // The server's charge time becomes the new base for GetRemindApTime.
        GlobalData.Instance.UserInfo.mApUpdateTime = (int)data["ap_charge_dt"];

        next_step_callback(1);
    }

    public void endExploreProc(int resion)
    {
        if (!mExploreInfo.ContainsKey(resion))
        {
            return;
        }
        sExploreInfo explore = mExploreInfo[resion];

        int heroNo = explore.search_mercenary_no_1;
        cUserInfo myInfo = GlobalData.Instance.UserInfo;
        // Hero numbers of 0 or below mean no hero was assigned, so there is nothing to reset.
        if (heroNo > 0)//<=파견용병용1 값이 등록된 값이라면
        {
            cHeroInfo heroInfo = myInfo.GetHero(heroNo);

            if (heroInfo != null)
            {
                heroInfo.mExploreResionNo = 0;
            }

        }
        // Removing the entry frees one slot for IsPossibleExplore.
        Instance.mExploreInfo.Remove(resion);
    }

    public bool IsPossibleExplore()
    {
        // The highest lock tier the lord's level reaches sets the limit (4, 3, 2 or 1), and
        // exploring is allowed while fewer entries than that exist.
        int lordLv = GlobalData.Instance.UserInfo.LordInfo.Level;
        int curExploreCount = mExploreInfo.Count;

        int UnlockLordLevelForExplorer = GameData.Instance.mLockMenuInfo.Get(8).value[0];
        int UnlockLordLevelForSecondExplorer = GameData.Instance.mLockMenuInfo.Get(61).value[0];
        int UnlockLordLevelForThirdExplorer = GameData.Instance.mLockMenuInfo.Get(62).value[0];
        int UnlockLordLevelForFourthExplorer = GameData.Instance.mLockMenuInfo.Get(63).value[0];

        // Example: a level that meets lock 61 but not lock 62 allows 2 explores, so 1 active entry
        // gives true and 2 give false. A level below lock 8 always gives false.
        if (lordLv >= UnlockLordLevelForFourthExplorer) //4개 해금되어있음.
        {
            if (curExploreCount < 4)//3개 이하 출정중
            {
                return true;
            }
        }
        else if (lordLv >= UnlockLordLevelForThirdExplorer)//3개 해금되어있음.
        {
            if (curExploreCount < 3)//2개 이하 출정중
            {
                return true;
            }
        }
        else if (lordLv >= UnlockLordLevelForSecondExplorer)
        {
            if (curExploreCount < 2)//1개 이하 출정중
            {
                return true;
            }
        }
        else if (lordLv >= UnlockLordLevelForExplorer)
        {
            if (curExploreCount < 1)//0개 출정중
            {
                return true;
            }
        }
        return false;

    }

    public GameObject mBackground4IPad;

    /// <summary>
    /// iPad 버전 체크 해서 다른 처리를 해줘야 하는게 있을 경우 여기서 체크하여 조절한다.
    /// </summary>
    private void checkIPad()
    {
        // The background stays active only if a child camera's aspect equals 4:3 within
        // float.Epsilon. Otherwise it is turned off again.
        if (mBackground4IPad == null) return;
        mBackground4IPad.SetActive(true);
        Camera cam = mBackground4IPad.GetComponentInChildren<Camera>();
        if (cam != null && Mathf.Abs(cam.aspect - 1.3333334f) <= float.Epsilon)
        {
            return;
        }
        mBackground4IPad.SetActive(false);
    }

    // ---------- 푸시 ------------

    public void SendGCM2Server()
    {
        // The state is marked Request and the key is saved locally right away, without waiting for
        // the server's reply.
        cGameOption.setPushKeyState(cGameOption.EPushKeyState.Request);
        Protocol.PushkeyRegister(cUIRootPopup.mPushKey, new tNetworkReceiver(this, ResultGCM2Server, cNetworkManager.ERetryType.NoRetry));


        cCustomPrefs.SetString(PlayerPrefsString.GetPushKey(), cUIRootPopup.mPushKey, false);
        cCustomPrefs.Save_GlobalData();
    }

    void ResultGCM2Server(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // The reply is not inspected. The network queue always advances with 1.
        next_step_callback(1);
    }

    private void GCMLog(string str)
    {
    }
}
