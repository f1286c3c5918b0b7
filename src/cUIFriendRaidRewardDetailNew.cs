/*
 * Shows a boss's ranking rewards in three boss-level tiers, each with its own toggle, label,
 * highlight object and scroll list. SetData looks up the boss battle info, which the other methods
 * read. It then labels the tiers, builds all three reward lists, and selects the tier that matches
 * the given boss level. Each tier's list merges the reward items of its ranking reward group into
 * one entry per item with a count range. Gold and star entries, taken directly from the ranking
 * rows, follow those merged entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUIFriendRaidRewardDetailNew : PopupBase
{
	/// <summary>
	/// Number of tiers; the tier arrays below and the three boss level thresholds are indexed 0 to
	/// 2.
	/// </summary>
	public const int MAX_REWARD_GROUP_COUNT = 3;
	public UILabel Title;
	public UIToggle[] BossLevelCheck;
	public UILabel[] BossLevel;
	public GameObject[] Select;
	public UIDraggablePanel2[] RewardScrollView;

	private DataFormBossBattleInfo mBossBattleInfo;
	
	
	public void SetTitle(string title)
	{
		Title.text = title;
	}
	public void SetData(int boss_info_no, int boss_level)
	{
		// Every later step reads this field, so it must be set before BuildUI and MakeScrollView.
		mBossBattleInfo = GameData.Instance.mBossBattleInfo.GetWithBossInfoNo(boss_info_no);

		BuildUI();
		MakeScrollView();

		SetBossLevelButtonCheck(boss_level);
		SelectScrollObject(boss_level);
	}

	private void BuildUI()
	{
		// Each tier runs from its threshold to one below the next. Thresholds 1, 10 and 20 give
		// 1~9, 10~19, and 20 followed by the UI_TEXT_UP string.
		BossLevel[0].text = DataString.Get ("UI_TEXT_BOSS_LEVEL") + " " + mBossBattleInfo.ranking_reward_boss_level[0] + "~" + (mBossBattleInfo.ranking_reward_boss_level[1] - 1);
		BossLevel[1].text = DataString.Get ("UI_TEXT_BOSS_LEVEL") + " " + mBossBattleInfo.ranking_reward_boss_level[1] + "~" + (mBossBattleInfo.ranking_reward_boss_level[2] - 1);
		BossLevel[2].text = DataString.Get ("UI_TEXT_BOSS_LEVEL") + " " + mBossBattleInfo.ranking_reward_boss_level[2] + DataString.Get ("UI_TEXT_UP");
	}

	private void MakeScrollView ()
	{
		// Each tier uses the ranking reward group with the same index.
		var ranking_reward_list1 = GameData.Instance.mRankingRewardInfo.ToListWithGroupNo(mBossBattleInfo.ranking_reward_group_no[0]);
		var ranking_reward_list2 = GameData.Instance.mRankingRewardInfo.ToListWithGroupNo(mBossBattleInfo.ranking_reward_group_no[1]);
		var ranking_reward_list3 = GameData.Instance.mRankingRewardInfo.ToListWithGroupNo(mBossBattleInfo.ranking_reward_group_no[2]);

		var reward_list1 = GetAddRangeRewardItemInfo(ranking_reward_list1);
		var reward_list2 = GetAddRangeRewardItemInfo(ranking_reward_list2);
		var reward_list3 = GetAddRangeRewardItemInfo(ranking_reward_list3);

		// make reward list
		var raid_reward_list1 = GetMakeRaidRewardList(reward_list1);
		var raid_reward_list2 = GetMakeRaidRewardList(reward_list2);
		var raid_reward_list3 = GetMakeRaidRewardList(reward_list3);

		// Gold and star entries go after the merged item entries and are not merged with them.
		raid_reward_list1.AddRange(GetMakeRaidRewardGoldAndStarList(ranking_reward_list1));
		raid_reward_list2.AddRange(GetMakeRaidRewardGoldAndStarList(ranking_reward_list2));
		raid_reward_list3.AddRange(GetMakeRaidRewardGoldAndStarList(ranking_reward_list3));



		// rank1 reward
		RewardScrollView[0].Init (raid_reward_list1.Count, delegate(UIListItem item, int index) {
			var comp = item.Target.GetComponent<cUIFriendRaidRewardDetailItemNew> ();
			comp.SetData (raid_reward_list1[index]);
		});
		
		// rank2 reward
		RewardScrollView[1].Init (raid_reward_list2.Count, delegate(UIListItem item, int index) {
			var comp = item.Target.GetComponent<cUIFriendRaidRewardDetailItemNew> ();
			comp.SetData (raid_reward_list2[index]);
		});
		
		// rank3 reward
		RewardScrollView[2].Init (raid_reward_list3.Count, delegate(UIListItem item, int index) {
			var comp = item.Target.GetComponent<cUIFriendRaidRewardDetailItemNew> ();
			comp.SetData (raid_reward_list3[index]);
		});
	}

	private List<DataFormRewardItemInfo> GetAddRangeRewardItemInfo(List<DataFormRankingRewardInfo> ranking_reward_list)
	{
		var list = new List<DataFormRewardItemInfo> ();

		// Concatenates the reward items of every ranking row in order. Duplicates across rows are
		// kept here and merged in GetMakeRaidRewardList.
		for (int i = 0; i < ranking_reward_list.Count; ++i) {
			var item_list = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo (ranking_reward_list[i].reward_info_no);
			list.AddRange(item_list);
		}

		return list;
	}

	private List<MetaData.tRaidRewardData> GetMakeRaidRewardList(List<DataFormRewardItemInfo> reward_list)
	{
		List<MetaData.tRaidRewardData> list = new List<MetaData.tRaidRewardData>();
		for(int i = 0; i < reward_list.Count; ++i)
		{
			bool is_new = true;
			for(int j = 0; j < list.Count; ++j)
			{
				// Items match on both item_type_no and item_info_no, and a match widens that
				// entry's range instead of adding a row. For an entry covering 5..5, a later count
				// of 2 lowers min_count to 2 and a later 9 raises max_count to 9.
				if(reward_list[i].item_type_no == list[j].item_type_no &&
				   reward_list[i].item_info_no == list[j].item_info_no)
				{
					is_new = false;
					if(reward_list[i].item_cnt < list[j].min_count) {
						list[j].UpdateMinCount(reward_list[i].item_cnt);
					}
					else if(reward_list[i].item_cnt > list[j].max_count) {
						list[j].UpdateMaxCount(reward_list[i].item_cnt);
					}
				}
			}
			
			// The first occurrence of an item builds its entry, so list order follows first
			// appearance.
			if(is_new) {
				var raid_reward_data = new MetaData.tRaidRewardData();
				raid_reward_data.Build(reward_list[i]);
				list.Add(raid_reward_data);
			}
		}
		
		return list;
	}

	private List<MetaData.tRaidRewardData> GetMakeRaidRewardGoldAndStarList(List<DataFormRankingRewardInfo> ranking_reward_list)
	{
		List<MetaData.tRaidRewardData> list = new List<MetaData.tRaidRewardData>();

		for (int i = 0; i < ranking_reward_list.Count; ++i) {
			var item = GameData.Instance.mItems.Get(ranking_reward_list[i].item_info_no);
			// Rows whose item is not found, or whose item type is neither GOLD nor STAR, add
			// nothing.
			if(item != null)
			{
				switch(item.GetItemType())
				{
				case cItemInfo.EItemType.GOLD:
				case cItemInfo.EItemType.STAR:
					var raid_reward_data = new MetaData.tRaidRewardData();
					raid_reward_data.BuildByItemInfoNo(ranking_reward_list[i].item_info_no, ranking_reward_list[i].item_cnt);
					list.Add(raid_reward_data);
					break;
				}
			}
		}

		return list;
	}
	
	private void SetBossLevelButtonCheck(int boss_level) 
	{
		// Picks the last tier whose threshold the level reaches; below every threshold it stays 0.
		// With thresholds 1, 10 and 20, level 15 selects tier 1 and level 25 selects tier 2.
		var select_id = 0;
		for(int i = 0; i < MAX_REWARD_GROUP_COUNT; ++i) {
			if(boss_level >= mBossBattleInfo.ranking_reward_boss_level[i]) {
				select_id = i;
			}
		}
		// Only this toggle's startsActive is set; the other toggles are left as they are.
		BossLevelCheck[select_id].startsActive = true;
	}
	
	/// <summary>
	/// Tab handlers pass the tier's own threshold, so only that tier becomes selected.
	/// </summary>
	private void OnBossLevel1()
	{
		if(mBossBattleInfo == null || mBossBattleInfo.ranking_reward_boss_level.Length < 1) return;
		SelectScrollObject(mBossBattleInfo.ranking_reward_boss_level[0]);
	}
	
	private void OnBossLevel2()
	{
		if(mBossBattleInfo == null || mBossBattleInfo.ranking_reward_boss_level.Length < 2) return;
		SelectScrollObject(mBossBattleInfo.ranking_reward_boss_level[1]);
	}
	
	private void OnBossLevel3()
	{
		if(mBossBattleInfo == null || mBossBattleInfo.ranking_reward_boss_level.Length < 3) return;
		SelectScrollObject(mBossBattleInfo.ranking_reward_boss_level[2]);
	}
	
	/// <summary>
	/// Marks only the highest tier whose threshold the level reaches, falling back to tier 0 like
	/// the tab check. One Select object is active at a time.
	/// </summary>
	private void SelectScrollObject(int boss_level) 
	{
		if(mBossBattleInfo == null) return;
		
		var select_id = 0;
		for(int i = 0; i < MAX_REWARD_GROUP_COUNT; ++i) {
			if(boss_level >= mBossBattleInfo.ranking_reward_boss_level[i]) {
				select_id = i;
			}
		}
		// Enables the chosen tier's Select object and disables the other two.
		for(int i = 0; i < MAX_REWARD_GROUP_COUNT; ++i) {
			Select[i].SetActive(i == select_id);
		}
	}
}
