using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// UI 컨텐츠 상태 관리
/// </summary>
public class cUIStateManager : PP.SingletonMonoBehaviour<cUIStateManager>
{
    /// <summary>
    /// Scene names passed to SceneManager; they must match the names of scenes in the build.
    /// </summary>
    public class Scene
    {
        /// 시작
        public const string START = "StartScene";
        /// 인트로 시네마틱
        public const string INTRO = "IntroScene";
        /// 패치
        public const string PATCHER = "PatcherScene";
        /// 로비
        public const string LOBBY = "LobbyScene";
        /// 전투
        public const string BATTLE = "BattleScene";
        /// 로딩 화면
        public const string LOADING = "LoadingScene";
        public const string LOADING_COLOSSEUM = "LoadingColosseumScene";
        public const string LOADING_PPL = "LoadingPPLScene";
        public const string LOADING_PPL2 = "LoadingPPL2Scene";
        public const string LOADING_TIP = "LoadingTipScene";
        public const string LOADING_RAID_BOSS = "LoadingRaidBossScene";
        public const string LOADING_EVENT_PVP = "LoadingEventPVPScene";
        public const string LOADING_EMPTY = "LoadingEmpty";
    }

    private const int BACKUP_STACK_STEP = 10;
    private const int MAX_STACK_TRACE = 20;


    // 현재 상태
    private cUIState currentState_ = null;

    // 상태 저장소
    private Dictionary<STATE_ID, cUIState> states_ = new Dictionary<STATE_ID, cUIState>();

    /// <summary>
    /// History used by BackState; the top is the most recent previous state.
    /// </summary>
    private Stack<cUIState> restoreStack_ = new Stack<cUIState>();

    //컨텐츠 딜레이로드..
    private static Dictionary<cUIState, UnityEngine.SceneManagement.Scene> dict_LoadedScene = new Dictionary<cUIState, UnityEngine.SceneManagement.Scene>();

    /// <summary>
    /// Static and shared by all loads; while false, Update stops calling OnUpdate.
    /// </summary>
    public static bool IsLoadedScene = true;

    public void Awake()
    {
        Log("StateManager Initialize()");
        DontDestroyOnLoad(this);
        Initialize();
    }

    /// <summary>
    /// 현재 상태백업
    /// </summary>
    public cUIState CurrentState
    {
        get { return currentState_; }
        set { currentState_ = value; }
    }

    /// <summary>
    /// 이전 상태정보
    /// </summary>
    public cUIState PrevState
    {
        // Peeks at the top without removing it; null when the history is empty.
        get
        {
            if (restoreStack_.Count == 0)
                return null;

            cUIState state = restoreStack_.Pop();
            restoreStack_.Push(state);

            return state;
        }
    }

    /// <summary>
    /// 상태 정보 모두 삭제..
    /// </summary>
    public void RemoveAllState()
    {
        restoreStack_.Clear();
        currentState_ = null;
    }

    /// <summary>
    /// 상태 초기화
    /// </summary>
    public void AddState(STATE_ID id, cUIState stateInstance)
    {
        if (!states_.ContainsKey(id))
        {
            states_.Add(id, stateInstance);
        }
    }

    /// <summary>
    /// 해당 상태 찾기
    /// </summary>
    public cUIState FineState(STATE_ID id)
    {
        if (!states_.ContainsKey(id))
        {
            return null;
        }
        return states_[id];
    }

    /// <summary>
    /// 해당 상태로 진입
    /// </summary>
    public void GotoState(STATE_ID id, LoadSceneMode mode = LoadSceneMode.Single)
    {
        GotoStatewCustomSceneName(id, mode, GetSceneName(id));
    }

    /// <summary>
    /// Exits the current state, records it for BackState, then enters the new one now if its scene
    /// is already active, or after an async load otherwise.
    /// </summary>
    public void GotoStatewCustomSceneName(STATE_ID id, LoadSceneMode mode = LoadSceneMode.Single , string sceneName = "")
    {       
        cUIState newState = FineState(id);

        if (newState != null)
        {
            // The scene name is overwritten on every call, even when the state is already current.
            newState.SceneName = sceneName;

            if (currentState_ == newState) return;


            bool pushed = false;
            if (currentState_ != null)
            {
                currentState_.OnExit();
                currentState_.IsEnter = false;
                // Skips pushing when the top of the history already has the same ID, so repeated
                // visits are not stacked twice.
                if (StateCheck(currentState_))
                {
                    restoreStack_.Push(currentState_);
                    pushed = true;
                }  
            }

            bool sameScene = IsSameScene(newState.SceneName);

            // 가져온 씬을 찾아 있으면 바로 접근..
            // 없으면 새로 크리에이트
            // 허나 이부분은, LoadScene() 또는 LoadSceneAsync() 기존 로직의 사용시에만 Check
            // 새로운 로직을 고려하거나, 기존 로직의 아쉬운 점을 개선시 무조건 Case Create로 귀결.
            if (!sameScene)
            {
                Log("GotoState scene load : " + newState.SceneName);
                
                // A state whose scene is still loaded from an earlier visit is not loaded again here.
                if(!dict_LoadedScene.ContainsKey(newState) || !UnityEngine.SceneManagement.SceneManager.GetSceneByName(newState.SceneName).isLoaded)
                    StartCoroutine(LoadSceneAsync(newState, mode, OnCompleteLoadScene));
            }


            if (sameScene)
            {
                Log("GotoState state id : " + newState.ID);
                cUIState oldState = currentState_;
                bool bRes = newState.OnEnter();
                // An OnEnter that switched to another state itself has already made that one current.
                if (currentState_ != oldState) return;

                if (bRes)
                {
                    currentState_ = newState;
                }
                else
                {
                    /// 스택이 꼬이면 근본적인 문제가 남. 
                    /// 일단 전 상태의 스택은 팝 시켜준 상태. 근데 백은 또 해야함..
                    /// 비정상 종료가 될 수 있으므로..
                    /// 그 상황에서는 정상 진입을 함.. 근본 원인을 해결책잉 아님..
                    /// 다시 스택에 넣어주고,,
                    if (pushed)
                        restoreStack_.Pop();

                    if (currentState_ != null)
                        currentState_.OnEnter();
                }

                if(currentState_ != null)
                    currentState_.IsEnter = true;
            }
            else
            {
                // Entry is deferred; OnCompleteLoadScene calls OnEnter and sets IsEnter once the
                // scene is ready.
                currentState_ = newState;
                currentState_.IsEnter = false;
            }
               
        }
    }
    
    private bool StateCheck(cUIState state)
    {
        /// 현재 값보다 이전 값이 같은 타입이면 기존 값으로 대체 처리
        if (PrevState != null && PrevState.ID == state.ID)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 이전 상태로 복귀
    /// </summary>
    public bool BackState(LoadSceneMode mode = LoadSceneMode.Single)
    {
        if (currentState_ == null) return false;

        Log("BackState");

        // Lobby is the bottom of the history, so back does nothing there.
        if (currentState_.ID == STATE_ID.LOBBY)
            return false;

        if (restoreStack_.Count < 1)
            return false;

        if (currentState_ != null)
        {
            currentState_.OnExit();
            currentState_.IsEnter = false;
        }

        cUIState newState = restoreStack_.Pop(); //이전 상태 백업
        // Skips history entries with the same ID as the state being left.
        while (newState.ID == currentState_.ID)  //이전과 현재 상태가 같을 경우, 한번더
        {
            newState = restoreStack_.Pop();
        }
        if (newState == null)
        {
            return false;
        }

        currentState_ = newState;

        bool sameScene = IsSameScene(currentState_.SceneName);
        if (!sameScene)
        {
            StartCoroutine(LoadSceneAsync(currentState_, mode, OnCompleteLoadScene));
        }

        if (sameScene)
        {
            bool bRes = currentState_.OnEnter();

            if (!bRes)
                return false;

            currentState_.IsEnter = true;
            // Reaching the lobby clears the history so back cannot leave it.
            if (currentState_.ID == STATE_ID.LOBBY)
            {
                restoreStack_.Clear();
            }
        }
        else
        {
            currentState_.IsEnter = false;
        }

        return true;
    }

    /// <summary>
    /// Load 시 넘겨받는 delegate 함수..
    /// 근데 Loadable 처리로 큰 의미가 없음..
    /// </summary>
    /// <param name="state"></param>
    public void OnCompleteLoadScene(cUIState state)
    {
        // IsEnter is set even when OnEnter fails, so Update still drives the state.
        bool ret = false;

        ret = state.OnEnter();

        state.IsEnter = true;

        if (ret)
        {
            Log("Complete Load Scene : " + currentState_.ToString());
        }
        else
        {
            Log("Failed Load Scene : " + currentState_.ToString());
        }
    }

    /// <summary>
    /// 유저 상태 추적
    /// </summary>
    public void TraceUserStateMachine()
    {
        // Writes at most MAX_STACK_TRACE entries, newest first; unused slots stay null in the
        // array.
        string path = Application.persistentDataPath + @"\stateLog.txt";
        string[] textList = new string[MAX_STACK_TRACE];

        int index = 0;
        foreach (cUIState state in restoreStack_)
        {
            textList[index] = index.ToString();
            textList[index] += " : ";
            textList[index] += state.ID.ToString();
            index++;

            if (index >= MAX_STACK_TRACE)
                break;
        }

        System.IO.File.WriteAllLines(path, textList);
    }
    public string GetStateHistory()
    {
        string s = string.Empty;

        int index = 0;
        foreach (cUIState state in restoreStack_)
        {
            s += index.ToString();
            s += " : ";
            s += state.ID.ToString();
            index++;

            // Stops after MAX_STACK_TRACE plus one entries, since index is checked after
            // incrementing.
            if (index > MAX_STACK_TRACE)
                break;
        }

        return s;
    }

    // Update is called once per frame
    void Update()
    {
        // Runs the current state only after its scene finished loading and OnEnter was called.
        if (currentState_ != null && IsLoadedScene && currentState_.IsEnter)
            currentState_.OnUpdate();

    }

    public void AliveCoroutine(IEnumerator routine)
    {
        StartCoroutine(routine);
    }

    /// <summary>
    /// Loads the state's scene, records it as loaded, then calls loadComplete on the frame after
    /// loading ends.
    /// </summary>
    public static IEnumerator LoadSceneAsync(cUIState state, LoadSceneMode mode = LoadSceneMode.Single, LoadSceneCompeleteDelegate loadComplete = null)
    {
        IsLoadedScene = false;
        AsyncOperation load = null;
        if (state.IsLoading())
        {
            yield return 0;

            load = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(state.SceneName);

            yield return load;
        }
        else
        {

            load = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(state.SceneName);

            yield return load;
        }

        // Waits one more frame so objects in the new scene have run Awake before the callback.
        yield return null;

        IsLoadedScene = true;

        if (!dict_LoadedScene.ContainsKey(state))
        {
            // 로딩이 완료된 씬을 저장합니다.
            dict_LoadedScene.Add(state, UnityEngine.SceneManagement.SceneManager.GetSceneByName(state.SceneName));
        }

        if (loadComplete != null)
        {
            loadComplete(state);
        }

        yield return 0;
    }
    /// <summary>
    /// 하나의 씬이지만, 씬을 할당하고 리턴되는 값을 활용하여 사용하는 로직..
    /// </summary>
    /// <param name="state"></param>
    /// <param name="callback_LoadComplete"></param>
    /// <param name="mode"></param>
    /// <returns></returns>
    public static IEnumerator LoadScene(cUIState state, LoadSceneMode mode = LoadSceneMode.Single, Action callback_LoadComplete = null)
    {
        // Synchronous load; the scene becomes loaded only on a later frame, hence the polling
        // loop.
        UnityEngine.SceneManagement.SceneManager.LoadScene(state.SceneName, mode);

        UnityEngine.SceneManagement.Scene nowScene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(state.SceneName);

        while (true)
        {
            yield return new WaitForEndOfFrame();

            if (nowScene.isLoaded)
                break;
        }
            

        if (!dict_LoadedScene.ContainsKey(state))
        {
            // 로딩이 완료된 씬을 저장합니다.
            dict_LoadedScene.Add(state, UnityEngine.SceneManagement.SceneManager.GetSceneByName(state.SceneName));
        }

        if (callback_LoadComplete != null)
        {
            callback_LoadComplete();
        }
    }

    void Log(object message)
    {
    }

    // 씬 체크 부분.. 단지, 씬 명으로만 체크...
    bool IsSameScene(string sceneName)
    {
        // Compares only the active scene's name, so states sharing one scene switch without a
        // load.
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.CompareTo(sceneName) == 0;
    }

    /// <summary>
    /// Each constructor registers itself with this manager, so the locals are not needed
    /// afterwards.
    /// </summary>
    public void Initialize()
    {
        // 시작
        cUIState startState = new cUIStartState(STATE_ID.START);
        // 인트로 시네마틱
        cUIState introState = new cUIIntroState(STATE_ID.INTRO);
        // 타이틀
        cUIState titleState = new cUITitleState(STATE_ID.TITLE);
        // 패치
        cUIState patchState = new cUIPatchState(STATE_ID.PATCH);
        //회원가입
        cUIState registerState = new cUIRegisterState(STATE_ID.REGISTER);
        // 로비
        cUIState lobbyState = new cUILobbyState(STATE_ID.LOBBY);
    }

    public string GetSceneName(STATE_ID id)
    {
        switch (id)
        {
            case STATE_ID.START:
                return Scene.START;
            case STATE_ID.INTRO:
                return Scene.INTRO;
            // Title, patch and sign-up share the patcher scene, so moving among them needs no
            // scene load.
            case STATE_ID.TITLE:
                return Scene.PATCHER;
            case STATE_ID.PATCH:
                return Scene.PATCHER;
            case STATE_ID.REGISTER:
                return Scene.PATCHER;
            case STATE_ID.LOBBY:
                return Scene.LOBBY;
            case STATE_ID.BATTLE:
                return Scene.BATTLE;
            // Any unlisted ID falls back to the intro scene.
            default:
                return Scene.INTRO;
        }
    }
}
