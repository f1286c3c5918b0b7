/*
 * Edits hero parties of several kinds and saves them locally and to the server. The parties are
 * held as arrays of tHeroManagementGroupData keyed by group type. SetData installs the working
 * dictionary along with a deep-copied baseline. Start then wires the TeamUI and HeroListUI
 * callbacks and builds both views, so SetData has to run first. Taps go through a small state
 * machine (mState) that selects, moves, removes or makes leader a hero, editing the current group
 * in place and rebuilding TeamUI after each change. Saving compares the working data with the
 * baseline, packs parties into row arrays, sends them, and then mirrors the result into local
 * managers.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class cUIHeroManagementController : MonoBehaviour
{
    /// <summary>
    /// Interaction mode for taps. Normal means nothing is picked. PositionChange means
    /// mSelectedHero holds a hero and the next team-slot tap places or inspects it. LeaderChange
    /// means the next team-slot tap proposes a new leader. In MultiFire, hero-list taps toggle
    /// heroes in mMultiFireHeroList and team-slot taps do nothing.
    /// </summary>
    public enum EState
    {
        Normal,
        LeaderChange,
        PositionChange,
        MultiFire,
    }

    /// <summary>
    /// Selects which group types QuerySetPartyAll packs and how it saves them. Normal sends the six
    /// regular types in one SetPartyAllNew2 request, plus a guild space request when those parties
    /// changed. EventPVP sends one event party. GuildStruggle_Attack is only written to local data.
    /// </summary>
    public enum EPartySaveType
    {
        Normal,
        EventPVP,
        GuildStruggle_Attack,
    }

    // 신대륙 영지 탭 수
    public const int New_Land_Tab_Max = 3;

    /// <summary>
    /// One editable party. hero_no_list is indexed by slot, with -1 for an empty slot, and
    /// leader_hero_no is -1 when no leader is set. group_no ties the party to a placement group,
    /// land position or castle space. A group_no of -1 makes GroupButtonClickCallback refuse to
    /// open the group.
    /// </summary>
    public class tHeroManagementGroupData
    {
        /// <summary>
        /// These numeric values are relied on: GroupTypeMenuClickCallback turns a menu index into a
        /// type by adding 1. Reordering or renumbering the entries therefore shifts which type each
        /// menu entry opens.
        /// </summary>
        public enum EType
        {
            Mission = 1,
            Social = 2,
            NewLand = 3,
            InfiniteOrdeal = 4,
            InfiniteChallenge = 5,
            NewLand_Temporary = 6,
            EventPVP = 7,
            GuildStruggle_Space = 8,
            GuildStruggle_Attack = 9,
        }

        public EType type;
        public int group_no;
        public int[] hero_no_list;
        public int leader_hero_no;
        public int talent_section;

        /// <summary>
        /// The array is stored as given, so the caller and this object share it; Clone is what
        /// produces an independent copy. talent_section is 2 when the argument is omitted.
        /// </summary>
        public tHeroManagementGroupData(EType type, int group_no, int[] hero_no_list, int leader_hero_no, int talent_section = 2)
        {
            this.type = type;
            this.group_no = group_no;
            this.hero_no_list = hero_no_list;
            this.leader_hero_no = leader_hero_no;
            this.talent_section = talent_section;
        }

        /// <summary>
        /// Copies the slot array element by element, so the clone's slots can be edited without
        /// touching this instance. CloneGroupData relies on this to keep a baseline that later
        /// edits do not reach.
        /// </summary>
        public tHeroManagementGroupData Clone()
        {
            EType _type = this.type;
            int _group_no = this.group_no;
            int[] _hero_no_list = new int[this.hero_no_list.Length];
            for(int i=0; i<this.hero_no_list.Length; i++)
                _hero_no_list[i] = this.hero_no_list[i];
            int _leader_hero_no = this.leader_hero_no;
            int _talent_section = this.talent_section;

            return new tHeroManagementGroupData(_type, _group_no, _hero_no_list, _leader_hero_no, _talent_section);
        }

        /// <summary>
        /// Decides whether a party was edited by comparing the leader, the talent section and each
        /// slot in order; type and group_no are not compared. The loop runs over this list's
        /// length, so compare_data must have at least as many slots. Example: [3,5,-1] with leader
        /// 3 against [5,3,-1] with leader 3 is not the same, because slot 0 differs even though the
        /// members match.
        /// </summary>
        public bool IsSame(tHeroManagementGroupData compare_data)
        {
            if(this.leader_hero_no != compare_data.leader_hero_no)
                return false;

            if(this.talent_section != compare_data.talent_section)
                return false;

            for(int i=0; i<this.hero_no_list.Length; i++)
            {
                if(this.hero_no_list[i] != compare_data.hero_no_list[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// A hero counts as present if any slot holds its number. -1 is reported absent, because
        /// GetHeroIndex rejects it.
        /// </summary>
        public bool IsContain(int hero_no)
        {
            return GetHeroIndex(hero_no) >= 0;
        }

        /// <summary>
        /// True only when more than one slot holds a positive hero number, so removing one would
        /// still leave a positive member. Negative values such as -1 or -999 are not counted.
        /// Example: [5,-1,-999,8,-1] counts 2 and returns true; [5,-999,-1,-1,-1] counts 1 and
        /// returns false.
        /// </summary>
        public bool IsPossibleRemove()
        {
            int remove_check = 0;
            for(int i=0; i<hero_no_list.Length; i++)
            {
                if(hero_no_list[i] <= 0)
                    continue;

                remove_check++;
            }

            return 1 < remove_check;
        }

        /// <summary>
        /// Returns the first slot holding hero_no. It returns -1 when the hero is absent, when
        /// hero_no is -1, or when there is no slot array.
        /// </summary>
        public int GetHeroIndex(int hero_no)
        {
            if(hero_no == -1 || this.hero_no_list == null)
                return -1;

            for(int i = 0; i<this.hero_no_list.Length; i++)
            {
                if(this.hero_no_list[i] == hero_no)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Sets every slot holding hero_no to -1. leader_hero_no is left untouched, so callers that
        /// may remove the leader follow up with AutoLeader.
        /// </summary>
        public void RemoveHero(int hero_no)
        {
            if(hero_no == -1 || this.hero_no_list == null)
                return;

            for(int i = 0; i<this.hero_no_list.Length; i++)
            {
                if(this.hero_no_list[i] == hero_no)
                {
                    this.hero_no_list[i] = -1;
                }
            }
        }

        /// <summary>
        /// Keeps the current leader if it is still in a slot. Otherwise the second loop runs to the
        /// end and picks the last slot that is not -1, so [-1,7,-1,9,-1] gives leader 9. Any value
        /// other than -1 qualifies, including -999. If every slot is -1, leader_hero_no keeps its
        /// previous value.
        /// </summary>
        public void AutoLeader()
        {
            if(this.hero_no_list == null)
            {
                this.leader_hero_no = -1;
                return;
            }

            int leader_hero_no = this.leader_hero_no;
            for(int i=0; i<this.hero_no_list.Length; i++)
            {
                // A leader of -1 means there is no leader to keep, so the search stops and the
                // fallback pick below runs.
                if(leader_hero_no == -1)
                    break;

                if(leader_hero_no == this.hero_no_list[i])
                    return;
            }

            for(int i=0; i<this.hero_no_list.Length; i++)
            {
                if(this.hero_no_list[i] != -1)
                    this.leader_hero_no = this.hero_no_list[i];
            }
        }

        /// <summary>
        /// Empties the party completely: no leader and every slot -1. The retry path of
        /// QuerySetPartyAll uses this on land parties whose land was not found after reloading.
        /// </summary>
        public void Reset()
        {
            this.leader_hero_no = -1;

            if(this.hero_no_list == null)
                return;

            for(int i=0; i<this.hero_no_list.Length; i++)
            {
                this.hero_no_list[i] = -1;
            }
        }

        /// <summary>
        /// Clears every slot except those holding the leader's number. With a leader of -1, the
        /// empty slots stay -1 and all members are cleared.
        /// </summary>
        public void ResetExceptLeaderHero()
        {
            if(this.hero_no_list == null)
                return;

            for(int i=0; i<this.hero_no_list.Length; i++)
            {
                if(this.hero_no_list[i] == leader_hero_no)
                    continue;

                this.hero_no_list[i] = -1;
            }
        }

        /// <summary>
        /// Packs occupied slots into the row format used for saving: [group_no, slot index, 1 if
        /// leader else 0, hero number, talent_section]. Empty slots (-1) give no row, so an empty
        /// party yields a zero-length array. Example: group 2 with slots [15,-1,-1,40,-1], leader
        /// 15 and section 2 gives [[2,0,1,15,2],[2,3,0,40,2]].
        /// </summary>
        public int[][] GetPartyArrayWithSetPartyAll()
        {
            List<int[]> return_array = new List<int[]>();
            for(int i=0; i<hero_no_list.Length; i++)
            {
                if(hero_no_list[i] == -1)
                    continue;

                int[] data = new int[5];
                data[0] = group_no;
                data[1] = i;
                data[2] = leader_hero_no == hero_no_list[i] ? 1 : 0;
                data[3] = hero_no_list[i];
                data[4] = talent_section;

                return_array.Add(data);
            }

            return return_array.ToArray();
        }

        /// <summary>
        /// Row format for land posting: [hero number, 1 if leader else 0, slot index], skipping -1
        /// slots. Example: [15,-1,40] with leader 40 gives [[15,0,0],[40,1,2]].
        /// </summary>
        public int[][] GetPartyArrayWithPostingHero()
        {
            List<int[]> return_array = new List<int[]>();
            for(int i=0; i<hero_no_list.Length; i++)
            {
                if(hero_no_list[i] == -1)
                    continue;

                int[] data = new int[3];
                data[0] = hero_no_list[i];
                data[1] = leader_hero_no == hero_no_list[i] ? 1:0;
                data[2] = i;

                return_array.Add(data);
            }
            return return_array.ToArray();
        }
    }

    /// <summary>
    /// Pairs one type's group array with a parallel is_change array; is_change[i] is true when
    /// group_data[i] differs from the baseline. group_data holds the working objects themselves, so
    /// saving it locally writes what the user edited.
    /// </summary>
    public class tHeroManagementResultData
    {
        public tHeroManagementGroupData.EType type;
        public bool[] is_change;
        public tHeroManagementGroupData[] group_data;

        public tHeroManagementResultData(tHeroManagementGroupData.EType type, bool[] is_change, tHeroManagementGroupData[] group_data)
        {
            this.type = type;
            this.is_change = is_change;
            this.group_data = group_data;
        }
    }

    public delegate void HeroListItemDelegate(cUIHeroManagementHeroListItem hero_list_item, cHeroInfo hero);
    public delegate void HeroListNoneParamDelegate();
    public delegate void HeroMultiFireDelegate(bool is_cancel);
    public delegate void HeroPosItemDelegate(int index, cHeroInfo hero);
    public delegate void PartyErrorDelegate();
    public delegate bool GroupTypeMenuDelegate(int index);
    public delegate void HeroChangeSetDelegate(List<int> insert_hero_no_list);
    public delegate void ResultDelegate(Dictionary<tHeroManagementGroupData.EType, tHeroManagementResultData> result, cNetworkManager.RequestFinishDelegate request_callback);
    public delegate void StartGameDelegate();

    /// <summary>
    /// Invoked at the end of the retry path in QuerySetPartyAll. That path runs after the first
    /// party save failed and land information was reloaded.
    /// </summary>
    public PartyErrorDelegate PartyErrorCallback;

    /// <summary>
    /// Baseline copy of mGroupData taken by CloneGroupData. IsChangeGroup compares against it to
    /// find which parties were edited since the last clone.
    /// </summary>
    Dictionary<tHeroManagementGroupData.EType, tHeroManagementGroupData[]> mOriginalGroupData;
    /// <summary>
    /// Current interaction mode; most tap handlers switch on it. MakeDefault does not reset it,
    /// which is why callers pair MakeDefault with ChangeState.
    /// </summary>
    EState mState = EState.Normal;

    // 현재 그룹 인덱스와 타입
    tHeroManagementGroupData.EType mCurrentGroupType;
    int mCurrentGroupIndex;

    // 변경될 데이터
    Dictionary<tHeroManagementGroupData.EType, tHeroManagementGroupData[]> mGroupData;

    // 그룹 타입을 StartGame시 보내줄수 있게 prop이라 만들어줌
    public tHeroManagementGroupData.EType CurrentGroupType
    {
        get { return mCurrentGroupType; }
    }

    // 그룹 인덱스를 Startgame시 보내줄수 있게 prop이라 만들어줌
    public int CurrentGroupIndex
    {
        get { return mCurrentGroupIndex; }
    }

    /// <summary>
    /// Hero picked by the first tap of a two-tap action. Hero-list taps compare it with == against
    /// the tapped cHeroInfo, so the same object must be tapped twice to open details.
    /// </summary>
    cHeroInfo mSelectedHero;
    /// <summary>
    /// Hero numbers marked for bulk sale. CheckFirePossible stops adding at 10 and offers to sell
    /// the marked heroes instead.
    /// </summary>
    List<int> mMultiFireHeroList = new List<int>();

    public cUIHeroManagementTeam TeamUI;
    public cUIHeroManagementHeroList HeroListUI;

    /// <summary>
    /// BuildUI reads the current group from mGroupData, so SetData must have supplied data before
    /// Start runs.
    /// </summary>
    void Start()
    {
        SetCallback();
        BuildUI();
    }

    /// <summary>
    /// Rebuilds the baseline from the current working data, deep-copying each group. It is called
    /// by SetData and again after each successful party save that precedes a sale. IsChangeGroup
    /// then reports only edits made after that point.
    /// </summary>
    private void CloneGroupData()
    {
        // 클론해둔다.
        mOriginalGroupData = new Dictionary<tHeroManagementGroupData.EType, tHeroManagementGroupData[]>();
        foreach(var pair in mGroupData)
        {
            var _origin_group_array = pair.Value;
            var _clone_group_array = new tHeroManagementGroupData[_origin_group_array.Length];
            for(int i=0; i<_origin_group_array.Length; i++)
                _clone_group_array[i] = _origin_group_array[i].Clone();

            mOriginalGroupData.Add(pair.Key, _clone_group_array);
        }
    }

    /// <summary>
    /// Returns the live array, not a copy, so callers edit the working data directly. Returns null
    /// when the type was not supplied to SetData.
    /// </summary>
    public tHeroManagementGroupData[] GetGroupData(tHeroManagementGroupData.EType _type)
    {
        if(mGroupData.ContainsKey(_type))
            return mGroupData[_type];

        return null;
    }

    /// <summary>
    /// Builds one result per type in mGroupData, computing is_change slot by slot against the
    /// baseline with IsSame. It assumes mOriginalGroupData has the same keys and array lengths.
    /// That holds when CloneGroupData ran after the last assignment to mGroupData.
    /// </summary>
    public Dictionary<tHeroManagementGroupData.EType, tHeroManagementResultData> IsChangeGroup()
    {
        var _enumerator = mGroupData.GetEnumerator();
        var _result_dic_list = new Dictionary<tHeroManagementGroupData.EType, tHeroManagementResultData>();
        while(_enumerator.MoveNext())
        {
            var _pair = _enumerator.Current;
            var _key = _pair.Key;

            var _current_group_array = mGroupData[_key];
            var _origin_group_array = mOriginalGroupData[_key];

            bool[] _is_change_list = new bool[_current_group_array.Length];
            for(int i=0; i<_current_group_array.Length; i++)
            {
                bool _is_same = _origin_group_array[i].IsSame(_current_group_array[i]);
                _is_change_list[i] = !_is_same;
            }

            _result_dic_list.Add(_key, new tHeroManagementResultData(_key, _is_change_list, _current_group_array));
        }

        return _result_dic_list;
    }

    /// <summary>
    /// Installs the working data and the current selection. group_data is kept by reference, so the
    /// caller's dictionary is what gets edited. hero_list is forwarded to the hero list view only
    /// when that view exists.
    /// </summary>
    public void SetData(tHeroManagementGroupData.EType current_group_type, int current_group_index, Dictionary<tHeroManagementGroupData.EType, tHeroManagementGroupData[]> group_data, List<cHeroInfo> hero_list = null)
    {
        mCurrentGroupType = current_group_type;
        mCurrentGroupIndex = current_group_index;
        mGroupData = group_data;

        // For Mission parties the placement manager's current group is updated too, converted with
        // its client-to-server index mapping.
        if(mCurrentGroupType == tHeroManagementGroupData.EType.Mission)
            cPlacementGroupManager.Instance.setCurrentGroupIndex(cPlacementGroupManager.GetClientToServerSortNo(mCurrentGroupIndex));

        if(HeroListUI != null)
            HeroListUI.SetData(hero_list);

        // The baseline is cloned last, after mGroupData is assigned, so it matches the data just
        // supplied.
        CloneGroupData();
    }

    /// <summary>
    /// Connects the TeamUI and HeroListUI events to this controller. HeroListUI is optional
    /// throughout, so its hooks are set only when it is assigned.
    /// </summary>
    void SetCallback()
    {
        TeamUI.OnGroupButtonClickCallback = GroupButtonClickCallback;
        TeamUI.OnGroupTypeMenuClickCallback = GroupTypeMenuClickCallback;
        TeamUI.OnTalentSectionMenuClickCallback = TalentSectionMenuClickCallback;
        TeamUI.OnTeamHeroSelectCallback = TeamHeroSelectCallback;
        TeamUI.OnTeamHeroRemoveCallback = TeamHeroRemoveCallback;
        TeamUI.OnTeamHeroLongTouchCallback = TeamHeroLongTouchCallback;
        TeamUI.OnLeaderChangeCallback = LeaderChangeCallback;
        TeamUI.OnTakeSetHeroCallback = TakeSetHeroCallback;
        TeamUI.OnRemoveAllCallback = RemoveAllCallback;
        TeamUI.OnAutoPlacementCallback = AutoPlacementCallback;

        if(HeroListUI != null)
        {
            HeroListUI.OnHeroListItemSelectCallback = HeroListItemSelectCallback;
            HeroListUI.OnUpdateHeroListItemCallback = UpdateHeroListItemCallback;
            HeroListUI.OnMultiFireStartCallback = MultiFireStartCallback;
            HeroListUI.OnMultiFireCallback = MultiFireCallback;
            HeroListUI.OnBuyHeroInvenCallback = BuyHeroInvenCallback;
            HeroListUI.IsActiveTieCallback = IsActiveTieHeroCallback;
            HeroListUI.IsActiveSubTieCallback = IsActiveSubGroupTieCallback;
            HeroListUI.GroupTieNameCallback = GroupTieNameHeroCallback;
        }
    }
    void ChangeState(EState state)
    {
        mState = state;
    }

    /// <summary>
    /// Returns to Normal and clears all selections and highlights.
    /// </summary>
    void GlobalCancel()
    {
        ChangeState(EState.Normal);
        MakeDefault();
    }

    /// <summary>
    /// Clears the selected hero and the sale marks and resets both views' highlights. mState is
    /// left unchanged.
    /// </summary>
    public void MakeDefault()
    {
        mSelectedHero = null;
        mMultiFireHeroList.Clear();
        TeamUI.MakeDefault();

        tHeroManagementGroupData current_data = GetCurrentGroup();
        // Social and GuildStruggle_Attack show the party's average values; every other type hides
        // them.
        switch(mCurrentGroupType)
        {
            case tHeroManagementGroupData.EType.Social:
            case tHeroManagementGroupData.EType.GuildStruggle_Attack:
                TeamUI.UpdateHeroAverageValue( current_data.hero_no_list );
                break;
            default:
                TeamUI.HideAveraveInfo();
                break;
        }

        if(HeroListUI != null)
            HeroListUI.MakeDefault();
    }

    /// <summary>
    /// Indexes the working data by current type and index without checks, so both must be valid for
    /// the supplied dictionary.
    /// </summary>
    tHeroManagementGroupData GetCurrentGroup()
    {
        return mGroupData[mCurrentGroupType][mCurrentGroupIndex];
    }

    public void BuildUI()
    {
        BuildTeamUI();
        BuildHeroListUI();
    }

    /// <summary>
    /// Rebuilds the whole team panel from the current group: slots, leader and set-skill info,
    /// group buttons, type menu and talent section. It runs after a change of type or index and
    /// when the hero detail popup closes.
    /// </summary>
    public void BuildTeamUI()
    {
        tHeroManagementGroupData current_data = GetCurrentGroup();

        TeamUI.SetCurrentTeamInfo(mCurrentGroupType, mCurrentGroupIndex);
        TeamUI.BuildHeros(current_data.hero_no_list, current_data.leader_hero_no);
        TeamUI.BuildLeaderSkillInfo(current_data.leader_hero_no);
        TeamUI.BuildSetSkillInfo(current_data.hero_no_list);
        TeamUI.BuildGroupButtonUI(mCurrentGroupType, mCurrentGroupIndex, GetGroupNameArray());
        TeamUI.BuildGroupTypeMenu(mCurrentGroupType);
        TeamUI.BuildTalentSectionMenu(mCurrentGroupType, current_data.talent_section);

        switch(mCurrentGroupType)
        {
            case tHeroManagementGroupData.EType.Social:
            case tHeroManagementGroupData.EType.GuildStruggle_Attack:
                TeamUI.UpdateHeroAverageValue( current_data.hero_no_list );
                break;
            default:
                TeamUI.HideAveraveInfo();
                break;
        }

        // The set-hero button is hidden for EventPVP parties and shown for all other types.
        if(mCurrentGroupType == tHeroManagementGroupData.EType.EventPVP)
            TeamUI.BuildSetHeroButton(false);
        else
            TeamUI.BuildSetHeroButton(true);
    }

    /// <summary>
    /// Rebuilds the scroll view for the current type and turns multi-sale mode off in the view.
    /// </summary>
    void BuildHeroListUI()
    {
        if(HeroListUI != null)
        {
            HeroListUI.BuildScrollView(mCurrentGroupType);
            HeroListUI.SetHeroSlotCount();
            HeroListUI.SetMultiFireMode(false);
        }
    }

    /// <summary>
    /// Returns one label per group button: four for Mission, five for NewLand, two for
    /// GuildStruggle_Space and one for each other type. GroupButtonClickCallback uses the button
    /// index to index the current type's group array.
    /// </summary>
    string[] GetGroupNameArray()
    {
        string[] return_array = null;
        switch(mCurrentGroupType)
        {
            case tHeroManagementGroupData.EType.Mission:
                return_array = new string[] {DataString.Get("UI_LABEL_TEAM1"), DataString.Get("UI_LABEL_TEAM2"), DataString.Get("UI_LABEL_TEAM3"), DataString.Get("UI_LABEL_TEAM4")};
                break;
            case tHeroManagementGroupData.EType.Social:
                return_array = new string[] {DataString.Get("UI_LABEL_STAR_SHAPE")};
                break;
            case tHeroManagementGroupData.EType.NewLand:
                return_array = new string[] {DataString.Get("UI_LABEL_NEWLAND_TEAM1"), DataString.Get("UI_LABEL_NEWLAND_TEAM2"), DataString.Get("UI_LABEL_NEWLAND_TEAM3"), DataString.Get("UI_LABEL_NEWLAND_TEAM4"), DataString.Get("UI_LABEL_NEWLAND_TEAM5")};
                break;
            case tHeroManagementGroupData.EType.NewLand_Temporary:
                return_array = new string[] {DataString.Get("UI_TEXT_TEMPORARY_LAND")};
                break;
            case tHeroManagementGroupData.EType.InfiniteOrdeal:
                return_array = new string[] {DataString.Get("UI_LABEL_TEAM1")};
                break;
            case tHeroManagementGroupData.EType.InfiniteChallenge:
                return_array = new string[] {DataString.Get("UI_LABEL_TEAM1")};
                break;
            case tHeroManagementGroupData.EType.EventPVP:
                return_array = new string[] {DataString.Get("UI_LABEL_TEAM1")};
                break;
            case tHeroManagementGroupData.EType.GuildStruggle_Space:
                return_array = new string[] {DataString.Get("UI_LABEL_GUILD_STRUGGLE_TEAM1"), DataString.Get("UI_LABEL_GUILD_STRUGGLE_TEAM2")};
                break;
            case tHeroManagementGroupData.EType.GuildStruggle_Attack:
                return_array = new string[] {DataString.Get("UI_LABEL_GUILD_STRUGGLE_ATTACK_TEAM")};
                break;
        }
        return return_array;
    }

    /// <summary>
    /// Opens the leader-change confirmation showing both heroes. change_callback runs only on OK,
    /// before the popup closes; Cancel only closes the popup.
    /// </summary>
    void AskChangeLeader(int current_leader_hero_no, int change_leader_hero_no, PopupBase.ResultHandler change_callback)
    {
        GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_ChangeLeader");
        GameObject popup_go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);
        cUIChangeLeaderPopup popup = popup_go.GetComponent<cUIChangeLeaderPopup>();

        popup.IsCallOnResume = false;

        cHeroInfo current = GlobalData.Instance.UserInfo.GetHero(current_leader_hero_no);
        cHeroInfo change = GlobalData.Instance.UserInfo.GetHero(change_leader_hero_no);
        popup.SetData(current, change);

        popup.clickOk = delegate()
        {
            if(change_callback != null)
                change_callback();
            popup.ClosePopup();
        };
        popup.clickCancel = delegate()
        {
            popup.ClosePopup();
        };
    }

    /// <summary>
    /// Opens a hero's detail after two refusals. Outside the tutorial, a negative hero number shows
    /// a notice. Heroes the user info reports as event-only are not shown.
    /// </summary>
    void ShowHeroDetail(int hero_no)
    {
        if(!cTutorialManager.Instance.IsTutorial() && hero_no < 0)
        {
            Popup.Show(DataString.Get("UI_TEXT_TUTORIAL_HERO_DONT_SHOW_DETAIL"));
            return;
        }

        if(GlobalData.Instance.UserInfo.IsOnlyEventHero(hero_no))
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_EVENT_HERO_DONT_SHOW_HERO_DETAIL"));
            return;
        }

        // EventPVP and GuildStruggle_Attack open the popup at once. Other types first save all
        // regular parties through SetPartyAll, and the popup opens only if that save succeeds.
        switch(mCurrentGroupType)
        {
            case tHeroManagementGroupData.EType.EventPVP:
            case tHeroManagementGroupData.EType.GuildStruggle_Attack:
                EnterHeroDetail(hero_no);
                break;
            default:
                SetPartyAll(EPartySaveType.Normal, delegate(bool is_success) {
                    if(is_success)
                    {
                        EnterHeroDetail(hero_no);
                    }
                });
                break;
        }
    }

    /// <summary>
    /// Opens the detail popup for one hero and hooks its actions back into the current group. The
    /// popup receives its hero and flags through static fields on cHeroDetail. current_data is
    /// captured here, so the popup's callbacks edit this group even if the selection changes later.
    /// </summary>
    void EnterHeroDetail(int hero_no)
    {
        tHeroManagementGroupData current_data = GetCurrentGroup();

        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailRenewal_New");
        if(prefab == null)
            Popup.Show("LocalDefine.ResourceLoad(UI/Popup_HeroDetail) Path Name is Wrong!!");
        cHeroInfo hero = GlobalData.Instance.UserInfo.GetHero(hero_no);
        GameObject popup_go = NGUITools.AddChild(null, prefab);
        cHeroDetail script = popup_go.GetComponent<cHeroDetail>();

        // Leader change is offered only for a hero that is in the current group and is not already
        // its leader.
        bool bCompareChange = current_data.IsContain(hero_no);
        cHeroDetail.mHero = hero;
        cHeroDetail.mbCompareChange = bCompareChange;
        cHeroDetail.mbChangeLeaderButtonEnabled = bCompareChange && current_data.leader_hero_no != hero_no;

        // The slot index is looked up when the user confirms. Only leader_hero_no and the leader
        // marker are updated here; the rest of the panel is rebuilt when the popup closes.
        script.OnChangeLeaderCallback = delegate()
        {
            AskChangeLeader(current_data.leader_hero_no, hero.hero_no, delegate() {
                int idx = current_data.GetHeroIndex(hero.hero_no);
                current_data.leader_hero_no = hero.hero_no;
                TeamUI.ChangeLeader(idx);
            });
        };

        // Puts new_hero_no into old_hero_no's slot through ChangeHero, which also runs the party
        // checks. The success popup is shown whether or not the old hero was found, and its OK
        // closes the detail popup.
        script.OnChangeHeroCallback = delegate(int old_hero_no, int new_hero_no)
        {
            int idx = current_data.GetHeroIndex(old_hero_no);
            if(idx >= 0)
            {
                ChangeHero(new_hero_no, idx);
                MakeDefault();
                TeamUI.BuildHeros(current_data.hero_no_list, current_data.leader_hero_no);
            }

            Popup.Show(DataString.Get("UI_LABEL_HERO_COMPARE_CHANGE"), DataString.Get("UI_LABEL_HERO_COMPARE_CHANGE_SUCCESS"), Popup.Type.OK).clickOk = delegate()
            {
                script.ClosePopup();
            };
        };

        // After the detail popup empties decks, all groups are reloaded from their sources through
        // RefreshSetData.
        script.OnAfterRemoveAllDeckCallback = RefreshSetData;

        // Runs as the detail popup closes. Event and guild attack parties not yet registered drop
        // heroes the user no longer owns, pick a new leader if needed, and are saved locally. Then
        // the hero list and both panels are rebuilt from current user data.
        script.prevCloseCallback = delegate()
        {
            switch(mCurrentGroupType)
            {
            case tHeroManagementGroupData.EType.EventPVP:
            case tHeroManagementGroupData.EType.GuildStruggle_Attack:
                {
                    // IsParticipate is asked with this group's group_no. The party is cleaned and
                    // saved locally only when it returns false.
                    if(!cEventPVPManager.Instance.IsParticipate(current_data.group_no))
                    {
                        for(int i=0; i<current_data.hero_no_list.Length; i++)
                        {
                            if(current_data.hero_no_list[i] == -1)
                                continue;

                            bool is_have_hero = GlobalData.Instance.UserInfo.IsHaveHeroByHeroNo(current_data.hero_no_list[i]);

                            if(!is_have_hero)
                                current_data.RemoveHero(current_data.hero_no_list[i]);
                        }

                        // The removals above may have taken the leader, so a leader is re-picked
                        // before saving.
                        current_data.AutoLeader();

                        // SavePartyLocal receives every type's result as built by IsChangeGroup,
                        // not only the current group's.
                        Dictionary<tHeroManagementGroupData.EType, tHeroManagementResultData> result_dic = IsChangeGroup();
                        tHeroManagementResultData[] convert_array = new tHeroManagementResultData[result_dic.Count];
                        int idx = 0;
                        var _enumerator = result_dic.GetEnumerator();
                        while(_enumerator.MoveNext())
                        {
                            var _pair = _enumerator.Current;
                            convert_array[idx++] = _pair.Value;
                        }

                        SavePartyLocal(convert_array);
                    }
                }
                break;
            }

            if(HeroListUI != null)
                HeroListUI.SetData(GlobalData.Instance.UserInfo.GetAllHeros());

            BuildTeamUI();
            BuildHeroListUI();
        };
    }

    /// <summary>
    /// 모든 그룹을 새로 빌드
    /// </summary>
    void RefreshSetData()
    {
        // Builds a fresh dictionary by asking cUIHeroManagement to make the data for each type
        // currently present. It then passes that dictionary to SetData with the full hero list.
        // SetData re-clones the baseline, so the reloaded data counts as unchanged afterwards.
        // Types absent from mGroupData are not reloaded.
        Dictionary<tHeroManagementGroupData.EType, tHeroManagementGroupData[]> data_array_dict = new Dictionary<tHeroManagementGroupData.EType, tHeroManagementGroupData[]>();
        var _enumerator = mGroupData.GetEnumerator();
        while(_enumerator.MoveNext())
        {
            var _pair = _enumerator.Current;
            tHeroManagementGroupData.EType group_type = _pair.Key;

            switch(group_type)
            {
                case tHeroManagementGroupData.EType.Mission: cUIHeroManagement.MakePartyDataWithMission(data_array_dict); break;
                case tHeroManagementGroupData.EType.Social: cUIHeroManagement.MakePartyDataWithSocial(data_array_dict); break;
                case tHeroManagementGroupData.EType.NewLand: cUIHeroManagement.MakePartyDataWithNewLand(data_array_dict); break;
                case tHeroManagementGroupData.EType.InfiniteOrdeal: cUIHeroManagement.MakePartyDataWithInfiniteOrdeal(data_array_dict); break;
                case tHeroManagementGroupData.EType.InfiniteChallenge: cUIHeroManagement.MakePartyDataWithInfiniteChallenge(data_array_dict); break;
                case tHeroManagementGroupData.EType.EventPVP: cUIHeroManagement.MakePartyDataWithEventPVP(data_array_dict); break;
                case tHeroManagementGroupData.EType.GuildStruggle_Space: cUIHeroManagement.MakePartyDataWithGuildStruggleSpace(data_array_dict); break;
                case tHeroManagementGroupData.EType.GuildStruggle_Attack: cUIHeroManagement.MakePartyDataWithGuildStruggleAttack(data_array_dict); break;
            }
        }

        SetData(mCurrentGroupType, mCurrentGroupIndex, data_array_dict, GlobalData.Instance.UserInfo.GetAllHeros());
    }

    /// <summary>
    /// Switches to another group of the current type; tapping the current button does nothing. For
    /// Mission the placement manager is told first. For NewLand the tap is refused with a notice
    /// when the user has no land at that position. A group whose group_no is -1 is not opened.
    /// </summary>
    void GroupButtonClickCallback(int index)
    {
        if(mCurrentGroupIndex == index)
            return;

        if(mCurrentGroupType == tHeroManagementGroupData.EType.Mission)
            cPlacementGroupManager.Instance.setCurrentGroupIndex(cPlacementGroupManager.GetClientToServerSortNo(index));

        if(mCurrentGroupType == tHeroManagementGroupData.EType.NewLand)
        {
            tNewLandInfo land_info = cNewLandManager.Instance.GetMyLandByLandPosition(index);
            if(land_info == null)
            {
                Popup.Show(DataString.Get("POPUP_TEXT_NEWLAND_EMPTY"));
                return;
            }
        }

        tHeroManagementGroupData current_data = mGroupData[mCurrentGroupType][index];
        if(current_data.group_no == -1)
            return;

        // The index changes and the team panel is rebuilt only after every check passes. The hero
        // list is not rebuilt because the type stays the same.
        mCurrentGroupIndex = index;
        BuildTeamUI();
        MakeDefault();
        ChangeState(EState.Normal);
    }

    /// <summary>
    /// Handles a type-menu tap and returns whether the type changed. The menu index maps to EType
    /// by adding 1, except index 5, which maps to GuildStruggle_Space instead of NewLand_Temporary.
    /// Examples: 0 gives Mission, 2 gives NewLand, 5 gives GuildStruggle_Space and 6 gives
    /// EventPVP.
    /// </summary>
    bool GroupTypeMenuClickCallback(int index)
    {
        tHeroManagementGroupData.EType _changed_group_type = (tHeroManagementGroupData.EType)(index+1);
        if(index == 5)
            _changed_group_type = tHeroManagementGroupData.EType.GuildStruggle_Space;

        // The method returns false without switching when the type is the same, absent from the
        // data or has an empty group array, or when its availability check fails.
        if(mCurrentGroupType == _changed_group_type)
            return false;

        if(!mGroupData.ContainsKey(_changed_group_type))
            return false;

        tHeroManagementGroupData[] group_data_array = mGroupData[_changed_group_type];
        if(group_data_array == null || group_data_array.Length <= 0)
            return false;

        // 변경가능한 조건인지 체크한다.
        if(!CheckTypeChange(_changed_group_type))
            return false;

        // A type change starts at group index 0. NewLand then moves to the first position holding
        // one of the user's lands.
        mCurrentGroupType = _changed_group_type;
        mCurrentGroupIndex = 0;

        // 뉴랜드 일시 인덱스를 내가 땅을 가지고 있는 곳으로 인덱스를 변경해준다.
        if(mCurrentGroupType == tHeroManagementGroupData.EType.NewLand)
        {
            // Scans positions 0 to 4. If the loop ends with i equal to 5, no land was found and
            // the method returns false.
            int i;
            for(i=0; i<5; i++)
            {
                tNewLandInfo land_info = cNewLandManager.Instance.GetMyLandByLandPosition(i);
                if(land_info != null)
                {
                    mCurrentGroupIndex = i;
                    break;
                }
            }

            if(i == 5)
                return false;
        }

        // Both panels are rebuilt, because the hero list's scroll view is built per type.
        BuildUI();
        MakeDefault();
        ChangeState(EState.Normal);

        return true;
    }

    /// <summary>
    /// Stores the chosen talent section on the current group and redraws only the talent menu.
    /// Choosing the section already set does nothing.
    /// </summary>
    void TalentSectionMenuClickCallback(int talent_section)
    {
        tHeroManagementGroupData current_data = GetCurrentGroup();
        if(current_data == null)
            return;

        if(current_data.talent_section == talent_section)
            return;

        current_data.talent_section = talent_section;
        TeamUI.BuildTalentSectionMenu(mCurrentGroupType, current_data.talent_section);
    }

    #region TYPE CHANGE AND CHECK

    /// <summary>
    /// Availability checks for switching type. Mission and Social pass. NewLand, InfiniteChallenge
    /// and GuildStruggle_Space have checks that show a reason popup. Any other type passes.
    /// </summary>
    bool CheckTypeChange(tHeroManagementGroupData.EType type)
    {
        switch(type)
        {
            case tHeroManagementGroupData.EType.Mission: return CheckTypeChangeWithMission();
            case tHeroManagementGroupData.EType.Social: return CheckTypeChangeWithSocial();
            case tHeroManagementGroupData.EType.NewLand: return CheckTypeChangeWithNewLand();
            case tHeroManagementGroupData.EType.InfiniteChallenge: return CheckTypeChangeWithInfiniteChallenge();
            case tHeroManagementGroupData.EType.GuildStruggle_Space: return CheckTypeChangeWithGuildStruggleSpace();
        }
        return true;
    }

    bool CheckTypeChangeWithMission()
    {
        return true;
    }

    bool CheckTypeChangeWithSocial()
    {
        return true;
    }
    /// <summary>
    /// Refused when the menu-lock manager reports lock id 68, or when the user's guild struggle
    /// info has no space parties.
    /// </summary>
    bool CheckTypeChangeWithGuildStruggleSpace()
    {
        if(cLockMenuManager.Instance.IsLock(68))
        {
            Popup.Show(DataString.Get("POPUP_TEXT_IMPOSSIBLE_GUILD_STRUGGLE"));
            return false;
        }

        if(cGuildStruggleManager.Instance.MyInfo.space_party_list.Count == 0)
        {
            Popup.Show(DataString.Get("POPUP_TEXT_IMPOSSIBLE_GUILD_STRUGGLE_EMPTY"));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Refused when lock id 57 is set or when the user owns no land.
    /// </summary>
    bool CheckTypeChangeWithNewLand()
    {
        if(cLockMenuManager.Instance.IsLock(57))
        {
            Popup.Show(DataString.Get("POPUP_TEXT_IMPOSSIBLE_NEWLAND_OPEN"));
            return false;
        }

        if(cNewLandManager.Instance.GetMyLandList().Count == 0)
        {
            Popup.Show(DataString.Get("POPUP_TEXT_IMPOSSIBLE_NEWLAND_EMPTY"));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Refused when lock id 13 is set.
    /// </summary>
    bool CheckTypeChangeWithInfiniteChallenge()
    {
        if(cLockMenuManager.Instance.IsLock(13))
        {
            Popup.Show(DataString.Get("POPUP_TEXT_IMPOSSIBLE_INFINITE_CHALLENGE_OPEN"));
            return false;
        }

        return true;
    }

    #endregion

    #region HERO CHECK
    /// <summary>
    /// True when some hero in hero_list has the same hero_info_no or the same character_no as hero.
    /// Auto placement uses it to keep one candidate per character.
    /// </summary>
    bool IsContainHeroOrSameCharacterNoByHeroList(List<cHeroInfo> hero_list, cHeroInfo hero)
    {
        for(int i=0; i<hero_list.Count; i++)
        {
            if(hero_list[i].hero_info_no == hero.hero_info_no || hero_list[i].hero_data.character_no == hero.hero_data.character_no)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the opposite of the checker's test, so a candidate is accepted only when the checker
    /// finds neither it nor a hero with the same character in hero_no_list. Auto placement passes
    /// an insert_index of -1.
    /// </summary>
    bool IsPossibleAutoPlacement(int[] hero_no_list, int insert_hero_no, int insert_index)
    {
        cUIHeroManagementPartyCheckerBase checker = cUIHeroManagementPartyCheckerBase.Instance(mCurrentGroupType);
        if(checker.IsContainHeroOrSameCharacterNo(hero_no_list, insert_hero_no, insert_index))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Asks the current type's checker whether insert_hero_no may go into insert_index of
    /// hero_no_list, passing mGroupData for checks across groups. A non-empty reason string means
    /// refusal. The reason is shown as a popup only when is_show_popup is set; auto placement
    /// leaves it off while scanning many heroes.
    /// </summary>
    bool CheckParty(int[] hero_no_list, int insert_hero_no, int insert_index, bool is_show_popup)
    {
        cUIHeroManagementPartyCheckerBase checker = cUIHeroManagementPartyCheckerBase.Instance(mCurrentGroupType);
        string reason = checker.IsPossible(mGroupData, hero_no_list, insert_hero_no, insert_index);
        if(!string.IsNullOrEmpty(reason))
        {
            if(is_show_popup)
                cUIHeroManagementPartyCheckerBase.ShowPopup(reason);
            return false;
        }
        return true;
    }

    /// <summary>
    /// True when any group of any type holds hero_no; such heroes cannot be marked for sale.
    /// </summary>
    bool CheckGroupWithInHero(int hero_no)
    {
        var _enumerator = mGroupData.GetEnumerator();
        while(_enumerator.MoveNext())
        {
            var _pair = _enumerator.Current;
            tHeroManagementGroupData[] group_data_array = _pair.Value;
            for(int i = 0; i < group_data_array.Length; i++)
            {
                if(group_data_array[i].IsContain(hero_no))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Gate for adding one hero to the sale selection, checked in this order. First, a selection
    /// already holding 10 heroes brings up a yes/no popup that offers to sell the marked heroes
    /// now. Then hero number -999 is refused, then heroes sitting in any party, then heroes whose
    /// status blocks selling. Each refusal shows a popup.
    /// </summary>
    bool CheckFirePossible(int hero_no)
    {
        if(mMultiFireHeroList.Count >= 10)
        {
            Popup.Show(DataString.Get("UI_LABEL_MULTI_SELL_HERO_TITLE"), DataString.Get("UI_LABEL_MULTI_SELL_HERO_ASK"), Popup.Type.YESNO).clickOk = delegate()
            {
                MultiFire();
            };
            return false;
        }

        if(hero_no == -999)
        {
            Popup.Show(DataString.Get("UI_ALERT_IMPOSSIBLE_FIRE"), DataString.Get("UI_ALERT_IMPOSSIBLE_FIRE_HERO"));
            return false;
        }

        if(CheckGroupWithInHero(hero_no))
        {
            Popup.Show(DataString.Get("UI_ALERT_IMPOSSIBLE_FIRE"), DataString.Get("UI_ALERT_IMPOSSIBLE_SELL_BY_GROUP"));
            return false;
        }

        if(!IsPossibleFireHeroStatus(hero_no))
            return false;

        return true;
    }

    /// <summary>
    /// Handles a tap on a team slot; index is the slot, and hero may be null for an empty slot.
    /// Depending on mState the tap selects a hero, sets the leader, or places or inspects the
    /// selected hero.
    /// </summary>
    void TeamHeroSelectCallback(int index, cHeroInfo hero)
    {
        tHeroManagementGroupData current_data = GetCurrentGroup();
        var _hero_no = current_data.hero_no_list[index];

        // On NewLand and GuildStruggle_Space panels, tapping an empty slot with nothing selected
        // cancels everything. In leader mode, empty slots are ignored on these panels.
        if(TeamUI.TeamMenuType == tHeroManagementGroupData.EType.NewLand || TeamUI.TeamMenuType == tHeroManagementGroupData.EType.GuildStruggle_Space)
        {
            if(_hero_no == -1 && mSelectedHero == null)
            {
                GlobalCancel();
                return;
            }

            if(mState == EState.LeaderChange && _hero_no == -1)
            {
                return;
            }
        }

        switch(mState)
        {
            // In Normal mode a filled slot becomes the selection and the state moves to
            // PositionChange. An empty slot leaves mSelectedHero null and the state unchanged.
            case EState.Normal:
                mSelectedHero = hero;
                if(hero != null)
                {
                    ChangeState(EState.PositionChange);
                    TeamUI.SetSelectMode(index);
                    if(HeroListUI != null)
                        HeroListUI.SelectHero(_hero_no);
                }
                break;
            // Leader mode refuses empty slots and the current leader. The state returns to Normal
            // before the popup opens, and the leader changes only when the user confirms.
            case EState.LeaderChange:
                {
                    if(current_data.hero_no_list[index] < 0)
                        return;

                    if(current_data.leader_hero_no == current_data.hero_no_list[index])
                    {
                        Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HERO_LEADER_CURRENT_SELECTED_HERO"));
                        return;
                    }

                    MakeDefault();
                    ChangeState(EState.Normal);
                    AskChangeLeader(current_data.leader_hero_no, current_data.hero_no_list[index], delegate() {
                        current_data.leader_hero_no = current_data.hero_no_list[index];
                        TeamUI.ChangeLeader(index);
                        TeamUI.BuildLeaderSkillInfo(current_data.leader_hero_no);

                        // Guild attack parties are written to local data immediately after the
                        // leader changes, together with every type's current result.
                        if(TeamUI.TeamMenuType == tHeroManagementGroupData.EType.GuildStruggle_Attack)
                            SavePartyLocal( GetResultDataArray() );
                    });
                }
                break;
            // Second tap after a selection. Tapping the slot that already holds the selected hero
            // opens its detail; any other slot receives the selected hero.
            case EState.PositionChange:
                ChangeState(EState.Normal);
                // 선택한 박스가 갖고있던 곳과 같다면 디테일로 보낸다.
                if(mSelectedHero != null && mSelectedHero.hero_no == _hero_no)
                {
                    MakeDefault();
                    ShowHeroDetail(_hero_no);
                }
                // 아니라면 슬롯을 교체 - 각 그룹마다 다른 조건 체크
                else
                {
                    // An EventPVP party cannot be edited once the user is registered in the
                    // current event.
                    if(current_data != null && current_data.type == tHeroManagementGroupData.EType.EventPVP && cEventPVPManager.Instance.IsParticipate(cEventPVPManager.Instance.CurrEventPVPSeq))
                    {
                        MakeDefault();
                        Popup.Show(DataString.Get("UI_TEXT_ALREADY_EVENT_PVP_PARTY_SET"));
                        return;
                    }

                    int insert_hero_no = -1;
                    int remove_hero_no = -1;
                    // remove_hero_no receives the team panel's item index for the selected hero,
                    // or -1 when the panel reports none; insert_hero_no is the selected hero's
                    // number. With no selection both stay -1.
                    if(mSelectedHero != null)
                    {
                        remove_hero_no = TeamUI.GetHeroItemIndex(mSelectedHero);
                        insert_hero_no = mSelectedHero.hero_no;
                    }

                    // Guild space parties refuse a selected hero that has no item in the team
                    // panel.
                    if(current_data.type == tHeroManagementGroupData.EType.GuildStruggle_Space && remove_hero_no == -1)
                    {
                        Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_STRUGGLE_CANT_CHANGE_HERO"));
                        return;
                    }

                    // A copy of the slots taken before the change lets the set-skill display
                    // compare the old and new membership.
                    int[] before_hero_no_list = new int[current_data.hero_no_list.Length];
                    for(int i=0; i<before_hero_no_list.Length; i++)
                        before_hero_no_list[i] = current_data.hero_no_list[i];

                    ChangeHero(insert_hero_no, index);
                    MakeDefault();
                    TeamUI.BuildHeros(current_data.hero_no_list, current_data.leader_hero_no);
                    TeamUI.BuildLeaderSkillInfo(current_data.leader_hero_no);
                    TeamUI.BuildSetSkillInfoAndEffect(before_hero_no_list, current_data.hero_no_list);
                    // When the team panel had an item for the selected hero, both that item index
                    // and the target slot get the insert effect; otherwise only the target slot
                    // does.
                    if(remove_hero_no != -1)
                        TeamUI.ShowInsertHeroEffect(new int[] {remove_hero_no, index});
                    else
                        TeamUI.ShowInsertHeroEffect(new int[] {index});

                    SoundChangeHeroPlay();
                }
                break;
            case EState.MultiFire:
                break;
        }

        List<cBattleLocationInfo> block_list = cGlobalPlacement.Instance.GetLocations();
    }

    /// <summary>
    /// Flattens IsChangeGroup's dictionary into an array, the form that SavePartyLocal takes.
    /// </summary>
    public tHeroManagementResultData[] GetResultDataArray()
    {
        Dictionary<tHeroManagementGroupData.EType, tHeroManagementResultData> result_dict = IsChangeGroup();

        tHeroManagementResultData[] _convert_array = new tHeroManagementResultData[result_dict.Count];
        int count = 0;
        var _enumerator = result_dict.GetEnumerator();
        while(_enumerator.MoveNext())
        {
            var _pair = _enumerator.Current;
            _convert_array[count++] = _pair.Value;
        }

        return _convert_array;
    }

    void SoundChangeHeroPlay()
    {
        ESoundManager.Instance.Play(1780, false);
    }

    /// <summary>
    /// Places insert_hero_no at insert_index if the type's checker allows it; a refusal shows its
    /// reason and clears the selection. If the hero already sits in another slot, the two slots
    /// swap. Example: [10,20,30,-1,-1] with leader 10, inserting 30 at slot 0, gives
    /// [30,20,10,-1,-1] and 10 stays leader. Inserting outside hero 50 at slot 0 instead gives
    /// [50,20,30,-1,-1], and 50 becomes leader.
    /// </summary>
    void ChangeHero(int insert_hero_no, int insert_index)
    {
        tHeroManagementGroupData current_data = GetCurrentGroup();
        if(!CheckParty(current_data.hero_no_list, insert_hero_no, insert_index, true))
        {
            MakeDefault();
            return;
        }
        // 이미 포함되어있는 존재인가?
        int idx = current_data.GetHeroIndex(insert_hero_no);

        // The old occupant is remembered so it can move into the inserted hero's former slot.
        int prev_hero_no = current_data.hero_no_list[insert_index];

        current_data.hero_no_list[insert_index] = insert_hero_no;

        // 팀 박스 UI에 이미 포함되어 있는애라면 이동시켜줘야한다.
        if(idx >= 0 && idx != insert_index)
            current_data.hero_no_list[idx] = prev_hero_no;

        // Leadership passes to the newcomer only when it replaced the leader and came from outside
        // the party. In a swap the old leader stays in the party and keeps the role.
        if(current_data.leader_hero_no == prev_hero_no && idx < 0)
        {
            current_data.leader_hero_no = insert_hero_no;
            TeamUI.ChangeLeader(insert_index);
        }

        // Final guard: if the leader is no longer in any slot, AutoLeader picks one.
        if(!current_data.IsContain(current_data.leader_hero_no))
            current_data.AutoLeader();
    }

    /// <summary>
    /// Removes the hero in slot index from the current group. It is refused for an EventPVP party
    /// already registered in the current event and for guild space parties.
    /// </summary>
    void TeamHeroRemoveCallback(int index, cHeroInfo hero)
    {
        tHeroManagementGroupData current_data = GetCurrentGroup();
        if(current_data != null && current_data.type == tHeroManagementGroupData.EType.EventPVP && cEventPVPManager.Instance.IsParticipate(cEventPVPManager.Instance.CurrEventPVPSeq))
        {
            ChangeState(EState.Normal);
            MakeDefault();

            Popup.Show(DataString.Get("UI_TEXT_ALREADY_EVENT_PVP_PARTY_SET"));
            return;
        }

        if(current_data != null && current_data.type == tHeroManagementGroupData.EType.GuildStruggle_Space)
        {
            ChangeState(EState.Normal);
            MakeDefault();

            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_STRUGGLE_CANT_CHANGE_HERO"));
            return;
        }

        // For types other than NewLand and GuildStruggle_Space, the current group must keep at
        // least one positive hero number. When only one or none remains and no slot holds -999, a
        // notice is shown. If a slot holds -999, removing any other hero plays a story dialog
        // instead, while removing -999 itself goes ahead.
        if(TeamUI.TeamMenuType != tHeroManagementGroupData.EType.NewLand && TeamUI.TeamMenuType != tHeroManagementGroupData.EType.GuildStruggle_Space && !current_data.IsPossibleRemove())
        {
            if(!current_data.IsContain(-999))
            {
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HERO_EXIST_PARTY_PHRASE1"));
                return;
            }
            else if(hero.hero_no != -999)
            {
                float start_depth = 76;
                if(PopupBase.PopupCount > 0)
                    start_depth = 87;

                UICamera.CameraSort();
                cStoryDialogBox.SetMaxDepth(start_depth);
                
                var _story_data = cStoryDataLoader.LoadStoryGroup(1, 90001);
                cStoryDialogBox.showStory(_story_data, true);
                return;
            }
        }

        // Leadership is checked before the slot is cleared, because afterwards the slot no longer
        // holds the leader's number.
        bool is_leader = current_data.hero_no_list[index] == current_data.leader_hero_no;
        current_data.hero_no_list[index] = -1;
        if(is_leader)
            current_data.AutoLeader();

        ChangeState(EState.Normal);
        MakeDefault();
        TeamUI.BuildHeros(current_data.hero_no_list, current_data.leader_hero_no);
        TeamUI.BuildLeaderSkillInfo(current_data.leader_hero_no);
        TeamUI.BuildSetSkillInfo(current_data.hero_no_list);

        List<cBattleLocationInfo> block_list = cGlobalPlacement.Instance.GetLocations();
    }

    /// <summary>
    /// A long press opens details only for positive hero numbers, so empty slots and -999 are
    /// ignored.
    /// </summary>
    void TeamHeroLongTouchCallback(int index, cHeroInfo hero)
    {
        tHeroManagementGroupData current_data = GetCurrentGroup();
        int hero_no = current_data.hero_no_list[index];

        if(hero_no > 0)
            ShowHeroDetail(hero_no);
    }

    /// <summary>
    /// Toggles leader-pick mode. From Normal, PositionChange or MultiFire it clears selections and
    /// highlights the candidate slots; in leader mode it returns to Normal. It is refused for an
    /// EventPVP party already registered in the current event.
    /// </summary>
    void LeaderChangeCallback()
    {
        tHeroManagementGroupData current_data = GetCurrentGroup();
        if(current_data != null && current_data.type == tHeroManagementGroupData.EType.EventPVP && cEventPVPManager.Instance.IsParticipate(cEventPVPManager.Instance.CurrEventPVPSeq))
        {
            Popup.Show(DataString.Get("UI_TEXT_ALREADY_EVENT_PVP_PARTY_SET"));
            return;
        }

        switch(mState)
        {
            case EState.Normal:
                MakeDefault();
                ChangeState(EState.LeaderChange);
                TeamUI.SetSelectModeWithLeader(current_data.hero_no_list, current_data.leader_hero_no);
                break;
            case EState.LeaderChange:
                ChangeState(EState.Normal);
                MakeDefault();
                break;
            case EState.PositionChange:
                MakeDefault();
                ChangeState(EState.LeaderChange);
                TeamUI.SetSelectModeWithLeader(current_data.hero_no_list, current_data.leader_hero_no);
                break;
            case EState.MultiFire:
                MakeDefault();
                ChangeState(EState.LeaderChange);
                TeamUI.SetSelectModeWithLeader(current_data.hero_no_list, current_data.leader_hero_no);
                break;
        }
    }

    /// <summary>
    /// Opens the combo set popup with the combos that GetContainHeroComboSkillByHeroList returns
    /// for the user's heroes, fully owned combos first. Nothing opens when the list is empty. The
    /// chosen set comes back through ChangeHeroSetCallback.
    /// </summary>
    void TakeSetHeroCallback()
    {
        List<DataFormComboSkill> combo_skill_list = GameData.Instance.mComboSkill.GetContainHeroComboSkillByHeroList(GlobalData.Instance.UserInfo.GetAllHeros());

        combo_skill_list = SortingComboSkillList(combo_skill_list);

        if(combo_skill_list == null || combo_skill_list.Count <= 0)
            return;        

        GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_HeroComboSet");
        GameObject popup_go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);
        cPopupHeroComboSet combo_popup = popup_go.GetComponent<cPopupHeroComboSet>();            
        combo_popup.SetData(combo_skill_list, cUIComboSetItem.EnterType.HEROMANAGEMENT);
        combo_popup.OnChangeSetDelegate = ChangeHeroSetCallback;

    }

    /// <summary>
    /// Puts combos whose first combo_count heroes are all owned before the rest: y's flag is
    /// compared with x's, so true sorts first. List.Sort is not stable, so the order within each
    /// half is not kept. The list is sorted in place and returned.
    /// </summary>
    List<DataFormComboSkill> SortingComboSkillList(List<DataFormComboSkill> skill_data)
    {
        skill_data.Sort(delegate(DataFormComboSkill x, DataFormComboSkill y)
                        {
                            int[] x_list = new int[]{x.combo_hero1_no, x.combo_hero2_no, x.combo_hero3_no, x.combo_hero4_no, x.combo_hero5_no, x.combo_hero6_no};
                            int[] y_list = new int[]{y.combo_hero1_no, y.combo_hero2_no, y.combo_hero3_no, y.combo_hero4_no, y.combo_hero5_no, y.combo_hero6_no};

                            bool x_result = true;
                            for(int i=0; i<x.combo_count; ++i)
                            {                            
                                if(!GlobalData.Instance.UserInfo.IsHaveHero(x_list[i]))
                                    x_result = false;                                                                           
                            }

                            bool y_result = true;
                            for(int i=0; i<y.combo_count; ++i)
                            {                            
                                if(!GlobalData.Instance.UserInfo.IsHaveHero(y_list[i]))
                                    y_result = false;                                                                           
                            }                               
                            return y_result.CompareTo(x_result);
                        });

        return skill_data;
    }

    void UpdateHeroUniqueSkill()
    {
        List<DataFormComboSkill> heroUniqueSkillList = GameData.Instance.mComboSkill.GetContainHeroComboSkillByHeroList(GlobalData.Instance.UserInfo.GetAllHeros());
    }

    /// <summary>
    /// Inserts a combo set into the current group while keeping existing members where possible; it
    /// is not allowed for InfiniteChallenge and GuildStruggle_Space. Set members already in the
    /// party are dropped first, then members sharing a character with incoming heroes are cleared.
    /// Empty slots are filled next. After that come non-leader members outside the set, and only
    /// then the leader.
    /// </summary>
    void ChangeHeroSetCallback(List<int> insert_hero_no_list)
    {
        if(mCurrentGroupType == tHeroManagementGroupData.EType.InfiniteChallenge)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_INFINITE_CHALLENGE_DONT_APPLY_COMBO_SET"));
            return;
        }

        if(mCurrentGroupType == tHeroManagementGroupData.EType.GuildStruggle_Space)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_STRUGGLE_DONT_APPLY_COMBO_SET"));
            return;
        }

        cUIHeroManagementPartyCheckerBase checker = cUIHeroManagementPartyCheckerBase.Instance(mCurrentGroupType);
        tHeroManagementGroupData current_data = GetCurrentGroup();

        // save_list keeps the full requested set, because insert_hero_no_list is trimmed as heroes
        // are placed. Trimming changes the caller's list too.
        List<int> save_list = new List<int>();
        for(int i=0; i<insert_hero_no_list.Count; i++)
            save_list.Add(insert_hero_no_list[i]);

        for(int i=0; i<insert_hero_no_list.Count; i++)
        {
            var insert_hero_no = insert_hero_no_list[i];
            for(int j=0; j<current_data.hero_no_list.Length; j++)
            {
                if(current_data.hero_no_list[j] == insert_hero_no)
                {
                    // RemoveAt(i--) steps the index back, so the element that moved into position
                    // i is checked next.
                    insert_hero_no_list.RemoveAt(i--);
                    break;
                }
            }
        }

        if(insert_hero_no_list.Count > 0)
        {
            // 인서트 할려는 캐릭터와 같은 캐릭터넘버를 가진 부대원을 밀어낸다.
            for(int i=0; i<current_data.hero_no_list.Length; i++)
            {
                // A slot whose hero the checker reports as sharing a character with an incoming
                // hero is emptied, so incoming heroes can take those places.
                if(checker.IsContainSameCharacterNo(insert_hero_no_list.ToArray(), current_data.hero_no_list[i], -1))
                {
                    current_data.hero_no_list[i] = -1;
                }
            }
        }

        // Empty slots are filled in slot order with the remaining heroes.
        if(insert_hero_no_list.Count > 0)
        {
             // 신경쓰지말고 넣는다.
            for(int i=0; i<current_data.hero_no_list.Length; i++)
            {
                if(current_data.hero_no_list[i] != -1)
                    continue;

                current_data.hero_no_list[i] = insert_hero_no_list[0];
                insert_hero_no_list.RemoveAt(0);

                if(insert_hero_no_list.Count <= 0)
                    break;
            }
        }

        if(insert_hero_no_list.Count > 0)
        {
            // 리더가 아니면서 밀어낼 so 캐릭터가 하나도 없는 부대원을 밀어낸다.
            for(int i=0; i<current_data.hero_no_list.Length; i++)
            {
                // Slots holding the leader or a member of the requested set are kept; other
                // members are replaced.
                if(current_data.hero_no_list[i] == current_data.leader_hero_no)
                    continue;

                if(checker.IsContainHero(save_list.ToArray(), current_data.hero_no_list[i]))
                    continue;

                current_data.hero_no_list[i] = insert_hero_no_list[0];
                insert_hero_no_list.RemoveAt(0);

                if(insert_hero_no_list.Count <= 0)
                    break;
            }
        }

        // If heroes are still left, the leader's slot is overwritten too, and AutoLeader below
        // picks a new leader. Example: [1,2,3,4,-1] with leader 1 and set {3,7,8}. 3 is already
        // in, 7 fills slot 4 and 8 replaces 2, giving [1,8,3,4,7] with leader 1 kept.
        if(insert_hero_no_list.Count > 0)
        {
            // 이젠 리더도 밀어낸다!
            for(int i=0; i<current_data.hero_no_list.Length; i++)
            {
                if(current_data.hero_no_list[i] != current_data.leader_hero_no)
                    continue;

                current_data.hero_no_list[i] = insert_hero_no_list[0];
                insert_hero_no_list.RemoveAt(0);

                if(insert_hero_no_list.Count <= 0)
                    break;
            }
        }
        
        MakeDefault();
        ChangeState(EState.Normal);

        // If the old leader was overwritten, AutoLeader makes the last non-empty slot the leader.
        current_data.AutoLeader();

        TeamUI.BuildHeros(current_data.hero_no_list, current_data.leader_hero_no);
        TeamUI.BuildLeaderSkillInfo(current_data.leader_hero_no);
        TeamUI.BuildSetSkillInfo(current_data.hero_no_list);
    }

    /// <summary>
    /// Fills empty slots with the user's heroes; types that refuse auto placement stop at
    /// IsPossibleAutoPlacement. Candidates must pass the party checker and not duplicate a hero or
    /// character in the party or among earlier candidates. Slots 0 to 2 take candidates sorted by
    /// CompareHeroInfoDef. Slots 3 and 4 take the rest, re-sorted by CompareHeroInfoStr. The slot
    /// array must have at least five entries.
    /// </summary>
    void AutoPlacementCallback()
    {
        if(!IsPossibleAutoPlacement())
            return;

        tHeroManagementGroupData current_data = GetCurrentGroup();

        // For InfiniteOrdeal, members that fail the current stage's restriction are removed first
        // so their slots can be refilled.
        if(mCurrentGroupType == tHeroManagementGroupData.EType.InfiniteOrdeal)
        {
            // 제약조건을 뽑아온다!
            DataFormInfiniteOrdeal info = GameData.Instance.mInfiniteOrdeal.Get(GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id);
            for(int i = 0; i < current_data.hero_no_list.Length; i++)
            {
                if(current_data.hero_no_list[i] == -1)
                    continue;

                cHeroInfo hero = GlobalData.Instance.UserInfo.GetHero(current_data.hero_no_list[i]);

                if(hero == null )
                    continue;

                // 제약조건에 통과하지 못했다면..
                bool state = LocalDefine.IsInfiniteOrdealRestrictionWithSingleHero(hero, info.restriction, info.restriction_count);
                if(state == false)
                    current_data.hero_no_list[i] = -1;
            }
        }

        List<cHeroInfo> final_list = new List<cHeroInfo>();
        List<int> set_final_list = new List<int>();
        var _en = GlobalData.Instance.UserInfo.mMercenaries.GetEnumerator();
        while(_en.MoveNext())
        {
            var _pair = _en.Current;
            cHeroInfo hero = _pair.Value;
            // hero_no_list does not change during this loop, so candidates are checked only
            // against the existing party. IsContainHeroOrSameCharacterNoByHeroList then keeps
            // candidates apart from each other.
            if(!CheckParty(current_data.hero_no_list, hero.hero_no, -1, false))
                continue;
            // 또 다른 체크, 웅장한 체크! A.K.A 가문 체크
            if(!IsPossibleAutoPlacement(current_data.hero_no_list, hero.hero_no, -1))
                continue;
            // some 캐릭터가 하나라도 포함되어 있지 않나 체크
            if(IsContainHeroOrSameCharacterNoByHeroList(final_list, hero))
                continue;

            final_list.Add(hero);
            set_final_list.Add(hero.hero_no);
        }

        // 자동 배치이므로 랭크의 영향을 받지 않도록, str 랭크가 높은 순서로 정렬해본다.
        final_list.Sort(new cHeroInfo.CompareHeroInfoDef());

        // Front slots are filled only where they hold -1.
        for(int i=0; i<3; i++)
        {
            if(current_data.hero_no_list[i] == -1 && final_list.Count > 0)
            {
                current_data.hero_no_list[i] = final_list[0].hero_no;
                final_list.Remove(final_list[0]);
            }
        }

        // 후열 부터 랭크의 영향을 받게 해줘야 해서 정렬
        final_list.Sort(new cHeroInfo.CompareHeroInfoStr());
        // Back slots test for a value below 0, so any negative number there, not only -1, is
        // replaced.
        for(int i=3; i<5; i++)
        {
            if(current_data.hero_no_list[i] < 0 && final_list.Count > 0)
            {
                current_data.hero_no_list[i] = final_list[0].hero_no;
                final_list.Remove(final_list[0]);
            }
        }

        // If the leader is not in the party, the first slot with a positive number becomes leader.
        // AutoLeader, by contrast, takes the last slot that is not -1.
        bool is_contain_leader = false;
        for(int i=0; i<current_data.hero_no_list.Length; i++)
        {
            if(current_data.hero_no_list[i] == current_data.leader_hero_no)
                is_contain_leader = true;
        }

        if(!is_contain_leader)
        {
            for(int i=0; i<current_data.hero_no_list.Length; i++)
            {
                if(current_data.hero_no_list[i] > 0)
                {
                    current_data.leader_hero_no = current_data.hero_no_list[i];
                    break;
                }
            }
        }

        MakeDefault();
        ChangeState(EState.Normal);
        TeamUI.BuildHeros(current_data.hero_no_list, current_data.leader_hero_no);
        TeamUI.BuildLeaderSkillInfo(current_data.leader_hero_no);
        TeamUI.BuildSetSkillInfo(current_data.hero_no_list);
    }

    /// <summary>
    /// Says whether auto placement may run for the current type and shows a notice when it may not.
    /// EventPVP, InfiniteChallenge and GuildStruggle_Attack are refused outright. InfiniteOrdeal
    /// depends on the current stage's restriction. Other types are allowed.
    /// </summary>
    bool IsPossibleAutoPlacement()
    {
        switch(mCurrentGroupType)
        {
            case tHeroManagementGroupData.EType.EventPVP:
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_AUTO_PLACEMENT_IMPOSSIBLE_EVENT_PVP"));
                return false;
            case tHeroManagementGroupData.EType.InfiniteChallenge:
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_AUTO_PLACEMENT_IMPOSSIBLE_INFINITE_CHALLENGE"));
                return false;
            case tHeroManagementGroupData.EType.GuildStruggle_Attack:
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_AUTO_PLACEMENT_IMPOSSIBLE_GUILD_STRUGGLE_ATTACK"));
                return false;

            // 자쿠캐 제한에 따라 자동배치 관련하여 문구를 줘야한다.
            case tHeroManagementGroupData.EType.InfiniteOrdeal:
                {
                    // Missing ordeal progress or stage data refuses without a popup.
                    if(GlobalData.Instance.UserInfo.InfiniteOrdealInfo == null)
                        return false;

                    DataFormInfiniteOrdeal info = GameData.Instance.mInfiniteOrdeal.Get(GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id);
                    if(info == null)
                        return false;

                    switch(info.restriction)
                    {
                    // 에너지 제약, T+1 T+2 T+3 - 자동배치시 EMPTY_HERO_NO로 설정해준다.
                    case DataFormInfiniteOrdeal.eRestriction.TYPE_ENERGY:
                    // 지정 클래스 제약 - 자동배치시 EMPTY_HERO_NO로 설정해준다.
                    case DataFormInfiniteOrdeal.eRestriction.FIXED_CLASS:
                    // 진영 제약 - 자동배치시 EMPTY_HERO_NO로 설정해준다.
                    case DataFormInfiniteOrdeal.eRestriction.FIXED_FORCE:
                    // 진영 2종류 제약 - 자동배치시 EMPTY_HERO_NO로 설정해준다.
                    case DataFormInfiniteOrdeal.eRestriction.FIXED_FORCE_TWO_KIND:
                    // 진영 3종류 제약 - 자동배치시 EMPTY_HERO_NO로 설정해준다.
                    case DataFormInfiniteOrdeal.eRestriction.FIXED_FORCE_THREE_KIND:
                    // 속성 제약
                    case DataFormInfiniteOrdeal.eRestriction.FIXED_TYPE:
                    // 지정 학원 제약
                    case DataFormInfiniteOrdeal.eRestriction.FIXED_SCHOOL:
                    // 지정 학원 2가지 제약
                    case DataFormInfiniteOrdeal.eRestriction.FIXED_SCHOOL_TWO_KIND:
                    // 계열 제약
                    case DataFormInfiniteOrdeal.eRestriction.FIXED_STYLE:
                    // SPD 제약
                    case DataFormInfiniteOrdeal.eRestriction.SPD:
                    case DataFormInfiniteOrdeal.eRestriction.MAX_RANK:
                        // For these restrictions auto placement is allowed only when
                        // restriction_count is 0; any other count shows the notice and refuses.
                        if(info.restriction_count == 0)
                            return true;
                        else
                        {
                            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_AUTO_PLACEMENT_IMPOSSIBLE_INFINITE_ORDEAL"));
                            return false;
                        }
                    // 아래 항목은 영웅 단일로 체크해서 무리 빠꾸를 먹이지 않도록..
                    case DataFormInfiniteOrdeal.eRestriction.MAX_STAT_POINT:
                    // 스탯별 최대치 제약
                    case DataFormInfiniteOrdeal.eRestriction.MAX_STAT_POINT_ST:
                    case DataFormInfiniteOrdeal.eRestriction.MAX_STAT_POINT_WI:
                    case DataFormInfiniteOrdeal.eRestriction.MAX_STAT_POINT_DE:
                    case DataFormInfiniteOrdeal.eRestriction.MAX_STAT_POINT_DX:
                    case DataFormInfiniteOrdeal.eRestriction.MAX_STAT_POINT_MA:
                        // Stat-limit restrictions allow auto placement whatever their count.
                        // Restrictions not listed fall through to the final true.
                        return true;
                    }
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// Empties every slot except the leader's and refreshes the slots and set info; the leader info
    /// is not rebuilt because the leader stays. It is refused for guild space parties.
    /// </summary>
    void RemoveAllCallback()
    {
        tHeroManagementGroupData current_data = GetCurrentGroup();
        if(current_data != null && current_data.type == tHeroManagementGroupData.EType.GuildStruggle_Space)
        {
            ChangeState(EState.Normal);
            MakeDefault();

            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_STRUGGLE_CANT_CHANGE_HERO"));
            return;
        }

        current_data.ResetExceptLeaderHero();
        MakeDefault();
        TeamUI.BuildHeros(current_data.hero_no_list, current_data.leader_hero_no);
        TeamUI.BuildSetSkillInfo(current_data.hero_no_list);
    }

    /// <summary>
    /// True when any group of group_type contains hero_no; false when the type is absent.
    /// </summary>
    public bool IsActiveSubGroupTieCallback(tHeroManagementGroupData.EType group_type, int hero_no)
    {
        if(!mGroupData.ContainsKey(group_type))
            return false;

        for(int i=0; i<mGroupData[group_type].Length; i++)
        {
            if(mGroupData[group_type][i].IsContain(hero_no))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Answers whether a hero-list item should show a tie, chosen by param[0]. Code 0 means a
    /// Mission group, 1 a Social group, 2 and 3 NewLand groups, 4 the Search status, 5 the Hire
    /// status and 6 guild space membership. A hero that cannot be found gives false.
    /// </summary>
    bool IsActiveTieHeroCallback(int hero_no, params int[] param)
    {
        switch(mCurrentGroupType)
        {
            // Guild attack panels answer only codes 4, 5 and 6. Code 6 asks the guild struggle
            // manager's party data rather than mGroupData.
            case tHeroManagementGroupData.EType.GuildStruggle_Attack:
                {
                    if(param[0] == 4)
                    {
                        cHeroInfo current_hero = GlobalData.Instance.UserInfo.GetHero(hero_no);
                        if(current_hero == null)
                            return false;

                        return current_hero.hero_status == cHeroInfo.EHeroStatus.Search;
                    }
                    else if(param[0] == 5)
                    {
                        cHeroInfo current_hero = GlobalData.Instance.UserInfo.GetHero(hero_no);
                        if(current_hero == null)
                            return false;

                        return current_hero.hero_status == cHeroInfo.EHeroStatus.Hire;
                    }
                    else if(param[0] == 6)
                    {
                        bool is_mercenary = cGuildStruggleManager.Instance.MyInfo.IsContainPartyHero(hero_no);
                        return is_mercenary;
                    }
                }
                return false;
            // On land panels, code 2 means the land group being edited and code 3 means any other
            // land group.
            case tHeroManagementGroupData.EType.NewLand:
            case tHeroManagementGroupData.EType.NewLand_Temporary:
                {
                    if(param == null || param.Length <= 0)
                        return false;

                    if(param[0] == 0)
                    {
                        if(!mGroupData.ContainsKey(tHeroManagementGroupData.EType.Mission))
                            return false;

                        for(int i=0; i<mGroupData[tHeroManagementGroupData.EType.Mission].Length; i++)
                        {
                            if(mGroupData[tHeroManagementGroupData.EType.Mission][i].IsContain(hero_no))
                                return true;
                        }
                        return false;
                    }
                    else if(param[0] == 1)
                    {
                        if(!mGroupData.ContainsKey(tHeroManagementGroupData.EType.Social))
                            return false;

                        for(int i=0; i<mGroupData[tHeroManagementGroupData.EType.Social].Length; i++)
                        {
                            if(mGroupData[tHeroManagementGroupData.EType.Social][i].IsContain(hero_no))
                                return true;
                        }
                        return false;
                    }
                    else if(param[0] == 2)
                    {
                        if(!mGroupData.ContainsKey(tHeroManagementGroupData.EType.NewLand))
                            return false;
                        if(mGroupData[tHeroManagementGroupData.EType.NewLand][mCurrentGroupIndex].IsContain(hero_no))
                            return true;
                        return false;
                    }
                    else if(param[0] == 3)
                    {
                        if(!mGroupData.ContainsKey(tHeroManagementGroupData.EType.NewLand))
                            return false;
                        for(int i=0; i<mGroupData[tHeroManagementGroupData.EType.NewLand].Length; i++)
                        {
                            if(i == mCurrentGroupIndex)
                                continue;

                            if(mGroupData[tHeroManagementGroupData.EType.NewLand][i].IsContain(hero_no))
                                return true;
                        }
                        return false;
                    }
                    else if(param[0] == 4)
                    {
                        cHeroInfo current_hero = GlobalData.Instance.UserInfo.GetHero(hero_no);
                        if(current_hero == null)
                            return false;

                        return current_hero.hero_status == cHeroInfo.EHeroStatus.Search;
                    }
                    else if(param[0] == 5)
                    {
                        cHeroInfo current_hero = GlobalData.Instance.UserInfo.GetHero(hero_no);
                        if(current_hero == null)
                            return false;

                        return current_hero.hero_status == cHeroInfo.EHeroStatus.Hire;
                    }
                    else if(param[0] == 6)
                    {
                        if(!mGroupData.ContainsKey(tHeroManagementGroupData.EType.GuildStruggle_Space))
                            return false;
                        for(int i=0; i<mGroupData[tHeroManagementGroupData.EType.GuildStruggle_Space].Length; i++)
                        {
                            if(mGroupData[tHeroManagementGroupData.EType.GuildStruggle_Space][i].IsContain(hero_no))
                                return true;
                        }
                        return false;
                    }
                }
                return false;
            // On other panels, code 2 covers every land group, and code 3 has no branch and
            // returns false.
            default:
                {
                    if(param == null || param.Length <= 0)
                        return false;

                    if(param[0] == 0)
                    {
                        if(!mGroupData.ContainsKey(tHeroManagementGroupData.EType.Mission))
                            return false;

                        for(int i=0; i<mGroupData[tHeroManagementGroupData.EType.Mission].Length; i++)
                        {
                            if(mGroupData[tHeroManagementGroupData.EType.Mission][i].IsContain(hero_no))
                                return true;
                        }
                        return false;
                    }
                    else if(param[0] == 1)
                    {
                        if(!mGroupData.ContainsKey(tHeroManagementGroupData.EType.Social))
                            return false;

                        for(int i=0; i<mGroupData[tHeroManagementGroupData.EType.Social].Length; i++)
                        {
                            if(mGroupData[tHeroManagementGroupData.EType.Social][i].IsContain(hero_no))
                                return true;
                        }
                        return false;
                    }
                    else if(param[0] == 2)
                    {
                        if(!mGroupData.ContainsKey(tHeroManagementGroupData.EType.NewLand))
                            return false;

                        for(int i=0; i<mGroupData[tHeroManagementGroupData.EType.NewLand].Length; i++)
                        {
                            if(mGroupData[tHeroManagementGroupData.EType.NewLand][i].IsContain(hero_no))
                                return true;
                        }
                        return false;
                    }
                    else if(param[0] == 4)
                    {
                        cHeroInfo current_hero = GlobalData.Instance.UserInfo.GetHero(hero_no);
                        if(current_hero == null)
                            return false;

                        return current_hero.hero_status == cHeroInfo.EHeroStatus.Search;
                    }
                    else if(param[0] == 5)
                    {
                        cHeroInfo current_hero = GlobalData.Instance.UserInfo.GetHero(hero_no);
                        if(current_hero == null)
                            return false;

                        return current_hero.hero_status == cHeroInfo.EHeroStatus.Hire;
                    }
                    else if(param[0] == 6)
                    {
                        if(!mGroupData.ContainsKey(tHeroManagementGroupData.EType.GuildStruggle_Space))
                            return false;
                        for(int i=0; i<mGroupData[tHeroManagementGroupData.EType.GuildStruggle_Space].Length; i++)
                        {
                            if(mGroupData[tHeroManagementGroupData.EType.GuildStruggle_Space][i].IsContain(hero_no))
                                return true;
                        }
                        return false;
                    }
                }
                return false;
        }
    }

    /// <summary>
    /// Builds the tie label for a hero-list item with the same param[0] codes as
    /// IsActiveTieHeroCallback. It returns an empty string when nothing applies.
    /// </summary>
    string GroupTieNameHeroCallback(int hero_no, params int[] param)
    {
        string tie_string = string.Empty;

        switch(mCurrentGroupType)
        {
            case tHeroManagementGroupData.EType.GuildStruggle_Attack:
                {
                    if(param[0] == 4)
                    {
                        var current_hero = GlobalData.Instance.UserInfo.GetHero(hero_no);
                        if(current_hero.hero_status == cHeroInfo.EHeroStatus.Search)
                            tie_string = DataString.Get("UI_LABEL_EXPLORE");
                    }
                    else if(param[0] == 5)
                    {
                        var current_hero = GlobalData.Instance.UserInfo.GetHero(hero_no);
                        if(current_hero.hero_status == cHeroInfo.EHeroStatus.Hire)
                            tie_string = DataString.Get("UI_TEXT_MERCENARY");
                    }
                    else if(param[0] == 6)
                    {
                        bool is_mercenary = cGuildStruggleManager.Instance.MyInfo.IsContainPartyHero(hero_no);
                        if(is_mercenary)
                            tie_string = DataString.Get("UI_TEXT_GUILD_STRUGGLE_SPACE");
                    }
                }
                break;
            case tHeroManagementGroupData.EType.NewLand:
            case tHeroManagementGroupData.EType.NewLand_Temporary:
                {
                    if(param == null || param.Length <= 0)
                        break;

                    // Mission ties list 1-based team numbers joined by commas, followed by the
                    // UI_LABEL_TEAM text. Example: a hero in Mission groups 0 and 2 gets 1, 3
                    // followed by that text.
                    if(param[0] == 0)
                    {
                        bool is_mission = false;
                        for(int i=0; i<mGroupData[tHeroManagementGroupData.EType.Mission].Length; i++)
                        {
                            if(mGroupData[tHeroManagementGroupData.EType.Mission][i].IsContain(hero_no))
                            {
                                if(is_mission)
                                    tie_string += ", ";
                                tie_string += (i+1);
                                is_mission = true;
                            }
                        }
                        if(is_mission)
                            tie_string += DataString.Get("UI_LABEL_TEAM");
                    }
                    else if(param[0] == 1)
                    {
                        for(int i=0; i<mGroupData[tHeroManagementGroupData.EType.Social].Length; i++)
                        {
                            if(mGroupData[tHeroManagementGroupData.EType.Social][i].IsContain(hero_no))
                            {
                                tie_string = DataString.Get("UI_LABEL_STAR_SHAPE");
                                break;
                            }
                        }
                    }
                    else if(param[0] == 2)
                    {
                        // On land panels, code 2 labels heroes in the land being edited and code 3
                        // labels heroes in the other lands.
                        if(mGroupData[tHeroManagementGroupData.EType.NewLand][mCurrentGroupIndex].IsContain(hero_no))
                        {
                            tie_string = DataString.Get("UI_TEXT_GARISSON");
                        }
                    }
                    else if(param[0] == 3)
                    {
                        for(int i=0; i<mGroupData[tHeroManagementGroupData.EType.NewLand].Length; i++)
                        {
                            if(i == mCurrentGroupIndex)
                                continue;

                            if(mGroupData[tHeroManagementGroupData.EType.NewLand][i].IsContain(hero_no))
                            {
                                tie_string = DataString.Get("UI_TEXT_GARISSON");
                                break;
                            }
                        }
                    }
                    else if(param[0] == 4)
                    {
                        var current_hero = GlobalData.Instance.UserInfo.GetHero(hero_no);
                        if(current_hero.hero_status == cHeroInfo.EHeroStatus.Search)
                            tie_string = DataString.Get("UI_LABEL_EXPLORE");
                    }
                    else if(param[0] == 5)
                    {
                        var current_hero = GlobalData.Instance.UserInfo.GetHero(hero_no);
                        if(current_hero.hero_status == cHeroInfo.EHeroStatus.Hire)
                            tie_string = DataString.Get("UI_TEXT_MERCENARY");
                    }
                    else if(param[0] == 6)
                    {
                        for(int i=0; i<mGroupData[tHeroManagementGroupData.EType.GuildStruggle_Space].Length; i++)
                        {
                            if(mGroupData[tHeroManagementGroupData.EType.GuildStruggle_Space][i].IsContain(hero_no))
                            {
                                // Only the first two guild space groups have labels; a hero found
                                // in a later group gets none.
                                if(i == 0)
                                    tie_string = DataString.Get("UI_LABEL_GUILD_STRUGGLE_TEAM1");
                                else if(i == 1)
                                    tie_string = DataString.Get("UI_LABEL_GUILD_STRUGGLE_TEAM2");
                                break;
                            }
                        }
                    }
                }
                break;
            default:
                {
                    if(param == null || param.Length <= 0)
                        break;

                    if(param[0] == 0)
                    {
                        bool is_mission = false;
                        for(int i=0; i<mGroupData[tHeroManagementGroupData.EType.Mission].Length; i++)
                        {
                            if(mGroupData[tHeroManagementGroupData.EType.Mission][i].IsContain(hero_no))
                            {
                                if(is_mission)
                                    tie_string += ", ";
                                tie_string += (i+1);
                                is_mission = true;
                            }
                        }
                        if(is_mission)
                            tie_string += DataString.Get("UI_LABEL_TEAM");
                    }
                    else if(param[0] == 1)
                    {
                        for(int i=0; i<mGroupData[tHeroManagementGroupData.EType.Social].Length; i++)
                        {
                            if(mGroupData[tHeroManagementGroupData.EType.Social][i].IsContain(hero_no))
                            {
                                tie_string = DataString.Get("UI_LABEL_STAR_SHAPE");
                                break;
                            }
                        }
                    }
                    else if(param[0] == 2)
                    {
                        // Outside land panels, codes 2 and 3 both label a hero found in any land
                        // group.
                        for(int i=0; i<mGroupData[tHeroManagementGroupData.EType.NewLand].Length; i++)
                        {
                            if(mGroupData[tHeroManagementGroupData.EType.NewLand][i].IsContain(hero_no))
                            {
                                tie_string = DataString.Get("UI_TEXT_GARISSON");
                                break;
                            }
                        }
                    }
                    else if(param[0] == 3)
                    {
                        for(int i=0; i<mGroupData[tHeroManagementGroupData.EType.NewLand].Length; i++)
                        {
                            if(mGroupData[tHeroManagementGroupData.EType.NewLand][i].IsContain(hero_no))
                            {
                               tie_string = DataString.Get("UI_TEXT_GARISSON");
                               break;
                            }
                        }
                    }
                    else if(param[0] == 4)
                    {
                        var current_hero = GlobalData.Instance.UserInfo.GetHero(hero_no);
                        if(current_hero.hero_status == cHeroInfo.EHeroStatus.Search)
                            tie_string = DataString.Get("UI_LABEL_EXPLORE");
                    }
                    else if(param[0] == 5)
                    {
                        var current_hero = GlobalData.Instance.UserInfo.GetHero(hero_no);
                        if(current_hero.hero_status == cHeroInfo.EHeroStatus.Hire)
                            tie_string = DataString.Get("UI_TEXT_MERCENARY");
                    }
                    else if(param[0] == 6)
                    {
                        for(int i=0; i<mGroupData[tHeroManagementGroupData.EType.GuildStruggle_Space].Length; i++)
                        {
                            if(mGroupData[tHeroManagementGroupData.EType.GuildStruggle_Space][i].IsContain(hero_no))
                            {
                                if(i == 0)
                                    tie_string = DataString.Get("UI_LABEL_GUILD_STRUGGLE_TEAM1");
                                else if(i == 1)
                                    tie_string = DataString.Get("UI_LABEL_GUILD_STRUGGLE_TEAM2");
                                break;
                            }
                        }
                    }
                }
                break;
        }

        return tie_string;
    }

    /// <summary>
    /// Keeps a list item's check mark in step with the sale selection whenever the view asks for an
    /// update.
    /// </summary>
    void UpdateHeroListItemCallback(cUIHeroManagementHeroListItem hero_list_item, cHeroInfo hero)
    {
        if(mMultiFireHeroList.Contains(hero.hero_no))
            hero_list_item.ShowCheckImage(true);
        else
            hero_list_item.ShowCheckImage(false);
    }

    /// <summary>
    /// Handles a tap on a hero-list item according to mState. Selecting highlights the hero's team
    /// slot (GetHeroIndex gives -1 when the hero is not in the party) and enters PositionChange, so
    /// the next team-slot tap places the hero. Tapping the selected hero again opens its detail.
    /// </summary>
    void HeroListItemSelectCallback(cUIHeroManagementHeroListItem hero_list_item, cHeroInfo hero)
    {
        tHeroManagementGroupData current_data = GetCurrentGroup();
        switch(mState)
        {
            case EState.Normal:
                // 선택한 캐릭터 정보와 동일하다면
                if(mSelectedHero == hero)
                {
                    ChangeState(EState.Normal);
                    ShowHeroDetail(hero.hero_no);
                    MakeDefault();
                }
                else
                {
                    mSelectedHero = hero;
                    TeamUI.SetSelectMode(current_data.GetHeroIndex(hero.hero_no));
                    if(HeroListUI != null)
                        HeroListUI.SelectHero(hero.hero_no);

                    ChangeState(EState.PositionChange);
                }
                break;
            // A list tap in leader mode leaves leader mode and selects the hero for placement
            // instead.
            case EState.LeaderChange:
                mSelectedHero = hero;
                TeamUI.SetSelectMode(current_data.GetHeroIndex(hero.hero_no));
                if(HeroListUI != null)
                    HeroListUI.SelectHero(hero.hero_no);

                ChangeState(EState.PositionChange);
                break;
            case EState.PositionChange:
                // 선택한것과 리스트를 선택한것이 같다면 일단 리셋 후 정보 보기
                if(mSelectedHero == hero)
                {
                    ChangeState(EState.Normal);
                    ShowHeroDetail(hero.hero_no);
                    MakeDefault();
                }
                else
                {
                    mSelectedHero = hero;
                    TeamUI.SetSelectMode(current_data.GetHeroIndex(hero.hero_no));
                    if(HeroListUI != null)
                        HeroListUI.SelectHero(hero.hero_no);

                    ChangeState(EState.PositionChange);
                }
                break;
            // In sale mode a tap toggles the hero: removing needs no check, adding must pass
            // CheckFirePossible. The displayed cost and count are recomputed from the whole
            // selection each time.
            case EState.MultiFire:
                if(mMultiFireHeroList.Contains(hero.hero_no))
                {
                    mMultiFireHeroList.Remove(hero.hero_no);
                    hero_list_item.ShowCheckImage(false);
                    if(HeroListUI != null)
                        HeroListUI.SetMultiFireCost(HeroListUI.GetMultiFireCost(mMultiFireHeroList), mMultiFireHeroList.Count);
                    break;
                }
                else
                {
                    if(!CheckFirePossible(hero.hero_no))
                        return;

                    mMultiFireHeroList.Add(hero.hero_no);
                    hero_list_item.ShowCheckImage(true);
                    if(HeroListUI != null)
                        HeroListUI.SetMultiFireCost(HeroListUI.GetMultiFireCost(mMultiFireHeroList), mMultiFireHeroList.Count);
                }
                break;
        }
    }

    /// <summary>
    /// Offers to buy more hero slots for stars, refusing once the base slot count reaches 500. The
    /// price and amount come from shop info when it exists; otherwise 200 and 10 are used.
    /// </summary>
    void BuyHeroInvenCallback()
    {
        if(GlobalData.Instance.UserInfo.OriginalMaxHeroSlot >= 500)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_DONT_EXPAND_HEROSLOT"));
            return;
        }

        var itemCost = 200;
        var itemSize = 10;
        var itemData = MetaData.GetNetShopInfo(102, 1);
        if(itemData != null)
        {
            itemCost = itemData.prime_cost;
            itemSize = itemData.amount;
        }

        var titleStr = DataString.Get("POPUP_ASK_BUY_HERO_INVEN_ADD_TITLE");
        var subTitleStr = DataString.Get("POPUP_ASK_BUY_HERO_INVEN_ADD_SUB_TITLE");
        var contentStr = DataString.Get("POPUP_ASK_BUY_HERO_INVEN_ADD", "<>STAR<>", itemCost, "<>SLOT<>", itemSize);
        GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_Buy_Slot");
        GameObject popup_go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);
        cUIBuySomething script = popup_go.GetComponent<cUIBuySomething>();
        script.SetData(MoneyCostType.STAR, itemCost, titleStr, subTitleStr, contentStr);
        // On confirm, a star balance below the price opens the star charge popup and keeps this
        // popup open. Otherwise the popup closes and the purchase request is sent.
        script.BuySomethingCallback = delegate()
        {
            if(GlobalData.Instance.UserInfo.mStar < itemCost)
            {
                LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR, false);
            }
            else
            {
                script.ClosePopup();
                QueryBuyHeroInven();
            }
        };
    }

    /// <summary>
    /// Sends the slot purchase under a network screen lock. OnFinish removes the lock and, on
    /// success, reports the new slot count and rebuilds the hero list for the larger capacity.
    /// </summary>
    void QueryBuyHeroInven()
    {
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = delegate(bool is_success) {
            ScreenLock.Instance.UnLock();

            if(is_success)
            {
                var itemSize = 10;
                var itemData = MetaData.GetNetShopInfo(102, 1);
                if(itemData != null)
                {
                    itemSize = itemData.amount;
                }
                Popup.Show(DataString.Get("POPUP_BUY_HERO_INVEN_TITLE"), DataString.Get("POPUP_BUY_HERO_INVEN_PHRASE", "<>ADD<>", itemSize, "<>EA<>", GlobalData.Instance.UserInfo.mMaxHeroSlot.ToString()), Popup.Type.OK);
                BuildHeroListUI();
            }
        };
        Protocol.BuyHeroInven(new tNetworkReceiver(this, ResultBuyHeroInven, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// Result handler for the slot purchase. Any status other than 200 reports failure (0) to the
    /// request queue, after an error popup unless the error is global. On success the base and VIP
    /// slot counts and the star balance are replaced with the server's values.
    /// </summary>
    void ResultBuyHeroInven(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int result = res.Status;
        if(result != 200)
        {
            if(res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate()
            {
                next_step_callback(0);
            };
            return;
        }

        JsonData data = res.ResultJson;
        cUserInfo userinfo = GlobalData.Instance.UserInfo;

        // The slot_cnt, mercenary_add_cnt_for_vip and star fields must be present in the response;
        // each is cast directly to int.
        userinfo.OriginalMaxHeroSlot = (int)data["slot_cnt"];
        userinfo.VipMaxHeroSlot = (int)data["mercenary_add_cnt_for_vip"];
        userinfo.mStar = (int)data["star"];
        next_step_callback(1);
    }

    /// <summary>
    /// Opens the bulk-sale popup. Its sell action first saves all regular parties, re-takes the
    /// baseline and then runs the auto sale. The popup closes and the list refreshes only when the
    /// sale reports Success.
    /// </summary>
    void MultiFireStartCallback()
    {
        GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_Multiple_Sales_Hero");
        GameObject popup_go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);
        cUIAutoSellHero popup = popup_go.GetComponent<cUIAutoSellHero>();

        popup.HeroFireCallback = delegate()
        {
            SetPartyAll(EPartySaveType.Normal, delegate(bool is_success) {
                if(is_success)
                {
                    CloneGroupData();
                    cAutoSellAndRegisterManager.Instance.OnAutoSellHero(delegate(cAutoSellAndRegisterManager.EResult result) {
                        if(result == cAutoSellAndRegisterManager.EResult.Success)
                        {
                            popup.ClosePopup();
                            MultiFireResultProcess();
                        }
                    });
                }
            });
        };
    }

    /// <summary>
    /// Ends sale mode. Cancel clears the selection and switches the view back; otherwise the marked
    /// heroes go to MultiFire.
    /// </summary>
    void MultiFireCallback(bool is_cancel)
    {
        if(is_cancel)
        {
            ChangeState(EState.Normal);
            mMultiFireHeroList.Clear();
            MakeDefault();

            if(HeroListUI != null)
                HeroListUI.SetMultiFireMode(false);
        }
        else
            MultiFire();
    }

    // 팔수 없는 상태인가
    bool IsPossibleFireHeroStatus(int hero_no)
    {
        cUserInfo user_info = GlobalData.Instance.UserInfo;
        cHeroInfo current_hero = user_info.GetHero(hero_no);

        // Heroes posted to land, hired out or searching cannot be sold, and each case shows its
        // own popup. hero_no must name a hero in user data, since its status is read directly.
        switch(current_hero.hero_status)
        {
            case cHeroInfo.EHeroStatus.Posting:
                Popup.Show(DataString.Get("UI_ALERT_IMPOSSIBLE_FIRE"), DataString.Get("POPUP_ALERT_BATCHED_HERO_TO_NEWLAND_IS_NOT_FIRE"));
                return false;
            case cHeroInfo.EHeroStatus.Hire:
                Popup.Show(DataString.Get("UI_ALERT_IMPOSSIBLE_FIRE"), DataString.Get("POPUP_ALERT_BATCHED_HERO_TO_HIRE_SOLDIER_IS_NOT_FIRE"));
                return false;
            case cHeroInfo.EHeroStatus.Search:
                Popup.Show(DataString.Get("UI_ALERT_IMPOSSIBLE_FIRE"), DataString.Get("POPUP_ALERT_BATCHED_HERO_TO_SEARCH_IS_NOT_FIRE"));
                return false;
        }

        return true;
    }

    /// <summary>
    /// True when any marked hero has grade 3 or higher; MultiFire asks for confirmation in that
    /// case.
    /// </summary>
    bool IsFireOverThreeGrade()
    {
        cUserInfo user_info = GlobalData.Instance.UserInfo;
        for(int i=0; i<mMultiFireHeroList.Count; i++)
        {
            cHeroInfo hero_info = user_info.GetHero(mMultiFireHeroList[i]);
            if(hero_info.hero_data.grade >= 3)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Sells the marked heroes, after a yes/no confirmation when any has grade 3 or higher. An
    /// empty selection does nothing.
    /// </summary>
    void MultiFire()
    {
        if(mMultiFireHeroList.Count <= 0)
            return;

        if(IsFireOverThreeGrade())
        {
            Popup.Show(DataString.Get("UI_LABEL_MULTI_SELL_HERO_TITLE"), DataString.Get("UI_LABEL_MULTI_SELL_HERO_OVER_GRADE"), Popup.Type.YESNO).clickOk = delegate()
            {
                QueryMultiFire();
            };
        }
        else
            QueryMultiFire();
    }

    void SoundHeroSellPlay()
    {
        ESoundManager.Instance.Play(1781, false);
    }

    /// <summary>
    /// Saves all regular parties first and sells only if that save succeeds. The baseline is
    /// re-taken right after the save, so change detection starts from the saved state. The sale
    /// runs under a screen lock and, on success, plays the sale sound and reloads the hero list.
    /// </summary>
    void QueryMultiFire()
    {
        SetPartyAll(EPartySaveType.Normal, delegate(bool is_success) {
            if(is_success)
            {
                CloneGroupData();

                ScreenLock.Instance.LockNetwork();
                Protocol.OnFinish = delegate(bool hero_sell_is_success) {
                    ScreenLock.Instance.UnLock();

                    if(hero_sell_is_success)
                    {
                        SoundHeroSellPlay();
                        MultiFireResultProcess();
                    }
                };
                Protocol.HeroSell(mMultiFireHeroList.ToArray(), new tNetworkReceiver(this, ResultSellHeroItem, cNetworkManager.ERetryType.ForceRetry));
            }
        });
    }

    /// <summary>
    /// Reloads the hero list from user data after a sale, so sold heroes disappear and the slot
    /// count updates.
    /// </summary>
    void MultiFireResultProcess()
    {
        cUserInfo user_info = GlobalData.Instance.UserInfo;

        if(HeroListUI != null)
        {
            HeroListUI.SetData(user_info.GetAllHeros());
            HeroListUI.BuildScrollView(mCurrentGroupType);
            HeroListUI.SetHeroSlotCount();
        }
    }

    /// <summary>
    /// Computes the changed groups now and hands them to QuerySetPartyAll. result_callback gets
    /// true on success or when nothing needed sending. It is invoked without a null check, so it
    /// must be supplied.
    /// </summary>
    public void SetPartyAll(EPartySaveType save_type, cNetworkManager.RequestFinishDelegate result_callback)
    {
        Dictionary<tHeroManagementGroupData.EType, tHeroManagementResultData> result_dict = IsChangeGroup();
        QuerySetPartyAll(save_type, result_dict, delegate(bool is_success) {
            result_callback(is_success);
        });
    }

    /// <summary>
    /// Result handler for selling heroes. Statuses other than 200 report failure as in the other
    /// handlers; on success the gold balance is set from current_gold.
    /// </summary>
    void ResultSellHeroItem(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int result = res.Status;
        if(result != 200)
        {
            if(res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate()
            {
                next_step_callback(0);
            };
            return;
        }

        JsonData data = res.ResultJson;

        int current_gold = Util.ParseInt(data["current_gold"]);
        cUserInfo user_info = GlobalData.Instance.UserInfo;
        user_info.mGold = current_gold;

        next_step_callback(1);
    }

    /// <summary>
    /// Turns one type's groups into an array with one entry per group, each entry holding that
    /// group's rows from GetPartyArrayWithSetPartyAll. A type missing from result_dict gives an
    /// empty array. Empty groups give zero-length entries, so entry positions still match group
    /// indexes.
    /// </summary>
    public int[][][] MakePartyList(Dictionary<tHeroManagementGroupData.EType, tHeroManagementResultData> result_dict, tHeroManagementGroupData.EType type)
    {
        List<int[][]> config_list = new List<int[][]>();
        tHeroManagementResultData current_layout_data = null;
        if(!result_dict.ContainsKey(type))
            return config_list.ToArray();

        current_layout_data = result_dict[type];

        if(current_layout_data == null)
            return config_list.ToArray();

        // 새로운 대지가 선택된 상황일때
        if(type == cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand_Temporary)
        {
            
        }
        else if(type == cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand)
        {
            for(int i=0; i<current_layout_data.group_data.Length; i++)
            {
                int[][] data = current_layout_data.group_data[i].GetPartyArrayWithSetPartyAll();
                config_list.Add(data);
            }
        }
        else
        {
            for(int i=0; i<current_layout_data.group_data.Length; i++)
            {
                int[][] data = current_layout_data.group_data[i].GetPartyArrayWithSetPartyAll();
                config_list.Add(data);
            }
        }

        return config_list.ToArray();
    }

    /// <summary>
    /// Saves parties of the chosen kind. With no changes, the data is only written locally and
    /// request_callback gets true. Otherwise Normal validates the parties and sends them, EventPVP
    /// joins or updates the event party, and GuildStruggle_Attack writes locally. For the server
    /// saves, SavePartyLocal runs only in the success paths.
    /// </summary>
    void QuerySetPartyAll(EPartySaveType save_type, Dictionary<tHeroManagementGroupData.EType, tHeroManagementResultData> result, cNetworkManager.RequestFinishDelegate request_callback)
    {
        // This order fixes the indexes into party_list_result below. For Normal they are 0
        // Mission, 1 Social, 2 NewLand, 3 InfiniteOrdeal, 4 InfiniteChallenge and 5
        // GuildStruggle_Space; for the other kinds, index 0 is the single type.
        List<tHeroManagementGroupData.EType> check_type_list = new List<tHeroManagementGroupData.EType>();
        switch(save_type)
        {
            case EPartySaveType.Normal:
                check_type_list.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission);
                check_type_list.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.Social);
                check_type_list.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand);
                check_type_list.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteOrdeal);
                check_type_list.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteChallenge);
                check_type_list.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Space);
                break;
            case EPartySaveType.EventPVP:
                check_type_list.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.EventPVP);
                break;
            case EPartySaveType.GuildStruggle_Attack:
                check_type_list.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Attack);
                break;
        }

        List<int[][][]> party_list_result = new List<int[][][]>();
        for(int i=0; i<check_type_list.Count; i++)
            party_list_result.Add(MakePartyList(result, check_type_list[i]));

        // Scans every type in result, not only the listed ones. A changed guild space group sets
        // is_space_change, and any other changed group sets is_change_server.
        bool is_change_server = false;
        bool is_space_change = false;
        var _enumerator = result.GetEnumerator();
        while(_enumerator.MoveNext())
        {
            var _pair = _enumerator.Current;
            for(int i=0; i<_pair.Value.group_data.Length; i++)
            {
                if(_pair.Value.is_change[i])
                {
                    if(_pair.Key == cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Space)
                        is_space_change = true;
                    else
                        is_change_server = true;
                    break;
                }
            }
        }

        // Nothing changed: write every type locally and report success without a request.
        if(!is_change_server && !is_space_change)
        {
            // 바뀐것이 없다면 로컬 저장 후 끝낸다.
            tHeroManagementResultData[] convert_array = new tHeroManagementResultData[result.Count];
            int idx = 0;
            var _enumerator2 = result.GetEnumerator();
            while(_enumerator2.MoveNext())
            {
                var _pair = _enumerator2.Current;
                convert_array[idx++] = _pair.Value;
            }
            SavePartyLocal(convert_array);

            if(request_callback != null)
                request_callback(true);

            return;
        }

        switch(save_type)
        {
            case EPartySaveType.Normal:
                // set_party_all 프로토콜 전용
                int leader_hero_no = cPlacementGroupManager.Instance.getGroupInfo(1).mLeaderHeroNo;
                // The leader sent with the save comes from placement group 1, overridden below by
                // the Social party's leader when Social is present. If that placement leader is
                // not found, the method returns here without calling request_callback.
                cHeroInfo leader_hero = GlobalData.Instance.UserInfo.GetHero(leader_hero_no);
                if(leader_hero == null)
                    return;

                int leader_hero_info_no;
                leader_hero_info_no = leader_hero.hero_info_no;

                // 현재 리더가 영웅으로 셋팅되어있는 타입이 있는지 보고 갱신한다.
                if(result.ContainsKey(cUIHeroManagementController.tHeroManagementGroupData.EType.Social))
                {
                    // The hero record number follows the Social leader only when that hero is
                    // found. Otherwise the record number from placement group 1 is sent alongside
                    // the new hero number.
                    cUIHeroManagementController.tHeroManagementResultData _temp_result = result[cUIHeroManagementController.tHeroManagementGroupData.EType.Social];
                    leader_hero_no = _temp_result.group_data[0].leader_hero_no;
                    leader_hero = GlobalData.Instance.UserInfo.GetHero(leader_hero_no);
                    if(leader_hero != null)
                        leader_hero_info_no = leader_hero.hero_info_no;
                }

                // 서버와 통신이 유발되야한다면 서버와 통신한다.
                if(!IsPossibleSavePartyToServer(party_list_result))
                    return;

                // 미션
                int[][] mission_party_list = new int[][] {	new int[]{-1,-1,-1,-1,-1},
                                                                    new int[]{-1,-1,-1,-1,-1},
                                                                    new int[]{-1,-1,-1,-1,-1},
                                                                    new int[]{-1,-1,-1,-1,-1},
                                                                    new int[]{-1,-1,-1,-1,-1},
                                                                    new int[]{-1,-1,-1,-1,-1},
                                                                    new int[]{-1,-1,-1,-1,-1}
                                                                  };

                // Mission-style parties go into seven fixed rows of five slots, -1 when unused.
                // Row 0 holds the Social party and rows 1 onward the Mission groups. Row 5 holds
                // InfiniteOrdeal and row 6 InfiniteChallenge when present. The leader index and
                // talent section arrays are parallel, and unfilled rows keep 0 in both. A
                // validation failure just above also returns without calling request_callback.
                int[] mission_leader_index = new int[7];
                int[] mission_talent_section = new int[7];

                // 1번 소셜 그룹 셋팅
                mission_party_list[0] = GetPartyIntArray(party_list_result[1][0]);
                mission_leader_index[0] = GetPartyLeaderIndex(party_list_result[1][0]);
                mission_talent_section[0] = GetPartyTalentSection(party_list_result[1][0]);

                // 2,3,4,5번 그룹 셋팅
                for(int i=0; i<party_list_result[0].Length; i++)
                {
                    // With four Mission groups this fills rows 1 to 4, matching the minimum that
                    // IsPossibleSavePartyToServer requires.
                    mission_party_list[i+1] = GetPartyIntArray(party_list_result[0][i]);
                    mission_leader_index[i+1] = GetPartyLeaderIndex(party_list_result[0][i]);
                    mission_talent_section[i+1] = GetPartyTalentSection(party_list_result[0][i]);
                }

                // 6번 무한루프 셋팅(앞에서 부터 삽입됨)
                if(party_list_result[3].Length > 0)
                {
                    mission_party_list[5] = GetPartyIntArray(party_list_result[3][0]);
                    mission_leader_index[5] = GetPartyLeaderIndex(party_list_result[3][0]);
                    mission_talent_section[5] = GetPartyTalentSection(party_list_result[3][0]);
                }

                // 7번 무한도전 셋팅
                if(party_list_result[4].Length > 0)
                {
                    mission_party_list[6] = GetPartyIntArray(party_list_result[4][0]);
                    mission_leader_index[6] = GetPartyLeaderIndex(party_list_result[4][0]);
                    mission_talent_section[6] = GetPartyTalentSection(party_list_result[4][0]);
                }

                // 신대륙 셋팅
                List<int[]> 	land_party_list = new List<int[]>();
                // Land parties are sent as parallel lists, and empty land groups are skipped. Each
                // entry's land_seq is the group_no read back from its rows.
                List<int> 	land_leader_index = new List<int>();
                List<int> 	land_seq = new List<int>();
                List<int> 	land_talent_section = new List<int>();
                for(int i=0; i<party_list_result[2].Length; i++)
                {
                    if(party_list_result[2][i].Length <= 0)
                        continue;

                    land_party_list.Add(GetPartyIntArray(party_list_result[2][i]));
                    land_leader_index.Add(GetPartyLeaderIndex(party_list_result[2][i]));
                    land_talent_section.Add(GetPartyTalentSection(party_list_result[2][i]));
                    land_seq.Add(GetPartySortNo(party_list_result[2][i]));
                }

                // 공성전 수성전 셋팅
                Dictionary<int, tGuildStruggleMyInfo.tSpacePartyData> space_party_dict = new Dictionary<int, tGuildStruggleMyInfo.tSpacePartyData>();
                List<int> 	space_talent_section = new List<int>();
                // Guild space parties are keyed by the castle space info number looked up from
                // each group's group_no, and groups whose lookup fails are left out. Each entry
                // lists all five slots, including -1 ones, with slot number, leader flag and hero
                // number.
                for(int i=0; i<party_list_result[5].Length; i++)
                {
                    if(party_list_result[5][i].Length <= 0)
                        continue;

                    int group_no = GetPartySortNo(party_list_result[5][i]);
                    int talent_section = GetPartyTalentSection(party_list_result[5][i]);

                    DataFormGuildCastleSpaceInfo castle_space_info = GameData.Instance.mGuildCastleSpaceInfo.Get(group_no);
                    if(castle_space_info != null)
                    {
                        tGuildStruggleMyInfo.tSpacePartyData space_data = new tGuildStruggleMyInfo.tSpacePartyData();
                        space_data.castle_info_no = castle_space_info.castle_info_no;
                        space_data.space_num = castle_space_info.space_num;
                    
                        int leader_index = GetPartyLeaderIndex(party_list_result[5][i]);
                        int[] hero_no_list = GetPartyIntArray(party_list_result[5][i]);
                        for(int j = 0; j < hero_no_list.Length; j++)
                        {
                            tStruggleMercenaryData mer_data = new tStruggleMercenaryData();
                            mer_data.slot_no = j;
                            mer_data.is_leader = j == leader_index ? 1 : 0;
                            mer_data.mercenary_no = hero_no_list[j];
                            space_data.hero_list.Add(mer_data);
                        }

                        space_party_dict.Add(castle_space_info.castle_space_info_no, space_data);
                        space_talent_section.Add(talent_section);
                    }
                }

                // Handler for the party save: on success every type is written locally and true is
                // reported.
                ScreenLock.Instance.LockNetwork();
                Protocol.OnFinish = delegate(bool is_success) {
                    ScreenLock.Instance.UnLock();
                    if(is_success)
                    {
                        tHeroManagementResultData[] convert_array = new tHeroManagementResultData[result.Count];
                        int idx = 0;
                        var _enumerator2 = result.GetEnumerator();
                        while(_enumerator2.MoveNext())
                        {
                            var _pair = _enumerator2.Current;
                            convert_array[idx++] = _pair.Value;
                        }
                        SavePartyLocal(convert_array);

                        if(request_callback != null)
                            request_callback(is_success);
                    }
                    else
                    {
                        // On failure the handler is replaced before the follow-up requests. Land
                        // info is reloaded; once that finishes, land parties whose land no longer
                        // exists are dropped and the save is sent again. Guild struggle info is
                        // also reloaded when the user's guild number is positive.
                        Protocol.OnFinish = delegate(bool is_success2) {
                            ScreenLock.Instance.UnLock();
                            if(is_success2)
                            {
                                // Each sent land_seq is looked up in the reloaded land data, and
                                // the indexes whose land is missing are collected.
                                List<int> wrong_index_list = new List<int>();

                                tHeroManagementResultData layout_data = result[tHeroManagementGroupData.EType.NewLand];
                                for(int i=0; i<land_seq.Count; i++)
                                {
                                    if(land_seq[i] == -1)
                                        continue;

                                    tNewLandInfo land_info = cNewLandManager.Instance.MyInfo.GetLand(land_seq[i]);
                                    if(land_info == null)
                                    {
                                        wrong_index_list.Add(i);
                                    }
                                }

                                // Removal runs from the last collected index down, so earlier
                                // indexes in the parallel lists stay valid. land_seq is removed
                                // last because the reset loop still reads it. Matching working
                                // groups are Reset, so they no longer hold heroes for the missing
                                // land.
                                for(int i=wrong_index_list.Count-1; i>=0; i--)
                                {
                                    land_party_list.RemoveAt(wrong_index_list[i]);
                                    land_leader_index.RemoveAt(wrong_index_list[i]);
                                    for(int j=0; j<layout_data.group_data.Length; j++)
                                    {
                                        if(land_seq[wrong_index_list[i]] == layout_data.group_data[j].group_no)
                                            layout_data.group_data[j].Reset();
                                    }
                                    land_seq.RemoveAt(wrong_index_list[i]);
                                    land_talent_section.RemoveAt(wrong_index_list[i]);
                                }

                                // Retry handler: it writes locally only on success, but it reports
                                // the outcome and then calls PartyErrorCallback in both cases.
                                Protocol.OnFinish = delegate(bool is_success3) {
                                    ScreenLock.Instance.UnLock();
                                    if(is_success3)
                                    {
                                        tHeroManagementResultData[] convert_array = new tHeroManagementResultData[result.Count];
                                        int idx = 0;
                                        var _enumerator2 = result.GetEnumerator();
                                        while(_enumerator2.MoveNext())
                                        {
                                            var _pair = _enumerator2.Current;
                                            convert_array[idx++] = _pair.Value;
                                        }
                                        SavePartyLocal(convert_array);
                                    }

                                    if(request_callback != null)
                                        request_callback(is_success3);

                                    if(PartyErrorCallback != null)
                                        PartyErrorCallback();
                                };
                                ScreenLock.Instance.LockNetwork();
                                Protocol.SetPartyAllNew2(leader_hero_no, leader_hero_info_no, mission_party_list, mission_leader_index, mission_talent_section, land_party_list, land_leader_index, land_seq, land_talent_section, new tNetworkReceiver(this, ResultSaveParty, cNetworkManager.ERetryType.ForceRetry));
                            }
                        };
                        ScreenLock.Instance.LockNetwork();
                        Protocol.NewLandMyInfoSimple(new tNetworkReceiver(this, ResultNewLandGetMyLandList, cNetworkManager.ERetryType.ForceRetry));

                        // 공성전 수성전 리스트 갱신
                        var social_mgr = GlobalData.Instance;
                        if(social_mgr != null)
                        {
                            var _person_data = social_mgr.UserInfo;
                            if(_person_data != null)
                            {
                                if(_person_data.mGuildNo > 0)
                                {
                                    ScreenLock.Instance.LockNetwork();
                                    Protocol.GuildStruggleMyInfo(new tNetworkReceiver(this, ResultGuildStruggleMyInfo, cNetworkManager.ERetryType.ForceRetry));
                                }
                            }
                        }
                    }
                };

                // Guild space parties are sent only when they changed, and the request goes out
                // before the main party save.
                if(is_space_change)
                    Protocol.GuildStruggleSetParty(space_party_dict, space_talent_section, new tNetworkReceiver(this, ResultGuildStruggleSetParty, cNetworkManager.ERetryType.ForceRetry));

                Protocol.SetPartyAllNew2(leader_hero_no, leader_hero_info_no, mission_party_list, mission_leader_index, mission_talent_section, land_party_list, land_leader_index, land_seq, land_talent_section, new tNetworkReceiver(this, ResultSaveParty, cNetworkManager.ERetryType.ForceRetry));
                break;
            // EventPVP sends the first group's rows. The request is an update when the user
            // already has a party for the current event and a join otherwise. Local data is
            // written only on success, and the outcome is reported either way.
            case EPartySaveType.EventPVP:
                ScreenLock.Instance.LockNetwork();
                Protocol.OnFinish = delegate(bool is_success) {
                    ScreenLock.Instance.UnLock();
                    if(is_success)
                    {
                        tHeroManagementResultData[] convert_array = new tHeroManagementResultData[result.Count];
                        int idx = 0;
                        var _enumerator2 = result.GetEnumerator();
                        while(_enumerator2.MoveNext())
                        {
                            var _pair = _enumerator2.Current;
                            convert_array[idx++] = _pair.Value;
                        }
                        SavePartyLocal(convert_array);
                    }
                    if(request_callback != null)
                        request_callback(is_success);
                };

                int seq = cEventPVPManager.Instance.CurrEventPVPSeq;
                if(cEventPVPManager.Instance.EventPVPParty.IsContainParty(seq))
                    Protocol.EventPVPSetParty(seq, party_list_result[0][0], new tNetworkReceiver(this, ResultSaveParty, cNetworkManager.ERetryType.ForceRetry));
                else
                    Protocol.EventPVPJoin(seq, party_list_result[0][0], new tNetworkReceiver(this, ResultSaveParty, cNetworkManager.ERetryType.ForceRetry));
                break;
            // Guild attack parties are written locally only, and success is reported at once.
            case EPartySaveType.GuildStruggle_Attack:
                tHeroManagementResultData[] convert_array2 = new tHeroManagementResultData[result.Count];
                int idx2 = 0;
                var _enumerator3 = result.GetEnumerator();
                while(_enumerator3.MoveNext())
                {
                    var _pair = _enumerator3.Current;
                    convert_array2[idx2++] = _pair.Value;
                }
                SavePartyLocal(convert_array2);

                if(request_callback != null)
                    request_callback(true);
                break;
        }
    }

    /// <summary>
    /// Result handler for the land info reload. On success the land manager rebuilds its data,
    /// which the retry path then checks the land sequence numbers against.
    /// </summary>
    void ResultNewLandGetMyLandList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int result = res.Status;
        if(result != 200)
        {
            if(res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate()
            {
                next_step_callback(0);
            };
            return;
        }

        JsonData data = res.ResultJson;
        cNewLandManager.Instance.BuildMyInfo(data);
        next_step_callback(1);
    }

    /// <summary>
    /// Result handler for the guild struggle info reload. Status 401 shows a guild-expelled notice
    /// and loads the Lobby scene; other failures show the error. Success rebuilds the guild
    /// struggle info.
    /// </summary>
    void ResultGuildStruggleMyInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int result = res.Status;
        if(result != 200)
        {
            if(res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            switch(result)
            {
                case 401:
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.Get("UI_TEXT_POPUP_ERROR_GUILD_EXPELLED"), Popup.Type.OK).clickOk = delegate()
                    {
                        SceneChanger.LoadLevel("Lobby");
                        next_step_callback(0);
                    };
                    return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate()
            {
                next_step_callback(0);
            };
            return;
        }

        JsonData data = res.ResultJson;
        cGuildStruggleManager.Instance.MyInfo.Build(data);
        next_step_callback(1);
    }

    bool IsPossibleSavePartyToServer(List<int[][][]> party_list_result)
    {
        // 그룹 1번은 무조건 셋팅해줘야 한다.
        if(party_list_result[1].Length < 1 || IsEmptyParty(party_list_result[1][0]))
        {
            // Checks the packed parties before a Normal save; indexes 0 and 1 are Mission and
            // Social, as set in QuerySetPartyAll. The Social party must exist and have members.
            // There must be at least four Mission groups, each with members. Every non-empty party
            // of any packed type must have a leader row.
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_NEED_DECK_PVP"));
            return false;
        }

        // 최소 4개의 부대배치는 있어야 한다.
        if(party_list_result[0].Length < 4)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_NEED_DECK_MISSION"));
            return false;
        }

        // 부대 배치인데 비어있는 부대가 있다면
        for(int i=0; i<party_list_result[0].Length; i++)
        {
            if(IsEmptyParty(party_list_result[0][i]))
            {
                // Team numbers in this message are 1-based, so an empty first Mission group
                // reports 1.
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_NEED_DECK_NO_MISSION", "<>TEAM_NO<>", (i+1)));
                return false;
            }
        }

        // 리더가 선택되지 않은 그룹이 있다면
        for(int i=0; i<party_list_result.Count; i++)
        {
            for(int j=0; j<party_list_result[i].Length; j++)
            {
                if(!IsEmptyParty(party_list_result[i][j]) && IsEmptyLeader(party_list_result[i][j]))
                {
                    Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_NEED_DECK_LEADER"));
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// A party is empty when no row holds a hero number other than -1. Rows come from
    /// GetPartyArrayWithSetPartyAll, which skips -1 slots, so here a party is empty exactly when it
    /// has no rows.
    /// </summary>
    bool IsEmptyParty(int[][] party_list)
    {
        bool is_empty = true;
        for(int i = 0; i < party_list.Length; i++)
        {
            if(party_list[i][3] != -1)
                is_empty = false;
        }
        return is_empty;
    }

    /// <summary>
    /// True when no row carries the leader flag. A leader_hero_no that no longer sits in any slot
    /// produces no flagged row, so such a party counts as leaderless.
    /// </summary>
    bool IsEmptyLeader(int[][] party_list)
    {
        bool is_empty = true;
        for(int i = 0; i < party_list.Length; i++)
        {
            if(party_list[i][2] == 1)
                is_empty = false;
        }
        return is_empty;
    }

    /// <summary>
    /// Rebuilds a five-slot array by putting each row's hero number at its slot index; slots
    /// without a row stay -1. Example: [[2,0,1,15,2],[2,3,0,40,2]] gives [15,-1,-1,40,-1]. Slot
    /// indexes must be 0 to 4 to fit.
    /// </summary>
    int[] GetPartyIntArray(int[][] party_list)
    {
        int[] result_array = new int[]{-1,-1,-1,-1,-1};
        for(int i=0; i<party_list.Length; i++)
        {
            result_array[party_list[i][1]] = party_list[i][3];
        }
        return result_array;
    }

    /// <summary>
    /// Returns the slot index of the row flagged as leader, or -1 when none is flagged. For the
    /// rows in the example above this is 0.
    /// </summary>
    int GetPartyLeaderIndex(int[][] party_list)
    {
        int leader_index = -1;
        for(int i=0; i<party_list.Length; i++)
        {
            if(party_list[i][2] == 1)
                leader_index = party_list[i][1];
        }
        return leader_index;
    }
    /// <summary>
    /// Reads the talent section from the last row, since every row of a group carries the same
    /// value. An empty party gives 2, the same default as the group constructor.
    /// </summary>
    int GetPartyTalentSection(int[][] party_list)
    {
        int talent_section = 2;
        for(int i=0; i<party_list.Length; i++)
        {
            talent_section = party_list[i][4];
        }
        return talent_section;
    }

    /// <summary>
    /// Reads group_no from the last row; an empty party gives -1.
    /// </summary>
    int GetPartySortNo(int[][] party_list)
    {
        int sort_no = -1;
        for(int i=0; i<party_list.Length; i++)
        {
            sort_no = party_list[i][0];
        }
        return sort_no;
    }

    /// <summary>
    /// Writes each result into the local manager for its type. InitAllPartyHero is called on the
    /// user info before any result is applied.
    /// </summary>
    public void SavePartyLocal(params tHeroManagementResultData[] results)
    {
        cUserInfo user_info = GlobalData.Instance.UserInfo;
        user_info.InitAllPartyHero();
        for(int i=0; i<results.Length; i++)
        {
            tHeroManagementResultData result = results[i];

            switch(result.type)
            {
                case tHeroManagementGroupData.EType.Mission:
                case tHeroManagementGroupData.EType.InfiniteOrdeal:
                case tHeroManagementGroupData.EType.InfiniteChallenge:
                    SavePartyLocalWithNormal(result);
                    break;
                case tHeroManagementGroupData.EType.Social:
                    SavePartyLocalWithSocial(result);
                    break;
                case tHeroManagementGroupData.EType.NewLand:
                case tHeroManagementGroupData.EType.NewLand_Temporary:
                    SavePartyLocalWithNewLand(result);
                    break;
                case tHeroManagementGroupData.EType.EventPVP:
                    SavePartyLocalWithEventPVP(result);
                    break;
                case tHeroManagementGroupData.EType.GuildStruggle_Space:
                    SavePartyLocalWithGuildStruggleSpace(result);
                    break;
                case tHeroManagementGroupData.EType.GuildStruggle_Attack:
                    SavePartyLocalWithGuildStruggleAttack(result);
                    break;
            }
        }
    }

    /// <summary>
    /// For each guild space group, looks up the castle space by group_no and updates that space's
    /// party with the group's rows and talent section. Groups without castle data are skipped.
    /// </summary>
    void SavePartyLocalWithGuildStruggleSpace(tHeroManagementResultData result)
    {
        cUserInfo user_info = GlobalData.Instance.UserInfo;

        for(int i = 0; i < result.group_data.Length; i++)
        {
            tHeroManagementGroupData group_data = result.group_data[i];
            int group_no = group_data.group_no;

            DataFormGuildCastleSpaceInfo castle_space_info = GameData.Instance.mGuildCastleSpaceInfo.Get(group_no);
            if(castle_space_info == null)
                continue;

            int[][] data = group_data.GetPartyArrayWithSetPartyAll();
            cGuildStruggleManager.Instance.MyInfo.UpdateParty(castle_space_info.castle_info_no, castle_space_info.space_num, data, group_data.talent_section);
        }
    }

    /// <summary>
    /// Updates the guild attack party with each group's rows. It also records the group's talent
    /// section in the talent section manager, cast to that manager's section type.
    /// </summary>
    void SavePartyLocalWithGuildStruggleAttack(tHeroManagementResultData result)
    {
        cUserInfo user_info = GlobalData.Instance.UserInfo;
        
        for(int i = 0; i < result.group_data.Length; i++)
        {
            tHeroManagementGroupData group_data = result.group_data[i];

            int[][] data = group_data.GetPartyArrayWithSetPartyAll();
            int talent_section = group_data.talent_section;
            cGuildStruggleManager.Instance.MyAttackParty.UpdateParty(data, talent_section);
            GlobalData.Instance.UserInfo.TalentSectionManager.SetTalentSectionGuildStruggleAttackParty((cTalentSectionManager.ESectionType)talent_section);
        }
    }

    /// <summary>
    /// Updates the event party stored under each group_no with that group's rows.
    /// </summary>
    void SavePartyLocalWithEventPVP(tHeroManagementResultData result)
    {
        cUserInfo user_info = GlobalData.Instance.UserInfo;

        for(int i=0; i<result.group_data.Length; i++)
        {
            tHeroManagementGroupData group_data = result.group_data[i];
            int group_no = group_data.group_no;
            int[][] data = group_data.GetPartyArrayWithSetPartyAll();

            cEventPVPManager.Instance.EventPVPParty.UpdateParty(group_no, data);
        }
    }

    /// <summary>
    /// Copies each group into its placement group, reading slots 0 to 4 (so at least five slots are
    /// expected), and marks each member found in user data Active. Used for Mission, InfiniteOrdeal
    /// and InfiniteChallenge.
    /// </summary>
    void SavePartyLocalWithNormal(tHeroManagementResultData result)
    {
        cUserInfo user_info = GlobalData.Instance.UserInfo;
        for(int i=0; i<result.group_data.Length; i++)
        {
            tHeroManagementGroupData group_data = result.group_data[i];
            cPlacementGroupManager.cGroupInfo data = cPlacementGroupManager.Instance.getGroupInfo(group_data.group_no);
            data.setData(group_data.group_no, group_data.leader_hero_no, group_data.hero_no_list[0], group_data.hero_no_list[1], group_data.hero_no_list[2]
                         , group_data.hero_no_list[3], group_data.hero_no_list[4], group_data.talent_section);

            for(int j=0; j<group_data.hero_no_list.Length; j++)
            {
                cHeroInfo hero = user_info.GetHero(group_data.hero_no_list[j]);
                if(hero == null)
                    continue;

                hero.hero_status = cHeroInfo.EHeroStatus.Active;
            }
        }
    }

    /// <summary>
    /// Works like SavePartyLocalWithNormal but marks members with the Group status.
    /// </summary>
    void SavePartyLocalWithSocial(tHeroManagementResultData result)
    {
        cUserInfo user_info = GlobalData.Instance.UserInfo;
        for(int i=0; i<result.group_data.Length; i++)
        {
            tHeroManagementGroupData group_data = result.group_data[i];
            cPlacementGroupManager.cGroupInfo data = cPlacementGroupManager.Instance.getGroupInfo(group_data.group_no);
            data.setData(group_data.group_no, group_data.leader_hero_no, group_data.hero_no_list[0], group_data.hero_no_list[1], group_data.hero_no_list[2]
                         , group_data.hero_no_list[3], group_data.hero_no_list[4], group_data.talent_section);

            for(int j=0; j<group_data.hero_no_list.Length; j++)
            {
                cHeroInfo hero = user_info.GetHero(group_data.hero_no_list[j]);
                if(hero == null)
                    continue;

                hero.hero_status = cHeroInfo.EHeroStatus.Group;
            }
        }
    }

    void SavePartyLocalWithNewLand(tHeroManagementResultData result)
    {
        // 일단 로컬에 셋팅된 부대원들을 전부 지운다.
        for(int i=0; i<result.group_data.Length; i++)
        {
            // All positions are cleared in a first pass before any is set, so the second pass
            // starts from empty positions.
            tHeroManagementGroupData _group_data = result.group_data[i];
            int _position = _group_data.group_no;

            cNewLandManager.Instance.RemovePosingHero(_position);
        }

        cUserInfo user_info = GlobalData.Instance.UserInfo;
        // Posts each group's rows to its position, then updates the talent section of the user's
        // land at that position if such a land exists.
        for(int i=0; i<result.group_data.Length; i++)
        {
            tHeroManagementGroupData _group_data = result.group_data[i];
            var _position = _group_data.group_no;
            int[][] data = _group_data.GetPartyArrayWithPostingHero();

            cNewLandManager.Instance.SetPostingHero(_position, data);

            tNewLandInfo land_info = cNewLandManager.Instance.GetMyLand(_position);
            if(land_info != null)
            {
                land_info.UpdateTalentSection(_group_data.talent_section);
            }
        }
    }

    /// <summary>
    /// Result handler for the guild space save, and it removes the screen lock itself. Status 403
    /// shows a no-guild notice, reports failure and loads the Lobby scene.
    /// </summary>
    void ResultGuildStruggleSetParty(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        ScreenLock.Instance.UnLock();

        int result = res.Status;
        if(result != 200)
        {
            if(res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            if(result == 403)
            {
                Popup.ShowUpFader(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_GUILD_STRUGGLE_NO_GUILD")).clickOk = delegate()
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevel("Lobby");
                };
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate()
            {
                next_step_callback(0);
            };
            return;
        }
        next_step_callback(1);
    }

    /// <summary>
    /// Result handler for party saves, and it removes the screen lock itself. Status 401 reports
    /// failure without a popup. On success, for each Mission group, the result of
    /// GetTutorialHeroPos is stored in prefs under a per-group key.
    /// </summary>
    void ResultSaveParty(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        ScreenLock.Instance.UnLock();

        int result = res.Status;
        if(result != 200)
        {
            if(res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            if(result == 401)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate()
            {
                next_step_callback(0);
            };
            return;
        }

        // 튜토리얼 용 인덱스 기억
        if(mGroupData.ContainsKey(tHeroManagementGroupData.EType.Mission))
        {
            tHeroManagementGroupData[] group_data_array = mGroupData[tHeroManagementGroupData.EType.Mission];
            for(int i = 0; i < group_data_array.Length; i++)
            {
                string data_name = PlayerPrefsString.GetTutorialHeroPosition(group_data_array[i].group_no);
                cCustomPrefs.SetInt(data_name, GetTutorialHeroPos(group_data_array[i]), true);
            }
        }

        next_step_callback(1);
    }

    /// <summary>
    /// Returns the index of the first slot holding -999, skipping -1 slots, or -2 when there is
    /// none.
    /// </summary>
    int GetTutorialHeroPos(tHeroManagementGroupData group_data)
    {
        for(int i = 0; i < group_data.hero_no_list.Length; i++)
        {
            if(group_data.hero_no_list[i] == -1)
                continue;

            if(group_data.hero_no_list[i] == -999)
                return i;
        }
        return -2;
    }

    #endregion
}
