using UnityEngine;

/// <summary>
/// Loss version of the colosseum result popup. It supplies the lose animation name and a hook that
/// starts the rank animation.
/// </summary>
public class cUIColosseumLosePopup : cUIColosseumResultPopupBase
{
    public override void SetData(int add_bp, int add_honor)
    {
        base.SetData(add_bp, add_honor);
    }

    protected override string GetAnimationName()
    {
        return "pvp_result_lose";
    }

    public void OnLoseRankAnimationStart()
    {
        RankAnimationStart();
    }
}
