/*
 * Shows the lobby card for the current friend raid: the boss's name, level, HP, portrait and
 * owner's nickname, plus an optional capped item reward. BuildUI reads all of this once from
 * GlobalData.Instance.RaidInfo.CurrentRaid. It then starts UpdateRemainTime on a half-second
 * repeat, which turns the raid's status code and end time into a status line and colour through
 * GetStatusText. GetStatusText also stores the derived state in mState, and SetBattleState uses
 * that state to enable the ready button and remain icon only while the raid is playing. Two other
 * handlers open a reward popup or call a rank-list callback supplied by the owner.
 */
using System;
using UnityEngine;

public class cUIFriendRaidLobbyInfo : MonoBehaviour
{
    public UISprite Boss_RemainIcon;   // 남은시간 보스 잔상
    public UILabel  Boss_RemainTime;  // 남은시간
	public UILabel  Boss_LV_Name;
	public UIProgressBar Boss_HPBar;   // HP Bar
	public UILabel  Boss_HP;          // HP 수치
    public UISprite BossSprite;
    public UIButton ReadyButton;
	public UILabel  Detect_Player;    // 토벌자 이름

    // 랭킹 보상
    public GameObject LimitRewardParent;
    public UISprite LimitItemIcon;
    public UILabel  LimitItemCount;

    public enum EState
    {
        Win,
        Failed,
        Playing,
    }

    /// <summary>
    /// Derived again on every timer tick; BuildUI alone leaves it at Playing.
    /// </summary>
    private EState mState = EState.Playing;

    public delegate void FriendRaidLobbyDelegate();
    public FriendRaidLobbyDelegate RankListCallback   = null;

    /// <summary>
    /// Channels are given on a 0–255 scale and divided by 255 into Unity's 0–1 range, e.g. 174 /
    /// 255 ≈ 0.68 red.
    /// </summary>
    private static Color STATUS_BATTLE_TEXT_COLOR     = new Color(174 / 255.0f, 247 / 255.0f,  46 / 255.0f);
    private static Color STATUS_SUCCESS_TEXT_COLOR    = new Color( 47 / 255.0f, 246 / 255.0f, 253 / 255.0f);
    private static Color STATUS_FAIL_TEXT_COLOR       = new Color(253 / 255.0f,  37 / 255.0f,  48 / 255.0f);

    void Start() 
    {
        BuildUI();
    }

    public void BuildUI()
    {
        cRaidBossInfo raid = GlobalData.Instance.RaidInfo.CurrentRaid;
        // With no current raid nothing is filled and the timer below never starts.
        if (raid == null)
            return;

		// 토벌 중인 플레이어 이름
		cRaidBossListInfo raidInfo = GlobalData.Instance.RaidInfo.GetRaidBossInfo(raid.raid_boss_seq);
		if (raidInfo != null)
			Detect_Player.text = raidInfo.owner_nickname;

		DataFormHero boss		= cDataUtil.GetDataFormHero(raid.boss_info_no);
		// The portrait atlas is "cs_boss_" plus the hero's avaid. When that load returns null a
		// fixed fallback atlas is tried, and if both fail the sprite keeps its previous atlas.
		string boss_atlas_name  = "cs_boss_" + boss.avaid;
		UIAtlas raid_boss_atlas = cAtlasManager.Instance.LoadAtlasImmediately(boss_atlas_name);
        if (raid_boss_atlas == null)
        {
            raid_boss_atlas = cAtlasManager.Instance.LoadAtlasImmediately("cs_boss_test");
        }

        if (raid_boss_atlas != null)
        {
            BossSprite.atlas = raid_boss_atlas;
            // The sprite name is taken from the atlas name, so each boss atlas is expected to hold
            // a sprite named after itself.
            BossSprite.spriteName = raid_boss_atlas.name;
        }

        long boss_hp			= raid.boss_hp;
        long boss_max_hp		= raid.boss_max_hp;

        Boss_LV_Name.text = String.Format("LV {0} {1}", raid.boss_level, GameData.Instance.mHugeBoss.GetHero(raid.boss_info_no).name);
        Boss_HPBar.value  = cRaidBossListBase.GetBossHpPer(boss_hp, boss_max_hp);
        Boss_HP.text      = LocalDefine.GetConcatString(boss_hp, "/", boss_max_hp);

        // 랭킹 보상
        cRaidItemLimit.tLimitReward limit_data = LocalDefine.GetRaidLimitReward(raid.boss_info_no, raid.boss_level);
        if (limit_data != null)
        {
            // Only a target_type of 1 is resolved as an item. Any other type, a missing item or no
            // limit data hides the reward block.
            if (limit_data.target_type == 1)
            {
                DataFormItem item_info = GameData.Instance.mItems.Get(limit_data.target_info_no);
                if (item_info != null)
                {
                    LimitRewardParent.SetActive(true);

                    LimitItemIcon.spriteName  = item_info.icon;
                    // Shown as current count over limit, e.g. "2/5".
                    LimitItemCount.text       = LocalDefine.GetConcatString(limit_data.current_cnt, "/", limit_data.limit_cnt);
                }
                else
                    LimitRewardParent.SetActive(false);
            }
            else
            {
                LimitRewardParent.SetActive(false);
            }
        }
        else
            LimitRewardParent.SetActive(false);

        // Cancelling first keeps repeated BuildUI calls from stacking extra timers. The repeat
        // starts at once and runs every 0.5 s.
        CancelInvoke("UpdateRemainTime");
        InvokeRepeating("UpdateRemainTime", 0.0f, 0.5f);
    }

    void UpdateRemainTime()
    {
        cRaidBossInfo raid = GlobalData.Instance.RaidInfo.CurrentRaid;
		int current_time   = raid.start_dt;
		int end_time       = raid.end_dt;
        int status         = raid.status;

        string remain_str = GetStatusText(status, current_time, end_time);

        Boss_RemainTime.text = remain_str;

        // Must follow GetStatusText, which is where mState is updated for this tick.
        SetBattleState(mState);
    }

    string GetStatusText(int status, int start_dt, int end_dt)
    {
        string str_remain;
        int    current_time = GameInfo.Instance.GetCurrentUnixTime();

        // An ended raid whose status is not 7, 17 or 9 is forced to 9. For example, status 0 with
        // end_dt equal to now gives 0 ≤ 0, so it shows as failed. Status 7 or 17 keeps its branch
        // even after the end time.
        if (status != 7 && status != 17
            && status != 9 && (end_dt - current_time) <= 0)
        {
            status = 9;
        }

        if (status == 7 || status == 17)
        {
            str_remain = string.Format("{0} {1}", DataString.Get("UI_FRIEND_RAID_STATUS_CLOSE"), DataString.Get("UI_FRIEND_RAID_STATUS_SUCCESS"));
            mState     = EState.Win;

            Boss_RemainTime.color = STATUS_SUCCESS_TEXT_COLOR;
        }
        else if (status == 9 || (end_dt - current_time) < 0)
        {
            str_remain = string.Format("{0} {1}", DataString.Get("UI_FRIEND_RAID_STATUS_CLOSE"), DataString.Get("UI_FRIEND_RAID_STATUS_FAILED"));
            mState     = EState.Failed;

            Boss_RemainTime.color = STATUS_FAIL_TEXT_COLOR;
        }
        else
        {
            // The remaining seconds (end_dt minus now) are formatted by Util.GetRemainTime and
            // substituted for the <>REMAIN<> token.
            str_remain = string.Format("{0} {1}", DataString.Get("UI_FRIEND_RAID_STATUS_REMAIN", "<>REMAIN<>", Util.GetRemainTime(end_dt - current_time)), DataString.Get("UI_TEXT_REMAIN_WORD"));
            mState     = EState.Playing;

            Boss_RemainTime.color = STATUS_BATTLE_TEXT_COLOR;
        }

        return str_remain;
    }

    private void SetBattleState(EState state)
    {
		if( state == EState.Playing )
		{
			// isEnabled is written only when it differs from the wanted value.
			if( !ReadyButton.isEnabled )
				ReadyButton.isEnabled = true;
			Boss_RemainIcon.gameObject.SetActive(true);
		}
		else
		{
			if( ReadyButton.isEnabled )
				ReadyButton.isEnabled = false;
			Boss_RemainIcon.gameObject.SetActive(false);
		}
    }



    [System.Obsolete("이 메소드는 호출되지 않습니다.")]
    void doBack()
    {
        SceneChanger.LoadLevel("FriendRaidList");
    }

    void OnRewardInfoButton()
    {
        if (gameObject == null)
            return;

		// Returns quietly if the prefab or its child instance cannot be created.
		GameObject go = LocalDefine.GetPopupPrefab("Popup_FriendRaidRewardDetail_New");
        if (go == null)
            return;

		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, go);
		if (obj == null)
			return;
		
		cUIFriendRaidRewardDetailNew cs = obj.GetComponent<cUIFriendRaidRewardDetailNew>();
		// When the component or raid data is missing, the popup is still added but left without a
		// title and data.
		if (cs != null && GlobalData.Instance.RaidInfo != null)
		{
			cRaidBossInfo raid = GlobalData.Instance.RaidInfo.CurrentRaid;
			if (raid != null)
			{
				cs.SetTitle( string.Format( DataString.Get("UI_TEXT_REWARD_TITLE" ), LocalDefine.GetConcatString( "Lv", raid.boss_level, " ", DataString.Get("UI_TEXT_FRIEND_RAID") ) ) );
				cs.SetData( raid.boss_info_no, raid.boss_level );
			}
		}
	}

    void OnShowRankInfo()
    {
        // Does nothing if no owner has assigned RankListCallback.
        if (RankListCallback != null)
            RankListCallback();
    }

}
