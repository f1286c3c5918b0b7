/*
 * Shows guild-struggle battle history in a popup with defence and attack tabs, for either the
 * player's guild or the player alone. SetData fixes the mode, fills both scroll views from the
 * matching cached history, then opens the defence tab. Each tab handler asks the server for
 * history when the cache marks it as queryable, rebuilds that tab's list on success and switches
 * which view is visible.
 */
using UnityEngine;

public class cUIGuildStruggleHistory : PopupBase
{
	public enum ESetType { Guild = 0, Me }

	public UIDraggablePanel2 DefenceScrollView;
	public UIDraggablePanel2 OffenceScrollView;

	/// <summary>
	/// Set once in SetData and read by both tab handlers to pick the cache, the query user type and
	/// the list to rebuild.
	/// </summary>
	private ESetType mSetType;
	
	public void SetData(ESetType set_type)
	{
		mSetType = set_type;

		switch (mSetType)
		{
			case ESetType.Guild:
				BuildUIByGuild();
				break;
			case ESetType.Me:
				BuildUIByMe();
				break;
		}

		// The defence tab opens first, so a query may replace the defence list just built from
		// cache.
		OnTabDefence();
	}

	private void BuildUIByGuild()
	{
		MakeGuildDefenceScrollView();
		MakeGuildOffenceScrollView();
	}

	private void BuildUIByMe()
	{
		MakeMyDefenceScrollView();
		MakeMyOffenceScrollView();
	}

	private void MakeMyDefenceScrollView()
	{
		var history_list = cGuildStruggleManager.Instance.MyHistory.GetHistoryList(tGuildStruggleHistory.EHistoryType.MyDefence);
		// The row callback indexes into the list captured here, so rows bind to the history as it
		// stood when Init ran; setting ScrollRatio to 0 afterwards returns the view to its start.
		DefenceScrollView.Init(history_list.Count, delegate (UIListItem item, int index)
		{
			var history_item = item.Target.GetComponent<cUIGuildStruggleHistoryListItem>();
			history_item.SetData(history_list[index]);
		});

		DefenceScrollView.ScrollRatio = 0;
	}

	private void MakeMyOffenceScrollView()
	{
		var history_list = cGuildStruggleManager.Instance.MyHistory.GetHistoryList(tGuildStruggleHistory.EHistoryType.MyAttack);
		OffenceScrollView.Init(history_list.Count, delegate (UIListItem item, int index)
		{
			var history_item = item.Target.GetComponent<cUIGuildStruggleHistoryListItem>();
			history_item.SetData(history_list[index]);
		});

		OffenceScrollView.ScrollRatio = 0;
	}

	private void MakeGuildDefenceScrollView()
	{
		// Same pattern as the personal lists, but reading the guild history cache.
		var history_list = cGuildStruggleManager.Instance.GuildHistory.GetHistoryList(tGuildStruggleHistory.EHistoryType.GuildDefence);
		DefenceScrollView.Init(history_list.Count, delegate (UIListItem item, int index)
		{
			var history_item = item.Target.GetComponent<cUIGuildStruggleHistoryListItem>();
			history_item.SetData(history_list[index]);
		});

		DefenceScrollView.ScrollRatio = 0;
	}

	private void MakeGuildOffenceScrollView()
	{
		var history_list = cGuildStruggleManager.Instance.GuildHistory.GetHistoryList(tGuildStruggleHistory.EHistoryType.GuildAttack);
		OffenceScrollView.Init(history_list.Count, delegate (UIListItem item, int index)
		{
			var history_item = item.Target.GetComponent<cUIGuildStruggleHistoryListItem>();
			history_item.SetData(history_list[index]);
		});

		OffenceScrollView.ScrollRatio = 0;
	}

	private void OnTabDefence()
	{
		int guild_no = GlobalData.Instance.UserInfo.mGuildNo;
		// The server expects 0 for guild history and 1 for personal history, and the action 2 for
		// defence (1 for attack).
		int query_user_type = (mSetType == ESetType.Guild) ? 0 : 1;

		// Stays true only if the mode matches neither case; otherwise the cache's defence flag
		// decides whether to ask the server.
		bool query_possible = true;
		if (mSetType == ESetType.Guild)
		{
			query_possible = cGuildStruggleManager.Instance.GuildHistory.is_possible_defence_data;
		}
		else if (mSetType == ESetType.Me)
		{
			query_possible = cGuildStruggleManager.Instance.MyHistory.is_possible_defence_data;
		}
		
		if (query_possible)
		{
			// Views switch only on Success; any other result leaves visibility as it was. When no
			// query is needed, the list built earlier from cache is shown directly.
			cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleHistory(guild_no, 2, query_user_type
			, delegate (cGuildStruggleQuery.EResult result)
			{
				if (cGuildStruggleQuery.EResult.Success == result)
				{
					if (mSetType == ESetType.Guild)
					{
						MakeGuildDefenceScrollView();
					}
					else if (mSetType == ESetType.Me)
					{
						MakeMyDefenceScrollView();
					}

					DefenceScrollView.gameObject.SetActive(true);
					OffenceScrollView.gameObject.SetActive(false);
				}
			});
		}
		else
		{
			DefenceScrollView.gameObject.SetActive(true);
			OffenceScrollView.gameObject.SetActive(false);
		}

	}

	private void OnTabOffence()
	{
		int guild_no = GlobalData.Instance.UserInfo.mGuildNo;
		// Mirrors OnTabDefence, using action 1, the attack flag and the offence view.
		int query_user_type = (mSetType == ESetType.Guild) ? 0 : 1;

		bool query_possible = true;
		if (mSetType == ESetType.Guild)
		{
			query_possible = cGuildStruggleManager.Instance.GuildHistory.is_possible_attack_data;
		}
		else if (mSetType == ESetType.Me)
		{
			query_possible = cGuildStruggleManager.Instance.MyHistory.is_possible_attack_data;
		}

		if (query_possible)
		{
			cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleHistory(guild_no, 1, query_user_type
			, delegate (cGuildStruggleQuery.EResult result)
			{
				if (cGuildStruggleQuery.EResult.Success == result)
				{
					if (mSetType == ESetType.Guild)
					{
						MakeGuildOffenceScrollView();
					}
					else if (mSetType == ESetType.Me)
					{
						MakeMyOffenceScrollView();
					}

					DefenceScrollView.gameObject.SetActive(false);
					OffenceScrollView.gameObject.SetActive(true);
				}
			});
		}
		else
		{
			DefenceScrollView.gameObject.SetActive(false);
			OffenceScrollView.gameObject.SetActive(true);
		}

	}


}
