/*
 * Shows one stage's mission panel. SetData looks up the mission and the user's field clear-count
 * reward for the stage's field, then fills the labels, progress bar and reward box. The nested
 * cUIReward shows the item, equip or hero sub-object by reward type and shows the reward name as a
 * press-and-hold tooltip. Claiming issues two network requests for the same field and locks the
 * screen until Protocol.OnFinish fires; on success UpdateUI runs again. The result handlers update
 * GlobalData and report 1 on success or 0 on error to the network queue.
 */
using UnityEngine;
using LitJson;

public class cMissionDetails : MonoBehaviour {

	public UILabel StageName;
	public UILabel MissionDesc;
	public UILabel SubMissionDesc;
	public UILabel ClearCount;
	public UIProgressBar ClearBar;
	public GameObject DontGetReward;
	public cUIReward Reward;

	DataFormStage mStageData = null;
	DataFormMission mMissionData = null;
	cFieldClearCountRewardInfo mFieldClearCountReward = null;

	/// <summary>
	/// Built in UpdateUI and reused as the reward name in the success popup, so UpdateUI must run
	/// before a claim.
	/// </summary>
	string mSubMissiongString;

	[System.Serializable]
	public class cUIReward {
		public GameObject Parent;
		public GameObject Hero;
		public UISprite HeroIcon;
		public UISprite HeroGrade;
		public GameObject Item;
		public UISprite ItemIcon;
		public UILabel ItemCount;
		public GameObject Equip;
		public UISprite EquipIcon;
		public UISprite EquipGrade;

		public GameObject ToolTipParent;
		public UILabel ToolTip;

		/// <summary>
		/// Set by SetReward; the unknown-type branch leaves it unchanged.
		/// </summary>
		string mName;

		public string Name {
			get { return mName; }
		}

		/// <summary>
		/// A known reward type shows exactly one of Item, Equip or Hero; any other type hides the
		/// whole box, Parent included.
		/// </summary>
		public void SetReward( cFieldClearCountRewardInfo.FieldClearReward reward ) {
			if( reward.target_type == Types.REWARD_TYPE_ITEM ) {
				Parent.SetActive( true );
				Item.SetActive( true );
				Hero.SetActive( false );
				Equip.SetActive( false );

				DataFormItem item_data = GameData.Instance.mItems.Get( reward.target_info_no );
				ItemIcon.spriteName = item_data.icon;
				// Shown count is the per-item amount times the reward count, e.g. item_amount 5
				// and target_cnt 3 show "15".
				ItemCount.text = ( item_data.item_amount * reward.target_cnt ).ToString();

				ToolTip.text = item_data.name;
				mName = item_data.name;

			}
			else if( reward.target_type == Types.REWARD_TYPE_EQUIP ) {
				Parent.SetActive( true );
				Item.SetActive( false );
				Hero.SetActive( false );
				Equip.SetActive( true );

				DataFormEquip equip_data = GameData.Instance.mEquip.Get( reward.target_info_no );
				EquipIcon.spriteName = equip_data.mIcon;
				EquipGrade.spriteName = cEquipInfo.GetIconGrade( equip_data.mGrade );
				// Resizes the sprite to the grade image's native size after its sprite name
				// changes.
				EquipGrade.MakePixelPerfect();

				ToolTip.text = equip_data.mName;
				mName = equip_data.mName;
			}
			else if( reward.target_type == Types.REWARD_TYPE_HERO ) {
				Parent.SetActive( true );
				Item.SetActive( false );
				Hero.SetActive( true );
				Equip.SetActive( false );

				DataFormHero hero_data = GameData.Instance.mHeros.GetHero( reward.target_info_no );
				HeroIcon.spriteName = hero_data.face;
				HeroGrade.spriteName = cHeroInfo.GetIconGrade( hero_data.grade );
				HeroGrade.MakePixelPerfect();

				ToolTip.text = hero_data.mRealName;
				mName = hero_data.mRealName;
			}
			else {
				Parent.SetActive( false );
				Item.SetActive( false );
				Hero.SetActive( false );
				Equip.SetActive( false );
			}
		}

		/// <summary>
		/// 보상 박스 누르고 있을때
		/// </summary>
		public void OnBoxPress() {
			ToolTipParent.SetActive( true );
		}

		/// <summary>
		/// 보상 박스의 손을 땠을 때 
		/// </summary>
		public void OnBoxRelease() {
			ToolTipParent.SetActive( false );
		}

	}

	public void SetData( DataFormStage form ) { 
		mStageData = form;
		// The reward info may be null when the user has none for this field; UpdateUI checks for
		// that.
		mMissionData = GameData.Instance.mMission.Get( mStageData.mission_info_no );
		mFieldClearCountReward = GlobalData.Instance.UserInfo.FieldClearCountRewardInfo.GetFieldClearCountRewardInfo( mStageData.field_info_no );

		UpdateUI();
	}

	void UpdateUI() { 
		StageName.text = LocalDefine.GetConcatString( mStageData.stage_name, " <ffff00>(", mMissionData.mission_name, ")<->" );
		MissionDesc.text = mMissionData.mission_desc;

		// 처치 임무
		if( mFieldClearCountReward != null) {
			// This block is skipped when there is no clear-count reward info, leaving the
			// sub-mission labels and bar as they were.
			DataFormField dff = GameData.Instance.mField.Get( mStageData.field_info_no );

			mSubMissiongString = LocalDefine.GetConcatString( dff.worldName, " ", mFieldClearCountReward.field_clear_reward_cnt, DataString.Get( "UI_LABEL_FIELD_CLEAR_COUNT" ) );
			SubMissionDesc.text = mSubMissiongString;
			ClearCount.text = LocalDefine.GetConcatString( mFieldClearCountReward.field_clear_cnt, "/", mFieldClearCountReward.field_clear_reward_cnt );
			// The float cast avoids integer division, e.g. 3 cleared of 10 gives 0.3 instead of 0.
			ClearBar.value = ( float )mFieldClearCountReward.field_clear_cnt / mFieldClearCountReward.field_clear_reward_cnt;

			// The marker for an unclaimable reward stays visible until the clear count reaches the
			// required count.
			DontGetReward.SetActive( mFieldClearCountReward.field_clear_cnt < mFieldClearCountReward.field_clear_reward_cnt );
		}

		if( Reward != null && mFieldClearCountReward != null ) {
			Reward.SetReward( mFieldClearCountReward.field_clear_reward );
		}
	}

	delegate void MissionDetailDelegate();
	void DoGetFieldClearCountReward() {
		// Claiming is ignored until the clear count reaches the required count, matching the
		// DontGetReward marker.
		if( mFieldClearCountReward.field_clear_cnt < mFieldClearCountReward.field_clear_reward_cnt ) { return; }


		GetFieldClearCountReward(delegate {
			UpdateUI();
		});
	}
	void GetFieldClearCountReward( MissionDetailDelegate success_callback = null ) { 
		ScreenLock.Instance.LockNetwork();
		// Assigned before the requests are sent; it releases the network lock and runs the
		// callback only when the work reports success.
		Protocol.OnFinish = delegate(bool is_success) {
			ScreenLock.Instance.UnLock();
			if( is_success ) {
				if( success_callback != null ) {
					success_callback();
				}
			}
		};

		// The claim request is issued before the field clear info request for the same field.
		Protocol.GetFieldClearReward( mStageData.field_info_no, new tNetworkReceiver( this, ResultGetFieldClearCountReward ) );

		Protocol.FieldClearInfo( mStageData.field_info_no, new tNetworkReceiver( this, ResultFieldClearInfo ) );
	}

	void ResultGetFieldClearCountReward( tResult res, cNetworkManager.NextQueueDelegate next_step_callback ) {
		switch( res.Status ) {
			case 200: {

					// Shows a reward popup that puts mSubMissiongString in place of the
					// <>REWARD_NAME<> token, using the field_clear_reward JSON from the response.
					GlobalData.Instance.RewardSimpleBySingleReward(
						DataString.Get( "UI_LABEL_REWARD" ),
						DataString.Get( "UI_LABEL_SINGLE_SIMPLE_REWARD_DESC", "<>REWARD_NAME<>", mSubMissiongString ),
						res.ResultJson["field_clear_reward"]
					);

					// Stores the next reward target the server sent for this field.
					GlobalData.Instance.UserInfo.FieldClearCountRewardInfo.UpdateFieldClearCountRewardInfoByTarget( mStageData.field_info_no, res.ResultJson["next_field_clear_reward"] );

					// 1 tells the network queue this step succeeded; the error paths pass 0.
					next_step_callback( 1 );

				}
				break;
			default:
				// Global errors report failure at once; other errors report failure only after the
				// user closes the error popup.
				if( res.is_global_error ) {
					next_step_callback( 0 );
				}
				else {
					Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ), DataString.GetNetErrMsg( res ), Popup.Type.OK ).clickOk = delegate() {
						next_step_callback( 0 );
					};
				}
				break;
		}
	}

	void ResultFieldClearInfo( tResult res, cNetworkManager.NextQueueDelegate next_step_callback ) {
		switch( res.Status ) {
			case 200: {
					// Adds the returned field clear info JSON to the user's clear-count reward
					// data.
					GlobalData.Instance.UserInfo.FieldClearCountRewardInfo.Add( res.ResultJson );

					next_step_callback( 1 );
				}
				break;
			default:
				if( res.is_global_error ) {
					next_step_callback( 0 );
				}
				else {
					Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ), DataString.GetNetErrMsg( res ), Popup.Type.OK ).clickOk = delegate() {
						next_step_callback( 0 );
					};
				}
				break;
		}
	}


	//////////////////////////////////////////////////////////////////////////
	// UI에 있는 EventTrigger 와 연결되어 있는 함수들

	/// <summary>
	/// 보상 박스를 누르고 있을때 호출
	/// </summary>
	void OnBoxPress() { 
		Reward.OnBoxPress();
	}

	/// <summary>
	/// 보상 박스의 손을 뗏을 때 호출
	/// </summary>
	void OnBoxRelease() { 
		Reward.OnBoxRelease();
	}

	/// <summary>
	/// Hides the panel instead of destroying it, so SetData can fill it again.
	/// </summary>
	void CloseUI() {
		this.gameObject.SetActive( false );
	}
}
