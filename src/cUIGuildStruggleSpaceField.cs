/*
 * Shows one guild castle's field as a popup. A 3D map prefab is loaded from the "fieldmap" asset
 * bundle under MapBase, and one UI space item or castle item is created for each circle marker in
 * that map. SetData must be called before Start, because Start calls Init, which reads the castle
 * form to load the map, build the markers and set the grade flag and city name. Each frame, Update
 * places every marker item over its 3D circle, refreshes the party slots, and rotates the shown
 * occupying guild when two or more are set. The popup closes itself when the manager raises its
 * move-to-space-stage event.
 */
using System.Collections.Generic;
using UnityEngine;


public class cUIGuildStruggleSpaceField : PopupRootType
{
	/// <summary>
	/// Seconds each occupying guild stays shown before UpdateOccupyingGuild moves to the next one;
	/// the alpha curve is sampled over this same span, from 0 to just past 3 s.
	/// </summary>
	private const float F_OCCUPYING_GUILD_REFRESH_TIMER = 3.0f;
	
	public GameObject TopAdd;
		
	public GameObject MapBase;
	public GameObject SpacePrefab;
	public GameObject CastlePrefab;
	public UIPanel SpacePanel;
	public Camera FieldUICamera;
	
	public UILabel lbl_CityName;
	
	[Space(3)]
	[Header("Occupied")]
	public UIGrid MyOccupyGrid;
	/// <summary>
	/// Slot widgets filled by index from the manager's space_party_list; slots past the list's
	/// count are set empty.
	/// </summary>
	public cUIGuildStruggleMap.cMyOccupySpace[] MyOccupySpace;
	public UILabel MyOccupyCount;
		
	[Space(3)]
	[Header("OccupiedGuild")]
	public GameObject[] FlagGrade;
	public UITexture tex_FlagDeco;
	public UILabel lbl_GuildName;
	
	[Header("Rolling")]
	[Space(3)]
	public UIWidget widget_GuildInfo;
	public AnimationCurve curv_RollingAlpha;
	
	public GameObject GuildStruggleHotTime;
	
	/// <summary>
	/// Map instance owned by this popup; LoadFieldMap destroys any previous instance before loading
	/// a new one.
	/// </summary>
	private GameObject mFieldMap;
	private cStruggleFieldScrollMap3D mFieldScrollMap3D;
	private cFieldCircles mFieldCircles;
	private cFieldCircles mCastleCircles;
	private DataFormGuildCastleInfo mGuildCastleForm;
	
	/// <summary>
	/// Parallel to mFieldCircles.mCircles: entry i is kept over circle i, so its order must match
	/// the creation order in SetCircleUI.
	/// </summary>
	List<cUI3DMapStruggleSpaceItem> mSpaceItemList = new List<cUI3DMapStruggleSpaceItem>();
	List<cUI3DMapStruggleCastleItem> mCastleItemList = new List<cUI3DMapStruggleCastleItem>();
	/// <summary>
	/// Set by SetOccupiedGuildData; when this is null or holds fewer than two entries, the shown
	/// guild never rotates.
	/// </summary>
	private List<tGuildStruggleSearch.tCastleDataBase> mCastleOccupiedData = null;
	
	private float f_OccupyingGuildRollingTimer = 0.0f;
	private int n_CurrentOccupyingGuildIdx = 0;

	public override void Start( )
	{
		base.Start( );
		Util.makeTopAdd( TopAdd, MoneyCostType.OKSAE_POINT, true, true, MoneyCostType.STRUGGLE_BATTLE_AP );
		Init( );

		// ClosePopup and OnDestroy both remove this handler, so the manager keeps no reference to
		// the popup whichever way it ends.
		cGuildStruggleManager.Instance.ev_Move2SpaceStageSender += ClosePopup;
	}

	public override void ClosePopup( )
	{
		cGuildStruggleManager.Instance.ev_Move2SpaceStageSender -= ClosePopup;
		base.ClosePopup( );
	}

	public override void OnDestroy( )
	{
		cGuildStruggleManager.Instance.ev_Move2SpaceStageSender -= ClosePopup;

		base.OnDestroy();
	}

	public override void Update( )
	{
		base.Update();
		// Positions are updated first so marker items follow the map camera in the same frame it
		// scrolls.
		UpdateSpaceItemPosition( );
		UpdateOksaePoint( );
		UpdateOccupyingGuild();
	}

	/// <summary>
	/// Runs every frame so the slots follow changes to space_party_list; unlike BuildUI it does not
	/// reposition the grid.
	/// </summary>
	private void UpdateOksaePoint( )
	{
		List<tGuildStruggleMyInfo.tSpacePartyData> my_party = cGuildStruggleManager.Instance.MyInfo.space_party_list;
		for( int i=0 ; i<MyOccupySpace.Length ; ++i )
		{
			if( i < my_party.Count )
				MyOccupySpace[i].SetData( my_party[i] );
			else
				MyOccupySpace[i].SetEmpty( );
		}
	}

	protected override void onResume()
	{
		// Both guards return before base.onResume, so the base resume logic is skipped when the
		// object is gone or no map was loaded.
		if (gameObject == null)
		{
			return;
		}

		if (mFieldCircles == null)
		{
			return;
		}

		base.onResume();

		// Puts the castle's space rows back into the existing items instead of recreating them;
		// the loop stops at the smaller of the circle count and the row count, the same bound
		// SetCircleUI used when it created the items.
		List<DataFormGuildCastleSpaceInfo> list = GameData.Instance.mGuildCastleSpaceInfo.ToListByCastleInfoNo( mGuildCastleForm.castle_info_no );

		for (int i=0 ; i<mFieldCircles.mCircles.Length ; ++i)
		{
			if( i >= list.Count )
				break;

			cUI3DMapStruggleSpaceItem item = mSpaceItemList[i];
			if( item != null ) {
				item.SetData( list[i] );
			}
		}

		BuildUI();
	}

	/// <summary>
	/// Projects each circle from the map camera to screen space, then back out through
	/// FieldUICamera. Unity carries the screen z, the distance from the map camera, over as the
	/// distance from the UI camera. Null items or circles are skipped one entry at a time.
	/// </summary>
	private void UpdateSpaceItemPosition()
	{
		for (int i=0 ; i<mSpaceItemList.Count ; ++i)
		{
			if( mSpaceItemList[i] == null ||
				mFieldCircles.mCircles[i] == null )
					continue;

			Vector3 screen_pos = mFieldScrollMap3D.mMapCamera.WorldToScreenPoint( mFieldCircles.mCircles[i].transform.position );
			Vector3 world_pos = FieldUICamera.ScreenToWorldPoint( screen_pos );
			
			mSpaceItemList[i].gameObject.transform.position = world_pos;
		}

		for (int i=0 ; i<mCastleItemList.Count ; ++i)
		{
			if( mCastleItemList[i] == null ||
				mCastleCircles.mCircles[i] == null )
					continue;

			Vector3 screen_pos = mFieldScrollMap3D.mMapCamera.WorldToScreenPoint( mCastleCircles.mCircles[i].transform.position );
			Vector3 world_pos = FieldUICamera.ScreenToWorldPoint( screen_pos );
			
			mCastleItemList[i].gameObject.transform.position = world_pos;
		}
	}
	
	private void UpdateOccupyingGuild()
	{
		// With 0 or 1 entries there is nothing to rotate, so the timer and alpha stay as they are.
		if( mCastleOccupiedData == null || mCastleOccupiedData.Count < 2 )
			return;
		
		f_OccupyingGuildRollingTimer += Time.deltaTime;
		widget_GuildInfo.alpha = curv_RollingAlpha.Evaluate( f_OccupyingGuildRollingTimer );
		// Example with 3 entries: the index goes 0, 1, 2, 0, changing each time the timer passes 3
		// s, and the timer restarts at 0 so the alpha curve plays again for the new guild.
		if( f_OccupyingGuildRollingTimer > F_OCCUPYING_GUILD_REFRESH_TIMER )
		{
			f_OccupyingGuildRollingTimer = 0.0f;
			n_CurrentOccupyingGuildIdx ++;
			if( n_CurrentOccupyingGuildIdx >= mCastleOccupiedData.Count ) {
				n_CurrentOccupyingGuildIdx = 0;
			}
			BuildOccupyingGuild();
		}
	}
	
	/// <summary>
	/// Only stores the form; nothing is rebuilt here, so it must be called before Start runs Init.
	/// </summary>
	public void SetData( DataFormGuildCastleInfo guild_castle_form )
	{
		mGuildCastleForm = guild_castle_form;
	}

	public void SetOccupiedGuildData( List<tGuildStruggleSearch.tCastleDataBase> datas )
	{
		mCastleOccupiedData = datas;
	}

	public void Init()
	{		
		// The map must load first: SetCircleUI reads mFieldCircles and mCastleCircles, which
		// LoadFieldMap assigns.
		LoadFieldMap();		
		SetCircleUI();
		BuildUI();
		
		// 도시 등급 표시
		for (int i=0 ; i<FlagGrade.Length ; ++i)
		{
			// grade_type is 1-based: grade 3 activates only FlagGrade[2], and a grade outside
			// 1..FlagGrade.Length leaves every flag off.
			FlagGrade[i].SetActive( i == mGuildCastleForm.grade_type-1 );
		}
		
		lbl_CityName.text = mGuildCastleForm.castle_name;
	}
	
	void LoadFieldMap()
	{
		if (mGuildCastleForm == null)
			return;
		
		string fieldMapPrefabName = mGuildCastleForm.field_map_prefab_name;
		
		if ( mFieldMap != null)
		{
			Destroy(mFieldMap);
			mFieldMap = null;
		}

		AssetBundleOperation op = AssetBundleManager.Instance.GetAssetBundleOperation( "fieldmap" );
		// The prefab is looked up by the castle's field_map_prefab_name; if the load returns null,
		// no map is created and the map-derived fields are not reassigned.
		GameObject fieldMapResource = op.LoadAssetBundle<GameObject>( fieldMapPrefabName, ".prefab", true );
		
		if (fieldMapResource != null)
		{
			mFieldMap = (GameObject)Instantiate(fieldMapResource);
			mFieldMap.SetActive(true);
			Util.offShadows( mFieldMap );
			mFieldMap.transform.parent = MapBase.transform;
		}
		
		if (mFieldMap != null)
		{		
			mFieldScrollMap3D = mFieldMap.GetComponent<cStruggleFieldScrollMap3D>();
			// The circle sets come from the map's scroll component; the marker items below are
			// matched to them by index.
			mFieldCircles = mFieldScrollMap3D.mCircles;
			mCastleCircles = mFieldScrollMap3D.Castles;
		}
	}
	
	/// <summary>
	/// Clears both item lists, then creates one space item per field circle and one castle item per
	/// castle circle. Both loops stop at the castle's space row count.
	/// </summary>
	void SetCircleUI()
	{
		mSpaceItemList.Clear();
		mCastleItemList.Clear();
		
		List<DataFormGuildCastleSpaceInfo> list = GameData.Instance.mGuildCastleSpaceInfo.ToListByCastleInfoNo( mGuildCastleForm.castle_info_no );

		for (int i=0 ; i<mFieldCircles.mCircles.Length ; ++i)
		{
			if( i >= list.Count )
				break;

			GameObject obj = Instantiate(SpacePrefab) as GameObject;
			cUI3DMapStruggleSpaceItem item = obj.GetComponent<cUI3DMapStruggleSpaceItem>();
			cField2DCircles circle = mFieldCircles.mCircles[i].GetComponent<cField2DCircles>();
			if( circle != null ) {
				// Only wired when the circle carries cField2DCircles, so the item can switch that
				// circle's number label.
				item.NumberActiveCallback = circle.SetActiveNumberLabel;
			}
			
			item.SetData(list[i]);
			// A press or drag that starts on an item is forwarded to the scroll map, so the map
			// still scrolls under the items.
			item.PressCallback = OnPress;
			item.DragCallback = OnDrag;
			
			// Items are parented to SpacePanel with unit scale and moved to the panel's layer so
			// the panel draws them.
			item.gameObject.transform.parent = SpacePanel.transform;
			item.gameObject.transform.localScale = Vector3.one;
			NGUITools.SetLayer(item.gameObject, SpacePanel.gameObject.layer);
		
			mSpaceItemList.Add( item );
		}
		
		for (int i=0 ; i<mCastleCircles.mCircles.Length ; ++i)
		{
			if( i >= list.Count )
				break;

			GameObject obj = Instantiate(CastlePrefab) as GameObject;
			cUI3DMapStruggleCastleItem item = obj.GetComponent<cUI3DMapStruggleCastleItem>();
			
			// Each castle item gets the whole castle form, not a space row.
			item.SetData( mGuildCastleForm );
			
			item.gameObject.transform.parent = SpacePanel.transform;
			item.gameObject.transform.localScale = Vector3.one;
			NGUITools.SetLayer(item.gameObject, SpacePanel.gameObject.layer);
	
			mCastleItemList.Add( item );
		}
	}

	void BuildUI()
	{
		// Slots beyond the party count are emptied, then the grid repositions around the filled
		// ones.
		List<tGuildStruggleMyInfo.tSpacePartyData> my_party = cGuildStruggleManager.Instance.MyInfo.space_party_list;
		for( int i=0 ; i<MyOccupySpace.Length ; ++i )
		{
			if( i < my_party.Count )
				MyOccupySpace[i].SetData( my_party[i] );
			else
				MyOccupySpace[i].SetEmpty( );
		}

		MyOccupyGrid.Reposition();

		tGuildStruggleSearch search = cGuildStruggleManager.Instance.Search;
		// Without search data the count label, occupying guild and hot-time marker are left
		// unchanged.
		if( search == null )
			return;
		
		int curr_guild_occupy_castle_list_count = search.my_occupy_castle_list.Count;
		// Joins the occupied count with a fixed limit of 2, e.g. 1 gives "1 / 2"; the same limit
		// of 2 blocks new occupation in cUIGuildStruggleSpaceInfo.OnOccupySpace.
		MyOccupyCount.text = LocalDefine.GetConcatString( curr_guild_occupy_castle_list_count, " / ", 2 );
		BuildOccupyingGuild();

		bool is_hottime = cGuildStruggleManager.Instance.IsHotTime;
		GuildStruggleHotTime.SetActive( is_hottime );
	}
	
	/// <summary>
	/// Shows the entry at the current rotation index. An entry with an empty guild name gets the
	/// no-guild text but still shows its icon; a null or empty list hides the flag.
	/// </summary>
	private void BuildOccupyingGuild()
	{
		if( mCastleOccupiedData != null && mCastleOccupiedData.Count > 0  )
		{
			tGuildStruggleSearch.tCastleDataBase castle_occupied_data = mCastleOccupiedData[ n_CurrentOccupyingGuildIdx ];
			lbl_GuildName.text = castle_occupied_data.guild_name;
			if( string.IsNullOrEmpty( castle_occupied_data.guild_name ) )
				lbl_GuildName.text = DataString.Get ("UI_TEXT_GUILD_STRUGGLE_OCCUPY_CITY_GUILD_NONE");
			tex_FlagDeco.gameObject.SetActive( true );
			tex_FlagDeco.mainTexture = Util.getGuildSymbolTex( castle_occupied_data.guild_icon );
		} else {
			tex_FlagDeco.gameObject.SetActive( false );
			lbl_GuildName.text = DataString.Get ("UI_TEXT_GUILD_STRUGGLE_OCCUPY_CITY_GUILD_NONE");
		}
	}

	/// <summary>
	/// Forwards the press to the scroll map; it does nothing until a map has loaded.
	/// </summary>
	void OnPress(bool pressed)
	{
		if ( mFieldScrollMap3D == null )
			return;
		
		mFieldScrollMap3D.myOnPress (pressed);
	}
	
	void OnDrag (Vector2 delta)
	{
		if ( mFieldScrollMap3D == null )
			return;
		
		mFieldScrollMap3D.myOnDrag (delta);
	}

	void OnSpaceManagement()
	{
		// Asks for enemy info with 0, 0 and opens the manager only on success with at least one
		// party.
		cGuildStruggleManager.Instance.FuncQuery.QueryGetGuildStruggleEnemyInfo(0, 0, (result) =>
		{	
			if( result == cGuildStruggleQuery.EResult.Success )
			{
				if( cGuildStruggleManager.Instance.MyInfo.space_party_list.Count <= 0 )
				{
					Popup.Show(DataString.Get ("UI_TITLE_NOTICE"), DataString.Get ("POPUP_TEXT_IMPOSSIBLE_GUILD_STRUGGLE_EMPTY"));
					return;
				}
				
				GameObject prefab = LocalDefine.GetPopupPrefab("Popup_GuildStruggle_City_Manager");
				
				GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab );
				cUIGuildStruggleSpaceManagement script = obj.GetComponent<cUIGuildStruggleSpaceManagement>();
				// Opens the manager at this castle's position in my_occupy_castle_list; when the
				// castle is not found, index 0 is used.
				int curr_guild_occupy_castle_list_idx = cGuildStruggleManager.Instance.Search.my_occupy_castle_list.FindIndex( ( tGuildStruggleSearch.tMyOccupyCastleData a ) => { return a.castle_info_no == mGuildCastleForm.castle_info_no; } );

				if( curr_guild_occupy_castle_list_idx < 0 )
					curr_guild_occupy_castle_list_idx = 0;
				
				script.SetData(curr_guild_occupy_castle_list_idx);
			}
		} );
	}

	private void OnHistory()
	{
		int guild_no = GlobalData.Instance.UserInfo.mGuildNo;
		// A negative guild number means there is no history to show, so nothing opens.
		if( guild_no < 0 )
			return;

		bool is_possible_defence = cGuildStruggleManager.Instance.MyHistory.is_possible_defence_data;
		// When defence data is possible, the history popup opens only after a successful query;
		// otherwise it opens at once with no query.
		if( is_possible_defence ) {
			cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleHistory(guild_no, 2, 1, (result) =>
			{	
				if( result == cGuildStruggleQuery.EResult.Success )
				{
					GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Guild_Struggle_History");
					GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab );
					cUIGuildStruggleHistory script = obj.GetComponent<cUIGuildStruggleHistory>();
					script.SetData(cUIGuildStruggleHistory.ESetType.Me);
				}
			} );
		} else {
			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Guild_Struggle_History");
			GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab );
			cUIGuildStruggleHistory script = obj.GetComponent<cUIGuildStruggleHistory>();
			script.SetData(cUIGuildStruggleHistory.ESetType.Me);
		}
	}

	/// <summary>
	/// Opens the manager at a fixed index 0 (OnClickedCity2 uses 1), without the query or party
	/// check done in OnSpaceManagement.
	/// </summary>
	void OnClickedCity1()
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_GuildStruggle_City_Manager");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab );
		cUIGuildStruggleSpaceManagement script = obj.GetComponent<cUIGuildStruggleSpaceManagement>();
		
		script.SetData(0);
	}

	void OnClickedCity2()
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_GuildStruggle_City_Manager");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab );
		cUIGuildStruggleSpaceManagement script = obj.GetComponent<cUIGuildStruggleSpaceManagement>();
		
		script.SetData(1);
	}

	
}
