/*
 * Popup listing reward rows for a boss ranking, a score table or a siege table. Each data setter
 * uses the scroll view when there are more than three rows, filling rows on demand. Otherwise it
 * hides the scroll view, instantiates one prefab per row under the grid and lays them out with
 * Grid.Reposition. Ranking data can be passed in directly or looked up from a boss info number.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUIFriendRaidRewardInfo : PopupBase
{
	public UILabel Title;
	public UISprite BG;
	/// <summary>
	/// Filled only on the grid path, with each item created there; SetSize sizes the background
	/// from its count.
	/// </summary>
	public List<cUIFriendRaidRewardItem> RankItems = new List<cUIFriendRaidRewardItem>();
	public GameObject ItemPrefab;
	public UIGrid Grid;
	public UIButton CloseButton;
	public UIDraggablePanel2 ScrollView;
	public GameObject SizeReward;
	public GameObject ScrollViewReward;
	
	public override void Awake ()
	{
		base.Awake ();
	}
	
	public void SetTitle(string title)
	{
		Title.text = title;	
	}

	public void SetData(int boss_info_no, int boss_level)
	{
		var boss_info = GameData.Instance.mBossBattleInfo.GetWithBossInfoNo(boss_info_no);
		// Only the boss's first ranking reward group is listed; boss_level is not read here.
		var reward_form_list = GameData.Instance.mRankingRewardInfo.ToListWithGroupNo(boss_info.ranking_reward_group_no[0]);
		SetData(reward_form_list);
	}

	public void SetData(List<DataFormRankingRewardInfo> reward_form_list)
	{
		int cnt = reward_form_list.Count;

		// Four or more rows use the scroll view. Three or fewer are placed directly in the grid,
		// each named by its index.
		if (cnt > 3) {
			SizeReward.SetActive(false);
			ScrollViewReward.SetActive(true);
			
			ScrollView.Init(cnt, delegate(UIListItem item, int index) {
				var comp = item.Target.GetComponent<cUIFriendRaidRewardItem>();
				comp.SetData(reward_form_list[index]);
			});
		}
		else
		{
			SizeReward.SetActive(true);
			ScrollViewReward.SetActive(false);
			
			for(int i = 0; i < cnt; ++i)
			{
				var obj = NGUITools.AddChild(Grid.gameObject, ItemPrefab);
				obj.name = i.ToString();
				var comp = obj.GetComponent<cUIFriendRaidRewardItem>();
				comp.SetData(reward_form_list[i]);
				RankItems.Add(comp);
			}
			Grid.Reposition();
		}
	}

	public void SetDataForEventBoss(int boss_info_no, int boss_level)
	{
		var boss_info = GameData.Instance.mBossBattleInfo.GetWithBossInfoNoAndBossLevel(boss_info_no, boss_level);
		// If no boss info matches both number and level, the popup is left unchanged.
		if(boss_info == null) return;
		var reward_form_list = GameData.Instance.mRankingRewardInfo.ToListWithGroupNo(boss_info.ranking_reward_group_no[0]);
		SetData(reward_form_list);
	}

	public void SetDataForJanggumai(List<DataFormScoreRewardInfo> list)
	{
		int cnt = list.Count;

		if (cnt > 3) {
			SizeReward.SetActive(false);
			ScrollViewReward.SetActive(true);
			
			ScrollView.Init(cnt, delegate(UIListItem item, int index) {
				var comp = item.Target.GetComponent<cUIFriendRaidRewardItem>();
				comp.SetDataForJanggumai(list[index]);
			});
		}
		else
		{
			SizeReward.SetActive(true);
			ScrollViewReward.SetActive(false);
			
			for(int i = 0; i < cnt; ++i)
			{
				var obj = NGUITools.AddChild(Grid.gameObject, ItemPrefab);
				obj.name = i.ToString();
				var comp = obj.GetComponent<cUIFriendRaidRewardItem>();
				comp.SetDataForJanggumai(list[i]);
				RankItems.Add(comp);
			}

			Grid.Reposition();
		}
	}

	public void SetDataForSiegeInfo(List<DataFormSiegeRewardInfo> list)
	{
		int cnt = list.Count;
		
		if (cnt > 3) {
			SizeReward.SetActive(false);
			ScrollViewReward.SetActive(true);
			
			ScrollView.Init(cnt, delegate(UIListItem item, int index) {
				var comp = item.Target.GetComponent<cUIFriendRaidRewardItem>();
				comp.SetDataForSiegeInfo(list[index]);
			});
		}
		else
		{
			SizeReward.SetActive(true);
			ScrollViewReward.SetActive(false);
			
			for(int i = 0; i < cnt; ++i)
			{
				var obj = NGUITools.AddChild(Grid.gameObject, ItemPrefab);
				obj.name = i.ToString();
				var comp = obj.GetComponent<cUIFriendRaidRewardItem>();
				comp.SetDataForSiegeInfo(list[i]);
				RankItems.Add(comp);
			}
			
			Grid.Reposition();
		}
	}
	
	public override void Start()
	{
		base.Start();
	}

	private void SetSize()
	{
		// The background is the grid width plus 20, and the close button sits 30 left of half the
		// grid width. With cellWidth 100 and three items, the width is 320 and x is 120.
		float total_width = Grid.cellWidth * RankItems.Count;
		BG.width = (int)(total_width + 20.0f);

		var pos = CloseButton.transform.localPosition;
		pos.x = total_width * 0.5f - 30.0f;
		CloseButton.transform.localPosition = pos;
	}
}
