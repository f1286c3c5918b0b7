using UnityEngine;

/// <summary>
/// Time-attack mission panel that shows the remaining time as minutes, seconds and hundredths.
/// </summary>
public class cUIMissionTimeAttack : cUIMissionBase
{
    public UIImageFont MainTime;
    public UIImageFont Millisecond;

    public GameObject TimeOver;
    public GameObject TimeEffect;

    private bool mIsShowTimeEffect;

    public override void Init(DataFormMission mission_form)
    {
        base.Init(mission_form);
        InitCustom();
    }

    private void LateUpdate()
    {
        if (null == this.mMissionForm)
        {
            return;
        }
        DataFormMissionType2 missionType = GameData.Instance.mMissionType2.Get<DataFormMissionType2>(this.mMissionForm.mission_type_info_no);
        float num = missionType.time;
        // Remaining time is the limit minus elapsed time, with bonus time added back, and never
        // below 0.
        float num2 = Mathf.Max(0f, num - (cBattleTimer.ElapseTime - cMissionManager.BonusTime));
        int num3 = (int)num2;
        // For example, 75.46 seconds left gives 75 whole seconds and 46 hundredths, shown as 01c15
        // and 46.
        int num4 = (int)((num2 - (float)num3) * 100f);
        int num5 = num3 / 60;
        int num6 = num3 - num5 * 60;
        this.MainTime.number = num5.ToString("00") + "c" + num6.ToString("00");
        this.Millisecond.number = num4.ToString("00");

        // The warning effect starts once, when fewer than 10 whole seconds are left.
        if (false == mIsShowTimeEffect && 10f > num3)
        {
            ShowTimeEffect();
        }
    }

    public void ShowTimeOver()
    {
        TimeOver.SetActive(true);
        UITweener[] tweener = TimeOver.GetComponentsInChildren<UITweener>();
        for (int i = 0; i < tweener.Length; i++)
        {
            tweener[i].PlayForward();
        }
        // The time-over display hides itself after 1.5 seconds.
        Invoke("HideTimeOver", 1.5f);
    }

    private void HideTimeOver()
    {
        TimeOver.SetActive(false);
    }

    /// <summary>
    /// Resets both displays and allows the warning effect to play again.
    /// </summary>
    public void InitCustom()
    {
        TimeOver.SetActive(false);
        TimeEffect.SetActive(false);

        mIsShowTimeEffect = false;
    }

    public void ShowTimeEffect()
    {
        mIsShowTimeEffect = true;
        TimeEffect.SetActive(true);

        UITweener[] tweener = TimeEffect.GetComponentsInChildren<UITweener>();

        for (int i = 0; i < tweener.Length; i++)
        {
            tweener[i].PlayForward();
        }
    }

    public void StopTimeEffect()
    {
        TimeEffect.SetActive(false);
    }
}
