/*
 * Flattens ranking reward rows into one display entry per reward item and feeds them to a scroll
 * view. SetData sets the title, rebuilds mTempRewardList from mRankingRewardDataList, and then
 * initializes ScrollView with that list's count.
 */
using UnityEngine;

public class cUIGuildStruggleRankingReward : PopupBase
{
	/// <summary>
	/// One display row: a starting rank plus a single reward item's type, info number and count.
	/// </summary>
	public class tTempRewardData {
		public int rank;
		public int target_type;
		public int target_info_no;
		public int target_cnt;

		public tTempRewardData()
		{}

		public void Build(int rank, int type, int info_no, int cnt)
		{
			this.rank = rank;
			target_type = type;
			target_info_no = info_no;
			target_cnt = cnt;
		}
	}

	public UILabel Title;
	public UIDraggablePanel2 ScrollView;

	private System.Collections.Generic.List<DataFormRankingRewardInfo> mRankingRewardDataList;
	private System.Collections.Generic.List<tTempRewardData> mTempRewardList = new  System.Collections.Generic.List<tTempRewardData>();

	public void SetData(string title, System.Collections.Generic.List<DataFormRankingRewardInfo> ranking_reward_data_list)
	{
		mRankingRewardDataList = ranking_reward_data_list;
		Title.text = title;

		SetRewardItemList();
		MakeScrollView();
	}

	private void SetRewardItemList()
	{
		// Clearing first keeps repeated SetData calls from appending to old rows.
		mTempRewardList.Clear();

		// Two ranking rows, where the first has 3 reward items and the second none, give 3
		// entries, all with the first row's target_start_ranking.
		for (int i = 0, i_max = mRankingRewardDataList.Count; i < i_max; ++i) {
			var form_list = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(mRankingRewardDataList[i].reward_info_no);
			if (form_list.Count <= 0) {
				continue;
			}

			for (int k = 0, k_max = form_list.Count; k < k_max; ++k) {
				// The starting rank goes into rank, while Build's type parameter receives
				// item_type_no.
				int type = mRankingRewardDataList[i].target_start_ranking;
				int type_no = form_list[k].item_type_no;
				int info_no = form_list[k].item_info_no;
				int cnt = form_list[k].item_cnt;

				tTempRewardData data = new tTempRewardData();
				data.Build(type, type_no, info_no, cnt);
				mTempRewardList.Add(data);
			}
		}
	}

	private void MakeScrollView()
	{
		ScrollView.Init(mTempRewardList.Count, (item, index) => {
			var CtrlItem = item.Target.GetComponent<cUIGuildStruggleRankingRewardListItem>();
			CtrlItem.SetRewardInfo(mTempRewardList[index]);
		});
	}
}
