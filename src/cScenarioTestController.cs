/*
 * Runs the scenario test scene. It keeps one controller instance, hides the test UI until game
 * data has loaded, and turns a load request into either the opening tutorial or a battle scene.
 * Backspace or Escape reloads the test scene and releases cached resources.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;


public class cScenarioTestController : MonoBehaviour
{
    /// <summary>
    /// Set by Awake or by the Instance getter. Any later controller that wakes up while this is set
    /// destroys its own GameObject.
    /// </summary>
    private static cScenarioTestController gInstance;

    public GameObject UIRoot;

    public string MapName;
    public int ScenarioNo;
    public int EventTime;
    public int BossInfoNo;

    /// <summary>
    /// Lazily finds or creates an object named ScenarioTestController, then returns its controller,
    /// adding the component if the object has none.
    /// </summary>
    public static cScenarioTestController Instance
    {
        get
        {
            if (gInstance == null)
            {
                string act_name = "ScenarioTestController";

                GameObject tmp_obj = GameObject.Find(act_name);
                if (tmp_obj == null)
                {
                    tmp_obj = new GameObject(act_name);
                }

                gInstance = tmp_obj.GetComponent<cScenarioTestController>();

                if (gInstance == null)
                {
                    gInstance = tmp_obj.AddComponent<cScenarioTestController>();
                }
            }

            return gInstance;
        }
    }

    private void Awake()
    {
        if (gInstance != null)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            gInstance = this;
        }
    }

    // Use this for initialization
    void Start () 
    {
        UIRoot.SetActive(false);

        // The callback is assigned before Load starts, so it is in place whenever loading
        // completes. Shaders are built before the UI becomes visible.
        GameData.Instance.OnLoadComplete = delegate()
        {
            LocalDefine.MakeShaders();
            UIRoot.SetActive(true);
        };

        GameData.Instance.Load(null);

        LocalDefine.TRUE_TYPE_FONT = Resources.Load("Font/08SeoulNamsanEB") as Font;
    }
	
	// Update is called once per frame
	void Update ()
    {
	    if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Escape))
        {
            // LoadScene takes effect after this frame, so the cleanup below still runs. Atlases
            // and unused assets are released and a full collection is forced before the cache
            // asset is loaded again.
            UnityEngine.SceneManagement.SceneManager.LoadScene("ScenarioTest");

            cAtlasManager.Instance.UnloadAllLoader();
            Resources.UnloadUnusedAssets();
            GC.Collect();
            GC.WaitForPendingFinalizers();

            StartCoroutine(CoroutineManager.CoroutineWithCallback(this,
                SceneLoaderBase.LoadCacheAsset(),
                delegate() { }));
        }
	}

    public void Load(string map_name, int scenario_no, int event_time, int boss_info_no, bool is_mission_only)
    {
        MapName = map_name;
        ScenarioNo = scenario_no;
        EventTime = event_time;
        BossInfoNo = boss_info_no;

        GlobalData.Instance.isShowScenario = !is_mission_only;

        // 900019 is the value the opening button sends. It plays the OPENING tutorial instead of
        // setting the core type and loading BattleNormal.
        if (boss_info_no == 900019)
        {
            cTutorialManager.OnComplete = delegate()
            {
            };

            cTutorialManager.Instance.LoadTutorial("OPENING", true);
        }
        else
        {
            GlobalData.Instance.CoreType = ECoreType.ScenarioTest;
            SceneChanger.LoadLevel("BattleNormal");
        }
    }
}
