using UnityEngine;

/// <summary>
/// 인트로 로고 화면
/// </summary>
public class cUIIntroState : cUIState
{
    public cUIIntroState(STATE_ID id) : base(id) { }

    /// <summary>
    /// The intro logo root must carry cCallevoLogo, otherwise Init is called on null.
    /// </summary>
    public override bool OnEnter()
    {
        PP.SingletonMonoBehaviour<cUIController>.Instance.ShowUI(UITYPE.INTRO_LOGO);
        PP.SingletonMonoBehaviour<cUIController>.Instance.GetUIRoot<cCallevoLogo>(UITYPE.INTRO_LOGO).Init();

        return true;
    }

    public override void OnUpdate()
    {
    }

    /// <summary>
    /// Hides only the logo; other UI shown during the intro stays as it is.
    /// </summary>
    public override void OnExit()
    {
        PP.SingletonMonoBehaviour<cUIController>.Instance.HideUI(UITYPE.INTRO_LOGO);
    }
    public override bool IsLoading()
    {
        return false;
    }
}
