/*
 * Loading screen that fades in, shows a random tip and one of several numbered illustrations, and
 * waits 1.5 s before switching.
 */
using UnityEngine;
using System;

public class SceneLoaderTip : SceneLoaderBase {
    public UILabel txtTip;
    public UITexture illust;

    public override void Start() {
        base.Start();
        cFader.FadeIn(false);

        txtTip.text = GameData.Instance.mTip.GetRandom();

        // The index is Random.value times 3, truncated; for example 0.7 * 3 = 2.1 gives 2.
        string name = "illust_loadong/loading_sd_img0" + (int)(UnityEngine.Random.value * 3);
        
        illust.mainTexture = Resources.Load(name) as Texture2D;
        // The texture with the _alpha suffix is optional and goes into the material's _AlphaTex
        // slot only when it loads.
        Texture2D alpha = Resources.Load(name + "_alpha") as Texture2D;
        if (alpha != null) {
            illust.material.SetTexture("_AlphaTex", alpha);
        }
    }

    protected override void SetBase() {
        base.SetBase();
        mDelayTime = 1.5f;
    }
}
