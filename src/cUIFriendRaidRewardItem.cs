/// <summary>
/// One reward row, filled by one of three setters for ranking, score or siege data, each setting
/// the icon, rank label and names. Each setter stores its data in a field. OnInfoButton opens the
/// reward detail popup from whichever field is set, checking ranking data first, then score data,
/// then siege data.
/// </summary>
public class cUIFriendRaidRewardItem : cUIScrollListBase
{
	public UILabel Title;
	public UILabel Name;
	public UILabel Rank;
	public UISprite RankImg;
	public UISprite Icon;

	private DataFormRankingRewardInfo mRankingData;
	private DataFormScoreRewardInfo mSubjugationData; // 장굼마이전
	private DataFormSiegeRewardInfo mSiegeData;

	public void SetData(DataFormRankingRewardInfo data)
	{
		mRankingData = data;

		// Start rankings 1 and 2 get their own icons; every other start ranking shares the third.
		if (mRankingData.target_start_ranking == 1)
		{
			Icon.spriteName = "friend_raid_item_icon_00";
		}
		else if (mRankingData.target_start_ranking == 2)
		{
			Icon.spriteName = "friend_raid_item_icon_01";
		}
		else
		{
			Icon.spriteName = "friend_raid_item_icon_02";
		}
		
		Rank.gameObject.SetActive(true);
		RankImg.gameObject.SetActive (false);
		Rank.text = GetRankTextWithWi (mRankingData.target_start_ranking, mRankingData.target_end_ranking);
		Title.text = mRankingData.reward_title;
		Name.text = mRankingData.reward_name;
	}

	public void SetDataForJanggumai(DataFormScoreRewardInfo data)
	{
		mSubjugationData = data;

		RankImg.gameObject.SetActive (false);
		Rank.gameObject.SetActive (true);
		// Shows the score range on two lines with comma grouping, such as 1,000 ~ on the first
		// line and 5,000 on the second.
		Rank.text = UIUtil.GetCommaNumber (mSubjugationData.target_start_score, ",", 3) + " ~\n" + 
			UIUtil.GetCommaNumber (mSubjugationData.target_end_score, ",", 3);
		Title.gameObject.SetActive (true);
		// score_name is split into its first three characters and everything from index 4, so it
		// must have at least four characters or Substring throws.
		Title.text = data.score_name.Substring(0, 3);
		Name.text = data.score_name.Substring(4);

		var reward = GameData.Instance.mScoreRewardInfo.toList (1);

		// order is the index of the last entry in the score reward table 1 with the same start
		// score. With no match it stays 0 and the first icon is used.
		var order = 0;
		for (int i = 0; i < reward.Count; ++i) {
			if(data.target_start_score == reward[i].target_start_score)
			{
				order = i;
			}
		}

		if(order == 0) {
			Icon.spriteName = "friend_raid_item_icon_00";
		} else if(order == 1) {
			Icon.spriteName = "friend_raid_item_icon_01";
		} else {
			Icon.spriteName = "friend_raid_item_icon_02";
		}
	}

	public void SetDataForSiegeInfo(DataFormSiegeRewardInfo data)
	{
		mSiegeData = data;
		
		RankImg.gameObject.SetActive (false);
		Rank.gameObject.SetActive (true);

		// Only the single ranks 1, 2 and 3 are shown as images; any other range, including 1 to 2,
		// falls back to text.
		if (mSiegeData.start_rank == 1 && mSiegeData.end_rank == 1) {
			Rank.gameObject.SetActive (false);
			RankImg.gameObject.SetActive (true);
			RankImg.spriteName = "raid_indemnification_number_1";
			RankImg.MakePixelPerfect();
		} else if (mSiegeData.start_rank == 2 && mSiegeData.end_rank == 2) {
			Rank.gameObject.SetActive (false);
			RankImg.gameObject.SetActive (true);
			RankImg.spriteName = "raid_indemnification_number_2";
			RankImg.MakePixelPerfect();
		} else if (mSiegeData.start_rank == 3 && mSiegeData.end_rank == 3) {
			Rank.gameObject.SetActive (false);
			RankImg.gameObject.SetActive (true);
			RankImg.spriteName = "raid_indemnification_number_3";
			RankImg.MakePixelPerfect();
		} else {
			Rank.gameObject.SetActive (true);
			RankImg.gameObject.SetActive (false);		
			Rank.text = GetRankText (mSiegeData.start_rank, mSiegeData.end_rank);
		}

		var item = GameData.Instance.mItems.Get (data.item_info_no);

		// Siege rows hide Title and show the item's name.
		Title.gameObject.SetActive (false);
		Name.text = item.name;
	}
	
	private string GetRankText(int start, int end) 
	{
		// The same start and end give one number, such as 3, and a non-negative end gives a range
		// such as 4~10. A negative end shows the all-challenger string.
		if(start == end) {
			return start.ToString ();
		}

		if(end >= 0)
		{
			return start + "~" + end;
		}

		return DataString.Get ("UI_TEXT_ALL_CHALLENGER");
	}
	
	private string GetRankTextWithWi(int start, int end) 
	{
		// Same rules as GetRankText but with the UI_LABEL_RANK2 string appended, so 4 and 10 give
		// 4~10 followed by that string.
		if(start == end) {
			return start + DataString.Get ("UI_LABEL_RANK2");
		}
		
		if(end >= 0)
		{
			return start + "~" + end + DataString.Get ("UI_LABEL_RANK2");
		}

		return DataString.Get ("UI_TEXT_ALL_CHALLENGER");
	}

	private void OnInfoButton()
	{
		var popup = LocalDefine.GetPopupPrefab("Popup_FriendRaidRewardDetail");
		var obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);

		var comp = obj.GetComponent<cUIFriendRaidRewardDetail>();
		comp.MakeDarkBG (0.8f);
		if(mRankingData != null)
		{
			comp.SetData (mRankingData, string.Empty);
		}
		else if(mSubjugationData != null)
		{
			var item = GameData.Instance.mItems.Get (mSubjugationData.item_info_no);
			var target_info = GameData.Instance.mJanggumaiTargetInfo.GetWithJanggumaiInfoNo(item.jangumai_info_no);

			comp.SetDataForJanggumai(item.name, target_info, string.Empty);
		}
		else
		{
			var item = GameData.Instance.mItems.Get (mSiegeData.item_info_no);
			var target_info = GameData.Instance.mJanggumaiTargetInfo.GetWithJanggumaiInfoNo (item.jangumai_info_no);
			
			comp.SetDataForJanggumai (item.name, target_info, string.Empty);
		}
	}
}
