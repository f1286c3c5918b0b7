/*
 * Popup listing reward items under a title, with optional description text; SetRewardListData
 * stores the list and builds the scroll view, whose rows are cGuildRewardDetailItem.
 */
using UnityEngine;
using System.Collections.Generic;

public class cGuildRankingRewardPopup : PopupBase
{
	public UIDraggablePanel2 InfoScrollView;
	public UILabel Title;
    public UILabel Desc;
	protected List<DataFormRewardItemInfo> mRewardList;

	public override void Awake()
	{
		base.Awake();
		// Dragging is off when all rows fit.
		InfoScrollView.disableDragIfFits = true;
	}

	void MakeScroll(bool showFixLabelOnFirst = true)
	{
		InfoScrollView.Init(mRewardList.Count, (item, index) =>
		{
			cGuildRewardDetailItem detail_item = item.Target.GetComponent<cGuildRewardDetailItem>();
			// Only row 0 gets the fix label, and only when the flag is true.
			detail_item.SetData(mRewardList[index], index == 0 && showFixLabelOnFirst ? true : false);
		});
	}

	public void SetRewardListData(string title, List<DataFormRewardItemInfo> reward_list, bool showFixOnFirst = true)
	{
		Title.text = title;
		mRewardList = reward_list;

		MakeScroll(showFixOnFirst);
	}

    public void SetDesc(string text)
    {
        this.Desc.text = text;
    }
}
