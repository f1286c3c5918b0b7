/*
 * Fills the reward scroll with one list item per mRewardList entry, passing each entry to its
 * cRewardInfoListItem.
 */
using UnityEngine;

public class cPVPRewardInfo : cRewardInfoBase
{
	protected override void MakeScroll()
	{
		InfoScrollView.Init(mRewardList.Count, (UIListItem item, int index) =>
		                    {
			cRewardInfoListItem infoitem = item.Target.GetComponent<cRewardInfoListItem>();
			infoitem.SetData(mRewardList[index]);
		});
	}
}
