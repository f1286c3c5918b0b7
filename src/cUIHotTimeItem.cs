/*
 * Scroll row for a hot time event; it stores its index and data and shows the event description.
 */
using UnityEngine;

public class cUIHotTimeItem  : cUIScrollListBase
{
	public int mIndex;
	public UILabel mDesc;

	private cEventManager.cHotTimeEventData mData;

	public void setData(int idx, cEventManager.cHotTimeEventData data)
	{
		mData = data;
		mIndex = idx;
        mDesc.text = mData.desc;
	}
}
