/*
 * Scene loader that switches without any wait. SetBase sets the delay to zero. ChangeScene starts
 * a coroutine on SceneChanger that fades out, runs the scene change callback, waits for the frame
 * drop and fades back in at once. Then, outside tutorials, chat is reset and shown, and the
 * current scene is told the fade has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneLoaderFast : SceneLoaderBase {
    public override void Start() {
        base.Start();
    }

    protected override void SetBase() {
        base.SetBase();
        mDelayTime = 0;
    }

    protected override void ChangeScene() {
        // The close callback runs before the coroutine starts, so listeners hear of the close
        // before the fade-out begins.
        if (closeCallback != null) {
            closeCallback();
        }

        float time_span = TimeHelper.realtimeSinceStartup - mStartTime;
        float time_band = 0f;

        // Started on SceneChanger, so the coroutine follows that object's lifetime instead of this
        // loader's.
        SceneChanger.Instance.StartCoroutine(ChangeSceneDelayFast(time_band));
    }

    /// <summary>
    /// With a zero delay the first wait is skipped. The fade-out wait lasts however long
    /// cFader.FadeOut returns.
    /// </summary>
    protected IEnumerator ChangeSceneDelayFast(float delayTime) {
        if (delayTime > 0) {
            yield return new WaitForSeconds(delayTime);
        }

        yield return new WaitForSeconds(cFader.FadeOut(false));
        
        SceneChangeCallback();
        yield return SceneChanger.Instance.StartCoroutine(LocalDefine.ieWaitFrameDrop());
        cFader.FadeInImmediate();

        // Chat is reset and turned back on only outside tutorials.
        if (!cTutorialManager.Instance.IsTutorial()) {
            cChatManager.Instance.InitChatActiveCount();
            cChatManager.Instance.ActiveChat(true);
        }
        // Waits for the end of the frame, then notifies the current scene if one is registered.
        yield return new WaitForEndOfFrame();
        if (SceneManager.currentScene != null) {
            SceneManager.currentScene.OnFadeInFinished();
        }
    }
}
