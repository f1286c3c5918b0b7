/*
 * Shows the current guild raid boss with its level, name, HP, user rank list and a countdown, and
 * lets the player pick a weapon or move to the team lobby. Every value comes from
 * GlobalData.Instance.RaidInfo.CurrentRaid, so that must be set before Start runs. Start adds the
 * top bar and runs BuildUI once. After that, a repeating UpdateRemainTime call every 0.5 seconds
 * recomputes the status text, which sets mState, which in turn enables or disables the ready
 * button. The chosen weapon is kept both in mSelectedData and in GuildDataInfo.SelectedWeapon, so
 * other code reading the guild data sees the same choice.
 */
using System;
using UnityEngine;

public class cUIGuildRaidLobby : MonoBehaviour
{
    public UIDraggablePanel2 BossListScrollView;
    public UISprite RemainIcon;
    public UILabel RemainTime;
    public UILabel NickName;
    public UILabel RealName;
    public UIProgressBar HPBar;
    public UILabel HPText;
    public UISprite BossIcon;
    public UISprite SelectedWeaponIcon;
    public GameObject mTopInfoObject;
    public UIButton ReadyButton;

    private DataFormRaidWeapon mSelectedData;
    /// <summary>
    /// Written only by GetStatusText and read by SetBattleState on each timer tick.
    /// </summary>
    private EState mState;
    public enum EState
    {
        Win,
        Failed,
        Playing,
    }

    /// <summary>
    /// Colors for the remain label: the battle color while playing, the success color on a win and
    /// the fail color on a failure.
    /// </summary>
    private static readonly Color STATUS_BATTLE_TEXT_COLOR = new Color(0.6823529f, 0.9686275f, 0.1803922f);
    private static readonly Color STATUS_SUCCESS_TEXT_COLOR = new Color(0.1843137f, 0.9647059f, 0.9921569f);
    private static readonly Color STATUS_FAIL_TEXT_COLOR = new Color(0.9921569f, 0.1450981f, 0.1882353f);

    private void Awake()
    {
    }

    // Use this for initialization.
    private void Start()
    {
        Util.makeTopAdd(mTopInfoObject, MoneyCostType.GUILD_SHOP_POINT, true);
        BuildUI();
    }

    /// <summary>
    /// Runs once from Start. Its SelectCallback step re-applies the stored
    /// GuildDataInfo.SelectedWeapon, so mSelectedData and the weapon icon match it before the
    /// weapon popup is ever opened.
    /// </summary>
    private void BuildUI()
    {
        // 보스 정보.
        BuildBossInfo();

        // 유저 순위정보.
        BuildUserRankList();

        // 보스 이미지 변경.
        ChangeBossImage();

        // 버튼 셋팅.
        SelectCallback(GlobalData.Instance.GuildDataInfo.SelectedWeapon);

        // 클라이언트 시간 갱신.
        CancelInvoke("UpdateRemainTime");
        // CancelInvoke first keeps a second BuildUI from stacking another repeating call; the
        // first tick runs at once (delay 0), then every 0.5 seconds.
        InvokeRepeating("UpdateRemainTime", 0.0f, 0.5f);
    }

    private void BuildBossInfo()
    {
        cRaidBossInfo info = GlobalData.Instance.RaidInfo.CurrentRaid;
        int boss_info_no = info.boss_info_no;
        DataFormHero data = GameData.Instance.mHugeBoss.GetHero(boss_info_no);
        // Level and hero name share one label, e.g. boss_level 12 shows "LV 12 " followed by the
        // hero's name.
        NickName.text = "LV " + info.boss_level + " " + data.name;
        RealName.text = data.mRealName;

        // 이름 색 변경.
        SetGradientColor(data.ReferenceHeroInfoNo);

        // Shows current over maximum HP, e.g. "5000/20000"; the bar ratio comes from the shared
        // cRaidBossListBase helper.
        HPText.text = "" + info.boss_hp + "/" + info.boss_max_hp;
        HPBar.value = cRaidBossListBase.GetBossHpPer(info.boss_hp, info.boss_max_hp);

        // With no weapon chosen the icon is hidden; it is never shown again here, only
        // SelectCallback sets its sprite and shows it.
        if (GlobalData.Instance.GuildDataInfo.SelectedWeapon == null)
        {
            SelectedWeaponIcon.gameObject.SetActive(false);
        }
        else
        {
            DataFormItem icon_data = GameData.Instance.mItems.Get(GlobalData.Instance.GuildDataInfo.SelectedWeapon.item_info_no);
            SelectedWeaponIcon.spriteName = icon_data.icon;
        }
    }

    /// <summary>
    /// Switches on the hero's ReferenceHeroInfoNo, which BuildBossInfo passes in, not on the raid's
    /// boss number. Four values get their own bottom gradient color, and any other value falls back
    /// to the same color as the first case.
    /// </summary>
    private void SetGradientColor(int boss_info_no)
    {
        switch (boss_info_no)
        {
            case 900014: // 힐리
                RealName.gradientBottom = new Color(0.7019608f, 0.7137255f, 0.7137255f);
                break;
            case 900015: // 마투말
                RealName.gradientBottom = new Color(0.9803922f, 0.3137255f, 0.2862745f);
                break;
            case 900016: // 하틴
                RealName.gradientBottom = new Color(0.01176471f, 0.7882353f, 0.06666667f);
                break;
            case 900017: // 나비
                RealName.gradientBottom = new Color(0.5098039f, 0.7254902f, 0.9921569f);
                break;
            default:
                RealName.gradientBottom = new Color(0.7019608f, 0.7137255f, 0.7137255f);
                break;
        }
    }


    private void BuildUserRankList()
    {
        cBattleRankInfo[] temp_list = GlobalData.Instance.RaidInfo.CurrentRaid.rank;
        BossListScrollView.Init(temp_list.Length, (item, index) =>
        {
			cUIGuildRaidUserRankListItem temp_item_script = item.Target.GetComponent<cUIGuildRaidUserRankListItem>();
			temp_item_script.SetData(temp_list[index]);
        });
    }

    /// <summary>
    /// Loads and spawns the huge boss actor without a shadow, then plays Tired when boss_hp is 0 or
    /// below and Victory otherwise.
    /// </summary>
    private void MakeBoss()
    {
        int boss_id = GlobalData.Instance.RaidInfo.CurrentRaid.boss_info_no;
        DataFormHero boss_data = GameData.Instance.mHugeBoss.GetHero(boss_id);
        cActorManager.Instance.LoadActorImmediately(boss_data, cHeroInfo.EBossType.HugeBoss, 0);
        cActor actor = cActorManager.Instance.MakeActor(boss_data, cHeroInfo.EBossType.HugeBoss, 0, true);
        actor.RemoveShadow();

        cRaidBossInfo tmp_info = GlobalData.Instance.RaidInfo.CurrentRaid;
        if (tmp_info.boss_hp <= 0)
        {
            actor.Tired(false);
        }
        else
        {
            actor.Victory(false);
        }
    }

    private void ChangeBossImage()
    {
        int boss_id = GlobalData.Instance.RaidInfo.CurrentRaid.boss_info_no;
        DataFormHero boss_data = GameData.Instance.mHugeBoss.GetHero(boss_id);
        // The sprite name is built from the boss's avaid, e.g. avaid 3 gives cs_guild_raid_3_big.
        BossIcon.spriteName = string.Format("cs_guild_raid_{0}_big", boss_data.avaid);
    }

    /// <summary>
    /// Timer body. GetStatusText must run before SetBattleState because it is the call that updates
    /// mState.
    /// </summary>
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
    /// Besides returning the label text, this sets mState and the label color. Status 7 or 17 reads
    /// as a win and 9 as a failure. Every other status counts as Playing, and the text shows end_dt
    /// minus the client's Unix time; end_dt 1000 with now 400 passes 600 to Util.GetRemainTime.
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
        else
        {
            remainTime = DataString.Get("UI_FRIEND_RAID_STATUS_REMAIN", "<>REMAIN<>", Util.GetRemainTime(end_dt - client_current_time)) + " " + DataString.Get("UI_TEXT_REMAIN_WORD");
            mState = EState.Playing;
            RemainTime.color = STATUS_BATTLE_TEXT_COLOR;
        }

        return remainTime;
    }

    /// <summary>
    /// The ready button's isEnabled is written only when it differs from the wanted value.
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
            // With the remain icon shown, the label sits at x -228. When the icon is hidden the
            // label moves 57 units left to -285, and y stays 221.
            RemainTime.transform.localPosition = new Vector3(-228.0f, 221.0f, 0.0f);
        }
        else // 전투 불가.
        {
            if (ReadyButton.isEnabled == true)
            {
                ReadyButton.isEnabled = false;
            }

            RemainIcon.gameObject.SetActive(false);
            RemainTime.transform.localPosition = new Vector3(-285.0f, 221.0f, 0.0f);
        }
    }


    // 버튼들 .
    // 전투 준비 버튼 ' - '
    public void OnReadyButton()
    {
        // Sets the core type to guild raid before loading the team lobby scene.
        GlobalData.Instance.CoreType = ECoreType.GuildRaid;
        SceneChanger.LoadLevel("GuildRaidTeamLobby");
    }

    private void doBack()
    {
        SceneChanger.LoadLevelPrev();
    }

    private void OnSelectWeaponButton()
    {
        GameObject obj = LocalDefine.GetPopupPrefab("Popup_WeaponSelect");
        GameObject temp_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, obj);
        cUIWeaponSelectPopup temp_script = temp_obj.GetComponent<cUIWeaponSelectPopup>();
        // The popup opens with the current choice and reports its pick back through
        // SelectCallback.
        temp_script.SetData(mSelectedData);
        temp_script.SelectCallback = new cUIWeaponSelectPopup.SelectDelegate(SelectCallback);
    }

    /// <summary>
    /// A null form clears the choice in both places and hides the icon; otherwise the item's icon
    /// sprite is set and the icon is shown.
    /// </summary>
    private void SelectCallback(DataFormRaidWeapon form)
    {
        mSelectedData = form;
        GlobalData.Instance.GuildDataInfo.SelectedWeapon = form;

        if (form == null)
        {
            SelectedWeaponIcon.gameObject.SetActive(false);
        }
        else
        {
            DataFormItem data = GameData.Instance.mItems.Get(form.item_info_no);
            SelectedWeaponIcon.spriteName = data.icon;
            SelectedWeaponIcon.gameObject.SetActive(true);
        }
    }

    private void OnRewardInfoButton()
    {
        GameObject obj = LocalDefine.GetPopupPrefab("Popup_FriendRaidRewardInfo");
        GameObject temp_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, obj);
        cUIFriendRaidRewardInfo temp_script = temp_obj.GetComponent<cUIFriendRaidRewardInfo>();

        cRaidBossInfo tmpInfo = GlobalData.Instance.RaidInfo.CurrentRaid;

        // The title fills the UI_TEXT_REWARD_TITLE format with the boss raid text; the data is the
        // current boss number and level.
        temp_script.SetTitle(string.Format(DataString.Get("UI_TEXT_REWARD_TITLE"), DataString.Get("UI_TEXT_BOSS_RAID")));
        temp_script.SetData(tmpInfo.boss_info_no, tmpInfo.boss_level);
    }
}
