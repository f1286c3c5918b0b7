/*
 * Scroll-list row for one jumping reward group: it shows the title, subtitle and icon, and a touch
 * passes the group to TouchCallback if one is set.
 */
using UnityEngine;
using System;

public class cUIJumpingRewardListItem : cUIScrollListBase
{
	public Action<DataFormJumpingReward> TouchCallback;

	public UILabel lblTitle;
	public UILabel lblSubTitle;
	public UISprite sprIcon;

	DataFormJumpingReward mData;
	
	public void SetData(DataFormJumpingReward data)
	{
		mData = data;
		
		BuildUI();
	}
	
	void BuildUI()
	{
		if (lblTitle != null)
			lblTitle.text = mData.title;
		if (lblSubTitle != null)
			lblSubTitle.text = mData.sub_title;
		sprIcon.spriteName = mData.icon;
	}

	void OnTouch()
	{
		if (TouchCallback != null)
			TouchCallback(mData);
	}
}
