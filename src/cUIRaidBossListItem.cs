/*
 * Renders one raid boss row for one of three data kinds: guild boss, other boss or reserved boss.
 * SetData stores the data and passes it to the setter for that kind, which fills the name,
 * background, status-dependent visibility and level-limit label. Update then runs each frame on
 * the stored type: it counts down the guild summon cooldown or the reserved boss start time. Until
 * SetData is called mData is null, no type test matches, and Update does nothing. The join handler
 * checks the lord level range, writes a cRaidBossInfo to GlobalData.RaidInfo.CurrentRaid and loads
 * a lobby scene; the summon handler does the same and opens the summon popup.
 */
using UnityEngine;

public class cUIRaidBossListItem : cUIScrollListBase
{
	public GameObject GuildBossUIBase;
	public GameObject OtherBossUIBase;
	
	public UILabel Name;
	public UILabel NeedLevel;
	public UISprite BG;

	public GameObject JoinObj;
	public GameObject ShowResultObj;
	public GameObject SummonObj;

	public GameObject SummonRemainObj;
	public UILabel Summon_RemainTime;

	public UISlider Boss_HP;
	public UILabel HP_Text;

	public GameObject NeedLevelParent;
	
	public GameObject InActive;

	public GameObject EventBoss;
	public GameObject HellBoss;

	public GameObject LimitLevelParent;
	public UILabel LimitLevel;

	public GameObject StartRemainParent;
	public UILabel StartRemainTime;

	public GameObject StandBy;

	/// <summary>
	/// Its runtime type decides both the rendering path and the per-frame update path.
	/// </summary>
	private cRaidBossListBase mData;

	private bool mIsMaster;
	private bool mIsElder;

	/// <summary>
	/// Unix time taken when the guild data was set; GetRemainTime subtracts the time elapsed since
	/// then from mUpdateTime.
	/// </summary>
	private int mCurrentTime;
	private int mUpdateTime;
	/// <summary>
	/// Unix time before which the reserved boss row will not fire the prepare callback again; it
	/// starts at 0.
	/// </summary>
	private int mTermSeconds;

	/// <summary>
	/// Last countdown value written to the label, so the text changes only when the whole second
	/// changes.
	/// </summary>
	private int mLastTime;

	public delegate void SelectDelegate(cGuildRaidBossListAllInfo info);
	public SelectDelegate SelectCallback;

	public delegate void RaidBossListItemDelegate();
	/// <summary>
	/// Called at most once per assignment, because UpdateByReservedBoss clears it after invoking
	/// it.
	/// </summary>
	public RaidBossListItemDelegate OnPrepareCallback;

	public void SetData(cRaidBossListBase data)
	{
		// Stored before the type dispatch because the UpdateUI methods read mData rather than
		// their argument.
		mData = data;

		if(data is cGuildRaidBossListAllInfo)
		{
			SetDataByGuildBoss(data as cGuildRaidBossListAllInfo);
		}
		else if(data is cOtherRaidBossListAllInfo)
		{
			SetDataByOtherBoss(data as cOtherRaidBossListAllInfo);
		}
		else if(data is cReservedOtherBossListAllInfo)
		{
			SetDataByReservedBoss(data as cReservedOtherBossListAllInfo);
		}
	}

	public void SetDataByOtherBoss(cOtherRaidBossListAllInfo data)
	{
		DataFormHero heroInfo = GameData.Instance.mHugeBoss.GetHero(data.boss_info_no);

		Name.text = LocalDefine.GetConcatString(new object[] {"Lv", data.boss_level, " ", heroInfo.mRealName});

		//이벤트, 지옥은 길드전 배경 보여주도록한다.
		if(data.boss_appear_zone == 0 || data.boss_appear_zone == 3)	//이벤트 or 지옥
		{
			BG.spriteName = LocalDefine.GetConcatString(new object[] {"cs_guild_raid_", heroInfo.avaid});
		}
		else
		{
			BG.spriteName = heroInfo.face;
		}

		UpdateUIByOtherBoss(data.status);

		SetLimitLevel(data);
	}

	public void SetDataByGuildBoss(cGuildRaidBossListAllInfo data)
	{
		DataFormHero heroInfo = GameData.Instance.mHugeBoss.GetHero(data.boss_info_no);

		Name.text = LocalDefine.GetConcatString(new object[] {"Lv", data.boss_level, " ", heroInfo.mRealName});
		NeedLevel.text = DataString.Get("UI_GUILD_RAID_BOSS_NEED_LEVEL", new object[] {"<>LEVEL<>", data.need_guild_level});

		DataFormGuildInfo member_count_data = GameData.Instance.mGuildInfo.Get(data.need_guild_level);

		BG.spriteName = LocalDefine.GetConcatString(new object[] {"cs_guild_raid_", heroInfo.avaid});

		// The role flags must be set before UpdateUIByGuildBoss, whose status 0 branch reads them.
		mIsMaster = GlobalData.Instance.GuildDataInfo.MyGuildInfo.GetGrade() == EGuildGrade.Master;
		mIsElder = GlobalData.Instance.GuildDataInfo.MyGuildInfo.GetGrade() == EGuildGrade.Elder;

		UpdateUIByGuildBoss(data.status);

		// This baseline is taken after the UI is drawn, so the countdown starts from the moment
		// SetData ran.
		mCurrentTime = GameInfo.Instance.GetCurrentUnixTime();
		mUpdateTime = data.left_callable_sec;

		SetLimitLevel(data);
	}

	public void SetDataByReservedBoss(cReservedOtherBossListAllInfo data)
	{
		DataFormHero heroInfo = GameData.Instance.mHugeBoss.GetHero(data.boss_info_no);

		Name.text = LocalDefine.GetConcatString(new object[] {"Lv", data.boss_level, " ", heroInfo.mRealName});

		BG.spriteName = LocalDefine.GetConcatString(new object[] {"cs_guild_raid_", heroInfo.avaid});

		UpdateUIByReservedBoss(data.status);

		SetLimitLevel(data);
	}

	/// <summary>
	/// Builds the label from the lord level range: start 10 and end 20 gives a "Lv10 ~ 20" range;
	/// start 10 with end 0 gives a "Lv10 or more" form; start 0 with end 20 gives a "Lv20 or below"
	/// form; when both are 0 the label is hidden.
	/// </summary>
	void SetLimitLevel(cRaidBossListBase data)
	{
		if (data.start_level > 0)
		{
			LimitLevelParent.SetActive(true);

			if (data.end_level > 0)
			{
				LimitLevel.text = LocalDefine.GetConcatString(new object[] {"Lv", data.start_level, " ~ ", data.end_level, DataString.Get("UI_TEXT_JOIN")});
			}
			else
			{
				LimitLevel.text = LocalDefine.GetConcatString(new object[] {"Lv", data.start_level, " ", DataString.Get("UI_TEXT_MORE_JOIN")});	
			}
		}
		else
		{
			if (data.end_level > 0)
			{
				LimitLevelParent.SetActive(true);

				LimitLevel.text = LocalDefine.GetConcatString(new object[] {"Lv", data.end_level, " ", DataString.Get("UI_TEXT_BELOW_JOIN")});
			}
			else
			{
				LimitLevelParent.SetActive(false);
			}
		}
	}

	void Update()
	{
		if(mData is cGuildRaidBossListAllInfo)
		{
			UpdateByGuildBoss();
		}
		else if(mData is cOtherRaidBossListAllInfo)
		{
			UpdateByOtherBoss();
		}
		else if(mData is cReservedOtherBossListAllInfo)
		{
			UpdateByReservedBoss();
		}
	}

	void UpdateByGuildBoss()
	{
		cGuildRaidBossListAllInfo data = mData as cGuildRaidBossListAllInfo;

		// The countdown stops once left_callable_sec reaches 0, which
		// UpdateGuildBossSummonRemainTime sets when the timer expires.
		if(data.left_callable_sec != 0)
		{
			UpdateGuildBossSummonRemainTime();
		}
	}

	void UpdateByOtherBoss()
	{
	}

	void UpdateByReservedBoss()
	{
		// Seconds until the start, negative once started; prepare_term is the same kind of
		// distance to the throttle time in mTermSeconds.
		int current_term = mData.start_dt - cTime.Now_Unix;
		int prepare_term = mTermSeconds - cTime.Now_Unix;

		//시작이 남아있다면
		if(current_term > 0)
		{
			StartRemainTime.gameObject.SetActive(true);
			StandBy.SetActive(false);

			StartRemainTime.text = LocalDefine.GetConcatString(new object[] {Util.GetRemainTime(current_term), " ", DataString.Get("UI_TEXT_REMAIN_WORD")}); 
		}
		else if(current_term <= 0)	//시작했다면 재화도 버튼으로 바뀐다
		{
			StartRemainTime.gameObject.SetActive(false);
			StandBy.SetActive(true);

			//시간이 지났고 새로운 시작시간이 현재 시간보다 크다면(i.e. 서버에서 업데이트가 안되있다면)
			if(current_term < - 120 && prepare_term <= 0)
			{
				mTermSeconds = cTime.Now_Unix + 60;

				//응답온 상태니까, 그 상태를 그린다
				if(OnPrepareCallback != null)
				{
					OnPrepareCallback();
					OnPrepareCallback = null;
				}
			}
		}
	}

	/// <summary>
	/// Status 0 shows the start countdown, 1 shows HP with the join button, and 7, 9 or 17 show HP
	/// with the result button; any other status leaves visibility as it was.
	/// </summary>
	void UpdateUIByOtherBoss(int _status)
	{
		cOtherRaidBossListAllInfo data = mData as cOtherRaidBossListAllInfo;

		GuildBossUIBase.SetActive(false);
		OtherBossUIBase.SetActive(true);

		EventBoss.SetActive(data.boss_appear_zone == 0);
		HellBoss.SetActive(data.boss_appear_zone == 3);

		switch(_status)
		{
			case 0:
				Boss_HP.gameObject.SetActive(false);
				JoinObj.SetActive(false);
				ShowResultObj.SetActive(false);

				StartRemainParent.SetActive(true);
			break;
		case 1:
				Boss_HP.gameObject.SetActive(true);
				// The slider value comes from GetBossHpPer, and the text shows the current and max
				// HP as "current/max".
				Boss_HP.value = cRaidBossListBase.GetBossHpPer(data.boss_current_hp, data.boss_max_hp);
				HP_Text.text = LocalDefine.GetConcatString(new object[] {data.boss_current_hp, "/", data.boss_max_hp});

				JoinObj.SetActive(true);
				ShowResultObj.SetActive(false);

				StartRemainParent.SetActive(false);
			break;
		case 7:
		case 9:
		case 17:
				Boss_HP.gameObject.SetActive(true);
				Boss_HP.value = cRaidBossListBase.GetBossHpPer(data.boss_current_hp, data.boss_max_hp);
				HP_Text.text = LocalDefine.GetConcatString(new object[] {data.boss_current_hp, "/", data.boss_max_hp});

				JoinObj.SetActive(false);
				ShowResultObj.SetActive(true);

				StartRemainParent.SetActive(false);
			break;
		}
	}

	void UpdateUIByReservedBoss(int _status)
	{
		cReservedOtherBossListAllInfo data = mData as cReservedOtherBossListAllInfo;

		GuildBossUIBase.SetActive(false);
		OtherBossUIBase.SetActive(true);

		EventBoss.SetActive(data.boss_appear_zone == 0);
		HellBoss.SetActive(data.boss_appear_zone == 3);

		switch(_status)
		{
			case 0:
				Boss_HP.gameObject.SetActive(false);
				JoinObj.SetActive(false);
				ShowResultObj.SetActive(false);

				StartRemainParent.SetActive(true);

				// In status 0 the HP bar is hidden and then shown again in the same case, so it
				// ends visible with the HP values filled in.
				Boss_HP.gameObject.SetActive(true);
				Boss_HP.value = cRaidBossListBase.GetBossHpPer(data.boss_current_hp, data.boss_max_hp);
				HP_Text.text = LocalDefine.GetConcatString(new object[] {data.boss_current_hp, "/", data.boss_max_hp});

			break;
		case 1:
				Boss_HP.gameObject.SetActive(true);
				Boss_HP.value = cRaidBossListBase.GetBossHpPer(data.boss_current_hp, data.boss_max_hp);
				HP_Text.text = LocalDefine.GetConcatString(new object[] {data.boss_current_hp, "/", data.boss_max_hp});

				JoinObj.SetActive(true);
				ShowResultObj.SetActive(false);

				StartRemainParent.SetActive(false);
			break;
		case 7:
		case 9:
		case 17:
				Boss_HP.gameObject.SetActive(true);
				Boss_HP.value = cRaidBossListBase.GetBossHpPer(data.boss_current_hp, data.boss_max_hp);
				HP_Text.text = LocalDefine.GetConcatString(new object[] {data.boss_current_hp, "/", data.boss_max_hp});

				JoinObj.SetActive(false);
				ShowResultObj.SetActive(true);

				StartRemainParent.SetActive(false);
			break;
		}
	}

	void UpdateUIByGuildBoss(int _status)
	{
		cGuildRaidBossListAllInfo data = mData as cGuildRaidBossListAllInfo;

		GuildBossUIBase.SetActive(true);
		OtherBossUIBase.SetActive(false);

		switch(_status)
		{
		case 0:
			// Only a master or elder can get the cooldown or summon states; any other grade always
			// sees the inactive row with the guild level requirement.
			if(mIsMaster || mIsElder)
			{
				if(data.left_callable_sec != 0)
				{
					Boss_HP.gameObject.SetActive(false);
					JoinObj.SetActive(false);
					ShowResultObj.SetActive(false);
					SummonObj.SetActive(false);
					SummonRemainObj.SetActive(true);
					
					// Raw seconds at first; the next frame's countdown replaces this with the
					// mm:ss form.
					Summon_RemainTime.text = data.left_callable_sec.ToString();
					
					InActive.SetActive(true);
					NeedLevelParent.SetActive(false);
				}
				else
				{
					// Below the required guild level, the summon button stays hidden and the level
					// requirement is shown instead.
					if(GlobalData.Instance.GuildDataInfo.MyGuildInfo.level >= data.need_guild_level)
					{
						Boss_HP.gameObject.SetActive(false);
						JoinObj.SetActive(false);
						ShowResultObj.SetActive(false);
						SummonObj.SetActive(true);
						SummonRemainObj.SetActive(false);
						
						InActive.SetActive(false);
						NeedLevelParent.SetActive(false);
					}
					else
					{
						Boss_HP.gameObject.SetActive(false);
						JoinObj.SetActive(false);
						ShowResultObj.SetActive(false);
						SummonObj.SetActive(false);
						SummonRemainObj.SetActive(false);
						
						InActive.SetActive(true);
						NeedLevelParent.SetActive(true);
					}
				}
			}
			else
			{
				Boss_HP.gameObject.SetActive(false);
				JoinObj.SetActive(false);
				ShowResultObj.SetActive(false);
				SummonObj.SetActive(false);
				SummonRemainObj.SetActive(false);
				
				InActive.SetActive(true);
				NeedLevelParent.SetActive(true);
			}
			break;
		case 1:
			Boss_HP.gameObject.SetActive(true);
			Boss_HP.value = cRaidBossListBase.GetBossHpPer(mData.boss_current_hp, mData.boss_max_hp);
			HP_Text.text = mData.boss_current_hp + "/" + mData.boss_max_hp;

			JoinObj.SetActive(true);
			ShowResultObj.SetActive(false);
			SummonObj.SetActive(false);
			SummonRemainObj.SetActive(false);
			
			InActive.SetActive(false);
			NeedLevelParent.SetActive(false);
			break;
		}
	}
	
	void UpdateGuildBossSummonRemainTime()
	{
		cGuildRaidBossListAllInfo data = mData as cGuildRaidBossListAllInfo;
		
		// Example: mUpdateTime 125 and 5 seconds elapsed give 120, so nMin 2 and nSec 0 show
		// "02:00".
		int allTime = GetRemainTime();
		
		int nMin = allTime / 60;
		int nSec = allTime % 60;
		
		if(mLastTime != allTime)
		{
			mLastTime = allTime;
			Summon_RemainTime.text = nMin.ToString("00") + ":" + nSec.ToString("00");
		}
		
		if (allTime == 0)
		{
			// Clearing the field on the shared data object stops UpdateByGuildBoss from ticking,
			// and redrawing the status lets the summon button or the level requirement appear.
			data.left_callable_sec = 0;
			UpdateUIByGuildBoss(mData.status);
		}
	}
	
	int GetRemainTime()
	{
		// Clamped at 0, so the label never shows a negative time even when Update runs late.
		return Mathf.Max(0, mUpdateTime - (GameInfo.Instance.GetCurrentUnixTime() - mCurrentTime));
	}

	void doJoinRaid()
	{
		// The level range is checked before the data type, so a row outside the range only shows
		// the notice.
		if(IsPossibleJoin() == false)
		{
			Popup.Show(	DataString.Get("UI_TITLE_NOTICE"),
			                DataString.Get("UI_LABEL_CONDITION_LIMIT_DESC"));
			return;
		}

		// Reserved boss data matches neither branch, so it passes the level check and then does
		// nothing.
		if(mData is cGuildRaidBossListAllInfo)
		{
			JoinGuildRaid();
		}
		else if(mData is cOtherRaidBossListAllInfo)
		{
			JoinOtherRaid();
		}
	}

	bool IsPossibleJoin()
	{
		int lordLevel = GlobalData.Instance.UserInfo.LordInfo.Level;

		if(lordLevel < mData.start_level)	return false;

		// end_level 0 or less means there is no upper limit; start_level 0 or less always passes
		// the lower check.
		if(mData.end_level > 0 && lordLevel > mData.end_level)	return false;

		return true;
	}

	void JoinOtherRaid()
	{
		cOtherRaidBossListAllInfo data = mData as cOtherRaidBossListAllInfo;

		cRaidBossInfo raidBossInfo = new cRaidBossInfo();
		// An other raid passes only the sequence number, while a guild raid also passes the boss
		// number and required guild points.
		raidBossInfo.raid_boss_seq = data.raid_boss_seq;

		GlobalData.Instance.RaidInfo.CurrentRaid = raidBossInfo;

		SceneChanger.LoadLevel("GlobalRaidTeamLobby");
	}

	void JoinGuildRaid()
	{
		cGuildRaidBossListAllInfo data = mData as cGuildRaidBossListAllInfo;

		cRaidBossInfo raidBossInfo = new cRaidBossInfo();
		raidBossInfo.raid_boss_seq = data.raid_boss_seq;
		raidBossInfo.boss_info_no = data.boss_info_no;
		raidBossInfo.need_point = data.need_guild_point;

		GlobalData.Instance.RaidInfo.CurrentRaid = raidBossInfo;

		SceneChanger.LoadLevel("GuildRaidTeamLobby");
	}

	void doSummonGuildRaid()
	{
		cGuildRaidBossListAllInfo data = mData as cGuildRaidBossListAllInfo;

		cRaidBossInfo raidBossInfo = new cRaidBossInfo();
		raidBossInfo.raid_boss_seq = data.raid_boss_seq;
		raidBossInfo.boss_info_no = data.boss_info_no;
		raidBossInfo.need_point = data.need_guild_point;

		// CurrentRaid is set before the summon popup opens, and the popup gets the same row data
		// through SetData.
		GlobalData.Instance.RaidInfo.CurrentRaid = raidBossInfo;

		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Raid_Summons");
		GameObject t_popup = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, prefab );
		cUIGlobalRaidSummon popup = t_popup.GetComponent<cUIGlobalRaidSummon>();
		popup.SetData(data);
	}

	public void OnSelectButton()
	{
	}
}
