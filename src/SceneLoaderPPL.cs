/*
 * Loading screen that shows a full-screen loading prefab, picked by a random suffix, under Panel
 * and holds for one second. Start creates the copy unless LocalDefine already reports a
 * full-screen prefab. The scene change callback destroys the copy and restores the shared prefab.
 */
using UnityEngine;

public class SceneLoaderPPL : SceneLoaderBase {
    GameObject mObj;

    public GameObject Panel;

    public override void Start() {
        base.Start();

        SceneChanger.IsChangeScene = false;

        // When this returns true, Start returns early without instantiating anything, so mObj
        // stays null.
        if (LocalDefine.isLoadingFullScreenPrefab()) {
            return;
        }

        // The prefab name is the fixed prefix plus the value from Util.GetLoaingRand.
        GameObject prefab = LocalDefine.GetLoadingFullScreensPrefab("loading_fullscreen_00" + Util.GetLoaingRand());
        mObj = Instantiate(prefab) as GameObject;

        mObj.transform.parent = Panel.transform;
        mObj.transform.localPosition = Vector3.zero;
        mObj.transform.localScale = Vector3.one;
        mObj.transform.localRotation = Quaternion.identity;
        mObj.SetActive(true);
    }

    protected override void SetBase() {
        base.SetBase();
        mDelayTime = 1.0f;
    }

    /// <summary>
    /// DestroyImmediate removes the copy within the same frame. RestoreLoadingFullScreenPrefab runs
    /// even when no copy was made.
    /// </summary>
    protected override void SceneChangeCallback() {
        if (mObj != null) {
            DestroyImmediate(mObj);
        }

        mObj = null;
        LocalDefine.RestoreLoadingFullScreenPrefab();
    }
}
