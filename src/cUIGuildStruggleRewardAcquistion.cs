/*
 * Shows the guild struggle rewards the user received. On Start it fills the individual and guild
 * lists from cGuildStruggleManager.Instance.RewardData, then shows a placeholder for each list
 * that is empty.
 */
using UnityEngine;

public class cUIGuildStruggleRewardAcquistion : PopupBase
{
	public UIDraggablePanel2 IndividualRewardScrollView;
	public UIDraggablePanel2 GuildRewardScrollView;
	public GameObject NoneIndividualReward;
	public GameObject NoneGuildReward;

	public override void Start()
	{
		base.Start();

		MakeIndividualRewardScrollView();
		MakeGuildRewardScrollView();
		CheckNoneRewardUI();
	}

	private void MakeIndividualRewardScrollView()
	{
		var reward_list = cGuildStruggleManager.Instance.RewardData.user_reward_list;
		// An empty list skips Init, and CheckNoneRewardUI then shows NoneIndividualReward in its
		// place.
		if (reward_list.Count <= 0) {
			return;
		}

		IndividualRewardScrollView.Init(reward_list.Count, (item, index) =>
		{
			var CtrlItem = item.Target.GetComponent<cUIRewardSystemDetailItem>();
			CtrlItem.SetDataByGuildStruggle(reward_list[index]);
		});
	}

	private void MakeGuildRewardScrollView()
	{
		var reward_list = cGuildStruggleManager.Instance.RewardData.guild_reward_list;
		// An empty guild list likewise skips Init and leaves NoneGuildReward to be shown.
		if (reward_list.Count <= 0) {
			return;
		}

		GuildRewardScrollView.Init(reward_list.Count, (item, index) =>
		{
			var CtrlItem = item.Target.GetComponent<cUIRewardSystemDetailItem>();
			CtrlItem.SetDataByGuildStruggle(reward_list[index]);
		});
	}

	private void CheckNoneRewardUI()
	{
		var user_reward_list = cGuildStruggleManager.Instance.RewardData.user_reward_list;
		var guild_reward_list = cGuildStruggleManager.Instance.RewardData.guild_reward_list;

		// Each placeholder is visible only while its list has no entries.
		NoneIndividualReward.SetActive(user_reward_list.Count == 0);
		NoneGuildReward.SetActive(guild_reward_list.Count == 0);
	}
}
