/*
 * Lobby state that shows the LOBBY root on enter and hides it on exit. OnEnter always returns
 * true, and IsLoading reports false.
 */
using UnityEngine;

/// <summary>
/// 로비 화면
/// </summary>
public class cUILobbyState : cUIState
{
    public cUILobbyState(STATE_ID id) : base(id) { }

    public override bool OnEnter()
    {
        PP.SingletonMonoBehaviour<cUIController>.Instance.ShowUI(UITYPE.LOBBY);


        return true;
    }

    public override void OnUpdate()
    {
    }

    public override void OnExit()
    {
        PP.SingletonMonoBehaviour<cUIController>.Instance.HideUI(UITYPE.LOBBY);
    }
    public override bool IsLoading()
    {
        return false;
    }
}
