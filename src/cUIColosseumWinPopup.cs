using UnityEngine;

/// <summary>
/// Win version of the colosseum result popup. Besides the shared score and honor text, it shows the
/// best win streak and supplies the win animation name and a rank-animation hook.
/// </summary>
public class cUIColosseumWinPopup : cUIColosseumResultPopupBase
{
    public UILabel Streak;
    public GameObject[] StreakObjects;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void SetData(int add_bp, int add_honor)
    {
        base.SetData(add_bp, add_honor);

        // The streak text is shown only when the best streak is above 1. At 1 or less every streak
        // object is hidden. The placeholder token and the streak value are passed as a pair to the
        // string lookup.
        if (GlobalData.Instance.ColosseumMyInfo.max_win_streak > 1)
        {
            Streak.text = DataString.Get("UI_TEXT_STREAK", new object[] {"<>STREAK<>", GlobalData.Instance.ColosseumMyInfo.max_win_streak});
        }
        else
        {
            for (int i = 0; i < StreakObjects.Length; ++i)
            {
                StreakObjects[i].SetActive(false);
            }
        }
    }

    protected override string GetAnimationName()
    {
        return "pvp_result_win";
    }

    public void OnWinRankAnimationStart()
    {
        RankAnimationStart();
    }
}
