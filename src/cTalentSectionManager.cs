/*
 * Keeps three sets of committed talent points, one per ESectionType, plus three parallel sets of
 * points the player has staged but not yet saved. Which section is current is worked out on every
 * access, from the social group, a locally stored preference or the current placement group, in
 * that priority. BuildTalent loads committed points from JSON and then CheckTalent zeroes any
 * talent group holding a talent whose level, prerequisite or group-point rules fail. Staged edits
 * are checked with IsPossibleUpgrade, added with AddTempTalent and merged with the committed
 * points by GetTalentManagerToSaveTalent, which counts staged points toward prerequisites just as
 * the checks do.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


public class cTalentSectionManager
{
    /// <summary>
    /// The three point totals are only stored and returned; nothing in this class reads them, and
    /// remaining points come from cTalentManager.RemainPoint instead.
    /// </summary>
    private int                 mTotalPoint;
    private int                 mBuyPoint;
    private int                 mBuyMaxPoint;
    /// <summary>
    /// Indexed by (int)ESectionType, so the length 3 must match the enum's three members; adding a
    /// section needs both arrays resized.
    /// </summary>
    private cTalentManager[]    mTalentManagerArray = new cTalentManager[ 3 ];
    /// <summary>
    /// Parallel staging sets with the same indexing, holding points added on top of the committed
    /// ones until they are saved or cleared.
    /// </summary>
    private cTalentManager[]    mTempAddTalent      = new cTalentManager[ 3 ];

    /// <summary>
    /// Init fills every slot of both arrays, so the indexers below never meet a null manager.
    /// </summary>
    public cTalentSectionManager()
    {
        Init();
    }

    public int TotalPoint
    {
        get
        {
            return mTotalPoint;
        }

        set
        {
            mTotalPoint = value;
        }
    }

    public int BuyPoint
    {
        get
        {
            return mBuyPoint;
        }

        set
        {
            mBuyPoint = value;
        }
    }

    public int BuyMaxPoint
    {
        get
        {
            return mBuyMaxPoint;
        }

        set
        {
            mBuyMaxPoint = value;
        }
    }

    public cTalentManager[] TalentManagerArray
    {
        get
        {
            return mTalentManagerArray;
        }
    }

    /// <summary>
    /// A missing group info falls back to Three (index 2), while the local preference defaults to 0
    /// (One). The casts do not check range, so any stored or group value must be 0, 1 or 2 to index
    /// the arrays. Because this is re-evaluated each time, members that read it twice can see
    /// different sections if the source changes in between.
    /// </summary>
    public ESectionType CurrentSection
    {
        get
        {
            if( GlobalData.Instance.IsPlaySocialGroup )
            {
                cPlacementGroupManager.cGroupInfo GroupInfo = cPlacementGroupManager.Instance.getGroupInfo( cPlacementGroupManager.SOCIAL_GROUP );

                if( GroupInfo == null )
                {
                    return ESectionType.Three;
                }

                return  (ESectionType)GroupInfo.mTalentSection;
            }
            else if( GlobalData.Instance.IsPlayLocalTalentSection )
            {
                int iSection = cCustomPrefs.GetInt( PlayerPrefsString.GetTalentSection() , 0 );
                return ( ESectionType)iSection;
            }

            cPlacementGroupManager.cGroupInfo Info = cPlacementGroupManager.Instance.getCurrentGroupInfo();

            if( Info == null )
            {
                return ESectionType.Three;
            }

            return  (ESectionType)Info.mTalentSection;            
        }
    }

    public cTalentManager CurrentTalentList
    {
        get
        {
            return mTalentManagerArray[ (int)CurrentSection ];
        }
    }

    void Init()
    {
        InitTalentManagerArray();
        InitTempAddTalent();
    }

    /// <summary>
    /// Reusing existing managers through Init keeps the same instances, so references already
    /// handed out by TalentManagerArray stay attached to the live data.
    /// </summary>
    void InitTalentManagerArray()
    {
        for( int  i = 0 ; i < mTalentManagerArray.Length ; ++i )
        {
            if( mTalentManagerArray[ i ] == null )
            {
                mTalentManagerArray[ i ] = new cTalentManager();
            }
            else
            {
                mTalentManagerArray[ i ].Init();
            }
        }
    }

    /// <summary>
    /// All three committed sections are reset first, but the staging sets are not. Each row's
    /// talent_section value indexes the array directly and must be 0 to 2; for example a row with
    /// talent_section 1, talent_info_no 7 and cnt 3 hands 7 and 3 to section Two's AddTalent.
    /// </summary>
    public void BuildTalent( JsonData data )
    {
        InitTalentManagerArray();

        JsonData _talentSectionList = data[ "talent_section" ];

        for( int i = 0 ; i < _talentSectionList.Count ; ++i )
        {
            int section_type    = (int)_talentSectionList[ i ][  "talent_section" ];
            int talent_info_no  = (int)_talentSectionList[ i ][ "talent_info_no" ];
            int cnt             = (int)_talentSectionList[ i ][ "cnt" ];

            mTalentManagerArray[ section_type ].AddTalent( talent_info_no , cnt );
        }

        CheckTalent();
    }

    /// <summary>
    /// Only the named section is reset, each row's own talent_section field is ignored, and no
    /// CheckTalent pass runs afterwards.
    /// </summary>
    public void BuildTalentBySection( ESectionType section_type , JsonData data )
    {
        mTalentManagerArray[ (int)section_type ].Init();
        
        JsonData _talentSectionList = data[ "talent_section" ];
        
        for( int i = 0 ; i < _talentSectionList.Count ; ++i )
        {
            int talent_info_no  = (int)_talentSectionList[ i ][ "talent_info_no" ];
            int cnt             = (int)_talentSectionList[ i ][ "cnt" ];
            
            mTalentManagerArray[ (int)section_type ].AddTalent( talent_info_no , cnt );
        }
    }

    /// <summary>
    /// A single pass: a talent already verified is not re-checked after a later talent triggers a
    /// reset of some group.
    /// </summary>
    void CheckTalent()
    {
        for( int  i = 0 ; i < mTalentManagerArray.Length ; ++i )
        {
            if( mTalentManagerArray[ i ] == null )
            {
                continue;
            }

            List<cTalent> allTalentList = mTalentManagerArray[ i ].GetAllTalentList();

            for( int j = 0 ; j < allTalentList.Count ; ++j )
            {
                if( allTalentList[ j ] == null )
                {
                    continue;
                }

                if( !IsVerificationTalent( mTalentManagerArray[ i ] , allTalentList[ j ] ) )
                {
                    GroupResetPoint( (ESectionType)i , allTalentList[ j ].form.group_name );
                }
            }
        }
    }

    /// <summary>
    /// Talents with no points always pass. Otherwise the order matters: when talent data is
    /// missing, IsOverLevel passes but IsPreventTalentByVerification then blocks, so
    /// IsOverGroupNeedPointByVerification is only reached with non-null data.
    /// </summary>
    bool IsVerificationTalent( cTalentManager talent_manager , cTalent talent )
    {
        if( talent == null )
        {
            return true;
        }

        if( talent.CurrentPoint <= 0 )
        {
            return true;
        }
        else
        {
            if( !IsOverLevel( talent.TalentInfoNo ) )
            {
                return false;
            }

            if( IsPreventTalentByVerification( talent_manager , talent.TalentInfoNo ) )
            {
                return false;
            }

            if( !IsOverGroupNeedPointByVerification( talent_manager , talent.TalentInfoNo ) )
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns true when the talent is blocked, including when its data is missing. A parent number
    /// of 0 marks an unused slot; for example parent1_no 5 with parent1_need_count 3 blocks while
    /// talent 5 has 2 points. Each listed parent is read without a null check, so it must exist in
    /// the manager.
    /// </summary>
    bool IsPreventTalentByVerification( cTalentManager talent_manager , int talentInfoNo )
    {
        DataFormTalent talentData = cDataUtil.GetTalent( talentInfoNo );

        if( talentData == null )
        {
            return true;
        }
        
        int[] parenNos = new int[]{ talentData.parent1_no , talentData.parent2_no , talentData.parent3_no };
        int[] prentCnts = new int[]{ talentData.parent1_need_count , talentData.parent2_need_count , talentData.parent3_need_count };
        
        for( int i = 0 ; i < parenNos.Length ; ++i )
        {
            if( parenNos[ i ] == 0 )
            {
                continue;
            }
            
            cTalent parentTalent = talent_manager.GetTalent( parenNos[ i ] );
            
            int currPoint = parentTalent.CurrentPoint;
            
            if( currPoint < prentCnts[ i ] )
            {
                return true;
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// Example: with 4 points in the group and need_point 5, this returns false and the whole group
    /// is reset.
    /// </summary>
    bool IsOverGroupNeedPointByVerification( cTalentManager talent_manager , int talentInfoNo )
    {
        DataFormTalent talentData = cDataUtil.GetTalent( talentInfoNo );
        
        int groupPoint = talent_manager.GetGroupPoint( talentData.group_name );
        
        return ( groupPoint >= talentData.need_point );
    }

    void GroupResetPoint( ESectionType section_type , string group_name )
    {
        List<cTalent> talentList = mTalentManagerArray[ (int)section_type ].GetTalentList( group_name );

        for( int  i = 0 ; i < talentList.Count ; ++i )
        {
            talentList[ i ].CurrentPoint = 0;
        }
    }

    /// <summary>
    /// Writes to the same source CurrentSection reads, with the same priority; when the group info
    /// is null nothing is saved and CurrentSection keeps reporting Three.
    /// </summary>
    public void SetTalentSection( ESectionType section_type )
    {
        if ( GlobalData.Instance.IsPlaySocialGroup )
        {
            cPlacementGroupManager.cGroupInfo Info = cPlacementGroupManager.Instance.getGroupInfo( cPlacementGroupManager.SOCIAL_GROUP );

            if( Info == null )
            {
                return;
            }

            Info.SetTalentSection( (int)section_type );
        }
        else if( GlobalData.Instance.IsPlayLocalTalentSection )
        {
            SetTalentSectionGuildStruggleAttackParty( section_type );
        }
        else
        {
            cPlacementGroupManager.cGroupInfo Info = cPlacementGroupManager.Instance.getCurrentGroupInfo();
            
            if( Info == null )
            {
                return;
            }
            
            Info.SetTalentSection( (int)section_type );
        }
    }

    /// <summary>
    /// Stores the section under the preference key that CurrentSection reads when
    /// IsPlayLocalTalentSection is set.
    /// </summary>
    public void SetTalentSectionGuildStruggleAttackParty( ESectionType section_type )
    {
        cCustomPrefs.SetInt( PlayerPrefsString.GetTalentSection() , (int)section_type , true );
    }



    public cTalentManager[] TempAddTalent
    {
        get
        {
            return mTempAddTalent;
        }
    }

    public cTalentManager CurrentTempAddTalent
    {
        get
        {
            return mTempAddTalent[ (int)CurrentSection ];
        }
    }

    /// <summary>
    /// Example: RemainPoint 10 with 3 staged points gives 7.
    /// </summary>
    public int CurrentTempRemainPoint
    {
        get
        {
            return CurrentTalentList.RemainPoint - CurrentTempAddTalent.SubmitPoint; 
        }
    }

    /// <summary>
    /// True as soon as any staged point has been submitted in the current section.
    /// </summary>
    public bool IsReselectPoint
    {
        get
        {
            return ( CurrentTempAddTalent.SubmitPoint > 0 );
        }
    }

    public int GetTempCurrentPoint( int talent_info_no )
    {
        int CurrentPoint = CurrentTalentList.GetTalentCurrentPoint( talent_info_no );
        int TempPoint    = CurrentTempAddTalent.GetTalentCurrentPoint( talent_info_no );

        return CurrentPoint + TempPoint;
    }

    /// <summary>
    /// Clears the staging sets of all three sections, not only the current one.
    /// </summary>
    public void InitTempAddTalent()
    {
        for( int  i = 0 ; i < mTempAddTalent.Length ; ++i )
        {
            if( mTempAddTalent[ i ] == null )
            {
                mTempAddTalent[ i ] = new cTalentManager();
            }
            else
            {
                mTempAddTalent[ i ].Init();
            }
        }
    }

    /// <summary>
    /// Stages exactly one point in the current section; it does not call IsPossibleUpgrade, so
    /// callers must check first.
    /// </summary>
    public void AddTempTalent( int talent_info_no )
    {
        CurrentTempAddTalent.AddTalent( talent_info_no , 1 );
    }

    /// <summary>
    /// &amp;&amp; stops at the first failing test, so IsOverGroupNeedPoint, which reads its data
    /// without a null check, runs only after IsPreventTalent has found the data present.
    /// </summary>
    public bool IsPossibleUpgrade( int talent_info_no )
    {
        return ( IsOverLevel( talent_info_no ) && !IsMaxLevel( talent_info_no ) && !IsPreventTalent( talent_info_no ) && IsOverGroupNeedPoint( talent_info_no ) );
    }

    /// <summary>
    /// A missing lord or missing talent data counts as passing. Example: lord level 20 with
    /// open_level 25 returns false.
    /// </summary>
    bool IsOverLevel( int talentInfoNo )
    {
        if( GlobalData.Instance.LordInfo == null )
        {
            return true;
        }

        DataFormTalent talentData = cDataUtil.GetTalent( talentInfoNo );

        if( talentData == null )
        {
            return true;
        }

        return ( GlobalData.Instance.LordInfo.Level >= talentData.open_level );
    }

    /// <summary>
    /// Missing lord info, data, or a talent absent from the committed set all count as maxed, so
    /// only talents already in CurrentTalentList can be upgraded. The staged talent is read without
    /// a null check. Example: 2 committed plus 1 staged against max_point 3 is maxed.
    /// </summary>
    public bool IsMaxLevel( int talentInfoNo )
    {
        if( GlobalData.Instance.LordInfo == null )
        {
            return true;
        }

        cTalent currTalent = CurrentTalentList.GetTalent( talentInfoNo );
        cTalent tempTalent = CurrentTempAddTalent.GetTalent( talentInfoNo );

        if ( currTalent == null )
        {
            return true;
        }

        DataFormTalent talentData = cDataUtil.GetTalent( talentInfoNo );

        if( talentData == null )
        {
            return true;
        }

        int currPoint = currTalent.CurrentPoint + tempTalent.CurrentPoint;

        return ( currPoint >= talentData.max_point );
    }

    /// <summary>
    /// Unlike the verification version, staged parent points count too, so staging points into a
    /// parent can unlock a child before anything is saved.
    /// </summary>
    bool IsPreventTalent( int talentInfoNo )
    {
        DataFormTalent talentData = cDataUtil.GetTalent( talentInfoNo );
        
        if( talentData == null )
        {
            return true;
        }

        int[] parenNos  = new int[]{ talentData.parent1_no , talentData.parent2_no , talentData.parent3_no };
        int[] prentCnts = new int[]{ talentData.parent1_need_count , talentData.parent2_need_count , talentData.parent3_need_count };

        for( int i = 0 ; i < parenNos.Length ; ++i )
        {
            if( parenNos[ i ] == 0 )
            {
                continue;
            }

            cTalent parentTalent     = CurrentTalentList.GetTalent( parenNos[ i ] );
            cTalent parentTempTalent = CurrentTempAddTalent.GetTalent( parenNos[ i ] );

            int currPoint = parentTalent.CurrentPoint + parentTempTalent.CurrentPoint;

            if( currPoint < prentCnts[ i ] )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Committed and staged points in the group are added before comparing with need_point.
    /// </summary>
    bool IsOverGroupNeedPoint( int talentInfoNo )
    {
        DataFormTalent talentData = cDataUtil.GetTalent( talentInfoNo );

        int groupPoint = CurrentTalentList.GetGroupPoint( talentData.group_name );
        groupPoint    += CurrentTempAddTalent.GetGroupPoint( talentData.group_name );

        return ( groupPoint >= talentData.need_point );
    }

    /// <summary>
    /// An unknown talent is ignored; a known one keeps its staging entry with 0 points.
    /// </summary>
    public void ReSetTempPoint( int talent_info_no )
    {
        cTalent talent = CurrentTempAddTalent.GetTalent( talent_info_no );

        if( talent == null )
        {
            return;
        }

        talent.CurrentPoint = 0;
    }

    public void GroupResetTempPoint( string group_name )
    {
        List<cTalent> talentList = CurrentTempAddTalent.GetTalentList( group_name );

        for( int  i = 0 ; i < talentList.Count ; ++i )
        {
            talentList[ i ].CurrentPoint = 0;
        }
    }

    /// <summary>
    /// Affects only the current section and removes entries, whereas InitTempAddTalent resets every
    /// section.
    /// </summary>
    public void AllReSetTempPoint()
    {
        CurrentTempAddTalent.RemoveAll();
    }

    /// <summary>
    /// Neither source is modified. A talent present in both lists is passed to AddTalent twice,
    /// once with each count, so the merged point depends on how AddTalent combines repeated
    /// numbers.
    /// </summary>
    public cTalentManager GetTalentManagerToSaveTalent()
    {
        cTalentManager talentManager = new cTalentManager();

        List<cTalent> CurrentList = CurrentTalentList.GetAllTalentList();

        for( int  i = 0 ; i < CurrentList.Count ; ++i )
        {
            talentManager.AddTalent( CurrentList[ i ].TalentInfoNo , CurrentList[ i ].CurrentPoint );
        }

        List<cTalent> TempList = CurrentTempAddTalent.GetAllTalentList();
        
        for( int  i = 0 ; i < TempList.Count ; ++i )
        {
            talentManager.AddTalent( TempList[ i ].TalentInfoNo , TempList[ i ].CurrentPoint );
        }

        return talentManager;
    }

    /// <summary>
    /// The values double as array indexes into both manager arrays.
    /// </summary>
    public enum ESectionType : int
    {
        One     = 0,
        Two     = 1,
        Three   = 2,
    }
}
