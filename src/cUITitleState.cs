using UnityEngine;

/// <summary>
/// 타이틀 화면
/// </summary>
public class cUITitleState : cUIState
{
    public cUITitleState(STATE_ID id) : base(id) { }

    /// <summary>
    /// Shows both title roots; the title root must carry cCallevoTitle for Init.
    /// </summary>
    public override bool OnEnter()
    {
        PP.SingletonMonoBehaviour<cUIController>.Instance.ShowUI(UITYPE.TITLE);
        PP.SingletonMonoBehaviour<cUIController>.Instance.ShowUI(UITYPE.TITLE_CHARACTER);
        // 서버 찾기
        PP.SingletonMonoBehaviour<cUIController>.Instance.GetUIRoot<cCallevoTitle>(UITYPE.TITLE).Init();

        return true;
    }

    public override void OnUpdate()
    {
    }

    /// <summary>
    /// Leaves title UI visible; the register state hides it on entry.
    /// </summary>
    public override void OnExit()
    {
    }
    public override bool IsLoading()
    {
        return false;
    }
}
