/*
 * Base class for scene controllers. Enabling any instance makes it the static currentScene, which
 * loaders use to send OnFadeInFinished. Most hooks are empty virtual methods for scenes to
 * override. CreateFinished runs the lock menu manager and loads the tutorial. The makeLabel
 * helpers add outlined labels under mPanel using the shared font prefab.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour, ICreateListener {
    protected GameObject mPanel;
    /// <summary>
    /// The last scene enabled. OnDisable does not clear it, so it can still point to a disabled
    /// scene.
    /// </summary>
    public static SceneManager currentScene;

    public virtual void OnFadeInFinished() {
    }

    public virtual void OnEnable()
    {
        // Subclasses that override OnEnable must call this base method to be registered.
        currentScene = this;
    }

    public virtual void OnDisable() {
    }

    public virtual void Awake() {
    }

    public virtual void Update()
    {
    }
        
    public virtual void Start() {
    }

    public virtual void onResume() {
        cTutorialManager.Instance.LoadTutorial(null);
    }

    /// <summary>
    /// The listener name is the SceneChanger's current scene name, not this object's name.
    /// </summary>
    public string listener_name {
        get { return SceneChanger.CurrentScene; }
    }

    /// <summary>
    /// By default the network work counts as finished.
    /// </summary>
    public virtual bool IsNetworkFinished() {
        return true;
    }

    /// <summary>
    /// By default no animation plays, and the callback, if any, runs at once with this scene.
    /// </summary>
    public virtual void PlayEnterAnimation(LocalDefine.ICreateListenerDelegate callback = null) {
        if (callback != null) {
            callback(this);
        }
    }

    public virtual void CreateFinished() {
        cLockMenuManager.Instance.Run();
        cTutorialManager.Instance.LoadTutorial(null);
    }

    /// <summary>
    /// mPanel must be set before the call. size scales x and y, and z stays 1; the overload below
    /// differs only in also setting the pivot.
    /// </summary>
    protected UILabel makeLabel(string text, float size, Vector3 pos) {
        GameObject prefab = GameInfo.Instance.fontPrefab;
        UILabel label_obj = NGUITools.AddWidget<UILabel>(mPanel);
        label_obj.bitmapFont = prefab.GetComponent<UIFont>();
        label_obj.text = text;
        label_obj.effectStyle = UILabel.Effect.Outline;
        label_obj.transform.localScale = new Vector3(size, size, 1f);
        label_obj.transform.localPosition = pos;

        return label_obj;
    }

    protected UILabel makeLabel(string text, float size, Vector3 pos, UIWidget.Pivot pivot) {
        GameObject prefab = GameInfo.Instance.fontPrefab;
        UILabel label_obj = NGUITools.AddWidget<UILabel>(mPanel);
        label_obj.bitmapFont = prefab.GetComponent<UIFont>();
        label_obj.text = text;
        label_obj.effectStyle = UILabel.Effect.Outline;
        label_obj.pivot = pivot;
        label_obj.transform.localScale = new Vector3(size, size, 1f);
        label_obj.transform.localPosition = pos;

        return label_obj;
    }

    /// <summary>
    /// Releases the screen lock, creating it first if it does not exist yet.
    /// </summary>
    protected void InitScene() {
        ScreenLock.Instance.UnLock();
    }
}
