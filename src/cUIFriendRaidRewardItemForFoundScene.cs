/// <summary>
/// One row of a ranking reward list: it picks the icon by start ranking (1, 2, or any other) and
/// builds the rank label, and its info button opens the reward detail popup for the stored row.
/// </summary>
public class cUIFriendRaidRewardItemForFoundScene : cUIScrollListBase
{
	public UISprite Icon;
	public UILabel Rank;
	
	private DataFormRankingRewardInfo mRankingData;
	
	public void SetData(DataFormRankingRewardInfo data)
	{
		mRankingData = data;
		
		BuildUI();
	}
	
	private void BuildUI()
	{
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
		
		Rank.text = GetRankText(mRankingData.target_start_ranking, mRankingData.target_end_ranking);
	}
	
	private string GetRankText(int start, int end) 
	{
		// Single ranks and ranges both go through UI_TEXT_RANK with the <>RANK<> placeholder,
		// filled with values such as 3 or 4~10. A negative end shows the all-challenger string.
		if(start == end) {
			return DataString.Get ("UI_TEXT_RANK", new object[] { "<>RANK<>", start });
		}
		
		if(end >= 0)
		{
			return DataString.Get ("UI_TEXT_RANK", new object[] { "<>RANK<>", start + "~" + end});
		}
		
		return DataString.Get ("UI_TEXT_ALL_CHALLENGER");
	}
	
	private void OnInfoButton()
	{
		var popup = LocalDefine.GetPopupPrefab("Popup_FriendRaidRewardDetail");
		var obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
		
		var comp = obj.GetComponent<cUIFriendRaidRewardDetail>();
		comp.MakeDarkBG (0.8f);
		comp.SetData (mRankingData, string.Empty);
	}
}
