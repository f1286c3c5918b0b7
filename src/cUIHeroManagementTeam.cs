/*
 * Drives the team panel of the hero formation screen. It fills the hero slots, the group tab
 * buttons, the group-type and talent-section menus, the leader and combo skill panels, and an
 * average attack/defence readout, and it passes user input on to an outside controller. Start
 * wires every slot and group button to private relay methods. Those relays call the public
 * delegate fields only when a controller has set them, so events are dropped until then.
 * SetCurrentTeamInfo should run before BuildHeros, because the stored type and group index decide
 * how empty slots are filled and which land or space record is read. BuildHeros ends by computing
 * per-slot targeting percentages that are corrected to sum to exactly 100.
 */
using UnityEngine;
using System.Collections.Generic;

// 편성화면의 영웅구성을 표현하는 UI controller
public class cUIHeroManagementTeam : MonoBehaviour
{
	/// <summary>
	/// Lays out the group tab buttons; BuildGroupButtonUI sets its cell width per team type and
	/// then repositions it.
	/// </summary>
	public UIGrid GroupGrid;
	/// <summary>
	/// A fixed pool of tab buttons; BuildGroupButtonUI shows only as many as there are group names
	/// and hides the rest.
	/// </summary>
	public cUIHeroManagementGroupButton[] GroupButtons;
	/// <summary>
	/// Hero slot widgets indexed by formation position; BuildHeros and SetTargettingPercent index
	/// this array with positions from hero_no_list, so it must hold at least as many entries as
	/// that list.
	/// </summary>
	public cUIHeroManagementTeamHero[] HeroItems;
	public cUISkillInfo SkillLeaderInfo;
	/// <summary>
	/// The combo skill panel, driven by BuildSetSkillInfo and BuildSetSkillInfoAndEffect through
	/// slots 0 to 4.
	/// </summary>
	public cUISkillInfo SkillSetInfo;
	public GameObject SetHeroTakeButton;
    public cUIGroupTypeMenu GroupTypeMenu;
    public cUIHeroAverageInfo HeroAverageInfo;
    public cUITalentSectionMenu TalentSectionMenu;

    //  콜백 델리게이트 시작

    public cUIHeroManagementGroupButton.GroupButtonClickDelegate OnGroupButtonClickCallback;
	/// <summary>
	/// Returns a bool; GroupTypeMenuClickCallback switches the menu's main entry only when this
	/// returns true.
	/// </summary>
	public cUIHeroManagementController.GroupTypeMenuDelegate OnGroupTypeMenuClickCallback;
    public System.Action<int> OnTalentSectionMenuClickCallback;
    public cUIHeroManagementController.HeroPosItemDelegate OnTeamHeroSelectCallback;
	public cUIHeroManagementController.HeroPosItemDelegate OnTeamHeroRemoveCallback;
    public cUIHeroManagementController.HeroPosItemDelegate OnTeamHeroLongTouchCallback;
    /// <summary>
    /// These handlers take no arguments and are invoked by the matching On...Button methods near
    /// the end of the class.
    /// </summary>
    public PopupBase.ResultHandler OnLeaderChangeCallback;
    public PopupBase.ResultHandler OnTakeSetHeroCallback;
    public PopupBase.ResultHandler OnRemoveAllCallback;
    public PopupBase.ResultHandler OnAutoPlacementCallback;

    //  콜백 델리게이트 끝
    public int mGroupIndex { get; private set; }

    /// <summary>
    /// Set only through SetCurrentTeamInfo; until then it holds the enum's zero value.
    /// </summary>
    private cUIHeroManagementController.tHeroManagementGroupData.EType mTeamMenuType;
    public cUIHeroManagementController.tHeroManagementGroupData.EType TeamMenuType 
    { 
        get 
        { 
            return mTeamMenuType;
        }
    }
    
    // 시작 함수
	void Start()
	{
		// Wiring happens once here, so slots or buttons that are not in the arrays at Start never
		// forward their events.
		SetCallback();
	}

    public void HideAveraveInfo()
    {
        // Returns quietly when the average panel or its root object is not assigned.
        if(HeroAverageInfo == null || HeroAverageInfo.averageObject == null)
        {
            return;
        }
        HeroAverageInfo.averageObject.SetActive(false);
    }

	/// <summary>
	/// Only stores state and refreshes no UI, so BuildHeros must be called afterwards for the new
	/// type and index to take effect.
	/// </summary>
	public void SetCurrentTeamInfo(cUIHeroManagementController.tHeroManagementGroupData.EType type, int nIndex)
	{
		mTeamMenuType = type;
		mGroupIndex = nIndex;
	}

	// 내부 UI donwn 들에게 콜백함수 세팅한다.
	void SetCallback()
	{
		// Each slot's click, remove and long-touch events go to the private relays below rather
		// than straight to the public delegates, so a controller can set or replace the delegates
		// at any time after Start.
		for(int i=0; i<HeroItems.Length; i++)
		{
			HeroItems[i].OnClickCallback = TeamHeroSelectCallback;	
			HeroItems[i].OnRemoveCallback = TeamHeroRemoveCallback;
            HeroItems[i].OnLongTouchCallback = TeamHeroLoungTouchCallback;
		} //	for(i)

		for(int i=0; i<GroupButtons.Length; i++)
		{
			GroupButtons[i].OnGroupButtonCallback = GroupButtonClickCallback;		
		} //	for(i)
	}

	// 메뉴를 만든다
	public void BuildGroupTypeMenu(cUIHeroManagementController.tHeroManagementGroupData.EType type)
	{
		// Without a group-type menu the method does nothing.
		if(GroupTypeMenu == null)
		{
			return;
		}

        // Each case rebuilds the menu from a fresh entry array; the array order is the order that
        // getTypeIdx assumes for the default case.
        switch(type)
        {
            case cUIHeroManagementController.tHeroManagementGroupData.EType.EventPVP:
                GroupTypeMenu.gameObject.SetActive(true);
                cUIGroupTypeMenu.tGroupMenuData[] pvpDatas = new cUIGroupTypeMenu.tGroupMenuData[] 
                {
                    new cUIGroupTypeMenu.tGroupMenuData(DataString.Get("UI_TEXT_EVENT_PVP"), GroupTypeMenuClickCallback),
                };
                GroupTypeMenu.MakeMenu(pvpDatas);
    
                // EventPVP is not listed in getTypeIdx, so it falls through to 0, which is the
                // only entry of this one-item array.
                int pvpIdx = this.getTypeIdx(type);
                GroupTypeMenu.SetMainMenu(pvpDatas[pvpIdx]);
                GroupTypeMenu.SetSelectMenuIndex(pvpIdx);
                break;
            case cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Attack:
                GroupTypeMenu.gameObject.SetActive(true);
                cUIGroupTypeMenu.tGroupMenuData[] guildStruggleDatas = new cUIGroupTypeMenu.tGroupMenuData[] 
                {
                    new cUIGroupTypeMenu.tGroupMenuData(DataString.Get("UI_LABEL_GUILD_STRUGGLE_ATTACK_TEAM"), GroupTypeMenuClickCallback),
                };
                GroupTypeMenu.MakeMenu(guildStruggleDatas);
    
                // GuildStruggle_Attack also falls through getTypeIdx to 0, matching its single
                // entry.
                int guildStruggleIdx = this.getTypeIdx(type);
                GroupTypeMenu.SetMainMenu(guildStruggleDatas[guildStruggleIdx]);
                GroupTypeMenu.SetSelectMenuIndex(guildStruggleIdx);
                break;
            case cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand_Temporary:
                GroupTypeMenu.gameObject.SetActive(true);
                cUIGroupTypeMenu.tGroupMenuData[] newLandTemporaryDatas = new cUIGroupTypeMenu.tGroupMenuData[] 
                {
                    new cUIGroupTypeMenu.tGroupMenuData(DataString.Get("UI_LABEL_MISSION"), GroupTypeMenuClickCallback),
                    new cUIGroupTypeMenu.tGroupMenuData(DataString.Get("UI_TEXT_BATTLE_STRUGGLE"), GroupTypeMenuClickCallback),
                    new cUIGroupTypeMenu.tGroupMenuData(DataString.Get("UI_TEXT_LAND_OCCUPATION"), GroupTypeMenuClickCallback),
                    new cUIGroupTypeMenu.tGroupMenuData(DataString.Get("UI_DOOR_ORDEAL"), GroupTypeMenuClickCallback),
                    new cUIGroupTypeMenu.tGroupMenuData(DataString.Get("UI_DOOR_CHALLENGE"), GroupTypeMenuClickCallback),
                    new cUIGroupTypeMenu.tGroupMenuData(DataString.Get("UI_TEXT_TEMPORARY_LAND"), GroupTypeMenuClickCallback),
                    new cUIGroupTypeMenu.tGroupMenuData(DataString.Get("UI_TEXT_GUILD_STRUGGLE"), GroupTypeMenuClickCallback),
                };
                GroupTypeMenu.MakeMenu(newLandTemporaryDatas);

                // In the NewLand_Temporary menu, the temporary land entry sits at index 5 and
                // guild struggle at index 6.
                int newLandTemporaryIdx = 5;
                // The index is fixed rather than taken from getTypeIdx, because this list inserts
                // the temporary-land entry at 5 and pushes guild struggle to 6, while getTypeIdx
                // maps GuildStruggle_Space to 5.
                GroupTypeMenu.SetMainMenu(newLandTemporaryDatas[newLandTemporaryIdx]);
                GroupTypeMenu.SetSelectMenuIndex(newLandTemporaryIdx);
                break;

            default:
                GroupTypeMenu.gameObject.SetActive(true);
                cUIGroupTypeMenu.tGroupMenuData[] datas = new cUIGroupTypeMenu.tGroupMenuData[] 
                {
                    new cUIGroupTypeMenu.tGroupMenuData(DataString.Get("UI_LABEL_MISSION"), GroupTypeMenuClickCallback),
                    new cUIGroupTypeMenu.tGroupMenuData(DataString.Get("UI_TEXT_BATTLE_STRUGGLE"), GroupTypeMenuClickCallback),
                    new cUIGroupTypeMenu.tGroupMenuData(DataString.Get("UI_TEXT_LAND_OCCUPATION"), GroupTypeMenuClickCallback),
                    new cUIGroupTypeMenu.tGroupMenuData(DataString.Get("UI_DOOR_ORDEAL"), GroupTypeMenuClickCallback),
                    new cUIGroupTypeMenu.tGroupMenuData(DataString.Get("UI_DOOR_CHALLENGE"), GroupTypeMenuClickCallback),
                    new cUIGroupTypeMenu.tGroupMenuData(DataString.Get("UI_TEXT_GUILD_STRUGGLE"), GroupTypeMenuClickCallback),
                };
                GroupTypeMenu.MakeMenu(datas);
    
                // getTypeIdx matches this six-entry order; for example InfiniteOrdeal gives 3 and
                // selects the UI_DOOR_ORDEAL entry, and any unlisted type selects entry 0.
                int idx = this.getTypeIdx(type);
                GroupTypeMenu.SetMainMenu(datas[idx]);
                GroupTypeMenu.SetSelectMenuIndex(idx);
                break;
        }
	}

    // 체련 항목을 만든다.
    public void BuildTalentSectionMenu(cUIHeroManagementController.tHeroManagementGroupData.EType type, int talent_section)
    {
        // The whole method is skipped when GroupTypeMenu is unassigned; TalentSectionMenu has its
        // own null check in each case.
        if(GroupTypeMenu == null)
        {
            return;
        }

        switch(type)
        {
            // EventPVP hides the talent section; every other type shows it and passes the current
            // section and the relay callback.
            case cUIHeroManagementController.tHeroManagementGroupData.EType.EventPVP:
                {
                    if(TalentSectionMenu != null)
                    {
                        TalentSectionMenu.gameObject.SetActive(false);
                    }
                }
                break;
            default:
                {
                    if(TalentSectionMenu != null)
                    {
                        TalentSectionMenu.gameObject.SetActive(true);
                        TalentSectionMenu.SetData(talent_section, TalentSectionMenuClickCallback);
                    }
                }
                break;
        }
    }

    // 이 타입이 나열되어있는 배열안에서 몇번째인지 얻어온다
    private int getTypeIdx(cUIHeroManagementController.tHeroManagementGroupData.EType type)
    {
        // The returned positions must stay aligned with the default entry array in
        // BuildGroupTypeMenu; any type not listed here returns 0.
        switch(type)
        {
            case cUIHeroManagementController.tHeroManagementGroupData.EType.Mission: return 0;
            case cUIHeroManagementController.tHeroManagementGroupData.EType.Social: return 1;
            case cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand: return 2;
            case cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteOrdeal: return 3;
            case cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteChallenge: return 4;
            case cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Space: return 5;
        }

        return 0;
    }

	// 그룹(Mission,추가 Mission,개척지 방어,개척지 침공) 표릴 버튼들을 만든다
	public void BuildGroupButtonUI(cUIHeroManagementController.tHeroManagementGroupData.EType current_type, int current_index, params string[] group_names)
	{
		// Shows the smaller of the name count and the button count; for example, 3 names with 4
		// buttons show buttons 0 to 2 and hide button 3, and extra names beyond the button count
		// are ignored.
		int nActiveGroupButtons = Mathf.Min(group_names.Length, GroupButtons.Length);
        for(int i=0; i<nActiveGroupButtons; i++)
        {
            GroupButtons[i].gameObject.SetActive(true);
			GroupButtons[i].SetGroup(i, group_names[i]);
			// Only the button at current_index gets the active image; an index outside the shown
			// range leaves none highlighted.
			GroupButtons[i].SetActiveImage(i == current_index);
		} //	for(i)

		for(int i=nActiveGroupButtons; i<GroupButtons.Length; i++)
			GroupButtons[i].gameObject.SetActive(false);

		// Without a grid, the buttons are still configured, but widths and layout are left
		// unchanged.
		if (GroupGrid == null)
			return;
		switch (current_type)
		{
			// NewLand uses 107-wide backgrounds in 105-wide cells, and other types use 130 for
			// both; the widths are applied to hidden buttons too.
			case cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand:
				{
					for (int i = 0; i < GroupButtons.Length; ++i)
						GroupButtons[i].BG.width = 107;
					GroupGrid.cellWidth = 105;
				}
				break;
			default:
				{
					for (int i = 0; i < GroupButtons.Length; ++i)
						GroupButtons[i].BG.width = 130;
					GroupGrid.cellWidth = 130;
				}
				break;
		}
		// Reposition runs after cellWidth changes so that the new spacing is applied.
		GroupGrid.Reposition();

		// For GuildStruggle_Attack the whole grid is hidden after layout, so no tab buttons are
		// visible.
		if( current_type == cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Attack)
		{
			GroupGrid.gameObject.SetActive(false);
		}
	}

	// 해당 영웅정보가 가지고있는 영웅UI의 index를 리턴한다
	public int GetHeroItemIndex(cHeroInfo hero_info)
	{
		// Linear search by hero_no that skips empty slots and returns -1 when no slot holds the
		// hero; hero_info itself must be non-null.
		for(int i=0; i<HeroItems.Length; i++)
        {
            if(HeroItems[i].Hero == null)
            {
                continue;
            }
            
			if(HeroItems[i].Hero.hero_no == hero_info.hero_no)
			{
				return i;
			}
		} //	for(i)
		return -1;
	}

	/// <summary>
	/// Each entry is a slot position and must lie within HeroItems, so a -1 from GetHeroItemIndex
	/// has to be filtered out beforehand.
	/// </summary>
	public void ShowInsertHeroEffect(params int[] indexes)
	{
		for(int i=0; i<indexes.Length; i++)
		{
			HeroItems[indexes[i]].ShowInsertHeroEffect();
		} //	for(i)
	}

	// 영웅들을 구성한다 
	public void BuildHeros(int[] hero_no_list, int leader_hero_no)
	{
		// All slots are cleared first, so slots beyond the list length stay empty; a null list
		// leaves everything empty and skips the targeting percentages.
		SetEmptyAll();

        if(hero_no_list == null)
        {
            return;
        }

        // 임시 포스팅의 경우에는 리더를 만들어둔다
        if(mTeamMenuType == cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand)
        {
            // For NewLand, mGroupIndex is used as the land position; if no land is found, the
            // method returns with all slots empty and no percentages shown.
            tNewLandInfo landInfo = cNewLandManager.Instance.GetMyLandByLandPosition(mGroupIndex);
            if (landInfo == null)
            {
                return;
            }

            // The temporary posting table is keyed by land type; its heros array supplies a
            // placeholder hero for each empty position.
            DataFormTempPostingHero tempData = GameData.Instance.mTempPostingHero.Get(landInfo.land_type);

            var isLeaderExist = false;
            // A -1 marks an empty position, which gets a temporary hero; the temporary hero in
            // slot 0 is flagged as leader only when no leader was chosen.
            for (int i = 0; i < hero_no_list.Length; ++i)
            {
                if (leader_hero_no != -1)
                {
                    if (hero_no_list[i] == leader_hero_no)
                    {
                        isLeaderExist = true;
                    }
                }

                if(hero_no_list[i] == -1)
                {
                    if(leader_hero_no == -1)
                    {
                        HeroItems[i].SetTempData(i, tempData.heros[i], (i == 0));
                    }
                    else
                    {
                        HeroItems[i].SetTempData(i, tempData.heros[i], false);
                    }
                    
                }
                else
                {
                    HeroItems[i].SetData(i, hero_no_list[i], (hero_no_list[i] == leader_hero_no));
                }

            } //	for(i)

            // If leader_hero_no does not occur in the list, including when it is -1, slot 0 is
            // flagged as leader whatever it holds.
            if(!isLeaderExist)
            {// 현재 리더 영웅이 없으면(-1) 또는 리더를 0번에 세팅해두면
                HeroItems[0].SetLeader(true);
            }


        }
        else if(mTeamMenuType == cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Space)
        {
            // For GuildStruggle_Space, mGroupIndex indexes the player's space party list; an index
            // past its end returns with all slots empty.
            List<tGuildStruggleMyInfo.tSpacePartyData> dataList = cGuildStruggleManager.Instance.MyInfo.space_party_list;
            if (dataList.Count <= mGroupIndex)
            {
                return;
            }

            // 탐색 스트럭쳐 데이터
            DataFormGuildCastleInfo spaceData = GameData.Instance.mGuildCastleInfo.Get(dataList[mGroupIndex].castle_info_no);
            if (spaceData == null)
            {
                return;
            }
            // For example, grade_type 2 reads the temporary posting entry with key 6.
            DataFormTempPostingHero tempData = GameData.Instance.mTempPostingHero.Get(spaceData.grade_type + 4); // 4 부터 start + 길드 타입별 4개씩 넣어놓은 상태

            var isLeaderExist = false;
            for (int i = 0; i < hero_no_list.Length; ++i)
            {
                if (leader_hero_no != -1)
                {
                    if (hero_no_list[i] == leader_hero_no)
                    {
                        isLeaderExist = true;
                    }
                }

                if(hero_no_list[i] == -1)
                {
                    if(leader_hero_no == -1)
                    {
                        HeroItems[i].SetTempData(i, tempData.heros[i], (i == 0));
                    }
                    else
                    {
                        HeroItems[i].SetTempData(i, tempData.heros[i], false);
                    }
                    
                }
                else
                {
                    HeroItems[i].SetData(i, hero_no_list[i], (hero_no_list[i] == leader_hero_no));
                }

            } //	for(i)

            if(!isLeaderExist)
            {// 현재 리더 영웅이 없으면(-1) 또는 리더를 0번에 세팅해두면
                HeroItems[0].SetLeader(true);
            }

        }
        else
        {
            // Other types pass -1 entries straight to SetData, with no temporary heroes and no
            // fallback leader.
            for(int i=0; i<hero_no_list.Length; i++)
            {
                HeroItems[i].SetData(i, hero_no_list[i], (hero_no_list[i] == leader_hero_no));
            } //	for(i)
        }

        // Reached by every branch except its early returns, which leave the targeting labels
        // untouched.
        SetTargettingPercent(hero_no_list);
	}

    /// <summary>
    /// Weights each filled slot by row: slots 0 and 1 use line1_percent, slot 2 uses line2_percent,
    /// and slots 3 and up use line3_percent; empty slots (-1) get 0 and add nothing to the total.
    /// </summary>
    private void SetTargettingPercent(int[] hero_no_list)
    {
        int totalTargettingPercent = 0;
        int[] targettingPercentList = new int[hero_no_list.Length];
        for(int i = 0; i < hero_no_list.Length; i++)
        {
            if(hero_no_list[i] == -1)
            {
                continue;
            }
            else if(i == 0 || i == 1)
            {
                targettingPercentList[i] = cDataUtil.GetConstant("line1_percent");
            }
            else if(i == 2)
            {
                targettingPercentList[i] = cDataUtil.GetConstant("line2_percent");
            }
            else
            {
                targettingPercentList[i] = cDataUtil.GetConstant("line3_percent");
            }

            totalTargettingPercent += targettingPercentList[i];
        }

        int[] targettingPercentRatioList = new int[hero_no_list.Length];
        int testDisplayVal = 0;
        // 비율 계산
        for(int i = 0; i < hero_no_list.Length; i++)
        {
            if(hero_no_list[i] == -1)
            {
                continue;
            }

            // Each filled slot's share is rounded to a whole percent of the total. If the
            // constants were 30, 30 and 20 for slots 0 to 2, the total is 80 and the shares round
            // to 38, 38 and 25, which sum to 101.
            targettingPercentRatioList[i] = Mathf.RoundToInt(targettingPercentList[i] * 100f / totalTargettingPercent);
            testDisplayVal += targettingPercentRatioList[i];
        }

        // 만약 비율이 백분율 100이 되지 않았다면, 가장 처음의 유효한 도착칸에 100이 되도록 보정값을 넣어준다.
        if(testDisplayVal != 100)
        {
            // 가운데칸에 유닛이 있는경우에는 보정값을 가운데칸에 넣어준다
            if(targettingPercentRatioList[2] > 0)
            {
                // Continuing that example, slot 2 holds a unit, so it absorbs 100 - 101 = -1 and
                // drops to 24, giving exactly 100.
                targettingPercentRatioList[2] += (100 - testDisplayVal);
            }
            else
            {
                // Otherwise the first positive slot whose value does not appear again later gets
                // the remainder; for example, 33, 33, 0, 33 sums to 99, slots 0 and 1 have later
                // duplicates, so slot 3 becomes 34. The last positive slot never has a later equal
                // value, so some slot is always corrected.
                for(int i = 0; i < targettingPercentRatioList.Length; i++)
                {
                    if(targettingPercentRatioList[i] > 0)
                    {
                        // 비율 배열중 비율에 이상이 없는 가장 앞칸을 찾도록 한다.
                        bool isExistSameRatioValue = false;
                        for(int j = i + 1; j < targettingPercentRatioList.Length; j++)
                        {
                            if(targettingPercentRatioList[i] == targettingPercentRatioList[j])
                            {
                                isExistSameRatioValue = true;
                            }
                        }

                        // 일치하는 값이 있지 않았다면, 보정값을 더해준다.
                        if(!isExistSameRatioValue)
                        {
                            targettingPercentRatioList[i] += (100 - testDisplayVal);
                            break;
                        }
                    }
                }
            }
        }

        // targettingPercentRatioList에 제대로 된 비율이 들어가게 되면 BuildHeros 함수 내부에서 보스 공략 확률을 보여준다.
        for(int i = 0; i < hero_no_list.Length; i++)
        {
            // Empty slots hide the label; filled slots show their corrected percentage through the
            // localized format string.
            if(hero_no_list[i] == -1)
            {
                HeroItems[i].TargettingPercent.gameObject.SetActive(false);
            }
            else
            {
                HeroItems[i].TargettingPercent.gameObject.SetActive(true);
                HeroItems[i].TargettingPercent.text = string.Format(DataString.Get("UI_LABEL_TARGETTING_PERCENT"), targettingPercentRatioList[i]);
            }
        }
    }

    /// <summary>
    /// Looks up the leader in the player's roster and shows its leader skill in slot 0; a missing
    /// hero (for example -1) or a hero without a leader skill clears slot 0.
    /// </summary>
    public void BuildLeaderSkillInfo(int leader_hero_no)
    {
        bool isExistSkill = false;
        cHeroInfo heroData = GlobalData.Instance.UserInfo.GetHero(leader_hero_no);
        if(heroData != null)
        {
            DataFormSkill skillData = heroData.GetLeaderSkill();
            if(skillData != null)
            {
                SkillLeaderInfo.setSkill(0, skillData);
                isExistSkill = true;
            }
        }
        
        if(!isExistSkill)
        {
            SkillLeaderInfo.removeSkill(0);
        }
    }

    public void UpdateHeroAverageValue(int[] hero_no_list)
    {
        // Does nothing when the average panel is not assigned, leaving any previous values on
        // screen.
        if(HeroAverageInfo == null || HeroAverageInfo.averageObject == null)
        {
            return;
        }

        int averageAtkValue = 0;
        int averageDefValue = 0;

        CalcHeroAverageValue(hero_no_list, out averageAtkValue, out averageDefValue);

        HeroAverageInfo.attackLabel.text = averageAtkValue.ToString();
        HeroAverageInfo.defenceLabel.text = averageDefValue.ToString();

        HeroAverageInfo.averageObject.SetActive(true);

        // Closes the tooltip so a refreshed readout always starts with it hidden.
        OnAverageCloseToolTip();
    }

    /// <summary>
    /// Static so callers can compute the averages without a panel. Both attack forms mix STR and
    /// INT (0.7/0.3 and 0.3/0.7), so their mean reduces to half of STR + INT.
    /// </summary>
    public static void CalcHeroAverageValue(int[] hero_no_list, out int o_atk, out int o_def)
    {
        int averageAtkValue = 0;
        int averageDefValue = 0;

        List<cHeroInfo> heroInfoList = GlobalData.Instance.UserInfo.GetHeroListWithHeroNo(hero_no_list);

        int totalStr = 0;
        int totalInt = 0;
        int totalDef = 0;
        for(int i = 0; i < heroInfoList.Count; i++)
        {
            totalStr += heroInfoList[i].status.STR;
            totalInt += heroInfoList[i].status.INT;
            totalDef += heroInfoList[i].status.DEF;
        }

        float totalAtk = totalStr * 0.7f + totalInt * 0.3f;
        float totalMAtk = totalStr * 0.3f + totalInt * 0.7f;

        if(heroInfoList.Count > 0)
        {
            // Example: two heroes with total STR 200 and INT 100 give attack 170 and magic 130, a
            // mean of 150, divided by 2 heroes = 75; the cast truncates toward zero.
            averageAtkValue = (int)(((totalAtk + totalMAtk) / 2f) / heroInfoList.Count);
            // Divides by the number of heroes the roster lookup returned rather than the length of
            // hero_no_list, using integer division; an empty result leaves both outputs at 0.
            averageDefValue = totalDef / heroInfoList.Count;
        }

        o_atk = averageAtkValue;
        o_def = averageDefValue;
    }

    
    /// <summary>
    /// Fills the five combo slots in order from the skill list and clears the rest; a null list
    /// clears all five, and skills past the fifth are not shown.
    /// </summary>
    public void BuildSetSkillInfo(int[] hero_no_list)
    {
        List<cHeroInfo> heroInfoList = GlobalData.Instance.UserInfo.GetHeroListWithHeroNo(hero_no_list);
        int[] skillList = cComboSkillList.GetSkillList(heroInfoList);
        int skillCount = (skillList == null) ? 0 : skillList.Length;

        for(int i = 0; i < 5; i++)
        {
            if(i < skillCount)
            {
                int comboSkillNo = skillList[i];
                SkillSetInfo.setSkill(i, GameData.Instance.mComboSkill.Get(comboSkillNo));
            }
            else
            {
                SkillSetInfo.removeSkill(i);
            }
        }
    }

    // 담겨있던 콤보스킬 리스트가 있다면 변경된 상태와 비교해서 변경된 스킬슬롯에 연출 보이도록 수정
    public void BuildSetSkillInfoAndEffect(int[] prev_hero_no_list, int[] hero_no_list)
    {
        List<cHeroInfo> prevHeroInfoList = GlobalData.Instance.UserInfo.GetHeroListWithHeroNo(prev_hero_no_list);
        List<cHeroInfo> curHeroInfoList = GlobalData.Instance.UserInfo.GetHeroListWithHeroNo(hero_no_list);

        int[] prevSkillList = cComboSkillList.GetSkillList(prevHeroInfoList);
        int[] curSkillList = cComboSkillList.GetSkillList(curHeroInfoList);

        int prevSkillCount = (prevSkillList == null) ? 0 : prevSkillList.Length;
        int curSkillCount = (curSkillList == null) ? 0 : curSkillList.Length;

        // Slots are compared by position: the docking effect plays when a slot's skill number
        // changed or the slot was previously empty. For example, prev [10, 20] and current [10,
        // 30, 40] play it on slots 1 and 2, and cleared slots play nothing.
        for (int i = 0; i < 5; ++i)
        {
            if (i < curSkillCount)
            {
                int comboSkillNo = curSkillList[i];
                SkillSetInfo.setSkill(i, GameData.Instance.mComboSkill.Get(comboSkillNo));
                if (i < prevSkillCount)
                {
                    int prevComboSkilNo = prevSkillList[i];
                    if (prevComboSkilNo != comboSkillNo)
                        SkillSetInfo.ShowDockingEffect(i);
                }
                else
                    SkillSetInfo.ShowDockingEffect(i);
            }
            else
                SkillSetInfo.removeSkill(i);
        }
    }

    public void BuildSetHeroButton(bool tf)
    {
        // Does nothing when the button is not assigned.
        if(SetHeroTakeButton != null)
        {
            SetHeroTakeButton.SetActive(tf);
        }
        
    }

	void SetEmptyAll()
	{
		// Used by BuildHeros so that stale heroes from a previous build never remain.
		for(int i=0; i<HeroItems.Length; i++)
		{
			HeroItems[i].SetEmpty();		
		} //	for(i)
	}

	// (원정, 개척지 수비, 미션, 개척지 침략) 이 선택되어있는 상태로 편성화면에 진입할때도 있다(다른 타입 무관하게).
    // 그 때 각 UI Unit(cUIHeroManagementTeamHero) 에 Default 디자인을 입혀준다.
    public void MakeDefault()
	{
		// Applies the default look to every slot, whatever the current type.
		for(int i=0; i<HeroItems.Length; i++)
		{
			HeroItems[i].MakeDefault();		
		} //	for(i)
	}

	public void SetSelectMode(int index)
	{
		for(int i=0; i<HeroItems.Length; i++)
		{
			// Every slot enters select mode; the chosen slot gets false as the second flag and a
			// delete button, and all others get true and no delete button.
			HeroItems[i].SetSelectMode(true, (i==index)? false : true);
            HeroItems[i].ShowDeleteButton((i == index));
		} //	for(i)
	}

    public void SetSelectModeWithLeader(int[] hero_no_list, int leader_hero_no)
    {
        // 리더는 선택하지 못하게 막아준다.
        for(int i=0; i < HeroItems.Length; i++)
        {
            // hero_no_list must be at least as long as HeroItems. The flag is true only for a
            // positive hero number that is not the leader, so empty slots and the leader slot get
            // false for both arguments.
            bool isBlockSelect = ((hero_no_list[i] > 0) && (hero_no_list[i] != leader_hero_no));
            HeroItems[i].SetSelectMode(isBlockSelect, isBlockSelect);
            HeroItems[i].ShowDeleteButton(false);
        } //	for(i)
    }

	public void ChangeLeader(int index)
	{
		for(int i=0; i<HeroItems.Length; i++)
		{
			// Exactly one slot is flagged as leader; an index outside the array clears the flag on
			// all of them.
			HeroItems[i].SetLeader( (i==index)? true : false);		
		} //	for(i)
	}
    
	public void Refresh()
	{
		for(int i=0; i<HeroItems.Length; i++)
		{
			// Re-initialises every slot's widgets without changing which heroes the panel was
			// built with.
			HeroItems[i].InitUI();	
		} //	for(i)
	}

	void GroupTypeMenuClickCallback(cUIGroupTypeMenu.tGroupMenuData data)
	{
		if(OnGroupTypeMenuClickCallback != null)
		{			
			// The controller decides, through the return value, whether the click is accepted;
			// with no callback set, clicks leave the menu unchanged.
			if(OnGroupTypeMenuClickCallback(data.Index))
			{
				GroupTypeMenu.SetMainMenu(data);
			}	
		}
	}

    void TalentSectionMenuClickCallback(int talent_section)
    {
        if(OnTalentSectionMenuClickCallback != null)
            OnTalentSectionMenuClickCallback(talent_section);
    }

	void GroupButtonClickCallback(int index)
	{
		// This and the relays below forward events only when the matching public delegate is set;
		// otherwise the event is dropped.
		if(OnGroupButtonClickCallback != null)
		{
			OnGroupButtonClickCallback(index);
		}
	}

	void TeamHeroSelectCallback(int index, cHeroInfo hero)
	{
		if(OnTeamHeroSelectCallback != null)
			OnTeamHeroSelectCallback(index, hero);
	}

	void TeamHeroRemoveCallback(int index, cHeroInfo hero)
	{
		if(OnTeamHeroRemoveCallback != null)
			OnTeamHeroRemoveCallback(index, hero);
	}

    void TeamHeroLoungTouchCallback(int index, cHeroInfo hero)
    {
        if (OnTeamHeroLongTouchCallback != null)
            OnTeamHeroLongTouchCallback(index, hero);
    }

	void OnLeaderChangeButton()
	{
		// The button handlers call their result handlers with no arguments and do nothing when the
		// handler is unset.
		if(OnLeaderChangeCallback != null)
			OnLeaderChangeCallback();
	}

    void OnAutoPlacementButton()
    {
        if(OnAutoPlacementCallback != null)
        {
            OnAutoPlacementCallback();
        }
    }

	void OnTakeSetPlacementButton()
	{
		if(OnTakeSetHeroCallback != null)
			OnTakeSetHeroCallback();
	}

	void OnRemoveAllButton()
	{
		if(OnRemoveAllCallback != null)
			OnRemoveAllCallback();
	}

    void OnAverageShowToolTip()
    {
        // Shows the average tooltip; UpdateHeroAverageValue hides it again through
        // OnAverageCloseToolTip whenever the values are refreshed.
        HeroAverageInfo.tooltipObject.SetActive(true);
    }

    void OnAverageCloseToolTip()
    {
        HeroAverageInfo.tooltipObject.SetActive(false);
    }
}
