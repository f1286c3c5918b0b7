/*
 * Fills a castle detail popup from one castle's table row and the guild-struggle manager's cached
 * search and rank data. SetData stores the row and rebuilds every section at once: name, level
 * range, icon, space count and grade marker, then the occupying guild, the leading candidate, the
 * buff and the first reward icon. The candidate section and the player's rank wait on
 * TryRefreshCurrentRankList, which may ask the server for fresh ranks first, so they can fill in
 * after the rest. The handlers open reward, rank and space-field popups built from the same stored
 * row.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;

public class cUIGuildStruggleCityInfo : PopupBase
{
	public UILabel CityName;
	public UILabel HoldingTime;
	public UILabel LevelLimit;
	public UISprite CityIcon;
	public GameObject[] CityGradeText;
	public GameObject obj_MoveToCity;

	[Space(3)]
	// 점령 길드 정보
	public GameObject RepresentGuildNone;
	public cUIGuildStruggleCityInfoListItem RepresentGuildSingle;
	public UIDraggablePanel2 RepresentGuildMulti;
	public GameObject RepresentGuildColdTime;

	[Space(3)]
	// 성 정보
	public UILabel SpaceCount;

	[Space(3)]
	// 성 버프 정보
	public UISprite BuffIcon;
	public UILabel BuffPercent;
	public UILabel BuffName;

	// 점령 후보 길드 정보
	public UILabel CurrFirstGuildName;
	public UITexture CurrFirstGuildIcon;
	public UILabel MyGuildRank;

	public UISprite FirstRewardIcon;

	// Non ugui
	private DataFormGuildCastleInfo mGuildCastleData;

	/// <summary>
	/// Looked up again on each read from the manager's rank cache by this castle's number, so it
	/// reflects whatever the latest rank data holds and can be null before any arrives.
	/// </summary>
	private tGuildStruggleRank.tCastleRankData t_castle_rank
	{
		get { return cGuildStruggleManager.Instance.Rank.GetCastleRankData(mGuildCastleData.castle_info_no); }
	}

	public void SetData(DataFormGuildCastleInfo guild_castle_data)
	{
		mGuildCastleData = guild_castle_data;

		BuildUI();
	}

	public void ShowMove2CityButton(bool show)
	{
		obj_MoveToCity.SetActive(show);
	}

	private void BuildUI()
	{
		CityName.text = mGuildCastleData.castle_name;
		LevelLimit.text = "(" + DataString.Get("UI_TEXT_GUILD_STRUGGLE_GUILD_LEVEL_LIMIT",
				"<>START_LEVEL<>", mGuildCastleData.start_guild_level,
				"<>END_LEVEL<>", mGuildCastleData.end_guild_level) + ")";
		CityIcon.spriteName = mGuildCastleData.castle_icon;
		// Formatted with thousands separators, e.g. 12500 shows as 12,500.
		SpaceCount.text = mGuildCastleData.space_num.ToString("#,##0");

		// Only the marker at index grade_type - 1 is turned on, so grade 1 lights index 0 and
		// grade 3 lights index 2; a grade of 0 or above the array length leaves every marker off.
		for (int i = 0; i < CityGradeText.Length; ++i)
		{
			CityGradeText[i].SetActive(i == (mGuildCastleData.grade_type - 1));
		}

		BuildOccupyingGuild();
		BuildOccupyCandidateGuild();
		BuildCityBuff();

		BuildFirstRewardIcon();
	}

	private void BuildFirstRewardIcon()
	{
		// Only the group's first reward entry and its first reward item are used; an empty list, a
		// non-item reward type or an unknown item returns early and leaves the sprite as it was.
		List<DataFormRankingRewardInfo> ranking_reward_list = GameData.Instance.mRankingRewardInfo.ToListWithGroupNo(mGuildCastleData.ranking_reward_group_no);
		if (ranking_reward_list.Count <= 0)
			return;

		List<DataFormRewardItemInfo> reward_item_list = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(ranking_reward_list[0].reward_info_no);
		if (reward_item_list.Count <= 0)
			return;

		int item_type = reward_item_list[0].item_type_no;
		if (item_type != Types.REWARD_TYPE_ITEM)
			return;

		DataFormItem item_data = GameData.Instance.mItems.Get(reward_item_list[0].item_info_no);
		if (item_data == null)
			return;

		if (FirstRewardIcon != null)
			FirstRewardIcon.spriteName = item_data.icon;
	}

	private void BuildOccupyingGuild()
	{
		// During cold time only the cold-time panel shows; the guild panels and holding time are
		// hidden and no occupying data is read.
		if (cGuildStruggleManager.Instance.IsColdTime)
		{
			RepresentGuildColdTime.SetActive(true);

			RepresentGuildNone.SetActive(false);
			RepresentGuildSingle.gameObject.SetActive(false);
			RepresentGuildMulti.gameObject.SetActive(false);
			HoldingTime.gameObject.SetActive(false);
			return;
		}
		RepresentGuildColdTime.SetActive(false);

		var occupying = cGuildStruggleManager.Instance.Search.GetOccypyingCastleData(mGuildCastleData.castle_info_no);

		if (occupying == null || occupying.Count == 0)
		{
			RepresentGuildNone.SetActive(true);
			RepresentGuildSingle.gameObject.SetActive(false);
			RepresentGuildMulti.gameObject.SetActive(false);
			HoldingTime.gameObject.SetActive(false);
		}
		else
		{
			// Holding time appears only for event castles and counts down from the first entry's
			// end_event_dt, e.g. an end 3600 seconds after now passes 3600 to GetRemainTime; once
			// the end has passed the label is hidden again.
			HoldingTime.gameObject.SetActive(mGuildCastleData.castle_type == (int)DataGuildCastleInfo.ECastleType.Event);
			if (mGuildCastleData.castle_type == (int)DataGuildCastleInfo.ECastleType.Event)
			{
				HoldingTime.text = Util.GetRemainTime(occupying[0].end_event_dt - cTime.Now_Unix);
				if (occupying[0].end_event_dt < cTime.Now_Unix)
				{
					HoldingTime.gameObject.SetActive(false);

				}
			}
			// The first entry decides the case: a guild number of 0 or less shows the no-holder
			// panel even though data came back.
			if (occupying[0].guild_no <= 0)
			{
				RepresentGuildNone.SetActive(true);
				RepresentGuildSingle.gameObject.SetActive(false);
				RepresentGuildMulti.gameObject.SetActive(false);
			}
			else
			{
				RepresentGuildNone.SetActive(false);
				// One holder fills the single row; more than one fills the scrolling list, whose
				// callback binds each row index to the same index in the occupying list.
				if (occupying.Count == 1)
				{
					RepresentGuildSingle.gameObject.SetActive(true);
					RepresentGuildSingle.Set(occupying[0]);
					RepresentGuildMulti.gameObject.SetActive(false);
				}
				else
				{
					RepresentGuildMulti.gameObject.SetActive(true);
					RepresentGuildMulti.Init(occupying.Count, delegate (UIListItem item, int index)
					{
						var info = item.Target.GetComponent<cUIGuildStruggleCityInfoListItem>();
						info.Set(occupying[index]);
					});
				}
			}
		}
	}

	private void BuildMyGuildRank()
	{
		// The rank is the zero-based position of the player's guild in this castle's ranked guilds,
		// so index 0 is shown as rank 1; -1 means the guild is absent or no rank data came.
		int my_rank = t_castle_rank == null ? -1 : t_castle_rank.today_guild_list.FindIndex(a => a.guild_no == GlobalData.Instance.UserInfo.mGuildNo);

		if (my_rank > -1)
		{
			MyGuildRank.text = DataString.Get("UI_TEXT_RANK", "<>RANK<>", my_rank + 1);
		}
		else
		{
			MyGuildRank.text = DataString.Get("UI_TEXT_RANK_NOTHING");
		}
	}

	private void BuildCityBuff()
	{
		var item = GameData.Instance.mItems.Get(mGuildCastleData.buff_item_info_no);
		if (item == null)
			return;

		// hp의 값은 %임으로 환산.
		int buff_value = Mathf.Max(0, item.hp - 100);
		BuffIcon.spriteName = item.icon;
		BuffPercent.text = "+" + buff_value + "%";
		BuffName.text = item.name;
	}

	private void BuildOccupyCandidateGuild()
	{
		// The section is filled inside the refresh callback, after any rank query returns; the
		// occupying list is read there rather than earlier, and BuildMyGuildRank runs last so it
		// reads t_castle_rank after the refresh.
		TryRefreshCurrentRankList(() =>
		{
			var occupying = cGuildStruggleManager.Instance.Search.GetOccypyingCastleData(mGuildCastleData.castle_info_no);
			if(cGuildStruggleManager.Instance.IsColdTime)
			{
				// 쿨타임 계산 시 무조건 후보없음
				CurrFirstGuildIcon.gameObject.SetActive(false);
				CurrFirstGuildName.text = DataString.Get("UI_TEXT_GUILD_STRUGGLE_NO_CANDIDATE");
			}
			else if (occupying != null && occupying.Count > 0)
			{
				// A rank_first_guild_no above 0 marks a leading candidate whose name and symbol
				// are shown; otherwise the no-candidate text appears with the icon hidden, as in
				// the other two branches.
				if (occupying[0].rank_first_guild_no > 0)
				{
					CurrFirstGuildName.text = occupying[0].rank_first_guild_name;
					CurrFirstGuildIcon.gameObject.SetActive(true);
					CurrFirstGuildIcon.mainTexture = Util.getGuildSymbolTex(occupying[0].rank_first_guild_icon);
				}
				else
				{
					CurrFirstGuildIcon.gameObject.SetActive(false);
					CurrFirstGuildName.text = DataString.Get("UI_TEXT_GUILD_STRUGGLE_NO_CANDIDATE");
				}
			}
			else
			{
				CurrFirstGuildIcon.gameObject.SetActive(false);
				CurrFirstGuildName.text = DataString.Get("UI_TEXT_GUILD_STRUGGLE_NO_CANDIDATE");
			}
			BuildMyGuildRank();
		});
	}

	private void OnGotoSpaceStage()
	{
		// Outside a play date a notice is shown and no query is sent.
		if(!cGuildStruggleManager.Instance.IsPossiblePlayDate)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_STRUGGLE_DONT_PLAY_DAY1"));
			return;
		}
		// This popup closes right after the query is sent, without waiting; only on Success does
		// the callback create the space-field popup, with no parent, passing the stored castle row
		// and the occupying list read at that moment.
		cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleSpaceSearch(mGuildCastleData.castle_info_no
			, delegate (cGuildStruggleQuery.EResult result)
			{
				if (cGuildStruggleQuery.EResult.Success == result)
				{
					var popup_prefab = LocalDefine.GetPopupPrefab("Popup_GuildStruggleSpaceField");
					var popup_obj = NGUITools.AddChild(null, popup_prefab);
					var popup = popup_obj.GetComponent<cUIGuildStruggleSpaceField>();
					popup.SetData(mGuildCastleData);
					popup.SetOccupiedGuildData(cGuildStruggleManager.Instance.Search.GetOccypyingCastleData(mGuildCastleData.castle_info_no));
				}
			});

		ClosePopup();
	}

	private void OnRankReward()
	{
		// The title carries the castle name, and the whole reward group list goes to the ranking
		// reward popup.
		string title_desc = DataString.Get("UI_TEXT_GUILD_STRUGGLE_RANKING_REWARD_INFO_TITLE", "<>CITY<>", mGuildCastleData.castle_name);
		List<DataFormRankingRewardInfo> ranking_reward_list = GameData.Instance.mRankingRewardInfo.ToListWithGroupNo(mGuildCastleData.ranking_reward_group_no);

		var popup_prefab = LocalDefine.GetPopupPrefab("Popup_Guild_Struggle_Ranking_Reward");
		var popup_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);
		var popup = popup_obj.GetComponent<cUIGuildStruggleRankingReward>();
		popup.SetData(title_desc, ranking_reward_list);
	}



	private void On1stRankReward()
	{
		List<DataFormRankingRewardInfo> ranking_reward_list = GameData.Instance.mRankingRewardInfo.ToListWithGroupNo(mGuildCastleData.ranking_reward_group_no);
		// Takes the first entry whose range starts at rank 1, then the first of its reward items
		// whose item has a jangumai_info_no above 0, and shows that item's target list; if either
		// search finds nothing, no popup opens.
		DataFormRankingRewardInfo first_ranking_reward = null;

		for (int i = 0; i < ranking_reward_list.Count; ++i)
		{
			if (ranking_reward_list[i].target_start_ranking == 1)
			{
				first_ranking_reward = ranking_reward_list[i];
				break;
			}
		}

		if(first_ranking_reward == null)
			return;

		List<DataFormRewardItemInfo> reward_item_list = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(first_ranking_reward.reward_info_no);

		for (int i = 0; i < reward_item_list.Count; ++i)
		{
			var item_data = GameData.Instance.mItems.Get(reward_item_list[i].item_info_no);
			if (item_data != null && item_data.jangumai_info_no > 0)
			{
				List<DataFormJanggumaiTargetInfo> gacha_list = GameData.Instance.mJanggumaiTargetInfo.GetWithJanggumaiInfoNo(item_data.jangumai_info_no);
				ShowDetailPopup(item_data.name, gacha_list);
				return;
			}
		}

	}

	private void OnShowRank()
	{
		TryRefreshCurrentRankList(() =>
		{
			var popup_prefab = LocalDefine.GetPopupPrefab("Popup_Guild_Struggle_Ranking");
			var popup_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);
			var popup = popup_obj.GetComponent<cUIGuildStruggleRanking>();
			popup.SetData(mGuildCastleData);
		});


	}

	void TryRefreshCurrentRankList(Action OnRefresh)
	{
		// A server query runs when this castle has no cached rank data or it is flagged for
		// refresh; its callback calls OnRefresh whatever the result, so a failed query still
		// renders from the existing cache. Otherwise OnRefresh runs at once.
		if (t_castle_rank == null || t_castle_rank.is_must_refresh_data)
		{
			cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleRank(mGuildCastleData.castle_info_no
				, delegate (cGuildStruggleQuery.EResult result)
				{
					OnRefresh();
				});
		}
		else
		{
			OnRefresh();
		}
	}

	void ShowDetailPopup(string titleName, List<DataFormJanggumaiTargetInfo> gachaList)
	{
		List<DataFormRewardItemInfo> rewardList = new List<DataFormRewardItemInfo>();
		for(int i=0; i<gachaList.Count; i++)
		{
			DataFormItem item = GameData.Instance.mItems.Get(gachaList[i].target_no);
			DataFormRewardItemInfo rewardInfo = new DataFormRewardItemInfo();
			// The item number comes from the item table when the target is found there, otherwise
			// the raw target_no is kept; type and count are copied from the target.
			rewardInfo.item_info_no = item != null ? item.itemInfoNo : gachaList[i].target_no;
			rewardInfo.item_type_no = gachaList[i].janggumai_target_type;
			rewardInfo.item_cnt = gachaList[i].amount;
			rewardList.Add(rewardInfo);
		}

		var popup_prefab = LocalDefine.GetPopupPrefab("Popup_Guild_Struggle_Reward");
		var popup_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);
		cGuildRankingRewardPopup popup = popup_obj.GetComponent<cGuildRankingRewardPopup>();
		popup.SetRewardListData(titleName, rewardList, false);
		popup.SetDesc(DataString.Get("UI_TEXT_DESC_STRUGGLE_OCCUPY_REWARD"));
	}

}
