/*
 * Patch state: on enter it shows the PATCH root and calls Init on that root's PatchManager
 * component; on exit it hides the root.
 */
using UnityEngine;

/// <summary>
/// 패치 화면
/// </summary>
public class cUIPatchState : cUIState
{
    public cUIPatchState(STATE_ID id) : base(id) { }

    public override bool OnEnter()
    {
        PP.SingletonMonoBehaviour<cUIController>.Instance.ShowUI(UITYPE.PATCH);
        // 서버 찾기
        PP.SingletonMonoBehaviour<cUIController>.Instance.GetUIRoot<PatchManager>(UITYPE.PATCH).Init();

        return true;
    }

    public override void OnUpdate()
    {
    }

    public override void OnExit()
    {
        PP.SingletonMonoBehaviour<cUIController>.Instance.HideUI(UITYPE.PATCH);
    }
    /// <summary>
    /// Returning false means LoadSceneAsync starts loading this state's scene without first waiting
    /// a frame.
    /// </summary>
    public override bool IsLoading()
    {
        return false;
    }
}
