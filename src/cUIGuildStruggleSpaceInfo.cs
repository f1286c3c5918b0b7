/*
 * Detail popup for one space of a guild castle. SetData stores the space row and builds the
 * labels: per-minute gains (the hot-time bonus during hot time), the castle and space name, the
 * mission text, and either the current occupant from SpaceSearch or, when unoccupied, a face from
 * the temporary hero list. OnOccupySpace runs a chain of local checks before querying enemy info
 * and opening the team lobby. The other handlers open the manager or reward popups for the same
 * space. The popup closes itself on the manager's give-up and move-to-stage events.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUIGuildStruggleSpaceInfo : PopupBase
{
	public UILabel SpaceName;
	
	public UITexture OccupyLordIcon;
	public GameObject OccupyInfoParent;
	public GameObject OccupyNPC;

	public UILabel OccupyLordLevel;
	public UILabel OccupyLordNickName;
	public UILabel OccupyLordGuildName;
	public UITexture OccupyLordGuildIcon;
	
	public UILabel CurrStatusDrop;

	public UILabel SpacePenalty;
	public UILabel OksaePointGet;
	public UILabel OccupyPointGet;
	
	public GameObject SpaceOccupyButton;

	/// <summary>
	/// Start turns off playOnAwake on each one.
	/// </summary>
	public ParticleSystem[] effects = null;

	/// <summary>
	/// Assigned only by SetData; BuildUI and every handler read it, so SetData must run before any
	/// of them.
	/// </summary>
	DataFormGuildCastleSpaceInfo mCastleSpaceInfoData = null;

	public override void Start()
	{
		base.Start();

		for( int i = 0 ; i < effects.Length ; ++i )
			effects[i].playOnAwake = false;
		
		// Both events close the popup; ClosePopup and OnDestroy each remove both handlers.
		cGuildStruggleManager.Instance.ev_GiveUpSpaceSender += ClosePopup;
		cGuildStruggleManager.Instance.ev_Move2SpaceStageSender += ClosePopup;
	}

	public override void ClosePopup()
	{
		cGuildStruggleManager.Instance.ev_GiveUpSpaceSender -= ClosePopup;
		cGuildStruggleManager.Instance.ev_Move2SpaceStageSender -= ClosePopup;
		base.ClosePopup();
	}

	public override void OnDestroy( )
	{
		cGuildStruggleManager.Instance.ev_GiveUpSpaceSender -= ClosePopup;
		cGuildStruggleManager.Instance.ev_Move2SpaceStageSender -= ClosePopup;

		base.OnDestroy();
	}

	public void SetData( DataFormGuildCastleSpaceInfo castle_space_info_data )
	{
		mCastleSpaceInfoData = castle_space_info_data;		
		BuildUI();
	}

	void BuildUI()
	{
		// The gain labels are set before the castle lookup, so they are filled even when the
		// castle row is missing.
		OksaePointGet.text = DataString.Get("UI_TEXT_GAIN_PER_MINUTE", "<>NUM<>", mCastleSpaceInfoData.token_bonus);

		bool is_hottime = cGuildStruggleManager.Instance.IsHotTime;
		if( is_hottime )
			OccupyPointGet.text = DataString.Get("UI_TEXT_GET_POINT_PER_MINUTE", "<>NUM<>", mCastleSpaceInfoData.hot_occupy_bonus);
		else
			OccupyPointGet.text = DataString.Get("UI_TEXT_GET_POINT_PER_MINUTE", "<>NUM<>", mCastleSpaceInfoData.occupy_bonus);
		
		// 이 길드 성 정보 
		DataFormGuildCastleInfo graft_castle_info = GameData.Instance.mGuildCastleInfo.Get( mCastleSpaceInfoData.castle_info_no );
		// With no castle row the name, mission text and occupant area keep whatever they held.
		if( graft_castle_info == null )
			return;

		// Castle name, space word and space number joined with spaces, e.g. space 3 gives
		// "<castle> <space word> 3".
		SpaceName.text = LocalDefine.GetConcatString( graft_castle_info.castle_name, " ", DataString.Get("UI_TEXT_GUILD_STRUGGLE_SPACE"), " ", mCastleSpaceInfoData.space_num );
		
		DataFormMission graft_mission_info = GameData.Instance.mMission.Get( mCastleSpaceInfoData.mission_info_no );
		if( graft_mission_info != null )
			SpacePenalty.text = graft_mission_info.mission_desc;

		tGuildStruggleSpaceSearch.tCastleSpaceData occupy_data = cGuildStruggleManager.Instance.SpaceSearch.GetCastleSpaceData(mCastleSpaceInfoData.space_num);
		if( occupy_data == null ) { // 공석일 때,
			// Unoccupied: the NPC block replaces the occupant block, and the button is hidden.
			OccupyInfoParent.SetActive(false);
			OccupyNPC.SetActive(true);
			SpaceOccupyButton.SetActive(false);
			
			List<cHeroInfo> hero_list = cGuildStruggleManager.Instance.GetTempHeroList( graft_castle_info.grade_type );
			// An empty hero list leaves the icon texture unchanged.
			if( hero_list.Count <= 0 )
				return; 

			OccupyLordIcon.mainTexture = Util.getFaceTex( hero_list[0].hero_info_no, 0 );
		} else {
			OccupyInfoParent.SetActive(true);
			OccupyNPC.SetActive(false);

			// A positive leader id shows that mercenary's face with its costume; otherwise the
			// first temporary hero for the castle grade is used, when one exists.
			if( occupy_data.leader_mercenary_info_no > 0 )
				OccupyLordIcon.mainTexture = Util.getFaceTex( occupy_data.leader_mercenary_info_no, occupy_data.leader_costume_info_no );
			else {  // 길드 이용권 할 경우 
				List<cHeroInfo> hero_list = cGuildStruggleManager.Instance.GetTempHeroList( graft_castle_info.grade_type );
				if( hero_list.Count > 0 )
					OccupyLordIcon.mainTexture = Util.getFaceTex( hero_list[0].hero_info_no, 0 );
			}

			OccupyLordLevel.text = LocalDefine.GetConcatString( "Lv.", occupy_data.user_level );
			OccupyLordNickName.text = occupy_data.nick_name;
			OccupyLordGuildName.text = occupy_data.guild_name;
			OccupyLordGuildIcon.mainTexture = Util.getGuildSymbolTex( occupy_data.guild_icon );

			// The button is visible only when the current user is the occupant.
			SpaceOccupyButton.SetActive( GlobalData.Instance.UserInfo.mUserNo == occupy_data.user_no );
			
			CurrStatusDrop.text = DataString.Get( "UI_TEXT_PENALTY_STATUS_DESC", "<>NUM<>", occupy_data.penalty_percent );
		}
	}
	
	/// <summary>
	/// Checks run in order, each showing a notice and stopping: the space is the user's own, the
	/// user already holds a space in this castle, or the user holds 2 or more spaces. If the castle
	/// row exists, the guild level must also lie in the inclusive range
	/// start_guild_level..end_guild_level; for a range of 5 to 10, levels 4 and 11 are refused.
	/// </summary>
	void OnOccupySpace()
	{
		tGuildStruggleSpaceSearch.tCastleSpaceData occupy_data = cGuildStruggleManager.Instance.SpaceSearch.GetCastleSpaceData(mCastleSpaceInfoData.space_num);
		if( occupy_data != null && occupy_data.user_no == GlobalData.Instance.UserInfo.mUserNo ) {
			Popup.Show( DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_TEXT_IMPOSSIBLE_GUILD_STRUGGLE_MY_SPACE_DONT_ATTACK") );
			return; 
		}
		
		bool is_occupy_castle = cGuildStruggleManager.Instance.MyInfo.IsOccupyCastleSpace( mCastleSpaceInfoData.castle_info_no );
		if( is_occupy_castle ) {
			Popup.Show( DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_TEXT_IMPOSSIBLE_GUILD_STRUGGLE_OCCUPY_BY_ALREADY_CASTLE") );
			return; 
		}

		int my_occupy_space_count = cGuildStruggleManager.Instance.MyInfo.occupy_space_count;		
		if( my_occupy_space_count >= 2 ) {
			Popup.Show( DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_TEXT_IMPOSSIBLE_GUILD_STRUGGLE_OCCUPY_BY_MAX_MY_SPACE_COUNT") );
			return; 
		}

		DataFormGuildCastleInfo graft_castle_info = GameData.Instance.mGuildCastleInfo.Get( mCastleSpaceInfoData.castle_info_no );
		if( graft_castle_info != null )
		{
			int my_guild_level = GlobalData.Instance.UserInfo.mGuildLevel;
			if( my_guild_level < graft_castle_info.start_guild_level || my_guild_level > graft_castle_info.end_guild_level ) {
				Popup.Show( DataString.Get("UI_TITLE_NOTICE"), 
				           DataString.Get("UI_TEXT_GUILD_STRUGGLE_CANT_START_BATTLE_BY_GUILD_LEVEL", "<>START_LEVEL<>", graft_castle_info.start_guild_level, "<>END_LEVEL<>", graft_castle_info.end_guild_level ) );
				return;
			}
		}
				
		// The lobby opens only if the query succeeds, and it receives this space's row.
		cGuildStruggleManager.Instance.FuncQuery.QueryGetGuildStruggleEnemyInfo(mCastleSpaceInfoData.castle_info_no, mCastleSpaceInfoData.space_num, (result) =>
		{	
			if( result == cGuildStruggleQuery.EResult.Success )
			{
				GameObject prefab = LocalDefine.GetPopupPrefab("Popup_GuildStruggleTeamLobby");
				GameObject matchobj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab );
				cUIGuildStruggleTeamLobby match_script = matchobj.GetComponent<cUIGuildStruggleTeamLobby>();
				match_script.SetData(mCastleSpaceInfoData);
			}
		} );

		// Closes right after the query is sent; the callback later reads mCastleSpaceInfoData from
		// this instance to open the lobby.
		ClosePopup( );
	}

	void OnSpaceManagement()
	{
		cGuildStruggleManager.Instance.FuncQuery.QueryGetGuildStruggleEnemyInfo(0, 0, (result) =>
		{
			if( result == cGuildStruggleQuery.EResult.Success )
			{
				if( cGuildStruggleManager.Instance.MyInfo.space_party_list.Count <= 0 )
				{
					Popup.Show(DataString.Get ("UI_TITLE_NOTICE"), DataString.Get ("POPUP_TEXT_IMPOSSIBLE_GUILD_STRUGGLE_EMPTY"));
					return;
				}
				
				// Unlike the field popup, the index comes from GetSpaceIndex for this exact castle
				// and space; -1 opens nothing.
				int curr_guild_occupy_castle_list_idx = cGuildStruggleManager.Instance.MyInfo.GetSpaceIndex( mCastleSpaceInfoData.castle_info_no, mCastleSpaceInfoData.space_num );
				if( curr_guild_occupy_castle_list_idx == -1 )
					return;
				
				GameObject prefab = LocalDefine.GetPopupPrefab("Popup_GuildStruggle_City_Manager");
				
				GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab );
				cUIGuildStruggleSpaceManagement script = obj.GetComponent<cUIGuildStruggleSpaceManagement>();
				
				script.SetData(curr_guild_occupy_castle_list_idx);
			}
		} );
	}
	
	private void OnClickedReward()
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Guild_Struggle_Reward");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab );
		cGuildRankingRewardPopup script = obj.GetComponent<cGuildRankingRewardPopup>();
		
		// The reward rows for this space's reward_info_no are sorted before they are handed to the
		// reward popup.
		List<DataFormRewardItemInfo> listReward = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo( mCastleSpaceInfoData.reward_info_no );
		cUIGuildRewardItemInfo.SortingRewardList( listReward );
		
		script.SetRewardListData( DataString.Get("UI_TEXT_STRUGGLE_REWARD_TITLE"), listReward, false );
	}
}
