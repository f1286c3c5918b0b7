/*
 * Start state whose only job is to hand over to INTRO as soon as it is entered.
 */
using UnityEngine;

/// <summary>
/// 시작 상태
/// </summary>
public class cUIStartState : cUIState
{
    public cUIStartState(STATE_ID id) : base(id) { }

    public override bool OnEnter()
    {
        // This nested GotoState runs inside the manager's own transition call.
        PP.SingletonMonoBehaviour<cUIStateManager>.Instance.GotoState(STATE_ID.INTRO);
        return true;
    }

    public override void OnUpdate()
    {
    }

    public override void OnExit()
    {
    }
    public override bool IsLoading()
    {
        return false;
    }
}
