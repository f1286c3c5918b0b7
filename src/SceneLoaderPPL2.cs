/*
 * Loader that fades in at once, starts the loading progress display and switches with no delay.
 * Its ChangeSceneDelay replaces the base version. After the delay and the end of the frame it runs
 * the callback and loads the next scene in single mode, then clears the change flag and waits for
 * the frame drop. Finally it turns chat back on outside tutorials and notifies the current scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SceneLoaderPPL2 : SceneLoaderBase {
    public override void Start() {
        base.Start();

        SceneChanger.IsChangeScene = false;

        cFader.FadeInImmediate();

        cUIRootPopup.initLoadingProgress(5, null, true);
    }

    protected override void SetBase() {
        base.SetBase();
        mDelayTime = 0.0f;
    }

    protected override IEnumerator ChangeSceneDelay(float delayTime) {
        yield return new WaitForSeconds(delayTime);
        yield return new WaitForEndOfFrame();
        SceneChangeCallback();
        // Single mode replaces all open scenes. The change flag is cleared right after the load
        // request.
        UnityEngine.SceneManagement.SceneManager.LoadScene(SceneChanger.Instance.getNextScene(), UnityEngine.SceneManagement.LoadSceneMode.Single);
        SceneChanger.IsChangeScene = false;
        yield return SceneChanger.Instance.StartCoroutine(LocalDefine.ieWaitFrameDrop());
        if (!cTutorialManager.Instance.IsTutorial()) {
            cChatManager.Instance.InitChatActiveCount();
            cChatManager.Instance.ActiveChat(true);
        }
        // currentScene is whichever SceneManager was enabled last, because SceneManager.OnEnable
        // assigns it.
        if (SceneManager.currentScene != null) {
            SceneManager.currentScene.OnFadeInFinished();
        }
    }
}
