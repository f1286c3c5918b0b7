/*
 * Shows one castle space on the guild-struggle map. SetData stores the space info and builds the
 * slot once: the space number, the occupant's nickname and thumbnail, markers for your own guild
 * and yourself, the penalty and the point gains. Update runs the protection check again every
 * frame so the countdown stays current. Both paths look up the same two records by space_num from
 * the manager's space search: occupant (buff) data and give-up data. Press and drag events go to
 * callbacks the owner sets, and selecting the slot marks it as the current space and opens the
 * attack popup.
 */
using UnityEngine;
using System;

public class cUI3DMapStruggleSpaceItem : MonoBehaviour
{
	public delegate void MapStruggleSpaceItemBoolDelegate( bool is_pressed );
	public MapStruggleSpaceItemBoolDelegate PressCallback;

	public delegate void MapStruggleSpaceItemVector2Delegate( Vector2 delta );
	public MapStruggleSpaceItemVector2Delegate DragCallback;

	/// <summary>
	/// Called with true when the slot shows no occupant (LordParent hidden) and with false when it
	/// does; it only fires when LordParent is assigned.
	/// </summary>
	public Action<bool> NumberActiveCallback;

	public GameObject LordParent;
	public UITexture ThumbNail;
	public UILabel LevelName;
	public GameObject OccupyMe;
	public GameObject Protection;
	public GameObject MyGuild;
	public UILabel GainPerOksaePoint;
	public UILabel GainPerOccupyPoint;
	public GameObject PenaltyParent;
	public UILabel Penalty;
	public UILabel ProtectTime;

	/// <summary>
	/// Stays null until SetData is called, and while it is null the per-frame protection refresh
	/// does nothing.
	/// </summary>
	private DataFormGuildCastleSpaceInfo mCastleSpaceInfoData = null;

	/// <summary>
	/// Runs every frame so the remaining-protection text counts down without any further call to
	/// SetData.
	/// </summary>
	void Update()
	{
		UpdateProtectTime();
	}

	/// <summary>
	/// Works through four cases: no occupant and no give-up record hides both; no occupant with a
	/// give-up record follows its flag; both records present use either flag; only an occupant
	/// record uses its own flag.
	/// </summary>
	private void UpdateProtectTime()
	{
		if( mCastleSpaceInfoData == null )
		{
			return;
		}

		tGuildStruggleSpaceSearch.tCastleSpaceData buff_data = cGuildStruggleManager.Instance.SpaceSearch.GetCastleSpaceData( mCastleSpaceInfoData.space_num );
		tGuildStruggleSpaceSearch.tGiveUpData battle_give_up_data = cGuildStruggleManager.Instance.SpaceSearch.GetGiveUpData( mCastleSpaceInfoData.space_num );

		// With no occupant record, ProtectTime is still shown whenever a give-up record exists,
		// even if its is_protect is false; for example is_protect false with 0 seconds hides
		// Protection but shows the formatted 0.
		if( buff_data == null )
		{
			if( battle_give_up_data != null )
			{
				if( Protection != null ) Protection.SetActive( battle_give_up_data.is_protect );

				int protection = battle_give_up_data.remain_protect_seconds;
				if( ProtectTime != null )
				{
					ProtectTime.gameObject.SetActive( true );
					ProtectTime.text = Util.GetRemainTimeByMinuteSeconds( protection );
				}
			}
			else
			{
				if( Protection != null ) Protection.SetActive( false );

				if( ProtectTime != null )
				{
					ProtectTime.gameObject.SetActive( false );
				}
			}
			return;
		}

		if( battle_give_up_data != null )
		{
			// Either record's flag is enough to show protection, and the label shows the longer of
			// the two remaining times.
			if( battle_give_up_data.is_protect || buff_data.is_protect )
			{
				if( Protection != null ) Protection.SetActive( true );

				int protection = battle_give_up_data.remain_protect_seconds;
				// For example, give-up 120 seconds and occupant 300 seconds gives 300; the value
				// from the line above is replaced here.
				protection = battle_give_up_data.remain_protect_seconds > buff_data.remain_protect_seconds ? battle_give_up_data.remain_protect_seconds : buff_data.remain_protect_seconds;
				if( ProtectTime != null )
				{
					ProtectTime.gameObject.SetActive( true );
					ProtectTime.text = Util.GetRemainTimeByMinuteSeconds( protection );
				}
			}
			else
			{
				if( Protection != null ) Protection.SetActive( false );

				if( ProtectTime != null )
				{
					ProtectTime.gameObject.SetActive( false );
				}
			}
		}
		else if( buff_data.is_protect )
		{
			if( Protection != null ) Protection.SetActive( true );

			int protection = buff_data.remain_protect_seconds;
			if( ProtectTime != null )
			{
				ProtectTime.gameObject.SetActive( true );
				ProtectTime.text = Util.GetRemainTimeByMinuteSeconds( protection );
			}
		}
		else
		{
			if( Protection != null ) Protection.SetActive( false );

			if( ProtectTime != null )
			{
				ProtectTime.gameObject.SetActive( false );
			}
		}
	}

	// 슬롯 정보 세팅
	public void SetData( DataFormGuildCastleSpaceInfo castle_space_info_data )
	{
		// Passing null shows the unoccupied state and also stops Update from refreshing
		// protection.
		mCastleSpaceInfoData = castle_space_info_data;

		BuildUI();
	}

	/// <summary>
	/// Builds the slot from scratch each time. Its protection block repeats Update's logic so the
	/// first frame is correct before Update runs.
	/// </summary>
	private void BuildUI()
	{
		if( gameObject == null )
		{
			return;
		}

		// 대상 정보가 없을때는 주인이 있지 않음
		if( mCastleSpaceInfoData == null )
		{
			if( LordParent != null )
			{
				LordParent.SetActive( false );

				if( NumberActiveCallback != null )
				{
					NumberActiveCallback( true );
				}
			}

			return;
		}

		// 대상의 공성지 번호
		if( LevelName != null )
		{
			// For space_num 7 this shows "7."; when the space has an occupant, the line further
			// down replaces it with the nickname form.
			LevelName.text = string.Format( "{0}.", mCastleSpaceInfoData.space_num );
		}

		// 이 공성지에 대한 버프 정보..
		// 대상의 공성지에 공성지 주인이 없을때는 주인이 있지 않음
		tGuildStruggleSpaceSearch.tCastleSpaceData buff_data = cGuildStruggleManager.Instance.SpaceSearch.GetCastleSpaceData( mCastleSpaceInfoData.space_num );
		tGuildStruggleSpaceSearch.tGiveUpData battle_give_up_data = cGuildStruggleManager.Instance.SpaceSearch.GetGiveUpData( mCastleSpaceInfoData.space_num );

		// 버프 정보가 없을때... 여기서 해제되는건 양도 프로텍션 뿐이다.
		if( buff_data == null )
		{
			// A space with no occupant can still be under give-up protection, so this case is
			// handled before the early return.
			if( battle_give_up_data != null )
			{
				if( Protection != null ) Protection.SetActive( battle_give_up_data.is_protect );

				int protection = battle_give_up_data.remain_protect_seconds;
				if( ProtectTime != null )
				{
					ProtectTime.gameObject.SetActive( true );
					ProtectTime.text = Util.GetRemainTimeByMinuteSeconds( protection );
				}
			}
			else
			{
				if( Protection != null ) Protection.SetActive( false );

				if( ProtectTime != null )
				{
					ProtectTime.gameObject.SetActive( false );
				}
			}

			// 대상의 점령하지 않았으므로 없다.
			if( LordParent != null )
			{
				LordParent.SetActive( false );

				if( NumberActiveCallback != null )
				{
					NumberActiveCallback( true );
				}
			}

			return;
		}

		// 보호 프로텍션 여부
		// 프로텍션에 대한 부분도 버퍼 검색 파라미터이다...
		if( Protection != null )
		{
			// Unlike Update, this whole protection block is skipped when Protection is not
			// assigned, so ProtectTime is not touched here in that case.
			if( battle_give_up_data != null )
			{
				if( battle_give_up_data.is_protect || buff_data.is_protect )
				{
					if( Protection != null ) Protection.SetActive( true );

					int protection = battle_give_up_data.remain_protect_seconds;
					protection = battle_give_up_data.remain_protect_seconds > buff_data.remain_protect_seconds ? battle_give_up_data.remain_protect_seconds : buff_data.remain_protect_seconds;
					if( ProtectTime != null )
					{
						ProtectTime.gameObject.SetActive( true );
						ProtectTime.text = Util.GetRemainTimeByMinuteSeconds( protection );
					}
				}
				else
				{
					if( Protection != null ) Protection.SetActive( false );

					if( ProtectTime != null )
					{
						ProtectTime.gameObject.SetActive( false );
					}
				}
			}
			else if( buff_data.is_protect )
			{
				if( Protection != null ) Protection.SetActive( true );

				int protection = buff_data.remain_protect_seconds;
				if( ProtectTime != null )
				{
					ProtectTime.gameObject.SetActive( true );
					ProtectTime.text = Util.GetRemainTimeByMinuteSeconds( protection );
				}
			}
			else
			{
				if( Protection != null ) Protection.SetActive( false );

				if( ProtectTime != null )
				{
					ProtectTime.gameObject.SetActive( false );
				}
			}
		}

		// 점령한 상황...
		if( LordParent != null )
		{
			LordParent.SetActive( true );

			if( NumberActiveCallback != null )
			{
				NumberActiveCallback( false );
			}
		}

		// 내유저 넘버
		int my_user_no = GlobalData.Instance.UserInfo.mUserNo;

		// 썸네일
		if( ThumbNail != null )
		{
			// 용병이 있다면?
			if( buff_data.leader_mercenary_info_no > 0 )
			{
				// A positive mercenary number shows that mercenary's face with its costume.
				// Otherwise the face of the first hero in the temporary list for the castle's
				// grade is used with costume 0, and an empty list leaves the texture unchanged.
				ThumbNail.mainTexture = Util.getFaceTex( buff_data.leader_mercenary_info_no, buff_data.leader_costume_info_no );
			}
			else
			{
				DataFormGuildCastleInfo castle_info = GameData.Instance.mGuildCastleInfo.Get( mCastleSpaceInfoData.castle_info_no );
				System.Collections.Generic.List<cHeroInfo> hero_list = cGuildStruggleManager.Instance.GetTempHeroList( castle_info.grade_type );

				if( hero_list.Count > 0 )
				{
					ThumbNail.mainTexture = Util.getFaceTex( hero_list[0].hero_info_no, 0 );
				}
			}
		}

		// 공성지 번호와 점령자 닉네임
		if( LevelName != null )
		{
			// For space 7 held by "Kim" this gives "7. Kim", which replaces the number-only text
			// set earlier.
			LevelName.text = string.Format( "{0}. {1}", mCastleSpaceInfoData.space_num, buff_data.nick_name );
		}

		// OccupyMe
		if( OccupyMe != null )
		{
			// Shown only when the occupant's user number equals the local user's number.
			OccupyMe.SetActive( my_user_no == buff_data.user_no );
		}

		// 내 길드라면
		if( MyGuild != null )
		{
			MyGuild.SetActive( buff_data.is_my_guild );
		}

		// 패널티 정보...
		if( PenaltyParent != null )
		{
			// A penalty_percent of 15 shows "15%"; 0 or less hides the penalty group.
			if( buff_data.penalty_percent > 0 )
			{
				PenaltyParent.SetActive( true );
				Penalty.text = LocalDefine.GetConcatString( buff_data.penalty_percent, "%" );
			}
			else
			{
				PenaltyParent.SetActive( false );
			}
		}

		// 획득포인트 오크 포인트
		if( GainPerOksaePoint != null )
		{
			GainPerOksaePoint.text = mCastleSpaceInfoData.token_bonus.ToString();
		}

		// 획득포인트 점령 포인트...
		if( GainPerOccupyPoint != null )
		{
			// During hot time the occupy gain shows hot_occupy_bonus instead of occupy_bonus; the
			// token gain above does not change.
			if( cGuildStruggleManager.Instance.IsHotTime )
			{
				GainPerOccupyPoint.text = mCastleSpaceInfoData.hot_occupy_bonus.ToString();
			}
			else
			{
				GainPerOccupyPoint.text = mCastleSpaceInfoData.occupy_bonus.ToString();
			}
		}
	}

	/// <summary>
	/// Records this space as current in the manager before opening the popup, then gives the popup
	/// the same space info.
	/// </summary>
	private void OnSelectItem()
	{
		cGuildStruggleManager.Instance.SetCurrentCastleSpace( mCastleSpaceInfoData );

		GameObject ui_popup_prefab = LocalDefine.GetPopupPrefab( "Popup_GuildStruggle_City_attack" );
		GameObject popup_object = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, ui_popup_prefab );
		cUIGuildStruggleSpaceInfo popup = popup_object.GetComponent<cUIGuildStruggleSpaceInfo>();
		popup.SetData( mCastleSpaceInfoData );
	}

	/// <summary>
	/// Passes NGUI's press state through; nothing happens when PressCallback is unset.
	/// </summary>
	private void OnPress( bool pressed )
	{
		if( PressCallback != null )
		{
			PressCallback( pressed );
		}
	}

	/// <summary>
	/// Passes the drag delta through so the owner can pan the map; it is ignored when DragCallback
	/// is unset.
	/// </summary>
	private void OnDrag( Vector2 delta )
	{
		if( DragCallback != null )
		{
			DragCallback( delta );
		}
	}
}
