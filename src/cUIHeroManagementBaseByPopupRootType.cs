//--------------------------------------------------
// 영웅 관리 팝업 root 모드용 부모
//--------------------------------------------------
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Base for the popup-root hero management screen. Each protected helper reads the current party
/// assignments from a manager singleton and adds one entry, keyed by group type, to a dictionary
/// the caller supplies. A derived class calls only the helpers it needs. Every helper uses
/// dict.Add, so calling the same helper twice on one dictionary throws an ArgumentException for the
/// duplicate key.
/// </summary>
public class cUIHeroManagementBaseByPopupRootType : PopupRootType {
	//--------------------------------------------------
	protected void MakePartyDataWithMission( Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> dict )
	{
		// In this popup mode, Mission covers three placement groups, GROUP_1 to GROUP_3, read in
		// that order. That order becomes the array order under the Mission key.
		cPlacementGroupManager.cGroupInfo task_1 = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.GROUP_1);
		cPlacementGroupManager.cGroupInfo task_2 = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.GROUP_2);
		cPlacementGroupManager.cGroupInfo task_3 = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.GROUP_3);

		// The group id is passed in, and the hero list, leader and talent section are copied
		// across from the group info. getGroupInfo must return a non-null object for each id,
		// because its fields are read without a check.
		cUIHeroManagementController.tHeroManagementGroupData data_1 = new cUIHeroManagementController.tHeroManagementGroupData(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission,
																																cPlacementGroupManager.GROUP_1,
																																task_1.mHeroNos,
																																task_1.mLeaderHeroNo, task_1.mTalentSection );

		cUIHeroManagementController.tHeroManagementGroupData data_2 = new cUIHeroManagementController.tHeroManagementGroupData(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission,
																																cPlacementGroupManager.GROUP_2,
																																task_2.mHeroNos,
																																task_2.mLeaderHeroNo, task_2.mTalentSection );

		cUIHeroManagementController.tHeroManagementGroupData data_3 = new cUIHeroManagementController.tHeroManagementGroupData(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission,
																																cPlacementGroupManager.GROUP_3,
																																task_3.mHeroNos,
																																task_3.mLeaderHeroNo, task_3.mTalentSection );

		// Stored as one array of three entries, with GROUP_1 at index 0.
		dict.Add( cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, new cUIHeroManagementController.tHeroManagementGroupData[] { data_1, data_2, data_3 } );
	}
	//--------------------------------------------------
	protected void MakePartyDataWithSocial( Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> dict )
	{
		// Social is a single placement group, stored as a one-element array.
		cPlacementGroupManager.cGroupInfo social = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.SOCIAL_GROUP);

		cUIHeroManagementController.tHeroManagementGroupData data = new cUIHeroManagementController.tHeroManagementGroupData(cUIHeroManagementController.tHeroManagementGroupData.EType.Social,
																															cPlacementGroupManager.SOCIAL_GROUP,
																															social.mHeroNos,
																															social.mLeaderHeroNo, social.mTalentSection );

		dict.Add( cUIHeroManagementController.tHeroManagementGroupData.EType.Social, new cUIHeroManagementController.tHeroManagementGroupData[] { data } );
	}
	//--------------------------------------------------
	protected void MakePartyDataWithNewLand( Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> dict )
	{
		// NewLand gives each of the player's lands a slot in a fixed-size array. The slot is
		// chosen by the land's land_position, not by its place in the list.
		cNewLandManager new_land_manager = cNewLandManager.Instance;

		List<tNewLandInfo> land_list = new_land_manager.GetMyLandList();
		// Entries start as null. Owned lands fill their positions, and the loop after this one
		// fills every remaining null. Each land_position must be in the range 0 to
		// New_Land_Tab_Max - 1, or the write throws IndexOutOfRangeException.
		cUIHeroManagementController.tHeroManagementGroupData[] new_land_groups = new cUIHeroManagementController.tHeroManagementGroupData[cUIHeroManagementController.New_Land_Tab_Max];

		for( int i = 0; i < land_list.Count; ++i )
		{
			int land_seq = land_list[i].land_seq;
			// The heroes posted to this land are looked up by its land_seq.
			List<tNewLandPostingHeroInfo> posting_hero_list = new_land_manager.GetMyPostingHeroWithLandSeq( land_seq );

			// Each land group has five slots, all starting as -1 (empty), so a slot with no posted
			// hero stays empty.
			int[] hero_nos = new int[5] { -1, -1, -1, -1, -1 };
			int leader = -1;
			int talent_setion = land_list[i].talent_section;

			for( int j = 0; j < posting_hero_list.Count; ++j )
			{
				// slot_no indexes the five-slot array directly, so it must be 0 to 4. If two
				// posted heroes share a slot, the later one in the list overwrites the earlier.
				hero_nos[ posting_hero_list[j].slot_no ] = posting_hero_list[j].hero_no;

				// A hero is the leader only when is_leader equals 1. If several are flagged, the
				// last one wins; if none is, leader stays -1. Example: posts (slot 2, hero 17,
				// is_leader 0) and (slot 0, hero 5, is_leader 1) give hero_nos {5, -1, 17, -1, -1}
				// and leader 5.
				if( posting_hero_list[j].is_leader == 1 )
					leader = posting_hero_list[j].hero_no;
			}

			// The group id here is the land's land_seq, not a placement-group constant.
			cUIHeroManagementController.tHeroManagementGroupData news_data = new cUIHeroManagementController.tHeroManagementGroupData(	cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand,
																																			land_seq,
																																			hero_nos,
																																			leader,
																																			talent_setion );

			// If two lands report the same land_position, the later land replaces the earlier one.
			new_land_groups[ land_list[i].land_position ] = news_data;
		}

		// One placeholder serves as every empty position. It has id -1, five empty slots, leader
		// -1 and talent section NewLandDefine.TALENT_UNLOCK. All empty positions share this single
		// instance, so a change to one of them shows in all.
		int[] hero_nos_empty = new int[5] { -1, -1, -1, -1, -1 };
		cUIHeroManagementController.tHeroManagementGroupData new_empty_data = new cUIHeroManagementController.tHeroManagementGroupData(	cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand,
																																		-1,
																																		hero_nos_empty,
																																		-1,
																																		NewLandDefine.TALENT_UNLOCK );

		// Example: if New_Land_Tab_Max were 3 and the only land sat at position 1, positions 0 and
		// 2 would get the placeholder. After this loop the array holds no nulls.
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
		// Infinite ordeal reads only the INFINITE_ORDEAL_1 group and stores it as a one-element
		// array.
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
		// Same shape as the ordeal helper, using the INFINITE_CHALLENGE_1 group.
		cPlacementGroupManager.cGroupInfo party = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.INFINITE_CHALLENGE_1);

		cUIHeroManagementController.tHeroManagementGroupData data = new cUIHeroManagementController.tHeroManagementGroupData(
			cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteChallenge, cPlacementGroupManager.INFINITE_CHALLENGE_1, party.mHeroNos, party.mLeaderHeroNo, party.mTalentSection );

		dict.Add( cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteChallenge, new cUIHeroManagementController.tHeroManagementGroupData[] { data } );
	}
}
