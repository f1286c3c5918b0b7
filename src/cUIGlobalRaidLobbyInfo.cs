/*
 * Shows a compact global raid summary panel from GlobalData.Instance.RaidInfo.CurrentRaid: a title
 * by appear zone, the boss name and level, the HP bar and text, and the boss icon. Start calls
 * BuildUI, which is public so the owner can also refresh the panel; it fills the boss info and
 * restarts a half-second UpdateRemainTime timer. Each tick turns the raid status into label text
 * and color, records mState, and enables the ready button only while the raid is in progress. Once
 * a running raid's end time has passed, the tick itself rewrites the shared status to failed. Rank
 * info is requested through RankListCallback rather than shown here.
 */
using System;
using UnityEngine;

public class cUIGlobalRaidLobbyInfo : MonoBehaviour
{
	/// <summary> 암흑 드래곤 </summary>
	private const int DARK_DRAGON = 900014;
	/// <summary> 불의 드래곤 </summary>
	private const int RED_DRAGON = 900015;
	/// <summary> 바람의 드래곤 </summary>
	private const int GREEN_DRAGON = 900016;
	/// <summary> 얼음의 드래곤 </summary>
	private const int BLUE_DRAGON = 900017;

	/// <summary>
	/// Set by the owner; OnShowRankInfo invokes it when present and does nothing when it is null.
	/// </summary>
	public cUIGlobalRaidLobbyInfo.GlobalRaidLobbyDelegate RankListCallback;
	public UILabel mLblTitle;
	public UISprite RemainIcon;
	public UILabel RemainTime;
	public UILabel Name;
	public UIProgressBar HPBar;
	public UILabel HPText;
	public UISprite BossIcon;
	public UIButton ReadyButton;

	private DataFormRaidWeapon mSelectedData;

	private static Color STATUS_BATTLE_TEXT_COLOR = new Color(174f / 0xff, 247f / 0xff, 46f / 0xff);
	private static Color STATUS_SUCCESS_TEXT_COLOR = new Color(47f / 0xff, 246f / 0xff, 253f / 0xff);
	private static Color STATUS_FAIL_TEXT_COLOR = new Color(253f / 0xff, 37f / 0xff, 48f / 0xff);

	private EState mState;

	private void Awake()
	{
		if (GlobalData.Instance.RaidInfo.CurrentRaid.boss_appear_zone == (int)EBossAppearZone.Hellgate)
		{
			mLblTitle.text = DataString.Get("UI_LABEL_GLOBAL_RAID_LOBBY_TITLE_HELL");
		}
		else if (GlobalData.Instance.RaidInfo.CurrentRaid.boss_appear_zone == (int)EBossAppearZone.Event)
		{
			mLblTitle.text = DataString.Get("UI_LABEL_GLOBAL_RAID_LOBBY_TITLE_EVENT");
		}
		else
		{
			mLblTitle.text = DataString.Get("UI_LABEL_GLOBAL_RAID_LOBBY_TITLE");
		}
	}

	private void Start()
	{
		BuildUI();
	}
	
	public void BuildUI()
	{
		BuildBossInfo();
		ChangeBossImage();

		// Cancelling first keeps a second BuildUI call from adding another timer; without it, each
		// refresh would add another UpdateRemainTime repeat.
		CancelInvoke("UpdateRemainTime");
		InvokeRepeating("UpdateRemainTime", 0f, 0.5f);
	}

	private void BuildBossInfo()
	{
		cRaidBossInfo raid_info = GlobalData.Instance.RaidInfo.CurrentRaid;

		// 보스 이름.
		DataFormHero boss_info = GameData.Instance.mHugeBoss.GetHero(raid_info.boss_info_no);
		Name.text = string.Concat("LV ", raid_info.boss_level, " ", boss_info.name);
		// For example, hp 2500 and max 10000 give "2500/10000".
		HPText.text = LocalDefine.GetConcatString(raid_info.boss_hp, "/", raid_info.boss_max_hp);
		HPBar.value = cRaidBossListBase.GetBossHpPer(raid_info.boss_hp, raid_info.boss_max_hp);
	}

	/// <summary>
	/// 보스 이미지를 바꾼다.
	/// </summary>
	private void ChangeBossImage()
	{
		int boss_info_no = GlobalData.Instance.RaidInfo.CurrentRaid.boss_info_no;
		DataFormHero formHero = GameData.Instance.mHugeBoss.GetHero(boss_info_no);
		// For example, avaid 12 gives "cs_guild_raid_12_big.png".
		BossIcon.spriteName = string.Concat("cs_guild_raid_", formHero.avaid, "_big.png");
	}

	private void UpdateRemainTime()
	{
		cRaidBossInfo info = GlobalData.Instance.RaidInfo.CurrentRaid;
		int start_dt = info.start_dt;
		int end_dt = info.end_dt;
		int status = info.status;
		string status_text = GetStatusText(status, start_dt, end_dt);
		RemainTime.text = status_text;
		SetBattleState(mState);
	}

	private string GetStatusText(int status, int start_dt, int end_dt)
	{
		string text = string.Empty;
		int now_unix_time = GameInfo.Instance.GetCurrentUnixTime();

		switch (status)
		{
			case cRaidBossListBase.BOSS_PREPARE:
				text = string.Format("{0}", DataString.Get("UI_FRIEND_RAID_STATUS_REPAIR"));
				mState = EState.Prepair;
				RemainTime.color = STATUS_SUCCESS_TEXT_COLOR;
				break;

			case cRaidBossListBase.BOSS_PROGRESS:
				// At or past the end (end_dt 1000 and now 1000 give 0 < 1), the raid is marked
				// failed in the shared CurrentRaid, so later ticks and other readers see the
				// failed status. The method then recurses once with that status; the failed case
				// never recurses, so the recursion ends there.
				if (end_dt - now_unix_time < 1)
				{
					GlobalData.Instance.RaidInfo.CurrentRaid.status = cRaidBossListBase.BOSS_SUPPRESS_FAILED;
					return GetStatusText(cRaidBossListBase.BOSS_SUPPRESS_FAILED, start_dt, end_dt);
				}

				// For example, end 1000 and now 400 pass 600 to Util.GetRemainTime, whose result
				// fills the <>REMAIN<> token.
				text = string.Concat(DataString.Get("UI_FRIEND_RAID_STATUS_REMAIN", "<>REMAIN<>", Util.GetRemainTime(end_dt - now_unix_time)), " ", DataString.Get("UI_TEXT_REMAIN_WORD"));
				RemainTime.color = STATUS_BATTLE_TEXT_COLOR;
				mState = EState.Playing;
				break;

			case cRaidBossListBase.BOSS_SUPPRESS_SUCCESS_NOT_REWARD:
			// Both success statuses, rewarded or not, show the same closed-success text and the
			// Win state.
			case cRaidBossListBase.BOSS_SUPRESS_SUCCESS_GET_REWARD:
				text = string.Concat(DataString.Get("UI_FRIEND_RAID_STATUS_CLOSE"), " ", DataString.Get("UI_FRIEND_RAID_STATUS_SUCCESS"));
				mState = EState.Win;
				RemainTime.color = STATUS_SUCCESS_TEXT_COLOR;
				break;

			case cRaidBossListBase.BOSS_SUPPRESS_FAILED:
				text = string.Concat(DataString.Get("UI_FRIEND_RAID_STATUS_CLOSE"), " ", DataString.Get("UI_FRIEND_RAID_STATUS_FAILED"));
				mState = EState.Failed;
				RemainTime.color = STATUS_FAIL_TEXT_COLOR;
				break;
		}

		return text;
	}

	private void SetBattleState(EState state)
	{
		// Only Playing enables the ready button and shows the remaining-time icon; all other
		// states disable and hide them. The label keeps the position it has in the scene.
		if (state == EState.Playing)
		{
			if (ReadyButton.isEnabled == false)
			{
				ReadyButton.isEnabled = true;
			}

			RemainIcon.gameObject.SetActive(true);
		}
		else
		{
			if (ReadyButton.isEnabled == true)
			{
				ReadyButton.isEnabled = false;
			}

			RemainIcon.gameObject.SetActive(false);
		}
	}

	private void doBack()
	{
		SceneChanger.LoadLevelPrev();
	}

	private void OnRewardInfoButton()
	{
		cRaidBossInfo raid_info = GlobalData.Instance.RaidInfo.CurrentRaid;

		GameObject popup_obj = LocalDefine.GetPopupPrefab("Popup_FriendRaidRewardDetail_Boss");
		GameObject open_popup_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_obj);
		cUINetherRaidRewardDetail script = open_popup_obj.GetComponent<cUINetherRaidRewardDetail>();
		script.SetTitle(String.Format(DataString.Get("UI_TEXT_REWARD_TITLE"), DataString.Get("UI_TEXT_BOSS_RAID")));

		// The NETHER_BOSS id passes false as the third SetData argument; every other boss passes
		// true (is_hero_spr).
		if (raid_info.boss_info_no == cRaidInfo.NETHER_BOSS)
		{
			script.SetData(raid_info.boss_info_no, raid_info.boss_level, false);
		}
		else
		{
			bool is_hero_spr = true;
			script.SetData(raid_info.boss_info_no, raid_info.boss_level, is_hero_spr);
		}
	}

	private void OnShowRankInfo()
	{
		if (RankListCallback != null)
		{
			RankListCallback();
		}
	}

	public enum EState
	{
		Win,
		Failed,
		Playing,
		Prepair,
	}

	public delegate void GlobalRaidLobbyDelegate();
}
