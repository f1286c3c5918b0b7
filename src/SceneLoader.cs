/*
 * A loader scene component that keeps the base setup but sets its delay to zero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;



public class SceneLoader : SceneLoaderBase
{
    public override void Start()
    {
        base.Start();
    }

    protected override void SetBase()
    {
        base.SetBase();

        mDelayTime = 0.0f;
    }
}
