/*
 * Fills one detail panel for an infinite ordeal stage from the game's stage tables and the
 * player's ordeal progress. SetData looks up the stage and then passes each part of the record to
 * a private setter: challenger friends, enemy monsters with their levels, restriction and mission
 * text, the reward layout and the clear mark. mStageID is kept by SetData and read later by the
 * reward selection path and by the ready handler. The ready handler checks progress, the daily
 * limit and the chosen reward before it switches to the ordeal lobby scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class cUIInfiniteTowerOrdealDetailListItem : MonoBehaviour
{
	//-----------------------------------------------------------------------
	public UILabel			Title;

	public UIDraggablePanel2	FriendListView;
	public UIDraggablePanel2	EnemyHeroListView;

	public GameObject		OneRewardParent;
	public cUIInfiniteTowerRewardItem[]	Rewards;

	public GameObject		SelectRewardParent;
	public cUIInfiniteTowerRewardItem[]	SelectRewards;

	public GameObject		Restriction;
	public UILabel			RestrictionText;
	public UILabel			MissionText;

	public GameObject		ReadyButton;
	public GameObject		NoChallengerFriend;
	public GameObject		ClearMark;

	private	int		mStageID;

	//------------------------------------------------------------------------
	public void		SetData( int stage_id ) {
		// Stored before anything else because SetReward passes it to every reward item.
		mStageID = stage_id;

		DataFormInfiniteOrdeal	ordeal_data = GameData.Instance.mInfiniteOrdeal.Get( stage_id );
		// An unknown stage hides the whole panel and leaves its widgets as they were.
		if( ordeal_data == null ) {
			gameObject.SetActive( false );
			return;
		}

		Title.text		= ordeal_data.stage_name;
		gameObject.SetActive( true );


		SetChallenger( ordeal_data.stage_id );
		SetEnemyList( ordeal_data.stage_info_no );
		SetRestrictionType( ordeal_data.restriction, ordeal_data.restriction_count );
		SetMissionType( ordeal_data.stage_info_no );
		SetReward( ordeal_data.reward_info );
		SetReadyButton( ordeal_data.stage_id );
		SetClearMark( ordeal_data.stage_id );
	}

	private	void	SetChallenger( int stage_id ) {
		List<tInfiniteInfo.tFriendInfo>		friend_list = GlobalData.Instance.UserInfo.InfiniteOrdealInfo.GetFriendAndGuildMemberList( stage_id );
		// Rows are filled on demand: the delegate captures friend_list and reads the entry for
		// each row index.
		FriendListView.Init( friend_list.Count, delegate(UIListItem item, int index) {
			cUIInfiniteTowerChallenger	list_item = item.Target.GetComponent<cUIInfiniteTowerChallenger>();
			list_item.SetData( friend_list[index] );
		});
		FriendListView.ScrollRatio = 0.0f;


		NoChallengerFriend.SetActive( friend_list.Count == 0 );
	}

	private	void	SetEnemyList( int stage_info_no ) {
		DataFormStage		stage_form = GameData.Instance.mStages.GetStage( stage_info_no );
		List<int>			monster_list = cUIStageInfo.GetMonsters( stage_form.waveCnt, stage_form.waves );
		EnemyHeroListView.Init( monster_list.Count, delegate(UIListItem item, int index) {
			cUIInfiniteTowerInfoHero	list_item = item.Target.GetComponent<cUIInfiniteTowerInfoHero>();
			int							level = GetLevel( stage_form, index );
			list_item.SetMonster( null, monster_list[index], level );
		});
		EnemyHeroListView.ScrollRatio = 0.0f;
	}

	private	int		GetLevel( DataFormStage stage_form, int index ) {
		// On a boss stage only the first listed monster uses bossLv. For example, index 0 gets
		// bossLv and index 1 gets monLv, while every row of a normal stage gets monLv.
		if( LocalDefine.IsBossStage( stage_form.type ) && index == 0 )		return stage_form.bossLv;
		return stage_form.monLv;
	}

	private	void	SetRestrictionType( int restriction, int restriction_count ) {
		string		text = LocalDefine.GetRestrictionTypeText( restriction, restriction_count );
		RestrictionText.text = text;
	}

	private	void	SetMissionType( int stage_info_no ) {
		DataFormStage			stage_form = GameData.Instance.mStages.GetStage( stage_info_no );
		// The mission text takes two lookups: the stage record gives mission_info_no, and that
		// mission record gives the type that is turned into display text.
		DataFormMission			mission_form = GameData.Instance.mMission.Get( stage_form.mission_info_no );
		string					mission_type = cUIMissionInfoPopup.GetMissionTypeString( (DataFormMission.EMissionType)mission_form.mission_type );
		MissionText.text		= mission_type;
	}

	private	void	SetReward( DataFormInfiniteOrdeal.tRewardData[] reward_data ) {
		// With fewer than two entries, neither reward layout is touched.
		if( reward_data.Length < 2 )		return;

		// The second entry picks the layout. Type 0 there means a single reward shown in Rewards;
		// anything else makes every entry a choice in SelectRewards that is wired to
		// SelectRewardFunction.
		if( reward_data[1].type == 0 ) {
			OneRewardParent.SetActive( true );
			SelectRewardParent.SetActive( false );
			for( int i=0; i<reward_data.Length; ++i ) {
				Rewards[i].SetReward( mStageID, i, reward_data[i] );
			}
		}
		else {
			OneRewardParent.SetActive( false );
			SelectRewardParent.SetActive( true );
			for( int i=0; i<reward_data.Length; ++i ) {
				SelectRewards[i].SetReward( mStageID, i, reward_data[i] );
				SelectRewards[i].SelectCallback = SelectRewardFunction;
			}
		}
	}

	private	void	SelectRewardFunction( int reward_index ) {
		// 선택보상.
		GlobalData.Instance.InfiniteShopInfo.SetSelectRewardIndex( reward_index+1 );
		// Only the chosen slot is highlighted; every other slot is cleared.
		for( int i=0; i<SelectRewards.Length; ++i ) {
			SelectRewards[i].SetActiveSelect( i == reward_index );
		}
	}

	private	void	SetReadyButton( int stage_id ) {

	}

	private	void	SetClearMark( int stage_id ) {
		if( ClearMark != null ) {
			// The mark shows once progress has moved past this stage; for example, a current id of
			// 12 marks stages 11 and below.
			ClearMark.SetActive( GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id > stage_id );
		}
	}

	//------------------------------------------------------------------------
	private	void	OnReadyButton() {
		// 진행할 스테이지 혹은 진행한 스테이지가 아니면 경고.
		int		current_stage_id = GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id;
		// Taken in order, the first two checks let through only the stage equal to
		// current_stage_id. The daily maximum and the reward choice are checked only after that.
		if( mStageID < current_stage_id ) {
			Popup.Show( DataString.Get("UI_TEXT_INFINITE_ALREADY_CLEAR") );
			return;
		}
		if( mStageID > current_stage_id ) {
			Popup.Show( DataString.Get("UI_TEXT_INFINITE_NOT_YET_CLEAR") );
			return;
		}
		if( mStageID > GlobalData.Instance.UserInfo.InfiniteOrdealInfo.max_stage_id ) {
			Popup.Show( DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_INFINITE_OVER_TODAY_MAX_STAGE") );
			return;
		}

		// 보상 선택하지 않으면 알림
		if( GlobalData.Instance.InfiniteShopInfo.SelectRewardIndex <= 0 ) {
			Popup.Show( DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_SELECT_REWARD") );
			return;
		}


		GlobalData.Instance.CoreType = ECoreType.InfiniteOrdeal;
		SceneChanger.LoadLevel( "InfiniteOrdealLobby" );
	}
}
