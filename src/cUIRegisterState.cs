/*
 * Sign-up state: entering hides both title roots, shows the REGISTER root and calls Init on its
 * cRegister component. Leaving hides only the REGISTER root.
 */
using UnityEngine;

/// <summary>
/// register 화면
/// </summary>
public class cUIRegisterState : cUIState
{
    public cUIRegisterState(STATE_ID id) : base(id) { }

    public override bool OnEnter()
    {
        PP.SingletonMonoBehaviour<cUIController>.Instance.HideUI(UITYPE.TITLE_CHARACTER);
        // 타이틀
        PP.SingletonMonoBehaviour<cUIController>.Instance.HideUI(UITYPE.TITLE);
        // 가입
        PP.SingletonMonoBehaviour<cUIController>.Instance.ShowUI(UITYPE.REGISTER);
        // GetUIRoot returns null when the root lacks a cRegister component, so this Init call
        // needs that component on the REGISTER root.
        PP.SingletonMonoBehaviour<cUIController>.Instance.GetUIRoot<cRegister>(UITYPE.REGISTER).Init();

        return true;
    }

    public override void OnUpdate()
    {
    }

    public override void OnExit()
    {
        // 가입
        PP.SingletonMonoBehaviour<cUIController>.Instance.HideUI(UITYPE.REGISTER);
    }
    public override bool IsLoading()
    {
        return false;
    }
}
