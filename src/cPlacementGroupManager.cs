/*
 * Keeps the player's hero teams in one lazily created shared instance, keyed by sort number: teams
 * 1 to 5 are created on first access, and teams 6 and 7 are created when first requested. Each
 * team holds five hero slots and a leader, plus a list of battle-grid locations that is rebuilt
 * from the slots whenever they change. A "current" team is chosen from the core type, the
 * social-group flag, or a client index stored in preferences; client indices 0 to 4 map to sort
 * numbers 2, 3, 4, 5 and 1. Most lookups by sort number index the dictionary directly and throw
 * when the team is missing, while a few return -1 or null, and the getGroupInfo and
 * getCurrentGroupInfo paths create an empty team instead.
 */
using System.Collections.Generic;

public class cPlacementGroupManager
{
    public const int MAX_GROUP = 5;
    public const int GROUP_1 = 2;
    public const int GROUP_2 = 3;
    public const int GROUP_3 = 4;
    public const int GROUP_4 = 5;
    public const int SOCIAL_GROUP = 1;

	public const int INFINITE_ORDEAL_1 = 6;
	public const int	INFINITE_CHALLENGE_1 = 7;
	
    /// <summary>
    /// Teams by sort number; the same object stays in place and is overwritten by updateGroupInfo,
    /// so references handed out remain valid.
    /// </summary>
    Dictionary<int, cGroupInfo> mGroupInfo = new Dictionary<int, cGroupInfo>();
    public enum Grouptype
    {
       NONE = 0,
       PVP,
       PLUNDER
    }
   
    /// <summary>
    /// Chooses which team AccessGroupInfo returns: PVP and PLUNDER both use the social team, and
    /// NONE uses the current team.
    /// </summary>
    public Grouptype mGroupType= Grouptype.NONE;

    /// <summary>
    /// Sort number saved by SetCurrentGroupForSocialGroup for RevertCurrentGroupIndex; -1 means
    /// nothing is saved.
    /// </summary>
    private int mPrevServerSortNo = -1;

    public class cGroupInfo
    {
        public int mSortNo;

        public int mLeaderHeroNo;

        /// <summary>
        /// Five slots of hero numbers where -1 marks an empty slot; most readers treat values of
        /// zero or less as empty but count -999 as occupied.
        /// </summary>
        public int[] mHeroNos = new int[5] { -1, -1, -1, -1, -1 };
        
		public int	mTalentSection;
		
        /// <summary>
        /// Derived from mHeroNos by updateList, one entry per slot whose hero the user info can
        /// resolve.
        /// </summary>
        public List<cBattleLocationInfo> mBattleLocList = new List<cBattleLocationInfo>();

        public cGroupInfo(int sort_no, int l, int a, int b, int c, int d, int e, int talent_section = 2)
        {
            setData(sort_no, l, a, b, c, d, e, 2);
        }

        /// <summary>
        /// True when no slot resolves to a hero through the user info, so slots holding unknown
        /// hero numbers still count as empty.
        /// </summary>
        public bool isEmpty()
        {
            for (int i = 0; i < mHeroNos.Length; ++i)
            {
                if (mHeroNos[i] <= 0 && mHeroNos[i] != -999)
                    continue;

                if (GlobalData.Instance.UserInfo.GetHero(mHeroNos[i]) != null)
                    return false;
            }
            return true;
        }

		public void SetTalentSection(int talent_section)
		{
			mTalentSection = talent_section;
		}

        /// <summary>
        /// If the leader is still unset after the assignment, it falls back to the first positive
        /// slot. Replacing the leader's slot with another hero leaves mLeaderHeroNo unchanged.
        /// </summary>
        public void SetHero(int slot_no, int hero_no, bool is_leader)
        {
            mHeroNos[slot_no] = hero_no;
            if (is_leader)
                mLeaderHeroNo = hero_no;
            if (mLeaderHeroNo <= 0)
            {
                for (int i = 0; i < mHeroNos.Length; ++i)
                {
                    if (mHeroNos[i] > 0 && mHeroNos[i] != -999)
                    {
                        mLeaderHeroNo = mHeroNos[i];
                        break;
                    }
                }
            }
            updateList();
        }

		/// <summary>
		/// Overwrites every slot and resets the leader; a leader of zero or less is replaced by the
		/// first positive slot, for example slots -1, 12, 9 with leader -1 give leader 12.
		/// </summary>
		public void setData(int sort_no, int l, int a, int b, int c, int d, int e, int talent_section = 2)
		{
			mSortNo = sort_no;
			mLeaderHeroNo = l;
			mHeroNos[0] = a;
			mHeroNos[1] = b;
			mHeroNos[2] = c;
			mHeroNos[3] = d;
			mHeroNos[4] = e;
			mTalentSection = talent_section;
			
			if (mLeaderHeroNo <= 0)
			{
				for (int i = 0; i < mHeroNos.Length; ++i)
				{
					if (mHeroNos[i] > 0 && mHeroNos[i] != -999)
					{
						mLeaderHeroNo = mHeroNos[i];
						break;
					}
				}
			}

			updateList();
		}
	

        /// <summary>
        /// Clears every slot holding hero_no, so a hero placed twice is fully removed, then picks a
        /// new leader only if the removed hero led the team.
        /// </summary>
        public void RemoveHero(int hero_no)
        {
            for (int i = 0; i < mHeroNos.Length; ++i)
            {
                if (mHeroNos[i] == hero_no)
                {
                    mHeroNos[i] = -1;
                }
            }
            if (mLeaderHeroNo == hero_no)
            {
                verifyLeader();
            }
            updateList();
        }

        /// <summary>
        /// The old list is cleared before it is replaced, so any caller still holding the previous
        /// list from getGroupLocations sees it empty. Slot i is paired with
        /// LocalDefine.PositionIndex[i], so that table must not have more entries than mHeroNos.
        /// </summary>
        public void updateList()
        {
            if (mBattleLocList != null)
                mBattleLocList.Clear();

            mBattleLocList = new List<cBattleLocationInfo>();
            int[] position_idxs = LocalDefine.PositionIndex;
            for (int i = 0 ; i < position_idxs.Length ; ++i)
            {
                int hero_no = mHeroNos[i];
                if (hero_no <= 0 && hero_no != -999)
                    continue;

                cHeroInfo hero = GlobalData.Instance.UserInfo.GetHero(hero_no);
                if (hero != null)
                {
                    // A flat position index becomes column index % width and row index / width;
                    // with a width of 3, index 7 gives column 1, row 2.
                    AddLocation(position_idxs[i] % LocalDefine.BattlePositionSize.x
                        , position_idxs[i] / LocalDefine.BattlePositionSize.x
                        , hero);
                }
            }
        }

        /// <summary>
        /// Copies each location's grid coordinates back onto its hero, so those heroes' positions
        /// match the layout built by updateList.
        /// </summary>
        public void updateHeroPosition()
        {
            if (mBattleLocList == null)
                return;

            for (int i = 0 ; i < mBattleLocList.Count ; ++i)
            {
                cHeroInfo hero = mBattleLocList[i].Hero;
                if (hero == null)
                    continue;

                hero.position.x = mBattleLocList[i].i;
                hero.position.y = mBattleLocList[i].j;
            }
        }

        /// <summary>
        /// Rejects a null hero, a null list, or a hero number already present, so each hero appears
        /// at most once in the list.
        /// </summary>
        public bool AddLocation(int i, int j, cHeroInfo hero)
        {
            if (hero == null)
                return false;

            if (mBattleLocList == null)
                return false;

            for (int loc_idx = 0 ; loc_idx < mBattleLocList.Count ; ++loc_idx)
            {
                cBattleLocationInfo loc = mBattleLocList[loc_idx];
                if (loc.Hero != null)
                {
                    if (loc.Hero.hero_no == hero.hero_no)
                        return false;
                }
            }

            mBattleLocList.Add(new cBattleLocationInfo(i, j, hero));
            return true;
        }

        /// <summary>
        /// Exact comparison over all slots, so non-positive values such as -1 match empty slots as
        /// well.
        /// </summary>
        public bool isHaveHeroNo(int hero_no)
        {
            for (int i = 0 ; i < mHeroNos.Length ; ++i)
            {
                if (mHeroNos[i] == hero_no)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps the leader if a positive slot holds it; otherwise the leader becomes the last
        /// positive slot scanned, or -1 when none is positive. Slots holding -999 are skipped here.
        /// </summary>
        public void verifyLeader()
        {
            bool isHave = false;
            int firstHeroNo = -1;
            for (int i = 0 ; i < mHeroNos.Length ; ++i)
            {
                if (mHeroNos[i] <= 0)
                    continue;

                firstHeroNo = mHeroNos[i];
                if (mHeroNos[i] == mLeaderHeroNo)
                {
                    isHave = true;
                    break;
                }
            }
            if (!isHave)
            {
                mLeaderHeroNo = firstHeroNo;
            }
        }
    }

    /// <summary>
    /// PVP and PLUNDER go through getGroupInfo, which creates the social team if missing; NONE and
    /// any other value go through getCurrentGroupInfo.
    /// </summary>
    public cGroupInfo AccessGroupInfo()
    {
        cGroupInfo group_info;
        switch (mGroupType)
        {
            case Grouptype.PVP:
                {
                    group_info =  Instance.getGroupInfo(SOCIAL_GROUP);
                    return group_info;
                }
            case Grouptype.PLUNDER:
                {
                    group_info =  Instance.getGroupInfo(SOCIAL_GROUP);
                    return group_info;
                }
            case Grouptype.NONE:
            default:
                {
                    group_info = Instance.getCurrentGroupInfo();
                    return group_info;
                }
        }
    }

    /// <summary>
    /// Creates the team if absent, otherwise overwrites it in place. Both paths set the talent
    /// section to 2 and rebuild the location list.
    /// </summary>
    public void updateGroupInfo(int sort_no, int leader, int a, int b, int c, int d, int e)
    {
        cGroupInfo info;
        if (!mGroupInfo.ContainsKey(sort_no))
        {
            info = new cGroupInfo(sort_no, leader, a, b, c, d, e, 2);
            mGroupInfo.Add(sort_no, info);
        }
        else
        {
            info = mGroupInfo[sort_no];
            info.setData(sort_no, leader, a, b, c, d, e, 2);
        }
    }

	/// <summary>
	/// Never returns null, because a missing sort number gets a new empty team stored under it.
	/// </summary>
	public cGroupInfo getGroupInfo(int sort_no)
	{
		cGroupInfo info = null;
		if (!mGroupInfo.ContainsKey (sort_no))
		{
			info = new cGroupInfo (sort_no, -1, -1, -1, -1, -1, -1);
            mGroupInfo.Add(sort_no, info);
		} 
		else
		{
			info = mGroupInfo [sort_no];
		}
		return info;
	}

    public void ClearGroup()
    {
        mGroupInfo.Clear();
    }

    /// <summary>
    /// Returns -1 for an unknown sort number rather than throwing.
    /// </summary>
    public int getGroupLeaderHeroNo(int sort_no)
    {
        if (!mGroupInfo.ContainsKey(sort_no))
            return -1;

        return mGroupInfo[sort_no].mLeaderHeroNo;
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown sort number. Slots whose hero cannot be resolved
    /// are left out, so the list can be shorter than the occupied slot count.
    /// </summary>
    public List<cHeroInfo> getGroupHeroInfoList(int sort_no)
    {
        cGroupInfo group = mGroupInfo[sort_no];
        cUserInfo user = GlobalData.Instance.UserInfo;
        List<cHeroInfo> heroInfos = new List<cHeroInfo>();
        for (int i = 0; i < group.mHeroNos.Length; ++i)
        {
            if (group.mHeroNos[i] <= 0 && group.mHeroNos[i] != -999)
                continue;

            cHeroInfo heroInfo = user.GetHero(group.mHeroNos[i]);
            if (heroInfo == null)
                continue;

            heroInfos.Add(heroInfo);
        }

        return heroInfos;
    }

    /// <summary>
    /// Throws for an unknown sort number.
    /// </summary>
    public bool isGroupPlacement(int sort_no, int hero_no)
    {
        cGroupInfo group = mGroupInfo[sort_no];
        for (int i = 0; i < group.mHeroNos.Length; ++i)
        {
            if (group.mHeroNos[i] == hero_no)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Changes the leader only when the team exists and already holds hero_no; verifyLeader is not
    /// called.
    /// </summary>
    public void setGroupLeaderHeroNo(int sort_no, int hero_no)
    {
        if (!mGroupInfo.ContainsKey(sort_no))
            return;

        if (!mGroupInfo[sort_no].isHaveHeroNo(hero_no))
            return;

        mGroupInfo[sort_no].mLeaderHeroNo = hero_no;
    }

    public void verifyLeaderGroupInfo(int sort_no)
    {
        if (mGroupInfo.ContainsKey(sort_no))
        {
            mGroupInfo[sort_no].verifyLeader();
        }
    }

    /// <summary>
    /// Throws for an unknown sort number; see getBattleGroup for a variant that returns null
    /// instead.
    /// </summary>
    public List<cBattleLocationInfo> getGroupLocations(int sort_no)
    {
        return mGroupInfo[sort_no].mBattleLocList;
    }

    private static cPlacementGroupManager mManager;
    /// <summary>
    /// The first access creates the manager and seeds empty teams with sort numbers 1 to 5.
    /// </summary>
    public static cPlacementGroupManager Instance
    {
        get
        {
            if (mManager == null)
            {
                mManager = new cPlacementGroupManager();
                for (int i = 0; i < MAX_GROUP; ++i)
                {
                    mManager.updateGroupInfo(i + 1, -1, -1, -1, -1, -1, -1);
                }
            }
            return mManager;
        }
    }

    private cPlacementGroupManager()
    {

    }

    //placement_group_sort_no 로 params 를 사용 중이어서 client 에서의 적용은 별도의 list를 사용
    static readonly int[] PLACEMENT_SERVER_SORT_NO =
    {
        GROUP_1, GROUP_2, GROUP_3, GROUP_4, SOCIAL_GROUP
    };

    /// <summary>
    /// Linear search of the mapping; for example sort 1 gives index 4, and any unlisted number such
    /// as 6 falls back to index 0, which is team 2.
    /// </summary>
    public static int GetServerToClientGroupIndex(int sort_no)
    {
        for (int i = 0; i < PLACEMENT_SERVER_SORT_NO.Length; i++)
        {
			if( PLACEMENT_SERVER_SORT_NO[i] == sort_no )
				return i;
        }
        return 0;
    }

    /// <summary>
    /// Throws IndexOutOfRangeException outside 0 to 4.
    /// </summary>
    public static int GetClientToServerSortNo(int client_index)
    {
        return PLACEMENT_SERVER_SORT_NO[client_index];
    }

    /// <summary>
    /// Client index 0 to 4 of the current team; -1 means it has not yet been read from preferences.
    /// </summary>
    int mCurrentBattleGroupIndex = -1;
    public int PrevServerSortNo
    {
        get { return mPrevServerSortNo; }
        set { mPrevServerSortNo = value; }
    }
    public int GetCurrentGroupIndex() { return mCurrentBattleGroupIndex; }
    /// <summary>
    /// Infinite modes return fixed sort numbers 6 or 7 and the social flag returns 1, all without
    /// touching the stored index. Otherwise the index is read from preferences once, with a default
    /// of 0; an out-of-range value such as 7 is reset to index 0 and saved, giving sort number 2.
    /// </summary>
    public int getCurrentGroupIndexToSortNo()
    {
        switch (GlobalData.Instance.CoreType)
        {
			case ECoreType.InfiniteOrdeal:
				return INFINITE_ORDEAL_1;
			case ECoreType.InfiniteChallenge:
				return INFINITE_CHALLENGE_1;
				
		    default:
                if (GlobalData.Instance.IsPlaySocialGroup)
                {
                    return SOCIAL_GROUP;
                }
                if (mCurrentBattleGroupIndex == -1)
                {
                    mCurrentBattleGroupIndex = cCustomPrefs.GetInt(PlayerPrefsString.GetBattleGroup(), 0);
                }
				if( mCurrentBattleGroupIndex < 0 || mCurrentBattleGroupIndex >= MAX_GROUP )
				{
					setCurrentGroupIndex(GROUP_1);
				}
				

                return GetClientToServerSortNo(mCurrentBattleGroupIndex);
		}
    }
    /// <summary>
    /// Takes a sort number, not an index, converts it, and persists the result; an unlisted sort
    /// number is stored as index 0.
    /// </summary>
    public void setCurrentGroupIndex(int sort_no)
    {
		mCurrentBattleGroupIndex = GetServerToClientGroupIndex(sort_no);
		cCustomPrefs.SetInt(PlayerPrefsString.GetBattleGroup(), mCurrentBattleGroupIndex, true);
    }

    public void verifyLeaderCurrentGroupInfo()
    {
        int sort_no = getCurrentGroupIndexToSortNo();
        if (mGroupInfo.ContainsKey(sort_no))
        {
            mGroupInfo[sort_no].verifyLeader();
        }
    }

    /// <summary>
    /// Visits sort numbers 2, 3, 4, 5 and 1 only, so the infinite-mode teams 6 and 7 keep the hero.
    /// </summary>
    public void removeHeroAllGroup(int hero_no)
    {
        for (int i = 0; i < MAX_GROUP; i++)
        {
			int sort_no = GetClientToServerSortNo(i);
			if( mGroupInfo.ContainsKey(sort_no) == false)
				continue;
            mGroupInfo[sort_no].RemoveHero(hero_no);
        }
    }

    public int getCurrentLeaderHeroNo()
    {
        int sort_no = getCurrentGroupIndexToSortNo();
        if (!mGroupInfo.ContainsKey(sort_no))
            return -1;

        return mGroupInfo[sort_no].mLeaderHeroNo;
    }

    /// <summary>
    /// Same guards as setGroupLeaderHeroNo, applied to the team chosen by
    /// getCurrentGroupIndexToSortNo.
    /// </summary>
    public void setCurrentLeaderHeroNo(int hero_no)
    {
        int sort_no = getCurrentGroupIndexToSortNo();
        if (!mGroupInfo.ContainsKey(sort_no))
            return;

        if (!mGroupInfo[sort_no].isHaveHeroNo(hero_no))
            return;

        mGroupInfo[sort_no].mLeaderHeroNo = hero_no;
    }

    /// <summary>
    /// Returns null for an unknown sort number, unlike getGroupLocations, which throws.
    /// </summary>
    public List<cBattleLocationInfo> getBattleGroup(int sort_no)
    {
        if (!mGroupInfo.ContainsKey(sort_no))
            return null;

        return mGroupInfo[sort_no].mBattleLocList;
    }

    /// <summary>
    /// Throws when the current team is missing; getCurrentGroupInfo is the variant that creates it.
    /// </summary>
    public List<cBattleLocationInfo> getCurrentGroupLocations()
    {
        int sort_no = getCurrentGroupIndexToSortNo();
        return mGroupInfo[sort_no].mBattleLocList;
    }

    /// <summary>
    /// 그룹에 지정된 영웅 리스트르 반환한다.
    /// </summary>
    public List<cHeroInfo> getCurrentGroupHeroInfoList()
    {
        // Throws when the current team is missing, since it indexes the dictionary directly.
        int sort_no = getCurrentGroupIndexToSortNo();
        cGroupInfo group = mGroupInfo[sort_no];
        cUserInfo user = GlobalData.Instance.UserInfo;
        List<cHeroInfo> heroInfos = new List<cHeroInfo>();
        for (int i = 0; i < group.mHeroNos.Length; ++i)
        {
            if (group.mHeroNos[i] <= 0 && group.mHeroNos[i] != -999)
                continue;

            cHeroInfo heroInfo = user.GetHero(group.mHeroNos[i]);
            if (heroInfo == null)
                continue;

            heroInfos.Add(heroInfo);
        }

        return heroInfos;
    }

    /// <summary>
    /// If the current sort number has no entry, an empty team is added and the first entry in
    /// dictionary order is returned. The current index is switched to that entry's key as well.
    /// The infinite modes' teams 6 and 7 follow the core type, not the current index, so there
    /// the new team itself is returned and the current index is kept.
    /// </summary>
    public cGroupInfo getCurrentGroupInfo()
    {
        int sort_no = getCurrentGroupIndexToSortNo();
        try
        {
            return mGroupInfo[sort_no];
        }
        catch (System.Exception)
        {
            mGroupInfo.Add(sort_no, new cGroupInfo(sort_no, -1, -1, -1, -1, -1, -1));
            if (sort_no == INFINITE_ORDEAL_1 || sort_no == INFINITE_CHALLENGE_1)
                return mGroupInfo[sort_no];
            cGroupInfo group_info = null;
            foreach (KeyValuePair<int, cGroupInfo> values in mGroupInfo)
            {
                group_info = values.Value;
                // Persists the chosen key as the new current index through the preferences.
                Instance.setCurrentGroupIndex(values.Key);
                sort_no = values.Key;
                break;
            }

            return group_info;
        }

    }


    /// <summary>
    /// 홈 화면 등에서 보여주기 위해 모든 그룹에 있는 영웅을 모두 보여준다.
    /// </summary>
    public List<cHeroInfo> getAllGroupHeroInfoList()
    {
        // Covers sort numbers 1 to 5 and skips every non-positive slot, including -999. A hero
        // placed in several teams is added once per team.
        List<cHeroInfo> allHeroInfos = new List<cHeroInfo>();

        for (int sort_no = 0; sort_no < MAX_GROUP; ++sort_no)
        {
            int server_sort_no = sort_no + 1;

            if (!mGroupInfo.ContainsKey(server_sort_no))
                continue;

            cGroupInfo group = mGroupInfo[server_sort_no];
            cUserInfo user = GlobalData.Instance.UserInfo;
            for (int i = 0; i < group.mHeroNos.Length; ++i)
            {
                if (group.mHeroNos[i] <= 0)
                    continue;
                cHeroInfo heroInfo = user.GetHero(group.mHeroNos[i]);
                if (heroInfo == null)
                    continue;

                allHeroInfos.Add(heroInfo);
            }
        }

        return allHeroInfos;
    }

    /// <summary>
    /// Indexes teams 6 and 7 directly, so it throws unless both were created earlier, for example
    /// through getCurrentGroupInfo or getGroupInfo.
    /// </summary>
    public List<cHeroInfo>	getInfinityTowerGroupHeroInfoList()
    {
        List<cHeroInfo> allHeroInfos = new List<cHeroInfo>();

		int[] sort_no_list = new int[2]{ INFINITE_ORDEAL_1 , INFINITE_CHALLENGE_1};
		
		for (int sort_no = 0; sort_no < 2; ++sort_no)
        {
            int server_sort_no = sort_no_list[sort_no];

            cGroupInfo group = mGroupInfo[server_sort_no];
            cUserInfo user = GlobalData.Instance.UserInfo;
            for (int i = 0; i < group.mHeroNos.Length; ++i)
            {
                if (group.mHeroNos[i] <= 0)
                    continue;
                cHeroInfo heroInfo = user.GetHero(group.mHeroNos[i]);
                if (heroInfo == null)
                    continue;

                allHeroInfos.Add(heroInfo);
            }
        }

        return allHeroInfos;
    }

    /// <summary>
    /// Throws when the current team is missing.
    /// </summary>
    public bool isCurrentGroupPlacement(int hero_no)
    {
        int sort_no = getCurrentGroupIndexToSortNo();
        cGroupInfo group = mGroupInfo[sort_no];
        for (int i = 0; i < group.mHeroNos.Length; ++i)
        {
            if (group.mHeroNos[i] == hero_no)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Checks sort numbers 1 to 5, which covers the same teams as the client-index mapping, and
    /// returns on the first match.
    /// </summary>
    public bool isIncludeAnyGroupPlacement(int hero_no)
    {
        for (int sort_no = 0; sort_no < MAX_GROUP; ++sort_no)
        {
            int server_no = sort_no + 1;
            if (!mGroupInfo.ContainsKey(server_no))
                continue;

            cGroupInfo group = mGroupInfo[server_no];
            for (int i = 0; i < group.mHeroNos.Length; ++i)
            {
                if (group.mHeroNos[i] == hero_no)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The result is indexed by client index, not sort number. For example, a hero in teams 3 and 1
    /// gives 0, 1, 0, 0, 1, and a hero in no team gives null.
    /// </summary>
    public int[] isAnyGroupPlacement(int hero_no)
    {
        int[] indexs = new int[MAX_GROUP]{ 0, 0, 0, 0, 0};
        bool isHave = false;
		
		for( int i=0; i<MAX_GROUP; i++)
		{
			int sort_no = GetClientToServerSortNo(i);
			if (!mGroupInfo.ContainsKey(sort_no))
				continue;
			
			cGroupInfo group = mGroupInfo[sort_no];
			for (int n = 0; n < group.mHeroNos.Length; ++n)
			{
				if (group.mHeroNos[n] == hero_no)
				{
					indexs[i] = 1;
					isHave = true;
					break;
				}
			}
		}
		
        return isHave ? indexs : null;
    }

    /// <summary>
    /// Saves whatever getCurrentGroupIndexToSortNo returns, which in an infinite mode is 6 or 7.
    /// Reverting that value would store index 0, which is team 2.
    /// </summary>
    public void SetCurrentGroupForSocialGroup()
    {
        PrevServerSortNo = getCurrentGroupIndexToSortNo();
        setCurrentGroupIndex(SOCIAL_GROUP);
    }
    /// <summary>
    /// Restores the saved team once and then clears the saved value, so a second call does nothing.
    /// </summary>
    public void RevertCurrentGroupIndex()
    {
        if (PrevServerSortNo != -1)
        {
            setCurrentGroupIndex(PrevServerSortNo);
            PrevServerSortNo = -1;
        }
    }
}
