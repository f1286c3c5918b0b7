/*
 * Time-attack mission panel: each frame it shows the remaining time of mission type 2's limit as
 * minutes and seconds plus hundredths, and shows the warning effect once when fewer than ten whole
 * seconds remain.
 */
using UnityEngine;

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
        float timeLimit = missionType.time;
        // Bonus time is subtracted from elapsed time and the result is clamped at 0: limit 90,
        // elapsed 35.5 and bonus 5 give 59.5, shown as minutes 00, seconds 59 and hundredths 50.
        float remainTime = Mathf.Max(0f, timeLimit - (cBattleTimer.ElapseTime - cMissionManager.BonusTime));
        int remainSeconds = (int)remainTime;
        int hundredths = (int)((remainTime - remainSeconds) * 100f);
        int minutes = remainSeconds / 60;
        int seconds = remainSeconds - minutes * 60;
        this.MainTime.number = minutes.ToString("00") + "c" + seconds.ToString("00");
        this.Millisecond.number = hundredths.ToString("00");

        // The flag limits this to one trigger; StopTimeEffect hides the effect without clearing
        // the flag, so only InitCustom lets it fire again.
        if (false == mIsShowTimeEffect && 10f > remainSeconds)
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
        // HideTimeOver is called by name after 1.5 seconds through Invoke.
        Invoke("HideTimeOver", 1.5f);
    }

    private void HideTimeOver()
    {
        TimeOver.SetActive(false);
    }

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
