/*
 * Runs the event PVP lobby scene: on start it switches the global core type to EventPVP, loads the
 * current season's saved party into the hero management controller, builds the lobby info panel
 * and shows the join cost. Button handlers check the party and season, then send requests through
 * Protocol: each sets Protocol.OnFinish and locks the screen before queueing a request whose
 * result handler passes the reply into cEventPVPManager and reports 1 or 0 to next_step_callback.
 * The enemy list and ranking popups open only after their data has been fetched, and onResume puts
 * back the earlier core type and reloads the party.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class cEventPVPLobby: SceneManager
{
	public cUIHeroManagementController HeroManagementController;
	public cUIEventPVPLobbyInfo EventPVPLobbyInfo;
	public GameObject mTopInfoObject;
	public UISprite JoinCostIcon;
	public UILabel JoinCost;

	/// <summary>
	/// Core type in effect before Start switched it to EventPVP; onResume writes it back.
	/// </summary>
	ECoreType mOriginalCoreType;

    public override void Start()
    {
        base.Start();

		// Top bar for HONOR and AP; makeTopAdd may return null, so the scale is reset only when an
		// object was made.
		GameObject add_obj = Util.makeTopAdd(mTopInfoObject, MoneyCostType.HONOR, true, true, MoneyCostType.AP);

		if (add_obj != null)
			add_obj.transform.localScale = Vector3.one;

		// Saved before being overwritten so onResume can restore it.
		mOriginalCoreType = GlobalData.Instance.CoreType;
		GlobalData.Instance.CoreType = ECoreType.EventPVP;

		ManagementSetData();
		BuildLobbyUI();
		SetJoinCost();
    }

    public override void Update()
    {
        base.Update();
    }

	void BuildLobbyUI()
	{
		EventPVPLobbyInfo.BuildUI();
	}

	/// <summary>
	/// Turns the current season's party from cEventPVPManager into a single EventPVP group for the
	/// hero management controller, offering every hero from GetAllHeros as usable.
	/// </summary>
	void ManagementSetData()
	{
		tEventPVPParty party = cEventPVPManager.Instance.EventPVPParty;
		Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> GroupDatas = new Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]>();
		List<tEventPVPParty.tEventPartyData> datas = party.GetEventParty(cEventPVPManager.Instance.CurrEventPVPSeq);
		// Five slots, -1 meaning empty; slot_no indexes this array directly, so a slot_no outside
		// 0 to 4 throws. For example a row with slot_no 2 and mercenary_no 57 gives { -1, -1, 57,
		// -1, -1 }.
		int[] party_info = new int[] { -1, -1, -1, -1, -1 };
		int leader_hero_info_no = -1;

		if (datas != null)
		{
			for (int i = 0; i < datas.Count; ++i)
			{
				party_info[datas[i].slot_no] = datas[i].mercenary_no;

				// If several rows are marked leader the last one wins; with none the leader stays
				// -1.
				if (datas[i].is_leader == 1) leader_hero_info_no = datas[i].mercenary_no;
			}
		}

		cUIHeroManagementController.tHeroManagementGroupData EventPVPParty = new cUIHeroManagementController.tHeroManagementGroupData(cUIHeroManagementController.tHeroManagementGroupData.EType.EventPVP, cEventPVPManager.Instance.CurrEventPVPSeq, party_info, leader_hero_info_no, 2);

		GroupDatas.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.EventPVP, new cUIHeroManagementController.tHeroManagementGroupData[] { EventPVPParty });

		List<cHeroInfo> usable_heroes = GlobalData.Instance.UserInfo.GetAllHeros();

		// The dictionary holds only the EventPVP key, with its one group selected at index 0.
		HeroManagementController.SetData(cUIHeroManagementController.tHeroManagementGroupData.EType.EventPVP, 0, GroupDatas, usable_heroes);
	}

	void doBack()
	{
		SceneChanger.LoadLevel("Lobby");
	}

	void ResultEventPVPPartyList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int Status = res.Status;

		switch (Status)
		{
		case 200:
		{
			JsonData json = res.ResultJson;
			cEventPVPManager.Instance.BuildPVPParty(json);

			JsonData list = LocalDefine.getSimpleHeroListWithJsonData(res.ResultJson);

			if (list == null || !list.IsArray)
			{
				next_step_callback(1);
				return;
			}

			cHeroInfo heroinfo = null;
			for (int i = 0, icount = list.Count; i < icount; ++i)
			{
				heroinfo = LocalDefine.AddDetailHero(list[i], true);
                if (heroinfo == null) continue;
				GlobalData.Instance.UserInfo.AddEventHero(heroinfo);
			}

			next_step_callback(1);
		}
			break;

		default:
		{
			if (res.is_global_error == true)
			{
				next_step_callback(0);
			}
			else
			{
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate ()
				{
					next_step_callback(0);
				};
			}
		}
			break;
		}
	}

	/// <summary>
	/// Opens team setup unless the player has already joined this season. When the party differs,
	/// the controller's results are saved locally and the manager is flagged with
	/// SetChangeParty(true); a successful set-party or join request clears that flag again.
	/// </summary>
	void OnTeamBatchButton()
	{
		if (cEventPVPManager.Instance.IsParticipate(cEventPVPManager.Instance.CurrEventPVPSeq))
		{
			Popup.Show(DataString.Get("UI_TEXT_ALREADY_EVENT_PVP_PARTY_SET"));
		}
		else
		{
			Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementResultData> result_datas = HeroManagementController.IsChangeGroup();

			if (IsChangeEventPVPParty())
			{
				// Copies the dictionary values into an array, in enumeration order, for
				// SavePartyLocal.
				cUIHeroManagementController.tHeroManagementResultData[] tResultDatas = new cUIHeroManagementController.tHeroManagementResultData[result_datas.Count];

				int index = 0;

				foreach (KeyValuePair<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementResultData> kvp in result_datas)
				{
					tResultDatas[index++] = kvp.Value;
				}
				HeroManagementController.SavePartyLocal(tResultDatas);
				cEventPVPManager.Instance.SetChangeParty(true);
			}

			cUIHeroManagement.MakeHeroManagementByEventPVP();
		}
	}

	/// <summary>
	/// Flattens the current season's party into rows of { event_pvp_seq, slot_no, is_leader,
	/// mercenary_no } for the set-party and join requests; both callers check IsContainParty for
	/// the season first.
	/// </summary>
	int[][] ConvertPartyArray()
	{
		List<tEventPVPParty.tEventPartyData> party = cEventPVPManager.Instance.EventPVPParty.GetEventParty(cEventPVPManager.Instance.CurrEventPVPSeq);
		List<int[]> ret = new List<int[]>();

		for (int i = 0; i < party.Count; ++i)
		{
			int[] partyData = new int[] { party[i].event_pvp_seq, party[i].slot_no, party[i].is_leader, party[i].mercenary_no };
			ret.Add(partyData);
		}

		return ret.ToArray();
	}

    /// <summary>
    /// Checks run in order: a party must exist, then IsExceptDate(season_no, true) must return
    /// false. A player not yet participating has the party sent with EventPVPSetParty first and the
    /// enemy list is fetched only if that succeeds; a participating player goes straight to the
    /// enemy list.
    /// </summary>
    void OnEventPVPReady()
    {
		int season_no = cEventPVPManager.Instance.CurrEventPVPSeq;

		if (!cEventPVPManager.Instance.EventPVPParty.IsContainParty(season_no))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_NEED_TEAM"));
			return;
		}

		if (cEventPVPManager.Instance.IsExceptDate(season_no, true))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_CONDITION_LIMIT_DATE"));
			return;
		}

		if (!cEventPVPManager.Instance.IsParticipate(cEventPVPManager.Instance.CurrEventPVPSeq))
		{
			int[][] party_param = ConvertPartyArray();

			ScreenLock.Instance.LockNetwork();
			// OnFinish is set before the request is queued; it unlocks the screen and, on success,
			// clears the changed flag and moves on to the enemy list.
			Protocol.OnFinish = delegate (bool is_success)
			{
				ScreenLock.Instance.UnLock();

				if (is_success)
				{
					cEventPVPManager.Instance.SetChangeParty(false);
					GetEventPVPEnemyList();
				}
			};

			Protocol.EventPVPSetParty(season_no, party_param, new tNetworkReceiver(this, ResultEventPVPSetParty, cNetworkManager.ERetryType.ForceRetry));
		}
		else
		{
			GetEventPVPEnemyList();
		}
    }

	/// <summary>
	/// Status 200 reports success with 1. Any other status reports 0: at once for a global error,
	/// otherwise only after the player closes the error popup. The other result handlers follow the
	/// same pattern.
	/// </summary>
	void ResultEventPVPSetParty(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		ScreenLock.Instance.UnLock();

		int Status = res.Status;

		switch (Status)
		{
			case 200:
				{
					next_step_callback(1);
				}
				break;

			default:
				{
					if (res.is_global_error == true)
					{
						next_step_callback(0);
					}
					else
					{
						Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate ()
						{
							next_step_callback(0);
						};
					}
				}
				break;
		}
	}

	/// <summary>
	/// Reports a change when MakePartyList returns a non-empty array for the EventPVP group; only
	/// that one key is checked, so the list holds a single entry.
	/// </summary>
	bool IsChangeEventPVPParty()
	{
		Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementResultData> result_datas = HeroManagementController.IsChangeGroup();

		List<cUIHeroManagementController.tHeroManagementGroupData.EType> keys = new List<cUIHeroManagementController.tHeroManagementGroupData.EType>();
		keys.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.EventPVP);

		List<int[][][]> partys = new List<int[][][]>();

		for (int i = 0; i < keys.Count; ++i)
		{
			partys.Add(HeroManagementController.MakePartyList(result_datas, keys[i]));
		}

		bool is_change = false;
		for (int i = 0; i < partys.Count; ++i)
		{
			if (partys[i].Length != 0)
			{
				is_change = true;
				break;
			}
		}

		return is_change;
	}

	/// <summary>
	/// Unlike the team button, joining always saves the controller's results locally before
	/// ConvertPartyArray reads the season's party. Join and GetInfo are queued under one OnFinish;
	/// on success the season is marked as joined and the lobby panel is rebuilt.
	/// </summary>
	void OnEventPVPJoin()
	{
		int season_no = cEventPVPManager.Instance.CurrEventPVPSeq;

		if (!cEventPVPManager.Instance.EventPVPParty.IsContainParty(season_no))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_NEED_TEAM"));
			return;
		}

		Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementResultData> result_datas = HeroManagementController.IsChangeGroup();
		cUIHeroManagementController.tHeroManagementResultData[] tResultDatas = new cUIHeroManagementController.tHeroManagementResultData[result_datas.Count];

		int index = 0;

		foreach (KeyValuePair<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementResultData> kvp in result_datas)
		{
			tResultDatas[index++] = kvp.Value;
		}
		HeroManagementController.SavePartyLocal(tResultDatas);

		int[][] party_param = ConvertPartyArray();

		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate (bool is_success)
		{
			ScreenLock.Instance.UnLock();

			if (is_success)
			{
				cEventPVPManager.Instance.SetChangeParty(false);

				cEventPVPManager.Instance.SetParticipate(cEventPVPManager.Instance.CurrEventPVPSeq, true);
				BuildLobbyUI();
			}
		};

		Protocol.EventPVPJoin(season_no, party_param, new tNetworkReceiver(this, ResultEventPVPJoin, cNetworkManager.ERetryType.ForceRetry));
		Protocol.EventPVPGetInfo(season_no, new tNetworkReceiver(this, ResultEventPVPDetailInfo, cNetworkManager.ERetryType.ForceRetry));
	}

	void ResultEventPVPJoin(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		ScreenLock.Instance.UnLock();

		int Status = res.Status;

		switch (Status)
		{
			case 200:
				{
					JsonData json = res.ResultJson;
					// Gold and star totals are replaced by the server's current values only when
					// the matching use_ amount is above zero, and an item is added with its
					// current count only when item_no is above zero; for example use_gold 0 leaves
					// mGold untouched.
					int use_gold = Util.ParseInt(json["use_gold"]);
					int use_star = Util.ParseInt(json["use_star"]);
					int item_no = Util.ParseInt(json["item_no"]);
					int item_info_no = Util.ParseInt(json["item_info_no"]);
					int current_item_cnt = Util.ParseInt(json["current_item_cnt"]);

					if (use_gold > 0) GlobalData.Instance.UserInfo.mGold = Util.ParseInt(json["current_gold"]);
					if (use_star > 0) GlobalData.Instance.UserInfo.mStar = Util.ParseInt(json["current_star"]);
					if (item_no > 0) GlobalData.Instance.UserInfo.AddItem(item_no, item_info_no, current_item_cnt);

					next_step_callback(1);
				}
				break;

			default:
				{
					if (res.is_global_error == true)
					{
						next_step_callback(0);
					}
					else
					{
						Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate ()
						{
							next_step_callback(0);
						};
					}
				}
				break;
		}
	}

	/// <summary>
	/// Hands the season's detail reply to BuildPVPDetail, with the same success and error handling
	/// as the other handlers.
	/// </summary>
	void ResultEventPVPDetailInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int Status = res.Status;

		switch (Status)
		{
			case 200:
				{
					JsonData json = res.ResultJson;
					cEventPVPManager.Instance.BuildPVPDetail(json);

					next_step_callback(1);
				}
				break;

			default:
				{
					if (res.is_global_error == true)
					{
						next_step_callback(0);
					}
					else
					{
						Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate ()
						{
							next_step_callback(0);
						};
					}
				}
				break;
		}
	}

	/// <summary>
	/// Locks the screen, requests the current season's enemies through EventPVPEnemyListWithReplay,
	/// and opens the enemy list popup only if the request succeeds.
	/// </summary>
	void GetEventPVPEnemyList()
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate (bool is_success)
		{
			ScreenLock.Instance.UnLock();

			if (is_success)
			{
				ShowEventPVPEnemyList();
			}
		};

		Protocol.EventPVPEnemyListWithReplay(cEventPVPManager.Instance.CurrEventPVPSeq, new tNetworkReceiver(this, ResultEventPVPGetEnemyList, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// BuildPVPEnemyList fills the manager before the success path opens the popup.
	/// </summary>
	void ResultEventPVPGetEnemyList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int Status = res.Status;

		switch (Status)
		{
			case 200:
				{
					cEventPVPManager.Instance.BuildPVPEnemyList(res.ResultJson);

					next_step_callback(1);
				}
				break;

			default:
				{
					if (res.is_global_error == true)
					{
						next_step_callback(0);
					}
					else
					{
						Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate ()
						{
							next_step_callback(0);
						};
					}
				}
				break;
		}
	}

	/// <summary>
	/// Instantiates the popup prefab under the popup event handler's object and calls its
	/// parameterless SetData.
	/// </summary>
	void ShowEventPVPEnemyList()
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_EventPVPGetEnemyList");
		GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

		cUIEventPVPGetEnemyList GetEnemyList = popupObj.GetComponent<cUIEventPVPGetEnemyList>();
		GetEnemyList.SetData();
	}

	/// <summary>
	/// Rankings are fetched only when none are cached or the cached set has is_refresh set;
	/// otherwise the popup opens at once from what the manager already holds.
	/// </summary>
	void doShowRankInfo()
	{
		if (cEventPVPManager.Instance.EventPVPRank == null || cEventPVPManager.Instance.EventPVPRank.is_refresh)
		{
			ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = delegate (bool is_success)
			{
				ScreenLock.Instance.UnLock();

				if (is_success)
				{
					GameObject prefab = LocalDefine.GetPopupPrefab("Popup_EventPVPRankInfo");
					GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

					cUIEventPVPRankInfo info = popupObj.GetComponent<cUIEventPVPRankInfo>();
					info.SetData();
				}
			};

			Protocol.EventPVPGetRank(cEventPVPManager.Instance.CurrEventPVPSeq, new tNetworkReceiver(this, ResultEventPVPGetRank, cNetworkManager.ERetryType.ForceRetry));
		}
		else
		{
			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_EventPVPRankInfo");
			GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

			cUIEventPVPRankInfo info = popupObj.GetComponent<cUIEventPVPRankInfo>();
			info.SetData();
		}
	}

	/// <summary>
	/// Passes a successful reply to BuildPVPRank before the rank popup is opened by the OnFinish in
	/// doShowRankInfo.
	/// </summary>
	void ResultEventPVPGetRank(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int Status = res.Status;

		switch (Status)
		{
			case 200:
				{
					cEventPVPManager.Instance.BuildPVPRank(res.ResultJson);

					next_step_callback(1);
				}
				break;

			default:
				{
					if (res.is_global_error == true)
					{
						next_step_callback(0);
					}
					else
					{
						Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate ()
						{
							next_step_callback(0);
						};
					}
				}
				break;
		}
	}

	/// <summary>
	/// The core type goes back to the value saved in Start, then the party is reloaded from the
	/// manager and the controller's UI rebuilt.
	/// </summary>
	public override void onResume()
	{
		base.onResume();

		GlobalData.Instance.CoreType = mOriginalCoreType;

		ManagementSetData();
		HeroManagementController.BuildUI();
	}

	/// <summary>
	/// Picks the icon from join_cost_type: 1 and 2 use fixed sprites, 3 uses the icon of the item
	/// join_cost_item_info_no, and any other value hides both widgets. The amount uses a thousands
	/// separator, so 12500 shows as 12,500. With no current season (-1), no season data or an
	/// unknown item, the method returns and leaves the widgets as they were.
	/// </summary>
	void SetJoinCost()
	{
		cEventPVPManager manager = cEventPVPManager.Instance;

		if (manager.CurrEventPVPSeq == -1)
		{
			return;
		}

		tEventPVPData lobbyData = manager.EventPVPList.GetEventPVPData(manager.CurrEventPVPSeq);

		if (lobbyData == null)
		{
			return;
		}

		tEventPVPData eventPVPdata = lobbyData;

		switch (eventPVPdata.join_cost_type)
		{
		case 1:
			JoinCostIcon.spriteName = "Icon_03";
			JoinCost.text = eventPVPdata.join_cost.ToString("#,##0");
			break;
		case 2:
			JoinCostIcon.spriteName = "Icon_04";
			JoinCost.text = eventPVPdata.join_cost.ToString("#,##0");
			break;
		case 3:
			DataFormItem itemdata = GameData.Instance.mItems.Get(eventPVPdata.join_cost_item_info_no);
			if (itemdata == null)
			{
				return;
			}
			JoinCostIcon.spriteName = itemdata.icon;
			JoinCost.text = eventPVPdata.join_cost.ToString("#,##0");
			break;
		default:
			JoinCostIcon.gameObject.SetActive(false);
			JoinCost.gameObject.SetActive(false);
			break;
		}
	}
}
