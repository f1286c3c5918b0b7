/*
 * Shows a plunder-target popup in one of two modes chosen by BuildUI: a normal mode that describes
 * another player's lands, heroes, buffs and expected resource gains, and an event mode that
 * describes an event land. The mode is stored in cNewLandManager.Instance.m_bEventPlunder, and
 * FixedUpdate, IsExceedStorage, StartPlunder and RequestBattleInfo read it back. Pressing plunder
 * runs OnPlunder, an optional storage warning, StartPlunder, then LoadStartEvent or LoadStartMenu
 * with a possible star prompt, then CreateSimulateData and RequestBattleInfo, which loads the
 * battle scene when the server reports success. The flags m_plunderBtn, m_anotherBtn and
 * m_bStartBattle keep a plunder and a re-search from running together. OnAnotherUserFind replaces
 * this popup with a newly built one after a delayed server search.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

public class cUIPlunderTargetInfo : PopupBase
{
	/// <summary>
	/// Bounds of the random delay that OnAnotherUserFind waits before querying a new target; the
	/// time already spent since Start is subtracted from it.
	/// </summary>
	private const float m_TargetMin = 2.0f;
	private const float m_TargetMax = 2.5f;

	public GameObject TopAddInfo;

	public UITexture UserPic;
	public UILabel UserLevel;
	public UILabel UserName;
	public UITexture UserGuildIcon;
	public UILabel UserGuildName;
	public UILabel HaveLandCnt;
	public GameObject HaveSoldier;

	/// <summary>
	/// One slot per owned land; SetLandInfo hides slots past the target's land count, and
	/// BuildEvent hides them all.
	/// </summary>
	public cUIPlunderLandInfo[] LandInfo;
	/// <summary>
	/// Slot 0 shows the leader's battle type; the other heroes fill slots from 1 upward in list
	/// order.
	/// </summary>
	public UISprite[] HeroAttributes;
	public UILabel[] TargetTalents;

	public cUILandHeroInfo PostingHero;
	public cUILandHeroInfo Mercenary;
	/// <summary>
	/// Index 0 holds the averaged attack value and index 1 the average defence, both computed in
	/// SetLandInfo.
	/// </summary>
	public UILabel[] AverageInfo;	
	public UILabel HomeLandLevel;

	public cUILandBuffInfo[]	Buff;
	/// <summary>
	/// Four entries, one per resource type, each showing the player's current amount and the "+"
	/// gain from this plunder.
	/// </summary>
	public cUIPlunderResourceInfo[] GetResourceCount;
	public UILabel				RemainTime;
	public UILabel				ChargeLabel;
	public UILabel StartRemainLabel;
	public UILabel StartCostLabel;
	public UILabel PlunderCostLabel;
	/// <summary>
	/// Three selection markers matching the AtkUp, DefUp and HpUp buffs toggled by OnSelectItem1 to
	/// OnSelectItem3; at most one is active.
	/// </summary>
	public GameObject[] ItemSelect;
	public UILabel TitleLabel;

	public cUIEventPlunderInfo UIEventPlunderInfo;

	// Event인지 구분하여 오브젝트 on / off
	public GameObject EventObject;
	public GameObject NormalObject;
	public GameObject CastleObject;

	/// <summary>
	/// 별 사용 여부.
	/// </summary>
	bool m_bUseStar = false;
	/// <summary>
	/// 약탈시작 여부.
	/// </summary>
	bool m_bStartBattle = false;

	/// <summary>
	/// 현재 다시 찾기 버튼으로 시간을 잰다. 
	/// 서버 다녀온 찎에 확인한 시간으로 측정하므로 네트워크 딜레이가 크면 문제가 생긴다.
	/// </summary>
	int m_CurrentTime = 0;
	/// <summary>
	/// 약탈 버튼을 눌렀는지 체크하는 플래그.
	/// </summary>
	bool m_plunderBtn = false;
	/// <summary>
	/// 다시찾기 버튼을 눌렀는지 체크하는 플래그.
	/// </summary>
	bool m_anotherBtn = false;

	public override void Start()
	{
		// Start time used by OnAnotherUserFind to shorten its search delay by the time the popup
		// has already been open.
		m_CurrentTime = cTime.Now_Unix;
		base.Start ();

		// The screen stays locked until LocalDefine.WaitFrameDrop runs its callback, which unlocks
		// it and then calls CreateFinished.
		ScreenLock.Instance.LockWithoutImg();
        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });

        // Resets the buff choice so every new popup opens with no buff selected; BuildUI hides the
        // matching markers to agree with this.
        GlobalData.Instance.NewLandShopInfo.Type = tNewLandShopInfo.EType.None;	
	}

	public void BuildUI(bool isEventPlunder)
	{
		// Sets the shared mode flag before anything else because the per-frame update and the
		// plunder path read it later.
		cNewLandManager.Instance.m_bEventPlunder = isEventPlunder;
		Util.makeTopAdd(TopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
		for (int i = 0; i < ItemSelect.Length; ++i)
		{
			ItemSelect[i].SetActive(false);
		}

		if(cNewLandManager.Instance.m_bEventPlunder)
		{
			BuildEvent();
		}
		else
		{
			BuildNormal();
		}        
	}

	/// <summary>
	/// Fills the popup for a player target. Every target-dependent step is skipped when
	/// PlunderTargetInfo is null, but the timers are refreshed either way.
	/// </summary>
	private void BuildNormal()
	{
		EventObject.SetActive(false);
		NormalObject.SetActive(true);
		CastleObject.SetActive(true);
		cNewLandPlunderInfo plunderTargetInfo = cNewLandManager.Instance.PlunderTargetInfo;
		if(plunderTargetInfo != null)
		{
			HomeLandLevel.text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_HOMELAND"), " Lv", plunderTargetInfo.m_homeLandInfo.home_land_level);
		}

		if(cNewLandManager.Instance.DataInfo != null)
		{
			PlunderCostLabel.text = cNewLandManager.Instance.DataInfo.search_cost_for_plunder_by_gold.ToString();
			StartCostLabel.text = cNewLandManager.Instance.DataInfo.plunder_cost_charge.ToString();
		}

		TitleLabel.text = DataString.Get("UI_LABEL_PLUNDER_NORMAL_TITLE");
		if(plunderTargetInfo != null)
		{
			SetUserInfo(plunderTargetInfo.m_targetInfo);

			SetLandInfo(plunderTargetInfo);

			SetTargetHomeLandInfo(plunderTargetInfo.m_homeLandInfo);
		}
		

		// Runs both timers once so the labels are correct before the first FixedUpdate.
		UpdateSelectRemainTime();
		UpdateChargeTime();
	}

	private void BuildEvent()
	{
		EventObject.SetActive(true);
		NormalObject.SetActive(false);
		CastleObject.SetActive(false);
		// The charge timer only applies to normal plunders, so it is hidden in event mode, and
		// FixedUpdate never updates it here.
		ChargeLabel.gameObject.SetActive(false);

		for (int i = 0; i < LandInfo.Length; ++i)
		{
			LandInfo[i].LandOjbect.SetActive(false);
		}
		
		int cost = cNewLandManager.Instance.EventPlunderInfo.GetCostStar();
		// A free event attempt hides the whole star-cost group, which is the parent of the label.
		if (cost == 0)
		{
			StartCostLabel.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			StartCostLabel.text = cost.ToString();
		}
		TitleLabel.text = DataString.Get("UI_LABEL_PLUNDER_EVENT_TITLE");
		StartRemainLabel.text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_PLUNDER_READY"), cNewLandManager.Instance.EventPlunderInfo.TryCount, "/", cNewLandManager.Instance.EventPlunderInfo.m_maxCount);

		cEventLandInfo eventLandInfo = cNewLandManager.Instance.EventPlunderInfo.GetCurrentEventInfo();
		DataFormEventHomeLandInfo eventInfo = cNewLandManager.Instance.EventPlunderInfo.GetCurrentEventDataInfo();
		string landResource;
		// Event type 1 builds the sprite name from land_type; for example land_type 3 gives
		// "img_event_land_0" plus "2", that is "img_event_land_02". Other event types use the
		// fixed switch below.
		if(cNewLandManager.Instance.EventPlunderInfo.m_nEventTypeIndex == 1)
		{
			landResource = LocalDefine.GetConcatString("img_event_land_0", (eventInfo.land_type - 1).ToString());
		}
		else
		{
			switch(eventInfo.land_type)
			{
				case 1: landResource = "img_event_land_04"; break;
				case 2: landResource = "img_event_land_03"; break;
				default: landResource = "img_event_land_01"; break;
			}
		}
		LocalDefine.ChangeSprite(UIEventPlunderInfo.EventCastle, landResource);

		var myInfo = cNewLandManager.Instance.NewLandMyInfo;
		// Indices 0 to 3 map to resource enum values 1 to 4, the same order used for the "+" lines
		// below.
		for (int i = 0; i < 4; ++i)
		{
			GetResourceCount[i].CurrentResource.text = myInfo.GetAllStorageAmount((NewLandDefine.LandResourceType)(i + 1)).ToString();
		}

		GetResourceCount[0].PlunderResource.text = "+" + eventLandInfo.mat_water_value;
		GetResourceCount[1].PlunderResource.text = "+" + eventLandInfo.mat_fire_value;
		GetResourceCount[2].PlunderResource.text = "+" + eventLandInfo.mat_wood_value;
		GetResourceCount[3].PlunderResource.text = "+" + eventLandInfo.mat_dark_value;

		UIEventPlunderInfo.Icon.mainTexture = Util.getFaceTex(eventInfo.icon);
		UIEventPlunderInfo.Description.text = eventInfo.description;			
		if(cNewLandManager.Instance.EventPlunderInfo.m_nEventTypeIndex == 1)
		{
			UIEventPlunderInfo.MatchInfo1.SetActive(true);
			UIEventPlunderInfo.MatchInfo2.SetActive(false);
			UIEventPlunderInfo.Title1.text = eventInfo.land_name;
		}
		else
		{
			UIEventPlunderInfo.MatchInfo1.SetActive(false);
			UIEventPlunderInfo.MatchInfo2.SetActive(true);
			UIEventPlunderInfo.Title2.text = eventInfo.land_name;
		}
		
		// Enemies are placed by their own slot_no and not by list position; null entries and slots
		// outside HeroInfo are skipped.
		for (int i = 0; i < eventLandInfo.listEnemy.Count; ++i)
		{
			if(eventLandInfo.listEnemy[i] == null)
				continue;

			int index = eventLandInfo.listEnemy[i].slot_no;
			if(index < 0 || index >= UIEventPlunderInfo.HeroInfo.Length)
				continue;

			UIEventPlunderInfo.HeroInfo[index].SetHero(eventLandInfo.listEnemy[i].hero_info_no
														   , eventLandInfo.listEnemy[i].hero_level
														   , eventLandInfo.listEnemy[i].hero_strengthen
														   , eventLandInfo.listEnemy[i].is_leader == 1
														   , false
														   , eventLandInfo.listEnemy[i].costume_info_no);
		}

		// Shows the first land_type level markers; for example land_type 2 activates indices 0 and
		// 1 and hides the rest.
		for (int i = 0; i < UIEventPlunderInfo.LevelObject.Length; ++i)
		{
			if (i < eventLandInfo.land_type)
			{
				UIEventPlunderInfo.LevelObject[i].SetActive(true);
			}
			else
			{
				UIEventPlunderInfo.LevelObject[i].SetActive(false);
			}
		}
	}

	void OnDisable()
	{
		// Ends a pending cloud transition if the popup is disabled while the cloud is still
		// showing.
		if (cNewLandManager.Instance.m_uiPlunderLobby.mCloudLoading == true)
		{
			cNewLandManager.Instance.m_uiPlunderLobby.CloudOut(0.0f);
		}
	}	

	void FixedUpdate()
	{	
		// Event mode has no countdowns, so both timers are refreshed on every fixed step only in
		// normal mode.
		if(cNewLandManager.Instance.m_bEventPlunder)
		{
			return;
		}
		UpdateSelectRemainTime();
		UpdateChargeTime();	
	}	

    /// <summary>
    /// Last plunder count written to StartRemainLabel; -1 cannot match a real count, so the first
    /// UpdateChargeTime call always writes the label.
    /// </summary>
    int m_BuildPlunderCnt = -1;

	private void UpdateChargeTime()
	{
        // The label is rebuilt only when the remaining count changes, not on every fixed step.
        if (m_BuildPlunderCnt != cNewLandManager.Instance.remain_land_plunder_cnt)
        {
            m_BuildPlunderCnt = cNewLandManager.Instance.remain_land_plunder_cnt;
            StartRemainLabel.text = LocalDefine.GetConcatString(DataString.Get ("UI_LABEL_PLUNDER_READY"),
                cNewLandManager.Instance.remain_land_plunder_cnt ,"/" ,cNewLandManager.Instance.max_plunder_cnt );           

            // A nonzero count means the next plunder is free, so the star-cost group is hidden;
            // this branch never shows it again.
            if (cNewLandManager.Instance.remain_land_plunder_cnt != 0)
            {
                StartCostLabel.transform.parent.gameObject.SetActive(false);
            }
        }      

		// While the count is below the maximum, the recharge countdown is the wait length in
		// minutes times 60 minus the elapsed seconds; for example 30 minutes with 600 seconds
		// elapsed shows 1200 seconds.
		if(cNewLandManager.Instance.remain_land_plunder_cnt != cNewLandManager.Instance.DataInfo.land_plunder_max_cnt)
		{
			int remainSec = cNewLandManager.Instance.NewLandMyInfo.plunder_Max_Wait_Minutes * 60 
											- cNewLandManager.Instance.NewLandMyInfo.plunder_Current_Sec;
			ChargeLabel.text = UIUtil.GetTimeStringHHMMSS(remainSec);
		}
		else if(ChargeLabel.gameObject.activeSelf)
		{
			ChargeLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the time left to act on this target and closes the popup through doBack once that time
	/// reaches zero or less.
	/// </summary>
	private void UpdateSelectRemainTime()
	{
		int remainSec = cNewLandManager.Instance.DataInfo.priority_remain_time_sec;
		RemainTime.text = UIUtil.GetTimeStringMMSS(remainSec);
		
		if(remainSec <= 0)
			doBack();		
	}

	private void SetTargetHomeLandInfo(cHomeLandBaseInfo homeLandInfo)
	{
		var plunderTargetInfo = cNewLandManager.Instance.PlunderTargetInfo;
		// The three buff rows show the target home land's attack, defence and HP upgrade levels.
		Buff[0].SetData(cUILandBuffInfo.EType.Attack, homeLandInfo.attack_plus_level, 0);
		Buff[1].SetData(cUILandBuffInfo.EType.Defence, homeLandInfo.defense_plus_level, 0);
		Buff[2].SetData(cUILandBuffInfo.EType.HP, homeLandInfo.hp_plus_level, 0);

		var myInfo = cNewLandManager.Instance.NewLandMyInfo;
		for (int i = 0; i < 4; ++i)
		{
			GetResourceCount[i].CurrentResource.text = myInfo.GetAllStorageAmount((NewLandDefine.LandResourceType)(i + 1)).ToString();
		}

		// Each gain is NewLandDefine.GetPlunderGetValue applied to the target's stored amount of
		// that resource, the same value IsExceedStorage adds to the player's stock.
		GetResourceCount[0].PlunderResource.text = "+" + NewLandDefine.GetPlunderGetValue(plunderTargetInfo.GetAllStorageAmount(NewLandDefine.LandResourceType.water));
		GetResourceCount[1].PlunderResource.text = "+" + NewLandDefine.GetPlunderGetValue(plunderTargetInfo.GetAllStorageAmount(NewLandDefine.LandResourceType.fire));
		GetResourceCount[2].PlunderResource.text = "+" + NewLandDefine.GetPlunderGetValue(plunderTargetInfo.GetAllStorageAmount(NewLandDefine.LandResourceType.wood));
		// Index 3 reads the none resource type, which is the type the event path pairs with
		// mat_dark_value.
		GetResourceCount[3].PlunderResource.text = "+" + NewLandDefine.GetPlunderGetValue(plunderTargetInfo.GetAllStorageAmount(NewLandDefine.LandResourceType.none));
	}

	private void SetUserInfo(cNewLandTargetBaseInfo targetInfo)
	{
		UserLevel.text = LocalDefine.GetConcatString("Lv",targetInfo.target_user_level);
		UserName.text = targetInfo.target_user_nickname;
	}

    /// <summary>
    /// Adds up the "count" fields of every talent entry whose table row has the given group name.
    /// Unknown talent ids are skipped and a null list gives 0; for example entries ("O", 3), ("O",
    /// 2) and ("D", 5) give 5 for "O".
    /// </summary>
    protected int GetEnemyTalentPoint( cNewLandPlunderInfo plunderLandInfo , string group_name )
    {
        if (plunderLandInfo.json_talent_list == null)
        {
            return 0;
        }
        else
        {
            int iCount = 0;
            for (int i = 0; i < plunderLandInfo.json_talent_list.Count; i++)
            {
                DataFormTalent talent = GameData.Instance.mTalent.Get((int)plunderLandInfo.json_talent_list[i]["talent_info_no"]);
                if (talent == null)
                    continue;

                if (talent.group_name == group_name)
                {
                    iCount += (int)plunderLandInfo.json_talent_list[i]["count"] ;
                }
            }
            return iCount;
        }
    }

	private void SetLandInfo(cNewLandPlunderInfo plunderLandInfo)
	{
		// Land slots past the target's land count are hidden; the others get the icon of the land
		// in the same position.
		HaveLandCnt.text = plunderLandInfo.m_listLandInfo.Count.ToString();
		for (int i = 0; i < LandInfo.Length; i++)
		{
			if (plunderLandInfo.m_listLandInfo.Count <= i)
			{
				LandInfo[i].LandOjbect.SetActive(false);
			}
			else
			{
				LandInfo[i].LandOjbect.SetActive(true);
				cNewLandManager.Instance.SetLandImageSprite(LandInfo[i].LandImage, plunderLandInfo.m_listLandInfo[i].land_icon);
			}
		}		

		List<tNewLandPostingHeroInfo> heroList = plunderLandInfo.m_listHeroInfo;
		int index = 1;
		for (int i = 0; i < HeroAttributes.Length; i++)
		{
			HeroAttributes[i].gameObject.SetActive(false);
		}		
		int str = 0;
		int itg = 0;
		int def = 0;
		for (int i = 0; i < heroList.Count; ++i)
		{
			DataFormHero data = GameData.Instance.mHeros.GetHero(heroList[i].hero_info_no);
			if(data == null)
				continue;
			// The leader is shown in PostingHero and attribute slot 0, and every other hero takes
			// the next attribute slot starting at 1.
			if (heroList[i].is_leader == 1)
			{
                PostingHero.SetHeroByPlunderEnemy(heroList[i].hero_info_no, heroList[i].hero_level, heroList[i].hero_strengthen, false, false, heroList[i].costume_info_no);
                HeroAttributes[0].gameObject.SetActive(true);				
				HeroAttributes[0].spriteName = cHeroInfo.getIconBattleType3((cBattleType.EBattleType)data.battleType);				
			}
			else
			{
				HeroAttributes[index].gameObject.SetActive(true);
				HeroAttributes[index].spriteName = cHeroInfo.getIconBattleType3((cBattleType.EBattleType)data.battleType);				
				index++;
			}

			str = str + heroList[i].heroInfoData.status.STR;
			itg = itg + heroList[i].heroInfoData.status.INT;
			def = def + heroList[i].heroInfoData.status.DEF;
		}

		// Attack weights STR 0.7 and INT 0.3 and magic the reverse, so their mean is (str + itg) /
		// 2. For example str 100, itg 60 and two heroes give atk 88 and mag 72, so the displayed
		// value is 160 × 0.5 / 2 = 40.
		float atk = (str * 0.7f) + (itg * 0.3f);
		float mag = (str * 0.3f) + (itg * 0.7f);
		if (heroList.Count > 0)
		{
			AverageInfo[0].text = ((int)(((atk + mag) * 0.5f) / heroList.Count)).ToString();
			// Integer division, so an average defence of 45.5 shows as 45; an empty hero list
			// shows zeros and avoids dividing by zero.
			AverageInfo[1].text = (def / heroList.Count).ToString();
		}
		else
		{
			AverageInfo[0].text = "0";
			AverageInfo[1].text = "0";
		}

        if (plunderLandInfo.json_talent_list != null)
        {
            // The three talent labels total the "O", "D" and "U" talent groups; they keep their
            // previous text when the target has no talent list.
            TargetTalents[0].text = GetEnemyTalentPoint( plunderLandInfo, "O").ToString();
            TargetTalents[1].text = GetEnemyTalentPoint(plunderLandInfo, "D").ToString();
            TargetTalents[2].text = GetEnemyTalentPoint(plunderLandInfo, "U").ToString();
        }

        var soldierInfo = plunderLandInfo.m_soliderInfo;
        // The soldier marker is shown only when the target has soldier data with hero info.
        if (soldierInfo == null || soldierInfo.hero_info == null)
        {
            HaveSoldier.SetActive(false);
            return;
        }
        HaveSoldier.SetActive(true);

	}

	/// <summary>
	/// 약탈 시작 버튼 눌렀을 때.
	/// </summary>
	private void OnPlunder()
	{
		// 약탈 버튼 체크.
		m_plunderBtn = true;
		// Ignored while a battle is starting or a re-search is in progress; the flag is cleared
		// again so a later press is accepted.
		if (m_bStartBattle == true
			|| m_anotherBtn == true
			)
		{
			m_plunderBtn = false;
			return;
		}

		// When the loot would push any resource past capacity, the player must confirm first;
		// cancelling releases the plunder flag.
		if (IsExceedStorage())
		{
			Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE")
			, DataString.Get("UI_TEXT_NEWLAND_PLUNDER_EXCEED_RESOURCE")
			, Popup.Type.YESNO);
			popup.clickOk = StartPlunder;
			popup.clickCancel = () =>
			{
				m_plunderBtn = false;
			};
		}
		else
		{
			StartPlunder();
		}
	}

	/// <summary>
	/// 보유 가능한 자원 최대치를 초과하지는 확인.
	/// </summary>
	/// <returns><c>true</c>, if exceed storage was ised, <c>false</c> otherwise.</returns>
	bool IsExceedStorage()
	{
		// Returns true as soon as any single resource would go over the home land's storage cap;
		// for example 900 held plus 200 looted against a cap of 1000 gives 1100, which exceeds it.
		bool bResult = false;
		var myHomeLandInfo = cNewLandManager.Instance.MyHomeLandInfo;
		var myInfo = cNewLandManager.Instance.NewLandMyInfo;
		bool bEventPlunder = cNewLandManager.Instance.m_bEventPlunder;

		if (bEventPlunder == true)
		{
			cEventLandInfo eventLandInfo = cNewLandManager.Instance.EventPlunderInfo.GetCurrentEventInfo();
			// The loop walks the enum values from water to none in order and casts each index back
			// to the resource type.
			for (int i = (int)NewLandDefine.LandResourceType.water; i <= (int)NewLandDefine.LandResourceType.none; ++i)
			{
				int nPlunderValue = 0;
				switch ((NewLandDefine.LandResourceType)i)
				{
					case NewLandDefine.LandResourceType.water:
						nPlunderValue = eventLandInfo.mat_water_value;
						break;
					case NewLandDefine.LandResourceType.fire:
						nPlunderValue = eventLandInfo.mat_fire_value;
						break;
					case NewLandDefine.LandResourceType.wood:
						nPlunderValue = eventLandInfo.mat_wood_value;
						break;
					case NewLandDefine.LandResourceType.none:
						nPlunderValue = eventLandInfo.mat_dark_value;
						break;
				}
				int nResource = myInfo.GetAllStorageAmount((NewLandDefine.LandResourceType)i) + nPlunderValue;

				if (nResource > myHomeLandInfo.GetMaxItemStorage())
				{
					bResult = true;
					break;
				}
			}
		}
		else
		{
			var plunderTargetInfo = cNewLandManager.Instance.PlunderTargetInfo;
			for (int i = (int)NewLandDefine.LandResourceType.water; i <= (int)NewLandDefine.LandResourceType.none; ++i)
			{
				int nResource = myInfo.GetAllStorageAmount((NewLandDefine.LandResourceType)i)
								+ NewLandDefine.GetPlunderGetValue(plunderTargetInfo.GetAllStorageAmount((NewLandDefine.LandResourceType)i));
								
				if (nResource > myHomeLandInfo.GetMaxItemStorage())
				{
					bResult = true;
					break;
				}
			}
		}

		return bResult;
	}

	/// <summary>
	/// 약탈 시작.
	/// </summary>
	private void StartPlunder()
	{
		// The event path has its own star prompt in LoadStartEvent; the normal path branches on
		// tutorial and guild membership first.
		if (cNewLandManager.Instance.m_bEventPlunder)
		{
			cNewLandManager.Instance.SetBattleType(cNewLandManager.EBattleType.Plunder);
			LoadStartEvent();
		}
		else
		{
			// 약탈 시작(적 정보 셋팅)
			if (cTutorialManager.Instance.IsTutorial())
			{
				m_bStartBattle = true;
				LocalDefine.BattleStartData = cNewLandManager.Instance.PlunderTargetInfo.BattleData;
				cBattleSimulateController simul = new cBattleSimulateController();
				cPlacementGroupManager.Instance.SetCurrentGroupForSocialGroup();
				cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getGroupInfo(1));
				simul.CreateBattleSimulateData(gameObject, cGlobalPlacement.Instance.GetLocationsHeroInfo(), () =>
				{
					SceneChanger.LoadLevelPPL("BattleNormal");
				}, true);
			}
			else
			{
				// A guild warning is shown only when the target has a non-empty guild name and the
				// player's own guild info exists with the same name.
				if (cNewLandManager.Instance.PlunderTargetInfo.m_targetInfo.target_guild_name != null
					&& cNewLandManager.Instance.PlunderTargetInfo.m_targetInfo.target_guild_name.Length > 0
					&& GlobalData.Instance.GuildDataInfo != null
					&& GlobalData.Instance.GuildDataInfo.MyGuildInfo != null
					&& GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_name == cNewLandManager.Instance.PlunderTargetInfo.m_targetInfo.target_guild_name
					)
				{

					// 길드가 같다는 내용의 팝업
					Popup pop = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_PLUNDER_TARGET_SAME_GUILD"), Popup.Type.YESNO);
					pop.clickCancel = delegate {
						m_plunderBtn = false;
						return;
					};
					pop.clickOk = delegate
					{
						// Stores the time of the plunder action in preferences before the battle
						// type is set and loading starts.
						cCustomPrefs.SetInt(PlayerPrefsString.GetPlunderActionTime(),cTime.Now_Unix, true);

						cNewLandManager.Instance.SetBattleType(cNewLandManager.EBattleType.Plunder);
						LoadStartMenu();
					};
				}
				else
				{
					cCustomPrefs.SetInt (PlayerPrefsString.GetPlunderActionTime (), cTime.Now_Unix, true);
					
					cNewLandManager.Instance.SetBattleType (cNewLandManager.EBattleType.Plunder);
					LoadStartMenu ();
				}
			}
		}
	}

	private void OnSelectItem1() 
	{
		// The gold check runs before the toggle, so with gold below NewLandDefine.BUFF_COST no
		// buff change is made.
		if (GlobalData.Instance.UserInfo.mGold < NewLandDefine.BUFF_COST)
		{
			Popup.Show(DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_GOLD"));
			return;
		}

		// Pressing the selected buff again clears the choice; otherwise this buff replaces any
		// other and only its marker stays on.
		if (GlobalData.Instance.NewLandShopInfo.Type == tNewLandShopInfo.EType.AtkUp)
		{
			GlobalData.Instance.NewLandShopInfo.Type = tNewLandShopInfo.EType.None;
			ItemSelect[0].SetActive(false);
			ItemSelect[1].SetActive(false);
			ItemSelect[2].SetActive(false);
		}
		else
		{
			GlobalData.Instance.NewLandShopInfo.Type = tNewLandShopInfo.EType.AtkUp;
			ItemSelect[0].SetActive(true);
			ItemSelect[1].SetActive(false);
			ItemSelect[2].SetActive(false);
		}		
	}

	private void OnSelectItem2() 
	{
		if (GlobalData.Instance.UserInfo.mGold < NewLandDefine.BUFF_COST)
		{
			Popup.Show(DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_GOLD"));
			return;
		}

		if (GlobalData.Instance.NewLandShopInfo.Type == tNewLandShopInfo.EType.DefUp)
		{
			GlobalData.Instance.NewLandShopInfo.Type = tNewLandShopInfo.EType.None;
			ItemSelect[0].SetActive(false);
			ItemSelect[1].SetActive(false);
			ItemSelect[2].SetActive(false);
		}
		else
		{
			GlobalData.Instance.NewLandShopInfo.Type = tNewLandShopInfo.EType.DefUp;
			ItemSelect[0].SetActive(false);
			ItemSelect[1].SetActive(true);
			ItemSelect[2].SetActive(false);
		}		
	}

	private void OnSelectItem3() 
	{
		if (GlobalData.Instance.UserInfo.mGold < NewLandDefine.BUFF_COST)
		{
			Popup.Show(DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_GOLD"));
			return;
		}

		if (GlobalData.Instance.NewLandShopInfo.Type == tNewLandShopInfo.EType.HpUp)
		{
			GlobalData.Instance.NewLandShopInfo.Type = tNewLandShopInfo.EType.None;
			ItemSelect[0].SetActive(false);
			ItemSelect[1].SetActive(false);
			ItemSelect[2].SetActive(false);
		}
		else
		{
			GlobalData.Instance.NewLandShopInfo.Type = tNewLandShopInfo.EType.HpUp;
			ItemSelect[0].SetActive(false);
			ItemSelect[1].SetActive(false);
			ItemSelect[2].SetActive(true);
		}

	}

	/// <summary>
	/// 이벤트 약탈 로드.
	/// </summary>
	private void LoadStartEvent()
	{
		// Runs the same star-prompt flow as LoadStartMenu but takes the cost from the event data
		// and uses the event land's enemy data.
		GlobalData.Instance.CoreType = ECoreType.NewLand;
		int cost = cNewLandManager.Instance.EventPlunderInfo.GetCostStar();
		if (cost > 0)
		{
			Popup pop = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), string.Format(DataString.Get("UI_TEXT_START_NEW_LAND_PLUNDER_USE_STAR"), cost), Popup.Type.YESNO);
			pop.clickOk = () =>
			{
				// 별 부족 상점으로 이동.
				if (GlobalData.Instance.UserInfo.mStar < cost)
				{
					LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR ,false);
					m_plunderBtn = false;
					return;
				}

				LocalDefine.BattleStartData = cNewLandManager.Instance.EventPlunderInfo.GetCurrentEventInfo().EnemyData;
				SetDamageMeterUserInfoByEventPlunder();
				CreateSimulateData();
				// Marks the attempt as paid with stars; RequestBattleInfo passes this flag to the
				// server start query.
				m_bUseStar = true;
			};
			pop.clickCancel = () =>
			{
				m_bUseStar = false;
				m_plunderBtn = false;
			};
		}
		else
		{
			LocalDefine.BattleStartData = cNewLandManager.Instance.EventPlunderInfo.GetCurrentEventInfo().EnemyData;
			SetDamageMeterUserInfoByEventPlunder();
			CreateSimulateData();
		}		
	}
	
	private void SetDamageMeterUserInfoByEventPlunder()
	{
		int level = GlobalData.Instance.UserInfo.LordInfo.Level;
		string userName = GlobalData.Instance.UserInfo.mNick;
		cDamageMeterManager.Instance.AttackerInfo.Build(level, userName);

		var info = cNewLandManager.Instance.EventPlunderInfo.GetCurrentEventDataInfo();
		// The event defender is given level 1 and the event land's name in the damage meter.
		cDamageMeterManager.Instance.DefenderInfo.Build(1, info.land_name);		
	}

	/// <summary>
	/// 일반 약탈 로드.
	/// </summary>
	private void LoadStartMenu()
	{
		GlobalData.Instance.CoreType = ECoreType.NewLand;
		// With no free plunders left, starting costs plunder_cost_charge stars and requires
		// confirmation; otherwise the battle setup starts at once.
		if (cNewLandManager.Instance.remain_land_plunder_cnt <= 0)
		{
			// 별 소모 팝업 출력하자.
			Popup pop = Popup.Show(DataString.Get("UI_TITLE_NOTICE")
				, string.Format(DataString.Get("UI_TEXT_START_NEW_LAND_PLUNDER_USE_STAR")
				, cNewLandManager.Instance.DataInfo.plunder_cost_charge)
				, Popup.Type.YESNO);
			pop.clickOk = () =>
			{
				// 별 부족 상점으로 이동.
				if (GlobalData.Instance.UserInfo.mStar < (cNewLandManager.Instance.DataInfo.plunder_cost_charge))
				{
					LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR, false);
					m_plunderBtn = false;
					return;
				}

				LocalDefine.BattleStartData = cNewLandManager.Instance.PlunderTargetInfo.BattleData;
				SetDamageMeterUserInfoByPlunder();
				CreateSimulateData();
				m_bUseStar = true;
			};
			pop.clickCancel = () =>
			{
				m_bUseStar = false;
				m_plunderBtn = false;
			};
		}
		else
		{
			LocalDefine.BattleStartData = cNewLandManager.Instance.PlunderTargetInfo.BattleData;
			SetDamageMeterUserInfoByPlunder();
			CreateSimulateData();
		}		
	}

	private void SetDamageMeterUserInfoByPlunder()
	{
		int level = GlobalData.Instance.UserInfo.LordInfo.Level;
		string userName = GlobalData.Instance.UserInfo.mNick;
		cDamageMeterManager.Instance.AttackerInfo.Build(level, userName);

		var info = cNewLandManager.Instance.PlunderTargetInfo.m_targetInfo;
		cDamageMeterManager.Instance.DefenderInfo.Build(info.target_user_level, info.target_user_nickname);
	}

	private void CreateSimulateData()
	{
		// A popup that has already closed never starts a battle.
		if (isClosed == true)
		{
			return;
		}

		// Marks the battle as starting so doBack and both buttons are blocked, and releases the
		// plunder flag now that the request is committed.
		m_bStartBattle = true;
		m_plunderBtn = false;
		cBattleSimulateController simul = new cBattleSimulateController();
		cPlacementGroupManager.Instance.SetCurrentGroupForSocialGroup();
		// The battle uses the player's placement group 1.
		cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getGroupInfo(1));
		simul.CreateBattleSimulateData(gameObject, cGlobalPlacement.Instance.GetLocationsHeroInfo(), () =>
		{
			RequestBattleInfo();
		}, true);		
	}

	private void RequestBattleInfo()
	{
		if(cNewLandManager.Instance.m_bEventPlunder)
		{
			cEventLandInfo eventLandInfo = cNewLandManager.Instance.EventPlunderInfo.GetCurrentEventInfo();
			// The selected buff type is sent as an int. On failure m_bStartBattle is cleared so
			// the player can try again; on success the battle scene loads.
			cNewLandManager.Instance.QueryNewLandStartEventPlunder((int)GlobalData.Instance.NewLandShopInfo.Type, m_bUseStar, eventLandInfo.event_home_land_info_no
			                                                   	, 1, (cNewLandManager.EResult result) =>
			                                                   	{   
				                                                   	if(result == cNewLandManager.EResult.Success)
				                                                   	{
					                                                   	SceneChanger.LoadLevelPPL("BattleNormal");
				                                                   	}
				                                                   	else
				                                                   	{
					                                                   	m_bStartBattle = false;
				                                                   	}
			                                                   	});
		}
		else
		{
			cNewLandManager.Instance.QueryPlunderBattleStart((int)GlobalData.Instance.NewLandShopInfo.Type, m_bUseStar, delegate(cNewLandManager.EResult result)
			{
				if (result == cNewLandManager.EResult.Success)
				{
					// The plunder count on the client is reduced by one on success so it matches
					// the server before the scene changes.
					cNewLandManager.Instance.DataInfo.server_calurated_land_plunder_left_cnt -= 1;
					SceneChanger.LoadLevelPPL("BattleNormal");
				}
				else
				{
					m_bStartBattle = false;
				}
			});
		}
	}

	/// <summary>
	/// 닫기.
	/// </summary>
	public void doBack()
	{        
        // Cancels any delayed search so it cannot fire after the popup is gone.
        CancelInvoke("_AnotherUserFind");

		if (cNewLandManager.Instance.m_uiPlunderLobby.mCloudLoading == true)
		{
			cNewLandManager.Instance.m_uiPlunderLobby.CloudOut(0.0f);
        }
        
        // While a battle is starting the popup stays open; the cloud has already been cleared
        // above.
        if (m_bStartBattle == true)
            return;

		if (isClosed == true)
		{
			return;
		}
		PopupBase.ClearAllPopup();
	}

	/// <summary>
	/// 다른 사용자 찾기 버튼 누를 때.
	/// </summary>
	private void OnAnotherUserFind()
	{
		// 다시찾기 버튼 체크.
		m_anotherBtn = true;

		// Ignored while a battle is starting, a plunder is pending or the cloud transition is
		// already running.
		if (m_bStartBattle == true
			|| m_plunderBtn == true
			|| cNewLandManager.Instance.m_uiPlunderLobby.mCloudLoading == true
			)
		{
			m_anotherBtn = false;
			return;
		}
		
		// 만약 골드가 부족하면..			
		if (GlobalData.Instance.UserInfo.mGold < cNewLandManager.Instance.DataInfo.search_cost_for_plunder_by_gold)
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD ,false);
			m_anotherBtn = false;
			return;
		}

		// 버튼을 누르자마자 구름 등장.
		cNewLandManager.Instance.m_uiPlunderLobby.CloudIn(0.0f);
		// 광고를 보고 나왔을때 또 누를 수 없도록 0.4초 추가 대기.
		ScreenLock.Instance.LockNetwork();

		cNewLandManager.Instance.m_uiPlunderLobby.CloudStay(0.4f);

		// 2초 ~ 2.5초 후 찾기 서버 연결 시도.
		float remainTime = Random.Range(m_TargetMin, m_TargetMax);
		// Time already spent since Start shortens the delay, clamped at zero; for example a roll
		// of 2.3 with a difference of 1 waits 1.3, and a difference of 3 waits 0.
		remainTime = Mathf.Max(0.0f, remainTime - (cTime.Now_Unix - m_CurrentTime));
		Invoke("_AnotherUserFind", remainTime);
	}
	
	/// <summary>
	/// On a successful search this popup closes and a new instance is built in normal mode from the
	/// updated target data; on failure it stays open.
	/// </summary>
	void _AnotherUserFind()
	{ 
		cNewLandManager.Instance.QuerySearchForPlunder((cNewLandManager.EResult result) =>
		{
			if (result == cNewLandManager.EResult.Success)
			{		
				// 이미 만들어진 정보로 다시 팝업창을 만들어 준다.
				ClosePopup();

				GameObject popupMatchObj = LocalDefine.GetPopupPrefab("Popup_Plunder_Lobby_Match" );
				GameObject popupMatchUI = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupMatchObj);
				cUIPlunderTargetInfo script = popupMatchUI.GetComponent<cUIPlunderTargetInfo>();
				script.BuildUI( false );
			}
		});
		//광고를 본 후나와서 또 내가 못누르도록 처리
		m_anotherBtn = false;
	}
}
