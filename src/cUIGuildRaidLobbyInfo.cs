/*
 * Shows the current guild raid boss's level, difficulty, name, HP and countdown as a panel without
 * its own top bar or weapon choice. Start runs BuildUI, which fills the boss fields from
 * GlobalData.Instance.RaidInfo.CurrentRaid and starts a repeating UpdateRemainTime every 0.5
 * seconds. On each tick, GetStatusText sets the text, the color and mState, and SetBattleState
 * then enables the ready button only while the state is Playing. The rank button hands off through
 * RankListCallback to whatever object assigned it.
 */
using System;
using UnityEngine;

public class cUIGuildRaidLobbyInfo : MonoBehaviour
{
    public delegate void GuildRaidLobbyDelegate();
    /// <summary>
    /// Assigned from outside; OnShowRankInfo does nothing while it is null.
    /// </summary>
    public GuildRaidLobbyDelegate RankListCallback;
    public UISprite RemainIcon;
    public UILabel RemainTime;
    public UILabel Level;
    public UILabel Name;
    public UIProgressBar HPBar;
    public UILabel HPText;
    public UISprite BossIcon;
    public UIButton ReadyButton;
    
    private DataFormRaidWeapon mSelectedData;
    private EState mState;
    public enum EState
    {
        Win,
        Failed,
        Playing,
    }

    private static readonly Color STATUS_BATTLE_TEXT_COLOR = new Color(0.6823529f, 0.9686275f, 0.1803922f);
    private static readonly Color STATUS_SUCCESS_TEXT_COLOR = new Color(0.1843137f, 0.9647059f, 0.9921569f);
    private static readonly Color STATUS_FAIL_TEXT_COLOR = new Color(0.9921569f, 0.1450981f, 0.1882353f);

    // Use this for initialization.
    private void Start()
    {
        BuildUI();
    }

    private void BuildUI()
    {
        // 보스 정보.
        BuildBossInfo();

        // 보스 이미지 변경.
        ChangeBossImage();

        // 클라이언트 시간 갱신.
        CancelInvoke("UpdateRemainTime");
        // CancelInvoke before InvokeRepeating keeps repeated BuildUI calls from running several
        // timers at once.
        InvokeRepeating("UpdateRemainTime", 0.0f, 0.5f);
    }

    private void BuildBossInfo()
    {
        cRaidBossInfo info = GlobalData.Instance.RaidInfo.CurrentRaid;
        int boss_info_no = info.boss_info_no;
        DataFormHero data = GameData.Instance.mHugeBoss.GetHero(boss_info_no);
        // The level label joins "Lv", the boss level, a space, and the easy or hard text that
        // LocalDefine returns for the boss number.
        Level.text = LocalDefine.GetConcatString("Lv", info.boss_level, " ", LocalDefine.GetEasyOrHardGuildBossString(info.boss_info_no));
        Name.text = data.name;

        // 이름 색 변경.
        SetGradientColor(data.ReferenceHeroInfoNo);

        HPText.text = LocalDefine.GetConcatString(info.boss_hp, "/", info.boss_max_hp);
        HPBar.value = cRaidBossListBase.GetBossHpPer(info.boss_hp, info.boss_max_hp);
    }
    
    /// <summary>
    /// Keyed on the hero's ReferenceHeroInfoNo passed from BuildBossInfo; any unlisted value gets
    /// the same color as the first case.
    /// </summary>
    private void SetGradientColor(int boss_info_no) {
        switch (boss_info_no)
        {
            case 900014: // 힐리
                Name.gradientBottom = new Color(0.7019608f, 0.7137255f, 0.7137255f);
                break;
            case 900015: // 마투말
                Name.gradientBottom = new Color(0.9803922f, 0.3137255f, 0.2862745f);
                break;
            case 900016: // 하틴
                Name.gradientBottom = new Color(0.01176471f, 0.7882353f, 0.06666667f);
                break;
            case 900017: // 나비
                Name.gradientBottom = new Color(0.5098039f, 0.7254902f, 0.9921569f);
                break;
            default:
                Name.gradientBottom = new Color(0.7019608f, 0.7137255f, 0.7137255f);
                break;
        }
    }

    private void ChangeBossImage()
    {
        int boss_id = GlobalData.Instance.RaidInfo.CurrentRaid.boss_info_no;
        DataFormHero boss_data = GameData.Instance.mHugeBoss.GetHero(boss_id);
        // The sprite name is built from avaid with a .png suffix, e.g. avaid 3 gives
        // cs_guild_raid_3_big.png.
        BossIcon.spriteName = string.Format("cs_guild_raid_{0}_big.png", boss_data.avaid);
    }

    private void UpdateRemainTime()
    {
        cRaidBossInfo temp_info = GlobalData.Instance.RaidInfo.CurrentRaid;
        int start_dt = temp_info.start_dt;
        int end_dt = temp_info.end_dt;
        int status = temp_info.status;

        // 남은 시간 출력.
        String remainTime = GetStatusText(status, start_dt, end_dt);

        RemainTime.text = remainTime;

        // 전투 불가 셋팅.
        SetBattleState(mState);
    }

    /// <summary>
    /// Status 7 or 17 is a win and 9 a failure. Any other status is Playing only while end_dt is
    /// still ahead of the client's Unix time. At or past that time the panel shows the
    /// closed-and-failed text: end_dt 1000 with now 1000 gives 0, which is not above 0, so it reads
    /// as Failed.
    /// </summary>
    private String GetStatusText(int status, int start_dt, int end_dt)
    {
        String remainTime;

        int client_current_time = GameInfo.Instance.GetCurrentUnixTime();
        if (status == 7 || status == 17)
        {
            remainTime = DataString.Get("UI_FRIEND_RAID_STATUS_CLOSE") + " " + DataString.Get("UI_FRIEND_RAID_STATUS_SUCCESS");
            mState = EState.Win;
            RemainTime.color = STATUS_SUCCESS_TEXT_COLOR;
        }
        else if (status == 9)
        {
            remainTime = DataString.Get("UI_FRIEND_RAID_STATUS_CLOSE") + " " + DataString.Get("UI_FRIEND_RAID_STATUS_FAILED");
            mState = EState.Failed;
            RemainTime.color = STATUS_FAIL_TEXT_COLOR;
        }
        else if ((end_dt - client_current_time) > 0)
        {
            remainTime = DataString.Get("UI_FRIEND_RAID_STATUS_REMAIN", "<>REMAIN<>", Util.GetRemainTime(end_dt - client_current_time)) + " " + DataString.Get("UI_TEXT_REMAIN_WORD");
            mState = EState.Playing;
            RemainTime.color = STATUS_BATTLE_TEXT_COLOR;
        }
        else
        {
            remainTime = DataString.Get("UI_FRIEND_RAID_STATUS_CLOSE") + " " + DataString.Get("UI_FRIEND_RAID_STATUS_FAILED");
            mState = EState.Failed;
            RemainTime.color = STATUS_FAIL_TEXT_COLOR;
        }

        return remainTime;
    }

    /// <summary>
    /// Enables the ready button and shows the remain icon only while Playing; the label position is
    /// left unchanged here.
    /// </summary>
    private void SetBattleState(EState state)
    {
        if (state == EState.Playing) // 전투 가능.
        {
            if (ReadyButton.isEnabled == false)
            {
                ReadyButton.isEnabled = true;
            }

            RemainIcon.gameObject.SetActive(true);
        }
        else // 전투 불가.
        {
            if (ReadyButton.isEnabled == true)
            {
                ReadyButton.isEnabled = false;
            }

            RemainIcon.gameObject.SetActive(false);
        }
    }

    // 버튼들.
    private void doBack()
    {
        SceneChanger.LoadLevelPrev();
    }

    // 레이드 습득 보상 버튼 ' '
    private void OnRewardInfoButton()
    {
        // Reads CurrentRaid, then opens the boss reward detail popup under the popup handler and
        // passes it the boss number and level.
        cRaidBossInfo tmpInfo = GlobalData.Instance.RaidInfo.CurrentRaid;
        GameObject obj = LocalDefine.GetPopupPrefab("Popup_FriendRaidRewardDetail_Boss");
        GameObject temp_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, obj);
        cUINetherRaidRewardDetail temp_script = temp_obj.GetComponent<cUINetherRaidRewardDetail>();
        temp_script.SetTitle(string.Format(DataString.Get("UI_TEXT_REWARD_TITLE"), DataString.Get("UI_TEXT_BOSS_RAID")));
        temp_script.SetData(tmpInfo.boss_info_no, tmpInfo.boss_level, false);
    }

    // 순위 버튼 ' '
    private void OnShowRankInfo()
    {
        if (RankListCallback != null)
        {
            RankListCallback();
        }
    }
}
