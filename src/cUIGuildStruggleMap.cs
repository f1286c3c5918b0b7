/*
 * Fills a guild struggle map popup from cGuildStruggleManager data. It shows up to
 * MyOccupySpace.Length occupied-space slots, the occupied-castle count out of 2, one item per
 * main-type castle, and a hot-time marker. Start and onResume run BuildUI, and Update repeats the
 * slot pass every frame so the token counts follow the manager. The city and space-management
 * handlers send an enemy-info query and open the city manager popup, with a slot index, only after
 * success and enough space entries. ClosePopup closes in place only inside the GuildStruggleLobby
 * scene and otherwise loads that scene.
 */
using UnityEngine;

public class cUIGuildStruggleMap : PopupBase 
{
	public GameObject TopAdd;
	public UIGrid MyOccupyGrid;
	public cMyOccupySpace[] MyOccupySpace;
	public cUIGuildStruggleCityItem[] CityItem;
	public UILabel MyOccupyCount;
	public GameObject GuildStruggleHotTime;

	[System.Serializable]
	public class cMyOccupySpace
	{
		/// <summary>
		/// Upper bound for the shown token count; any value above it is displayed as the bound.
		/// </summary>
		private const int N_MAX_OKSAE_SAVE = 1000;
		
		public GameObject mParent;
		public UILabel mCastleName;
		public UILabel mOksaePoint;

		public void SetData(tGuildStruggleMyInfo.tSpacePartyData data)
		{
			var castle_data = GameData.Instance.mGuildCastleInfo.Get(data.castle_info_no);
			// An unknown castle_info_no returns before any change, so the slot keeps what it
			// showed before, including its visibility.
			if (castle_data == null) {
				return;
			}

			// mParent is optional, but both labels must be assigned because they are written
			// without a check.
			if (mParent != null) {
				mParent.SetActive(true);
			}

			mCastleName.text = castle_data.castle_name;
			// Clamp keeps the display in 0..1000: a curr_token_cnt of 1500 shows as 1,000 and -5
			// shows as 0, with group separators from the format.
			int n_oksae_point = Mathf.Clamp(data.curr_token_cnt, 0, N_MAX_OKSAE_SAVE);
			mOksaePoint.text = n_oksae_point.ToString("#,##0");
		}

		public void SetEmpty()
		{
			if (mParent != null) {
				mParent.SetActive(false);
			}

			mCastleName.text = string.Empty;
			mOksaePoint.text = string.Empty;
		}
	}

	public override void	Start()
	{
		base.Start();

		Util.makeTopAdd(TopAdd, MoneyCostType.OKSAE_POINT, true, true, MoneyCostType.STRUGGLE_BATTLE_AP);
	
		BuildUI();

		// 채팅 활성화
		cChatManager.Instance.chat.ActiveChat(true);
	}

	public override void Update()
	{
		base.Update();
	
		// Runs every frame, so slot labels follow MyInfo changes without a rebuild; unlike BuildUI
		// it does not call MyOccupyGrid.Reposition.
		UpdateOksaePoint();
	}

	private void UpdateOksaePoint()
	{
		var space_party_list = cGuildStruggleManager.Instance.MyInfo.space_party_list;
		// Slot i takes entry i. Slots past the list's end are cleared, and entries past the slot
		// count are not shown; with 3 slots and 2 entries, slots 0 and 1 are filled and slot 2 is
		// hidden.
		for (int i = 0; i < MyOccupySpace.Length; ++i) {
			if (i < space_party_list.Count) {
				MyOccupySpace[i].SetData(space_party_list[i]);
			}
			else {
				MyOccupySpace[i].SetEmpty();
			}
		}
	}

	private void BuildUI()
	{
		////////////////////////////////////////////////
		// 내 점령 현황
		var space_party_list = cGuildStruggleManager.Instance.MyInfo.space_party_list;
		for (int i = 0; i < MyOccupySpace.Length; ++i) {
			if (i < space_party_list.Count) {
				MyOccupySpace[i].SetData(space_party_list[i]);
			}
			else {
				MyOccupySpace[i].SetEmpty();
			}
		}
		// Reposition lays out the grid after slots have been shown or hidden.
		MyOccupyGrid.Reposition();

		////////////////////////////////////////////////
		// 전 서버 성채 현황

		var stasuts_data = cGuildStruggleManager.Instance.Search;
		// Without Search data, the count label, city items and hot-time marker keep their previous
		// state; the slot pass above has already run.
		if (stasuts_data == null) {
			return;
		}
		int occupy_count = stasuts_data.my_occupy_castle_list.Count;
		// The denominator is a fixed 2, so an occupy list of 1 castle gives "1 / 2".
		MyOccupyCount.text = LocalDefine.GetConcatString(occupy_count, " / ", 2);


		var castle_list = GameData.Instance.mGuildCastleInfo.ToListByCastleType(DataGuildCastleInfo.ECastleType.Main);
		// Castles map to CityItem by index. Castles beyond CityItem.Length are dropped, and items
		// beyond the castle count are left untouched.
		for (int i = 0; i < castle_list.Count; ++i) {
			if (i >= CityItem.Length) {
				break;
			}

			CityItem[i].SetData(castle_list[i]);
		}

		bool is_hot_time = cGuildStruggleManager.Instance.IsHotTime;
		GuildStruggleHotTime.SetActive(is_hot_time);
	}

	private void OnSpaceManagement()
	{
		// Outside a play date, a notice is shown and no query is sent.
		if (cGuildStruggleManager.Instance.IsPossiblePlayDate == false) {
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_STRUGGLE_DONT_PLAY_DAY1"));
			return;
		}

		// The popup opens only from the query callback after a Success result, so it reads
		// space_party_list after that query returns; any other result does nothing here.
		cGuildStruggleManager.Instance.FuncQuery.QueryGetGuildStruggleEnemyInfo(0, 0, result => {
			if (result == cGuildStruggleQuery.EResult.Success) {
				if (cGuildStruggleManager.Instance.MyInfo.space_party_list.Count <= 0) {
					Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_TEXT_IMPOSSIBLE_GUILD_STRUGGLE_EMPTY"));
					return;
				}
				var prefab = LocalDefine.GetPopupPrefab("Popup_GuildStruggle_City_Manager");
				var obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
				cUIGuildStruggleSpaceManagement ctrl = obj.GetComponent<cUIGuildStruggleSpaceManagement>();
				// Index 0 selects the first space entry, the same one OnClickedCity1 opens.
				ctrl.SetData(0);
			}
		});
	}

	private void OnHistory()
	{
		int my_guild_no = GlobalData.Instance.UserInfo.mGuildNo;
		// A negative guild number ends the handler with no popup.
		if (my_guild_no < 0) {
			return;
		}

		bool is_possible_defence_data = cGuildStruggleManager.Instance.MyHistory.is_possible_defence_data;
		// With defence data available, history is queried first and the popup opens only on
		// success; otherwise the popup opens at once with the data already held.
		if (is_possible_defence_data == true)
		{
			cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleHistory(my_guild_no, (int)cUIGuildStruggleHistory.ESetType.Me, 1, result =>
			{
				if (result == cGuildStruggleQuery.EResult.Success) 
				{
					var prefab = LocalDefine.GetPopupPrefab("Popup_Guild_Struggle_History");
					var obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
					cUIGuildStruggleHistory history_ctrl = obj.GetComponent<cUIGuildStruggleHistory>();
					history_ctrl.SetData(cUIGuildStruggleHistory.ESetType.Me);
				}
			});
		}
		else 
		{
			var prefab = LocalDefine.GetPopupPrefab("Popup_Guild_Struggle_History");
			var obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
			cUIGuildStruggleHistory history_ctrl = obj.GetComponent<cUIGuildStruggleHistory>();
			history_ctrl.SetData(cUIGuildStruggleHistory.ESetType.Me);
		}
	}

	private void OnEventCity()
	{
		Popup.Show(DataString.Get("UI_ALERT_MENU_LOCK_DEV"), Popup.Type.OK);
	}

	public override void ClosePopup ()
	{
		// Inside the lobby scene the popup closes normally; elsewhere, loading the lobby scene
		// takes the place of base.ClosePopup.
		if (SceneChanger.CurrentScene == "GuildStruggleLobby") {
			base.ClosePopup();
		}
		else {
			SceneChanger.LoadLevel("GuildStruggleLobby");
		}

		//항상 닫을 수 있으므로 씬 체크후 적절하게 호출해야한다.
	}

	protected override void onResume ()
	{
		base.onResume ();

		// Rebuilds from current manager data whenever the popup resumes, refreshing everything
		// BuildUI covers, not only the slots.
		BuildUI();
	}

	private void OnClickedCity1()
	{
		cGuildStruggleManager.Instance.FuncQuery.QueryGetGuildStruggleEnemyInfo(0, 0, result =>
		{
			if (result == cGuildStruggleQuery.EResult.Success)
			{
				if (cGuildStruggleManager.Instance.MyInfo.space_party_list.Count <= 0)
				{
					Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_TEXT_IMPOSSIBLE_GUILD_STRUGGLE_EMPTY"));
					return;
				}

				var prefab = LocalDefine.GetPopupPrefab("Popup_GuildStruggle_City_Manager");
				var obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
				cUIGuildStruggleSpaceManagement ctrl = obj.GetComponent<cUIGuildStruggleSpaceManagement>();
				ctrl.SetData(0);
			}
		});
	}

	private void OnClickedCity2()
	{
		cGuildStruggleManager.Instance.FuncQuery.QueryGetGuildStruggleEnemyInfo(0, 0, result =>
		{
			if (result == cGuildStruggleQuery.EResult.Success)
			{
				if (cGuildStruggleManager.Instance.MyInfo.space_party_list.Count <= 0)
				{
					Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_TEXT_IMPOSSIBLE_GUILD_STRUGGLE_EMPTY"));
					return;
				}

				// Slot 1 needs at least two space entries; with exactly one, a different notice is
				// shown and no popup opens.
				if (cGuildStruggleManager.Instance.MyInfo.space_party_list.Count <= 1)
				{
					Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_TEXT_IMPOSSIBLE_GUILD_STRUGGLE_BE_OCCUPIED_DONT_ENTER"));
					return;
				}

				var prefab = LocalDefine.GetPopupPrefab("Popup_GuildStruggle_City_Manager");
				var obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
				cUIGuildStruggleSpaceManagement ctrl = obj.GetComponent<cUIGuildStruggleSpaceManagement>();
				ctrl.SetData(1);
			}
		});
	}
}
