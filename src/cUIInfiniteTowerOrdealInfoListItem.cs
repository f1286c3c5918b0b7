/*
 * Draws one floor of the infinite ordeal tower list. SetData takes a stage record and the selected
 * stage id, then fills the challenger faces, the rewards, the current and selected markers, the
 * drawing depth, the floor image type and the door state. The floor's place in the tower picks
 * both the door sprite and which light effect is lit, so it is worked out before the door and
 * light code runs. As an observer, the item updates only its selection marker when a list item
 * parameter arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



// 목록에 사용되는 한 항목.

public class cUIInfiniteTowerOrdealInfoListItem : cUIScrollListBase, IObserver
{
	//--------------------------------------------------------------------
	public	SelectDelegate		OnSelectCallback;

	public	UILabel				Title;
	public	UISprite			Wall;
	public	UISprite			DoorOpen;
	public	UISprite			DoorClose;
	public	GameObject			CurrentStageEffect;
	public	GameObject			SelectStageEffect;

	public	GameObject			RewardParent;
	public	cUIReward[]			Rewards;

	public	GameObject[]		Friends;
	public	UITexture[]			FriendFace;
	public	UISprite[]			GuildMember;
	public	UILabel[]			GuildString;

	public	GameObject[]		LightEffect;
	public	GameObject			ChallengeLord;
	public	UILabel				OtherLord;
	public	UIWidget[]			WidgetImage;

	private	DataFormInfiniteOrdeal			mForm;
	private	EImageType						mImageType;

	private	bool		mIsFriendFold = true;
	/// <summary>
	/// Depth offset already added to the child widgets. When the item is reused for another stage,
	/// they shift only by the difference.
	/// </summary>
	private	int			mAppliedDepth = 0;

	//--------------------------------------------------------------------

	[System.Serializable]
	public class cUIReward {
		public GameObject		Hero;
		public UISprite			HeroIcon;
		public UISprite			HeroGrade;

		public GameObject		Item;
		public UISprite			ItemIcon;

		public GameObject		Equip;
		public UISprite			EquipIcon;
		public UISprite			EquipGrade;

		public GameObject		BackGroundFrame;

		public	void		SetReward( DataFormInfiniteOrdeal.tRewardData reward ) {
			// Type 0 is an empty slot, so all variants and the frame are hidden. Types 1 and 2 are
			// item and equipment, and any other value is treated as a hero.
			if( reward.type == 0 ) {
				Item.SetActive( false );
				Hero.SetActive( false );
				Equip.SetActive( false );

				if( BackGroundFrame != null ) {
					BackGroundFrame.SetActive( false );
				}
			}
			else if( reward.type == 1 ) {
				Item.SetActive( true );
				Hero.SetActive( false );
				Equip.SetActive( false );
				if( BackGroundFrame != null ) {
					BackGroundFrame.SetActive( true );
				}

				ItemIcon.spriteName = GameData.Instance.mItems.Get( reward.info_no ).icon;
			}
			else if( reward.type == 2 ) {
				Item.SetActive( false );
				Hero.SetActive( false );
				Equip.SetActive( true );
				if( BackGroundFrame != null ) {
					BackGroundFrame.SetActive( true );
				}

				DataFormEquip	equip_form = GameData.Instance.mEquip.Get( reward.info_no );
				EquipIcon.spriteName		= equip_form.mIcon;
				// The grade number is appended to the sprite prefix; for example, grade 3 gives
				// "Character_Star03".
				EquipGrade.spriteName		= "Character_Star0" + equip_form.mGrade;
				EquipGrade.MakePixelPerfect();
			}
			else {
				Item.SetActive( false );
				Hero.SetActive( true );
				Equip.SetActive( false );
				if( BackGroundFrame != null ) {
					BackGroundFrame.SetActive( true );
				}

				DataFormHero	hero_form = GameData.Instance.mHeros.GetHero( reward.info_no );
				HeroIcon.spriteName		= hero_form.face;
				HeroGrade.spriteName	= cHeroInfo.GetIconGrade( hero_form.grade );
				HeroGrade.MakePixelPerfect();
			}
		}
	}

	//--------------------------------------------------------------------
	public enum EImageType {
		Top = 0,
		Middle,
		Bottom,
	}

	public delegate void SelectDelegate( int stage_id );

	//----------------------------------------------------------
	public	void	SetData( DataFormInfiniteOrdeal form, int selected_stage_id ) {
		// Assigned first because SetReward, SetImageDepth and the select handlers all read mForm.
		mForm = form;

		Title.text			= form.stage_no;
		int		current_id	= GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id;
		gameObject.SetActive( true );


		SetChallenger( form.stage_id );
		SetReward( form.reward_info );
		CurrentStageEffect.SetActive( IsCurrentStage( mForm.stage_id ) );
		SetSelectStage( selected_stage_id );

		SetImageDepth();

		// The last record in the table is the top floor and the first is the bottom. A stage that
		// is both gets Top, because that check comes first.
		if( GameData.Instance.mInfiniteOrdeal.GetLastData().stage_id == form.stage_id ) {
			mImageType = EImageType.Top;
		}
		else if( GameData.Instance.mInfiniteOrdeal.GetFirstData().stage_id == form.stage_id ) {
			mImageType = EImageType.Bottom;
		}
		else {
			mImageType = EImageType.Middle;
		}

		// Doors stand open and the light is lit for stages up to and including the current one.
		if( form.stage_id <= current_id ) {
			DoorOpen.gameObject.SetActive( true );
			DoorClose.gameObject.SetActive( false );
			SetActiveLightEffect( true );
		}
		else {
			DoorOpen.gameObject.SetActive( false );
			DoorClose.gameObject.SetActive( true );
			SetActiveLightEffect( false );
		}

		SetChangeImage( mImageType );
	}

	private	void	SetActiveLightEffect( bool is_active ) {
		// At most one light is lit, the one whose index equals mImageType, and only when the door
		// is open.
		for( int i=0; i<LightEffect.Length; ++i ) {
			if( is_active ) {
				if( i == (int)mImageType ) {
					LightEffect[i].SetActive( true );
				}
				else {
					LightEffect[i].SetActive( false );
				}
			}
			else {
				LightEffect[i].SetActive( false );
			}
		}
	}

	private	void	SetChallenger( int stage_id ) {
		List<tInfiniteInfo.tFriendInfo>		friend_list = GlobalData.Instance.UserInfo.InfiniteOrdealInfo.GetFriendAndGuildMemberList( stage_id );
		// Up to six faces are shown. For example, nine listed players give six faces and an
		// "other" count of 3.
		int		friend_count = Mathf.Min( friend_list.Count, 6 );

		for( int i=0; i<friend_count; ++i ) {
			Friends[i].SetActive( true );
			FriendFace[i].mainTexture		= Util.getFaceTex( friend_list[i].leader_mercenary_info_no, friend_list[i].leader_costume_info_no );
			GuildMember[i].gameObject.SetActive( friend_list[i].friend_type == tInfiniteInfo.tFriendInfo.eFType.Guild );
		}

		for( int i=friend_count; i<6; ++i ) {
			Friends[i].SetActive( false );
		}

		ChallengeLord.SetActive( friend_count > 0 );


		int		other_count = friend_list.Count - friend_count;
		if( other_count > 0 ) {
			OtherLord.gameObject.SetActive( true );
			OtherLord.text = DataString.Get( "UI_TEXT_OTHER_COUNT_PERSON", new object[] { "<>CNT<>", other_count } );
		}
		else {
			OtherLord.gameObject.SetActive( false );
		}
	}

	private	void	SetReward( DataFormInfiniteOrdeal.tRewardData[] reward_data ) {
		// Rewards stay hidden once the stage is cleared, meaning its id is below the current stage
		// id.
		bool		is_clear = mForm.stage_id < GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id;

		if( is_clear ) {
			RewardParent.SetActive( false );
		}
		else {
			RewardParent.SetActive( true );
			for( int i=0; i<reward_data.Length; ++i ) {
				Rewards[i].SetReward( reward_data[i] );
			}
		}
	}

	private	void	FoldFriend( bool tf, bool immediately ) {
		mIsFriendFold = tf;
		for( int i=0; i<Friends.Length; ++i ) {
			// Folded slots sit 5 units apart in a row. Unfolded, they form a three-column grid
			// spaced 60 apart; for example, slot 4 goes to (60, -60).
			Vector3		pos = tf ? new Vector3( i*5.0f, 0.0f, 0.0f ) : new Vector3( (i%3)*60.0f, -(i/3)*60.0f, 0.0f );
			if( immediately ) {
				Friends[i].transform.localPosition = pos;
			}
			else {
				TweenPosition.Begin( Friends[i], 0.1f, pos );
			}
		}
	}

	private	bool	IsLastStage( int stage_id ) {
		// A stage counts as last when the table has no record for the next id.
		DataFormInfiniteOrdeal		next_form = GameData.Instance.mInfiniteOrdeal.Get( stage_id+1 );
		return next_form == null;
	}

	private	bool	IsCurrentStage( int stage_id ) {
		return GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id == stage_id;
	}

	//----------------------------------------------------------
	private	void	OnFriendClick() {
	}

	private	void	OnStageSelect() {
		if( OnSelectCallback != null ) {
			OnSelectCallback( mForm.stage_id );
		}
	}

	private	void	OnStageSelectClear() {
		if( OnSelectCallback != null ) {
			OnSelectCallback( mForm.stage_id );
		}
	}

	//-------------------------------------------------------------------
	public	void	UpdateSubject( cSubjectParam param ) {
		if( param is cUIInfiniteListItemSubjectParam ) {
			cUIInfiniteListItemSubjectParam		select_param = param as cUIInfiniteListItemSubjectParam;
			SetSelectStage( select_param.StageID );
		}
	}

	public	void	SetChangeImage( EImageType image_type ) {
		string		name = "middle_floor";
		// Each place in the tower maps to its own floor sprite, and both door widgets use it.
		switch( image_type ) {
		case EImageType.Top		:		name = "end_floor";				break;
		case EImageType.Middle	:		name = "middle_floor";			break;
		case EImageType.Bottom	:		name = "start_floor";			break;
		}

		DoorOpen.spriteName				= name;
		DoorOpen.MakePixelPerfect();
		DoorOpen.transform.localScale	= new Vector3( 1.3f, 1.3f, 1.0f );

		DoorClose.spriteName				= name;
		DoorClose.MakePixelPerfect();
		DoorClose.transform.localScale		= new Vector3( 1.3f, 1.3f, 1.0f );
	}

	private	void	SetImageDepth() {
		// Lower stages get a higher depth: stage 5 gets 995 and stage 7 gets 993. On a first call
		// mAppliedDepth is 0, so 995 is added; reusing the item for stage 7 then adds -2.
		int		depth = 1000-mForm.stage_id;
		DoorOpen.depth = depth;
		DoorClose.depth = depth;
		// Only the change from the depth applied by the previous call is added below.
		depth -= mAppliedDepth;
		mAppliedDepth += depth;

		// Null entries in WidgetImage, GuildMember and GuildString are skipped, but reward icons
		// and faces are not checked.
		for( int i=0; i<WidgetImage.Length; ++i ) {
			if( WidgetImage[i] == null )		continue;
			WidgetImage[i].depth += depth;
		}

		for( int i=0; i<Rewards.Length; ++i ) {
			Rewards[i].HeroIcon.depth		+= depth;
			Rewards[i].HeroGrade.depth		+= depth;
			Rewards[i].EquipIcon.depth		+= depth;
			Rewards[i].EquipGrade.depth		+= depth;
			Rewards[i].ItemIcon.depth		+= depth;
		}

		for( int i=0; i<FriendFace.Length; ++i ) {
			FriendFace[i].depth				+= depth;
			if( GuildMember[i] != null )	GuildMember[i].depth	+= depth;
			if( GuildString[i] != null )	GuildString[i].depth	+= depth;
		}
	}

	private	void	SetSelectStage( int stage_id ) {
		SelectStageEffect.SetActive( mForm.stage_id == stage_id );
	}
}
