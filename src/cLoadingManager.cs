/*
 * Starts the game in order: Start sets a handler on PatchManager.OnComplete, then adds the Patch
 * scene on top of this one. When patching completes, game data is loaded, and after that the
 * Title_New scene is opened.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class cLoadingManager : SceneManager {
    static GameData.LoadCompleteDelegate clg;

    public cLoadingManager() : base()
    {
        
    }

    public override void Awake() {

        GlobalData gld = GlobalData.Instance;
        
    }

    public override void Start()
    {
        base.Start();

        PatchManager.OnComplete = () =>
        {
            dataLoad();
        };

        UnityEngine.SceneManagement.SceneManager.LoadScene("Patch", LoadSceneMode.Additive);
    }

    void Update()
    {
    }

    // DB 로드 ////////////////////////
    void dataLoad(){
        // The handler is set before Load is called, so it is already in place when loading
        // finishes.
        GameData.Instance.OnLoadComplete = () =>
        {
            SceneChanger.LoadLevel("Title_New");
        };
        GameData.Instance.Load(null);
    }


}
