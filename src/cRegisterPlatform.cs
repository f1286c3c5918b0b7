/*
 * Popup that only keeps the SceneManager handed to Init.
 */
using UnityEngine;

public class cRegisterPlatform : PopupBase
{
    protected SceneManager mTitle;

    public override void Awake()
    {
        base.Awake();
    }

    public void Init(SceneManager title)
    {
        mTitle = title;
    }
}
