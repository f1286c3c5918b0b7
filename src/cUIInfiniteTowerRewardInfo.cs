/*
 * Popup that lists the rewards of one infinite challenge record in a scroll view. SetData keeps
 * the record and copies its real rewards into mRewardList. Only then does it build the view,
 * because the row delegate reads that list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class cUIInfiniteTowerRewardInfo : PopupBase
{
	public	UIDraggablePanel2			RewardScrollView;

	private	DataFormInfiniteChallenge	mInfiniteChallengeData;
	private	List<DataFormInfiniteChallenge.tRewardData>		mRewardList;

	//-----------------------------------------------------------------------
	public	void	SetData( DataFormInfiniteChallenge infinite_challenge_data ) {
		mInfiniteChallengeData = infinite_challenge_data;

		SetRewardList();
		MakeScrollView();
	}

	//--------------------------------------------------------------------
	private	void	SetRewardList() {
		mRewardList = new List<DataFormInfiniteChallenge.tRewardData>();
		for( int i=0; i<mInfiniteChallengeData.reward_info.Length; ++i ) {
			// Entries of type 0 or below are dropped; for example, types 1, 0 and 3 give two rows.
			if( mInfiniteChallengeData.reward_info[i].type <= 0 )		continue;
			mRewardList.Add( mInfiniteChallengeData.reward_info[i] );
		}
	}

	private	void	MakeScrollView() {
		RewardScrollView.Init( mRewardList.Count, delegate( UIListItem item, int i ) {
			cInfiniteChallengeRewardListItem	challnege = item.Target.GetComponent<cInfiniteChallengeRewardListItem>();
			challnege.SetRewardInfo( mRewardList[i] );
		});
		RewardScrollView.ScrollRatio = 0.0f;
	}
}
