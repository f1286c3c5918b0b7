using System;
using System.Collections.Generic;
using static NewLandDefine;
using UnityEngine;

/// <summary>
/// Result of a land search: either the near lands or a single expedition target with its home-land
/// summary.
/// </summary>
public class cNewLandSearchInfo
{
    public bool                      m_bNearLand;
    public cNewLandInfo              m_landInfo;
    public cHomeLandBaseInfo         m_homeLandInfo;      // 원정 타겟일때만 세팅.
    public cNewLandTargetBaseInfo    m_targetInfo;        // 원정 타겟일때만 세팅.
    public LitJson.JsonData          BattleData;

    public cNewLandSearchInfo() {}

    public cNewLandTargetBaseInfo  GetTargetUserInfo(int landSeq = 0)
    {
        // For near lands the target user comes from the land with landSeq; GetLand returns null
        // for an unknown seq, and dereferencing it then throws.
        if (m_bNearLand)
            return m_landInfo.GetLand(landSeq).userInfo;

        return m_targetInfo;
    }

	public void Build( LitJson.JsonData data, bool isNearLand )
	{
        // m_landInfo is always rebuilt; target and home-land info are only built for non-near
        // results.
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
    /// Near results are rebuilt from scratch here, while other results merge into the existing
    /// m_landInfo, so Build must have run first for them.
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

        if( isHotLand)
        {
            // Hot lands override the type of the first land with the value held by the manager's
            // hot-land list.
            cHotLandInfo hotLandInfo = cNewLandManager.Instance.HotLandListInfo.GetHotLandInfo( m_landInfo.land_list[ 0 ].land_seq );
            m_landInfo.land_list[ 0 ].land_type = hotLandInfo.land_type;
        }
    }

    public List<tNewLandInfo> GetLandList()
    {
        return m_landInfo.land_list;
    }

    public tNewLandInfo GetNewLandInfo( int nIndex )
    {
        if (m_landInfo == null)
            return null;

        if (m_landInfo.land_list == null)
            return null;

        // Out-of-range index yields null instead of throwing; a negative index is not guarded.
        if (m_landInfo.land_list.Count <= nIndex)
            return null;

        return m_landInfo.land_list[nIndex];
    }
}

/// <summary>
/// Lands, posted heroes, hired soldiers and reclaimable lands of one player or search, plus the raw
/// JSON lists.
/// </summary>
public class cNewLandInfo
{
	public List< tNewLandInfo >					land_list;
	public List< tNewLandPostingHeroInfo >		hero_list;
	public List< tNewLandHireSoldierInfo >		hire_soldier_list;
    public List< tNewLandReclaimLandInfo >      reclaim_land_list;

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

        // Unlike the other raw lists, talent_list is cleared when absent.
        if (data.ContainKey("talent_list"))
            json_talent_list = data["talent_list"];
        else
            json_talent_list = null;

		// A single land_info takes precedence over land_list and becomes a one-element list.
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

		// Only the first entry of hire_soldier_info is kept; an empty array leaves
		// hire_soldier_list untouched.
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

	public tNewLandInfo GetLand( int land_seq )
	{
		for (int i = 0; i < land_list.Count; i++)
		{
			if (land_list[i].land_seq == land_seq)
				return land_list[i];
		}

		return null;
	}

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

	public bool IsContainReclaimLandByLandPosition( int land_position )
	{
		for (int i = 0; i < reclaim_land_list.Count; i++) 
		{
			if (reclaim_land_list[i].land_position == land_position)
				return true;
		}

		return false;
	}
		
	/// <summary>
	/// Lands under jurisdiction construction are treated as temporary.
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

	public tNewLandInfo GetTemporaryLand()
	{
		for( int i = 0; i < land_list.Count; i++ )
		{
			if (land_list[i].status == (int)tNewLandInfo.EStatus.JurisdictionBuilding)
				return land_list[i];
		}
		
		return null;
	}

	public List< tNewLandInfo > GetStandByOccupationLandListByOtherLand()
	{
		List< tNewLandInfo > list = new List<tNewLandInfo>();
		for (int i = 0; i < land_list.Count; i++) 
		{
			// Excludes lands the current user owns.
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

    public int GetIndexToLandSeq(int nIndex)
    {
        // Returns 0 as the "no land" seq when nIndex is past the end.
        if (land_list.Count <= nIndex)
            return 0;

        return land_list[nIndex].land_seq;
    }
	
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
		
		// Returns null rather than an empty list when no soldiers were loaded; callers such as
		// RemoveHireSoldier check for it.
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
	/// Merge by key: existing entries are updated in place, new ones appended. Every list on info
	/// must be non-null, or this throws.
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
			// Soldiers are matched by hero number, not by hire_soldier_seq.
			tNewLandHireSoldierInfo soldier = GetHireSoldier( info.hire_soldier_list[ i ].hero_info.hero_no );

			if( soldier == null )
			{
				hire_soldier_list.Add( info.hire_soldier_list[ i ] );
			}
			else
			{
				soldier.UpdateInfo( info.hire_soldier_list[ i ] );
			}
		}
	}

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
			// Seq is zeroed before removal so any outside reference to this object stops matching
			// its old seq.
			land.land_seq = 0;
			land_list.Remove( land );
		}
	}
	
	public void RemovePostingHero( int land_seq )
    {
        cUserInfo userInfo = GlobalData.Instance.UserInfo;

		List< tNewLandPostingHeroInfo > list = GetPostingHeroList (land_seq);
		for (int i = 0; i < list.Count; i++) 
		{
            // Heroes posted on a discarded land are returned to Active.
            cHeroInfo hero = userInfo.GetHero(list[i].hero_no);
            if (hero != null)
                hero.hero_status = cHeroInfo.EHeroStatus.Active;

			hero_list.Remove (list [i]);
		}
	}

    public void RemoveHireSoldier(int land_seq)
    {
        // Matches are collected first so the removal does not alter the list being iterated.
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
	
	public void RemoveReclaimLand( int _seq )
	{
		if( reclaim_land_list == null )
			return;

		// Removes only the first match; break also keeps the index valid after RemoveAt.
		for (int i = 0; i < reclaim_land_list.Count; ++i) 
		{
            if (reclaim_land_list[i].land_seq == _seq)
            {
                reclaim_land_list.RemoveAt(i);
                break;
            }
		}
	}

    public void SetHireSoldier( tNewLandHireSoldierInfo hire_soldier )
    {
        hire_soldier_list.Add(hire_soldier);
    }

    /// <summary>
    /// Each party row is [hero_no, is_leader, slot_no].
    /// </summary>
    public void SetPostingHero( int land_seq, int[][] party )
	{
		if( party == null )
			return;

        List<tNewLandInfo> list = cNewLandManager.Instance.GetTemporaryLandList();
        cHeroInfo.EHeroStatus heroStatus = cHeroInfo.EHeroStatus.Posting;
        for( int i = 0; i < list.Count; ++i )
        {
            if (list[i] == null)
                continue;

            // Heroes posted to a temporary (jurisdiction-building) land stay Active rather than
            // Posting.
            if (list[i].land_seq == land_seq)
                heroStatus = cHeroInfo.EHeroStatus.Active;
        }

        cUserInfo userInfo = GlobalData.Instance.UserInfo;

		for (int i = 0; i < party.Length; i++)
		{
            cHeroInfo hero = userInfo.GetHero(party[i][0]);
            if (hero == null)
                continue;

            // A hero already posted anywhere is skipped, so it appears at most once in hero_list.
            if (IsExistHero(hero.hero_no))
                continue;

            hero.hero_status = heroStatus;

			tNewLandPostingHeroInfo posting_hero 		= new tNewLandPostingHeroInfo();
			posting_hero.land_seq                       = land_seq;
			posting_hero.hero_no 				        = party[ i ][ 0 ];
			posting_hero.is_leader 				        = party[ i ][ 1 ];
			posting_hero.slot_no 				        = party[ i ][ 2 ];
            posting_hero.hero_info_no                   = hero.hero_info_no;
            posting_hero.hero_level                     = hero.LevelInfo.Level;
            posting_hero.hero_strengthen                = hero.UpgradeLevelInfo.mCurrStrengthenLevel;
            posting_hero.costume_info_no                = hero.CostumeInfo.costume_info_no;
			hero_list.Add(posting_hero);
		}
	}

    private bool IsExistHero(int hero_no)
    {
        for (int i = 0; i < hero_list.Count; ++i)
        {
            if (hero_list[i].hero_no == hero_no)
                return true;
        }

        return false;
    }

    public void ResetLandMiningMinutes()
    {
        for ( int i = 0; i < land_list.Count; ++i )
        {
            land_list[i].ResetMiningMinutes();
        }
    }
}
