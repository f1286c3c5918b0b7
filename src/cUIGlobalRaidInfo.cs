/*
 * Fills the global raid lobby screen from the shared GlobalData.Instance.RaidInfo.CurrentRaid
 * record: a title chosen by the boss appear zone, the boss name, level, HP bar and icon, a
 * scrollable rank list, and the selected raid weapon. Awake sets the title. Start then adds the
 * top currency bar and calls BuildUI, which builds each part once and starts a half-second timer.
 * Each tick reads the raid status, sets the status label and the mState field as side effects,
 * then applies mState to the ready button and the remaining-time icon. A weapon choice goes
 * through SelectCallback, which writes it back to GuildDataInfo.SelectedWeapon in the shared data.
 */
using UnityEngine;

public class cUIGlobalRaidInfo : MonoBehaviour
{
	/// <summary> 암흑 드래곤 </summary>
	private const int DARK_DRAGON = 900014;
	/// <summary> 불의 드래곤 </summary>
	private const int RED_DRAGON = 900015;
	/// <summary> 바람의 드래곤 </summary>
	private const int GREEN_DRAGON = 900016;
	/// <summary> 얼음의 드래곤 </summary>
	private const int BLUE_DRAGON = 900017;

	public UILabel mLblTitle;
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

	/// <summary>
	/// Passed to the weapon select popup as its current choice; SelectCallback keeps it equal to
	/// GuildDataInfo.SelectedWeapon.
	/// </summary>
	private DataFormRaidWeapon mSelectedData;

	/// <summary>
	/// Colors are built from 0–255 channel values divided by 255, e.g. 174/255 ≈ 0.68 red.
	/// </summary>
	private static Color STATUS_BATTLE_TEXT_COLOR = new Color(174f / 0xff, 247f / 0xff, 46f / 0xff);
	private static Color STATUS_SUCCESS_TEXT_COLOR = new Color(47f / 0xff, 246f / 0xff, 253f / 0xff);
	private static Color STATUS_FAIL_TEXT_COLOR = new Color(253f / 0xff, 37f / 0xff, 48f / 0xff);

	/// <summary>
	/// Written by GetStatusText and read by SetBattleState. It starts as Win, the zero value, and
	/// keeps its last value when the status matches no case, so the ready button stays disabled
	/// until a progress status arrives.
	/// </summary>
	private EState mState;

	private void Awake()
	{
		// Hellgate and Event zones get their own titles; any other zone value falls back to the
		// plain title.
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
		Util.makeTopAdd(mTopInfoObject, MoneyCostType.GUILD_SHOP_POINT, true, true, MoneyCostType.AP);
		BuildUI();
	}

	// Update is called once per frame
	private void Update()
	{
	}

	private void BuildUI()
	{
		BuildBossInfo();
		BuildUserRankList();
		ChangeBossImage();
		// Re-applying the stored weapon through SelectCallback shows its icon again, because
		// BuildBossInfo may hide the icon but never reactivates it.
		SelectCallback(GlobalData.Instance.GuildDataInfo.SelectedWeapon);

		// Cancelling first keeps a repeated BuildUI call from stacking a second timer; the repeat
		// runs at once (0 s delay) and then every 0.5 s.
		CancelInvoke("UpdateRemainTime");
		InvokeRepeating("UpdateRemainTime", 0f, 0.5f);
	}

	private void BuildBossInfo()
	{
		cRaidBossInfo raid_info = GlobalData.Instance.RaidInfo.CurrentRaid;

		// 보스 이름.
		DataFormHero boss_info = GameData.Instance.mHugeBoss.GetHero(raid_info.boss_info_no);
		// For example, level 30 and a name "Foo" give "LV 30 Foo".
		string str = "LV " + raid_info.boss_level + " " + boss_info.name;

		NickName.text = str;
		RealName.text = boss_info.mRealName;
		SetGradientColor(boss_info.ReferenceHeroInfoNo);
		HPText.text = raid_info.boss_hp + "/" + raid_info.boss_max_hp;
		// The bar takes its fraction from cRaidBossListBase.GetBossHpPer, while the text beside it
		// shows raw numbers such as "2500/10000".
		HPBar.value = cRaidBossListBase.GetBossHpPer(raid_info.boss_hp, raid_info.boss_max_hp);

		if (GlobalData.Instance.GuildDataInfo.SelectedWeapon == null)
		{
			SelectedWeaponIcon.gameObject.SetActive(false);
		}
		else
		{
			DataFormItem data = GameData.Instance.mItems.Get(GlobalData.Instance.GuildDataInfo.SelectedWeapon.item_info_no);
			SelectedWeaponIcon.spriteName = data.icon;
		}
	}

	private void SetGradientColor(int boss_info_no)
	{
		// 현재는 다 드래곤이라 이름 컬러 변경 안함.
		RealName.gradientBottom = new Color(0.7019608f, 0.7137255f, 0.7137255f);
	}

	private void BuildUserRankList()
	{
		cBattleRankInfo[] list = GlobalData.Instance.RaidInfo.CurrentRaid.rank;

		// The panel receives only the row count and a fill callback, which reads list[index] for
		// the row it is given. A null rank array throws at list.Length, and each row object must
		// carry cUIGuildRaidUserRankListItem.
		BossListScrollView.Init(list.Length, (item, index) =>
		{
			var ui = item.Target.GetComponent<cUIGuildRaidUserRankListItem>();
			ui.SetData(list[index]);
		});
	}

	/// <summary>
	/// 백그라운드에서 보스 캐릭터를 만든다.
	/// </summary>
	private void MakeBoss()
	{
		int boss_no = GlobalData.Instance.RaidInfo.CurrentRaid.boss_info_no;
		DataFormHero formHero = GameData.Instance.mHugeBoss.GetHero(boss_no);
		cActorManager.Instance.LoadActorImmediately(formHero, cHeroInfo.EBossType.HugeBoss, 0);
		cActor actor = cActorManager.Instance.MakeActor(formHero, cHeroInfo.EBossType.HugeBoss, 0, true);
		actor.RemoveShadow();
		cRaidBossInfo info = GlobalData.Instance.RaidInfo.CurrentRaid;
		// A defeated boss (HP at or below zero) plays the Tired pose; a living one plays Victory.
		if (info.boss_hp <= 0)
		{
			actor.Tired(false);
		}
		else
		{
			actor.Victory(false);
		}
	}

	/// <summary>
	/// 보스 이미지를 바꾼다.
	/// </summary>
	private void ChangeBossImage()
	{
		int boss_info_no = GlobalData.Instance.RaidInfo.CurrentRaid.boss_info_no;
		DataFormHero formHero = GameData.Instance.mHugeBoss.GetHero(boss_info_no);
		// For example, avaid 12 gives the sprite "cs_guild_raid_12_big".
		BossIcon.spriteName = string.Format("cs_guild_raid_{0}_big", formHero.avaid);
	}

	private void UpdateRemainTime()
	{
		cRaidBossInfo info = GlobalData.Instance.RaidInfo.CurrentRaid;
		int start_dt = info.start_dt;
		int end_dt = info.end_dt;
		int status = info.status;
		// GetStatusText updates mState and the label color as side effects, so SetBattleState must
		// run after it to see this tick's state.
		string status_text = GetStatusText(status, start_dt, end_dt);
		RemainTime.text = status_text;
		SetBattleState(mState);
	}

	private string GetStatusText(int status, int start_dt, int end_dt)
	{
		string text = string.Empty;
		// Current time in the same units as end_dt; only the progress case uses it.
		int now_unix_time = GameInfo.Instance.GetCurrentUnixTime();

		switch (status)
		{
			case cRaidBossListBase.BOSS_PREPARE:
				text = string.Format("{0}", DataString.Get("UI_FRIEND_RAID_STATUS_REPAIR"));
				mState = EState.Prepair;
				RemainTime.color = STATUS_SUCCESS_TEXT_COLOR;
				break;

			case cRaidBossListBase.BOSS_PROGRESS:
				// Hellgate raids show a no-limit text instead of a countdown. Other zones pass
				// end_dt minus now, e.g. end 10000 and now 9400 pass 600 to Util.GetRemainTime.
				if (GlobalData.Instance.RaidInfo.CurrentRaid.boss_appear_zone == (int)EBossAppearZone.Hellgate)
				{
					text = string.Format("{0}", DataString.Get("UI_FRIEND_RAID_STATUS_REMAIN_INFINITE"));
				}
				else
				{
					text = string.Format("{0} {1}", DataString.Get("UI_FRIEND_RAID_STATUS_REMAIN", "<>REMAIN<>", Util.GetRemainTime(end_dt - now_unix_time)), DataString.Get("UI_TEXT_REMAIN_WORD"));
				}

				RemainTime.color = STATUS_BATTLE_TEXT_COLOR;
				mState = EState.Playing;
				break;

			case cRaidBossListBase.BOSS_SUPPRESS_SUCCESS_NOT_REWARD:
				text = string.Format("{0} {1}", DataString.Get("UI_FRIEND_RAID_STATUS_CLOSE"), DataString.Get("UI_FRIEND_RAID_STATUS_SUCCESS"));
				mState = EState.Win;
				RemainTime.color = STATUS_SUCCESS_TEXT_COLOR;
				break;

			case cRaidBossListBase.BOSS_SUPPRESS_FAILED:
				text = string.Format("{0} {1}", DataString.Get("UI_FRIEND_RAID_STATUS_CLOSE"), DataString.Get("UI_FRIEND_RAID_STATUS_FAILED"));
				mState = EState.Failed;
				RemainTime.color = STATUS_FAIL_TEXT_COLOR;
				break;
		}

		return text;
	}

	private void SetBattleState(EState state)
	{
		// Only Playing enables the ready button, shows the remaining-time icon and places the
		// label at x = -193. Every other state disables the button, hides the icon and moves the
		// label to x = -250.
		if (state == EState.Playing)
		{
			if (ReadyButton.isEnabled == false)
			{
				ReadyButton.isEnabled = true;
			}

			RemainIcon.gameObject.SetActive(true);
			RemainTime.transform.localPosition = new Vector3(-193f, 229f, 0f);
		}
		else
		{
			if (ReadyButton.isEnabled == true)
			{
				ReadyButton.isEnabled = false;
			}

			RemainIcon.gameObject.SetActive(false);
			RemainTime.transform.localPosition = new Vector3(-250f, 229f, 0f);
		}
	}

	public void OnReadyButton()
	{
		GlobalData.Instance.CoreType = ECoreType.GlobalRaid;
		SceneChanger.LoadLevel("GlobalRaidTeamLobby");
	}

	private void doBack()
	{
		SceneChanger.LoadLevelPrev();
	}

	/// <summary>
	/// 무기 선택 버튼을 눌렀을 때..
	/// </summary>
	private void OnSelectWeaponButton()
	{
		GameObject popup_obj = LocalDefine.GetPopupPrefab("Popup_WeaponSelect");
		GameObject open_popup_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_obj);
		cUIWeaponSelectPopup script = open_popup_obj.GetComponent<cUIWeaponSelectPopup>();
		// The popup gets the current choice and reports a new one through SelectCallback, which
		// also updates the shared guild data and the icon.
		script.SetData(mSelectedData);
		script.SelectCallback = SelectCallback;
	}

	private void SelectCallback(DataFormRaidWeapon form)
	{
		mSelectedData = form;
		GlobalData.Instance.GuildDataInfo.SelectedWeapon = form;

		// A null form clears the choice and hides the icon. Otherwise the item table supplies the
		// icon sprite for form.item_info_no.
		if (form == null)
		{
			SelectedWeaponIcon.gameObject.SetActive(false);
		}
		else
		{
			DataFormItem item = GameData.Instance.mItems.Get(form.item_info_no);
			SelectedWeaponIcon.spriteName = item.icon;
			SelectedWeaponIcon.gameObject.SetActive(true);
		}
	}

	private void OnRewardInfoButton()
	{
		GameObject popup_obj = LocalDefine.GetPopupPrefab("Popup_FriendRaidRewardInfo");
		GameObject open_popup_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_obj);
		cUIFriendRaidRewardInfo script = open_popup_obj.GetComponent<cUIFriendRaidRewardInfo>();

		cRaidBossInfo raid_info = GlobalData.Instance.RaidInfo.CurrentRaid;
		// UI_TEXT_REWARD_TITLE is a format string whose {0} receives the boss raid label.
		script.SetTitle(string.Format(DataString.Get("UI_TEXT_REWARD_TITLE"), DataString.Get("UI_TEXT_BOSS_RAID")));
		script.SetData(raid_info.boss_info_no, raid_info.boss_level);
	}

	/// <summary>
	/// Win, Failed and Prepair all count as not playing in SetBattleState.
	/// </summary>
	public enum EState
	{
		Win,
		Failed,
		Playing,
		Prepair,
	}
}
