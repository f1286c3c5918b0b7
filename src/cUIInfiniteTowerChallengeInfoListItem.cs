/*
 * Shows one floor of the infinite tower as a scroll-list row and reports taps on it. SetData
 * stores the stage form, then fills the title, resets the friend slots, shows the first reward,
 * marks the current stage, sets the door, lock and particle state, marks the selection and sets
 * the door sprite. Door and reward state come from comparing the row's stage_id with
 * current_stage_id and max_stage_id in the shared GlobalData progress object. Later selection
 * changes arrive through UpdateSubject, and taps pass the row's stage id to OnSelectCallback.
 */
using UnityEngine;
using System;

public class cUIInfiniteTowerChallengeInfoListItem : cUIScrollListBase , IObserver
{
	/// <summary>
	/// The integer values double as indices into Particles: SetParticle lights the entry whose
	/// position equals the value, so Top lights Particles[0], Middle Particles[1] and Bottom
	/// Particles[2].
	/// </summary>
	public enum EImageType { Top = 0, Middle = 1, Bottom = 2, }

	public delegate void SelectDelegate(int stage_id);
    /// <summary>
    /// Receives this row's stage id from OnStageSelect or OnStageSelectClear; when it is null, taps
    /// do nothing.
    /// </summary>
    public SelectDelegate OnSelectCallback;

	public UILabel Title;
	public UISprite Wall;
	public UISprite DoorOpen;
	public UISprite DoorClose;
	public GameObject Lock;
	public GameObject CostLock;
	public GameObject CurrentStageEffect;
    public GameObject SelectStageEffect;
	public GameObject RewardParent;
	public cUIReward[] Rewards;
	public GameObject[] Friends;
	public UITexture[] FriendFace;
	public GameObject[] Particles;

	/// <summary>
	/// Stage row stored by SetData; the other methods read mForm.stage_id, so SetData must run
	/// before any of them.
	/// </summary>
	DataFormInfiniteChallenge mForm;
	/// <summary>
	/// True while the friend slots are stacked; FoldFriend records it so OnFriendClick can toggle
	/// to the other layout.
	/// </summary>
	bool mIsFriendFold = true;

	/// <summary>
	/// Widgets for one reward slot; SetReward shows at most one of the hero, item or equipment
	/// groups.
	/// </summary>
	[System.Serializable] public class cUIReward
	{
		public GameObject Hero;
		public UISprite HeroIcon;
		public UISprite HeroGrade;
		public GameObject Item;
		public UISprite ItemIcon;
		public GameObject Equip;
		public UISprite EquipIcon;
		public UISprite EquipGrade;

		/// <summary>
		/// Chooses by reward.type: 0 hides all three groups, 1 shows an item icon, 2 shows
		/// equipment with icon and grade, and any other value is treated as a hero and looked up in
		/// the hero table by info_no.
		/// </summary>
		public void SetReward ( DataFormInfiniteChallenge.tRewardData reward )
		{
			if( reward.type == 0 )
			{
				Item.SetActive( false );
				Hero.SetActive( false );
				Equip.SetActive( false );
			}
			else if( reward.type == 1 )
			{
				Item.SetActive( true );
				Hero.SetActive( false );
				Equip.SetActive( false );
				ItemIcon.spriteName = GameData.Instance.mItems.Get( reward.info_no ).icon;
			}
			else if( reward.type == 2 )
			{
				Item.SetActive( false );
				Hero.SetActive( false );
				Equip.SetActive( true );
				DataFormEquip form = GameData.Instance.mEquip.Get( reward.info_no );
				EquipIcon.spriteName  = form.mIcon;
			    // The grade is appended to the prefix, so grade 3 gives "Character_Star03";
			    // MakePixelPerfect then resizes the sprite to the new image's native size.
			    EquipGrade.spriteName = "Character_Star0" + form.mGrade;
                EquipGrade.MakePixelPerfect();
			}
			else
			{
				Item.SetActive( false );
				Hero.SetActive( true );
				Equip.SetActive( false );
				DataFormHero form = GameData.Instance.mHeros.GetHero( reward.info_no );
				HeroIcon.spriteName = form.face;
				HeroGrade.spriteName = cHeroInfo.GetIconGrade( form.grade );
			    HeroGrade.MakePixelPerfect();
			}
		}
	}


	/// <summary>
	/// selected_stage_id lights the selection marker only when it equals this row's stage_id, so
	/// one call per row with the same id marks a single row.
	/// </summary>
	public void SetData ( DataFormInfiniteChallenge form ,int selected_stage_id )
	{
		mForm = form;
		Title.text = form.stage_no;
		this.gameObject.SetActive( true );
		SetChallenger( form.stage_id );
		SetReward( form.reward_info );
		CurrentStageEffect.SetActive( IsCurrentStage( mForm.stage_id ) );
		CheckDoorOpenUI();
	    SetSelectStage( selected_stage_id );

		EImageType type = GetImageType();
		SetChangeImage( type ); 
	}

	/// <summary>
	/// Three cases against progress. Below current_stage_id: open door with particles. Equal:
	/// closed door with cost lock if beyond max_stage_id, else open. Above: closed door with cost
	/// lock beyond max_stage_id, else plain lock. Example with current 5 and max 4: row 3 is open,
	/// rows 5 and 6 are closed with CostLock; with max 10, row 6 shows Lock instead.
	/// </summary>
	void CheckDoorOpenUI ()
	{
		int current_stage_id = GlobalData.Instance.UserInfo.InfiniteChallengeInfo.current_stage_id;
		int max_stage_id = GlobalData.Instance.UserInfo.InfiniteChallengeInfo.max_stage_id;
		// Both locks are cleared first so only the branch that needs one turns it back on.
		Lock.SetActive( false );
		CostLock.SetActive( false );
		if( mForm.stage_id < current_stage_id )
		{
			DoorOpen.gameObject.SetActive( true );
			DoorClose.gameObject.SetActive( false );
			SetParticle( GetImageType() );
		}
		else if( mForm.stage_id == current_stage_id )
		{
			if( mForm.stage_id > max_stage_id )
			{
				DoorOpen.gameObject.SetActive( false );
				DoorClose.gameObject.SetActive( true );
				Lock.SetActive( false );
				CostLock.SetActive( true );
				HideParticle();
			}
			else
			{
				DoorOpen.gameObject.SetActive( true );
				DoorClose.gameObject.SetActive( false );
				SetParticle( GetImageType() );
			}
		}
		else
		{
			DoorOpen.gameObject.SetActive( false );
			DoorClose.gameObject.SetActive( true );
			if( mForm.stage_id > max_stage_id )
			{
				Lock.SetActive( false );
				CostLock.SetActive( true );
			}
			else
			{
				Lock.SetActive( true );
				CostLock.SetActive( false );
			}
			HideParticle();
		}
	}

	/// <summary>
	/// Top for start_stage_id, Bottom for add_max_stage_id, otherwise Middle; if both ids are
	/// equal, Top wins because it is checked first.
	/// </summary>
	EImageType GetImageType()
	{
		tInfiniteChallengelInfo info = GlobalData.Instance.UserInfo.InfiniteChallengeInfo;
		int start_stage_id = info.start_stage_id;
		int add_max_stage_id = info.add_max_stage_id;
		if( mForm.stage_id == start_stage_id )
		{
			return EImageType.Top;
		}

		if( mForm.stage_id == add_max_stage_id )
		{
			return EImageType.Bottom;
		}

		return EImageType.Middle;
	}

	public void SetChangeImage ( EImageType image_type )
	{
		// This default holds for any value outside the three enum members; both door sprites get
		// the same image so open and closed states match in size.
		string image_name = "door_infinity_middle";
		switch( image_type )
		{
			case EImageType.Top:
				image_name = "door_infinity_top";
				break;
			case EImageType.Middle:
				image_name = "door_infinity_middle";
				break;
			case EImageType.Bottom:
				image_name = "door_infinity_under";
				break;
		}
		DoorOpen.spriteName = image_name;
	    DoorOpen.MakePixelPerfect();
		DoorClose.spriteName = image_name;
	    DoorClose.MakePixelPerfect();
	}

	void SetParticle ( EImageType image_type )
	{
		for( int i = 0 ; i < Particles.Length ; i++ )
		{
			Particles[ i ].SetActive( (int)image_type == i );
		}
	}

	void HideParticle ()
	{
		for( int i = 0 ; i < Particles.Length ; i++ )
		{
			Particles[ i ].SetActive( false );
		}
			
	}

	/// <summary>
	/// Hides the first six friend slots, so Friends must hold at least six entries, then stacks
	/// every slot at once without a tween.
	/// </summary>
	void SetChallenger ( int stage_id )
	{
		for( int i = 0 ; i < 6 ; ++i )
		{
			Friends[ i ].SetActive( false );
		}
		FoldFriend( true, true );
	}

	/// <summary>
	/// Cleared rows hide rewards; otherwise RewardParent shows only when the first reward's type is
	/// nonzero, and only that first entry is drawn, so reward_data must not be empty.
	/// </summary>
	void SetReward ( DataFormInfiniteChallenge.tRewardData[] reward_data )
	{
		bool current = mForm.stage_id < GlobalData.Instance.UserInfo.InfiniteChallengeInfo.current_stage_id;
		if( current )
		{
			RewardParent.SetActive( false );
		}
		else
		{
			RewardParent.SetActive( reward_data[0].type != 0 );
			Rewards[0].SetReward( reward_data[0] );
		}
	}


	void FoldFriend ( bool tf , bool immediately )
	{
		mIsFriendFold = tf;
		for( int i = 0 ; i < Friends.Length ; i++ )
		{
			// Stacked, slot i sits at x = i*5; spread, slots form a grid three per row 60 units
			// apart, so slot 4 goes to (60, -60).
			Vector3 pos = tf ? new Vector3( i * 5 , 0 , 0 ) : new Vector3( (i % 3)*60 , -(i/3)*60 , 0 );
			if( immediately )
				Friends[ i ].transform.localPosition = pos;
			else
				TweenPosition.Begin( Friends[ i ] , 0.1f , pos );
		}
	}

	bool IsLastStage ( int stage_id )
	{
		// True when the challenge table has no entry for stage_id + 1.
		DataFormInfiniteChallenge data = GameData.Instance.mInfiniteChallenge.Get( stage_id + 1 );
		return data == null;
	}

	bool IsCurrentStage ( int stage_id )
	{
		return GlobalData.Instance.UserInfo.InfiniteChallengeInfo.current_stage_id == stage_id;
	}

	void OnFriendClick ( )
	{
		FoldFriend( !mIsFriendFold , false );
	}

	void OnStageSelect ()
	{
        if (OnSelectCallback != null)
        {
            OnSelectCallback.Invoke(mForm.stage_id);
        }
	}

	void OnStageSelectClear ()
	{
		if( OnSelectCallback != null )
		{
			OnSelectCallback.Invoke( mForm.stage_id );
		}
	}

    /// <summary>
    /// Only cUIInfiniteListItemSubjectParam messages act; they move the selection marker to the
    /// given stage, and other parameter types are ignored.
    /// </summary>
    public void UpdateSubject(cSubjectParam param)
    {
        if (param is cUIInfiniteListItemSubjectParam)
        {
            cUIInfiniteListItemSubjectParam gap_param = (cUIInfiniteListItemSubjectParam)param;
			SetSelectStage( gap_param.StageID );
        }
    }

	 void SetSelectStage (int stage_id )
	{
		SelectStageEffect.SetActive( mForm.stage_id == stage_id );
	}
}
