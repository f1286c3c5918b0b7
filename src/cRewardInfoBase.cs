/*
 * Ranking reward popup and its list rows. SetData on the abstract popup loads the rows for one
 * ranking type into mRewardList and sets the title. It then calls the subclass's MakeScroll, which
 * builds the scroll from that list. Each cRewardInfoListItem row takes one
 * DataFormRankingRewardInfo and shows its rank range and the items in its item box.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class cRewardInfoBase : PopupBase
{
    public const int rTYPE_PVP = 1;
    public const int rTYPE_FRIEND_RAID = 2;
    public const int rTYPE_HUGE_BOSS_RAID = 3;
    public const int rTYPE_PLUNDER = 4;
    public UIDraggablePanel2		InfoScrollView;
    public UILabel Title;

    protected List <DataFormRankingRewardInfo> mRewardList;

    public override void Awake()
    {
        base.Awake();
    }

    public void SetData(int ranking_type)
    {
        mRewardList	= GameData.Instance.mRankingRewardInfo.ToListByRankingType(ranking_type);

        SetTitle(ranking_type);

        // Must come last, because MakeScroll reads mRewardList, which must already hold this
        // ranking type's rows.
        MakeScroll();
    }

    private void SetTitle(int ranking_type)
    {
        // A ranking type that matches no case leaves Title with the text it already had.
        switch (ranking_type)
        {
            case rTYPE_PVP:
                Title.text = DataString.Get("UI_TEXT_COLOSSEUM") + " " + DataString.Get("UI_LABEL_PVP_REQUITAL");
                break;
            case rTYPE_FRIEND_RAID:
                Title.text = DataString.Get("UI_LABEL_PVP_REQUITAL");
                break;
            case rTYPE_HUGE_BOSS_RAID:
                Title.text = DataString.Get("UI_LABEL_PVP_REQUITAL");
                break;
            case rTYPE_PLUNDER:
                Title.text = DataString.Get("UI_LABEL_PVP_REQUITAL");
                break;
        }
    }

    private void doClose()
    {
        ClosePopup();
    }

    protected abstract void MakeScroll();
}

/// <summary> 보상 정보 UI. </summary>
public class cRewardInfoListItem : cUIScrollListBase
{
    [System.Serializable]
    public class cRewardItem
    {
        public UISprite RewardIcon;
        public UILabel RewardName;
        public UILabel RewardCount;

        public void SetData(UIAtlas atlas, string icon, string name, int count)
        {
            RewardIcon.atlas = atlas;
            RewardIcon.spriteName = icon;
            RewardName.text = name;
            RewardCount.text = count.ToString();
        }
    }

	public UILabel				Rank;
    public UIAtlas[]            Atlas;
    public UILabel              Upper;
    public UILabel              Wi;
    public cRewardItem[]        RewardItem;

    DataFormRankingRewardInfo mRankingData;

	public void SetData (DataFormRankingRewardInfo data)
	{
        mRankingData = data;

        SetRank();
        SetRewardUI();
    }

    private void SetRewardUI()
    {
        // The row's item_info_no selects a set of item box entries. Each entry names an item by
        // target_info_no and gives a count.
        List<DataFormItemBoxInfo> item_list = GameData.Instance.mItemBox.ToListByItemInfoNo(mRankingData.item_info_no);

        // With no entries, the reward slots keep whatever they showed before.
        if (item_list == null || item_list.Count < 1)
        {
            return;
        }

        // Entry i goes to slot i, so RewardItem needs at least as many slots as there are entries.
        // An entry whose item is not found leaves its slot unchanged, and every slot uses the
        // first atlas.
        for (int i = 0; i < item_list.Count; i++)
        {
            DataFormItem item = GameData.Instance.mItems.Get(item_list[i].target_info_no);
            if (item != null)
            {
                RewardItem[i].SetData(Atlas[0], item.icon, item.name, item_list[i].target_cnt);
            }
        }
    }

    private void SetRank()
    {
        System.Text.StringBuilder str = new System.Text.StringBuilder();
        // Reward type 2 marks the range as a percentage: Upper is shown and Wi is hidden, and
        // otherwise the reverse.
        bool is_percent = mRankingData.reward_type == 2;
        Upper.gameObject.SetActive(is_percent);
        Wi.gameObject.SetActive(!is_percent);
        
        if (is_percent == false)
        {
            // Absolute range: start 4 and end 10 give "4~10", while start 1 and end 1 give just
            // "1".
            str.Append(mRankingData.target_start_ranking);

            if (mRankingData.target_start_ranking != mRankingData.target_end_ranking)
            {
                str.Append("~");
                str.Append(mRankingData.target_end_ranking);
            }
        }
        else
        {
            // A percent range shows only its upper bound: end 10 gives "~" followed by
            // UI_TEXT_PERCENT formatted with 10.
            str.Append("~");
            str.Append(string.Format(DataString.Get("UI_TEXT_PERCENT"), mRankingData.target_end_ranking));
        }

        Rank.text = str.ToString();
    }
}
