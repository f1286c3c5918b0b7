/*
 * Parses the server's land-mode JSON into lists of lands, posted heroes, hire soldiers and reclaim
 * lands, and keeps those lists current on the client. cNewLandSearchInfo wraps a cNewLandInfo for
 * a searched or nearby target. cNewLandInfo owns the lists and offers lookups by land_seq, hero
 * number or status, together with merging and removal. tNewLandInfo holds one land and turns the
 * remaining seconds the server sends into absolute Unix times when Build runs. Timed values such
 * as buffs, protection, rewards and mining are then read through properties that compare against
 * cTime.Now_Unix. Most lookups expect Build to have filled the lists they scan; only a few return
 * early or empty when a list is null.
 */
using System;
using System.Collections.Generic;
using static NewLandDefine;
using UnityEngine;
using LitJson;

/// <summary>
/// Result of a land search. For a near land (m_bNearLand true), owner info comes from each
/// tNewLandInfo.userInfo. For an expedition target, owner info is parsed once from the top-level
/// JSON into m_targetInfo.
/// </summary>
public class cNewLandSearchInfo
{
    public bool                      m_bNearLand;
    public cNewLandInfo              m_landInfo;
    public cHomeLandBaseInfo         m_homeLandInfo;      // 원정 타겟일때만 세팅.
    public cNewLandTargetBaseInfo    m_targetInfo;        // 원정 타겟일때만 세팅.
    /// <summary>
    /// Raw JSON from the most recent Build or BuildDetail call, kept as received.
    /// </summary>
    public LitJson.JsonData          BattleData;

    public cNewLandSearchInfo() {}

    /// <summary>
    /// For a near land, finds the land by landSeq and returns its userInfo. landSeq has to match a
    /// land in land_list, because GetLand returns null when nothing matches. For any other target,
    /// landSeq is ignored and m_targetInfo is returned.
    /// </summary>
    public cNewLandTargetBaseInfo  GetTargetUserInfo(int landSeq = 0)
    {
        if (m_bNearLand)
            return m_landInfo.GetLand(landSeq).userInfo;

        return m_targetInfo;
    }

	/// <summary>
	/// Always replaces m_landInfo. The target info is parsed only when this is not a near land, and
	/// cHomeLandBaseInfo only when the JSON also carries home_land_level.
	/// </summary>
	public void Build( LitJson.JsonData data, bool isNearLand )
	{
        m_landInfo = new cNewLandInfo();
        m_landInfo.Build(data);

        m_bNearLand = isNearLand;
        if (!isNearLand)
        {
            m_targetInfo = new cNewLandTargetBaseInfo();
            m_targetInfo.Build(data);

            if (data.ContainKey("home_land_level"))
            {
                m_homeLandInfo = new cHomeLandBaseInfo();
                m_homeLandInfo.Build(data);
            }
        }
        BattleData = data;
    }

    /// <summary>
    /// Relies on the m_bNearLand flag set by the earlier Build. A near land gets fresh land and
    /// target objects. Otherwise the existing m_landInfo is rebuilt in place, so Build must have
    /// run first, and lists whose keys are missing from this JSON keep their earlier contents.
    /// </summary>
    public void BuildDetail( LitJson.JsonData data, bool isHotLand = false )
    {
        BattleData = data;

        if (m_bNearLand)
        {
            m_landInfo = new cNewLandInfo();
            m_landInfo.Build(data);

            m_targetInfo = new cNewLandTargetBaseInfo();
            m_targetInfo.Build(data);
        }
        else
            m_landInfo.Build(data);

        // For a hot land, the first land's land_type is replaced with the type found in the
        // manager's hot land list under that land's land_seq.
        if( isHotLand)
        {
            cHotLandInfo hotLandInfo = cNewLandManager.Instance.HotLandListInfo.GetHotLandInfo( m_landInfo.land_list[ 0 ].land_seq );
            m_landInfo.land_list[ 0 ].land_type = hotLandInfo.land_type;
        }
    }

    public List<tNewLandInfo> GetLandList()
    {
        return m_landInfo.land_list;
    }

    /// <summary>
    /// Returns null instead of throwing when there is no land info, no land list, or nIndex is at
    /// or past the end of the list.
    /// </summary>
    public tNewLandInfo GetNewLandInfo( int nIndex )
    {
        if (m_landInfo == null)
            return null;

        if (m_landInfo.land_list == null)
            return null;

        if (m_landInfo.land_list.Count <= nIndex)
            return null;

        return m_landInfo.land_list[nIndex];
    }
}

/// <summary>
/// Owns all the lists for one land response and merges later responses into them through
/// UpdateInfo.
/// </summary>
public class cNewLandInfo
{
	public List< tNewLandInfo >					land_list;
	public List< tNewLandPostingHeroInfo >		hero_list;
	public List< tNewLandHireSoldierInfo >		hire_soldier_list;
    public List< tNewLandReclaimLandInfo >      reclaim_land_list;

	/// <summary>
	/// The raw JSON for posted mercenaries and hire soldiers is overwritten only when its key is
	/// present. json_talent_list, by contrast, is reset to null when its key is absent.
	/// </summary>
	public LitJson.JsonData json_posting_mercenary_list;
	public LitJson.JsonData json_hire_soldier_list;
    public LitJson.JsonData json_talent_list;

	public cNewLandInfo() 
	{
	}

    public void Build(LitJson.JsonData data)
    {
        if (data.ContainKey("posting_mercenary_list"))
            json_posting_mercenary_list = data["posting_mercenary_list"];

        if (data.ContainKey("hire_soldier_list"))
            json_hire_soldier_list = data["hire_soldier_list"];

        if (data.ContainKey("talent_list"))
            json_talent_list = data["talent_list"];
        else
            json_talent_list = null;

		// A single land_info object takes priority over land_list. Either key replaces land_list
		// with a new list; when both keys are absent, the previous list stays.
		if(data.ContainKey("land_info"))
		{
			LitJson.JsonData LandData = data["land_info"];

			tNewLandInfo buffData = new tNewLandInfo ();
			buffData.Build (LandData);

			land_list = new List<tNewLandInfo>();
			land_list.Add(buffData);
		}
		else if (data.ContainKey("land_list"))
			land_list = BuildLandList(data["land_list"]);

        if (data.ContainKey("posting_mercenary_list"))
            hero_list = BuildPostingHeroList(data["posting_mercenary_list"]);

		// hire_soldier_info is a JSON array, and only its first element is parsed. An empty array
		// leaves hire_soldier_list unchanged. hire_soldier_list is read only when
		// hire_soldier_info is absent.
		if(data.ContainKey("hire_soldier_info"))
		{	
			LitJson.JsonData soldier = data["hire_soldier_info"];

			if( soldier.Count != 0 )
			{
				tNewLandHireSoldierInfo buffData = new tNewLandHireSoldierInfo ();
				buffData.Build (soldier [0]);

				hire_soldier_list = new List<tNewLandHireSoldierInfo>();
				hire_soldier_list.Add(buffData);
			}
		}
		else if (data.ContainKey("hire_soldier_list"))
			hire_soldier_list = BuildHireSoldierList(data["hire_soldier_list"]);

        if (data.ContainKey("reclaim_land_list"))
            reclaim_land_list = BuildReclaimLandList(data["reclaim_land_list"]);
    }

    /// <summary>
    /// Parses each element in order. An empty JSON array gives an empty list, not null; the other
    /// three builders below work the same way.
    /// </summary>
    private List< tNewLandInfo > BuildLandList( LitJson.JsonData json_list )
	{
		List< tNewLandInfo > list			= new List<tNewLandInfo>();

		for( int i = 0; i < json_list.Count; i++ )
		{
            LitJson.JsonData json_data          = json_list[i];
            tNewLandInfo info                   = new tNewLandInfo();
			info.Build(json_data);
			list.Add(info);
		}

		return list;
	}

    private List< tNewLandPostingHeroInfo > BuildPostingHeroList( LitJson.JsonData json_list )
	{
        List<tNewLandPostingHeroInfo> list = new List<tNewLandPostingHeroInfo>();

		for( int i = 0; i < json_list.Count; i++ )
		{
            LitJson.JsonData json_data          = json_list[i];
            tNewLandPostingHeroInfo info        = new tNewLandPostingHeroInfo();
            info.Build(json_data);
            list.Add(info);
		}

		return list;
	}

    private List< tNewLandHireSoldierInfo > BuildHireSoldierList( LitJson.JsonData json_list )
    {
        List<tNewLandHireSoldierInfo> list = new List<tNewLandHireSoldierInfo>();

        for (int i = 0; i < json_list.Count; i++)
        {
            LitJson.JsonData json_data              = json_list[i];
            tNewLandHireSoldierInfo info            = new tNewLandHireSoldierInfo();
            info.Build(json_data);
            list.Add(info);
        }

        return list;
    }

    private List< tNewLandReclaimLandInfo > BuildReclaimLandList( LitJson.JsonData json_list)
    {
        List<tNewLandReclaimLandInfo> list = new List<tNewLandReclaimLandInfo>();

        for (int i = 0; i < json_list.Count; i++)
        {
            LitJson.JsonData json_data              = json_list[i];
            tNewLandReclaimLandInfo info            = new tNewLandReclaimLandInfo();
            info.Build(json_data);
            list.Add(info);
        }

        return list;
    }

	// 조회자용.
	public List< tNewLandInfo > GetLandList()
	{
		// Keeps only lands whose status is Plundering, StandByOccupation or Reclaiming, in their
		// original order. Temporary (JurisdictionBuilding) lands and any other status are left
		// out.
		List< tNewLandInfo > list = new List<tNewLandInfo>();
		for (int i = 0; i < land_list.Count; i++)
		{
			if (land_list[i].status == (int)tNewLandInfo.EStatus.Plundering || 
				land_list[i].status == (int)tNewLandInfo.EStatus.StandByOccupation ||
                land_list[i].status == (int)tNewLandInfo.EStatus.Reclaiming )
            {
                list.Add(land_list[i]);
			}
		}

		return list; 
	}

	/// <summary>
	/// Linear scan that returns the first land with this land_seq, or null. UpdateLand relies on
	/// that null to choose between appending and updating.
	/// </summary>
	public tNewLandInfo GetLand( int land_seq )
	{
		for (int i = 0; i < land_list.Count; i++)
		{
			if (land_list[i].land_seq == land_seq)
				return land_list[i];
		}

		return null;
	}

	/// <summary>
	/// Returns the list object itself rather than a copy, so changes made by a caller also change
	/// this object.
	/// </summary>
	public List< tNewLandInfo > GetLandListWithoutQualification()
	{
		return land_list; 
	}

	public List< tNewLandReclaimLandInfo > GetReclaimLandList()
	{
		return reclaim_land_list;
	}

	public tNewLandReclaimLandInfo GetReclaimLand( int land_seq )
	{
		for( int i = 0; i < reclaim_land_list.Count; i++ )
		{
			if (reclaim_land_list[i].land_seq == land_seq)
				return reclaim_land_list[i];
		}
		
		return null;
	}

	/// <summary>
	/// Matches on land_position, not land_seq. Returns false when no reclaim list was parsed.
	/// </summary>
	public bool IsContainReclaimLandByLandPosition( int land_position )
	{
		if( reclaim_land_list == null )
			return false;

		for (int i = 0; i < reclaim_land_list.Count; i++) 
		{
			if (reclaim_land_list[i].land_position == land_position)
				return true;
		}

		return false;
	}
		
	/// <summary>
	/// A temporary land is one whose status is JurisdictionBuilding (value 1, also named
	/// TemporaryLand).
	/// </summary>
	public List< tNewLandInfo > GetTemporaryLandList()
	{
		List< tNewLandInfo > list = new List<tNewLandInfo>();
		for (int i = 0; i < land_list.Count; i++) 
		{
			if (land_list[i].status == (int)tNewLandInfo.EStatus.JurisdictionBuilding)
				list.Add(land_list[i]);
		}

		return list; 
	}

	/// <summary>
	/// Returns only the first temporary land in list order, or null if there is none.
	/// </summary>
	public tNewLandInfo GetTemporaryLand()
	{
		for( int i = 0; i < land_list.Count; i++ )
		{
			if (land_list[i].status == (int)tNewLandInfo.EStatus.JurisdictionBuilding)
				return land_list[i];
		}
		
		return null;
	}

	/// <summary>
	/// Lands waiting for occupation whose owner_no differs from the current user's number in
	/// GlobalData.
	/// </summary>
	public List< tNewLandInfo > GetStandByOccupationLandListByOtherLand()
	{
		List< tNewLandInfo > list = new List<tNewLandInfo>();
		for (int i = 0; i < land_list.Count; i++) 
		{
			if (land_list[i].status == (int)tNewLandInfo.EStatus.StandByOccupation &&  
				land_list[i].owner_no != GlobalData.Instance.UserInfo.mUserNo)
				list.Add(land_list[i]);
		}
		
		return list; 
	}

	public tNewLandPostingHeroInfo GetPostingHero( int hero_no )
	{
		for (int i = 0; i < hero_list.Count; i++) 
		{
			if (hero_list[i].hero_no == hero_no)
				return hero_list[i];
		}

		return null;
	}

    /// <summary>
    /// Maps a list index to that land's land_seq, returning 0 when the index is at or past the end.
    /// For example, index 3 with 3 lands gives 0.
    /// </summary>
    public int GetIndexToLandSeq(int nIndex)
    {
        if (land_list.Count <= nIndex)
            return 0;

        return land_list[nIndex].land_seq;
    }
	
	/// <summary>
	/// Collects the posted heroes whose land_seq matches; the result is an empty list when none
	/// match.
	/// </summary>
	public List< tNewLandPostingHeroInfo > GetPostingHeroList( int land_seq )
	{
		List< tNewLandPostingHeroInfo > list = new List< tNewLandPostingHeroInfo >();
		
		for( int i = 0; i < hero_list.Count; i++ )
		{
			if( hero_list[i].land_seq == land_seq )
				list.Add(hero_list[i]);
		}
		
		return list;
	}

	/// <summary>
	/// Matches on the hero number inside hero_info, not on a field of the entry itself.
	/// </summary>
	public tNewLandHireSoldierInfo GetHireSoldier( int hero_no )
	{
		for( int i = 0; i < hire_soldier_list.Count; i++ )
		{
			if(hire_soldier_list[i].hero_info.hero_no == hero_no )
				return hire_soldier_list[i];
		}

		return null;
	}
	
	public List< tNewLandHireSoldierInfo > GetHireSoldierList( int land_seq )
	{
		List< tNewLandHireSoldierInfo > list = new List< tNewLandHireSoldierInfo >();
		
		// Unlike the other getters, returns null rather than an empty list when no hire-soldier
		// list was parsed. RemoveHireSoldier checks for that null.
		if( hire_soldier_list == null )
			return null;

		for( int i = 0; i < hire_soldier_list.Count; i++ )
		{
			if( hire_soldier_list[i].land_seq == land_seq )
				list.Add(hire_soldier_list[ i ]);
		}
		
		return list;
	}

	public List< tNewLandPostingHeroInfo > GetHomeLandPostingHeroInfo()
	{
		List< tNewLandPostingHeroInfo > list = new List<tNewLandPostingHeroInfo>();

		for (int i = 0; i < hero_list.Count; i++ )
		{
			if( hero_list[i].is_home_land == true )
				list.Add(hero_list[i]);
		}

		return list;
	}

	public List< tNewLandHireSoldierInfo > GetHomeLandHireSoldierInfo()
	{
		List< tNewLandHireSoldierInfo > list = new List<tNewLandHireSoldierInfo>();

		// Returns an empty list when no hire-soldier list exists, so RemoveHireSoldierByHomeLand
		// can loop over the result without a null check.
		if( hire_soldier_list == null )
			return list;

		for( int i = 0; i < hire_soldier_list.Count; i++ )
		{
			if( hire_soldier_list[ i ].is_home_land == true )
				list.Add(hire_soldier_list[ i ]);
		}
		
		return list;
	}
	
	/// <summary>
	/// Merges a newer response into this one. Lands are matched by land_seq, posted heroes by
	/// hero_no, and hire soldiers by hero_info.hero_no. Unmatched entries are appended as the same
	/// objects, and matched ones are updated in place. Both info and this object are expected to
	/// hold all three lists.
	/// </summary>
	public void UpdateInfo( cNewLandInfo info )
	{
		UpdateLand( info );
		UpdatePostingHero( info );
		UpdateHireSoldier( info );
	}
	
	private void UpdateLand( cNewLandInfo info )
	{
		for( int i = 0; i < info.land_list.Count; i++ )
		{
			tNewLandInfo land = GetLand( info.land_list[ i ].land_seq );
			
			if( land == null )
				land_list.Add( info.land_list[ i ] );
			else
				land.UpdateInfo( info.land_list[ i ] );
		}
	}
	
	private void UpdatePostingHero( cNewLandInfo info )
	{
		for( int i = 0; i < info.hero_list.Count; i++ )
		{
			tNewLandPostingHeroInfo mercenary = GetPostingHero( info.hero_list[ i ].hero_no );
			
			if( mercenary == null )
				hero_list.Add( info.hero_list[ i ] );
			else
				mercenary.UpdateInfo( info.hero_list[ i ] );
		}
	}

	private void UpdateHireSoldier( cNewLandInfo info )
	{
		for( int i = 0; i < info.hire_soldier_list.Count; i++ )
		{
			tNewLandHireSoldierInfo soldier = GetHireSoldier( info.hire_soldier_list[ i ].hero_info.hero_no );

			if( soldier == null )
			{
				hire_soldier_list.Add( info.hire_soldier_list[ i ] );
			}
			else
			{
				// The existing entry takes only the seq values and hero_info; its is_home_land and
				// left_use_cnt are kept.
				soldier.UpdateInfo( info.hire_soldier_list[ i ] );
			}
		}
	}

    /// <summary>
    /// Removes the land and everything tied to its land_seq: the posted heroes, whose heroes go
    /// back to Active, and the hire soldiers.
    /// </summary>
    public void DiscardLand( int land_seq )
    {
        RemoveLand(land_seq);
        RemovePostingHero(land_seq);
        RemoveHireSoldier(land_seq);
    }

	public void RemoveLand( int land_seq )
	{
		tNewLandInfo land = GetLand( land_seq );
		
		if( land != null )
		{
			// land_seq is zeroed before removal, so any other reference to this same object no
			// longer matches the old land_seq.
			land.land_seq = 0;
			land_list.Remove( land );
		}
	}
	
	public void RemovePostingHero( int land_seq )
    {
        cUserInfo userInfo = GlobalData.Instance.UserInfo;

		// The matching entries are gathered into a separate list first, so hero_list can be
		// changed while looping over them.
		List< tNewLandPostingHeroInfo > list = GetPostingHeroList (land_seq);
		for (int i = 0; i < list.Count; i++) 
		{
            // When the user no longer has the hero, the status reset is skipped, but the posting
            // entry is still removed.
            cHeroInfo hero = userInfo.GetHero(list[i].hero_no);
            if (hero != null)
                hero.hero_status = cHeroInfo.EHeroStatus.Active;

			hero_list.Remove (list [i]);
		}
	}

    public void RemoveHireSoldier(int land_seq)
    {
        List<tNewLandHireSoldierInfo> list = GetHireSoldierList( land_seq );
        if (list == null)
            return;

        for (int i = 0; i < list.Count; i++)
            hire_soldier_list.Remove(list[i]);
    }

    public void RemoveHireSoldierByHomeLand()
    {
        List<tNewLandHireSoldierInfo> list = GetHomeLandHireSoldierInfo();
        for (int i = 0; i < list.Count; i++)
            hire_soldier_list.Remove(list[i]);
    }
	
	/// <summary>
	/// Removes only the first reclaim land with this land_seq. The break ends the loop right after
	/// RemoveAt, so the shifted indices are not walked.
	/// </summary>
	public void RemoveReclaimLand( int _seq )
	{
		if( reclaim_land_list == null )
			return;

		for (int i = 0; i < reclaim_land_list.Count; ++i) 
		{
            if (reclaim_land_list[i].land_seq == _seq)
            {
                reclaim_land_list.RemoveAt(i);
                break;
            }
		}
	}

    /// <summary>
    /// Appends without checking for duplicates, and expects hire_soldier_list to already exist.
    /// </summary>
    public void SetHireSoldier( tNewLandHireSoldierInfo hire_soldier )
    {
        hire_soldier_list.Add(hire_soldier);
    }

    /// <summary>
    /// Each party row is read as [hero number, is_leader, slot_no]. Heroes become Posting, or
    /// Active when land_seq belongs to one of the manager's temporary lands. A hero is skipped if
    /// the user lacks it or it is already posted on any land. For example, party {{7,1,0},{9,0,1}}
    /// on a non-temporary land with hero 9 already posted adds one entry: hero 7, is_leader 1, slot
    /// 0, status Posting.
    /// </summary>
    public void SetPostingHero( int land_seq, int[][] party )
	{
		if( party == null )
			return;

        List<tNewLandInfo> list = cNewLandManager.Instance.GetTemporaryLandList();
        cHeroInfo.EHeroStatus heroStatus = cHeroInfo.EHeroStatus.Posting;
        // The loop continues after a match, but the status can only change to Active, so extra
        // matches give the same result.
        for( int i = 0; i < list.Count; ++i )
        {
            if (list[i] == null)
                continue;

            if (list[i].land_seq == land_seq)
                heroStatus = cHeroInfo.EHeroStatus.Active;
        }

        cUserInfo userInfo = GlobalData.Instance.UserInfo;

		for (int i = 0; i < party.Length; i++)
		{
            cHeroInfo hero = userInfo.GetHero(party[i][0]);
            if (hero == null)
                continue;

            if (IsExistHero(hero.hero_no))
                continue;

            hero.hero_status = heroStatus;

			tNewLandPostingHeroInfo posting_hero 		= new tNewLandPostingHeroInfo();
			posting_hero.land_seq                       = land_seq;
			posting_hero.hero_no 				        = party[ i ][ 0 ];
			posting_hero.is_leader 				        = party[ i ][ 1 ];
			posting_hero.slot_no 				        = party[ i ][ 2 ];
            // Level, strengthen level and costume are copied as int values at posting time.
            posting_hero.hero_info_no                   = hero.hero_info_no;
            posting_hero.hero_level                     = hero.LevelInfo.Level;
            posting_hero.hero_strengthen                = hero.UpgradeLevelInfo.mCurrStrengthenLevel;
            posting_hero.costume_info_no                = hero.CostumeInfo.costume_info_no;
			hero_list.Add(posting_hero);
		}
	}

    /// <summary>
    /// Searches posted heroes on every land, so a hero already posted anywhere is not posted a
    /// second time.
    /// </summary>
    private bool IsExistHero(int hero_no)
    {
        for (int i = 0; i < hero_list.Count; ++i)
        {
            if (hero_list[i].hero_no == hero_no)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Restarts mining on every land from the current time with no minutes carried over.
    /// </summary>
    public void ResetLandMiningMinutes()
    {
        for ( int i = 0; i < land_list.Count; ++i )
        {
            land_list[i].ResetMiningMinutes();
        }
    }
}

// One land of the new-land (unmanned territory) mode: owner, position, mining, reward timer, buffs and timers, from the server's land JSON.

public class tNewLandInfo
{
	// 랜드 표식 (land_mark_type)
	const int LAND_MARK_BEGINNER	= 1;
	const int LAND_MARK_GRADE		= 2;
	const int LAND_MARK_EVENT		= 3;

	// status 값
	public enum EStatus
	{
		JurisdictionBuilding	= 1,	// 관할 건설 중 (임시 영지)
		/// <summary>
		/// TemporaryLand has the same value 1 as JurisdictionBuilding, so comparisons using either
		/// name match the same lands.
		/// </summary>
		TemporaryLand			= JurisdictionBuilding,
		Plundering				= 2,	// 약탈 중
		Reclaiming				= 3,	// 탈환 중
		StandByOccupation		= 10,	// 점령 대기
	}

	/// <summary>
	/// A land next to this one, as listed with a temporary land.
	/// </summary>
	public class tNearLandInfo
	{
		public string	land_name;
		public int		land_type;
		public bool		is_owned;
		public string	owner_name;
	}

	public int		land_seq;
	public int		land_position;
	public int		land_type;
	public string	land_name;
	public string	land_icon;
	public int		status;
	public int		owner_no;
	public int		is_rename;
	public int		reward_info_no;
	public int		reward_minutes;
	public int		talent_section;
	public int		land_mark_type;
	public int		start_user_level;
	public int		end_user_level;
	public int		expire_end_time_unix;		// 0 = 무기한

	// 채굴
	public int		mining_minutes;				// 지난 채굴 시간(분)
	/// <summary>
	/// Build sets this to the receive time on every call, even when past_mining_minutes is missing.
	/// </summary>
	public int		start_mining_minutes;		// 채굴 시작 시각 (unix)
	public int		mining_gold_cnt_by_min;
	public int		mining_item_info_no;
	public int		mining_item_cnt_by_min;

	// 버프
	public int		attack_plus_level;
	public int		defense_plus_level;
	public int		hp_plus_level;
	public int		buff_attack_finish_time;
	public int		buff_defense_finish_time;
	public int		buff_hp_finish_time;

	/// <summary>
	/// Parsed from the same land JSON object, so each land carries its own owner's target info.
	/// </summary>
	public cNewLandTargetBaseInfo	userInfo;
	public List<tNearLandInfo>		listNearLandInfo;

	// 남은 시간은 받은 시각부터 센다.
	int occupy_end_time;
	int protection_end_time;
	int protection_cool_end_time;
	/// <summary>
	/// Set backwards from past_reward_seconds, so pastRewardSeconds continues counting from the
	/// server's value.
	/// </summary>
	int reward_start_time;

	public tNewLandInfo() { }

	/// <summary>
	/// Reads the current time once as now, so every derived end time shares the same receive
	/// instant. Absent keys leave their fields as they were. start_mining_minutes,
	/// reward_start_time and userInfo are reset on every call, and the near land list is replaced
	/// only when its key is present.
	/// </summary>
	public void Build(JsonData data)
	{
		int now = cTime.Now_Unix;

		if (data.ContainKey("land_seq"))				land_seq = (int)data["land_seq"];
		if (data.ContainKey("land_position"))			land_position = (int)data["land_position"];
		if (data.ContainKey("land_type"))				land_type = (int)data["land_type"];
		if (data.ContainKey("land_name"))				land_name = (string)data["land_name"];
		if (data.ContainKey("land_icon"))				land_icon = (string)data["land_icon"];
		if (data.ContainKey("status"))					status = (int)data["status"];
		if (data.ContainKey("owner_no"))				owner_no = (int)data["owner_no"];
		if (data.ContainKey("is_rename"))				is_rename = (int)data["is_rename"];
		if (data.ContainKey("reward_info_no"))			reward_info_no = (int)data["reward_info_no"];
		if (data.ContainKey("reward_minutes"))			reward_minutes = (int)data["reward_minutes"];
		if (data.ContainKey("talent_section"))			talent_section = (int)data["talent_section"];
		if (data.ContainKey("land_mark_type"))			land_mark_type = (int)data["land_mark_type"];
		if (data.ContainKey("start_user_level"))		start_user_level = (int)data["start_user_level"];
		if (data.ContainKey("end_user_level"))			end_user_level = (int)data["end_user_level"];
		if (data.ContainKey("expire_end_time_unix"))	expire_end_time_unix = (int)data["expire_end_time_unix"];

		if (data.ContainKey("past_mining_minutes"))		mining_minutes = (int)data["past_mining_minutes"];
		start_mining_minutes = now;
		if (data.ContainKey("mining_gold_cnt_by_min"))	mining_gold_cnt_by_min = (int)data["mining_gold_cnt_by_min"];
		if (data.ContainKey("mining_item_info_no"))		mining_item_info_no = (int)data["mining_item_info_no"];
		if (data.ContainKey("mining_item_cnt_by_min"))	mining_item_cnt_by_min = (int)data["mining_item_cnt_by_min"];

		if (data.ContainKey("attack_plus_level"))		attack_plus_level = (int)data["attack_plus_level"];
		if (data.ContainKey("defense_plus_level"))		defense_plus_level = (int)data["defense_plus_level"];
		if (data.ContainKey("hp_plus_level"))			hp_plus_level = (int)data["hp_plus_level"];
		// Converts remaining buff seconds into an absolute finish time. For example, received at
		// now = 1000 with attack_plus_left_sec 300 gives 1300, and buff_attack_level reads 0 once
		// Now_Unix passes 1300.
		if (data.ContainKey("attack_plus_left_sec"))	buff_attack_finish_time = now + (int)data["attack_plus_left_sec"];
		if (data.ContainKey("defense_plus_left_sec"))	buff_defense_finish_time = now + (int)data["defense_plus_left_sec"];
		if (data.ContainKey("hp_plus_left_sec"))		buff_hp_finish_time = now + (int)data["hp_plus_left_sec"];

		if (data.ContainKey("remain_sec_occupy"))		occupy_end_time = now + (int)data["remain_sec_occupy"];
		if (data.ContainKey("remain_sec_protection"))	protection_end_time = now + (int)data["remain_sec_protection"];
		if (data.ContainKey("remain_sec_protection_cool"))	protection_cool_end_time = now + (int)data["remain_sec_protection_cool"];
		// When past_reward_seconds is missing, the reward timer counts from now. With 90 past
		// seconds, reward_start_time becomes now - 90 and pastRewardMinutes is already 1.
		reward_start_time = now - (data.ContainKey("past_reward_seconds") ? (int)data["past_reward_seconds"] : 0);

		// Always replaced with a new object built from the same JSON.
		userInfo = new cNewLandTargetBaseInfo();
		userInfo.Build(data);

		if (data.ContainKey("near_land_list"))
		{
			JsonData list = data["near_land_list"];
			listNearLandInfo = new List<tNearLandInfo>();
			for (int i = 0; i < list.Count; i++)
			{
				tNearLandInfo near = new tNearLandInfo();
				// land_name, land_type and is_owned are read without a key check; only owner_name
				// is checked, and it becomes an empty string when missing. is_owned is true only
				// for the value 1.
				near.land_name	= (string)list[i]["land_name"];
				near.land_type	= (int)list[i]["land_type"];
				near.is_owned	= (int)list[i]["is_owned"] == 1;
				near.owner_name	= list[i].ContainKey("owner_name") ? (string)list[i]["owner_name"] : string.Empty;
				listNearLandInfo.Add(near);
			}
		}
	}

	/// <summary>
	/// Takes every value of info (same land, newer data).
	/// </summary>
	public void UpdateInfo(tNewLandInfo info)
	{
		// userInfo and listNearLandInfo end up shared by reference with info, not copied.
		land_seq = info.land_seq;				land_position = info.land_position;
		land_type = info.land_type;				land_name = info.land_name;
		land_icon = info.land_icon;				status = info.status;
		owner_no = info.owner_no;				is_rename = info.is_rename;
		reward_info_no = info.reward_info_no;	reward_minutes = info.reward_minutes;
		talent_section = info.talent_section;	land_mark_type = info.land_mark_type;
		start_user_level = info.start_user_level;	end_user_level = info.end_user_level;
		expire_end_time_unix = info.expire_end_time_unix;
		mining_minutes = info.mining_minutes;	start_mining_minutes = info.start_mining_minutes;
		mining_gold_cnt_by_min = info.mining_gold_cnt_by_min;
		mining_item_info_no = info.mining_item_info_no;
		mining_item_cnt_by_min = info.mining_item_cnt_by_min;
		attack_plus_level = info.attack_plus_level;	defense_plus_level = info.defense_plus_level;
		hp_plus_level = info.hp_plus_level;
		buff_attack_finish_time = info.buff_attack_finish_time;
		buff_defense_finish_time = info.buff_defense_finish_time;
		buff_hp_finish_time = info.buff_hp_finish_time;
		occupy_end_time = info.occupy_end_time;
		protection_end_time = info.protection_end_time;
		protection_cool_end_time = info.protection_cool_end_time;
		reward_start_time = info.reward_start_time;
		userInfo = info.userInfo;
		listNearLandInfo = info.listNearLandInfo;
	}

	public void UpdateTalentSection(int section)
	{
		talent_section = section;
	}

	#region 표식
	public bool isBeginnerLandMark	{ get { return land_mark_type == LAND_MARK_BEGINNER; } }
	public bool isGradeLandMark		{ get { return land_mark_type == LAND_MARK_GRADE; } }
	public bool isEventLandMark		{ get { return land_mark_type == LAND_MARK_EVENT; } }

	public bool isExpireLand
	{
		// An expire_end_time_unix of 0 never expires. Otherwise the land counts as expired from
		// that second onward, because the check is >=.
		get { return expire_end_time_unix != 0 && cTime.Now_Unix >= expire_end_time_unix; }
	}
	#endregion

	#region 남은 시간
	/// <summary>
	/// remain_sec_occupy and remain_sec_protection go negative once their end time has passed.
	/// remainProtectSec and remainProtectionCoolSec clamp at 0.
	/// </summary>
	public int remain_sec_occupy			{ get { return occupy_end_time - cTime.Now_Unix; } }
	public int remain_sec_protection		{ get { return protection_end_time - cTime.Now_Unix; } }
	public int remainProtectSec				{ get { return Mathf.Max(0, remain_sec_protection); } }
	public int remainProtectionCoolSec		{ get { return Mathf.Max(0, protection_cool_end_time - cTime.Now_Unix); } }
	/// <summary>
	/// The land is protected only while more than 0 seconds remain.
	/// </summary>
	public bool isOccupyLandProtect			{ get { return remain_sec_protection > 0; } }
	#endregion

	#region 보상 타이머
	public int pastRewardSeconds	{ get { return cTime.Now_Unix - reward_start_time; } }
	/// <summary>
	/// Integer division, so 119 seconds gives 1 minute.
	/// </summary>
	public int pastRewardMinutes	{ get { return pastRewardSeconds / 60; } }

	public void ResetRewardPastMinutes()
	{
		reward_start_time = cTime.Now_Unix;
	}
	#endregion

	#region 버프 (종료 시각이 지나면 0)
	/// <summary>
	/// A buff keeps its level through its finish second and drops to 0 only once now is strictly
	/// later.
	/// </summary>
	public int buff_attack_level	{ get { return cTime.Now_Unix > buff_attack_finish_time ? 0 : attack_plus_level; } }
	public int buff_defense_level	{ get { return cTime.Now_Unix > buff_defense_finish_time ? 0 : defense_plus_level; } }
	public int buff_hp_level		{ get { return cTime.Now_Unix > buff_hp_finish_time ? 0 : hp_plus_level; } }
	#endregion

	#region 채굴
	public NewLandDefine.LandResourceType GetLandType()
	{
		// The resource type comes from the mined item's info number, not from land_type.
		return NewLandDefine.GetLandResourceType(mining_item_info_no);
	}

	public cUILandResource.tResourceData GetResourceData()
	{
		return new cUILandResource.tResourceData(mining_item_info_no, mining_item_cnt_by_min, 0, 0, 0);
	}

	/// <summary>
	/// Items mined so far: per-minute amount times (past minutes + whole minutes since the start),
	/// times the home land's rise value.
	/// </summary>
	public int GetLandStorageAmount(float rise_value)
	{
		// Only whole minutes since the start count. For example, mining_minutes 10, start 1000,
		// now 1150, per-minute 3 and rise 1.2 give minutes = 10 + 150/60 = 12 and a result of
		// floor(3 * 12 * 1.2) = floor(43.2) = 43.
		int minutes = mining_minutes + (cTime.Now_Unix - start_mining_minutes) / 60;
		return Mathf.FloorToInt(mining_item_cnt_by_min * minutes * rise_value);
	}

	/// <summary>
	/// Starts counting from now with no carried minutes; cNewLandInfo.ResetLandMiningMinutes calls
	/// this for each land.
	/// </summary>
	public void ResetMiningMinutes()
	{
		mining_minutes = 0;
		start_mining_minutes = cTime.Now_Unix;
	}
	#endregion
}
