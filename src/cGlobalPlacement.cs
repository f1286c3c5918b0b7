/*
 * Keeps one shared placement deck and edits it through add, remove, change and swap calls; the
 * deck is a slot array of hero numbers plus a battle location list. setGroupInfo must be called
 * first, because every other method reads the static mGroupInfo without a null check. Each edit
 * writes mHeroNos and then calls updateList on the group, while lookups read mBattleLocList.
 * checkAddLocation holds the rules shared by AddLocation and changeLocation, and returns the
 * result constants below.
 */
using UnityEngine;
using System.Collections.Generic;


public class cGlobalPlacement
{
    public static cPlacementGroupManager.cGroupInfo mGroupInfo = null;
    private static cGlobalPlacement _this = null;

    /// <summary>
    /// Result codes from checkAddLocation: 0 is success and each failure code is negative.
    /// </summary>
    public const int _dADDLOC_SUCCESS = 0;//성공
    public const int _dADDLOC_IN_HERO_IS_NULL = -1;//hero 없
    public const int _dADDLOC_ALREADY_HAS_FRIEND = -2;//친구 리더가 덱에 들어있
    public const int _dADDLOC_FULL = -3;//배치상한 초
    public const int _dADDLOC_HERO_IS_DUPLICATED = -4;//hero 중복

    /// <summary>
    /// Created on first access and reused afterwards.
    /// </summary>
    public static cGlobalPlacement Instance
	{
		get
		{
			if( _this == null )
				_this = new cGlobalPlacement();
			return _this;
		}
	}

    public void setGroupInfo(cPlacementGroupManager.cGroupInfo group_info)
    {
        mGroupInfo = group_info;
    }

    public static string getAddLocRet(int ret)
    {
        // Any unknown code, like 0, maps to the success name.
        switch (ret)
        {
            case _dADDLOC_IN_HERO_IS_NULL:
                return "_dADDLOC_IN_HERO_IS_NULL";

            case _dADDLOC_ALREADY_HAS_FRIEND:
                return "_dADDLOC_ALREADY_HAS_FRIEND";

            case _dADDLOC_FULL:
                return "_dADDLOC_FULL";

            case _dADDLOC_HERO_IS_DUPLICATED:
                return "_dADDLOC_HERO_IS_DUPLICATED";

            default:
                return "_dADDLOC_SUCCESS";
        }
        
    }

	//return 0 = Success
	public int AddLocation( int seq, cHeroInfo hero )
	{
        int ret = checkAddLocation(seq, hero);

        // The slot is written only when every check passed; otherwise the deck is left unchanged
        // and the failure code is returned.
        if (ret == _dADDLOC_SUCCESS)
        {
            mGroupInfo.mHeroNos[seq] = hero.hero_no;
            mGroupInfo.updateList();
        }

        return ret;
	}

    public int checkAddLocation( int seq, cHeroInfo hero )
    {
        // A null hero, or one with a zero hero number or info number, is rejected before any other
        // check.
        if (hero == null || hero.hero_no == 0 || hero.hero_info_no == 0)
        {
            return _dADDLOC_IN_HERO_IS_NULL;
        }

        // The five-hero cap applies only when the target slot is empty, meaning zero or below and
        // not the tutorial hero number. Replacing an occupied slot keeps the count the same, so it
        // is allowed even when the list already holds 5.
        if( mGroupInfo.mHeroNos[ seq ] <= 0 && mGroupInfo.mHeroNos[ seq ] != cTutorialManager.TUTORIAL_HERO_NO )
		{
            int max_count = 5;

			if( mGroupInfo.mBattleLocList.Count >= max_count )
				return _dADDLOC_FULL;
		}
		
		// The duplicate scan covers every slot, including seq itself, so placing a hero into the
		// slot it already holds is reported as duplicated.
		for( int i=0; i<mGroupInfo.mHeroNos.Length; ++i )
	    {
		    if( mGroupInfo.mHeroNos[ i ] == hero.hero_no )
			    return _dADDLOC_HERO_IS_DUPLICATED;
	    }

        return _dADDLOC_SUCCESS;
    }

	
	public bool checkEmptyLocation( int idx )
	{
		Point2D point = LocalDefine.GetHeroPositionBySequence( idx );
		
		return GetLocation( point.x, point.y ) == null;
	}

	public cHeroInfo removeLocationSequence( int seq )
	{
		// Only slots 0 to 4 are valid; anything else returns null without changes.
		if( seq < 0 || seq > 4 )
			return null;
			
		cHeroInfo ret = null;
		// An empty slot returns null. For an occupied slot, the hero is looked up first and the
		// slot is then marked -1.
		if( mGroupInfo.mHeroNos[ seq ] > 0 || mGroupInfo.mHeroNos[ seq ] == cTutorialManager.TUTORIAL_HERO_NO )
		{
			ret = GlobalData.Instance.UserInfo.GetHero( mGroupInfo.mHeroNos[ seq ] );
			mGroupInfo.mHeroNos[ seq ] = -1;
            mGroupInfo.updateList();
		}
		return ret;
	}

    // cHandler 편하게 사용할수 있도록 old_hero로 결과 반환하지 말고 cAddLocationResult로 반환하면 됨.
	//return previous hero's hero_info
	public cAddLocationResult changeLocation( int seq, cHeroInfo hero )
	{
        // A slot outside 0 to 4, or a null hero, returns null instead of a result object.
        if (seq < 0 || seq > 4 || hero == null)
        {
            return null;
        }

        // The previous occupant is read before the check, so it is returned whether or not the
        // change succeeds.
        cHeroInfo old_hero = GlobalData.Instance.UserInfo.GetHero( mGroupInfo.mHeroNos[ seq ] );

        int ret = checkAddLocation( seq, hero );

        if (ret == _dADDLOC_SUCCESS)
        {
            mGroupInfo.mHeroNos[ seq ] = hero.hero_no;
            mGroupInfo.updateList();
        }

        return new cAddLocationResult(ret, old_hero);
	}
	
	// only change db
	public bool swapLocation( int a, int b )
	{
		// Exchanges two slot entries directly, skipping the add checks, and always returns true.
		int temp_hero_info = mGroupInfo.mHeroNos[ a ];

		mGroupInfo.mHeroNos[ a ] = mGroupInfo.mHeroNos[ b ];
		mGroupInfo.mHeroNos[ b ] = temp_hero_info;

        mGroupInfo.updateList();

        return true;
	}

	/// 배치 리스트에 포함되지 않은 영웅도 클릭으로 스왑할수 있도록 5명기준으로 비교해서 스왑한다.
	public int swapLocationNotPlacement(cHeroInfo hero_a, cHeroInfo hero_b, int seq)
	{
		// Returns -3 when hero_a is the current leader and -2 when the swap would add a second
		// hero of an already placed character. Returns 0 after the swap and -1 when hero_a is not
		// in the location list.
		if ( isLeader(hero_a) == true )			
			return -3;

		if( isSameCharacter(hero_a, hero_b) == true )
			return -2;
		
		for( int i = 0 ; i < mGroupInfo.mBattleLocList.Count ; ++i )
		{
			cBattleLocationInfo battle_location = mGroupInfo.mBattleLocList[i];
			if( battle_location.Hero == null )
				continue;

			// Matches by reference. hero_b's number is written to the caller's slot seq, not to a
			// slot found by this loop.
			if( battle_location.Hero == hero_a ) 
			{
				battle_location.Hero = hero_b; 
				mGroupInfo.mHeroNos[ seq ] = hero_b.hero_no;
				mGroupInfo.updateList();
				return 0;
			}
		}
		
		return -1;
	}

    void swapLocation()
    {

    }

	// Index로 스왑하지 말고 직접 hero 객체를 content_hero 객체로 replace해서 스왑하도록
	bool isSameCharacter( cHeroInfo hero_a, cHeroInfo hero_b )
	{
		// Entries of hero_a's character are skipped, so only a different slot holding hero_b's
		// character counts. For example, swapping a hero for another copy of the same character is
		// allowed.
		for( int i = 0 ; i < mGroupInfo.mBattleLocList.Count ; ++i )
		{
			cBattleLocationInfo battle_location = mGroupInfo.mBattleLocList[i];

			if( battle_location.Hero.hero_data.character_no == hero_a.hero_data.character_no ) 
				continue;

			if( battle_location.Hero.hero_data.character_no == hero_b.hero_data.character_no ) 
				return true;
		}
		return false;
	}

	bool isLeader( cHeroInfo _hero )
	{
		// Compares against the current leader's hero number from cPlacementGroupManager.
		return cPlacementGroupManager.Instance.getCurrentLeaderHeroNo() == _hero.hero_no;
	}
	 
	public cHeroInfo GetLocation( int seq )
	{
		// Converts the slot sequence into grid coordinates, then searches by cell.
		Point2D point = LocalDefine.GetHeroPositionBySequence( seq );
		
		return GetLocation( point.x, point.y );
	}
	
	public cHeroInfo GetLocation( int x, int y )
	{
		// Linear search that returns the first located hero on cell (x, y), or null when there is
		// none.
		for( int i=0; i<mGroupInfo.mBattleLocList.Count; ++i )
		{
			cBattleLocationInfo bli = mGroupInfo.mBattleLocList[ i ];
			if( bli.Hero != null && bli.i == x && bli.j == y )
				return bli.Hero;
		}
		
		return null;
	}
	
	//mHeroes로부터 계산해 냄
	public List< cBattleLocationInfo > GetLocations()
	{
        // Refreshes hero positions first, then returns the group's list object itself rather than
        // a copy.
        mGroupInfo.updateHeroPosition();

        return mGroupInfo.mBattleLocList;
	}

	public List< cHeroInfo > GetLocationsHeroInfo()
	{
		mGroupInfo.updateHeroPosition();		
		// A new list with one entry per location, in order; a location with no hero adds null.
		List< cHeroInfo > ret = new List<cHeroInfo>();
		
		for( int i=0; i<mGroupInfo.mBattleLocList.Count; ++i )
		{
			ret.Add(mGroupInfo.mBattleLocList[i].Hero);
		}
		return ret;
	}
    
    
}
