/*
 * Shows the selected guild raid boss with its model, texts, nether gauge and summon cost, and
 * sends an immediate summon request; the class is marked [Obsolete]. Start fills the labels from
 * GlobalData.Instance.RaidInfo.CurrentRaid and the guild data, then spawns the boss actor under
 * BossParent. The summon button locks the screen and sets Protocol.OnFinish before sending the
 * request. The result handler updates the guild's gp, and the finish handler unlocks the screen
 * and, on success, loads the team lobby.
 */
using System;
using LitJson;
using UnityEngine;

[Obsolete("이 컴포넌트는 사용되지 않습니다.")]
public class cUIGuildRaidPrepare : MonoBehaviour
{
    public GameObject TopAddParent;
    public UIProgressBar NetherBar;
    public UILabel NetherPercent;
    public UIProgressBar GMPBar;
    public UILabel GMPPercent;
    public UILabel RemainGMPTime;
    public GameObject BossParent;
    public UILabel CostPoint;
    public UILabel OwnGuildPoint;

    private bool mIsQueryGMPCharge = false;


    public UILabel Nickname;
    public UILabel Name;
    public UILabel Desc;

    private void Awake()
    {
    }

    // Use this for initialization.
    private void Start()
    {
        BuildUI();
        MakeBoss();
    }

    private void doBack()
    {
        SceneChanger.LoadLevelPrev();
    }

    private void MakeBoss()
    {
        cRaidBossInfo info = GlobalData.Instance.RaidInfo.CurrentRaid;
        int boss_id = info.boss_info_no;
        DataFormHero data = GameData.Instance.mHugeBoss.GetHero(boss_id);
        cActorManager.Instance.LoadActorImmediately(data, cHeroInfo.EBossType.HugeBoss, 0);
        cActor actor = cActorManager.Instance.MakeActor(data, cHeroInfo.EBossType.HugeBoss, 0, true);
        actor.RemoveShadow();
        actor.Idle(false);

        // Parenting first, then zeroing local position and rotation and setting unit scale, places
        // the actor exactly at BossParent's origin.
        actor.transform.parent = BossParent.transform;
        actor.transform.localPosition = Vector3.zero;
        actor.transform.localEulerAngles = Vector3.zero;
        actor.transform.localScale = Vector3.one;
    }

    private void BuildUI()
    {
        cRaidBossInfo info = GlobalData.Instance.RaidInfo.CurrentRaid;
        int boss_id = info.boss_info_no;

        DataFormHero data = GameData.Instance.mHugeBoss.GetHero(boss_id);

        Nickname.text = data.mNickName;
        Name.text = data.mRealName;
        Desc.text = data.mDesc;

        float per = (float)GlobalData.Instance.GuildDataInfo.NetherWorldValue.now_point / (float)GlobalData.Instance.GuildDataInfo.NetherWorldValue.limit_point;
        // The ##.# pattern drops digits it does not need: a ratio of 0.256 prints as 25.6% and
        // 0.005 as .5%.
        NetherPercent.text = string.Format("{0:##.#}%", per * 100.0f);
        NetherBar.value = per;

        // Groups thousands and keeps at least one digit, so 12345 prints as 12,345 and 0 as 0.
        CostPoint.text = info.need_point.ToString("#,##0");
        OwnGuildPoint.text = GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.gp.ToString("#,##0");
    }

    private void ChangeGMPComplete()
    {
    }

    // 즉시 소환 버튼.
    public void OnSummonImmediatelyButton()
    {
        int req_boss_seq = GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq;

        // 즉시 소환.
        ScreenLock.Instance.LockNetwork();
        // OnFinish is set before the request is sent, so the handler is in place for the outcome;
        // it unlocks the screen in every case.
        Protocol.OnFinish = (bool is_success) =>
        {
            ScreenLock.Instance.UnLock();
            if (is_success)
            {
                CheckBossOpenState(true);
            }
        };

        Protocol.GuildRaidBossSummonImmediately(req_boss_seq, new tNetworkReceiver(this, ResultGuildRaidBossSummonImmediately, cNetworkManager.ERetryType.ForceRetry));

    }

    private void ResultGuildRaidBossSummonImmediately(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        // A global error ends the step with 0 at once; other errors show a popup and pass 0 only
        // after OK is tapped.
        if (status != 200) // OK
        {
            if (res.is_global_error == true)
            {
                next_step_callback(0);
                return;
            }

            Popup temp_popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
            temp_popup.clickOk = () =>
            {
                next_step_callback(0);
            };

            return;
        }
        
        JsonData result_json = res.ResultJson;

        // 돈 갱신.
        GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.gp = (int) result_json["gp"];

        // On the success path the guild's gp is overwritten from the reply's gp field before 1 is
        // passed.
        next_step_callback(1);
    }

    private void CheckBossOpenState(bool is_immediately)
    {

        if (is_immediately)
        {
            SceneChanger.LoadLevel("GuildRaidTeamLobby");
        }
    }
}
