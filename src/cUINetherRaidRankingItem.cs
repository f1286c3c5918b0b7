/*
 * One row of a ranking reward list that shows the reward's rank range and reports touches to its
 * owner. SetData keeps the DataFormRankingRewardInfo and writes the same range text into both
 * labels. OnTouchItem passes that data to TouchItemCallback, then shows this row's check mark.
 */
using UnityEngine;

public class cUINetherRaidRankingItem : cUIScrollListBase
{
	public NetherRankingDelegate TouchItemCallback;

	public GameObject Check;

	/// <summary> 득점 순위 </summary>
	public UILabel Rank;

	/// <summary> 지역 순위 </summary>
	public UILabel Rank2;

	private DataFormRankingRewardInfo mRankingData;
	public DataFormRankingRewardInfo RankingData { get { return mRankingData; } }

	#region 이벤트
	public delegate void NetherRankingDelegate(DataFormRankingRewardInfo data);
	#endregion

	public void SetData(DataFormRankingRewardInfo data)
	{
		mRankingData = data;

		Rank.text = GetRankTextWithWi(mRankingData.target_start_ranking, mRankingData.target_end_ranking);
		Rank2.text = GetRankTextWithWi(mRankingData.target_start_ranking, mRankingData.target_end_ranking);
	}

	/// <summary>
	/// Uses the same branches as GetRankTextWithWi but without the rank suffix, e.g. 1 and 10 give
	/// "1~10".
	/// </summary>
	private string GetRankText(int start, int end)
	{
		if (start == end)
		{
			return start.ToString();
		}
		else if (end >= 0)
		{
			return LocalDefine.GetConcatString(start, "~", end);
		}
		else
		{
			return DataString.Get("UI_TEXT_ALL_CHALLENGER");
		}
	}

	private string GetRankTextWithWi(int start, int end)
	{
		// Branch order matters here. A single rank gives e.g. "5" plus the rank suffix. A range
		// from 1 to 10 gives "1~10" plus the suffix. A negative end with a different start means
		// all challengers.
		if (start == end)
		{
			return LocalDefine.GetConcatString(start, DataString.Get("UI_LABEL_RANK2"));
		}
		else if (end >= 0)
		{
			return LocalDefine.GetConcatString(start, "~", end, DataString.Get("UI_LABEL_RANK2"));
		}
		else
		{
			return DataString.Get("UI_TEXT_ALL_CHALLENGER");
		}
	}

	public void ActiveCheck(bool is_active)
	{
		Check.SetActive(is_active);
	}

	private void OnTouchItem()
	{
		if (TouchItemCallback != null)
		{
			TouchItemCallback(mRankingData);
		}

		// The mark is set after the callback runs, and nothing in this row clears it;
		// ActiveCheck(false) does that.
		ActiveCheck(true);
	}
}
