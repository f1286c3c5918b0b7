//--------------------------------------------------
// 영웅 관리 팝업 scene 모드용 부모
//--------------------------------------------------
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Base for the scene-mode hero management screen. Start records the global core type and builds
/// the top currency bar. Each onResume restores that core type, lets the derived class rebuild its
/// party data through ManagementSetData, and then rebuilds the controller's UI. The party-data
/// helpers match the popup-root base, except that Mission here reads four groups instead of three.
/// </summary>
public class cUIHeroManagementBaseByScene : SceneManager {
	/// <summary>
	/// The top info bar is built with this object as its target; see CreateTopAddInfo.
	/// </summary>
	public GameObject mTopInfoObject;

	/// <summary>
	/// The top bar's save callback and onResume both use this controller without a null check, so
	/// it must be assigned.
	/// </summary>
	public cUIHeroManagementController HeroManagementController;

	/// <summary>
	/// Holds the core type captured once at Start. Every resume writes this value back to
	/// GlobalData, so any change made while this scene was away is undone.
	/// </summary>
	private ECoreType mOriginalCoreType;

	//--------------------------------------------------
	public override void Start()
	{
		// The base Start runs first; only then are the core type captured and the top bar built.
		base.Start();

		// Captured only here. Later resumes restore this first value, not the value in effect when
		// the scene was left.
		mOriginalCoreType = GlobalData.Instance.CoreType;

		CreateTopAddInfo();
	}
	//--------------------------------------------------
	public void CreateTopAddInfo()
	{
		// Builds the top bar with HONOR and AP currencies. If it returns null, no favorite
		// callback is installed.
		GameObject temp_obj = Util.makeTopAdd( mTopInfoObject, MoneyCostType.HONOR, true, true, MoneyCostType.AP );
		if( temp_obj != null )
		{
			// The created object is forced to unit scale.
			temp_obj.transform.localScale = Vector3.one;

			// GetComponent is used without a check, so the created object must carry a
			// cTopAddInfo.
			cTopAddInfo info_item = temp_obj.GetComponent<cTopAddInfo>();
			// Before moving on to favorites, every party is saved with the Normal save type. The
			// passed-in callback runs only after SetPartyAll calls back, and it runs whether or
			// not is_success is true.
			info_item.PrevGotoFavoriteCallback = (PopupBase.ResultHandler callback) =>
			{
				HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, ( bool is_success ) =>
				{
					if( callback != null )
						callback( );
				});
			};
		}
	}
	//--------------------------------------------------
	protected virtual void ManagementSetData()
	{
	}
	//--------------------------------------------------
	protected void MakePartyDataWithMission( Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> dict )
	{
		// Scene mode reads four mission groups, GROUP_1 to GROUP_4. Their read order becomes the
		// array order.
		cPlacementGroupManager.cGroupInfo task_1 = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.GROUP_1);
		cPlacementGroupManager.cGroupInfo task_2 = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.GROUP_2);
		cPlacementGroupManager.cGroupInfo task_3 = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.GROUP_3);
		cPlacementGroupManager.cGroupInfo task_4 = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.GROUP_4);

		cUIHeroManagementController.tHeroManagementGroupData data_1 = new cUIHeroManagementController.tHeroManagementGroupData(	cUIHeroManagementController.tHeroManagementGroupData.EType.Mission,
																																cPlacementGroupManager.GROUP_1,
																																task_1.mHeroNos,
																																task_1.mLeaderHeroNo, task_1.mTalentSection );

		cUIHeroManagementController.tHeroManagementGroupData data_2 = new cUIHeroManagementController.tHeroManagementGroupData(	cUIHeroManagementController.tHeroManagementGroupData.EType.Mission,
																																cPlacementGroupManager.GROUP_2,
																																task_2.mHeroNos,
																																task_2.mLeaderHeroNo, task_2.mTalentSection );

		cUIHeroManagementController.tHeroManagementGroupData data_3 = new cUIHeroManagementController.tHeroManagementGroupData(	cUIHeroManagementController.tHeroManagementGroupData.EType.Mission,
																																cPlacementGroupManager.GROUP_3,
																																task_3.mHeroNos,
																																task_3.mLeaderHeroNo, task_3.mTalentSection );

		cUIHeroManagementController.tHeroManagementGroupData data_4 = new cUIHeroManagementController.tHeroManagementGroupData(	cUIHeroManagementController.tHeroManagementGroupData.EType.Mission,
																																cPlacementGroupManager.GROUP_4,
																																task_4.mHeroNos,
																																task_4.mLeaderHeroNo, task_4.mTalentSection );

		// Unlike the popup-root base, the Mission array here holds four entries.
		dict.Add( cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, new cUIHeroManagementController.tHeroManagementGroupData[] { data_1, data_2, data_3, data_4 } );
	}
	//--------------------------------------------------
	protected void MakePartyDataWithSocial( Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> dict )
	{
		// Social is one group, stored as a one-element array.
		cPlacementGroupManager.cGroupInfo social = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.SOCIAL_GROUP);

		cUIHeroManagementController.tHeroManagementGroupData data = new cUIHeroManagementController.tHeroManagementGroupData( cUIHeroManagementController.tHeroManagementGroupData.EType.Social,
																															cPlacementGroupManager.SOCIAL_GROUP,
																															social.mHeroNos,
																															social.mLeaderHeroNo, social.mTalentSection );

		dict.Add( cUIHeroManagementController.tHeroManagementGroupData.EType.Social, new cUIHeroManagementController.tHeroManagementGroupData[] { data } );
	}
	//--------------------------------------------------
	protected void MakePartyDataWithNewLand( Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> dict )
	{
		cNewLandManager new_land_manager = cNewLandManager.Instance;

		List<tNewLandInfo> land_list = new_land_manager.GetMyLandList();
		// Array slots are indexed by land_position, which must be below New_Land_Tab_Max.
		// Positions no land claims stay null until the fill loop below.
		cUIHeroManagementController.tHeroManagementGroupData[] new_land_groups = new cUIHeroManagementController.tHeroManagementGroupData[cUIHeroManagementController.New_Land_Tab_Max];

		for( int i = 0; i < land_list.Count; ++i )
		{
			int land_seq = land_list[i].land_seq;
			List<tNewLandPostingHeroInfo> posting_hero_list = new_land_manager.GetMyPostingHeroWithLandSeq( land_seq );

			// Five slots start as -1 (empty), and posted heroes fill them by slot_no, which must
			// be 0 to 4.
			int[] hero_nos = new int[5] { -1, -1, -1, -1, -1 };
			int leader = -1;
			int talent_setion = land_list[i].talent_section;

			for( int j = 0; j < posting_hero_list.Count; ++j )
			{
				// If two heroes share a slot_no, the later one in the list replaces the earlier.
				hero_nos[ posting_hero_list[j].slot_no ] = posting_hero_list[j].hero_no;

				// If several heroes have is_leader == 1, the last one wins. If none does, the
				// leader stays -1.
				if( posting_hero_list[j].is_leader == 1 )
					leader = posting_hero_list[j].hero_no;
			}

			cUIHeroManagementController.tHeroManagementGroupData news_data = new cUIHeroManagementController.tHeroManagementGroupData(	cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand,
																																			land_seq,
																																			hero_nos,
																																			leader,
																																			talent_setion );

			// A land at a position already taken replaces the earlier land.
			new_land_groups[ land_list[i].land_position ] = news_data;
		}

		int[] hero_nos_empty = new int[5] { -1, -1, -1, -1, -1 };
		// This single shared placeholder has id -1, no heroes, leader -1 and talent section
		// TALENT_UNLOCK.
		cUIHeroManagementController.tHeroManagementGroupData new_empty_data = new cUIHeroManagementController.tHeroManagementGroupData(	cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand,
																																		-1,
																																		hero_nos_empty,
																																		-1,
																																		NewLandDefine.TALENT_UNLOCK );

		// Every position still null after the land loop points to the same placeholder instance.
		for( int i = 0; i < cUIHeroManagementController.New_Land_Tab_Max; ++i )
		{
			if( new_land_groups[i] == null )
				new_land_groups[i] = new_empty_data;
		}

		dict.Add( cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand, new_land_groups );
	}
	//--------------------------------------------------
	protected void MakePartyDataWithInfiniteOrdeal( Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> dict )
	{
		// Only INFINITE_ORDEAL_1 is read, as a one-element array.
		cPlacementGroupManager.cGroupInfo party = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.INFINITE_ORDEAL_1);

		cUIHeroManagementController.tHeroManagementGroupData data = new cUIHeroManagementController.tHeroManagementGroupData(cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteOrdeal,
																															cPlacementGroupManager.INFINITE_ORDEAL_1,
																															party.mHeroNos,
																															party.mLeaderHeroNo, party.mTalentSection );

		dict.Add( cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteOrdeal, new cUIHeroManagementController.tHeroManagementGroupData[] { data } );
	}
	//--------------------------------------------------
	protected void MakePartyDataWithInfiniteChallenge( Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> dict )
	{
		// Only INFINITE_CHALLENGE_1 is read, as a one-element array.
		cPlacementGroupManager.cGroupInfo party = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.INFINITE_CHALLENGE_1);

		cUIHeroManagementController.tHeroManagementGroupData data = new cUIHeroManagementController.tHeroManagementGroupData(
			cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteChallenge, cPlacementGroupManager.INFINITE_CHALLENGE_1, party.mHeroNos, party.mLeaderHeroNo, party.mTalentSection );

		dict.Add( cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteChallenge, new cUIHeroManagementController.tHeroManagementGroupData[] { data } );
	}
    /// <summary>
    /// Runs the base CreateFinished first, then decides whether to show notice navigation.
    /// </summary>
    public override void CreateFinished()
    {
        base.CreateFinished();

        // No notice navigation is shown while a tutorial is active.
        if(cTutorialManager.Instance.IsTutorial() == false)
        {
			cNoticeNavigationManager.Instance.ShowNoticeNavigationByCheckNoti();
        }
    }

	private void OnLordTalent()
	{
		cNavigationManager.Instance.GotoNavigation( cGotoNavigationManager.ENavigationInfo.LordTalent );

	}

	/// <summary>
	/// The restore, data rebuild and UI rebuild must run in this order after the base resume.
	/// </summary>
	public override void onResume()
	{
		base.onResume();

		// The core type is restored before ManagementSetData, so the derived data build sees the
		// value captured at Start.
		GlobalData.Instance.CoreType = mOriginalCoreType;

		// Empty here; a derived scene overrides it to refill party data before the UI is rebuilt.
		ManagementSetData();

		// BuildUI runs last, so the UI reflects the data just rebuilt by ManagementSetData.
		HeroManagementController.BuildUI();
	}
}
